/*
 * Carries a uid, an isSupported flag, an item kind, a level and an x/y position. DoAction forwards
 * all of them in that order to the Simulator's msgUseItem.
 */
namespace Simulator
{
	public class SimMsgUseItem : ISimMessage
	{
		public long uid;
		public bool isSupported;
		public int kind;
		public int level;
		public float x;
		public float y;
		
		public SimMsgUseItem () {}
		
		public SimMsgUseItem(int frame, long uid, bool isSupported, int kind, int level, float x, float y)
		{
			this.frame = frame;
			this.uid = uid;
			this.isSupported = isSupported;
			this.kind = kind;
			this.level = level;
			this.x = x;
			this.y = y;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.msgUseItem(uid, isSupported, kind, level, x, y);
		}
		
		public override string ToString ()
		{
			// The "iss:" entry prints isSupported as True or False.
			return string.Format ("SM[{0}]SimMsgUseItem uid:{1} iss:{2} k:{3} l:{4} ({5}, {6})",
				this.frame, uid, isSupported, kind, level, x, y);
		}
	}
}
