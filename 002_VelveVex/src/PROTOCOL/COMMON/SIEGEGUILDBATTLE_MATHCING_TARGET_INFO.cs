namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class SIEGEGUILDBATTLE_MATHCING_TARGET_INFO
	{
		public long i64UID;
		public char[] szNickName = new char[21];
	}
}
