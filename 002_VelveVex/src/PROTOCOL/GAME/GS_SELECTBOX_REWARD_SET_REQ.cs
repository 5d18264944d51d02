namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_SELECTBOX_REWARD_SET_REQ.
	/// </summary>
	public class GS_SELECTBOX_REWARD_SET_REQ
	{
		public int i32DestroyPercent;
		public int i32ClientBoxIDX;
	}
}
