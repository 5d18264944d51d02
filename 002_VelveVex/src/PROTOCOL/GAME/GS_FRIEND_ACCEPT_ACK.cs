namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_FRIEND_ACCEPT_ACK reads it.
	/// </summary>
	public class GS_FRIEND_ACCEPT_ACK
	{
		public int i32Result;
		public long i64TargetUID;
	}
}
