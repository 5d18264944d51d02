/*
 * Like UseMap_MakeEffect but also tied to a uid and unit kind. DoAction forwards all five fields
 * to sim.useMap.UseMap_MakeEffectForUnit; ToString returns fixed text.
 */
namespace Simulator
{
	public class UseMap_MakeEffectForUnit : ISimMessage
	{
		public long uid;
		public int kind;
		public string effect;
		public float time;
		public int locationIndex;
		
		public UseMap_MakeEffectForUnit() {}
		public UseMap_MakeEffectForUnit(int frame, long uid, int kind, string effect, float time, int locationIndex)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.effect = effect;
			this.time = time;
			this.locationIndex = locationIndex;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.UseMap_MakeEffectForUnit(uid, kind, effect, time, locationIndex);
		}
		public override string ToString ()
		{
			return string.Format ("SM[UseMap_MakeEffectForUnit]");
		}
	}
}
