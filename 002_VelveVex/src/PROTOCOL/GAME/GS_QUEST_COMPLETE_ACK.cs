/*
 * Fixed-shape record of a finished quest's outcome, holding scalar totals and rewards plus arrays
 * whose sizes (10 or 30) are set when an instance is built. Callers can therefore fill or read any
 * slot by index without resizing, and numeric slots that are never written stay 0.
 */
namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_QUEST_COMPLETE_ACK reads it.
	/// </summary>
	public class GS_QUEST_COMPLETE_ACK
	{
		public int Result;
		public byte QuestPackageKind;
		public int Complete;
		public byte QuestGroupKind;
		public short QuestKind;
		public int TakeCash;
		public int TotalCash;
		public int ItemNum;
		public long Reward_Rune_ID;
		public int Reward_Rune_kind;
		public int Reward_Rune_level;
		public int TotalRice;
		public int TotalTree;
		public ulong AchieveCurParam;
		public int RewardRice;
		public int RewardStar;
		public int RewardTree;
		/// <summary>
		/// The constructor puts a new UNIT_INFO into each of these 10 slots.
		/// </summary>
		public PROTOCOL.COMMON.UNIT_INFO[] UnitInfo = new PROTOCOL.COMMON.UNIT_INFO[10];
		/// <summary>
		/// UsedUnitKind, UsedUnitCnt and UsedUnitLevel each hold 30 entries.
		/// </summary>
		public int[] UsedUnitKind = new int[30];
		public int[] UsedUnitCnt = new int[30];
		public int[] UsedUnitLevel = new int[30];
		public int[] offense_used_item_kind = new int[10];
		public int[] offense_used_item_level = new int[10];
		public int[] offense_used_item_num = new int[10];
		public int[] RewardUnitCount = new int[10];
		public int ActionFlage;
		public int[] Reward_item_kind = new int[10];
		public int[] Reward_item_num = new int[10];
		public int DestroyPercent;
		public int TakeRice;
		public int TargetRice;
		public int TakeTree;
		public int TargetTree;
		public int TakeStar;
		public int TakeExploit;
		public int TotalExploit;

		public GS_QUEST_COMPLETE_ACK()
		{
			// Gives every UnitInfo slot its own new object up front, so code writing into
			// UnitInfo[i] finds an object there and no two slots share one.
			for (int i = 0; i < UnitInfo.Length; i++) UnitInfo[i] = new PROTOCOL.COMMON.UNIT_INFO();
		}
	}
}
