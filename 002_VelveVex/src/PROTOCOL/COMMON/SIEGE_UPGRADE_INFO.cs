namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class SIEGE_UPGRADE_INFO
	{
		public int siege_kind;
		public int siege_level;
	}
}
