namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_SIEGE_GM_COMMAND_REQ.
	/// </summary>
	public class GS_SIEGE_GM_COMMAND_REQ
	{
		public int i32commandType;
		public int i32frame;
		public int i32roomID;
		public long i64targetUid;
		public int i32value;
	}
}
