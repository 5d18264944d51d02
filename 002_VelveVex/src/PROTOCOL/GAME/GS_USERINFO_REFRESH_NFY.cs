namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_USERINFO_REFRESH_NFY reads it.
	/// </summary>
	public class GS_USERINFO_REFRESH_NFY
	{
		public int Rice;
		public int Tree;
		public int Score;
		public long ProtectTime;
	}
}
