namespace PROTOCOL.GAME
{
	public class GS_PATCH_START_NFY
	{
		public char[] Authkey = new char[64];
		public short i16SSNID;
	}
}
