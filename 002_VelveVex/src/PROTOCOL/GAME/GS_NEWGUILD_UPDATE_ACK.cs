namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NEWGUILD_UPDATE_ACK reads it.
	/// </summary>
	public class GS_NEWGUILD_UPDATE_ACK
	{
		public int i32Result;
		public char[] strGuildMessage = new char[100];
		public char[] szRecruitMessage = new char[100];
		public int isRecruit;
	}
}
