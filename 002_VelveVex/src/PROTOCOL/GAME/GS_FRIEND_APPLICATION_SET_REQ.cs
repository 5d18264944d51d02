namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_FRIEND_APPLICATION_SET_REQ.
	/// </summary>
	public class GS_FRIEND_APPLICATION_SET_REQ
	{
		public long i64TargetUID;
	}
}
