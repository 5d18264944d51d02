namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_CONQUEST_TARGET_MAXGOLD_SET_NFY reads it.
	/// </summary>
	public class GS_CONQUEST_TARGET_MAXGOLD_SET_NFY
	{
		public int i32MaxGold;
		public long i64TargetUID;
	}
}
