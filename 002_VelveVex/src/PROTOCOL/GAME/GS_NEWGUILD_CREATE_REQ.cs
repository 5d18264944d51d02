namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_CREATE_REQ
	{
		public char[] strGuildName = new char[21];
	}
}
