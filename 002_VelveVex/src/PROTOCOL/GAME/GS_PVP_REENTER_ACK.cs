namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_REENTER_ACK reads it.
	/// </summary>
	public class GS_PVP_REENTER_ACK
	{
		public int Room_ID;
		public int Result;
	}
}
