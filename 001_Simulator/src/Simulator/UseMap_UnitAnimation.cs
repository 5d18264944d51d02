/*
 * Carries a uid, a unit kind, an animation value and a location index. DoAction forwards all four
 * to sim.useMap.UseMap_UnitAnimation, and ToString returns fixed text.
 */
namespace Simulator
{
	public class UseMap_UnitAnimation : ISimMessage
	{
		public long uid;
		public int kind;
		public int animation;
		public int locationIndex;
		
		public UseMap_UnitAnimation() {}
		public UseMap_UnitAnimation(int frame, long uid, int kind, int animation, int locationIndex)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.animation = animation;
			this.locationIndex = locationIndex;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.UseMap_UnitAnimation(uid, kind, animation, locationIndex);
		}
		public override string ToString ()
		{
			return string.Format ("SM[UseMap_UnitAnimation]");
		}
	}
}
