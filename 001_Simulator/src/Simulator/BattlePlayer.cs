using System;
using System.Text;
using System.Collections.Generic;
using BaseTable;
using static AC;
using ValtaNix;
using UnityEngine;

namespace Simulator
{
	/// <summary>
	/// BattleUnit lists here (buildings, soldiers, generals, mechanics) are this player's own
	/// copies, filled only by AddUnit and emptied by RemoveUnit, while UnitList is fetched from the
	/// room on every access.
	/// </summary>
	public class BattlePlayer
	{
		/// <summary>
		/// Stores three ints XORed with the key ack, and keeps a twin ACStat (cac) that holds the
		/// same values under a different key. Every setter writes both copies, so Invalid can tell
		/// when one copy no longer decodes to the same number as the other. The player registers
		/// its instance with AC.Instance.AddACO in the constructor.
		/// </summary>
		public class ACStat : IAC
		{
			/// <summary>
			/// Twin copy under its own key. The property setters below write into it too, so it has
			/// to exist (InitCloneCAC) before any setter runs; Clear only recurses into it when it
			/// is present.
			/// </summary>
			ACStat cac = null;
			/// <summary>
			/// Raw masked storage: the real value is amountResource ^ ack. Code that writes this
			/// field directly, rather than through AmountResource, skips both the key and the twin.
			/// </summary>
			internal int amountResource;
			int maxCapacity;
			int total_UnitSpace;
			
			public ACStat() { }

			/// <summary>
			/// Current XOR key of this copy. Every masked field decodes as field ^ ack, so changing
			/// ack without re-encoding the fields (which _Set does) changes every decoded value.
			/// </summary>
			public int ack { get; private set; }
			
			/// <summary>
			/// Creates the twin and re-keys both copies: this one to nk, the twin to nk + 1. The
			/// twin's fields are then written as each decoded value XOR (nk + 1), so both copies
			/// decode to the same numbers. Example with AmountResource 500 and nk 6: this copy
			/// stores 500 ^ 6 = 498, the twin stores 500 ^ 7 = 499, and both read back 500.
			/// </summary>
			public void InitCloneCAC(int nk)
			{
				cac = new ACStat();
				_Set(this, nk);

				nk += 1;
				// On a fresh twin every field and key is 0, so this call mainly sets cac.ack; the
				// three fields are overwritten by the next lines.
				_Set(cac, nk);
				cac.amountResource = AmountResource ^ nk;
				cac.maxCapacity = MaxCapacity ^ nk;
				cac.total_UnitSpace = Total_UnitSpace ^ nk;
			}
			
			/// <summary>
			/// Hands the current state to AC.Instance.Check first, then re-keys only this copy to
			/// nk; the decoded values do not change, and the twin keeps its own key.
			/// </summary>
			public void UpdateACK(int nk)
			{
				AC.Instance.Check(this);
				_Set(this, nk);
			}

			/// <summary>
			/// Re-keys only the twin; its decoded values stay the same.
			/// </summary>
			public void UpdateCACK(int nk)
			{
				_Set(cac, nk);
			}

			/// <summary>
			/// Returns true when any of the three decoded values differs from the twin's decoded
			/// value. Both copies agree as long as every change goes through the property setters,
			/// because each setter encodes the same value under each copy's own key.
			/// </summary>
			public bool Invalid()
			{
				bool diff = ( AmountResource != cac.AmountResource ||
					MaxCapacity != cac.MaxCapacity ||
		     		Total_UnitSpace != cac.Total_UnitSpace ) ? true : false;
				return diff;
			}

			/// <summary>
			/// Getter decodes with this copy's key; setter encodes the new value twice, once under
			/// ack for this copy and once under cac.ack for the twin, so Invalid stays false.
			/// </summary>
			public int AmountResource
			{
                get { return amountResource ^ ack; }
                set { amountResource = value ^ ack; cac.amountResource = value ^ cac.ack; }
			}
			
			/// <summary>
			/// Same masked pattern as AmountResource: decode on read, write both copies on set.
			/// </summary>
			public int MaxCapacity
			{
				get { return maxCapacity ^ ack; }
				set { maxCapacity = value ^ ack; cac.maxCapacity = value ^ cac.ack; }
			}

			/// <summary>
			/// Same masked pattern as AmountResource; the player's Total_UnitSpace property wraps
			/// this one and adds a viewer refresh.
			/// </summary>
			public int Total_UnitSpace
			{
				get { return total_UnitSpace ^ ack; }
				set { total_UnitSpace = value ^ ack; cac.total_UnitSpace = value ^ cac.ack; }
			}
			
			/// <summary>
			/// With key and fields all zero every value decodes to 0 and the fields hold plain
			/// values until the next re-key. Recurses into the twin only when it exists.
			/// </summary>
			public void Clear()
			{
				ack = 0;
				amountResource = 0;
				maxCapacity = 0;
				total_UnitSpace = 0;
				if (cac != null)
					cac.Clear();
			}

			/// <summary>
			/// Re-keys so that so's decoded values are unchanged: each field is XORed with the old
			/// key (removing it) and the new key nk (applying it). Example: a field storing 498
			/// under key 6 becomes 498 ^ 6 ^ 9 = 500 ^ 9, which decodes with the new key 9 back to
			/// 500.
			/// </summary>
			private void _Set(ACStat so, int nk)
			{
				so.amountResource = so.amountResource ^ so.ack ^ nk;
				so.maxCapacity = so.maxCapacity ^ so.ack ^ nk;
				so.total_UnitSpace = so.total_UnitSpace ^ so.ack ^ nk;
				so.ack = nk;
			}
		}

		public delegate void UpdateReserUnitFunction(GameDef.eReserveUnitType eType, int i32Kind, int i32Count);

		/// <summary>
		/// Human, AI and None are aliases with the same values as PC, NPC and NONE, so a comparison
		/// against either name matches. The constructor sets gameOver for NONE and may turn on CPU
		/// mode for NPC.
		/// </summary>
		public enum eType
		{
			PC,
			NPC,
			NATURAL,
			NONE,
			/// <summary>A computer player of a usemap seat that plays for the performance measure.</summary>
			AI_PERFORMANCE,
			/// <summary>A player who left the game while it ran.</summary>
			FORCEQUIT,
			Human = PC,
			AI = NPC,
			None = NONE
		}

		/// <summary>
		/// Per unit kind stat changes, written by UpgradeAction_Status. Each STATUS parameter
		/// overwrites its own field rather than adding to it, so a second tech of the same type for
		/// the same kind replaces the first value.
		/// </summary>
		public struct UpgradeStatus
		{
            public int ap;
            public int hp;
            public double ap_per;
            public double hp_per;
            public double range_max_per;
            public double range_min_per;
            public double speed_move_per;
            public double speed_attack_per;
		}
		
		/// <summary>
		/// Pairs a research tech kind with the time to add to it; UpgradeCheckSubType collects
		/// these first and applies them after it has finished enumerating the research dictionary.
		/// </summary>
		public struct stCoolDie 
		{
			public int TechKey;
			public double CoolDieTime;
		}

		/// <summary>
		/// Set once in the constructor by casting the int nation argument.
		/// </summary>
		GameDef.eNation nation;
		
		#region 멀티
		SimBattleRoom battleRoom;
		public Vector2d startLocation;

		/// <summary>
		/// Allocated with 50 slots only when the room is USEMAP; in other rooms it stays null.
		/// </summary>
		public int [] usemapValues;

		BattlePlayer.eType playerType;
		string nickname;
		public string aiName;
		int _palaceLevel;
		long gold;
		int ping;

		/// <summary>
		/// Filled in the constructor from TablePVPFarm (Get_Goldtime), together with farmGetGold
		/// from Get_Gold.
		/// </summary>
		public double farmGoldTime;
		public int farmGetGold;

		/// <summary>
		/// Set in the constructor to the number of players already in the room, and used as the key
		/// into TableUsemapPlayerSetting for this player's colour and start position.
		/// </summary>
		public int userNum = 0;
		public int teamID;
		public BattleTeam battleTeam;

		public long uid;
		public string userColor;
		/// <summary>
		/// While true, Update returns right after computing the frame delta, so no drop-limit, CPU,
		/// research, cooldown or countdown updates run. The GameOver setter keeps it in step with
		/// gameOver.
		/// </summary>
		public bool updateStop = false;

		/// <summary>
		/// Running total of unit space taken by DelReservedUnit; beacon-attacker deploys do not add
		/// to it.
		/// </summary>
		public int deployUnitSpace = 0;

		public int qeust_RemoveBuildingCount;

		int start_general;

		/// <summary>
		/// Length of the general deploy cooldown in the same units as BattleRoom.ElapsedTime;
		/// GeneralDeployCooltimeAmount divides elapsed time since the last deploy by it.
		/// </summary>
		public double general_deploy_cooltime = 6;
		/// <summary>
		/// Zero means no general has been deployed yet, which GeneralDeployCooltimeAmount reports
		/// as a finished cooldown. SetGeneralDeplyCoolTime can move it past the current time.
		/// </summary>
		double general_last_deploy_time = 0;

		/// <summary>
		/// Starts at 100 from both the initialiser and the constructor. AddAngerGuage caps the
		/// result at 15 after each addition; SetAngerGuage stores any value unclamped.
		/// </summary>
		int angerGuage = 100;
		
		/// <summary>
		/// Set by AddUnit in RTS battles to an arriving kind 15 unit, but only while
		/// GameDef.IsTargetDead reports the current one as dead.
		/// </summary>
		public BattleUnit playerPalace;

		/// <summary>
		/// Holds AmountResource, MaxCapacity and Total_UnitSpace in masked form; every resource
		/// read and write in this class goes through it.
		/// </summary>
		ACStat acstat;

		bool gameOver = false;
		
		public bool cpuMode = false;					
		public BattleCPU battleCPU;

		public int cpuAttackAggro = 0;
		/// <summary>
		/// Checked with cpuMode by SmartPingCommand before a ping moves the CPU's generals.
		/// </summary>
		public bool cpuUseSmartPing = true;

		public bool dbgNonMagic;
		
		/// <summary>
		/// Building ID to busy flag. UpgradeStart refuses a second research on a building whose
		/// flag is true; completion and cancel set it back to false.
		/// </summary>
		public Dictionary<short, bool> dic_nowSelectUpgrade = new Dictionary<short, bool>();
		/// <summary>
		/// Tech kind to running flag, set by UpgradeStart and cleared when that tech completes or
		/// is cancelled.
		/// </summary>
		public Dictionary<int , bool> dic_nowKindUpgrade = new Dictionary<int, bool>();

		/// <summary>
		/// Building ID to (tech kind to accumulated research time). UpdateUpgradeTime grows each
		/// value by the frame delta and finishes the tech once it reaches the table's upgrade_time.
		/// </summary>
		public Dictionary<int, Dictionary<int, double>> upgrade_time = new Dictionary<int, Dictionary<int, double>>();
		/// <summary>
		/// Saved progress of cancelled player-wide (upgrade_common) offering techs; UpgradeStart
		/// starts the next research of that kind from this value.
		/// </summary>
		public Dictionary<int, double> upgradingTime = new Dictionary<int, double>();

		/// <summary>
		/// Player-wide techs that were started, added with value 0. While a kind is present
		/// UpgradeStart refuses to start it again on any building; UpgradeCancel removes it.
		/// </summary>
		public Dictionary<int, double> upgrade_common = new Dictionary<int, double>();

		/// <summary>
		/// Choice group to number of started techs in that group. UpgradeStart refuses any tech of
		/// a group whose count is above zero, cancel lowers it, and UpgradeAction_Choice sets it to
		/// 10000.
		/// </summary>
		public Dictionary<int, int> upgrade_choice = new Dictionary<int, int>();
		public Dictionary<int, UpgradeStatus> upgrade_status = new Dictionary<int, UpgradeStatus>();
		public Dictionary<int, bool> upgrade_IsComplete = new Dictionary<int, bool>();

		/// <summary>
		/// InitUpgrade seeds every kind named by an ENABLE_UNIT tech with false;
		/// UpgradeAction_EnableUnit sets it to true on completion.
		/// </summary>
		public Dictionary<int, bool> upgrade_enableUnit = new Dictionary<int, bool>();
		/// <summary>
		/// Unit kind to the kind that replaces it, written by UpgradeAction_ChangeUnit and read
		/// when general unit probabilities are built.
		/// </summary>
		public Dictionary<int, int> upgrade_changeUnit = new Dictionary<int, int>();
	
		public Dictionary<int, bool> enable_magicKind = new Dictionary<int, bool>();

		List<BattleUnit> BuildingList = new List<BattleUnit>();
		List<BattleUnit> SoldierList = new List<BattleUnit>();
		List<BattleUnit> GeneralList = new List<BattleUnit>();
		public List<BattleUnit> MechanicList = new List<BattleUnit>();
		
		/// <summary>
		/// One entry per kind 17 unit added in a SIEGE battle, created by AddUnit.
		/// </summary>
		public List<Siege_CastleGate> CastleGateList = new List<Siege_CastleGate>();
	
		/// <summary>
		/// The constructor copies the positive entries to the front and pads with -1 to the input
		/// length. Example: [0, 12, -1, 30] becomes [12, 30, -1, -1].
		/// </summary>
		public List<int> GeneralTableList = new List<int>();

		/// <summary>
		/// Runes grouped by the unit kind they apply to; each rune's cost and time reductions are
		/// also folded into ReduceMakeCost and ReduceMakeTime in the constructor.
		/// </summary>
		Dictionary<int, List<RUNE_INFO>> unit_runeList = new Dictionary<int, List<RUNE_INFO>>();
		
		public Dictionary<int, int> deathUnitPointDic = new Dictionary<int, int>();
		public Dictionary<int, int> killUnitPointDic = new Dictionary<int, int>();

		/// <summary>
		/// Together with BeDeceived_GeneralList, adjusts the general count in
		/// GetGeneralCountPlusWait: this list's size is subtracted and the other's is added.
		/// </summary>
		public List<BattleUnit> Deceived_GeneralList = new List<BattleUnit>();
		public List<BattleUnit> BeDeceived_GeneralList = new List<BattleUnit>();
		
		/// <summary>
		/// Kinds of generals that AddUnit has seen at least once, each stored once; isFirstGeneral
		/// reads it.
		/// </summary>
		List<int> GeneralFirstAddList = new List<int>();
		/// <summary>
		/// One entry per general removed by RemoveUnit, started at the removal time and dropped by
		/// UpdateGeneralCoolTime once the table's RemainTime has passed.
		/// </summary>
		List<GeneralRemakeCoolTime> GeneralCooltimeList = new List<GeneralRemakeCoolTime>();

		public Dictionary<int, Dictionary<int, double>> GeneralUnit_Probability = new Dictionary<int, Dictionary<int, double>>(); // <General_Kind , < <Unit_Kind> , Rate > >

		/// <summary>
		/// Unit kind to level; GetUnitLevel reports 1 for a kind that is missing or stored as 0.
		/// </summary>
		Dictionary<int, int> levelByKind = new Dictionary<int, int>();

		// 예비부대
		Dictionary<int, ACInt32>[] m_ReserveUnitList = new Dictionary<int, ACInt32>[4];
		/// <summary>
		/// Beacon records from AddBeaconUnit, kept next to slot 2 of m_ReserveUnitList, which holds
		/// the same counts per kind. Slot 0 is read by DelReservedQuestUnit, and slots 2 and 3 are
		/// handed to the beacon and camp deployers in CreateDefenseUnitDeployer.
		/// </summary>
		List<BEACON_UNIT_INFO> beaconUnitInfoList = new List<BEACON_UNIT_INFO>();
		GameDef.eReserveUnitType m_eCurReserveUnitType; // 마지막으로 사용한 예비부대 종류

		// 투입부대
		Dictionary<int, int> DeployUnitCount = new Dictionary<int, int>();

		public List<AttackAlarm> AttackAlarmList = new List<AttackAlarm>();

		/// <summary>
		/// Unit kind to count, raised by AddUnit and lowered by RemoveUnit whatever the unit's
		/// state; GetTotalMaxCapacity reads it.
		/// </summary>
		public Dictionary<int, int> unitCount = new Dictionary<int, int>();	//Client Purpose

		public Dictionary<int, int> useCheatCount = new Dictionary<int, int>();

		/// <summary>
		/// Progress toward the one-time drop-limit refill; AddRefillGuage caps it at refillMaxGuage
		/// and stops adding once the refill has been used.
		/// </summary>
		double refillguage = 0;
		/// <summary>
		/// Set in the constructor to twice the drop limit's maximum.
		/// </summary>
		double refillMaxGuage;
		bool refillUse = false;

		/// <summary>
		/// NPCs get a limit of 1000000; other players get the TableCampCapacity drop limit for
		/// their palace level.
		/// </summary>
		public DropLimit dropLimit;

