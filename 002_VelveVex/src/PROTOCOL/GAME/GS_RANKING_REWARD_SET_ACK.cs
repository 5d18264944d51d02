namespace PROTOCOL.GAME
{
	public class GS_RANKING_REWARD_SET_ACK
	{
		public int i32Result;
		public int i32Count;
	}
}
