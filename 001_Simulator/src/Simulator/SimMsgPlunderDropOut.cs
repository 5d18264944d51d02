/*
 * Frame-stamped message holding a uid. DoAction passes that uid to the Simulator's
 * msgPlunderDropout, and ToString prints frame and uid.
 */
namespace Simulator
{
	public class SimMsgPlunderDropOut : ISimMessage
	{
		public long uid;
		public SimMsgPlunderDropOut()
		{
			
		}
		
		public SimMsgPlunderDropOut(int frame, long uid)
		{
			this.frame = frame;
			this.uid = uid;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.msgPlunderDropout(uid);	
		}
		
		public override string ToString ()
		{
			return string.Format ("SM[{0}]SimMsgPlunderDropOut {1}",
				this.frame, uid);
		}
	}
}
