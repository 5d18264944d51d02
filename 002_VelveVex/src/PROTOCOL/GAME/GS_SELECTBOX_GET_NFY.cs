namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_SELECTBOX_GET_NFY reads it.
	/// </summary>
	public class GS_SELECTBOX_GET_NFY
	{
		public int i32Cnt;
		public int i32Cost_Cur;
	}
}
