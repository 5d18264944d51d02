/*
 * Cheat request aimed at one target uid, carrying kind, value, option index, cost and use count.
 * DoAction passes every field unchanged to the Simulator's msgCheatCommand, and ToString lists all
 * of them after the frame.
 */
namespace Simulator
{
	public class SimMsgCheatCommand : ISimMessage
	{
		public long targetUID;
		public int notify;
		public int cheatKind;
		public string cheatValue;

		public int costType;
		public int costValue;
		public int cheatSetOptionIdx;
		public int useCount;
		public SimMsgCheatCommand() {}
		/// <summary>
		/// Arguments follow the order DoAction passes to msgCheatCommand, not the field declaration
		/// order: cheatSetOptionIdx comes before costType and costValue.
		/// </summary>
		public SimMsgCheatCommand(int frame, long targetUID, int notify, int cheatKind,string cheatValue, int cheatSetOptionIdx, int costType, int costValue, int useCount)
		{
			this.frame = frame;
			this.targetUID = targetUID;
			this.notify = notify;
			this.cheatKind = cheatKind;
			this.cheatValue = cheatValue;
			this.costType = costType;
			this.costValue = costValue;
			this.cheatSetOptionIdx = cheatSetOptionIdx;
			this.useCount = useCount;
		}

		public int frame { get; set; }

		public void DoAction(Simulator sim)
		{
			sim.msgCheatCommand(targetUID, notify, cheatKind, cheatValue, cheatSetOptionIdx,costType,costValue, useCount);
		}
		
		public override string ToString ()
		{
			return string.Format ("SM[{0}]SimMsgCheatCommand {1} {2} {3} {4} {5} {6} {7} {8}",
				this.frame, targetUID, notify, cheatKind, cheatValue, cheatSetOptionIdx, costType, costValue, useCount);
		}
	}
}
