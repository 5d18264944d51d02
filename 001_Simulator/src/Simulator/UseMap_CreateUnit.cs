/*
 * Asks sim.useMap to create units of a kind, subkind and level for a uid, with string parameters.
 * DoAction picks a position form by locationIndex.
 */
namespace Simulator
{
	public class UseMap_CreateUnit : ISimMessage
	{
		public long uid;
		public int kind;
		public int subkind;
		public int level;
		public int locationIndex;
		public float x;
		public float y;
		public string[] param;
		
		public UseMap_CreateUnit() {}
		public UseMap_CreateUnit(int frame, long uid, int kind, int subkind, int level, int locationIndex, float x, float y, string[] param)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.subkind = subkind;
			this.level = level;
			this.locationIndex = locationIndex;
			this.x = x;
			this.y = y;
			this.param = param;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			// A negative index, such as -1, uses the x/y overload. Zero or more uses the location
			// overload, and x and y are ignored.
			if(locationIndex < 0)
				sim.useMap.UseMap_CreateUnit(uid, kind, subkind, level,
				                             x, y, param);
			else
				sim.useMap.UseMap_CreateUnit(uid, kind, subkind, level,
				                             locationIndex, param);
		}
		public override string ToString ()
		{
			return string.Format ("SM[UseMap_CreateUnit]");
		}
	}
}
