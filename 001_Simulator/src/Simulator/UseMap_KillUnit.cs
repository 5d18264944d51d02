/*
 * Carries a uid, unit kind, count, an isRemove flag and a location index. DoAction forwards all
 * five to sim.useMap.UseMap_KillUnit, and ToString returns fixed text.
 */
namespace Simulator
{
	public class UseMap_KillUnit : ISimMessage
	{
		public long uid;
		public int kind;
		public int num;
		public bool isRemove;
		public int locationIndex;
		
		public UseMap_KillUnit() {}
		public UseMap_KillUnit(int frame, long uid, int kind, int num, bool isRemove, int locationIndex)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.num = num;
			this.isRemove = isRemove;
			this.locationIndex = locationIndex;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.UseMap_KillUnit(uid, kind, num, isRemove, locationIndex);
		}
		public override string ToString ()
		{
			return string.Format ("SM[UseMap_KillUnit]");
		}
	}
}
