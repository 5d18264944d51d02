namespace PROTOCOL.GAME
{
	public class CLIENT_GS_PING_CHECK_NFY
	{
		public int i32RoomID;
		public long i64ChiefUID;
	}
}
