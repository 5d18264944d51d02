namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class SIEGE_MISSION_INFO
	{
		public byte ui8Enable;
		public byte ui8Complete;
		public int i32Kind;
		public int i32Value;
	}
}
