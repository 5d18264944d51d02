namespace PROTOCOL.GAME
{
	public class GS_TIMESUBTRACT_SIEGEUPGRADE_REQ
	{
		public int mailID;
		public int timeSubtractType;
		public int timeSubtract;
		public int buildID;
		public int workID;
	}
}
