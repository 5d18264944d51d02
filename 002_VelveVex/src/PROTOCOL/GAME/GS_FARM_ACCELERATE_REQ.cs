namespace PROTOCOL.GAME
{
	public class GS_FARM_ACCELERATE_REQ
	{
		public long buildID;
		public int useCash;
	}
}
