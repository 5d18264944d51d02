namespace PROTOCOL.GAME
{
	public class GS_MAKE_HORSE_COMPLETE_REQ
	{
		public long buildid;
	}
}
