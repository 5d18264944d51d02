namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_NEWGUILD_UPDATE_REQ.
	/// </summary>
	public class GS_NEWGUILD_UPDATE_REQ
	{
		public char[] strGuildMessage = new char[100];
		public byte isRecruit;
		public char[] szRecruitMessage = new char[100];
	}
}
