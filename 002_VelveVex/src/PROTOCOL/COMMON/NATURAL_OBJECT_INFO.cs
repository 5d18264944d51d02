namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class NATURAL_OBJECT_INFO
	{
		public int i32Cell_X;
		public int i32Cell_Y;
		public int i32Type;
		public int i32Size_X;
		public int i32Size_Y;
		public int i32Kind;
		public long i64RemoveTime;
		public long i64Idx;
		public int i32Level;
	}
}
