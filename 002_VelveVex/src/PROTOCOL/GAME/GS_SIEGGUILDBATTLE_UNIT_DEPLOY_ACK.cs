namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_SIEGGUILDBATTLE_UNIT_DEPLOY_ACK reads it.
	/// </summary>
	public class GS_SIEGGUILDBATTLE_UNIT_DEPLOY_ACK
	{
		public int Result;
		public long i64OffenserUID;
		public int Cell_X;
		public int Cell_Y;
		public int FrameSync;
		public int KIND;
		public int LEVEL;
		public long i64BattleID;
		public long i64DefenserUID;
		public char[] OffenserNickName = new char[21];
		public char[] DefenserNickName = new char[21];
	}
}
