namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_CONQUEST_START_REQ to start a
	/// conquest (answer GS_CONQUEST_START_ACK); useCash 1 pays gems to skip the waiting time.
	/// </summary>
	public class GS_CONQUEST_START_REQ
	{
		public byte useCash;
	}
}
