namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class PVP_TARGET_USER_INFO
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
