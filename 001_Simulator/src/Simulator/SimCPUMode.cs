/*
 * Simulation message stamped with a frame. DoAction hands its uid and iscpumode flag to the
 * Simulator's msgCPUMode.
 */
namespace Simulator
{
	public class SimCPUMode : ISimMessage
	{
		public long uid;
		public bool iscpumode;
		public SimCPUMode() {}
		public SimCPUMode(int frame, long uid, bool iscpumode)
		{
			this.frame = frame;
			this.uid = uid;
			this.iscpumode = iscpumode;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.msgCPUMode(uid, iscpumode);
		}
		
		public override string ToString ()
		{
			// Only the frame and the flag are printed, not the uid.
			return string.Format ("SM[{0}]SimCPUMode {1}",
				this.frame, iscpumode);
		}
	}
}
