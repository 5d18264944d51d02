namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_CREATEROOM_ACK reads it.
	/// </summary>
	public class GS_PVP_CREATEROOM_ACK
	{
		public int i32RoomID;
		public byte byBattleType;
		public byte byPlayerCountType;
		public byte byRoomType;
		public byte byUserType;
		public byte bySelectGeneral_Nation;
		public byte byTeamType;
		public int i32GroundMapKind;
		public int i32MaxRoomUser;
		public int i32PvpMapKind;
		public int i32SelectGeneral;
		public char[] Password = new char[21];
	}
}
