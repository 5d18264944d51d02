namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_GENERAL_BUY_REQ.
	/// </summary>
	public class GS_GENERAL_BUY_REQ
	{
		public int GeneralKind;
		public byte byType;
	}
}
