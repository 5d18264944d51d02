namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_GUILDBATTLE_LEAGUETABLE_GET_ACK reads it.
	/// </summary>
	public class GS_PVP_GUILDBATTLE_LEAGUETABLE_GET_ACK
	{
		public byte byType;
		public int page_leaguetable_num;
		public int page;
		public int total_leaguetable_num;
	}
}
