namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_INVITE_REFUSE_ACK reads it.
	/// </summary>
	public class GS_PVP_INVITE_REFUSE_ACK
	{
		public char[] SendNick = new char[21];
	}
}
