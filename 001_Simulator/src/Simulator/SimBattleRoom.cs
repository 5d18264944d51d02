using System;
using System.Collections.Generic;
using UnityEngine;
using NavMeshPlus.Plugin;
using RoadPointSystem;

namespace Simulator
{
	/// <summary>
	/// One battle: its players and teams, its units, the map (grid, road points, cells), the
	/// clock and the end of the game. The simulator builds it from SimInitData and runs
	/// FixedUpdate once a frame; every decision in here must come out the same on every machine,
	/// so all randomness goes through simRandom and all time through the frame clock.
	/// </summary>
	public partial class SimBattleRoom
	{
		public enum eType
		{
			// The values the battle stage's set-ups send in SimInitData: siege 0, guild siege 1,
			// siege quest 2, ranking (and cpu) 3, PvP quest 4, use-map PvP 7, conquest 10. The
			// ranking battle is the RTS battle the rules and tables know as PVP, the use-map PvP
			// the custom map battle they know as USEMAP, the PvP quest the stage quest whose result
			// the result dialog reads as STAGE.
			PVP = 3,
			PVP_QUEST = 4,
			SIEGE = 0,
			SIEGE_NORMAL = 11,
			SIEGE_QUEST = 2,
			SIEGE_GUILD = 5,
			SIEGE_GUILDBATTLE = 1,
			CONQUEST = 10,
			COC = 8,
			HUNT = 9,
			USEMAP = 7,
			PVP_USE_MAP = 7,
			GAME_HELP_RTS = 12,
			GAME_HELP_SIEGE = 13,
			TUTORIAL = 14,
			TRAINING = 15,
			DEV = 16,
			RT_REPLAY = 17,
			SOULSTORM = 18,
			DEFENCE = 19,
			DEFENCEMODE = 20,
			JOINT_ATTACK = 21,
			JOINT_DEFENCE = 22,
			ENEMY_PROPOSE = 23,
			PVP_RANKING = 3,
			TeamBattle = 25,
			Solo = 26,
			MISSION = 27,
			CAMPAIGN = 28,
			CAMPAIGN_CRITICAL = 29,
			EVENT_GUILD_PVE = 30,
			WORLDPVP = 31,
			Tournament = 32,
			TYPE_FORMATION = 33,
			STAGE = 4,
			SET_ATTACK = 35,
			Rematch = 36,
			Raid = 37,
			Quest = 38,
			Sid = 39,
		}

		/// <summary>
		/// The rule set: RTS (players build and fight, the palace decides) or SIEGE (an attacker
		/// drops units on a defended base, the destroyed share decides). The other names are the
		/// client's views of a room.
		/// </summary>
		public enum eBattleType
		{
			RTS = 0,
			SIEGE = 1,
			None,
			PVE,
			PVP,
			PvP,
			SIMULATION,
			RANKMATCH,
			SIEGE_BATTLE,
			BATTLE_TYPE_DRAFT,
			TEST,
			NORMAL,
			SOLO_PVP,
			RANDOM_PVP,
			Quest,
			OffenceItem,
			Attack,
			ATTACK,
			INTEGRATION,
			BT_SINGLE,
			BATTLE_1VS1,
			BATTLE_2VS2,
			Raid,
			/// <summary>The PvP mode where camps are given attack orders (GS_PVP_CAMP_ATTACK_ORDER_REQ).</summary>
			T4C,
			/// <summary>The minimap's name for the PvP battles, which are RTS rooms.</summary>
			Pvp = RTS,
		}

		/// <summary>
		/// A start position of the map (RTS) and the rice still lying around it.
		/// </summary>
		public class MultiPos
		{
			public Vector3d pos;
			public long uid = -1;
			/// <summary>The first rice object of the place (the CPU looks whether it still stands).</summary>
			public BattleUnit rice;
			public int riceCnt;
			public List<BattleUnit> riceList = new List<BattleUnit>();
		}

