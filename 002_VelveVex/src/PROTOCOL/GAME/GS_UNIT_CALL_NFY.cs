namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_UNIT_CALL_NFY reads it.
	/// </summary>
	public class GS_UNIT_CALL_NFY
	{
		public int SrvFrame;
		public int UnitID;
	}
}
