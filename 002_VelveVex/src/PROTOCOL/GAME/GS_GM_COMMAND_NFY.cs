namespace PROTOCOL.GAME
{
	public class GS_GM_COMMAND_NFY
	{
		public int type;
		public int value1;
	}
}
