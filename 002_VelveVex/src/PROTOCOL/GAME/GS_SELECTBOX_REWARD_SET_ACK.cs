namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_SELECTBOX_REWARD_SET_ACK reads it.
	/// </summary>
	public class GS_SELECTBOX_REWARD_SET_ACK
	{
		public int i32Result;
		public int i32ClientBoxIDX;
		public int i32Cost_Cur;
		public int i32RewardValue;
		public int i32UnitExp_Vip;
		public long i64BoxID;
		public int i32Cash_Cur;
		public int[] i32UnitKind = new int[30];
		public byte[] byUpdateUnitLevel = new byte[30];
		public int[] i32UpdateUnitExp = new int[30];
	}
}
