namespace PROTOCOL.COMMON
{
	public class INVITE_RECOMMEND_USER_INFO
	{
		public char[] szNickName = new char[21];
		public sbyte i8Active;
	}
}
