/*
 * Carries a description unit ID, an animation state and an all-units flag. DoAction forwards the
 * three to the Simulator's msgUnitAnimation.
 */
namespace Simulator
{
	public class SimMsgUnitAnimation : ISimMessage
	{
		public int DescriptionUnitID;
		public int AniState;
		public bool AllUnitEnd;
		public SimMsgUnitAnimation() {}
		public SimMsgUnitAnimation(int frame, int DescriptionUnitID, int AniState, bool AllUnitEnd)
		{
			this.frame = frame;
			this.DescriptionUnitID = DescriptionUnitID;
			this.AniState = AniState;
			this.AllUnitEnd = AllUnitEnd;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.msgUnitAnimation(DescriptionUnitID, AniState, AllUnitEnd);
		}
		
		public override string ToString ()
		{
			// Only the frame is printed; the ID, state and flag do not appear.
			return string.Format ("SM[{0}]SimMsgUnitAnimation",
				this.frame);;
		}
	}
}
