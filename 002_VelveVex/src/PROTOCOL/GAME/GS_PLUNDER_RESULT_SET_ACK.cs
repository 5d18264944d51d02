/*
 * Reports a finished plunder battle as a flat record of counters and fixed-size arrays, with no
 * logic of its own; in a new instance, any array slot that is never set keeps its default zero.
 */
namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PLUNDER_RESULT_SET_ACK reads it.
	/// </summary>
	public class GS_PLUNDER_RESULT_SET_ACK
	{
		public int DestroyPercent;
		public int Result;
		public int Prisoner;
		public int HorseNum;
		/// <summary>
		/// The three offense_steal_item arrays have 3 slots each and line up by index as kind,
		/// level and number.
		/// </summary>
		public int[] offense_steal_item_kind = new int[3];
		public int[] offense_steal_item_level = new int[3];
		public int[] offense_steal_item_num = new int[3];
		/// <summary>
		/// The five UsedUnit arrays are all 30 long and share one index per unit; UsedUnitType is a
		/// byte array, unlike its int siblings.
		/// </summary>
		public int[] UsedUnitKind = new int[30];
		public int[] UsedUnitCnt = new int[30];
		public int[] UsedUnitLevel = new int[30];
		public int[] UsedUnitExpAdd = new int[30];
		public byte[] UsedUnitType = new byte[30];
		/// <summary>
		/// The used-item arrays are 10 long and line up by index in the same way as the steal
		/// arrays.
		/// </summary>
		public int[] offense_used_item_kind = new int[10];
		public int[] offense_used_item_level = new int[10];
		public int[] offense_used_item_num = new int[10];
		public int UpdateScore;
		public int AddRice;
		public int TargetRice;
		public int RICEBUFF;
		public int AddTree;
		public int TargetTree;
		public int TotalScore;
		public int TotalRice;
		public int TotalTree;
		public int TotalStone;
		public int TotalIron;
		public long ProtectTime_Attack;
		public int DefenseGeneralKillCnt;
		public int ItemNum;
		public int ActionFlag1;
		public int ActionFlag2;
		public long PlunderID;
		public int SIMULATEVALID;
		public int i32Plunder_Grade;
		public int i32SelectBoxCnt;
	}
}
