namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class TERRITORY_INFO
	{
		public short i16MapUniq;
		public int i32Score;
		public int i32Rice;
		public int i32Tree;
		public int i32Stone;
		public int i32Iron;
		public short i16Prisoner;
		public long i64GuardTime;
		public int isDestory;
		public int HorseNum;
		public int deposit_resource;
		public byte i8TerritoryChange;
		public byte i8AddWorkerCount;
	}
}