		//시즈모드
		private Dictionary<short, Supply> buildingSupplies = new Dictionary<short, Supply>();
		private bool isSurrender = false;
		private bool isOutGame = false;

		/// <summary> 캠프 유닛 데이터 </summary>
		private Dictionary<long, List<CampUnitData>> CampUnitDatas = new Dictionary<long, List<CampUnitData>>();
		/// <summary> 캠프 장수 데이터 </summary>
		private Dictionary<long, CampGeneralData> campgeneralinfo = new Dictionary<long, CampGeneralData>();
		/// <summary> 캠프 유닛 소환 관리 </summary>
		private CampUnitDeployerSim campunitdeployer;
		/// <summary> 주둔병 유닛 소환 관리 </summary>
		private BeaconUnitDeployerSim beaconunitdeployer;

		/// <summary> 어그로 끌린 유닛 </summary>
		short aggroUnitID = -1;

		
		/// <summary>
		/// Read and written only through FarmCnt.
		/// </summary>
		int farmcnt = 0;
		/// <summary>
		/// Total looted through Loot; in SIEGE battles it is capped at
		/// battleRoom.PossibleResurceTotal.
		/// </summary>
		int lootAmount = 0;
		
		public void ACTESTMH()
		{
			// 자원 있다.
			acstat.amountResource = 10000;
		}
		
		#endregion

		/// <summary>
		/// The order matters: acstat and the reserve pools exist before the first resource write,
		/// dropLimit is created before refillMaxGuage is derived from it, and InitUpgrade runs
		/// before the farm table sets MaxCapacity. The reinforcement, general table and rune lists
		/// are each optional and skipped when null.
		/// </summary>
		public BattlePlayer(long uid, string name, int palacelevel, BattlePlayer.eType type, int _nation, long gold, SimBattleRoom room, string ainame, List<PVP_REINFORCEMENT_INFO> _ReinforcementInfo, int _start_general, List<int> _generalTableList, List<RUNE_INFO> _RuneList)
		{
			if (acstat == null)
			{
				acstat = new ACStat();
			}
			else
			{
				acstat.Clear();
			}
			// Registers the masked stat holder with the AC singleton.
			AC.Instance.AddACO(acstat);

			playerType = type;

			this.uid = uid;
			NickName = name;
			nation = (GameDef.eNation)_nation;

			Gold = gold;

			levelByKind = new Dictionary<int, int>();
			
			battleRoom = room;


			//예비부대 초기화.
			for (int i = 0; i < 4; i++)
			{
				// The four reserve pools are indexed by reserve unit type; each is created here
				// before any Add or lookup can reach it.
				if (m_ReserveUnitList[i] == null)
				{
					m_ReserveUnitList[i] = new Dictionary<int, ACInt32>();
				}
				else
				{
					m_ReserveUnitList[i].Clear();
				}
			}
			
			// Counted before this player joins the room's list, so the first player gets 0, the
			// next 1, and so on.
			List<BattlePlayer> playerlist = battleRoom.GetPlayerList();
			userNum = playerlist.Count;

			if (room.Type == SimBattleRoom.eType.USEMAP)
			{
				usemapValues = new int[50];
				// The usemap seat settings are looked up by that index; with no row the colour and
				// start location keep their defaults.
				NrTableUsemapPlayerSetting data = NrTSingleton<TableUsemapPlayerSetting>.Instance.Get(userNum);
				if (data != null)
				{									
					userColor = data.color;
					startLocation.x = data.startPosX;
					startLocation.y = data.startPosZ;
				}
			}

				// An NPC turns into a CPU player only in RTS battles, and in every room type gets
				// the large fixed drop limit.
				if (playerType == BattlePlayer.eType.NPC)
				{
					if (room.BattleType == SimBattleRoom.eBattleType.RTS)
					{
						SetCPUMode(ainame);
					}

					dropLimit = new DropLimit(1000000);				
				} else {
					dropLimit = new DropLimit( NrTSingleton<TableCampCapacity>.Instance.GetDropLimit(9, palacelevel) );
				}
			
			// A NONE player counts as out from the start; the field is set directly, so the
			// GameOver setter's messages and unit removal do not run.
			if (playerType == BattlePlayer.eType.NONE) gameOver = true;

			_palaceLevel = palacelevel;

			lootAmount = 0;
			// Gold is a long; the cast keeps only the int range in the masked resource counter.
			// Later changes to Gold and to AmountResource are independent of each other.
			acstat.AmountResource = (int)Gold;

			isSurrender = false;

			angerGuage = 100;
			refillUse = false;
			refillguage = 0;
			// Example: a drop limit Max of 40 gives a refill target of 80.
			refillMaxGuage = dropLimit.Max * 2;

			// Goes through the property, which refreshes the drop-limit UI only when the stored
			// value actually changes.
			Total_UnitSpace = 0;

			start_general = _start_general;

			buildDestroyList.Clear();
			UnitKillingList.Clear();
			UnitMakingList.Clear();

			// Does nothing outside PVP rooms.
			InitUpgrade();	
			
			{
				NrTablePVPFarm farm	= NrTSingleton<TablePVPFarm>.Instance.Get();

				MaxCapacity = farm.MaxCapacity;
				farmGetGold = farm.Get_Gold;
				farmGoldTime = farm.Get_Goldtime;
			}
			
			if(battleRoom.simulator.FrameHashLogger.active)
			{
				string log = string.Format("[BattlePlayer] Nick:{0} type:{1} lv:{2} amt:{3}",
					NickName, playerType, _palaceLevel, acstat.AmountResource);
				battleRoom.simulator.FrameHashLogger.Log(0, 0, log);
			}

			// Negative kinds are skipped; when a kind appears more than once the entry with the
			// highest Level is kept.
			if (_ReinforcementInfo != null)
			{
				for (int i = 0; i < _ReinforcementInfo.Count; i++)
				{
					int id = _ReinforcementInfo[i].Kind;
					if (id < 0)
						continue;

					if (ReinForceMentInfo.ContainsKey(id) == false)
						ReinForceMentInfo.Add(id, _ReinforcementInfo[i]);
					else if(ReinForceMentInfo[id].Level < _ReinforcementInfo[i].Level)
						ReinForceMentInfo[id] = _ReinforcementInfo[i];
				}
			}

			
			// Non-positive entries are dropped and the list is padded back to the input length
			// with -1, keeping the slot count unchanged.
			if (_generalTableList != null)
			{
				GeneralTableList.Clear();
				for(int i = 0 ; i < _generalTableList.Count ; i++) {
					if (_generalTableList[i] > 0) GeneralTableList.Add(_generalTableList[i]);
				}
				for(int i = GeneralTableList.Count ; i < _generalTableList.Count ; i++)
				{
					GeneralTableList.Add(-1);
				}
			}

			
			// Each rune is filed under its unit kind and its reductions are added on top of
			// earlier runes for the same kind.
			if (_RuneList != null)
			{
				unit_runeList.Clear();
				for (int i = 0; i < _RuneList.Count; i++)
				{
					RUNE_INFO rune = _RuneList[i];
					if (unit_runeList.ContainsKey(rune.unit_kind) == false)
					{
						unit_runeList.Add(rune.unit_kind, new List<RUNE_INFO>());
					}
					unit_runeList[rune.unit_kind].Add(rune);
					RuneStatSettingPlayer(rune.unit_kind, rune);
				}
			}
		}

		public GameDef.eNation Nation
		{
			get { return nation; }
		}

		internal SimBattleRoom BattleRoom
		{
			get { return battleRoom; }
		}

		/// <summary>
		/// Reads and writes go through the masked counter; CheckUpgradeOption and both
		/// GetMaxCapacity methods use it as the ceiling.
		/// </summary>
		public int MaxCapacity
		{
			get {
				return acstat.MaxCapacity;
			}
			set {
				acstat.MaxCapacity = value;
			}
		}

		/// <summary>
		/// The viewer is told to refresh the drop limit for this player only when the value
		/// changes, so assigning the same value is a no-op.
		/// </summary>
		public int Total_UnitSpace
		{
			get {
				return acstat.Total_UnitSpace;
			}
			set {
				if (acstat.Total_UnitSpace != value)
				{
					acstat.Total_UnitSpace = value;
					battleRoom.simBattleViewer.Updte_PVP_DropLimit(uid);
				}
			}
		}

		public int GetTotalUnitSpace()
		{
			return Total_UnitSpace;
		}
		
		public int Start_General
		{
			get { return start_general; }
			set { start_general = value; }	
		}
		
		/// <summary>
		/// Setting true shows a room-type dependent notice (PVP always; PVP_QUEST depending on
		/// teamID and battleRoom.winTeam), stops updates, and outside USEMAP rooms also removes the
		/// player's units, empties barrack queues and drops all research timers. Setting false only
		/// clears updateStop.
		/// </summary>
		public bool GameOver
		{
			get { return gameOver; }
			set
			{
				if (value == true)
				{
					if(battleRoom.Type == SimBattleRoom.eType.PVP)
					{
						battleRoom.simBattleViewer.SetSystemNotifyMessage(47, nickname, string.Empty);
					}
					else if(battleRoom.Type == SimBattleRoom.eType.PVP_QUEST)
					{
						// In PVP_QUEST, notice 48 is for a player on team 1 when team 1 won;
						// notice 49 is for any player when the winning team is set and is not 1.
						if(teamID == 1 && battleRoom.winTeam == 1)
						{
							battleRoom.simBattleViewer.SetSystemNotifyMessage(48, nickname, string.Empty);
						}
						else if(battleRoom.winTeam != 1 && battleRoom.winTeam != -1)
						{
							battleRoom.simBattleViewer.SetSystemNotifyMessage(49, nickname, string.Empty);
						}
					}

					updateStop = true;
					if (battleRoom.Type == SimBattleRoom.eType.USEMAP)
					{
					}
					else
					{
						PlayerUnitKill();
						WaitUnitsClear();
						upgrade_time.Clear();
					}					
				}
				else
				{
					updateStop = false;
				}
				gameOver = value;
			}
		}
		
		/// <summary>
		/// Every unit of the player goes to SetDieUnit except a kind 15 unit that is not yet in the
		/// Die state; a kind 15 unit already in Die is passed on as well.
		/// </summary>
		public void PlayerUnitKill()
		{
			for(int i = 0; i < UnitList.Count; i ++)
			{
				if(UnitList[i].Kind == 15 && UnitList[i].State != BattleUnit.eState.Die)
					continue;
				
				BattleRoom.SetDieUnit(UnitList[i]);
			}
		}
		
		/// <summary>
		/// Zero when no CPU controller exists.
		/// </summary>
		public int cpuAi_DropShip
		{
			get
			{
				if(battleCPU != null)
					return battleCPU.dropshipRate;
				else
					return 0;
			}
		}
		
		public bool cpuAi_powerScore
		{
			get
			{
				if(battleCPU != null)
					return battleCPU.UsePowerScore;
				else
					return false;
			}
		}
		
		/// <summary>
		/// Fetched from the room by uid on every access, so loops that read UnitList.Count call the
		/// room each time.
		/// </summary>
		public List<BattleUnit> UnitList
		{
			get { return BattleRoom.GetUserUnitList(uid); }
		}

		public Dictionary<int, List<RUNE_INFO>> UnitRuneList
		{
			get { return unit_runeList; }
		}
		
		public short AggroUnitID
		{
			get { return aggroUnitID; }
			set { aggroUnitID = value; }	
		}
		
		public int FarmCnt
		{
			get { return farmcnt; }
			set { farmcnt = value; }
		}
		
		public int LootAmount
		{
			get { return lootAmount; }
		}

		/// <summary>
		/// Copied into the masked resource counter once, in the constructor.
		/// </summary>
		public long Gold
		{
			get { return gold; }
			set { gold = value; }
		}

		public  BattlePlayer.eType PLAYERTYPE
		{
			get { return playerType; }
			set { playerType = value; }
		}

		public bool IsSurrender
		{
			get { return isSurrender; }
			set { isSurrender = value; }
		}

		public bool IsOutGame
		{
			get { return isOutGame; }
			set { isOutGame = value; }
		}

		public string NickName
		{
			get { return nickname; }
			set { nickname = value; }
		}

		public int PING
		{
			get { return ping; }
			set { ping = value; }
		}
		/// <summary> 실제 유닛 생산 비용 가져오기 </summary>
		public int GetUnitMakeCost( NrPvPMakeUnitInfo info )
		{	
			// Subtracts the summed rune reductions for the unit kind from the table cost, with no
			// floor. Example: cost 100 and two runes of 10 and 5 give 85.
			int cost = info.cost;
			
			if (ReduceMakeCost.ContainsKey(info.unitKind))
			{
				cost -= ReduceMakeCost[info.unitKind];
			}			
			
			return cost;
		}
		/// <summary> 실제 유닛 재생산 비용 가져오기 </summary>
		public int GetUnitRemakeCost( NrPvPMakeUnitInfo info )
		{	
			// Uses the same ReduceMakeCost entry as the first-build cost.
			int cost = info.remake_cost;
			
			if (ReduceMakeCost.ContainsKey(info.unitKind))
			{
				cost -= ReduceMakeCost[info.unitKind];
			}
			return cost;
		}
		/// <summary> 실제 유닛 생산 시간 가져오기 </summary>
		public double GetUnitMakeTime( NrPvPMakeUnitInfo info )
		{	
			// Subtracts the summed rune time reductions for the unit kind from the table time,
			// with no floor.
			double time = info.makeTime;
			
			if (ReduceMakeTime.ContainsKey(info.unitKind))
			{
				time -= ReduceMakeTime[info.unitKind];
			}
			return time;
		}
		/// <summary> 실제 유닛 처음 생산 시간 가져오기 </summary>
		public double GetUnitFirstMakeTime( NrPvPMakeUnitInfo info )
		{	
			// Uses the same ReduceMakeTime entry as the repeat build time.
			double time = info.firstmaketime;
			
			if (ReduceMakeTime.ContainsKey(info.unitKind))
			{
				time -= ReduceMakeTime[info.unitKind];
			}
			return time;
		}
		/// <summary> 실제 건물 생산 시간 가져오기 </summary>
		public double GetBuildingMakeTime( NrPvpBuilding info )
		{	
			// Looks up ReduceMakeTime by building kind, so building and unit kinds share that
			// dictionary.
			double time = info.maketime;
			
			if (ReduceMakeTime.ContainsKey(info.buildingkind))
			{
				time -= ReduceMakeTime[info.buildingkind];
			}
			return time;
		}
		
		/// <summary> 장수가 생산하는 유닛 들의 확률  </summary>
		public void Add_GeneralUnit_Probability(int generalkind)
		{
			// Built once per general kind and only in RTS battles. Each unit from the table is
			// filed under its sort number, replaced by its changed kind when upgrade_changeUnit
			// has one. The second loop reads sort numbers 1 to N, so the table has to number them
			// without gaps or repeats: a repeat throws in Add and a gap throws on lookup.
			if ( GeneralUnit_Probability.ContainsKey(generalkind) == true )
				return;
			
			if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
			{
				return;
			}
			
			List<int> UnitList = NrTSingleton<TablePvpGeneralUnitInfo>.Instance.GetUnitList(generalkind, battleRoom.Type);
			if (UnitList == null)
				return;
			
			Dictionary<int, int> sortKinds = new Dictionary<int, int>();
			for (int i =0; i < UnitList.Count; ++i)
			{
				int kind = UnitList[i];
				int sortKey = NrTSingleton<TablePvpGeneralUnitInfo>.Instance.GetUnitSortNum(generalkind, kind, battleRoom.Type);
				if (upgrade_changeUnit.ContainsKey(kind))
					sortKinds.Add(sortKey, upgrade_changeUnit[kind]);
				else
					sortKinds.Add(sortKey, kind);
			}
			
			Dictionary<int, double> prob = new Dictionary<int, double>();
			for(int i = 1 ; i <= sortKinds.Count ; i++)
			{
				
				int kind = sortKinds[i];
				int percent = NrTSingleton<TablePvpGeneralUnitInfo>.Instance.GetUnitDefaultCount(generalkind, kind, battleRoom.Type);
				// A changed kind has no default count of its own, so the count is taken from the
				// kind that was changed into it. Example: with 100 changed to 200, sort slot 1
				// holds 200; its count is 0, so the count of 100 is used. The stored value is the
				// count times 10, so a count of 3 becomes 30.
				if (percent == 0)
				{
					foreach(var sorted in upgrade_changeUnit)
					{
						if (kind == upgrade_changeUnit[sorted.Key])
						{
							percent = NrTSingleton<TablePvpGeneralUnitInfo>.Instance.GetUnitDefaultCount(generalkind, sorted.Key, battleRoom.Type);
						}
					}
				}
				prob.Add(kind, percent*10);
			}
			GeneralUnit_Probability.Add(generalkind, prob );
		}

