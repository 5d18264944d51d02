namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NEWGUILD_CREATE_ACK reads it.
	/// </summary>
	public class GS_NEWGUILD_CREATE_ACK
	{
		public char[] strGuildName = new char[21];
		public int i32Result;
		public int i32GoldCur;
	}
}
