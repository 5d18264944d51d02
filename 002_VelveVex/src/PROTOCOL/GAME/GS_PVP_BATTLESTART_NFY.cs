namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_BATTLESTART_NFY reads it.
	/// </summary>
	public class GS_PVP_BATTLESTART_NFY
	{
		public short i16MoveChannelID;
		public long i64ChiedUID;
		public int i32RoomID;
		public byte byBattleType;
	}
}
