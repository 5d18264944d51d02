/*
 * Carries a description unit ID, an angle and an all-units flag. DoAction forwards them to the
 * Simulator's msgUnitLookAt; ToString prints only the frame.
 */
namespace Simulator
{
	public class SimMsgUnitLookAt : ISimMessage
	{
		public int DescriptionUnitID;
		public float angle;
		public bool AllUnitLookAt;
		public SimMsgUnitLookAt() {}
		public SimMsgUnitLookAt(int frame, int DescriptionUnitID, float angle, bool AllUnitLookAt)
		{
			this.frame = frame;
			this.DescriptionUnitID = DescriptionUnitID;
			this.angle = angle;
			this.AllUnitLookAt = AllUnitLookAt;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.msgUnitLookAt(DescriptionUnitID, angle, AllUnitLookAt);
		}
		
		public override string ToString ()
		{
			return string.Format ("SM[{0}]SimMsgUnitLookAt",
				this.frame);;
		}
	}
}
