/*
 * Carries a unit ID and the AllUnitMove flag. DoAction passes both to the Simulator's msgUnitStop.
 */
namespace Simulator
{
	public class SimMsgUnitStop : ISimMessage
	{
		public int UnitID;
		public bool AllUnitMove;
		public SimMsgUnitStop() {}
		public SimMsgUnitStop(int frame, int UnitID, bool AllUnitMove)
		{
			this.frame = frame;
			this.UnitID = UnitID;
			this.AllUnitMove = AllUnitMove;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.msgUnitStop(UnitID, AllUnitMove);
		}
		
		public override string ToString ()
		{
			return string.Format ("SM[{0}]SimMsgUnitMoveTo uid:{1} a:{2}",
				this.frame, UnitID, AllUnitMove);
		}
	}
}
