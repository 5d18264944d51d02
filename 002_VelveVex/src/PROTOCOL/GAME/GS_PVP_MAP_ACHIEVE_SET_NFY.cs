namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_MAP_ACHIEVE_SET_NFY reads it.
	/// </summary>
	public class GS_PVP_MAP_ACHIEVE_SET_NFY
	{
		public PROTOCOL.COMMON.PVP_MAP_ACHIEVE_INFO Map_Achieve_Info = new PROTOCOL.COMMON.PVP_MAP_ACHIEVE_INFO();
	}
}
