namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class ROULETTE_REWARD
	{
		public int kind;
		public int level;
		public int num;
		public int probability;
		public int take;
	}
}
