namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_STORYCOMMENT_GET_ACK reads it.
	/// </summary>
	public class GS_STORYCOMMENT_GET_ACK
	{
		public int CanLike;
		public int Cnt;
	}
}
