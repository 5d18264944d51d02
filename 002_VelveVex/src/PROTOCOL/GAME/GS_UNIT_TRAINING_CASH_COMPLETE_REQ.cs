namespace PROTOCOL.GAME
{
	public class GS_UNIT_TRAINING_CASH_COMPLETE_REQ
	{
		public int buildID;
		public int cash_use;
	}
}
