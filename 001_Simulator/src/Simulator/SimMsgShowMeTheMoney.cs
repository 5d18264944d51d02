/*
 * Carries a uid and a Gold amount. DoAction passes both to the Simulator's msgShowMeTheMoney, and
 * ToString prints frame, uid and amount.
 */
namespace Simulator
{
	public class SimMsgShowMeTheMoney : ISimMessage
	{
		public long uid;
		public int Gold;
		
		public SimMsgShowMeTheMoney() {}
		
		public SimMsgShowMeTheMoney(int frame, long uid, int gold)
		{
			this.frame = frame;
			this.uid = uid;
			Gold = gold;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.msgShowMeTheMoney(uid, Gold);
		}
		
		public override string ToString ()
		{
			return string.Format ("SM[{0}]SimMsgShowMeTheMoney uid:{1} {2}",
				this.frame, uid, Gold);
		}
	}
}
