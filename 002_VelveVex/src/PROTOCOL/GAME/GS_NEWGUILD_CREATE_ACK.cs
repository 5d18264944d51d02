namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_CREATE_ACK
	{
		public char[] strGuildName = new char[21];
		public int i32Result;
		public int i32GoldCur;
	}
}
