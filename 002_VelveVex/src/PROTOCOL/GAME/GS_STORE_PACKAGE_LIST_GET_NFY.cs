namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_STORE_PACKAGE_LIST_GET_NFY reads it.
	/// </summary>
	public class GS_STORE_PACKAGE_LIST_GET_NFY
	{
		public int i32Count;
	}
}
