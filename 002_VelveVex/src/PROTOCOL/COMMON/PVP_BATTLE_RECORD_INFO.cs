namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class PVP_BATTLE_RECORD_INFO
	{
		public PROTOCOL.COMMON.PVP_BATTLE_RECORD_USER_INFO[] UserInfo = new PROTOCOL.COMMON.PVP_BATTLE_RECORD_USER_INFO[4];
		public int GroundMapKind;
		public char[] AttackDate = new char[21];
		public int EndTimeElapse;
		public long PlunderID;
		public int WinTeamID;

		public PVP_BATTLE_RECORD_INFO()
		{
			for (int i = 0; i < UserInfo.Length; i++) UserInfo[i] = new PROTOCOL.COMMON.PVP_BATTLE_RECORD_USER_INFO();
		}
	}
}
