/*
 * Carries a testTime value. DoAction passes it to the Simulator's msgDbgPerformance.
 */
namespace Simulator
{
	public class SimPerformanceDbg : ISimMessage
	{
		public int testTime;
		public SimPerformanceDbg() {}
		public SimPerformanceDbg(int testTime)
		{
			// The frame is set to -1 here instead of being taken as an argument.
			this.frame = -1;
			this.testTime = testTime;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			 sim.msgDbgPerformance(testTime) ;
		}
		
		public override string ToString ()
		{
			return string.Format ("SM[{0}]SimPerformanceDbg",
				this.frame);
		}
	}
}
