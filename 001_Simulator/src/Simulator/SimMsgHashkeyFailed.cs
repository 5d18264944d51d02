/*
 * Frame-stamped message holding a uid. DoAction reports that uid to the Simulator's
 * msgHashkeyFailed; ToString prints frame and uid.
 */
namespace Simulator
{
	public class SimMsgHashkeyFailed : ISimMessage
	{
		public long uid;
		public SimMsgHashkeyFailed() {}
		public SimMsgHashkeyFailed(int frame, long uid)
		{
			this.frame = frame;
			this.uid = uid;
		}

		public int frame { get; set; }

		public void DoAction(Simulator sim)
		{
			sim.msgHashkeyFailed(uid);
		}
		public override string ToString ()
		{
			return string.Format ("SM[{0}]SimMsgHashkeyFailed {1}",
				this.frame, uid);
		}
	}
}
