namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_TARGET_USERINFO_GET_ACK reads it.
	/// </summary>
	public class GS_PVP_TARGET_USERINFO_GET_ACK
	{
		public long i64TargetUID;
		public int i32TargetGrade;
		public int i32TargetRankTotalCnt;
		public int i32TargetRankWinCnt;
		public int i32TargetNormalTotalCnt;
		public int i32TargetNormalWinCnt;
		public char[] szTargetNickName = new char[21];
		public char[] szTargetGuildName = new char[21];
		public char[] szTargetIntroduction = new char[100];
	}
}
