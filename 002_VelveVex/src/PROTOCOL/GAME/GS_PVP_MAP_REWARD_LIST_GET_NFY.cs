namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_MAP_REWARD_LIST_GET_NFY reads it.
	/// </summary>
	public class GS_PVP_MAP_REWARD_LIST_GET_NFY
	{
		public int i32TotalCount;
	}
}
