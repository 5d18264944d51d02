/*
 * Carries a uid, an item kind, a level and an x/y position. DoAction forwards them to the
 * Simulator's msgUseItemWithoutRealItem.
 */
namespace Simulator
{
	public class SimMsgUseItemWithoutRealItem : ISimMessage
	{
		public long uid;
		public int itemKind;
		public int level;
		public float x;
		public float y;
		
		public SimMsgUseItemWithoutRealItem () {}
		/// <summary>
		/// Position comes before itemKind and level here, the same order DoAction uses.
		/// </summary>
		public SimMsgUseItemWithoutRealItem(int frame, long uid, float x, float y, int itemKind, int level)
		{
			this.frame = frame;
			this.uid = uid;
			this.x = x;
			this.y = y;
			this.itemKind = itemKind;
			this.level = level;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.msgUseItemWithoutRealItem(uid, x, y, itemKind, level);
		}
		
		public override string ToString ()
		{
			return string.Format ("SM[{0}]SimMsgUseItemWithoutRealItem uid:{1} ({2}, {3}) k:{4} l:{5}",
				this.frame, uid, x, y, itemKind, level);
		}
	}
}