		/// <summary>A building of the setup, waiting for the map.</summary>
		class PendingBuilding
		{
			public long uid;
			public ISimUnitViewer viewer;
			public SimAddBuilding info;
			public bool isPvPStartBuilding;
		}

		/// <summary>The frame hash parts kept for a frame.</summary>
		class HashInfo
		{
			public long hash;
			public float pos;
			public int state;
			public int amount;
			public int usemap;
			public int msgcnt;
			public int randnum;
		}

		public const int SIGHT_TABLE_MAX = 20;
		public const int TEAM_MAX = GameDef.BATTLE_PLAYER_MAX;

		//------------------------------------------------------------
		public Simulator simulator;
		public ISimBattleViewer simBattleViewer { get; private set; }
		public WellRandom.Random simRandom { get; private set; }
		public Action<double> CallBackUseMapUpdate;

		private Func<ISimUnitViewer> unitViewerCtor;

		private eType type;
		private eBattleType battleType;
		private int roomID;
		private long chiefUID;
		private long defenseUID;
		private string mapUniqueName;
		private int totPlunderResource;
		private int bonusResource;
		private int ownRice;

		private double elapsedTime;
		private int simFrame;
		private double waitTime;
		private double playTime;
		private double battleStartTime = -1;
		private double endTime = -1;
		private int simMessageCount;

		private Dictionary<long, BattlePlayer> playerDic = new Dictionary<long, BattlePlayer>();
		private List<BattlePlayer> playerList = new List<BattlePlayer>();
		private Dictionary<int, BattleTeam> teamDic = new Dictionary<int, BattleTeam>();
		private List<BattleTeam> teamList = new List<BattleTeam>();

		private UnitList unitList = new UnitList();
		private List<BattleUnit> updateList = new List<BattleUnit>();
		private short lastUnitID = 0;

		private NavGridService navService;
		private RoadPointMain rpMain;
		private CellManager cellManager_;
		private BattleUnit[,] buildingMap;

		private BreakPoint breakPoint = new BreakPoint();
		private List<MultiPos> multiPosList = new List<MultiPos>();
		private Dictionary<short, int> campCapacity = new Dictionary<short, int>();
		private List<PendingBuilding> pendingBuildings = new List<PendingBuilding>();

		private short[][,] teamSight;
		private bool[][,] teamExploreSight;
		private bool[][,] sightTable;
		private List<MapRevealer> revealerList = new List<MapRevealer>();

		private Dictionary<int, HashInfo> hashHistory = new Dictionary<int, HashInfo>();
		private long lastHash;

		private int resourceSaved;
		private bool isUnitDrop;
		private bool isFirstUnitDrop;
		private bool isEndGame;
		private bool isBattleEnd;
		private bool isHuntEndGame;
		private bool isBattleRun;

		public SimBattleRoom(ISimBattleViewer viewer, int roomID, long chiefUID, eType type, int totPlunderResource,
			int bonusResource, bool isDefenseMode, byte byPVP_BattleType, float playTime, float waitTime, long defenseUid,
			string mapUniqueName, int possibleResourceTotal, int ownRice)
		{
			this.simBattleViewer = viewer;
			this.roomID = roomID;
			this.chiefUID = chiefUID;
			this.type = type;
			this.battleType = GetBattleType(type);
			this.totPlunderResource = totPlunderResource;
			this.bonusResource = bonusResource;
			this.isDefenseMode = isDefenseMode;
			this.PVP_BattleType = byPVP_BattleType;
			this.playTime = playTime;
			this.waitTime = waitTime;
			this.defenseUID = defenseUid;
			this.plunderID = defenseUid;
			this.mapUniqueName = mapUniqueName;
			this.PossibleResurceTotal = possibleResourceTotal;
			this.ownRice = ownRice;

			winTeam = -1;
			simFrame = 0;
			elapsedTime = 0;

			bulletMgr = new BattleBulletManager(this);
			AIbehavior = new BattleAIBehaviour(0);
			battleCheat = new BattleCheat(this, mapUniqueName);
			HuntRecordList = new List<HuntRecord>();
			BuildSightTable();
		}

