/*
 * Has no payload besides its frame. DoAction calls sim.useMap.UseMap_Clear.
 */
namespace Simulator
{
	public class UseMap_Clear : ISimMessage
	{	
		public UseMap_Clear() {}
		public UseMap_Clear(int frame)
		{
			this.frame = frame;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.UseMap_Clear();	
		}
		
		public override string ToString ()
		{
			return string.Format ("SM[UseMap_Clear]");
		}
	}
}
