/*
 * Moves a unit, or all units when AllUnitMove is set, toward an integer point at a given speed,
 * with integer X/Y distances. DoAction forwards every field in constructor order to the
 * Simulator's msgUnitMoveTo.
 */
namespace Simulator
{
	public class SimMsgUnitMoveTo : ISimMessage
	{
		public int UnitID;
		public int Point_x;
		public int Point_y;
		public float speed;
		public bool AllUnitMove;
		public int DistanceX;
		public int DistanceY;
		
		public SimMsgUnitMoveTo() {}
		public SimMsgUnitMoveTo(int frame, int UnitID, int Point_x, int Point_y, float speed, bool AllUnitMove, int DistanceX, int DistanceY)
		{
			this.frame = frame;
			this.UnitID = UnitID;
			this.Point_x = Point_x;
			this.Point_y = Point_y;
			this.speed = speed;
			this.AllUnitMove = AllUnitMove;
			this.DistanceX = DistanceX;
			this.DistanceY = DistanceY;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.msgUnitMoveTo(UnitID, Point_x, Point_y, speed, AllUnitMove, DistanceX, DistanceY);
		}
		
		public override string ToString ()
		{
			// Frame 5, unit 3 to (10, 20), speed 1.5, flag false, distance (2, 2) prints
			// "SM[5]SimMsgUnitMoveTo uid:3 (10, 20) s:1.5, a:False (2, 2)".
			return string.Format ("SM[{0}]SimMsgUnitMoveTo uid:{1} ({2}, {3}) s:{4}, a:{5} ({6}, {7})",
				this.frame, UnitID, Point_x, Point_y, speed, AllUnitMove, DistanceX, DistanceY);
		}
	}
}
