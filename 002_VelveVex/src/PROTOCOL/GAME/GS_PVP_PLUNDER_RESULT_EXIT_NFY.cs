namespace PROTOCOL.GAME
{
	public class GS_PVP_PLUNDER_RESULT_EXIT_NFY
	{
		public char[] NickName = new char[21];
	}
}
