namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_COMMAND_CANCEL_ACK reads it.
	/// </summary>
	public class GS_COMMAND_CANCEL_ACK
	{
		public int Result;
		public long BIDX;
		public GameDef.eCOMMAND_TYPE CommandType;
		public int Rice;
		public int Tree;
		public int Stone;
		public int Iron;
	}
}
