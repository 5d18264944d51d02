/*
 * Has no payload besides its frame. DoAction calls LoadUnit and then LoadEffect on sim.useMap, in
 * that order.
 */
namespace Simulator
{
	public class UseMap_Setting : ISimMessage
	{	
		public UseMap_Setting() {}
		public UseMap_Setting(int frame)
		{
			this.frame = frame;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.LoadUnit();	
			sim.useMap.LoadEffect();
		}
		public override string ToString ()
		{
			return string.Format ("SM[UseMap_Setting]");
		}
	}
}
