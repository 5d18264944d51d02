/*
 * Carries a target uid and a type/value pair. DoAction hands all three to the Simulator's
 * msgSiegeGMCommand unchanged, and ToString prints them after the frame.
 */
namespace Simulator
{
	public class SimMsgSiegeGMCommand : ISimMessage
	{
		public long targetUID;
		public int type;
		public int value;
		public SimMsgSiegeGMCommand() {}
		public SimMsgSiegeGMCommand(int frame, long targetUID, int type, int value)
		{
			this.frame = frame;
			this.targetUID = targetUID;
			this.type = type;
			this.value = value;
		}

		public int frame { get; set; }

		public void DoAction(Simulator sim)
		{
			sim.msgSiegeGMCommand(targetUID, type, value);
		}
		
		public override string ToString ()
		{
			return string.Format ("SM[{0}]SimMsgSiegeGMCommand {1} {2} {3}",
				this.frame, targetUID, type, value);
		}
	}
}
