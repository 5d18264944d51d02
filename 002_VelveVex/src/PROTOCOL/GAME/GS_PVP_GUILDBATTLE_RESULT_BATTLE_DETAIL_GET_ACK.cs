namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_GUILDBATTLE_RESULT_BATTLE_DETAIL_GET_ACK reads it.
	/// </summary>
	public class GS_PVP_GUILDBATTLE_RESULT_BATTLE_DETAIL_GET_ACK
	{
		public PROTOCOL.COMMON.PVP_BATTLE_RECORD_INFO RecordInfo = new PROTOCOL.COMMON.PVP_BATTLE_RECORD_INFO();
	}
}
