/*
 * Carries a uid, a time, a sight value and a location index. DoAction forwards them to
 * sim.useMap.UseMap_MakeSight, and ToString returns fixed text.
 */
namespace Simulator
{
	public class UseMap_MakeSight : ISimMessage
	{
		public long uid;
		public float time;
		public int sight;
		public int locationIndex;
		
		public UseMap_MakeSight() {}
		public UseMap_MakeSight(int frame, long uid, float time, int sight, int locationIndex)
		{
			this.frame = frame;
			this.uid = uid;
			this.time = time;
			this.sight = sight;
			this.locationIndex = locationIndex;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.UseMap_MakeSight(uid, time, sight, locationIndex);
		}
		public override string ToString ()
		{
			return string.Format ("SM[UseMap_MakeSight]");
		}
	}
}
