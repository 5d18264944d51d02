/*
 * Sets one player value: DoAction calls sim.useMap.SetPlayerValue with the uid, the value index
 * and the new value. ToString returns fixed text.
 */
namespace Simulator
{
	public class UseMap_PlayerValueSetting : ISimMessage
	{
		public long uid;
		public int valueIdx;
		public int value;
		
		public UseMap_PlayerValueSetting() {}
		public UseMap_PlayerValueSetting(int frame, long uid, int valueIdx, int value)
		{
			this.frame = frame;
			this.uid = uid;
			this.valueIdx = valueIdx;
			this.value = value;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.SetPlayerValue(uid, valueIdx, value);
		}
		
		public override string ToString ()
		{
			return string.Format ("SM[UseMap_PlayerValueSetting]");
		}
	}
}
