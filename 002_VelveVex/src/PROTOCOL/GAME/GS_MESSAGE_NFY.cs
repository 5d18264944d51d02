namespace PROTOCOL.GAME
{
	public class GS_MESSAGE_NFY
	{
		public int uiSize;
	}
}
