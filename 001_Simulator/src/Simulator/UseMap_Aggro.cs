/*
 * Unlike the Sim messages, this one routes through sim.useMap. DoAction passes uid, target uid,
 * kind and destination location to UseMap_Aggro, and ToString returns fixed text with no fields.
 */
namespace Simulator
{
	public class UseMap_Aggro : ISimMessage
	{
		public long uid;
		public long targetUid;
		public int kind;
		public int locationDst;
		public UseMap_Aggro() {}
		public UseMap_Aggro(int frame, long uid, long targetUid, int kind, int locationDst)
		{
			this.frame = frame;
			this.uid = uid;
			this.targetUid = targetUid;
			this.kind = kind;
			this.locationDst = locationDst;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.UseMap_Aggro(uid, targetUid, kind, locationDst);
		}
		public override string ToString ()
		{
			return string.Format ("SM[UseMap_Aggro]");
		}
	}
}
