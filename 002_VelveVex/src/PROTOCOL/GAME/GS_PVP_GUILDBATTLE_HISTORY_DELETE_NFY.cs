namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_GUILDBATTLE_HISTORY_DELETE_NFY reads it.
	/// </summary>
	public class GS_PVP_GUILDBATTLE_HISTORY_DELETE_NFY
	{
		public int i32Result;
	}
}
