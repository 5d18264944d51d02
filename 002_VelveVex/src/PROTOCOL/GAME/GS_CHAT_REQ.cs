namespace PROTOCOL.GAME
{
	/// <summary>
	/// Packet of the game server connection.
	/// </summary>
	public class GS_CHAT_REQ
	{
		public byte ChatType;
		public long RoomUnique;
		public int Color;
		public long i64GuildID;
		public char[] ChatStr = new char[100];
	}
}
