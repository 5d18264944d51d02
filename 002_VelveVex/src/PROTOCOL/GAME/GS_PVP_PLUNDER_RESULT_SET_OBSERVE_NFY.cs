namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_PLUNDER_RESULT_SET_OBSERVE_NFY reads it.
	/// </summary>
	public class GS_PVP_PLUNDER_RESULT_SET_OBSERVE_NFY
	{
		public int i32UserInfoCnt;
		public byte byWinnerTeam;
	}
}