		int KillUnitCnt = 0;
		Dictionary<GameDef.eUnitType, int> KillUnit = new Dictionary<GameDef.eUnitType, int>();

		/// <summary> 총 처치 유닛수 </summary>
		public int GetTotalKillUnit()
		{
			return KillUnitCnt;
		}
		/// <summary> 유닛종류별 처치 유닛수 </summary>
		public int GetKillUnit(GameDef.eUnitType type)
		{
			if (KillUnit.ContainsKey(type))
				return KillUnit[type];
			return 0;
		}
		/// <summary>
		/// Raises both the total and the per-type count; GetKillUnit reports 0 for a type never
		/// recorded.
		/// </summary>
		public void AddKillUnitPoint(GameDef.eUnitType type)
		{
			KillUnitCnt++;
			if (KillUnit.ContainsKey(type))
				KillUnit[type]++;
			else
				KillUnit.Add(type, 1);
		}		

		ItemWorker itemworker;
		ItemWorker questitemworker;

		public void set_itemworker(ItemWorker _itemworker)
		{
			itemworker = _itemworker;
		}


		public ItemWorker get_itemworker()
		{
			return itemworker;
		}


		public void set_questitemworker(ItemWorker _questitemworker)
		{
			questitemworker = _questitemworker;
		}


		public ItemWorker get_questitemworker()
		{
			return questitemworker;
		}

		/// <summary>
		/// Counts soldiers and generals only; buildings and mechanics are not included.
		/// </summary>
		public int GetUnitCnt()
		{
			int Ret = 0;
			Ret = SoldierList.Count + GeneralList.Count;

			return Ret;
		}
		public int GetBuildingCnt()
		{
			return BuildingList.Count;
		}

		/// <summary>
		/// Skips buildings in the Die state.
		/// </summary>
		public int GetBuildingCount(int kind)
		{
			int cnt = 0;
			for (int i = 0; i < BuildingList.Count; i++)
			{
				if (BuildingList[i].Kind == kind && BuildingList[i].State != BattleUnit.eState.Die)
					cnt++;
			}
			return cnt;
		}
		
		/// <summary>
		/// Counts buildings that are in the Die state while still in BuildingList.
		/// </summary>
		public int GetBuildUpCount()
		{			
			int cnt = 0;
			for (int i = 0; i < BuildingList.Count; i++)
			{
				if (BuildingList[i].State == BattleUnit.eState.Die)
					cnt++;
			}
			return cnt;
		}

		public int GetUnitCount(int kind)
		{
			if (unitCount.ContainsKey(kind))
				return unitCount[kind];
			else
				return 0;
		}

		/// <summary>
		/// Requires the kind, createFinish set and a state other than Die.
		/// </summary>
		public int GetCompleteBuildingCount(int kind)
		{
			int cnt = 0;
			for (int i = 0; i < BuildingList.Count; i++)
			{
				if (BuildingList[i].Kind == kind && BuildingList[i].createFinish == true && BuildingList[i].State != BattleUnit.eState.Die)
					cnt++;
			}
			return cnt;
		}

		/// <summary>
		/// Quest statistics, filled by RemoveUnit only in PVP_QUEST and SIEGE_QUEST rooms:
		/// destroyed buildings by kind, one kind entry per other removed unit, and units made by
		/// kind.
		/// </summary>
		Dictionary<int, int> buildDestroyList = new Dictionary<int, int>();
		List<int> UnitKillingList = new List<int>();
		Dictionary<int, int> UnitMakingList = new Dictionary<int, int>();

		/// <summary> 파괴한 건물수 </summary>
		public int GetBuildDestroyCount(int kind)
		{
			if (buildDestroyList.ContainsKey(kind))
			{
				return buildDestroyList[kind];
			}
			else
			{
				return 0;
			}
		}
		/// <summary> 죽은 유닛수 </summary>
		public int GetUnitKillingCount()
		{
			return UnitKillingList.Count;
		}
		/// <summary> 죽은 유닛 클리어 </summary>
		public void ClearKillingCount()
		{
			UnitKillingList.Clear();
		}
		/// <summary> 생산한 유닛수 </summary>
		public int GetUnitMakingCount(int kind)
		{
			if (UnitMakingList.ContainsKey(kind))
			{
				return UnitMakingList[kind];
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Starts a kind at 1 on its first call.
		/// </summary>
		public void AddUnitMakingCount(int kind)
		{
			if (UnitMakingList.ContainsKey(kind))
			{
				UnitMakingList[kind]++;
			}
			else
			{
				UnitMakingList.Add(kind, 1);
			}
		}
				
		//배럴 및 Preview Unit에서 Idle 속성 대기열 유닛 파악.
		public int GetWaitUnitCount(int kind)
		{
			// Sums the queued count of the kind over every building, barrack or not.
			int cnt = 0;
			for (int i = 0; i < BuildingList.Count; ++i)
				cnt += BuildingList[i].GetWaitUnitCount(kind);
			return cnt;
		}

		/// <summary> 대기열에 있는 건물(테크업) ID </summary>
		public int GetWaitTechBuildingID(int kind)
		{
			// Returns the first building in list order that has the kind queued, or -1.
			for (int i = 0; i < BuildingList.Count; i++)
			{
				if (BuildingList[i].GetWaitUnitCount(kind) > 0)
					return BuildingList[i].ID;
			}
			return -1;
		}

		/// <summary>  그 건물안에 Waitlist에서 제일 먼저 똥그라미 만들기를 누른 유닛종류 </summary>
		public int GetMakingUnitKind(short BuildingID)
		{
			// Returns -1 when no building has that ID.
			for (int i = 0; i < BuildingList.Count; ++i)
			{
				if (BuildingList[i].ID == BuildingID)
					return BuildingList[i].GetMakingUnitKind();
			}
			
			return -1;
		}
		
		/// <summary>
		/// Only buildings that GameDef.IsBarrack accepts are counted.
		/// </summary>
		public int GetTotalWaitUnitCount()
		{
			int cnt = 0;
			for (int i = 0; i < BuildingList.Count; ++i)
			{
				if (GameDef.IsBarrack(BuildingList[i].Kind))
					cnt += BuildingList[i].GetWaitUnitTotalCount();
			}
			return cnt;
		}
		
		
		
		public int GetTotalWaitSapce()
		{
			int cnt = 0;
			for (int i = 0; i < BuildingList.Count; ++i)
			{
				if (GameDef.IsBarrack(BuildingList[i].Kind))
				{
					cnt += BuildingList[i].GetWaitUnitTotalSpace();
				}
			}
			return cnt;
		}

		/// <summary>
		/// Capacity from live buildings: farms are kind 0 and palaces kind 15 counted by
		/// GetBuildingCount, times their table capacities, capped at MaxCapacity. Example:
		/// Palace_Capacity 10, Farm_Capacity 5, one palace and three farms give 10 + 15 = 25, or
		/// MaxCapacity if that is lower.
		/// </summary>
		public int GetMaxCapacity()
		{
			int capacity = 0;
			int farmCapacity = 0;
			int palaceCapacity = 0;

			//농장대수
			int farmCount = GetBuildingCount(0);

			//궁전업그레이드수
			int palaceCount = GetBuildingCount(15);

			NrTablePVPFarm table = NrTSingleton<TablePVPFarm>.Instance.Get();

			palaceCapacity = table.Palace_Capacity * palaceCount;

			farmCapacity = table.Farm_Capacity * farmCount;

			capacity = palaceCapacity + farmCapacity;

			if (capacity > MaxCapacity)
				capacity = MaxCapacity;

			return capacity;
		}        
		
		/// <summary>
		/// Same sum and cap as GetMaxCapacity, but the counts come from unitCount, which does not
		/// look at unit state.
		/// </summary>
		public int GetTotalMaxCapacity()
		{
			int capacity = 0;
			int farmCapacity = 0;
			int palaceCapacity = 0;
			
			//농장대수
			int farmCount = GetUnitCount(0);

			//궁전업그레이드수
			int palaceCount = GetUnitCount(15);
			
			NrTablePVPFarm table = NrTSingleton<TablePVPFarm>.Instance.Get();
			
			palaceCapacity = table.Palace_Capacity * palaceCount;
			
			farmCapacity = table.Farm_Capacity * farmCount;
			
			capacity = palaceCapacity + farmCapacity;
			
			if (capacity > MaxCapacity)
				capacity = MaxCapacity;

			return capacity;
		}

		/// <summary>
		/// Built by the constructor and SetReinForceInfo; field initialisers run before the
		/// constructor body, so it exists when the constructor fills it.
		/// </summary>
		Dictionary<int, PVP_REINFORCEMENT_INFO> ReinForceMentInfo = new Dictionary<int, PVP_REINFORCEMENT_INFO>();
		
		/// <summary>
		/// Returns null for a kind with no reinforcement.
		/// </summary>
		public PVP_REINFORCEMENT_INFO GetReinForceInfo(int _kind)
		{
			if ( ReinForceMentInfo.ContainsKey(_kind) == true )	{
				return ReinForceMentInfo[_kind];
			} else
				return null;
			
		}

		/// <summary>
		/// Replaces any earlier entry with a new object that carries only Kind and Level.
		/// </summary>
		public void SetReinForceInfo(int _kind, int level)
		{
			PVP_REINFORCEMENT_INFO info = new PVP_REINFORCEMENT_INFO();
			info.Kind = _kind;
			info.Level = level;
			if (ReinForceMentInfo.ContainsKey(_kind))
			{
				ReinForceMentInfo[_kind] = info;
			}
			else
			{
				ReinForceMentInfo.Add(_kind, info);
			}
		}
		
		public GameDef.eReserveUnitType GetCurReserveUnitType()
		{
			return m_eCurReserveUnitType;
		}

		/// <summary>
		/// Creates a new BattleCPU on every call, dropping the previous one.
		/// </summary>
		public void SetCPUMode(string ainame)
		{
			cpuMode = true;
			aiName = ainame; 
			battleCPU = new BattleCPU(this, ainame);
		}

		public int GetDeployUnitCount(int UnitKind)
		{
			if (DeployUnitCount.ContainsKey(UnitKind) == false)
				return 0;

			return DeployUnitCount[UnitKind];
		}

		/// <summary>
		/// Starts a kind at 0 and then increments, so the first call leaves 1.
		/// </summary>
		public void AddDeployUnitCount(int kind)
		{
			if (DeployUnitCount.ContainsKey(kind) == false)
				DeployUnitCount.Add(kind, 0);

			DeployUnitCount[kind]++;
		}

		/// <summary>
		/// Returns the live array, so callers change the pools directly.
		/// </summary>
		public Dictionary<int, AC.ACInt32>[] GetReserveUnitList()
		{
			return m_ReserveUnitList;
		}

		public void AddReserveUnit(GameDef.eReserveUnitType eType, int kind, int count, bool UIupdate)
		{
			// The entry is read, changed and written back under the same key; every reserve update
			// in this class follows this pattern.
			if (m_ReserveUnitList[(int)eType].ContainsKey(kind))
			{
				// 안전성 중요한 변수이니까, AC에 담아두려고 하나의 꽁으로 들어간 쌩변수임.
				AC.ACInt32 tmp = m_ReserveUnitList[(int)eType][kind];
				tmp.Add(count);
				m_ReserveUnitList[(int)eType][kind] = tmp;
			}
			else
			{
				m_ReserveUnitList[(int)eType].Add(kind, new AC.ACInt32(count));
			}

			if (UIupdate)
			{
				battleRoom.simBattleViewer.UpdateReserveUnitUI();
			}
		}

		public Dictionary<int, AC.ACInt32> GetReserveUnit(GameDef.eReserveUnitType eType)
		{
			return m_ReserveUnitList[(int)eType];
		}

		public void SetUnitLevel(int kind, int level)
		{
			if(levelByKind.ContainsKey(kind))
			{
				levelByKind[kind] = level;
			}
			else
			{
				levelByKind.Add(kind, level);
			}
		}

		/// <summary>
		/// Missing kinds and a stored level 0 both report 1.
		/// </summary>
		public int GetUnitLevel(int kind)
		{
			if(levelByKind.ContainsKey(kind) == false)
				return 1;
			
			if(levelByKind[kind] == 0)
				return 1;
			
			return levelByKind[kind];
		}

		public int GetReservedUnitCount(GameDef.eReserveUnitType eType, int kind)
		{
			if (!m_ReserveUnitList[(int)eType].ContainsKey(kind))
				return 0;
			return m_ReserveUnitList[(int)eType][kind].value;
		}

		/// <summary>
		/// Kinds missing from the unit table are skipped, and entries whose table Type is 2 are
		/// skipped when includeGenerral is false.
		/// </summary>
		public int GetReservedTotalUnitCount(GameDef.eReserveUnitType eType, bool includeGenerral)
		{
			int Ret = 0;

			BaseTable.NrUnitInfoType infoTypetemp = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(BattleRoom.Type);
			foreach(var a in m_ReserveUnitList[(int)eType])
			{
				BaseTable.NrUnitInfo unitinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(a.Key, infoTypetemp);
				if (unitinfo == null)
				{
					continue;
				}

				//장수를 포함시키지 않고 싶습니다.
				if (includeGenerral == false && unitinfo.Type == 2)
					continue;

				Ret += a.Value.value;
			}

			return Ret;
		}

		/// <summary>
		/// Takes one unit of the kind out of the chosen reserve pool. HUNT rooms return true
		/// without changing anything. Otherwise the checks run in order: unit info exists, the drop
		/// limit has room (beacon attackers skip this), an attacking team's general is off
		/// cooldown, the pool has a positive count, and a once-only siege unit has not been
		/// deployed yet. Each failure returns false and logs when the frame hash logger is active.
		/// </summary>
		public bool DelReservedUnit(GameDef.eReserveUnitType eType, int kind)
		{
			if (battleRoom.Type == SimBattleRoom.eType.HUNT)
				return true;

			BaseTable.NrUnitInfoType infoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(BattleRoom.Type);
			BaseTable.NrUnitInfo unitinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, infoType);
			if (unitinfo == null)
			{
                if (BattleRoom.simulator.FrameHashLogger.active)
			    {
                    string log = string.Format("[DelReservedUnit - NrUnitInfo is null. uid:{0} kind:{1} type:{2}]",
			            this.uid, kind, eType);
			        BattleRoom.simulator.FrameHashLogger.Log(battleRoom.SimFrame, battleRoom.ElapsedTime, log);
			    }
                return false;
			}

			// Beacon-attacker reserves may be deployed even when the drop limit has no room for
			// the unit's space.
			if (!dropLimit.CanDrop(unitinfo.Space) && eType != GameDef.eReserveUnitType.RUT_BEACON_ATTACKER)
			{
                if (BattleRoom.simulator.FrameHashLogger.active)
			    {
                    string log = string.Format("[DelReservedUnit - candrop:{0} etype:{1}. uid:{2} kind:{3} type:{4}]",
                            !dropLimit.CanDrop(unitinfo.Space),
                            !(eType == GameDef.eReserveUnitType.RUT_BEACON_ATTACKER),
                            this.uid, kind, eType);
			        BattleRoom.simulator.FrameHashLogger.Log(battleRoom.SimFrame, battleRoom.ElapsedTime, log);
			    }
				return false;
			}


			//유닛 드랍 조건이 충족되었다면, 장수 갯수 충족 확인.
			if (NrTSingleton<BaseTable.TableUnitInfo>.Instance.IsGeneral(kind, battleRoom.Type))
			{
				// The cooldown is only enforced for the attacking team; for other teams a general
				// passes this check.
				BattleTeam curTeam = battleRoom.GetTeam(teamID);

				if (curTeam.Type == BattleTeam.eTeamType.Attack)
				{
					if (CanGeneralDeploy(kind))
					{
						// Units for which GameDef.IsSiegeNonSpendUnit is true pass without
						// restarting the cooldown.
						if (!GameDef.IsSiegeNonSpendUnit(kind))
						{
							general_last_deploy_time = battleRoom.ElapsedTime;
						}
					}
					else
					{
                        if (BattleRoom.simulator.FrameHashLogger.active)
					    {
                            string log = string.Format("[DelReservedUnit - CanGeneralDeploy() is false. uid:{0} kind:{1} type:{2}]",
					            this.uid, kind, eType);
					        BattleRoom.simulator.FrameHashLogger.Log(battleRoom.SimFrame, battleRoom.ElapsedTime, log);
					    }
						return false;
					}
				}
			}

			if (!m_ReserveUnitList[(int)eType].ContainsKey(kind))
			{
                if (BattleRoom.simulator.FrameHashLogger.active)
			    {
                    string log = string.Format("[DelReservedUnit - m_ReserveUnitList[(int)eType].ContainsKey(kind) is false. uid:{0} kind:{1} type:{2}]",
			            this.uid, kind, eType);
			        BattleRoom.simulator.FrameHashLogger.Log(battleRoom.SimFrame, battleRoom.ElapsedTime, log);
			    }
				MPLOG.Log("m_ReserveUnitList[(int)eType].ContainsKey(kind) == false");
				return false;
			}

			if (m_ReserveUnitList[(int)eType][kind].value == 0)
			{
                if (BattleRoom.simulator.FrameHashLogger.active)
			    {
                    string log = string.Format("[DelReservedUnit - m_ReserveUnitList[(int)eType][kind] == 0. uid:{0} kind:{1} type:{2}]",
			            this.uid, kind, eType);
			        BattleRoom.simulator.FrameHashLogger.Log(battleRoom.SimFrame, battleRoom.ElapsedTime, log);
			    }
				MPLOG.Log("m_ReserveUnitList[(int)eType][kind] == 0");
				return false;
			}

			// A unit kind that GameDef marks as usable once in siege is refused after its first
			// deploy, counted through DeployUnitCount.
			if (GameDef.IsCanUseOnce_Siege(kind) && GetDeployUnitCount(kind) > 0)
			{
				string message = string.Format("[DelReservedUnit] this unit can use once. uid:{0} kind:{1}", uid, kind);
             
			    if (BattleRoom.simulator.FrameHashLogger.active)
			    {
			        BattleRoom.simulator.FrameHashLogger.Log(battleRoom.SimFrame, battleRoom.ElapsedTime, message);
			    }
             
				MPLOG.LogError(message);
				return false;
			}

			AC.ACInt32 tmp = m_ReserveUnitList[(int)eType][kind];
			tmp.Add(-1);

			m_ReserveUnitList[(int)eType][kind] = tmp;

			// When the kind's count reaches zero the viewer hides the drop-limit range UI for all
			// units.
			if (m_ReserveUnitList[(int)eType][kind].value <= 0)
				battleRoom.simBattleViewer.OffDropLimitRangeAllUnitUI();

			AddDeployUnitCount(kind);

			// Only non-beacon deploys spend drop-limit space and add to deployUnitSpace.
			if (eType != GameDef.eReserveUnitType.RUT_BEACON_ATTACKER)
			{
				dropLimit.Change(-unitinfo.Space);

				deployUnitSpace += unitinfo.Space;
			}

			m_eCurReserveUnitType = eType;

			return true;
		}

		/// <summary>
		/// Quest variant that always uses reserve slot 0. The drop-limit check runs in every case,
		/// while isChangeDropLimit decides both whether a general's cooldown is checked and started
		/// and whether the unit's space is spent. Unlike DelReservedUnit it applies the general
		/// check without regard to team.
		/// </summary>
		public bool DelReservedQuestUnit(int kind, bool isChangeDropLimit)
		{
			BaseTable.NrUnitInfoType infoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(BattleRoom.Type);
			BaseTable.NrUnitInfo unitinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, infoType);
			if (unitinfo == null)
				return false;

			if (!dropLimit.CanDrop(unitinfo.Space))
			{
				return false;
			}
			
			if (NrTSingleton<BaseTable.TableUnitInfo>.Instance.IsGeneral(kind, infoType) && isChangeDropLimit)
			{
				if (CanGeneralDeploy(kind))
				{
					if (!GameDef.IsSiegeNonSpendUnit(kind))
					{
						general_last_deploy_time = battleRoom.ElapsedTime;
					}
				}
				else
				{
					return false;
				}
			}

			if (!m_ReserveUnitList[0].ContainsKey(kind))
			{
				MPLOG.Log("reserveQuestUnitList.ContainsKey(kind) == false");
				return false;
			}

			if (m_ReserveUnitList[0][kind].value == 0)
			{
				MPLOG.Log("m_ReserveUnitList[(int)GameDef.eReserveUnitType.RUT_QUEST][kind] == 0");
				return false;
			}

			AC.ACInt32 tmp = m_ReserveUnitList[0][kind];
			tmp.Add(-1);
			
			m_ReserveUnitList[0][kind] = tmp;

			AddDeployUnitCount(kind);

			if (isChangeDropLimit)
				dropLimit.Change(-unitinfo.Space);
			
			return true;
		}
		