		/// <summary>RTS rooms are the player-against-player ones; every other room is a siege.</summary>
		public static eBattleType GetBattleType(eType type)
		{
			switch (type)
			{
				case eType.PVP:
				case eType.PVP_QUEST:
				case eType.GAME_HELP_RTS:
				case eType.USEMAP:
					return eBattleType.RTS;
				default:
					return eBattleType.SIEGE;
			}
		}

		//------------------------------------------------------------
		// Room values
		//------------------------------------------------------------
		public eType Type { get { return type; } }
		public eBattleType BattleType { get { return battleType; } }
		public int RoomID { get { return roomID; } }
		public long ChiefUID { get { return chiefUID; } }
		public long plunderID { get; set; }
		public short MapUnique { get; set; }
		public short PvPMapIndex { get; set; }
		public bool IsSoloPlay { get; set; }
		public bool isDefenseMode { get; private set; }
		public byte PVP_BattleType { get; private set; }
		public int PossibleResurceTotal { get; set; }
		public bool PossibleResourceNotify { get; set; }
		public int hashExceptionValue { get; set; }
		public int recentsyncframe { get; set; } = -1;

		public double ElapsedTime { get { return elapsedTime; } }
		public double ELAPSEDTIME { get { return elapsedTime; } }
		public int SimFrame { get { return simFrame; } }
		public int SIMFRAME { get { return simFrame; } }

		/// <summary>How long the room waits before the battle starts (seconds).</summary>
		public double WaitTime { get { return waitTime; } }
		/// <summary>How long the battle runs once started (seconds); 0 is no limit.</summary>
		public double PlayTime { get { return playTime; } }
		public double LeftPlayTime
		{
			get
			{
				if (playTime <= 0) return 0;
				double start = battleStartTime >= 0 ? battleStartTime : waitTime;
				double left = start + playTime - elapsedTime;
				return left > 0 ? left : 0;
			}
		}

		public NavGridService NavService { get { return navService; } }
		public RoadPointMain RPMain { get { return rpMain; } }
		public CellManager CellManager { get { return cellManager_; } }
		public CellManager cellManager { get { return cellManager_; } }
		public BattleBulletManager bulletMgr { get; private set; }
		public BattleWeather battleWeather { get; private set; }
		public BattleAIBehaviour AIbehavior { get; private set; }
		public BattleCheat battleCheat { get; private set; }
		public List<HuntRecord> HuntRecordList { get; private set; }

		public int winTeam { get; private set; }
		public int WinScore { get; set; }
		public int LoseScore { get; set; }
		public int ResourceSaved { get { return resourceSaved; } }

		public bool IsEndGame { get { return isEndGame; } }
		public bool IsBattleEnd { get { return isBattleEnd; } }
		public bool IsHuntEndGame { get { return isHuntEndGame; } }
		public bool IsBattleRun { get { return isBattleRun; } }
		public bool IsFirstUnitDrop { get { return isFirstUnitDrop; } }

		public bool dbgMode { get; set; }
		public bool dbgStopAiBattleUnit { get; set; }
		public bool dbgStopAiMoveTo { get; set; }

		public void SetDelegationFromSim(WellRandom.Random random)
		{
			simRandom = random;
		}

		public void InitCallback(Func<ISimUnitViewer> unitViewerCtor)
		{
			this.unitViewerCtor = unitViewerCtor;
		}

		public BaseTable.NrUnitInfoType GetUnitInfoType()
		{
			return NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(type);
		}

		public void CountSimMessage()
		{
			++simMessageCount;
		}

		public int GetSimMessageCount()
		{
			return simMessageCount;
		}

