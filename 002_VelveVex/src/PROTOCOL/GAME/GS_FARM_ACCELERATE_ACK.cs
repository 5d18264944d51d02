namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_FARM_ACCELERATE_ACK reads it.
	/// </summary>
	public class GS_FARM_ACCELERATE_ACK
	{
		public int result;
		public int cash;
		public long buildID;
		public long accelerateEnd;
		public long accelerateStart;
	}
}