		/// <summary>
		/// Only CPU players react. The CPU is told about the attacker when a building is hit, or
		/// when a ground unit is hit while Idle with no target, provided the attacker is still
		/// alive.
		/// </summary>
		public void BeAttackAlert(BattleUnit attacker, BattleUnit victim)
		{
			if(cpuMode == false)
				return;

			if (victim.UnitType == GameDef.eUnitType.Building)
			{
				if (GameDef.IsTargetLive(attacker))
				{
					battleCPU.CpuBeAttack(attacker);
				}
			}
			else if(victim.moveType == BaseTable.NrUnitInfo.eMoveType.Ground && victim.State == BattleUnit.eState.Idle && victim.Target == null)
			{
				if (GameDef.IsTargetLive(attacker))
				{
					battleCPU.CpuBeAttack(attacker);
				}
			}
		}

		public void UpdateBattleQuestItemsCoolTime(double elapsed)
		{


		}

		double playerBeforeElapsed;
		double playerDeltaTime;		

		/// <summary>
		/// The delta is taken from the previous call before the updateStop check, but
		/// playerBeforeElapsed is only stored at the end, so the first delta after a stop covers
		/// the whole stopped time. Example: calls at 10 and then, after a stop, 15 give a delta of
		/// 5.
		/// </summary>
		public void Update(double elapsed)
		{
			playerDeltaTime = elapsed - playerBeforeElapsed;

			if (updateStop == true)
				return;

			dropLimit.Update(elapsed);

			if (cpuMode && playerType != eType.NATURAL && battleCPU != null)
			{
				battleCPU.Update(elapsed);
			}
			
			// Research must run before the countdown only in the sense that both use
			// playerDeltaTime from this call; each step reads the same delta.
			UpdateUpgradeTime();

			UpdateGeneralCoolTime();
			UpdateCheckNearResource();

			// 유즈맵 카운트다운 체크.
			UpdateUseMapCountDownTimer();
			playerBeforeElapsed = elapsed;
		}

		/// <summary>
		/// nearResourceFlag makes the low-resource warning fire once per stretch of low resources;
		/// needNearRice is the threshold, raised to 3 the first time a CPU player runs the check
		/// and left there.
		/// </summary>
		bool nearResourceFlag = false;
		double lastCheckNearResource = 0;
		int needNearRice = 2;
		
		/// <summary>
		/// PVP only, and not for the RTS natural player. Runs at most once per 5 units of elapsed
		/// time: lastCheckNearResource holds the next due time and SyncData.IsT1OverT2 decides when
		/// it has been reached.
		/// </summary>
		public void UpdateCheckNearResource()
		{
			if (battleRoom.Type != SimBattleRoom.eType.PVP)
				return;

			if (GameDef.IsRTSNaturalPlayer(uid))
				return;

			if (SyncData.IsT1OverT2(lastCheckNearResource, battleRoom.ElapsedTime))
				return;

			lastCheckNearResource = battleRoom.ElapsedTime + 5;
			
			if(cpuMode)
			{
				needNearRice = 3;
			}

			int remainResourceCount = battleRoom.GetMultiPosRiceForPlayer(this);
			// Fires when the room reports the threshold or fewer resource spots for this player
			// after elapsed time 10; a CPU player runs its MULTI routine, any other player outside
			// team 5 gets notice 37.
			if (remainResourceCount <= needNearRice && battleRoom.ElapsedTime > 10)
			{
				//근처에 자원을 가진 마을이 없습니다. 멀리서 자원을 실어와야 하니 보급을 해야합니다!!
				if(nearResourceFlag == false)
				{
					if (cpuMode)
					{
						if(battleCPU != null)
							battleCPU.MULTI();
					}				
					else if (teamID != 5) //임시조치
					{
						battleRoom.simBattleViewer.SetSystemNotifyMessage(37, string.Empty, string.Empty, uid);						
					}
					nearResourceFlag = true;
				}
			}
			else
			{
				// Leaving the low state re-arms the warning for the next time resources run short.
				nearResourceFlag = false;
			}
		}

		//===============================================
		// * 업그레이드 
		//===============================================	
		public void InitUpgrade()
		{
			// PVP only. Every unit kind named by an ENABLE_UNIT tech is marked not yet enabled;
			// int.Parse throws if a table value is not a number.
			if (battleRoom.Type != SimBattleRoom.eType.PVP)
				return;

			Dictionary<int, NrPvpTech> dic = NrTSingleton<TablePvpTech>.Instance.GetDictionary(battleRoom.Type);

			foreach (NrPvpTech techInfo in dic.Values)
			{
				for (int i = 0; i < techInfo.param_type.Length; i++)
				{
					if (techInfo.param_type[i] == NrPvpTech.eParamType.ENABLE_UNIT)
					{
						int kind = int.Parse(techInfo.param_value[i]);
						if (!upgrade_enableUnit.ContainsKey(kind))
							upgrade_enableUnit.Add( kind , false);
					}
					else
					{
						continue;
					}
				}
			}
		}

		//업그레이드 시간이 끝났는 지 확인
		double lastUpgradeCheckTick = 0;
		/// <summary>
		/// Step between offering-cost charges. lastUpgradeCheckTick advances by this step rather
		/// than to the current time, so after a long frame the charges catch up by one step per
		/// call.
		/// </summary>
		double lastUpgradeTickTime = 1;
		List<int> upgradeTickSuccess = new List<int>();
		/// <summary>
		/// For each building and each running tech: refresh the cooldown UI, then finish the tech
		/// when its timer has reached the table time, else let it progress. An offering tech
		/// progresses only while the player holds at least upgrade_amount, and is charged that
		/// amount once per tick; any other tech progresses every call. Progress and removals are
		/// applied after the inner enumeration so the dictionary is not written while it is being
		/// read.
		/// </summary>
		public void UpdateUpgradeTime()
		{
			if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
				return;

			bool tick = false;
			// Example: with ElapsedTime 3.4 and lastUpgradeCheckTick 3, this call ticks and the
			// next tick is due after 4.
			if (lastUpgradeCheckTick < BattleRoom.ElapsedTime)
			{
				tick = true;
				lastUpgradeCheckTick = lastUpgradeCheckTick + lastUpgradeTickTime;
			}
			
			if (upgrade_time.Count > 0)
			{
				foreach (KeyValuePair<int, Dictionary<int, double>> item in upgrade_time)
				{
					Dictionary<int, double> techUpgradeTime = item.Value;

					if (techUpgradeTime.Count > 0)
					{
						BattleUnit unit = battleRoom.GetUnit((short)item.Key);
						List<int> delkeys = null;
						foreach (KeyValuePair<int, double> item2 in techUpgradeTime)
						{
							NrPvpTech techInfo = NrTSingleton<TablePvpTech>.Instance.Get(item2.Key, battleRoom.Type);
							double checkTime = item2.Value;

							UpdateCoolTimeUI(item.Key, item2.Key, checkTime, true);

							// A tech with upgrade_time 0 completes on its first pass without a
							// notice.
							if (SyncData.IsT1OverT2(checkTime, techInfo.upgrade_time))
							{
								//유저에게 연구 완료 메세지 알림.							
								if (techInfo.upgrade_time != 0)
								{
									string name = NTextManager.Instance.GetText(techInfo.nameLangType, techInfo.nameLangIdx);
									battleRoom.simBattleViewer.SetSystemNotifyMessage(39, name, string.Empty, uid);
								}
								
								// Effects are applied before the tech's flags are cleared and its
								// timer removed below.
								UpgradeAction(item.Key, item2.Key);

								if (delkeys == null)
									delkeys = new List<int>();

								delkeys.Add(item2.Key);
								
								if(unit != null)
								{
									unit.UpdateMakeUnitUI(uid);
									unit.simViewer.PlayBuildingEffect(false);
								}
							}
							else if (techInfo.costType == "offering")
							{
								// Example: upgrade_amount 5 and 12 resources: the timer grows by
								// the frame delta, and on a tick call 5 is taken, leaving 7. With
								// 4 resources the tech does not advance at all.
								if (acstat.AmountResource >= techInfo.upgrade_amount)
								{
									if (tick)
									{
										// SubtractAmount runs first, so the charge is taken even
										// when the building is no longer found; only the floating
										// cost text needs the unit.
										if (SubtractAmount(techInfo.upgrade_amount) && unit != null) 
											unit.simViewer.ShowCollectCount(-techInfo.upgrade_amount);										
									}
									upgradeTickSuccess.Add(item2.Key);
								}
							}
							else
							{
								upgradeTickSuccess.Add(item2.Key);
							}
						}

						// Timers grow by the delta between Update calls, not by the tick step.
						for(int i = 0; i < upgradeTickSuccess.Count; i ++)
						{
							if(techUpgradeTime.ContainsKey(upgradeTickSuccess[i]) == true)
								techUpgradeTime[upgradeTickSuccess[i]] += playerDeltaTime;
						}
						
						upgradeTickSuccess.Clear();

						// Finishing any tech frees the building for new research and clears each
						// finished tech's running flag before the CPU is told about it.
						if (delkeys != null)
						{
							if (dic_nowSelectUpgrade.ContainsKey((short)item.Key))
								dic_nowSelectUpgrade[(short)item.Key] = false;
							
							for (int d = 0; d < delkeys.Count; d++)
							{
								if (dic_nowKindUpgrade.ContainsKey(delkeys[d]))
									dic_nowKindUpgrade[delkeys[d]] = false;
								techUpgradeTime.Remove(delkeys[d]);

								if (cpuMode)
								{
									battleCPU.CpuUpgradeComplete(delkeys[d], unit);
								}
							}

							battleRoom.simBattleViewer.Show_Refresh_UpgradeBuilding(uid, item.Key, true, false);
						}
					}
				}
			}
		}

		/// <summary>
		/// Fraction of the cooldown that has passed. Example: last deploy at 20, now 23, cooldown 6
		/// gives 0.5. It reports 1.0 before any deploy and is negative while a time set by
		/// SetGeneralDeplyCoolTime is still ahead.
		/// </summary>
		public double GeneralDeployCooltimeAmount()
		{
			if (general_last_deploy_time == 0) return 1.0;
			double diff = BattleRoom.ElapsedTime - general_last_deploy_time;
			double amount = diff / general_deploy_cooltime;
			return amount;
		}

		/// <summary>
		/// True once the fraction reaches 1.0, when it is exactly 0 (no time has passed since the
		/// stored deploy time), or for any kind that GameDef.IsSiegeNonSpendUnit accepts.
		/// </summary>
		public bool CanGeneralDeploy( int generalKind )
		{
			return GeneralDeployCooltimeAmount() >= 1.0 
				|| GeneralDeployCooltimeAmount() == 0.0
				|| GameDef.IsSiegeNonSpendUnit(generalKind);
		}

		/// <summary>
		/// Stores a deploy time that lies time units after now, which holds the cooldown fraction
		/// negative until then.
		/// </summary>
		public void SetGeneralDeplyCoolTime( double time )
		{
			general_last_deploy_time = BattleRoom.ElapsedTime + time ;
		}
		
		/// <summary>
		/// Shows or hides the tech's cooldown display only while the building is alive.
		/// </summary>
		void UpdateCoolTimeUI(long buildingID, int techkind, double upgradeTime, bool isShow)
		{
			BattleUnit unit = battleRoom.GetUnit((short)buildingID);
			
			if(GameDef.IsTargetDead(unit))
				return;
			
			BattleRoom.simBattleViewer.Show_Upgrade_CoolTime(techkind, uid, isShow);
		}
		
