namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_UNIT_INFO_NFY reads it.
	/// </summary>
	public class GS_UNIT_INFO_NFY
	{
		public int unitNum;
		public bool IsObjCreate;
		public int disposableUntiNum;
	}
}
