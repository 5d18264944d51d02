namespace PROTOCOL.BASE
{
	/// <summary>
	/// Header in front of each packet on the game server connection: the length of the whole packet
	/// in bytes (header included) and its id, a value of PROTOCOL.GAME.ID.ePACKET_ID.
	/// </summary>
	public class PacketHeader
	{
		public int size;
		public short type;
	}
}
