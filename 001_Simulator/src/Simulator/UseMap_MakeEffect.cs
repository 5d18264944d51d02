/*
 * Carries an effect name, a time and a location index. DoAction forwards the three to
 * sim.useMap.UseMap_MakeEffect, and ToString returns fixed text.
 */
namespace Simulator
{
	public class UseMap_MakeEffect : ISimMessage
	{
		public string effect;
		public float time;
		public int locationIndex;
		
		public UseMap_MakeEffect() {}
		public UseMap_MakeEffect(int frame, string effect, float time, int locationIndex)
		{
			this.frame = frame;
			this.effect = effect;
			this.time = time;
			this.locationIndex = locationIndex;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.UseMap_MakeEffect(effect, time, locationIndex);
		}
		public override string ToString ()
		{
			return string.Format ("SM[UseMap_MakeEffect]");
		}
	}
}