		public void SetResourceSaved(int percent)
		{
			resourceSaved = percent;
		}

		public void SetUnitDrop(bool drop)
		{
			isUnitDrop = drop;
		}

		public bool GetUnitDrop()
		{
			return isUnitDrop;
		}

		//------------------------------------------------------------
		// Setup
		//------------------------------------------------------------
		public void AddPlayer(long uid, string name, int palacelevel, BattlePlayer.eType playertype, BattleTeam.eTeamType teamtype, int teamid,
			int nation, string ainame, int general_kind, List<PVP_REINFORCEMENT_INFO> reinforcementInfo, long startgold, float siege_general_cooltime,
			List<int> generalTableList, List<RUNE_INFO> runeList)
		{
			if (playerDic.ContainsKey(uid))
			{
				MPLOG.LogWarning("AddPlayer: uid {0} is already in the room", uid);
				return;
			}

			BattleTeam team = GetTeam(teamid);
			if (team == null)
			{
				team = new BattleTeam(teamid, teamtype);
				teamDic.Add(teamid, team);
				teamList.Add(team);
			}

			var player = new BattlePlayer(uid, name, palacelevel, playertype, nation, startgold, this, ainame, reinforcementInfo,
				general_kind, generalTableList, runeList);
			player.teamID = teamid;
			player.battleTeam = team;
			if (siege_general_cooltime > 0)
			{
				player.general_deploy_cooltime = siege_general_cooltime;
			}
			team.AddPlayer(player);

			playerDic.Add(uid, player);
			playerList.Add(player);
			unitList.AddPlayer(uid, teamid);

			if (callBackAddPlayer != null)
			{
				callBackAddPlayer(player, teamid);
			}
		}

		/// <summary>Runs once all players are in: the map positions and the fog tables are set up.</summary>
		public void InitAfterSetting()
		{
			if (battleWeather == null)
			{
				battleWeather = new BattleWeather(this, PvPMapIndex);
			}
			InitSight();
		}

		/// <summary>
		/// The server's map: the grid map (and its road points) that GridMapCache holds for this
		/// map, loaded from the data folder when the cache does not have it yet.
		/// </summary>
		public int LoadMap4Server(short mapUnique)
		{
			if (GridMapCache.GetGridMap(mapUnique) == null && !string.IsNullOrEmpty(mapUniqueName))
			{
				GridMapCache.AddGridMap(mapUnique, mapUniqueName, Application.dataPath);
				GridMapCache.GenHashKeyGridCells(mapUnique);
			}
			if (GridMapCache.GetGridRoadPoint(mapUnique) == null)
			{
				GridMapCache.AddRoadPoint(mapUnique, Application.dataPath);
			}

			var service = new NavGridService();
			service.AddContext4Server(mapUnique);

			RoadPointMain roadPoint = null;
			if (GridMapCache.GetGridRoadPoint(mapUnique) != null)
			{
				roadPoint = new RoadPointMain();
				roadPoint.InitRoadPointServer(mapUnique);
			}
			return LoadMap(service, roadPoint);
		}

		/// <summary>
		/// Takes the grid map and road points of the battle; returns the map's hash key, which
		/// the peers compare.
		/// </summary>
		public int LoadMap(NavGridService service, RoadPointMain roadPoint)
		{
			navService = service;
			rpMain = roadPoint;
			if (rpMain != null)
			{
				rpMain.SetNavService(service);
			}

			if (!navService.isMapExist)
			{
				MPLOG.LogError("LoadMap: the map {0} has no grid", MapUnique);
				return 0;
			}

			cellManager_ = new CellManager(this);
			cellManager_.LoadCellAtb(navService);

			int size = cellManager_.mapSize;
			buildingMap = new BattleUnit[size, size];
			unitList.SetUnitDivide(navService);
			InitSight();

			return navService.GenHashKeyGridCells();
		}

