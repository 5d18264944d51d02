/*
 * Signals the end of a description for one unit ID, or for all units when allUnitEnd is set,
 * through the Simulator's msgDescriptionEnd.
 */
namespace Simulator
{
	public class SimMsgDescriptionEnd : ISimMessage
	{
		public int descriptionUnitID;
		public bool allUnitEnd;
		
		public SimMsgDescriptionEnd() {}
		
		public SimMsgDescriptionEnd(int frame, int descriptionUnitID, bool allUnitEnd)
		{
			this.frame = frame;
			this.descriptionUnitID = descriptionUnitID;
			this.allUnitEnd = allUnitEnd;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.msgDescriptionEnd(descriptionUnitID, allUnitEnd);
		}
		
		public override string ToString ()
		{
			// Only the frame is printed; neither the unit ID nor the flag shows in log text.
			return string.Format ("SM[{0}]SimMsgDescriptionEnd",
				this.frame);
		}
	}
}
