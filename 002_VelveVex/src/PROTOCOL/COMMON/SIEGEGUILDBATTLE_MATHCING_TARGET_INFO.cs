namespace PROTOCOL.COMMON
{
	public class SIEGEGUILDBATTLE_MATHCING_TARGET_INFO
	{
		public long i64UID;
		public char[] szNickName = new char[21];
	}
}
