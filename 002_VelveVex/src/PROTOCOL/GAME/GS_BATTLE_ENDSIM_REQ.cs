namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_BATTLE_ENDSIM_REQ.
	/// </summary>
	public class GS_BATTLE_ENDSIM_REQ
	{
		public int SimFrame;
		public int MsgCount;
	}
}
