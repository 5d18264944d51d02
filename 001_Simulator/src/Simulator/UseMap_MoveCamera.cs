/*
 * Carries a uid, a location index and an x/y point. DoAction passes all four to
 * sim.useMap.UseMap_MoveCamera, and ToString returns fixed text.
 */
namespace Simulator
{
	public class UseMap_MoveCamera : ISimMessage
	{
		public long uid;
		public int locationIndex;
		public float x;
		public float y;
		
		public UseMap_MoveCamera() {}
		public UseMap_MoveCamera(int frame, long uid, int locationIndex, float x, float y)
		{
			this.frame = frame;
			this.uid = uid;
			this.locationIndex = locationIndex;
			this.x = x;
			this.y = y;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.UseMap_MoveCamera(uid, locationIndex, x, y);
		}
		public override string ToString ()
		{
			return string.Format ("SM[UseMap_MoveCamera]");
		}
	}
}
