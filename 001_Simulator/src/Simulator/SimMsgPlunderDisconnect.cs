/*
 * Frame-stamped message holding a uid. DoAction passes that uid to the Simulator's
 * msgPlunderDisconnect, and ToString prints frame and uid.
 */
namespace Simulator
{
	public class SimMsgPlunderDisconnect : ISimMessage
	{
		public long uid;
		public SimMsgPlunderDisconnect() {}
		public SimMsgPlunderDisconnect(int frame, long uid)
		{
			this.frame = frame;
			this.uid = uid;
		}

		public int frame { get; set; }

		public void DoAction(Simulator sim)
		{
			sim.msgPlunderDisconnect(uid);
		}
		public override string ToString ()
		{
			return string.Format ("SM[{0}]SimMsgPlunderDisconnect {1}",
				this.frame, uid);
		}
	}
}
