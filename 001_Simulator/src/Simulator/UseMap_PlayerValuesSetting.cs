/*
 * Sets a whole array of player values for a uid through sim.useMap.SetPlayerValues. The array
 * reference is stored as given, not copied.
 */
namespace Simulator
{
	public class UseMap_PlayerValuesSetting : ISimMessage
	{
		public long uid;
		public int[] value;
		
		public UseMap_PlayerValuesSetting() {}
		public UseMap_PlayerValuesSetting(int frame, long uid, int[] value)
		{
			this.frame = frame;
			this.uid = uid;
			this.value = value;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.SetPlayerValues(uid, value);
		}
		
		public override string ToString ()
		{
			return string.Format ("SM[UseMap_PlayerValuesSetting]");
		}
	}
}
