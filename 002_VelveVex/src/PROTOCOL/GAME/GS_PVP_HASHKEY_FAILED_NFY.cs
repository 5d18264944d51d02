namespace PROTOCOL.GAME
{
	public class GS_PVP_HASHKEY_FAILED_NFY
	{
		public int serverframe;
		public int failed_uid;
	}
}
