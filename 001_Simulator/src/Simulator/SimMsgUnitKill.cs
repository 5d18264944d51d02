/*
 * Carries a uid, a list of unit types, an x/y point with a range, a unit name and an isDieShow
 * flag. DoAction forwards them all to the Simulator's msgUnitKill.
 */
using System.Collections.Generic;
namespace Simulator
{
	public class SimMsgUnitKill : ISimMessage
	{
		public long uid;
		public float x;
		public float y;
		public float range;
		public string unitName;
		public bool isDieShow;
		public List<int> unittypes;
		public SimMsgUnitKill() {}
		public SimMsgUnitKill(int frame, long uid, List<int> unittypes, float x, float y, float range, string unitName, bool isdieshow)
		{
			this.frame = frame;
			this.uid = uid;
			// Only the list reference is kept, so the caller's later edits to it are seen by
			// DoAction.
			this.unittypes = unittypes;
			this.x = x;
			this.y = y;
			this.range = range;
			this.unitName = unitName;
			// The lowercase constructor argument isdieshow fills the isDieShow field.
			isDieShow = isdieshow;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.msgUnitKill(uid, unittypes, x, y, range, unitName, isDieShow);
		}
		
		public override string ToString ()
		{
			return string.Format ("SM[{0}]SimMsgUnitKill uid:{1} ({2}, {3}) r:{4} {5} {6}",
				this.frame, uid, x, y, range, unitName, isDieShow);
		}
	}
}
