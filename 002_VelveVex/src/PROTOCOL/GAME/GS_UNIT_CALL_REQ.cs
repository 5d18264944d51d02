namespace PROTOCOL.GAME
{
	/// <summary>
	/// Packet of the game server connection.
	/// </summary>
	public class GS_UNIT_CALL_REQ
	{
		public int UnitID;
	}
}
