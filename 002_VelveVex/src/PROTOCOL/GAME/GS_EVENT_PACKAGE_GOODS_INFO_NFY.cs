namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_EVENT_PACKAGE_GOODS_INFO_NFY reads it.
	/// </summary>
	public class GS_EVENT_PACKAGE_GOODS_INFO_NFY
	{
		public int Count;
	}
}
