namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_COLLECTINFO_NFY reads it.
	/// </summary>
	public class GS_COLLECTINFO_NFY
	{
		public long BIDX;
		public long CollectCnt;
	}
}
