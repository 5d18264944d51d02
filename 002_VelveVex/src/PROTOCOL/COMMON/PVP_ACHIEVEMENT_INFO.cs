namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class PVP_ACHIEVEMENT_INFO
	{
		public int i32Kind;
		public int i32Param;
		public byte ui8Step;
	}
}