		/// <summary>
		/// Keeps the building until the map is loaded; CreateDefenseBuildingObject puts it there.
		/// One put up while the battle runs (an RTS player's build) goes on the map at once, and
		/// its owner pays its PvP cost.
		/// </summary>
		public void AddBuilding(long uid, ISimUnitViewer viewer, SimAddBuilding binfo, bool isPvPStartBuilding)
		{
			var pb = new PendingBuilding();
			pb.uid = uid;
			pb.viewer = viewer;
			pb.info = binfo;
			pb.isPvPStartBuilding = isPvPStartBuilding;
			if (!isBattleRun)
			{
				pendingBuildings.Add(pb);
				return;
			}
			BattleUnit unit = CreateBuilding(pb);
			BaseTable.NrPvpBuilding build = NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance.Get(binfo.i32BuildKind, type);
			if (unit != null && build != null)
				unit.CurPlayer.SubtractAmount(build.cost);
		}

		private BattleUnit CreateBuilding(PendingBuilding pb)
		{
			BattlePlayer player = GetPlayer(pb.uid);
			if (player == null)
			{
				MPLOG.LogError("AddBuilding: no player {0}", pb.uid);
				return null;
			}

			SimAddBuilding binfo = pb.info;
			short id = NewUnitID();
			var unit = new BattleUnit(this, id, binfo.i64Idx, player.teamID, pb.uid, binfo.i32BuildKind, binfo.i32SubKind,
				binfo.i16Cell_X, binfo.i16Cell_Y, binfo.i32Level, binfo.i32HpLevel, binfo.i8BuildStatus, 0,
				binfo.i32CompleteFrame, false, null);
			if (unit.Info == null)
			{
				return null;
			}

			RegisterUnit(unit, pb.viewer);

			if (unit.UnitType == GameDef.eUnitType.Building && player.PLAYERTYPE != BattlePlayer.eType.NATURAL &&
				!GameDef.IsResourceObject(unit.Kind) && GetTeam(player.teamID).Type == BattleTeam.eTeamType.Defense)
			{
				breakPoint.AddTotalPoint(GetBreakPointValue(unit.Kind));
			}

			if (pb.isPvPStartBuilding && unit.Kind == GameDef.KIND_PALACE)
			{
				player.playerPalace = unit;
				player.startLocation = new Vector2d(unit.CenterPos.x, unit.CenterPos.z);
				var mp = new MultiPos();
				mp.pos = unit.CenterPos;
				mp.uid = pb.uid;
				multiPosList.Add(mp);
			}
			return unit;
		}

		/// <summary>Every building counts one point toward the destroyed share.</summary>
		private int GetBreakPointValue(int kind)
		{
			return 1;
		}

		/// <summary>
		/// Scatters createcnt units of a kind over free cells of the map, for the natural player.
		/// </summary>
		public void AddRandomUnit(Func<ISimUnitViewer> viewerCtor, int size, int kind, int level, int createcnt)
		{
			if (cellManager_ == null)
			{
				return;
			}
			for (int n = 0; n < createcnt; ++n)
			{
				int x, y;
				if (!FindFreeCell(size, out x, out y))
				{
					break;
				}
				short id = NewUnitID();
				var unit = new BattleUnit(this, id, 0, GetPlayer(GameDef.BATTLE_NATURAL_PLAYER).teamID, GameDef.BATTLE_NATURAL_PLAYER,
					kind, 0, x, y, level, 0, 0, 0, 0, false, null);
				if (unit.Info == null)
				{
					return;
				}
				RegisterUnit(unit, viewerCtor.Invoke());
			}
		}

