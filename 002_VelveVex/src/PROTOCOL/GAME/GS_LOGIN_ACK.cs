/*
 * Holds the game server's reply to a login request: a result code, block state, a replacement auth
 * key and the player's stats and profile. The char and byte arrays are allocated at fixed lengths
 * when the object is constructed.
 */
namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_LOGIN_ACK reads it.
	/// </summary>
	public class GS_LOGIN_ACK
	{
		public int Result;
		public int blockMode;
		public long unblockDate;
		/// <summary>
		/// Same 64-char length as GS_LOGIN_REQ.Authkey.
		/// </summary>
		public char[] NewAuthKey = new char[64];
		public byte EventFlag;
		public short UserStatus;
		public int LeaguePoint;
		public int MatchMarkingRating;
		public int Grade;
		public int ElevateTotalCnt;
		public int ElevateWinCnt;
		public int Exploit;
		public int TotalRankBattleCount;
		public int WinRankBattleCount;
		public int BestTeamWorkPoint;
		public int BestTacticsPoint;
		public int BestEnemyPoint;
		public int i32_rune_inventory_slotcount;
		/// <summary>
		/// Eight bytes, the same length as GS_GAMESETTING_SET_REQ.push.
		/// </summary>
		public byte[] push = new byte[8];
		public int MasterLevel;
		public long UserID;
		public int Cash;
		public int Exp;
		public int Level;
		public char[] NickName = new char[21];
		public long PlayTime;
		public char[] szIntroduction = new char[100];

		/// <summary>
		/// Result is declared as int, so comparing it with these values needs a cast.
		/// </summary>
		public enum eRESULT
		{
			SUCCESS = 0,
			/// <summary>
			/// Numbered implicitly after SUCCESS: this is 1 and E_AUTO_LOGIN_TICKET_EXPIRE is 2.
			/// </summary>
			E_NEW_AUTH_KEY,
			E_AUTO_LOGIN_TICKET_EXPIRE,
		}
	}
}
