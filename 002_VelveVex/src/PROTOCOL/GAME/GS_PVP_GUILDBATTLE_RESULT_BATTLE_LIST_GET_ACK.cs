namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_GUILDBATTLE_RESULT_BATTLE_LIST_GET_ACK reads it.
	/// </summary>
	public class GS_PVP_GUILDBATTLE_RESULT_BATTLE_LIST_GET_ACK
	{
		public int i32TotalCount;
	}
}