		//일반 유닛 리메이크 남은 시간표시
		void UpdateGeneralCoolTime()
		{
			// Recomputes each general's elapsed cooldown from its start time and shows the
			// remaining time. At most one expired entry is removed per call, the last expired one
			// met in the list; others wait for later calls.
			if (battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
				return;
			
			if(GetGeneralCooltimeList().Count > 0)
			{
				int removekind = -1;
				bool remove = false;
				foreach(GeneralRemakeCoolTime item in GetGeneralCooltimeList())
				{
					NrPvPMakeUnitInfo info = NrTSingleton<TablePvPMakeUnitInfo>.Instance.Get(item.Kind, battleRoom.Type);
					if(info == null)
					{
						MPLOG.LogError("PvpMakeUnitInfo is null " + item.Kind);
						continue;
					}					                   

					item.CoolTime = battleRoom.ElapsedTime - item.CoolTime_Start;

					BattleRoom.simBattleViewer.ShowGeneralRemakeCoolTime(item.Kind, (float)(info.RemainTime - item.CoolTime), uid);
					if(info.RemainTime < item.CoolTime)
					{
						item.CoolTime = 0; 
						remove = true;
						removekind = item.Kind;
					}
				}
				
				if (remove)
					RemoveGeneralCooltime(removekind);

			}
		}

		/// <summary>
		/// Starts research of techkind on a building. Checks run in order: required building
		/// present and Idle, room special check, prerequisite tech, building not busy, tech not
		/// already running or started player-wide, choice group free, and enough capacity for any
		/// unit the tech makes. Each refusal returns false, most with a notice. On success the tech
		/// is filed in upgrade_time, flags are set, and start side effects run.
		/// </summary>
		public bool UpgradeStart(int buildingID, int techkind)
		{
			NrPvpTech techInfo = NrTSingleton<TablePvpTech>.Instance.Get(techkind, battleRoom.Type);

			// Only a building in the Idle state counts as present.
			if (!IsExistencebuilding(techInfo.require_building_kind)) 
            {
			    string name = String.Empty;
				BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(techInfo.require_building_kind, battleRoom.Type);
				if (unitInfo != null)
				{
					//요구 건물 이름 'xxx' 없음
					name = NTextManager.Instance.GetText(unitInfo.NameLangType, unitInfo.NameLangIDX, string.Empty);
				}
				battleRoom.simBattleViewer.SetSystemNotifyMessage(40, name, string.Empty, uid);
				return false;
			}
		
			//업그레이드 조건 체크
			if (!battleRoom.TechSpecialCheck(techkind, uid))
				return false;
				
			//전제 업그레이드 체크.
			if (techInfo.require_tech_kind != 0)
			{
				//'xxx' 업그레이드가 먼저 필요함.				
				string name = NTextManager.Instance.GetText(techInfo.nameLangType, techInfo.nameLangIdx);
				// A prerequisite recorded as not complete refuses the start. A prerequisite never
				// recorded refuses only when first_open is non-zero; with first_open 0 the tech
				// may start without it.
				if(upgrade_IsComplete.ContainsKey(techInfo.require_tech_kind))
				{	
					if (!upgrade_IsComplete[techInfo.require_tech_kind])
					{
						battleRoom.simBattleViewer.SetSystemNotifyMessage(41, name, string.Empty, uid);
						return false;
					}					
				}
				else if(techInfo.first_open != 0)
				{
					battleRoom.simBattleViewer.SetSystemNotifyMessage(41, name, string.Empty, uid);
					return false;
				}
			}

			// One research per building at a time.
			if (dic_nowSelectUpgrade.ContainsKey((short)buildingID) && dic_nowSelectUpgrade[(short)buildingID] == true)
			{	
				//'이미 연구가 진행중입니다'	연구중재연구
				battleRoom.simBattleViewer.SetSystemNotifyMessage(42, string.Empty, string.Empty, uid);
				return false;
			}

			// The duplicate and choice checks run whatever the player holds: no payment is taken
			// here, as the research is paid when it is queued or tick by tick.
			if(upgrade_common.ContainsKey(techkind))
			{
				// A started player-wide tech gets notice 43 while its stored value is below the
				// table time and notice 44 otherwise, and is not started again on another
				// building.
				double overTime = upgrade_common[techkind];
				
				string name = NTextManager.Instance.GetText(techInfo.nameLangType, techInfo.nameLangIdx);
				if (overTime < techInfo.upgrade_time)
				{
					//'xxx'을(를) <곧 완성>합니다.
					battleRoom.simBattleViewer.SetSystemNotifyMessage(43, name, string.Empty, uid);
				}
				else
				{
					//'xxx'은(는) 이미 <연구 완료>되었습니다.
					battleRoom.simBattleViewer.SetSystemNotifyMessage(44, name, string.Empty, uid);
				}

				return false;
			}
			else if (upgrade_time.ContainsKey(buildingID) && upgrade_time[buildingID].ContainsKey(techkind))
			{
				//'xxx'을(를) <곧 완성>합니다.
				string name = NTextManager.Instance.GetText(techInfo.nameLangType, techInfo.nameLangIdx);
				// The same tech already running on this building.
				battleRoom.simBattleViewer.SetSystemNotifyMessage(43, name, string.Empty, uid);
				return false;
			} else if (techInfo.choiceTech > 0 && upgrade_choice.ContainsKey(techInfo.choiceTech) && upgrade_choice[techInfo.choiceTech] > 0) {
				//'xxx'은(는) 이미 <연구 완료>되었습니다.
				string name = NTextManager.Instance.GetText(techInfo.nameLangType, techInfo.nameLangIdx);
				battleRoom.simBattleViewer.SetSystemNotifyMessage(44, name, string.Empty, uid);
				return false;
			}

			if(!CheckUpgradeOption(techInfo))
				return false;

			//'xxx'의 연구를 <시작>합니다.
			if (techInfo.upgrade_time != 0)
			{
				string name = NTextManager.Instance.GetText(techInfo.nameLangType, techInfo.nameLangIdx);
				battleRoom.simBattleViewer.SetSystemNotifyMessage(45, name, string.Empty, uid);
			}
			

			// Player-wide techs are recorded at start, which blocks starting them on another
			// building until cancelled.
			if (techInfo.upgrade_common != 0)
				upgrade_common.Add(techkind, 0);

			// The building's entry is created on first use; the earlier checks ensure techkind is
			// not in it yet, so the Add below does not collide.
			if (!upgrade_time.ContainsKey(buildingID))
				upgrade_time.Add(buildingID, new Dictionary<int, double>());

			if (!dic_nowSelectUpgrade.ContainsKey((short)buildingID))
				dic_nowSelectUpgrade.Add((short)buildingID, true);
			else
				dic_nowSelectUpgrade[(short)buildingID] = true;

			if (!dic_nowKindUpgrade.ContainsKey(techkind))
				dic_nowKindUpgrade.Add(techkind, true);
			else
				dic_nowKindUpgrade[techkind] = true;

			if (techInfo.choiceTech > 0)
			{
				if (!upgrade_choice.ContainsKey(techInfo.choiceTech))
					upgrade_choice.Add(techInfo.choiceTech, 1);
				else
					upgrade_choice[techInfo.choiceTech]++;
			}
		
			//전체적용 건물마다업그레이드
			double costcount = 0;
			// Offering techs resume from saved progress: a building-local tech from the building's
			// own upgradingTime, a player-wide tech from this player's. Other techs start at 0.
			if (techInfo.costType == "offering")
			{
				if (techInfo.upgrade_common == 0)
				{
					BattleUnit unit = BattleRoom.GetUnit((short)buildingID);
					if (GameDef.IsTargetLive(unit))
					{
						if (unit.upgradingTime.ContainsKey(techkind))
						{
							costcount = unit.upgradingTime[techkind];
						}
					}
				}
				else
				{
					if (upgradingTime.ContainsKey(techkind))
					{
						costcount = upgradingTime[techkind];
					}
				}
			}
			
			upgrade_time[buildingID].Add(techkind, costcount);
						
			//업그레이드 옵션 체크
			for (int i = 0; i < techInfo.param_type.Length; i++)
			{
				// Only the first CHANGE_BUILDING, MAKE_UNIT or MAKE_LINK_UNIT parameter is
				// handled, because each branch ends with break. The made unit's space is added to
				// Total_UnitSpace now, so capacity is reserved for the whole research;
				// UpgradeCancel gives it back.
				if (techInfo.param_type[i] == NrPvpTech.eParamType.CHANGE_BUILDING)
				{
					BattleUnit unit = battleRoom.GetUnit((short)buildingID);
					if(GameDef.IsTargetDead(unit))
						continue;
					
					unit.simViewer.ShowUpgrade(true, true);					
					unit.simViewer.PlayAudio(false,"BUILDING/UI_SFX_BUILD_START",true,1);

					//업그레이드 헬리패드시 콜릿선 돌림
					int kind = int.Parse(techInfo.param_value[i]);
					NrUnitInfoType infoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(BattleRoom.Type);
					BaseTable.NrUnitInfo unitinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, infoType);

					// Only a replacement with a positive attack angle gets the range preview and
					// rotation display.
					if (unitinfo.AttackAngle > 0.0f)
					{
						unit.simViewer.SetDummyRange(unitinfo.AttackAngle, unitinfo.AttackRangeMax, unitinfo.AttackRangeMin);
						unit.simViewer.SetChangeRotate(true);
					}
					break;
				}
				else if (techInfo.param_type[i] == NrPvpTech.eParamType.MAKE_UNIT)
				{
					int kind = int.Parse(techInfo.param_value[i]);
					NrUnitInfo unitinfo = NrTSingleton<TableUnitInfo>.Instance.Get(kind, battleRoom.Type);

					if (unitinfo != null)
					{
						Total_UnitSpace += unitinfo.Space;
					}
					else
					{
						MPLOG.LogError("업그레이드 MAKE_UNIT 에서 " + kind.ToString() + " kind 가 Unitinfo에 없습니다.");
					}

					break;
				}
				else if (techInfo.param_type[i] == NrPvpTech.eParamType.MAKE_LINK_UNIT)
				{
					int kind = int.Parse(techInfo.param_value[i]);
					NrUnitInfo unitinfo = NrTSingleton<TableUnitInfo>.Instance.Get(kind, battleRoom.Type);

					if (unitinfo != null)
					{
						Total_UnitSpace += unitinfo.Space;
					}
					else
					{
						MPLOG.LogError("업그레이드 MAKE_UNIT 에서 " + kind.ToString() + " kind 가 Unitinfo에 없습니다.");
					}

					break;
				}
			}

			battleRoom.simBattleViewer.Show_Refresh_UpgradeBuilding(uid, buildingID, false, false);
			
			//UpgradeStart 에 대한 예외처리 체크
			UpgradeStartSpecialCheck(techkind);
			
			return true;
		}
		
