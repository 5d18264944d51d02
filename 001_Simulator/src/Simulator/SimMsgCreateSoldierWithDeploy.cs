/*
 * Carries a soldier kind, level and x/y position for one uid. DoAction forwards them to the
 * Simulator's msgCreateSoldierWithDeploy.
 */
namespace Simulator
{
	public class SimMsgCreateSoldierWithDeploy : ISimMessage
	{
		public long uid;
		public int kind;
		public int level;
		public float x;
		public float y;
		
		public SimMsgCreateSoldierWithDeploy() {}
		
		public SimMsgCreateSoldierWithDeploy(int frame, long uid, int kind, int level, float x, float y)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.level = level;
			this.x = x;
			this.y = y;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.msgCreateSoldierWithDeploy(uid, kind, level, x, y);
		}
		
		public override string ToString ()
		{
			// Frame 30, uid 7, kind 2, level 1 at (4.5, 6) prints
			// "SM[30]SimMsgCreateSoldierWithDeploy uid:7 k:2 l:1 (4.5, 6)".
			return string.Format ("SM[{0}]SimMsgCreateSoldierWithDeploy uid:{1} k:{2} l:{3} ({4}, {5})",
				this.frame, uid, kind, level, x, y);
		}
	}
}
