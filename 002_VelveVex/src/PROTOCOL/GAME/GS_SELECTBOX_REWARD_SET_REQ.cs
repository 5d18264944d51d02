namespace PROTOCOL.GAME
{
	public class GS_SELECTBOX_REWARD_SET_REQ
	{
		public int i32DestroyPercent;
		public int i32ClientBoxIDX;
	}
}