		/// <summary>
		/// Refuses a tech whose made unit would push Total_UnitSpace past MaxCapacity, or whose
		/// unit kind is missing from the table. Example: MaxCapacity 20, Total_UnitSpace 18 and a
		/// unit of space 3 give 21, which is refused.
		/// </summary>
		private bool CheckUpgradeOption(NrPvpTech techInfo)
		{	
			for (int i = 0; i < techInfo.param_type.Length; i++)
			{
				if (techInfo.param_type[i] == NrPvpTech.eParamType.MAKE_UNIT
					|| techInfo.param_type[i] == NrPvpTech.eParamType.MAKE_LINK_UNIT)
				{
					int kind = int.Parse(techInfo.param_value[i]);
					NrUnitInfo unitinfo = NrTSingleton<TableUnitInfo>.Instance.Get(kind, battleRoom.Type);

					if (unitinfo != null)
					{
						if (MaxCapacity < Total_UnitSpace + unitinfo.Space)
							return false;
					}
					else
					{
						MPLOG.LogError("업그레이드 MAKE_UNIT 에서 " + kind.ToString() + " kind 가 Unitinfo에 없습니다.");
						return false;
					}
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// For tech kind 7031 only: magic kind 75 is marked disabled, each mechanic's
		/// vehicleReserve is emptied and each soldier's vehicleTarget is cleared.
		/// UpgradeCancelSpecialCheck undoes the magic entry by removing it.
		/// </summary>
		private void UpgradeStartSpecialCheck(int techKind)
		{
			if (techKind == 7031)
			{
				if (enable_magicKind.ContainsKey(75))
				{
					enable_magicKind[75] = false;
				}
				else
				{
					enable_magicKind.Add(75, false);
				}

				List<BattleUnit> unitList = this.GetMechanicList();
				for(int i = 0; i < unitList.Count; i ++)
				{
					if(unitList[i].vehicleReserve != null && unitList[i].vehicleReserve.Count > 0)
					{
						unitList[i].vehicleReserve.Clear();
					}
				}
				
				unitList = this.GetSoldierList();
				for(int i = 0; i < unitList.Count; i ++)
				{
					unitList[i].vehicleTarget = null;
				}
			}
		}
		
		private void UpgradeCancelSpecialCheck(int techKind)
		{
			if (techKind == 7031)
			{
				if (enable_magicKind.ContainsKey(75))
				{
					enable_magicKind.Remove(75);
				}
			}
		}

		/// <summary>
		/// The first supply registered for a building ID is kept; later calls with the same ID are
		/// ignored.
		/// </summary>
		public void AddSupply(long idx, short id, int hp, int resourceAmount)
		{
			if (buildingSupplies.ContainsKey(id))
				return;

			if (BattleRoom.simulator.FrameHashLogger.active)
			{
				string log = string.Format("[AddSupply] idx:{0} id:{1} hp:{2} resourceAmount:{3}",
					idx, id, hp, resourceAmount);
				BattleRoom.simulator.FrameHashLogger.Log(battleRoom.SimFrame, battleRoom.ElapsedTime, log);
			}

			Supply supply = new Supply(idx, hp, resourceAmount);
			buildingSupplies.Add(id, supply);
		}

		/// <summary>
		/// Returns 0 for an unknown building ID, otherwise whatever Supply.Loot yields for the
		/// damage.
		/// </summary>
		public int HitSupply(short id, int damage)
		{
			if (!buildingSupplies.ContainsKey(id))
				return 0;

			return buildingSupplies[id].Loot(damage);
		}

		public int GetAmount()
		{
			return acstat.AmountResource;
		}

		/// <summary>
		/// Leaves the amount unchanged and returns false when it is short; otherwise subtracts
		/// through the masked counter.
		/// </summary>
		public bool SubtractAmount(int value)
		{
			if (acstat.AmountResource < value)
				return false;

			acstat.AmountResource -= value;
			return true;
		}

		public void AddAmount(int value)
		{
			acstat.AmountResource += value;
		}

		public void SetAmount(int value)
		{
			acstat.AmountResource = value;
		}

		/// <summary>
		/// In SIEGE battles the looted total is capped at the room's PossibleResurceTotal. Example:
		/// cap 1000, looted 900, value 200: lootAmount becomes 1000 and AmountResource is set to
		/// 1000, not raised by 200. The over-resource notice is shown once per room.
		/// </summary>
		public void Loot(int value)
		{
			if (BattleRoom.simulator.FrameHashLogger.active)
			{
				string log = string.Format("[BattlePlayer Loot] uid:{0} val:{1} tot:{2} max:{3}",
					uid, value, lootAmount, battleRoom.PossibleResurceTotal);
				BattleRoom.simulator.FrameHashLogger.Log(battleRoom.SimFrame, battleRoom.ElapsedTime, log);
			}

			if (battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE && battleRoom.PossibleResurceTotal < lootAmount + value)
			{
				lootAmount = battleRoom.PossibleResurceTotal;
				acstat.AmountResource = battleRoom.PossibleResurceTotal;
				if (!battleRoom.PossibleResourceNotify)
				{
					battleRoom.simBattleViewer.Notify_OverResource();
					battleRoom.PossibleResourceNotify = true;
				}
				return;
			}

			lootAmount += value;
			acstat.AmountResource += value;
		}

		public Dictionary<short, Supply> GetSupplyList()
		{
			return buildingSupplies;
		}

		/// <summary>
		/// Sums each supply's MaxAmount, not what is left in it.
		/// </summary>
		public int GetTotalSupplyReources()
		{
			int total = 0;
			foreach (Supply supply in buildingSupplies.Values)
				total += supply.MaxAmount;
			return total;
		}

		/// <summary>
		/// campunitdeployer is created by CreateDefenseUnitDeployer, which has to run before this
		/// or the beacon variant below.
		/// </summary>
		public int GetOneResevedUnitKind(long campid)
		{
			return campunitdeployer.GetDeployUnit(campid);
		}

		public int GetOneReservedBeaconUnitKind(WellRandom.Random random)
		{
			return beaconunitdeployer.GetDeployUnit(random);
		}

		/// <summary>
		/// Adds the count to reserve slot 2 and also keeps the whole record, which
		/// DelReservedBeaconUnit later searches.
		/// </summary>
		public void AddBeaconUnit(BEACON_UNIT_INFO info)
		{
			if (m_ReserveUnitList[2].ContainsKey(info.i32UnitKind))
			{
				AC.ACInt32 tmp = m_ReserveUnitList[2][info.i32UnitKind];
				tmp.Add(info.i32UnitCount);
				m_ReserveUnitList[2][info.i32UnitKind] = tmp;
			}
			else
			{
				m_ReserveUnitList[2].Add(info.i32UnitKind, new AC.ACInt32(info.i32UnitCount));
			}

			if (BattleRoom.simulator.FrameHashLogger.active)
			{
				string log = string.Format("[AddBeaconUnit: kind:{0} cnt:{1} lv:{2}]",
					info.i32UnitKind, info.i32UnitCount, info.i32UnitLevel);
				BattleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, log);
			}

			beaconUnitInfoList.Add(info);
		}

		/// <summary>
		/// Takes one unit from the first record of that kind with a positive count: the record is
		/// returned through beacon_unit_info with its count one lower, slot 2 of the pool loses
		/// one, and the record leaves the list once its stored count is zero or less. Returns false
		/// with a log of all records when none matches.
		/// </summary>
		public bool DelReservedBeaconUnit(int kind, ref BEACON_UNIT_INFO beacon_unit_info)
		{
			for (int i = 0; i < beaconUnitInfoList.Count; i++)
			{
				if (beaconUnitInfoList[i].i32UnitKind == kind && beaconUnitInfoList[i].i32UnitCount > 0)
				{
					beacon_unit_info = beaconUnitInfoList[i];
					beacon_unit_info.i32UnitCount--;

					AC.ACInt32 tmp = m_ReserveUnitList[2][kind];
					tmp.Add(-1);
					m_ReserveUnitList[2][kind] = tmp;

					if (beaconUnitInfoList[i].i32UnitCount <= 0)
						beaconUnitInfoList.RemoveAt(i);

					return true;
				}
			}

			if (BattleRoom.simulator.FrameHashLogger.active)
			{
				string log = string.Format("[DelReservedBeaconUnit - return false; beaconUnitInfoList.Cnt:{0} kind:{1}",
					beaconUnitInfoList.Count, kind);
				for (int i = 0; i < beaconUnitInfoList.Count; i++)
				{
					log += string.Format("\nbeaconUnitInfoList[{0}] kind:{1} cnt:{2}",
						i, beaconUnitInfoList[i].i32UnitKind, beaconUnitInfoList[i].i32UnitCount);
				}
				BattleRoom.simulator.FrameHashLogger.Log(battleRoom.SimFrame, battleRoom.ElapsedTime, log);
			}
			return false;
		}

		/// <summary>
		/// Both deployers receive the current pool dictionaries for slots 3 and 2 and the camp data
		/// held right now; a later SetCampUnitDatas replaces only this class's fields, not what the
		/// deployer was given.
		/// </summary>
		public void CreateDefenseUnitDeployer(List<CampUnitDeplyer_CampInfoSim> campinfo, WellRandom.Random random)
		{
			campunitdeployer = new CampUnitDeployerSim(m_ReserveUnitList[3], campinfo, CampUnitDatas, campgeneralinfo, random);
			beaconunitdeployer = new BeaconUnitDeployerSim(m_ReserveUnitList[2]);
		}

		public void SetCampUnitDatas(Dictionary<long, List<CampUnitData>> _campunitdatas, Dictionary<long, CampGeneralData> _campgeneralinfo)
		{
			CampUnitDatas = _campunitdatas;
			campgeneralinfo = _campgeneralinfo;
		}

		public void SetItems(List<BattleItem> battleitems)
		{
		}

		public List<BattleItem> GetItems()
		{
			return null;
		}

		/// <summary>
		/// isSupported selects the quest item worker; the other path uses the normal worker.
		/// Nothing happens when the worker has no object for that kind and level.
		/// </summary>
		public void OnItemUsed(int itemkind, int itemlevel, bool isSupported, double elapsed)
		{
			ItemWorkerObject item = isSupported
				? questitemworker.get_object(itemkind, itemlevel, isSupported)
				: itemworker.get_object(itemkind, itemlevel, isSupported);
			if (item == null)
				return;

			if (isSupported)
				OnQuestItemUsed(item, elapsed);
			else
				OnItemUsed(item, elapsed);
		}

		/// <summary>
		/// Using any item starts the cooldown of every item in both workers, not only the one used.
		/// </summary>
		public void OnItemUsed(ItemWorkerObject item, double elapsed)
		{
			if (itemworker == null)
				return;

			itemworker.SetAllItemCoolTime(elapsed);
			if (questitemworker != null)
				questitemworker.SetAllItemCoolTime(elapsed);

			itemworker.use_item(item, elapsed, false);
		}

		public void OnQuestItemUsed(ItemWorkerObject item, double elapsed)
		{
			if (questitemworker == null)
				return;

			if (itemworker != null)
				itemworker.SetAllItemCoolTime(elapsed);
			questitemworker.SetAllItemCoolTime(elapsed);

			questitemworker.use_item(item, elapsed, true);
		}

		public List<BattleUnit> GetUnits(List<GameDef.eUnitType> unittypes, Vector3d pos, double range)
		{
			return GetUnits(unittypes, pos.x, pos.z, range);
		}

		/// <summary>
		/// Skips kinds 1023 and 1053 and dead units, and keeps units whose 2D distance on x and z
		/// is at most range. A unit is added once per matching entry, so a type listed twice adds
		/// it twice.
		/// </summary>
		public List<BattleUnit> GetUnits(List<GameDef.eUnitType> unittypes, double x, double z, double range)
		{
			Vector3d center = new Vector3d(x, 0, z);
			List<BattleUnit> list = new List<BattleUnit>();
			for (int i = 0; i < UnitList.Count; i++)
			{
				BattleUnit unit = UnitList[i];
				if (unit.Kind == 1023 || unit.Kind == 1053)
					continue;

				if (unit.Dead)
					continue;

				double dist = NkArithmeticD.Distance2DFromVec3(center, unit.CenterPos);
				if (range < dist)
					continue;

				for (int t = 0; t < unittypes.Count; t++)
				{
					if (unit.UnitType != unittypes[t])
						continue;

					list.Add(unit);
				}
			}
			return list;
		}

		/// <summary>
		/// Keeps controllable, living units in range. A mechanic selection keeps only the same
		/// kind, a general selection keeps only generals, and any other selection keeps every kind.
		/// </summary>
		public List<BattleUnit> GetPickUnits(int sel_kind, Vector3d _pos, double range)
		{
			List<BattleUnit> list = new List<BattleUnit>();
			for (int i = 0; i < UnitList.Count; i++)
			{
				BattleUnit unit = UnitList[i];
				if (unit.Info.canControl == 0)
					continue;

				if (NrTSingleton<BaseTable.TableUnitInfo>.Instance.IsMechanic(sel_kind, battleRoom.Type) && unit.Kind != sel_kind)
					continue;

				if (NrTSingleton<BaseTable.TableUnitInfo>.Instance.IsGeneral(sel_kind, battleRoom.Type)
					&& !NrTSingleton<BaseTable.TableUnitInfo>.Instance.IsGeneral(unit.Kind, battleRoom.Type))
					continue;

				if (unit.Dead)
					continue;

				double dist = NkArithmeticD.Distance2DFromVec3(_pos, unit.CenterPos);
				if (range < dist)
					continue;

				list.Add(unit);
			}
			return list;
		}

		public int Count
		{
			get { return UnitList.Count; }
		}

		/// <summary>
		/// Counts the kind and files the unit by type. In RTS battles generals are also recorded as
		/// first-seen, UI is refreshed, a kind 15 unit can become playerPalace and the CPU sets up
		/// the unit; in SIEGE battles a kind 17 unit gets a castle gate entry.
		/// </summary>
		public void AddUnit(BattleUnit obj)
		{
			if (!unitCount.ContainsKey(obj.Kind))
				unitCount.Add(obj.Kind, 1);
			else
				unitCount[obj.Kind]++;

			if (obj.UnitType == GameDef.eUnitType.Mechanic)
			{
				MechanicList.Add(obj);
				obj.ActiveMechanicBtn(true);
			}

			if (obj.UnitType == GameDef.eUnitType.Building)
				BuildingList.Add(obj);

			if (obj.UnitType == GameDef.eUnitType.Soldier)
				SoldierList.Add(obj);

			if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
			{
				if (obj.UnitType == GameDef.eUnitType.General)
				{
					bool isFirst = true;
					foreach (int kind in GeneralFirstAddList)
					{
						if (kind == obj.Kind)
							isFirst = false;
					}
					if (isFirst)
						GeneralFirstAddList.Add(obj.Kind);

					GeneralList.Add(obj);
					obj.UpdateGeneralSelectUI(obj.UID);
					obj.UpdateMakeUnitUI(obj.UID);
				}

				if (obj.Kind == 15 && GameDef.IsTargetDead(playerPalace))
					playerPalace = obj;

				if (cpuMode && battleCPU != null)
					battleCPU.InitCpuUnit(obj);
			}
			else if (battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE && obj.Kind == 17)
			{
				Siege_CastleGate gate = new Siege_CastleGate(obj, obj.CenterPos);
				CastleGateList.Add(gate);
			}
		}

		/// <summary>
		/// In quest rooms destroyed buildings and other lost units are counted first. Then the kind
		/// count drops, a barrack's queue is emptied before it leaves the list, a removed general
		/// starts its remake cooldown, and the mechanic button is turned off once the last mechanic
		/// is gone.
		/// </summary>
		public void RemoveUnit(BattleUnit obj)
		{
			if (battleRoom.Type == SimBattleRoom.eType.PVP_QUEST || battleRoom.Type == SimBattleRoom.eType.SIEGE_QUEST)
			{
				if (obj.UnitType == GameDef.eUnitType.Building)
				{
					if (!buildDestroyList.ContainsKey(obj.Kind))
						buildDestroyList.Add(obj.Kind, 1);
					else
						buildDestroyList[obj.Kind]++;
				}
				else
				{
					UnitKillingList.Add(obj.Kind);
				}
			}

			if (unitCount.ContainsKey(obj.Kind))
				unitCount[obj.Kind]--;

			if (obj.UnitType == GameDef.eUnitType.Building)
			{
				if (GameDef.IsBarrack(obj.Kind))
					obj.RemoveAllWaitUnit();
				BuildingList.Remove(obj);
			}

			if (obj.UnitType == GameDef.eUnitType.General)
			{
				GeneralList.Remove(obj);
				GeneralRemakeCoolTime coolTime = new GeneralRemakeCoolTime(obj.Kind, obj.BattleRoom.ElapsedTime);
				GeneralCooltimeList.Add(coolTime);
				obj.UpdateGeneralSelectUI(obj.UID);
				obj.UpdateMakeUnitUI(obj.UID);
			}

			if (GameDef.IsSoldier(obj.Kind))
				SoldierList.Remove(obj);

			if (obj.UnitType == GameDef.eUnitType.Mechanic)
			{
				MechanicList.Remove(obj);
				if (MechanicList.Count <= 0)
					obj.ActiveMechanicBtn(false);
			}

			if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
				obj.Update_DeSelect_UI(obj.UID, obj);
		}

		public List<BattleUnit> GetUnitList()
		{
			return UnitList;
		}

		public List<BattleUnit> GetUnitList(int _kind)
		{
			List<BattleUnit> list = new List<BattleUnit>();
			for (int i = 0; i < UnitList.Count; i++)
			{
				BattleUnit unit = UnitList[i];
				if (unit.Kind != _kind)
					continue;

				list.Add(unit);
			}
			return list;
		}

		/// <summary>
		/// Skips buildings whose IsBuild is true; returns null when none matches.
		/// </summary>
		public BattleUnit GetBuildingByID(long id)
		{
			for (int i = 0; i < BuildingList.Count; i++)
			{
				if (BuildingList[i].ID == id && !BuildingList[i].IsBuild)
					return BuildingList[i];
			}
			return null;
		}

		public bool IsBuildingExistence(int kind)
		{
			for (int i = 0; i < BuildingList.Count; i++)
			{
				if (BuildingList[i].Kind == kind && !BuildingList[i].IsBuild)
					return true;
			}
			return false;
		}

		public List<BattleUnit> GetBuildingList()
		{
			return BuildingList;
		}

		public List<BattleUnit> GetBuildingList(int buildingKind)
		{
			List<BattleUnit> list = new List<BattleUnit>();
			foreach (BattleUnit building in BuildingList)
			{
				if (building.Kind == buildingKind && !building.IsBuild)
					list.Add(building);
			}
			return list;
		}

		public List<BattleUnit> GetBarrackList()
		{
			List<BattleUnit> list = new List<BattleUnit>();
			foreach (BattleUnit building in BuildingList)
			{
				if (GameDef.IsBarrack(building.Kind) && !building.IsBuild)
					list.Add(building);
			}
			return list;
		}

		private void WaitUnitsClear()
		{
			foreach (BattleUnit barrack in GetBarrackList())
				barrack.RemoveAllWaitUnit();
		}

		public List<WaitUnitInfo> GetGeneralWaitInfoList()
		{
			List<WaitUnitInfo> list = new List<WaitUnitInfo>();
			List<BattleUnit> palaces = GetBuildingList(15);
			for (int i = 0; i < palaces.Count; i++)
			{
				List<WaitUnitInfo> waitList = palaces[i].GetWaitList();
				for (int w = 0; w < waitList.Count; w++)
					list.Add(waitList[w]);
			}
			return list;
		}

		public bool IsExistencebuilding(int _kind)
		{
			bool exist = false;
			for (int i = 0; i < BuildingList.Count; i++)
			{
				BattleUnit building = BuildingList[i];
				if (building.State == BattleUnit.eState.Idle && building.Kind == _kind)
				{
					exist = true;
					break;
				}
			}
			return exist;
		}

		public bool IsExistence_MakeUnitBuilding(int _kind, bool iswaitcheck)
		{
			for (int i = 0; i < BuildingList.Count; i++)
			{
				BattleUnit building = BuildingList[i];
				if (building.State != BattleUnit.eState.Idle)
					continue;

				if (building.Kind != _kind)
					continue;

				if (iswaitcheck && building.GetWaitUnitTotalCount() > 0)
					continue;

				return true;
			}
			return false;
		}

		/// <summary>
		/// Picks the closest building of the kind by 2D distance, optionally skipping ones with a
		/// queue. A later building replaces the current pick only when strictly closer; with no
		/// candidate the ID stays -1 and the lookup returns null.
		/// </summary>
		public BattleUnit FindNearbyBuilding(int BuildingKind, Vector3d _pos, bool waitunitcheck)
		{
			List<BattleUnit> buildingList = GetBuildingList(BuildingKind);
			Dictionary<short, double> distances = new Dictionary<short, double>();
			for (int i = 0; i < buildingList.Count; i++)
			{
				BattleUnit building = buildingList[i];
				short id = building.ID;
				if (waitunitcheck && building.GetWaitUnitTotalCount() > 0)
					continue;

				double dist = NkArithmeticD.Distance2DFromVec3(_pos, building.CenterPos);
				if (!distances.ContainsKey(id))
					distances.Add(id, dist);
			}

			short nearestID = -1;
			double nearestDist = 9999999.0;
			foreach (KeyValuePair<short, double> item in distances)
			{
				if (nearestDist > item.Value)
				{
					nearestDist = item.Value;
					nearestID = item.Key;
				}
			}
			return GetBuildingByID(nearestID);
		}

		public List<BattleUnit> GetGeneralList()
		{
			return GeneralList;
		}

		/// <summary>
		/// Returns null when index is outside the list.
		/// </summary>
		public BattleUnit GetGeneralbyIndex(int index)
		{
			for (int i = 0; i < GeneralList.Count; i++)
			{
				if (i == index)
					return GeneralList[i];
			}
			return null;
		}

		public int GetGeneralIndexbyKind(int Kind)
		{
			for (int i = 0; i < GeneralList.Count; i++)
			{
				if (GeneralList[i].Kind == Kind)
					return i;
			}
			return -1;
		}

		public int GetGeneralIndexbyID(short unit_id)
		{
			for (int i = 0; i < GeneralList.Count; i++)
			{
				if (GeneralList[i].ID == unit_id)
					return i;
			}
			return -1;
		}

		public int GetGeneralCount()
		{
			return GeneralList.Count;
		}

		/// <summary>
		/// Living generals plus those queued in kind 15 buildings, plus BeDeceived_GeneralList,
		/// minus Deceived_GeneralList. Example: 2 generals, 1 queued, 1 in BeDeceived and none in
		/// Deceived give 4.
		/// </summary>
		public int GetGeneralCountPlusWait()
		{
			int waitCount = 0;
			for (int i = 0; i < BuildingList.Count; i++)
			{
				if (BuildingList[i].Kind != 15)
					continue;

				waitCount += BuildingList[i].Get_WaitGeneralCount();
			}
			int count = GeneralList.Count + waitCount + BeDeceived_GeneralList.Count - Deceived_GeneralList.Count;
			return count;
		}

		public BattleUnit GetGeneral(int _kind)
		{
			for (int i = 0; i < GeneralList.Count; i++)
			{
				if (_kind == GeneralList[i].Kind)
					return GeneralList[i];
			}
			return null;
		}

		public BattleUnit GetGeneral(long _id)
		{
			for (int i = 0; i < GeneralList.Count; i++)
			{
				if (_id == GeneralList[i].ID)
					return GeneralList[i];
			}
			return null;
		}

		public List<BattleUnit> GetSoldierList()
		{
			return SoldierList;
		}

		public BattleUnit GetSoldier(int _kind)
		{
			for (int i = 0; i < SoldierList.Count; i++)
			{
				if (_kind == SoldierList[i].Kind)
					return SoldierList[i];
			}
			return null;
		}

		public List<BattleUnit> GetMechanicList()
		{
			return MechanicList;
		}

		public List<int> GetGeneralFirstAddList()
		{
			return GeneralFirstAddList;
		}

		/// <summary>
		/// True for a kind that AddUnit has never recorded as a general.
		/// </summary>
		public bool isFirstGeneral(int kind)
		{
			foreach (int generalKind in GeneralFirstAddList)
			{
				if (generalKind == kind)
					return false;
			}
			return true;
		}

		public List<GeneralRemakeCoolTime> GetGeneralCooltimeList()
		{
			return GeneralCooltimeList;
		}

		/// <summary>
		/// When several entries share the kind, the last one in the list is removed.
		/// </summary>
		public void RemoveGeneralCooltime(int kind)
		{
			GeneralRemakeCoolTime target = null;
			foreach (GeneralRemakeCoolTime item in GeneralCooltimeList)
			{
				if (item.Kind == kind)
					target = item;
			}
			if (target != null)
				GeneralCooltimeList.Remove(target);
		}

		/// <summary>
		/// Works once per player: fills the drop limit to its maximum and marks the refill used. It
		/// does not check CanRefill itself.
		/// </summary>
		public bool RefillDropLimit()
		{
			if (refillUse)
				return false;

			refillUse = true;
			refillguage = 0;
			dropLimit.SetCurrent(dropLimit.Max);
			battleRoom.simBattleViewer.RefillDropLimit();
			return true;
		}

		/// <summary>
		/// Refills the drop limit without marking the one-time refill as used.
		/// </summary>
		public void DropLimitCharge()
		{
			dropLimit.SetCurrent(dropLimit.Max);
		}

		public int GetAngerGuage()
		{
			return angerGuage;
		}

		public void SetAngerGuage(int vallue)
		{
			angerGuage = vallue;
		}

		public void AddAngerGuage(int UnitCapacity)
		{
			angerGuage += UnitCapacity;
			if (angerGuage > 15)
				angerGuage = 15;
		}

		/// <summary>
		/// True only while the refill is unused and the gauge has reached its maximum.
		/// </summary>
		public bool CanRefill()
		{
			if (!refillUse && refillguage >= refillMaxGuage)
				return true;
			return false;
		}

		public bool GetRefillUse()
		{
			return refillUse;
		}

		public double GetRefillGuage()
		{
			return refillguage;
		}

		public double GetRefillMaxGuage()
		{
			return refillMaxGuage;
		}

		public void AddRefillGuage(int value)
		{
			if (refillUse)
				return;

			refillguage += value;
			if (refillguage > refillMaxGuage)
				refillguage = refillMaxGuage;
		}

		public void AddAttackAlarm(double time, Vector3d position)
		{
			AttackAlarm alarm = new AttackAlarm(time, position);
			AttackAlarmList.Add(alarm);
		}

		/// <summary>
		/// For each running research that has a COOL_DIE cost subtype, adds time to its timer when
		/// the given unit matches the subtype's rule, bringing completion closer. The first
		/// argument is compared with the kind number in the subtype value. Additions are collected
		/// first and applied after the tech loop.
		/// </summary>
		public void UpgradeCheckSubType(int UnitID, GameDef.eUnitType a_eUnitType)
		{
			if (upgrade_time.Count > 0)
			{
				foreach (KeyValuePair<int, Dictionary<int, double>> item in upgrade_time)
				{
					Dictionary<int, double> techUpgradeTime = item.Value;
					if (techUpgradeTime.Count > 0)
					{
						List<stCoolDie> coolDieList = new List<stCoolDie>();
						foreach (KeyValuePair<int, double> item2 in techUpgradeTime)
						{
							NrPvpTech techInfo = NrTSingleton<TablePvpTech>.Instance.Get(item2.Key, battleRoom.Type);
							foreach (NrPvpTech.CostSubType subType in techInfo.costSubTypeList)
							{
								if (subType.type == NrPvpTech.eCostSubType.COOL_DIE)
								{
									double coolDieTime = GetCoolDieTime(UnitID, a_eUnitType, subType.value);
									if (coolDieTime > 0)
									{
										stCoolDie coolDie = new stCoolDie();
										coolDie.TechKey = item2.Key;
										coolDie.CoolDieTime = coolDieTime;
										coolDieList.Add(coolDie);
									}
								}
							}
						}

						for (int i = 0; i < coolDieList.Count; i++)
						{
							stCoolDie coolDie = coolDieList[i];
							techUpgradeTime[coolDie.TechKey] += coolDie.CoolDieTime;
						}
					}
				}
			}
		}

		/// <summary>
		/// The value is "kind/time", with the time parsed in invariant culture. A positive kind
		/// must equal UnitKind exactly; zero or negative picks a category through
		/// GameDef.eCoolDieType. Example: "300/2.5" gives 2.5 for unit kind 300 and 0 for any other
		/// kind. No match gives 0.
		/// </summary>
		private double GetCoolDieTime(int UnitKind, GameDef.eUnitType a_eUnitType, string a_strValue)
		{
			string[] paramArray = a_strValue.Split('/');
			int kind = int.Parse(paramArray[0]);
			double time = double.Parse(paramArray[1], System.Globalization.CultureInfo.InvariantCulture);

			if (kind > 0)
			{
				if (UnitKind == kind)
					return time;
			}
			else
			{
				switch ((GameDef.eCoolDieType)kind)
				{
				case GameDef.eCoolDieType.AnyUnit:
					return time;
				case GameDef.eCoolDieType.Soldier:
					if (a_eUnitType == GameDef.eUnitType.Soldier)
						return time;
					break;
				case GameDef.eCoolDieType.Mechanic:
					if (a_eUnitType == GameDef.eUnitType.Mechanic)
						return time;
					break;
				case GameDef.eCoolDieType.General:
					if (a_eUnitType == GameDef.eUnitType.General)
						return time;
					break;
				case GameDef.eCoolDieType.Building:
					if (a_eUnitType == GameDef.eUnitType.Building)
						return time;
					break;
				}
			}
			return 0;
		}

		/// <summary>
		/// Drops the building's completion mark for the tech, if present.
		/// </summary>
		public void UpgradeCancel_Linked(BattleUnit a_battleunit, int techKind)
		{
			if (a_battleunit.upgradeComplete.ContainsKey(techKind))
				a_battleunit.upgradeComplete.Remove(techKind);
		}

		/// <summary>
		/// 현재 건물의 업그레이드를 모두 취소합니다.
		/// </summary>
		/// <param name="buildingID"></param>
		public void UpgradeCancel(int buildingID)
		{
			// The tech keys are copied first because the per-tech cancel removes entries from this
			// same dictionary.
			if (upgrade_time.ContainsKey(buildingID) && upgrade_time[buildingID].Count > 0)
			{
				List<int> techkeyList = new List<int>();

				foreach (KeyValuePair<int, double> ct in upgrade_time[buildingID])
				{					
					techkeyList.Add(ct.Key);
				}

				for(int i = 0; i < techkeyList.Count; i ++)
				{	
					UpgradeCancel(buildingID, techkeyList[i]);
				}
				
				upgrade_time.Remove(buildingID);
			}
			if (dic_nowSelectUpgrade.ContainsKey((short)buildingID))
				dic_nowSelectUpgrade[(short)buildingID] = false;
		}
		
		/// <summary>
		/// 현재 건물의 지정된 업그레이드를 취소합니다.
		/// </summary>
		/// <param name="buildingID"></param>
		/// <param name="techKind"></param>
		public void UpgradeCancel(int buildingID, int techKind)
		{
			// Undoes one running tech: a player-wide start is forgotten, offering progress is
			// saved (on the building or on the player) for a later restart, the choice group count
			// drops, the timer is removed, and capacity reserved for a made unit is given back.
			// The flags and refresh at the end run even when the tech was not running.
			NrPvpTech techInfo = NrTSingleton<TablePvpTech>.Instance.Get(techKind, battleRoom.Type);
			BattleUnit unit = battleRoom.GetUnit((short)buildingID);

			if (techInfo.upgrade_common > 0 && upgrade_common.ContainsKey(techKind))
			{
                upgrade_common.Remove(techKind);
			}

			if (upgrade_time.ContainsKey(buildingID) && upgrade_time[buildingID].ContainsKey(techKind))
			{
				//'xxx'의 연구가 중단되었습니다.
				string name = NTextManager.Instance.GetText(techInfo.nameLangType, techInfo.nameLangIdx);
				battleRoom.simBattleViewer.SetSystemNotifyMessage(46, name, string.Empty, uid);
				
				// Saved progress is what UpgradeStart later reads as the starting time of the same
				// tech.
				if (techInfo.costType == "offering")
				{
					if (techInfo.upgrade_common == 0)
					{
						if (GameDef.IsTargetLive(unit))
						{
							if (unit.upgradingTime.ContainsKey(techKind))
							{
								unit.upgradingTime[techKind] = upgrade_time[buildingID][techKind];
							}
							else
							{
								unit.upgradingTime.Add(techKind, upgrade_time[buildingID][techKind]);
							}
						}
					}
					else
					{
						if (upgradingTime.ContainsKey(techKind))
						{
							upgradingTime[techKind] = upgrade_time[buildingID][techKind];
						}
						else
						{
							upgradingTime.Add(techKind, upgrade_time[buildingID][techKind]);
						}
					}
				}

				UpgradeCancelSpecialCheck(techKind);

				if (techInfo.choiceTech > 0 && upgrade_choice.ContainsKey(techInfo.choiceTech))
					upgrade_choice[techInfo.choiceTech]--;

				upgrade_time[buildingID].Remove(techKind);
				UpdateCoolTimeUI(buildingID, techKind, 0, false);
				upgrade_time.Remove(buildingID);

				// CHANGE_BUILDING ends the loop, while every MAKE_UNIT and MAKE_LINK_UNIT
				// parameter returns its space.
				for(int i = 0 ; i < techInfo.param_type.Length ; i++)
				{
					if (techInfo.param_type[i] == NrPvpTech.eParamType.CHANGE_BUILDING)
					{
						unit = battleRoom.GetUnit((short)buildingID);
						if(GameDef.IsTargetDead(unit))
							continue;

						unit.simViewer.ShowUpgrade(false, false);
						unit.simViewer.PlayAudio(false, "BUILDING/UI_SFX_BUILD_START", true, 1);

						int kind = int.Parse(techInfo.param_value[i]);
						NrUnitInfoType infoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(BattleRoom.Type);
						BaseTable.NrUnitInfo unitinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, infoType);

						if (unitinfo.AttackAngle > 0.0f)
						{
							unit.simViewer.SetChangeRotate(false);
						}

						break;
					}
					else if (techInfo.param_type[i] == NrPvpTech.eParamType.MAKE_UNIT)
					{
						int kind = int.Parse(techInfo.param_value[i]);
						NrUnitInfo unitinfo = NrTSingleton<TableUnitInfo>.Instance.Get(kind, battleRoom.Type);

						if (unitinfo != null)
						{
							Total_UnitSpace -= unitinfo.Space;
						}
						else
						{
							MPLOG.LogError("업그레이드 MAKE_UNIT 에서 " + kind.ToString() + " kind 가 Unitinfo에 없습니다.");
						}
					}
					else if (techInfo.param_type[i] == NrPvpTech.eParamType.MAKE_LINK_UNIT)
					{
						int kind = int.Parse(techInfo.param_value[i]);
						NrUnitInfo unitinfo = NrTSingleton<TableUnitInfo>.Instance.Get(kind, battleRoom.Type);

						if (unitinfo != null)
						{
							Total_UnitSpace -= unitinfo.Space;
						}
						else
						{
							MPLOG.LogError("업그레이드 MAKE_UNIT 에서 " + kind.ToString() + " kind 가 Unitinfo에 없습니다.");
						}
					}
				}
			}

			if (dic_nowSelectUpgrade.ContainsKey((short)buildingID))
				dic_nowSelectUpgrade[(short)buildingID] = false;

			if (dic_nowKindUpgrade.ContainsKey(techKind))
				dic_nowKindUpgrade[techKind] = false;

			battleRoom.simBattleViewer.Show_Refresh_UpgradeBuilding(uid, buildingID, false, true);
		}


		/// <summary>
		/// 데이터테이블 효과 적용 부분.
		/// </summary>
		/// <param name="unitID"></param>
		/// <param name="techKind"></param>
		public void UpgradeAction(int unitID, int techKind)
		{
			// Applies the first four parameters of the tech. The branches rely on the order of
			// eParamType: values below GATHER_UP are stat changes, values below MAKE_UNIT are
			// gather changes, and values below MAX make units. ENABLE_UNIT and CHANGE_UNIT mark
			// the tech complete player-wide at once; afterwards the tech is marked complete on the
			// building or player-wide depending on upgrade_common.
			NrPvpTech techInfo = NrTSingleton<TablePvpTech>.Instance.Get(techKind, battleRoom.Type);

			//업그레이드 옵션들 모두 계산해 넣자
			for (int i = 0; i < 4; i++)
			{
				if (techInfo.param_type[i] == NrPvpTech.eParamType.NONE)
					continue;

				if (techInfo.param_type[i] == NrPvpTech.eParamType.ENABLE_UNIT)
				{
					UpgradeAction_EnableUnit(techInfo.param_value[i]);
					Complete_Upgrade_Common(techInfo.techKind);	
				}
				else if (techInfo.param_type[i] == NrPvpTech.eParamType.CHANGE_UNIT)
				{
					UpgradeAction_ChangeUnit(techInfo.param_value[i]);
					Complete_Upgrade_Common(techInfo.techKind);	
				}
				else if (techInfo.param_type[i] == NrPvpTech.eParamType.CHANGE_BUILDING)
				{
					UpgradeAction_ChangeBuilding(unitID, techInfo.param_value[i]);
				}
				else if (techInfo.param_type[i] < NrPvpTech.eParamType.GATHER_UP)
				{
					UpgradeAction_Status(techInfo.param_type[i], techInfo.param_value[i]);
				}
				else if (techInfo.param_type[i] < NrPvpTech.eParamType.MAKE_UNIT)
				{
					UpgradeAction_GatherAmount(unitID, techInfo.param_type[i], techInfo.param_value[i]);
				}
				else if (techInfo.param_type[i] < NrPvpTech.eParamType.MAX)
				{
					UpgradeAction_Make(unitID, techInfo.techKind, techInfo.param_type[i], techInfo.param_value[i]);
				}
			}

			if(techInfo.upgrade_common == 0)
				Complete_Upgrade_Unit(unitID, techInfo.techKind);
			else
				Complete_Upgrade_Common(techInfo.techKind);
		}

		//해당 유닛에게 업그레이드가 완료됐다고 표시
		public void Complete_Upgrade_Unit(int unitID , int techKind)
		{
			// 반드시, UID 기반으로 불러와야만 충돌이 나지 않는다.
			BattleUnit bu = BattleRoom.GetUnit((short)unitID);
			// The unit is fetched by its ID from the room; nothing is marked when it is gone.
			if (GameDef.IsTargetDead(bu))
				return;

			if (!bu.upgradeComplete.ContainsKey(techKind))
				bu.upgradeComplete.Add(techKind, true);
			else
				bu.upgradeComplete[techKind] = true;
		}

		//해당 업그레이드가 완료됐다고 표시
		public void Complete_Upgrade_Common(int a_nPVPTechkind)
		{
			// Adds the tech as complete or sets an existing entry to true.
			if (!upgrade_IsComplete.ContainsKey(a_nPVPTechkind))
				upgrade_IsComplete.Add(a_nPVPTechkind, true);
			else
				upgrade_IsComplete[a_nPVPTechkind] = true;
		}

		//해당 업그레이드가 완료됐는지 체크
		public bool isComplete_Upgrade(int techkind)
		{
			// False for a tech never recorded.
			if (upgrade_IsComplete.ContainsKey(techkind))
				return upgrade_IsComplete[techkind];
			else
				return false;
		}

		//해당 유닛에게 업그레이드가 완료됐는지 체크
		public bool isComplete_Upgrade(int unitID, int techkind)
		{
			// False when the unit is dead or has no mark for the tech.
			BattleUnit bu = BattleRoom.GetUnit((short)unitID);
			if (GameDef.IsTargetDead(bu))
				return false;

			if (bu.upgradeComplete.ContainsKey(techkind))
				return bu.upgradeComplete[techkind];
			else
				return false;
		}

		//해당 유닛의 업그레이드가 완료되어 있는지 체크
		public bool IsUnit_UpgradeCheck(int _kind)
		{
			// Decides whether a unit kind is available. A kind that is itself a tech kind counts
			// as available; a kind that has been changed away counts as unavailable; a kind
			// something was changed into counts as available. Otherwise it is available when no
			// ENABLE_UNIT techs exist, when the enabling tech for it is complete, or when its make
			// info needs no tech.
			List<NrPvpTech> list = NrTSingleton<TablePvpTech>.Instance.GetFromState(NrPvpTech.eParamType.ENABLE_UNIT, battleRoom.Type);
			NrPvpTech techInfo = NrTSingleton<TablePvpTech>.Instance.Get(_kind, battleRoom.Type);
			if (techInfo != null)
				return true;

			if (upgrade_changeUnit.ContainsKey(_kind))
				return false;
			else
			{
				foreach (KeyValuePair<int, int> key in upgrade_changeUnit)
				{
					if (_kind == key.Value)
						return true;
				}
			}

			if (list == null)
				return true;

			if (list.Count == 0)
				return true;

			for (int i = 0; i < list.Count; i++)
			{
				if (_kind != int.Parse(list[i].param_value[0]))
					continue;

				if(upgrade_IsComplete.ContainsKey(list[i].techKind) && upgrade_IsComplete[list[i].techKind] == true)
					return true;
			}

			NrPvPMakeUnitInfo makeinfo = NrTSingleton<TablePvPMakeUnitInfo>.Instance.Get(_kind, battleRoom.Type);

			if(makeinfo != null && makeinfo.requireTechKind <= 0)
				return true;

			return false;
		}

		//분기형 업그레이드..
		public void UpgradeAction_Choice(NrPvpTech _techInfo)
		{
			// Does nothing for a null tech or one outside any choice group; logs when the group
			// was never counted.
			if (_techInfo == null || _techInfo.choiceTech == 0)
				return;

			if (upgrade_choice.ContainsKey(_techInfo.choiceTech))
			{
				upgrade_choice[_techInfo.choiceTech] = 10000;
			}
			else
			{
				MPLOG.LogError("분기형 업그레이드를 하는데 해당 업그레이드 값이 없는 경우 발생!! techKind:" + _techInfo.techKind);
			}
		}

		//=====================
		// * 데이터 테이블 값에 따른 업그레이드 실행
		//=====================
		public void UpgradeAction_EnableUnit(string param)
		{
			// int.Parse throws for a non-numeric parameter.
			int kind = int.Parse(param);
			if (!upgrade_enableUnit.ContainsKey(kind))
				upgrade_enableUnit.Add(kind, true);
			else
				upgrade_enableUnit[kind] = true;
		}

		/// <summary>
		/// Reads a single "from/to" pair. The mapping is stored, barracks drop queued units of the
		/// old kind, and every general that could produce the old kind gets the same rate for the
		/// new kind instead.
		/// </summary>
		public void UpgradeAction_ChangeUnit(string param)
		{
			//"71046/22,71031/24,71033/23,71035/25,71037/26"
			//파라메터 파싱..
			//-->##분석 71046: 소드맨, 22 검왕
			string[] paramArray = param.Split('/');
			int fromKind = int.Parse(paramArray[0]);
			int toKind = int.Parse(paramArray[1]);

			if (!upgrade_changeUnit.ContainsKey(fromKind))
				upgrade_changeUnit.Add(fromKind, toKind);
			else
				upgrade_changeUnit[fromKind] = toKind;

			List<BattleUnit> buildingList = GetBarrackList();

			for (int i = 0; i < buildingList.Count; ++i)
				buildingList[i].UpgradeRemoveChangeUnit(fromKind);

			foreach (var sorted in GeneralUnit_Probability)
			{
				int generalkind = sorted.Key;
				if (sorted.Value.ContainsKey(fromKind))
				{
					double rate = sorted.Value[fromKind];
					// The rate is cast to short on the way into GeneralUnitProbability.
					GeneralUnitProbability(generalkind, fromKind, toKind, (short)rate);
				}
			}
		}

		/// <summary> 유닛 테이블 형상 변경부분(COMPLETE_HELIPAD에서 사용) </summary>
		public void UpgradeAction_ChangeBuilding(int unitID, string param)
		{
			// The building found by ID is turned into the given kind.
			int kind = int.Parse(param);
			BattleUnit unit = battleRoom.GetUnit((short)unitID);
			unit.ChangeBuilding(kind);
		}

		/// <summary>
		/// The value is "kind/number" entries joined by '+', each setting one field of that kind's
		/// UpgradeStatus chosen by type. Example: STATUS_AP_PER with "100/0.5+200/0.4" gives ap_per
		/// 0.5 for kind 100 and 0.4 for kind 200. HP and AP values are truncated to int. Living
		/// units of the kind recompute their stats at once.
		/// </summary>
		public void UpgradeAction_Status(NrPvpTech.eParamType type, string param)
		{
			//timetopass/#id/0.5+#id/0.4
			string[] paramArray = param.Split('+');
			for (int i = 0; i < paramArray.Length; i++)
			{
				//kind/0.5
				string[] paramArray2 = paramArray[i].Split('/');

				int kind = int.Parse(paramArray2[0]);
				double value = double.Parse(paramArray2[1], System.Globalization.CultureInfo.InvariantCulture);

				UpgradeStatus status;
				if (!upgrade_status.ContainsKey(kind))
				{
					status = new UpgradeStatus();
				}
				else
				{
					status = upgrade_status[kind];
				}
				if (type == NrPvpTech.eParamType.STATUS_HP)
				{
					status.hp = (int)value;
				}
				else if (type == NrPvpTech.eParamType.STATUS_AP)
				{
					status.ap = (int)value;
				}
				else if (type == NrPvpTech.eParamType.STATUS_AP_PER)
				{
					status.ap_per = value;
				}
				else if (type == NrPvpTech.eParamType.STATUS_HP_PER)
				{
					status.hp_per = value;
				}
				else if (type == NrPvpTech.eParamType.STATUS_RANGE_MAX)
				{
					status.range_max_per = value;
				}
				else if (type == NrPvpTech.eParamType.STATUS_RANGE_MIN)
				{
					status.range_min_per = value;
				}
				else if (type == NrPvpTech.eParamType.STATUS_SPEED_ATTACK)
				{
					status.speed_attack_per = value;
				}
				else if (type == NrPvpTech.eParamType.STATUS_SPEED_MOVE)
				{
					status.speed_move_per = value;
				}
				if (!upgrade_status.ContainsKey(kind))
					upgrade_status.Add(kind, status);
				else
					upgrade_status[kind] = status;

				//기존에 해당 유닛이 있다면 컴포넌트 다시 짜기

				List<BattleUnit> list = battleRoom.GetUserUnitList(uid);

				for (int d = 0; d < list.Count; d++)
				{
					if (list[d].Kind == kind)
						list[d].UpgradeStateSetting();
				}
			}
		}

		/// <summary>
		/// GATHER_UP adds an integer to extraValue, and GATHER_DOUBLE a double to extraValue2, on
		/// every living unit linked to the building; nothing happens when the building is gone.
		/// </summary>
		public void UpgradeAction_GatherAmount(int buildingId, NrPvpTech.eParamType type, string param)
		{
			//timetopass/value(#number)
			if (type == NrPvpTech.eParamType.GATHER_UP)
			{
				//value(#number)
				int value = int.Parse(param);

				BattleUnit unit = BattleRoom.GetUnit((short)buildingId);

				if(GameDef.IsTargetLive(unit))
				{
					for(int i = 0 ; i < unit.linkUnitList.Count ; i++)
					{
						if(GameDef.IsTargetLive(unit.linkUnitList[i]))
							unit.linkUnitList[i].extraValue += value;
					}
				}
			}
			//timetopass/value(0.5[double])
			else if (type == NrPvpTech.eParamType.GATHER_DOUBLE)
			{
				//value(#number)
				double value = double.Parse(param, System.Globalization.CultureInfo.InvariantCulture);

				BattleUnit unit = BattleRoom.GetUnit((short)buildingId);
				if(GameDef.IsTargetLive(unit))
				{
					for(int i = 0 ; i < unit.linkUnitList.Count ; i++)
					{
						if(GameDef.IsTargetLive(unit.linkUnitList[i]))
							unit.linkUnitList[i].extraValue2 += value;
					}
				}
			}
		}

		/// <summary>
		/// Spawns one unit of the kind at a position the building finds next to itself, only while
		/// the building is alive. A linked unit also records the building and tech that made it.
		/// </summary>
		public void UpgradeAction_Make(int buildingId, int techKind, NrPvpTech.eParamType type, string param)
		{
			if (type == NrPvpTech.eParamType.MAKE_UNIT)
			{
				//##id
				int kind = int.Parse(param);

				BattleUnit unit = BattleRoom.GetUnit((short)buildingId);
				NrUnitInfo unitinfo = NrTSingleton<TableUnitInfo>.Instance.Get(kind, battleRoom.Type);
				
				if(GameDef.IsTargetLive(unit))
				{
					Vector3d pos = unit.Barrack_FindMakePos(unit.Pos, (int)unit.sizeX, unitinfo.Size);
					
					BattleRoom.CreateUnit(uid, kind, 1, pos.x, pos.z, false, null);
				}
			}
			else if (type == NrPvpTech.eParamType.MAKE_LINK_UNIT)
			{
				//##id
				int kind = int.Parse(param);

				BattleUnit buildunit = BattleRoom.GetUnit((short)buildingId);
				NrUnitInfo unitinfo = NrTSingleton<TableUnitInfo>.Instance.Get(kind, battleRoom.Type);

				if (GameDef.IsTargetLive(buildunit))
				{
					Vector3d pos = buildunit.Barrack_FindMakePos(buildunit.Pos, (int)buildunit.sizeX, unitinfo.Size);

					BattleUnit battleUnit = BattleRoom.CreateUnit(uid, kind, 1, pos.x, pos.z, false, null);
					battleUnit.Born_Building = buildunit;
					battleUnit.Born_TechKind = techKind;
				}
			}
		}

		//고대 유적의 마법서 소환..
		public BattleMagicObj.CPU_MAGIC_CHECK GetCpuMagicCallBackFunc()
		{
			if (battleCPU != null)
			{
				return new BattleMagicObj.CPU_MAGIC_CHECK(battleCPU.CpuMagicCheckCallBack);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Sets one unit rate for a general kind; Add_GeneralUnit_Probability must have created
		/// that kind's entry, or the outer lookup throws. A living general of that kind gets its
		/// follow list refreshed.
		/// </summary>
		public void GeneralUnitProbability(int generalkind , int UnitKind, short Rate)
		{
			GeneralUnit_Probability[generalkind][UnitKind] = (double)Rate;
			
			BattleUnit gen = GetGeneral(generalkind);
			if(gen == null)
				return;
				
			gen.simViewer.SetGeneralFollowUnitList(GeneralUnit_Probability[generalkind]);
		}
		
		/// <summary>
		/// Moves a rate from srcUnit to dstUnit; an existing dstUnit rate is overwritten rather
		/// than summed.
		/// </summary>
		public void GeneralUnitProbability(int generalkind , int srcUnit, int dstUnit, short Rate)
		{
			GeneralUnit_Probability[generalkind].Remove(srcUnit);

			if(GeneralUnit_Probability[generalkind].ContainsKey(dstUnit))
				GeneralUnit_Probability[generalkind][dstUnit] = (double)Rate;
			else
				GeneralUnit_Probability[generalkind].Add(dstUnit, (double)Rate);

			BattleUnit gen = GetGeneral(generalkind);
			if(gen == null)
				return;
				
			gen.simViewer.SetGeneralFollowUnitList(GeneralUnit_Probability[generalkind]);
		}

		List<BattleUnit> selectRandomGeneral = new List<BattleUnit>();
		/// <summary>
		/// Picks up to maxNum generals in random order. An index array is shuffled with
		/// battleRoom.simRandom and the first maxNum indices are taken. The swap is done with three
		/// XORs, which would zero the element if both positions were the same, so a self-swap is
		/// skipped.
		/// </summary>
		public void SetSelectRandomGeneral(int maxNum)
		{
			selectRandomGeneral.Clear();

			if (maxNum > GeneralList.Count)
				maxNum = GeneralList.Count;
			
			int[] temp = new int[GeneralList.Count];
			
			for(int i = 0 ; i < temp.Length ; i++)
				temp[i] = i;
			
			for(int i = 0 ; i < temp.Length ; i ++)
			{
				int switchpos = battleRoom.simRandom.Range(0, (temp.Length - 1));
				if (switchpos == i)
					continue;
				
				temp[i] = temp[i] ^ temp[switchpos];
				temp[switchpos] = temp[switchpos] ^ temp[i];
				temp[i] = temp[i] ^ temp[switchpos];
			}

			for(int i = 0 ; i < maxNum ; i ++)
			{
				selectRandomGeneral.Add(GeneralList[temp[i]]);
			}
		}
		public List<BattleUnit> GetSelectRandomGeneral()
		{
			return selectRandomGeneral;
		}
		public List<BattleUnit> GetSelectRandomGeneral(int maxNum)
		{
			SetSelectRandomGeneral(maxNum);
			return GetSelectRandomGeneral();
		}

		/// <summary>
		/// Players on other teams, leaving out the RTS natural player and players who are already
		/// out.
		/// </summary>
		public List<BattlePlayer> GetEnemyPlayerList()
		{
			List<BattlePlayer> totalplayerList = BattleRoom.GetPlayerList();
			List<BattlePlayer> list = new List<BattlePlayer>();
			
			for(int i = 0 ; i < totalplayerList.Count ; i ++)
			{
				BattlePlayer player = totalplayerList[i];

				if (player.teamID == teamID) continue;
				if (GameDef.IsRTSNaturalPlayer(player.uid)) continue;
				if (player.GameOver) continue;

				list.Add(player);
			}
			return list;
		}
		
		/// <summary>
		/// Only a CPU player with smart ping on reacts: its generals move to the point and its team
		/// gets notice 38.
		/// </summary>
		public void SmartPingCommand(double posX, double posY)
		{
			if(cpuMode && cpuUseSmartPing)
			{
				battleCPU.GeneralMove(100, new Vector3d(posX, 0, posY));
				battleRoom.simBattleViewer.SetSystemNotifyMessageTeam(38, NickName, string.Empty, teamID);
			}
		}

		//유즈맵 카운트다운
		public double countDownTimer = -1;

		//유즈맵 카운트다운 타이머 업데이트.
		public void UpdateUseMapCountDownTimer()
		{
			// USEMAP only; a negative timer means no countdown. When the next step would go below
			// zero the viewer gets -1 and the timer is left as it is, so -1 is shown on every
			// later call. Example: 0.3 left and a 0.5 delta show -1 and keep 0.3.
			if(battleRoom.Type != SimBattleRoom.eType.USEMAP)
				return;

			if (countDownTimer < 0)
				return;

			if (countDownTimer - playerDeltaTime < 0)
			{
				BattleRoom.simBattleViewer.Usemap_ShowCountDownTimer(uid, -1);
			}
			else
			{
				countDownTimer -= playerDeltaTime;
				BattleRoom.simBattleViewer.Usemap_ShowCountDownTimer(uid, (int)countDownTimer);
			}
		}
		
		#region Rune
		/// <summary>
		/// Summed rune cost reductions per unit kind, subtracted by GetUnitMakeCost and
		/// GetUnitRemakeCost.
		/// </summary>
		Dictionary<int, int> reduceMakeCost = new Dictionary<int, int>();
		public Dictionary<int, int> ReduceMakeCost
		{
			get {return reduceMakeCost;}
		}
		
		Dictionary<int, double> reduceMakeTime = new Dictionary<int, double>();
		public Dictionary<int, double> ReduceMakeTime
		{
			get {return reduceMakeTime;}
		}

		
		/// <summary>
		/// Reads the first five options of the rune's level entry; only REDUCE_COST and
		/// REDUCE_MAKETIME change player data, and a rune with no detail entry changes nothing.
		/// </summary>
		private void RuneStatSettingPlayer(int unitKind, RUNE_INFO rune)
		{
			NrRuneDetailInfo runeDetailInfo = NrTSingleton<TableRuneDetailInfo>.Instance.Get(rune.kind, rune.level);
			if (runeDetailInfo != null)
			{			
				for (int j = 0; j < 5; j++)
				{
					if (runeDetailInfo.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.NONE)
						continue;
					
					if (runeDetailInfo.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.REDUCE_COST)
					{
						Rune_ReduceCostPlayer(unitKind, runeDetailInfo.param_value[j]);
					}
					else if(runeDetailInfo.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.REDUCE_MAKETIME)
					{
						Rune_ReduceMakeTimePlayer(unitKind, runeDetailInfo.param_value[j]);
					}
				}
			}
		}
		/// <summary>
		/// Reductions for the same kind add up across runes; int.Parse throws for a non-integer
		/// value.
		/// </summary>
		private void Rune_ReduceCostPlayer(int unitKind ,string value)
		{
			int val = int.Parse(value);
			if (!ReduceMakeCost.ContainsKey(unitKind))
			{
				ReduceMakeCost.Add(unitKind, val);
			}
			else
			{
				ReduceMakeCost[unitKind] += val;
			}
		}
		/// <summary>
		/// Parsed in invariant culture and added to any earlier reduction for the kind.
		/// </summary>
		private void Rune_ReduceMakeTimePlayer(int unitKind ,string value)
		{
			double val = double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
			if (!ReduceMakeTime.ContainsKey(unitKind))
			{
				ReduceMakeTime.Add(unitKind, val);
			}
			else
			{
				ReduceMakeTime[unitKind] += val;
			}
		}
		#endregion
	}
}
