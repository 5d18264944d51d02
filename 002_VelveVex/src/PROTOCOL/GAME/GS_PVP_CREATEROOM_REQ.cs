namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_CREATEROOM_REQ.
	/// </summary>
	public class GS_PVP_CREATEROOM_REQ
	{
		public long i64ChiefUID;
		public byte byUserType;
		public byte byBattleType;
		public byte byPlayerCountType;
		public byte byRoomType;
		public int i32SelectGroundKind;
		public int i32MaxRoomUser;
		public int i32SelectGeneral;
		public byte bySelectGeneral_Nation;
		public byte byIsTutorial;
		public char[] Password = new char[21];
	}
}
