namespace PROTOCOL.GAME
{
	public class GS_FARM_ACCELERATE_REQ
	{
		public int buildID;
		public int useCash;
	}
}
