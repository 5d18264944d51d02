namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_INVITE_SET_NFY.
	/// </summary>
	public class GS_INVITE_SET_NFY
	{
		public byte flag;
	}
}
