namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_ITEM_WORK_COMPLETE_NFY reads it.
	/// </summary>
	public class GS_ITEM_WORK_COMPLETE_NFY
	{
		public int Kind;
		public int Num;
		public int Cash_Cur;
	}
}
