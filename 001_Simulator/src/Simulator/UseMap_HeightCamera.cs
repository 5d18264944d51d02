/*
 * Carries a uid and a camera height. DoAction passes both to sim.useMap.UseMap_HeightCamera.
 */
namespace Simulator
{
	public class UseMap_HeightCamera : ISimMessage
	{
		public long uid;
		public float height;
		public UseMap_HeightCamera() {}
		public UseMap_HeightCamera(int frame, long uid, float height)
		{
			this.frame = frame;
			this.uid = uid;
			this.height = height;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.UseMap_HeightCamera(uid, height);
		}
		public override string ToString ()
		{
			return string.Format ("SM[UseMap_MoveCamera]");
		}
	}
}
