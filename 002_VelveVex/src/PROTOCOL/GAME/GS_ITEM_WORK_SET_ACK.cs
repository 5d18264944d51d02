namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_ITEM_WORK_SET_ACK reads it.
	/// </summary>
	public class GS_ITEM_WORK_SET_ACK
	{
		public int Result;
		public long CompleteTime;
		public int Kind;
		public long WORKIDX;
		public int Cash;
	}
}
