namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_ACK reads it.
	/// </summary>
	public class GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_ACK
	{
		public int i32UserCount;
		public PROTOCOL.COMMON.PVP_GUILDBATTLE_RESULT_INFO[] ResultInfo = new PROTOCOL.COMMON.PVP_GUILDBATTLE_RESULT_INFO[2];

		public GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_ACK()
		{
			for (int i = 0; i < ResultInfo.Length; i++) ResultInfo[i] = new PROTOCOL.COMMON.PVP_GUILDBATTLE_RESULT_INFO();
		}
	}
}
