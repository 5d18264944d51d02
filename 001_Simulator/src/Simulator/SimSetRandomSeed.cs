/*
 * Carries a seed value. DoAction passes it to the Simulator's msgSetRandomSeed along with nothing
 * else.
 */
namespace Simulator
{
	public class SimSetRandomSeed : ISimMessage
	{
		public int seed;
		public SimSetRandomSeed() {}
		public SimSetRandomSeed(int frame, int seed)
		{
			this.frame = frame;
			this.seed = seed;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.msgSetRandomSeed(this.seed);
		}
		
		public override string ToString ()
		{
			return string.Format ("SM[{0}]SimSetRandomSeed seed:{0}",
				this.seed);
		}
	}
}
