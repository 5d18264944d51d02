namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_GM_PVP_GUILDBATTLE_NFY reads it.
	/// </summary>
	public class GS_GM_PVP_GUILDBATTLE_NFY
	{
		public byte byGuildBattleType;
	}
}
