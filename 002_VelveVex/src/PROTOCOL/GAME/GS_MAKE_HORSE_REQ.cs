namespace PROTOCOL.GAME
{
	public class GS_MAKE_HORSE_REQ
	{
		public long buildid;
	}
}
