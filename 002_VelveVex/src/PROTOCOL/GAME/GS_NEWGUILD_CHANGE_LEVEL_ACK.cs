namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_CHANGE_LEVEL_ACK
	{
		public short i16Level;
	}
}
