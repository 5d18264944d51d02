namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_USEMAP_VALUE_PARAM_GET_ACK reads it.
	/// </summary>
	public class GS_USEMAP_VALUE_PARAM_GET_ACK
	{
		public long UserID;
		public int FrameSync;
		public int Param;
		public int PlayerParamIndex;
	}
}
