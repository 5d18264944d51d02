namespace PROTOCOL.COMMON
{
	public class ROULETTE_REWARD
	{
		public int kind;
		public int level;
		public int num;
		public int probability;
		public int take;
	}
}
