namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_USEMAP_ACHIEVELIST_GET_NFY reads it.
	/// </summary>
	public class GS_PVP_USEMAP_ACHIEVELIST_GET_NFY
	{
		public int i32TotalCount;
	}
}
