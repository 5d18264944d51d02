using System.Collections.Generic;
namespace Simulator
{
	/// <summary>
	/// Carries a uid, a list of unit types, an x/y point with a range, a unit name and an
	/// isSuperUnit flag. DoAction forwards them all to the Simulator's msgSuperUnit.
	/// </summary>
	public class SimMsgSuperUnit : ISimMessage
	{
		public long uid;
		public float x;
		public float y;
		public float range;
		public string unitName;
		public bool isSuperUnit;
		public List<int> unittypes;
		public SimMsgSuperUnit() {}
		public SimMsgSuperUnit(int frame, long uid, List<int> unittypes, float x, float y, float range, string unitName, bool isSuperUnit)
		{
			this.frame = frame;
			this.uid = uid;
			// Only the list reference is stored, so changes the caller makes to that list later
			// are seen when DoAction runs.
			this.unittypes = unittypes;
			this.x = x;
			this.y = y;
			this.range = range;
			this.unitName = unitName;
			this.isSuperUnit = isSuperUnit;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.msgSuperUnit(uid, unittypes, x, y, range, unitName, isSuperUnit);
		}
		
		public override string ToString ()
		{
			// The unit type list is left out of the printed text.
			return string.Format ("SM[{0}]SimMsgSuperUnit uid:{1} ({2}, {3}) r:{4} {5} {6}",
				this.frame, uid, x, y, range, unitName, isSuperUnit);
		}
	}
}
