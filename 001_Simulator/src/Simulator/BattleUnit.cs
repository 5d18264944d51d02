/*
 * Holds the per-unit state of a simulated battle unit and builds it from the game tables through
 * two constructors. Each constructor finds the owning player in the room by uid and adjusts the
 * requested level: in RTS battles it is raised to the player's reinforcement level, then capped at
 * the table maximum and floored at 1. It then looks up the unit, building and animation rows and
 * derives the unit's footprint and bound. If the unit row is missing, construction stops early and
 * the remaining fields keep their defaults. The accessors expose identity, team, owner and level,
 * and the State setter blocks some changes after death and logs each change while the room's frame
 * hash logger is active.
 */
namespace Simulator
{
    using NavMeshPlus.Plugin;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public partial class BattleUnit
    {
        /// <summary>
        /// Sets the starting capacity of the rpPath stack, so it holds 10 points before it has to
        /// grow.
        /// </summary>
        private const int CALLBACKPATHFIND_LEASTTOKEN = 10;
        private const int ATTACK_ROUND_ANGLE = 360;
        private const bool DEBUG_SWITCH = true;
        private const int showSize = 1;

        #region private vars
        /// <summary>
        /// Both constructors set this from battleRoom.GetPlayer(uid). The CurPlayer setter can
        /// replace it later without touching uid, originUid or teamID.
        /// </summary>
        private BattlePlayer curPlayer;
        private short id;
        private long idx;
        /// <summary>
        /// Stays at -1 until construction. The short constructor copies the team from the resolved
        /// player, and the long one takes it from its teamid argument.
        /// </summary>
        private int teamID = -1;
        private long uid;
        /// <summary>
        /// Both constructors give it the same value as uid. The UID setter changes only uid, so
        /// this field keeps the owner id the unit was created with.
        /// </summary>
        public long originUid = -1;
        private int m_i32RemoveCompleteFrame;
        #endregion

        public bool dbgExtraVal;
        public bool isBeaconUnit;

        public NavSimAgent agent;


        public BattleBulletManager bulletMgr;
        public UnityEngine.Vector3d createPos;
        public UnityEngine.Vector3d movePoint;
        public bool createFinish;
        public bool stopUpdate;
        public BattleUnit isGetOnVehicle;
        public BattleUnit isReservedVehicle;
        public BattleUnit Born_Building;
        public int Born_TechKind;

        private int kind;
        private int subkind;

        /// <summary>
        /// Holds the unit's level. Both constructors write the clamped level here, and the Level
        /// property reads it back. The constructors pass it to AC.Instance.AddACO before any other
        /// step.
        /// </summary>
        private BattleUnit.ACStat acstat = new BattleUnit.ACStat();

        public bool isTrap;
        private byte buildstatus;
        /// <summary>
        /// Half the larger side of the building footprint, or half the unit table Size when the
        /// unit has no building row.
        /// </summary>
        private double bound;
        private const double restoreHpInterval = 1d;
        private BattleUnit.eState state = BattleUnit.eState.Idle;
        private double defensePowerPer;
        private double sight;
        private double battleSight;
        private BaseTable.NrUnitInfo.eAttackType attackType;
        private string[] attackEffect;
        /// <summary>
        /// Starts as Building and is overwritten from unitInfo.Type only after the unit row is
        /// found. If the lookup fails, it stays Building.
        /// </summary>
        private GameDef.eUnitType unitType = GameDef.eUnitType.Building;
        public BaseTable.NrUnitInfo.eMoveType moveType;
        public BaseTable.NrUnitInfo.eAttackMoveType attackMoveType;
        private BattleUnit target;
        private BaseTable.NrCharAniInfo aniInfo;
        private BaseTable.NrUnitInfo unitInfo;
        private BaseTable.NrBuildingInfo buildingInfo;
        private BaseTable.NrPvpBuffObject buffObject;
        private double buffObjectRemoveTime = -1;
        private long lootResource;
        /// <summary>
        /// Filled with a copy of the owner's rune entries for this kind. This list object belongs
        /// to the unit, so adding to or removing from it does not change the player's list.
        /// </summary>
        private List<RUNE_INFO> runes = new List<RUNE_INFO>();
        /// <summary>
        /// Read from the "Attack" animation time of the animation row. It stays 0 when the kind has
        /// no animation row.
        /// </summary>
        private double attackAniTime;
        private double attackKeyTime = -1;
        private double attackEndTime = -1;
        private double nextmovesound;

        public int regist_status;
        public bool invincible;
        public Dictionary<int,double> magicsMultiHitCheck = new Dictionary<int, double>();
        public List<BattleMagicObj> magics = new List<BattleMagicObj>();
        public BattleUnitBuffManager buffs;
        public bool isAttackTypeNormal;

        private int HealAmount;
        private double HealingStateTime = 0.0;

        public bool isSummonUnit = false;
        public Queue<BattleUnit> SummonUnitQue = new Queue<BattleUnit>();
        public List<BattleUnit> linkUnitList = new List<BattleUnit>();
        public int linkUnitCount;
        public BattleUnit hostLink;
        public bool bedeceived = false;
        expedition.WarpPortal rideLift;
        private double resourceDropTime;
        private Dictionary<long, int> aggro = new Dictionary<long, int>();
        private int attacklimit = -1;
        private double buildup_time;
        private double buildrepair_time;
        private bool extensionCreate;
        private double angle;
        public double completeTime = -1;
        public double makeTime = -1;
        public double removeTime = -1;
        public BattleUnit start_parentbuilding;

        #region Refer private vars
        private SimBattleRoom battleRoom;
        public ISimUnitViewer simViewer;
        private double elapsedTime;
        private double deltaTime;
        private double logicDeltaTime;
        private int simFrame;
        /// <summary>
        /// 경보가 울렸는가
        /// </summary>
        private bool alert_worked = false;
        /// <summary>
        /// 경보가 작동중인가
        /// </summary>
        private bool alert = false;
        /// <summary>
        /// 얼럿 타임 업데이트
        /// </summary>
        private double alert_time = 0f;
        /// <summary>
        /// 갱신 속도 다름
        /// </summary>
        private double totalwaittime = 0f;
        private bool IsWaitTimeStop = false;

        //second
        public double TotalWaitTime { get { return totalwaittime; } }
        #endregion
        #region 갱신 위한 값들
        /// <summary>
        /// The map target position and the init angle, speed and distance values below start at
        /// zero, zero, 1 and zero. The public properties read and write them directly with no
        /// checks.
        /// </summary>
        private UnityEngine.Vector3d mapTargetPos = UnityEngine.Vector3d.zero;
        private double initAngle;
        public UnityEngine.Vector3d MapTargetPos { get { return mapTargetPos; } set { mapTargetPos = value; } }
        public double InitAngle { get { return initAngle; } set { initAngle = value; } }
        private bool isShowFingerDropEffect;
        public bool IsShowFingerDropEffect { get { return isShowFingerDropEffect; } set { isShowFingerDropEffect = value; } }
        private double initSpeed = 1;
        public double InitSpeed { get { return initSpeed; } set { initSpeed = value; } }
        private double initDistanceX;
        private double initDistanceY;
        private bool initStop = false;

        public List<BattleUnit> divideUnitList;
        private MapCell Prev_Cell;
        private bool bUsePortal;
        public short campID = -1;
        public short towerID = -1;
        public bool usemapUnit = false;
        public int effectKey;
        public int extraValue;
        public double extraValue2;

        public Dictionary<int, int> manufactureUnitLevel = new Dictionary<int, int>();
        public Dictionary<int, bool> upgradeComplete = new Dictionary<int, bool>();
        public Dictionary<int, double> upgradingTime = new Dictionary<int, double>();

        bool _cloaking;
        public double _deCloakingTime = -1;

        private double beImmortalTime = -1;
        private double nonTargetTime = -1;
        private double immuneBadStatusTime = -1;
        private double beReflect = -1;
        private double beKnockbackTime = -1;
        private double beStunTime = -1;
        private double beFreezingTime = -1;
        private double burningTime = -1;
        private double beTrapTime = -1;
        public bool weatherNonAction;
        public bool UseMagicNonAttack;
        private double nonAttackTime = -1;
        private bool forceNonAttack;
        private double nonMoveTime = -1;
        private bool forceNonMove;
        private double nonSkillTime = -1;
        private bool forceNonSkill;

        private double castTime = -1;
        public double forceSkillFinish = -1;
        public bool callBackStopSkillCancel;
        public bool MagicUnCancel;
        private double magicUnCancelTime = -1;
        private bool ignoreUserCommand;

        private double junkYardDogPosX;
        private double junkYardDogPosX2;
        private double junkYardDogPosZ;
        private double junkYardDogPosZ2;
        private double lastJunkYardDog;
        private double junkYardDogMin = -1;
        private double junkYardDogMax = -1;

        public SimBattleRoom.MultiPos mulTiChecker;
        public BattleUnit hostTarget;
        public UnityEngine.Vector3d targetPos = UnityEngine.Vector3d.zero,lastTargetPos = UnityEngine.Vector3d.zero;
        public double lastSetTargetTime;
        public BattleUnit SubTarget;
        public BattleUnit ObstacleTarget;

        public bool searchTarget;
        public Dictionary<int,double> marking = new Dictionary<int,double>();

        /// <summary>
        /// Footprint sides copied from the building row, swapped for kind 17 with subkind 1 or 3.
        /// Units without a building row use the unit Size for both sides.
        /// </summary>
        public double sizeX, sizeY;

        private bool isQuestDescriptionUnit;
        private bool issuperunit;
        public string[] createParam;
        private int attackEffect_Key = -1;
        private bool attackEffect_Repeat;
        private double attackEffect_Time = 3;
        private double attackEffect_TargetLvTime = -1;
        private double attackEffect_channelingTime = -1;
        private double attackEffect_channelingStart = 0.5;
        private double attackEffect_channelingTime_Last;
        private double attackEffect_channelingTime_LastTime;
        private bool attackEffect_Freeze;
        private bool attackEffect_Burn;
        private bool attackEffect_Stun;
        private double attackEffect_DotDmg = -1;
        private double attackEffect_KnockBackDist = -1;
        private double attackEffect_KnockBackTime = 0.5;

        private bool iscreategeneral;
        private double generalcooltime;
        private double generalcooltime_Start;

        private UnityEngine.Vector3d beforePos = UnityEngine.Vector3d.zero;
        private double lastUpdateRideTime;
        private double generalIdleTime;
        private double floatingBuildHP;
        private bool isNonDieMotion;
        private UnityEngine.Vector3d portal_pos;
        private int soundIdx;
        private bool firstMoveFlag;
        private UnityEngine.Vector3d requestPos = UnityEngine.Vector3d.zero;
        private bool requestRoadPoint;
        /// <summary>
        /// Created with capacity CALLBACKPATHFIND_LEASTTOKEN. Being a stack, the point pushed last
        /// is popped first.
        /// </summary>
        private Stack<UnityEngine.Vector3d> rpPath = new Stack<UnityEngine.Vector3d>(CALLBACKPATHFIND_LEASTTOKEN);
        public BattleSpecialAttack specialAttack;
        public double lastAttackTime;
        public BattleUnit.ATTACKACTION AttackAction;
        private BattleUnit attackProcessTarget;
        public List<BuffOption> buffShield = new List<BuffOption>();
        public double lastOnDamagedTime;
        public double lastMoveTime;
        public bool callBackStopChance = true;
        public double lastStopTime;
        public BattleUnit pullTarget;
        private double pullPower;
        private Dictionary<int, double> dicAttackWeight = new Dictionary<int, double>();
        public List<BattleUnit> generalSoldiers;
        public List<BattleUnit> generalFollowUnit;
        public BattleUnit[,] generalSoldiersPos;
        public int generalUnitSpace;
        public int generalMaxUnitSpace;
        private List<BattleUnit> FindGeneralList = new List<BattleUnit>();
        private Dictionary<int, int> local_allunit_kind = new Dictionary<int, int>();
        private Dictionary<int, BaseTable.NrUnitInfo> local_unitinfo = new Dictionary<int, BaseTable.NrUnitInfo>();
        private Dictionary<int, double> local_temp_rate = new Dictionary<int, double>();
        private Dictionary<int, int> local_rate_unit_num = new Dictionary<int, int>();
        public bool nonFollowFlag;
        private double searchFollowTime;
        private List<int> local_followlist = new List<int>();
        private Dictionary<int, List<BattleUnit>> local_barrackUnit = new Dictionary<int, List<BattleUnit>>();
        private List<BattleUnit> local_AllUnit = new List<BattleUnit>();
        private Dictionary<int, int> local_my_unit_kind = new Dictionary<int, int>();
        private Dictionary<int, int> local_addUnitCount = new Dictionary<int, int>();
        private Dictionary<int, int> local_removeUnitCount = new Dictionary<int, int>();
        private List<BattleUnit> local_AddUnit = new List<BattleUnit>();
        private List<BattleUnit> local_RemoveUnit = new List<BattleUnit>();
        private Dictionary<int, int> local_decide_kind = new Dictionary<int, int>();
        private Dictionary<int, int> local_unit_change = new Dictionary<int, int>();
        private Dictionary<int, List<BattleUnit>> local_general_unit = new Dictionary<int, List<BattleUnit>>();
        private List<int> local_generalSoldiersPosTemp = new List<int>();
        public UnityEngine.Vector3d followPos;
        public double lastFollowTime;
        public bool CallFollow;
        public UnityEngine.Vector3d targetingPosition = UnityEngine.Vector3d.zero;
        public UnityEngine.Vector3d lastTargetingPosition = UnityEngine.Vector3d.zero;
        public BattleUnit targetAggroUnit;
        /// <summary>
        /// magicPos and useMagicTarget each have three slots, so any index valid for one is valid
        /// for the other. Slots start as zero vectors and null units.
        /// </summary>
        private UnityEngine.Vector2d[] magicPos = new UnityEngine.Vector2d[] { UnityEngine.Vector2d.zero, UnityEngine.Vector2d.zero, UnityEngine.Vector2d.zero };
        private BattleUnit[] useMagicTarget = new BattleUnit[3];
        public bool CallForever;
        public bool CallFlag;
        public bool CallForceMove;
        public BattleUnit CallWayPointObj;
        public UnityEngine.Vector3d CallWayPointPos;
        public double CallDist = 0.5;
        private double callTimeCheck;
        private double lastUpdateRtsOverLap;
        private int beforeSoldierOverLap;
        private UnityEngine.Vector3d beforeDirVec = UnityEngine.Vector3d.zero;
        private double lastAirUnitOverLapTimeCheck;
        private byte[] targetMachanicRound = new byte[12];
        private byte[] targetMeleeRound = new byte[18];
        private byte[] targetRangeRound = new byte[24];
        private BattleUnit beforeTarget;
        private int beforeMinIndex = -1;
        public int versusUnitAggro;
        private double climbDist = -1;
        private bool climbCheck;
        private NavMeshPlus.Plugin.GridCell climbCell;
        /// <summary>
        /// debugVec and debugCol each have five entries, so an index valid for one is valid for the
        /// other.
        /// </summary>
        private UnityEngine.Vector3d[] debugVec = new UnityEngine.Vector3d[5];
        private UnityEngine.Color[] debugCol = new UnityEngine.Color[5];
        private int debugSize;
        public BattleUnit.BulletRemoveCallBack OnBulletRemoveCallBack;
        public UnityEngine.Vector3d vehicleGetOffPos = UnityEngine.Vector3d.zero;
        /// <summary>
        /// A vehicle takes one rider by default. vehicleRideCnt starts at 0 and the reserve and
        /// ride lists start null.
        /// </summary>
        public int vehicleMaxRideCnt = 1;
        public int vehicleRideCnt;
        public List<BattleUnit> vehicleReserve;
        public List<BattleUnit> vehicleRide;
        public BattleUnit vehicleTarget;
        public List<UnityEngine.Vector3d> targetPath = new List<UnityEngine.Vector3d>();
        private double lastSearchTime;
        private double lastBuffObjectCheck;
        private bool checkAddFog;
        /// <summary>
        /// The fog cell, sight and team checks all start at -1 until a fog check stores real
        /// values.
        /// </summary>
        private int checkFogCoodX = -1;
        private int checkFogCoodY = -1;
        private int checkFogSight = -1;
        private int checkTeamID = -1;
        private double lastTimeStatTime;
        private int timeStatStack;
        private BaseTable.NrPvpTimeStat nrPvpTimeStat;
        private List<WaitUnitInfo> waitlist = new List<WaitUnitInfo>();
        /// <summary>
        /// Both constructors point this at Barrack_State_Idle as their last setup step. If the unit
        /// row is missing, the constructor returns first and this stays null.
        /// </summary>
        private BattleUnit.AIUPDATE Barrack_AiUpdate;
        private double barrack_ai_start;
        private int barrack_makingUnitKind = -1;
        private int barrack_makingUnitCount;
        private long barrack_makingUnitHostID = -1;
        private double barrack_makeUnitTime = -1;
        private BaseTable.NrPvPMakeUnitInfo PvPMakeUnitInfo;
        private List<UnitPlacementInfo> BarrackPlacementInfo = new List<UnitPlacementInfo>();
        private bool isInitialize;

        /// <summary>
        /// Returns at once, so messages sent here produce no output.
        /// </summary>
        public void Log(string msg)
        {
            // Don't Log...
            return;
        }
        #endregion

        #region event
        /// <summary>
        /// Like the one-argument overload, this returns at once and ignores the colour.
        /// </summary>
        public  void Log(string msg, UnityEngine.Color strColor )
        {
            // Don't Log...
            return;
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Builds a unit from a creation parameter array. The team comes from the owner's player
        /// record, and idx and buildstatus keep their defaults.
        /// </summary>
        public BattleUnit(SimBattleRoom room, short id, long uid, int kind, int subkind, double x, double y, int level, string[] param)
        {
            AC.Instance.AddACO(acstat);
            // buffs has no initializer, so this check always passes here and the manager is
            // created with this unit as its owner.
            if (buffs == null)
            {
                buffs = new BattleUnitBuffManager(this);
            }
            createParam = param;
            battleRoom = room;
            // The player is looked up by uid and used straight away for teamID, so the room must
            // already hold a player for that uid.
            curPlayer = battleRoom.GetPlayer(uid);
            teamID = curPlayer.teamID;
            createPos = new UnityEngine.Vector3d(x, 0, y);
            // In RTS battles a reinforcement level above the requested level raises it. For
            // example, a request for 3 with reinforcement 5 becomes 5 before the cap below.
            if(battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
            {
                PVP_REINFORCEMENT_INFO info = curPlayer.GetReinForceInfo(kind);
                if(info != null && info.Level > 0)
                {
                    if(level < info.Level)
                    {
                        level = info.Level;
                    }
                }
            }
            // The cap is applied after the reinforcement raise, so the table maximum wins. With
            // reinforcement 5 and a maximum of 4, the level ends at 4.
            var TargetMaxLevel = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetTargetMaxLevel(kind, battleRoom.Type);
            if(level > TargetMaxLevel)
            {
                level = TargetMaxLevel;
            }
            // The floor comes last, so a level of 0 or below becomes 1 even if the table maximum
            // is below 1.
            if (level < 1)
            {
                level = 1;
            }
            // The unit row is fetched for the final clamped level and the room's Type.
            unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, level, battleRoom.Type);
            if (unitInfo == null)
            {
                // Returning here leaves kind, id, uid, isTrap, sizes, bound, acstat.Level and
                // Barrack_AiUpdate at their default values.
                MPLOG.LogServerError(string.Format("[BattleUnit] unitInfo is null. kind:{0} leve:{1} Type:{2}", kind, level, battleRoom.Type));
                return;
            }
            unitType = (GameDef.eUnitType)unitInfo.Type;
            // Copies the owner's rune entries only when the owner has runes for this kind.
            if(curPlayer.UnitRuneList.ContainsKey(kind))
            {
                runes.AddRange(curPlayer.UnitRuneList[kind]);
            }
            acstat.Level = level;
            this.id = id;
            this.kind = kind;
            this.subkind = subkind;
            this.uid = uid;
            this.originUid = uid;
            // Any positive istrap value marks the unit as a trap.
            this.isTrap = unitInfo.istrap > 0;
            // The building row uses the same clamped level as the unit row. Many kinds have no
            // building row, so null is an expected result.
            buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level, battleRoom.Type);
            if (buildingInfo != null)
            {
                // Takes half the larger side. For example, a 4 by 2 building gets a bound of 2 in
                // either orientation.
                bound = (buildingInfo.SizeX > buildingInfo.SizeY ? buildingInfo.SizeX : buildingInfo.SizeY) / 2d;
                // For kind 17, subkinds 1 and 3 swap the footprint sides, so SizeX 4 and SizeY 2
                // give sizeX 2 and sizeY 4. Other subkinds and kinds keep the table order.
                if(this.kind == 17)
                {
                    if(this.subkind == 1 || this.subkind == 3)
                    {
                        sizeX = buildingInfo.SizeY;
                        sizeY = buildingInfo.SizeX;
                    }
                    else
                    {
                        sizeX = buildingInfo.SizeX;
                        sizeY = buildingInfo.SizeY;
                    }
                }
                else
                {
                    sizeX = buildingInfo.SizeX;
                    sizeY = buildingInfo.SizeY;
                }
            }
            else
            {
                // Units without a building row get half of Size for bound and the full Size for
                // sizeX and sizeY, as in the other constructor.
                bound = unitInfo.Size/2d;
                // A unit of Size 2 gets a bound of 1 and a 2 by 2 footprint.
                sizeX = sizeY = unitInfo.Size;
            }
            aniInfo = NrTSingleton<BaseTable.TableCharAniInfo>.Instance.Get(kind);
            if (aniInfo != null)
            {
                attackAniTime = aniInfo.AniTime("Attack");
            }
            Barrack_AiUpdate = new AIUPDATE(Barrack_State_Idle);
        }
        /// <summary>
        /// Builds a unit with an explicit team, idx, build status, camp id, completion frame and
        /// quest flag. hpLevel, when positive, replaces level for the table lookups.
        /// </summary>
        public BattleUnit(SimBattleRoom room, short id, long idx, int teamid, long uid, int kind, int subkind, double x, double y, int level, int hpLevel, byte buildstatus, short campbuid, int completeFrame, bool isQuestDescriptionUnit, BattleUnit start_parentbuilding)
        {
            AC.Instance.AddACO(acstat);
            battleRoom = room;
            curPlayer = battleRoom.GetPlayer(uid);
            if (buffs == null)
            {
                buffs = new BattleUnitBuffManager(this);
            }
            // Both row types are resolved from the room type once and reused for the level cap and
            // the lookups below.
            BaseTable.NrUnitInfoType infoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(battleRoom.Type);
            BaseTable.NrBuildingInfoType buildingInfoType = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(battleRoom.Type);
            if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
            {
                PVP_REINFORCEMENT_INFO info = curPlayer.GetReinForceInfo(kind);
                if (info != null && info.Level > 0)
                {
                    if(level < info.Level)
                    {
                        level = info.Level;
                    }
                }
            }
            var TargetMaxLevel = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetTargetMaxLevel(kind, infoType);
            if (level > TargetMaxLevel)
            {
                level = TargetMaxLevel;
            }
            if(level < 1)
            {
                level = 1;
            }
            // In room 0 the unit row always uses the clamped level. In other rooms a positive
            // hpLevel picks the row instead, for example hpLevel 7 with level 3 reads the level 7
            // row.
            if (room.RoomID == 0)
            {
                unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, level, infoType);
            }
            else
            {
                // hpLevel bypasses the reinforcement, cap and floor steps above, so an hpLevel
                // above the table maximum is passed to Get as it is.
                unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, hpLevel <= 0 ? level : hpLevel, infoType);
            }
            if (unitInfo == null)
            {
                // Returning here leaves the rest unset, including teamID, which stays -1, and
                // Barrack_AiUpdate.
                MPLOG.LogWarning(string.Format("UnitInfo is null kind {0}, level {1}", kind, level));
                return;
            }
            if (curPlayer.UnitRuneList.ContainsKey(kind))
            {
                runes.AddRange(curPlayer.UnitRuneList[kind]);
            }
            
