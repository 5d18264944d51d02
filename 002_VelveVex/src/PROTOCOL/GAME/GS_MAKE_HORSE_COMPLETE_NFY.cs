namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_MAKE_HORSE_COMPLETE_NFY reads it.
	/// </summary>
	public class GS_MAKE_HORSE_COMPLETE_NFY
	{
		public int result;
		public long buildid;
		public long time_cur;
		public int horseCnt;
		public int cash;
	}
}
