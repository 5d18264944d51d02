/*
 * Frame-stamped message holding a single uid. DoAction hands that uid to the Simulator's
 * msgDropLimitCharge, and ToString prints frame and uid.
 */
namespace Simulator
{
	public class SimMsgDropLimitCharge : ISimMessage
	{
		public long uid;
		public SimMsgDropLimitCharge() {}
		public SimMsgDropLimitCharge(int frame, long uid)
		{
			this.frame = frame;
			this.uid = uid;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.msgDropLimitCharge(uid);
		}
		
		public override string ToString ()
		{
			return string.Format ("SM[{0}]SimMsgDropLimitCharge uid:{1}",
				this.frame, uid);
		}
	}
}
