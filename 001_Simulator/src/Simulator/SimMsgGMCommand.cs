/*
 * Frame-stamped message holding one command index. DoAction passes it to the Simulator's
 * msgGMCommand, and ToString prints frame and index.
 */
namespace Simulator
{
	public class SimMsgGMCommand : ISimMessage
	{
		public int commandidx;
		public SimMsgGMCommand() {}
		public SimMsgGMCommand(int frame, int commandidx)
		{
			this.frame = frame;
			this.commandidx = commandidx;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.msgGMCommand(commandidx);
		}
		
		public override string ToString ()
		{
			return string.Format ("SM[{0}]SimMsgGMCommand {1}",
				this.frame, commandidx);
		}
	}
}
