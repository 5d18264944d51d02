/*
 * Turns units toward a location. It carries a uid, a unit kind and source and destination location
 * indexes. DoAction forwards them to sim.useMap.UseMap_UnitLookAt, and ToString returns fixed
 * text.
 */
namespace Simulator
{
	public class UseMap_UnitLookAt : ISimMessage
	{
		public long uid;
		public int kind;
		public int locationSrcIndex;
		public int locationDstIndex;
		
		public UseMap_UnitLookAt() {}
		public UseMap_UnitLookAt(int frame, long uid, int kind, int locationSrcIndex, int locationDstIndex)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.locationSrcIndex = locationSrcIndex;
			this.locationDstIndex = locationDstIndex;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.UseMap_UnitLookAt(uid, kind, locationSrcIndex, locationDstIndex);
		}
		public override string ToString ()
		{
			return string.Format ("SM[UseMap_UnitLookAt]");
		}
	}
}
