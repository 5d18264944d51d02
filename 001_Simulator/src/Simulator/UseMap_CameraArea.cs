/*
 * Carries a uid, a location index and an x/y/width/height area. DoAction passes all of them to
 * sim.useMap.UseMap_CameraArea; ToString returns fixed text only.
 */
namespace Simulator
{
	public class UseMap_CameraArea : ISimMessage
	{
		public long uid;
		public int locationIndex;
		public float x;
		public float y;
		public float width;
		public float height;

		public UseMap_CameraArea() {}
		public UseMap_CameraArea(int frame, long uid, int locationIndex, float x, float y, float width, float height)
		{
			this.frame = frame;
			this.uid = uid;
			this.locationIndex = locationIndex;
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.UseMap_CameraArea(uid, locationIndex, x, y, width, height);
		}
		public override string ToString ()
		{
			return string.Format ("SM[UseMap_CameraArea]");
		}
	}
}