		/// <summary>
		/// Puts rice (a resource object) around each start position of the map.
		/// </summary>
		public void AddRice(Func<ISimUnitViewer> viewerCtor, int size, int kind, int level)
		{
			if (cellManager_ == null || GetPlayer(GameDef.BATTLE_NATURAL_PLAYER) == null)
			{
				return;
			}
			for (int i = 0; i < multiPosList.Count; ++i)
			{
				MultiPos mp = multiPosList[i];
				for (int n = 0; n < 4; ++n)
				{
					int x = (int)mp.pos.x + ((n & 1) == 0 ? -6 : 5);
					int y = (int)mp.pos.z + ((n & 2) == 0 ? -6 : 5);
					if (!IsFreeArea(x, y, size))
					{
						continue;
					}
					short id = NewUnitID();
					var unit = new BattleUnit(this, id, 0, GetPlayer(GameDef.BATTLE_NATURAL_PLAYER).teamID, GameDef.BATTLE_NATURAL_PLAYER,
						kind, 0, x, y, level, 0, 0, 0, 0, false, null);
					if (unit.Info == null)
					{
						return;
					}
					RegisterUnit(unit, viewerCtor.Invoke());
					if (mp.rice == null)
					{
						mp.rice = unit;
					}
					mp.riceList.Add(unit);
					mp.riceCnt++;
				}
			}
		}

		private bool FindFreeCell(int size, out int x, out int y)
		{
			int mapSize = cellManager_.mapSize;
			for (int tries = 0; tries < 100; ++tries)
			{
				x = simRandom.Range(0, mapSize - size - 1);
				y = simRandom.Range(0, mapSize - size - 1);
				if (IsFreeArea(x, y, size))
				{
					return true;
				}
			}
			x = y = -1;
			return false;
		}

