/*
 * Carries a uid, a unit kind, a move type and source and destination location indexes. DoAction
 * forwards all five to sim.useMap.UseMap_MoveUnit; ToString returns fixed text.
 */
namespace Simulator
{
	public class UseMap_MoveUnit : ISimMessage
	{
		public long uid;
		public int kind;
		public int moveType;
		public int locationSrcIndex;
		public int locationDstIndex;
		
		public UseMap_MoveUnit() {}
		public UseMap_MoveUnit(int frame, long uid, int kind, int moveType, int locationSrcIndex, int locationDstIndex)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.moveType = moveType;
			this.locationSrcIndex = locationSrcIndex;
			this.locationDstIndex = locationDstIndex;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.UseMap_MoveUnit(uid, kind, moveType, locationSrcIndex, locationDstIndex);	
		}
		public override string ToString ()
		{
			return string.Format ("SM[UseMap_MoveUnit]");
		}
	}
}
