namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_ACHIEVEMENT_INFO_UPDATE_NFY reads it.
	/// </summary>
	public class GS_ACHIEVEMENT_INFO_UPDATE_NFY
	{
		public int Result;
		public int Kind;
		public int Param;
	}
}