		/// <summary>The area and the ring of cells around it, which an obstacle marks, are on the map and free.</summary>
		private bool IsFreeArea(int x, int y, int size)
		{
			for (int dx = -1; dx <= size; ++dx)
			{
				for (int dy = -1; dy <= size; ++dy)
				{
					MapCell cell = cellManager_.GetCell(x + dx, y + dy);
					if (cell == null || cell.gridCell == null || cellManager_.IsBlockCell(x + dx, y + dy))
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Puts the buildings of the setup on the loaded map, then gives the defence its camp
		/// and beacon unit deployers (the camps hold the defence's reserve units).
		/// </summary>
		public void CreateDefenseBuildingObject()
		{
			var campInfo = new List<CampUnitDeplyer_CampInfoSim>();
			for (int i = 0; i < pendingBuildings.Count; ++i)
			{
				BattleUnit unit = CreateBuilding(pendingBuildings[i]);
				if (unit != null && GameDef.IsCamp(unit.Kind))
				{
					campInfo.Add(new CampUnitDeplyer_CampInfoSim(unit.ID, pendingBuildings[i].info.i64Idx, GetCampCapacity(unit)));
				}
			}
			pendingBuildings.Clear();

			BattlePlayer defense = GetDefensePlayer();
			if (defense != null)
			{
				defense.CreateDefenseUnitDeployer(campInfo, simRandom);
			}
		}

		/// <summary>The map is there: buildings still waiting are put on it, and an RTS battle (or one without a wait) starts.</summary>
		public void OnStageLoadCompleted()
		{
			if (pendingBuildings.Count > 0)
			{
				CreateDefenseBuildingObject();
			}
			if (BattleType == eBattleType.RTS || waitTime <= 0)
			{
				StartBattle();
			}
		}

		public void StartBattle()
		{
			if (isBattleRun)
			{
				return;
			}
			isBattleRun = true;
			battleStartTime = elapsedTime;
			simBattleViewer.StartBattle();
		}

		public void ResetReadyWaitTime()
		{
			waitTime = elapsedTime;
			StartBattle();
		}

		public void SiegeGuildStartBattle()
		{
			StartBattle();
			simBattleViewer.SiegeGuildBattleTimeStartBattle();
		}

		//------------------------------------------------------------
		// Players and teams
		//------------------------------------------------------------
		public BattlePlayer GetPlayer(long uid)
		{
			BattlePlayer p;
			return playerDic.TryGetValue(uid, out p) ? p : null;
		}

		public Dictionary<long, BattlePlayer> GetPlayerDic()
		{
			return playerDic;
		}

		public List<BattlePlayer> GetPlayerList()
		{
			return playerList;
		}

		public List<long> GetPlayerIdList()
		{
			var list = new List<long>(playerList.Count);
			for (int i = 0; i < playerList.Count; ++i)
			{
				list.Add(playerList[i].uid);
			}
			return list;
		}

		public List<long> GetAllPlayerUIDList()
		{
			return GetPlayerIdList();
		}

		public int GetUserCnt()
		{
			int cnt = 0;
			for (int i = 0; i < playerList.Count; ++i)
			{
				if (playerList[i].PLAYERTYPE == BattlePlayer.eType.PC)
				{
					++cnt;
				}
			}
			return cnt;
		}

		public BattleTeam GetTeam(int teamID)
		{
			BattleTeam t;
			return teamDic.TryGetValue(teamID, out t) ? t : null;
		}

		public int GetTeamID(long uid)
		{
			BattlePlayer p = GetPlayer(uid);
			return p != null ? p.teamID : -1;
		}

		/// <summary>The defending player: the first player of the defence team.</summary>
		public BattlePlayer GetDefensePlayer()
		{
			for (int i = 0; i < teamList.Count; ++i)
			{
				if (teamList[i].Type == BattleTeam.eTeamType.Defense && teamList[i].playerList.Count > 0)
				{
					return teamList[i].playerList[0];
				}
			}
			return null;
		}

		/// <summary>The attacking player: the first player of the attack team.</summary>
		public BattlePlayer GetOffensePlayer()
		{
			for (int i = 0; i < teamList.Count; ++i)
			{
				if (teamList[i].Type == BattleTeam.eTeamType.Attack && teamList[i].playerList.Count > 0)
				{
					return teamList[i].playerList[0];
				}
			}
			return null;
		}

		/// <summary>The first player of another team who is neither natural nor out of the game.</summary>
		public BattlePlayer GetOtherUser(long uid)
		{
			BattlePlayer me = GetPlayer(uid);
			for (int i = 0; i < playerList.Count; ++i)
			{
				BattlePlayer p = playerList[i];
				if (p.uid == uid || p.PLAYERTYPE == BattlePlayer.eType.NATURAL)
				{
					continue;
				}
				if (me != null && p.teamID == me.teamID)
				{
					continue;
				}
				return p;
			}
			return null;
		}

		public void SetRandPalacePos(ref int pos0, ref int pos1, ref int pos2, ref int pos3, int posCnt)
		{
			int[] pos = { pos0, pos1, pos2, pos3 };
			int n = posCnt < pos.Length ? posCnt : pos.Length;
			for (int i = n - 1; i > 0; --i)
			{
				int j = simRandom.Range(0, i);
				int tmp = pos[i]; pos[i] = pos[j]; pos[j] = tmp;
			}
			pos0 = pos[0]; pos1 = pos[1]; pos2 = pos[2]; pos3 = pos[3];
		}

		public List<MultiPos> GetMultiPos()
		{
			return multiPosList;
		}

		/// <summary>The rice still left at the start position of the player.</summary>
		public int GetMultiPosRiceForPlayer(BattlePlayer player)
		{
			for (int i = 0; i < multiPosList.Count; ++i)
			{
				if (multiPosList[i].uid == player.uid)
				{
					return multiPosList[i].riceCnt;
				}
			}
			return 0;
		}

		/// <summary>A rice object is gone: its start position has one less.</summary>
		public void SubtractMultiPosResource(BattleUnit rice)
		{
			for (int i = 0; i < multiPosList.Count; ++i)
			{
				if (multiPosList[i].riceList.Remove(rice))
				{
					multiPosList[i].riceCnt--;
					return;
				}
			}
		}
	}
}