            // Unlike the unit row, the building row uses a positive hpLevel whatever the room id
            // is.
            buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, hpLevel <= 0 ? level : hpLevel, buildingInfoType);
            if (buildingInfo != null)
            {
                bound = (buildingInfo.SizeX > buildingInfo.SizeY ? buildingInfo.SizeX : buildingInfo.SizeY) / 2d;
                if (kind == 17)
                {
                    if (subkind == 1 || subkind == 3)
                    {
                        sizeX = buildingInfo.SizeY;
                        sizeY = buildingInfo.SizeX;
                    }
                    else
                    {
                        sizeX = buildingInfo.SizeX;
                        sizeY = buildingInfo.SizeY;
                    }
                }
                else
                {
                    sizeX = buildingInfo.SizeX;
                    sizeY = buildingInfo.SizeY;
                }
            }
            else
            {
                bound = unitInfo.Size/2d;
                sizeX = sizeY = unitInfo.Size;
            }
            aniInfo = NrTSingleton<BaseTable.TableCharAniInfo>.Instance.Get(kind);
            if (aniInfo != null)
            {
                attackAniTime = aniInfo.AniTime("Attack");
            }
            this.id = id;
            this.idx = idx;
            this.kind = kind;
            this.subkind = subkind;
            // The stored level is the clamped level even when hpLevel chose the table rows, so
            // Level can differ from the level of the stats in use.
            acstat.Level = level;
            this.buildstatus = buildstatus;
            teamID = teamid;
            this.uid = uid;
            this.originUid = uid;
            this.isTrap = unitInfo.istrap > 0;
            // Converts an absolute completion frame into seconds from now. For example, frame 300
            // at current frame 120 with a rate of 30 frames per second gives 6. The int difference
            // is cast before dividing, so fractions are kept. When completeFrame is 0 or below,
            // completeTime stays -1, and a frame already passed gives a negative value.
            if (completeFrame > 0)
            {
                completeTime = (double)(completeFrame - BattleRoom.SimFrame) / GameDef.SIMULATOR_FPS;
            }
            createPos = new UnityEngine.Vector3d(x, 0, y);
            unitType = (GameDef.eUnitType)unitInfo.Type;
            campID = campbuid;
            Barrack_AiUpdate = new AIUPDATE(Barrack_State_Idle);
            IsQuestDescriptionUnit = isQuestDescriptionUnit;
            // A quest description unit adds its Info.Space to the owner's Total_UnitSpace once,
            // during construction.
            if (isQuestDescriptionUnit)
            {
                this.curPlayer.Total_UnitSpace += this.Info.Space;
            }
            this.start_parentbuilding = start_parentbuilding;
            issuperunit = false;
        }
        #endregion
        #region UNIT / STATE
        /// <summary>
        /// Replaces only the player reference. teamID and uid keep their own values.
        /// </summary>
        public BattlePlayer CurPlayer
        {
            get { return curPlayer; }
            set { curPlayer = value; }
        }
        #endregion
        #region Units/State
        /// <summary>
        /// level
        /// </summary>
        public int Level
        {
            get
            {
                return acstat.Level;
            }
        }

        public short ID
        {
            get
            {
                return id;
            }
        }

        public long IDX
        {
            get
            {
                return idx;
            }
        }

        public int TeamID
        {
            get
            {
                return teamID;
            }
            set
            {
                teamID = value;
            }
        }

        /// <summary>
        /// The setter moves the unit to another owner id while originUid keeps the creation id.
        /// </summary>
        public long UID
        {
            get
            {
                return uid;
            }
            set
            {
                uid = value;
            }
        }
        #endregion

        #region Units/State
        public eState State
        {
            get
            {
                return state;
            }
            set
            {
                // Once Dead is true, any assignment whose enum value is at most eState.Dead is
                // ignored and not logged. Higher states are still accepted.
                if (Dead && value <= eState.Dead) return;
                // While the frame hash logger is active, each accepted change is logged with the
                // player nickname, id, unit name and both states, stamped with the room's frame
                // and elapsed time.
                if(battleRoom.simulator.FrameHashLogger.active)
                {
                    string log = string.Format("[ChangeState: {0}{1}.{2} before:{3} after:{4}]",curPlayer.NickName,ID,Info.Name,state,value);
                    battleRoom.simulator.FrameHashLogger.Log(battleRoom.SIMFRAME, battleRoom.ELAPSEDTIME, log);
                }
                state = value;
            }
        }
        #endregion

        #region Refer addMember1
        /// <summary>
        /// Internal, so only code in the same assembly can reach the owning room through the unit.
        /// </summary>
        internal SimBattleRoom BattleRoom
        {
            get
            {
                return battleRoom;
            }
        }
        #endregion

        #region For SYNC
        public int CreateAttackPower;
        #endregion


        #region For Refer Add Member
        /// <summary>
        /// These combat stats all start at zero or at the written defaults. The constructors shown
        /// here do not set them.
        /// </summary>
        private double attackRange = 0;
        private double attackRange_Min = 0;
        private double attackspeed = 0;
        private double movespeed = 0;

        private double reduceCastTime = 0;
        private double reduceCoolTime = 0;

        /// <summary>
        /// The critical chances are ints while the critical damage values are multipliers, so the
        /// two kinds of value use different units.
        /// </summary>
        private int criticalChance = 0;
        private double criticalDamage = 1.1; // 1.1 : 110%

        private int criticalChanceMagic = 0;
        private double criticalDamageMagic = 1.1; // 1.1 : 110%

        private int magicToHeal = 0;

        private int addResource = 0;

        private double resistGeneral = 0;
        private double resistSoldier = 0;
        private double resistBuilding = 0;
        private double resistMagic = 0;

        /// <summary>
        /// restoreHPTime and restoreHp both start at 0. The restoreHpInterval constant above is 1.
        /// </summary>
        private double restoreHPTime = 0;
        private int restoreHp = 0;

        private int immortalChance = 0;

        private double attackToLifeSteal = 0;

        private int attackToHeal = 0;

        private double reduceMakeTime = 0;
        private int reduceMakeCost = 0;
        #endregion
    }
}
