/*
 * Holds the uid, kind and level of a killer and a dead unit, plus a time.
 */
namespace Simulator
{
	public class HuntRecord
	{
		public long killer_unit_uid;
		public int killer_unit_kind;
		public int killer_unit_level;

		public long dead_unit_uid;
		public int dead_unit_kind;
		public int dead_unit_level;

		public double record_time;
	}
}
