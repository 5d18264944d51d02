namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_FRIEND_REJECT_ACK reads it.
	/// </summary>
	public class GS_FRIEND_REJECT_ACK
	{
		public long i64TargetUID;
		public int i32Result;
	}
}
