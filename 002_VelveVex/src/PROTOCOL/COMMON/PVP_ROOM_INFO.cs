namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class PVP_ROOM_INFO
	{
		public byte BattleType;
		public int IsPassword;
		public int RoomID;
		public long ChiefUID;
		public PROTOCOL.COMMON.PVP_USER_INFO[] PVPUserInfos = new PROTOCOL.COMMON.PVP_USER_INFO[5];
		public int GroundMapKind;
		public byte PlayerCountType;
		public byte RoomType;
		public byte TeamType;
		public int PvpMapKind;
		public int i32MaxRoomUser;

		public PVP_ROOM_INFO()
		{
			for (int i = 0; i < PVPUserInfos.Length; i++) PVPUserInfos[i] = new PROTOCOL.COMMON.PVP_USER_INFO();
		}
	}
}
