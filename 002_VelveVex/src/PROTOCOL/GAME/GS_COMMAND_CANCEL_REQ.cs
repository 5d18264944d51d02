namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_COMMAND_CANCEL_REQ.
	/// </summary>
	public class GS_COMMAND_CANCEL_REQ
	{
		public long BIDX;
		public GameDef.eCOMMAND_TYPE CommandType;
	}
}
