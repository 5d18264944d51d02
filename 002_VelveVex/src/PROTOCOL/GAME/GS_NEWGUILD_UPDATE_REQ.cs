namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_UPDATE_REQ
	{
		public char[] strGuildMessage = new char[100];
		public int isRecruit;
		public char[] szRecruitMessage = new char[100];
	}
}
