/*
 * Has no payload besides its frame. DoAction simply calls the Simulator's
 * msgSiegeGuildStartBattle.
 */
namespace Simulator
{
	public class SimMsgSiegeGuildStartBattle : ISimMessage
	{
		public SimMsgSiegeGuildStartBattle() {}
		public SimMsgSiegeGuildStartBattle(int frame)
		{
			this.frame = frame;
		}
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.msgSiegeGuildStartBattle();
		}
		
		public override string ToString ()
		{
			return string.Format ("SM[{0}]msgSiegeGuildStartBattle",
				this.frame);
		}
	}
}
