/*
 * Holds the shared vocabulary of the game and its battle simulator: enums for battle, message,
 * mail, item, command, unit, resource and animation codes, numeric and string constants, the KIND_
 * numbers of buildings, units and map objects, and predicates that sort those numbers into groups.
 * Many enums give one value several names, so compare values rather than names. The predicates are
 * pure switches or equality tests, and a few are built from others. SetSimulatorFPS rewrites the
 * SIMULATOR_ timing fields together. The two GetBattleType overloads translate between eBattleType
 * and Simulator.SimBattleRoom.eType.
 */
using System;
using System.Collections.Generic;

public static partial class GameDef
{
    /// <summary>
    /// Battle modes. Implicit numbering gives NONE 0, SIEGE 1, RTS 2 and USEMAP 3; every later name
    /// either aliases one of these or takes an explicit number from 4 to 21. Values repeat: PVP,
    /// PvP, pvp, BATTLE_PVP, BATTLE_TYPE_PVP and BT_RTS are all 2. As a result, ToString or
    /// Enum.GetName on a shared value may return any of its names. A switch may also list only one
    /// name per value, because C# rejects duplicate case labels.
    /// </summary>
    public enum eBattleType
    {
        NONE,
        SIEGE,
        RTS,
        USEMAP,
        UseMap = USEMAP,
        None = NONE,
        SEIGE = SIEGE,
        Normal = SIEGE,
        PVE = SIEGE,
        BATTLE_TYPE_PVE = SIEGE,
        PVP = RTS,
        PvP = RTS,
        pvp = RTS,
        BATTLE_PVP = RTS,
        BATTLE_TYPE_PVP = RTS,
        BT_RTS = RTS,
        /// <summary>
        /// PVP_USEMAP and CASTLE share 4, just above USEMAP. From Attack at 6 the explicit numbers
        /// run one apart up to BATTLE_MAINCASTLE at 21, and no name takes 5.
        /// </summary>
        PVP_USEMAP = 4,
        CASTLE = 4,
        // The slot the custom maps' tables load into (SimBattleStage.Usemap_LoadNdt).
        Hunt = USEMAP,
        Attack = 6,
        Team = 7,
        Npc = 8,
        DOLL = 9,
        NATIONS = 10,
        GENERAL = 11,
        SOLDIER = 12,
        SIMULATOR = 13,
        PVP_QUEST = 14,
        EM_FREE_AVATAR_BATTLE = 15,
        BT_MULTI = 16,
        BT_NORMAL = 17,
        BT_ONE_BATTLE = 18,
        BT_TEAM = 19,
        BATTLE_TEST = 20,
        BATTLE_MAINCASTLE = 21,
    }
    
    public const int SEND_KEEPALIVE_TICK = 20000;

    /// <summary>
    /// Request kinds. The six base members take 0 to 5, so MAX_OTPREQ_TYPE_NUM is 6, the count of
    /// base kinds. Every name after it is an alias of one of the six and adds no new value.
    /// </summary>
    public enum eOTPRequestType
    {
        OTPREQ_CHARPORTRAIT,
        OTPREQ_GUILDMARK,
        OTPREQ_REGION_SCHOOL_BBS,
        OTPREQ_NEWS,
        OTPREQ_CS,
        OTPREQ_REPORT,
        MAX_OTPREQ_TYPE_NUM,
        GOTYT_CHARACTER_PORTRAIT = OTPREQ_CHARPORTRAIT,
        GOTYT_GUILD_MARK = OTPREQ_GUILDMARK,
        GUILD_EMBLEM = OTPREQ_CHARPORTRAIT,
        GOTYT_BBS = OTPREQ_REGION_SCHOOL_BBS,
        GOTYT_NEWS = OTPREQ_NEWS,
        GOTYT_CS = OTPREQ_CS,
        GOTYT_REPORT = OTPREQ_REPORT,
        REPORT_CENTER = OTPREQ_REPORT,
        GUILD_PORTRAIT = OTPREQ_GUILDMARK,
        COMPLETE_PAGE_OPEN = OTPREQ_NEWS,
        cSuddenDeath = OTPREQ_REPORT,
    };

    /// <summary>
    /// Sparse levels: NORMAL 0, WRITER 98 and GM 100. The numbers in between have no name, so
    /// ordered comparisons such as level &gt;= GM work on the raw numbers.
    /// </summary>
    public enum eMASTER_LEVEL
    {
        NORMAL = 0,
        WRITER = 98,
        GM = 100,
    }

    /// <summary>
    /// Message styles stored in one byte. DEFAULT to NOTICE take 0 to 3, and the long first block
    /// of names only aliases them. From UPGRADE at 4 each new base name takes the next explicit
    /// number, up to YES_OR_NO at 59; ERROR, IMPORTANT_MSG, CENTER_MESSAGE, INFO_MESSAGE and NOTIFY
    /// pick up aliases of their own. A new value above 255 would not compile in this byte-backed
    /// enum.
    /// </summary>
    public enum eSYSTEM_MESSAGE_TYPE : byte
    {
        DEFAULT = 0,
        BLUESKY = 1,
        WHITE = 2,
        NOTICE = 3,
        eSYSTEM_MESSAGE_TYPE_NORMAL = DEFAULT,
        eSYSTEM_MESSAGE_TYPE_SKY_BLUE = BLUESKY,
        eSYSTEM_MESSAGE_TYPE_WHITE = WHITE,
        NONE = DEFAULT,
        NONE_TYPE = DEFAULT,
        NORMAL = DEFAULT,
        NORMAL_MESSAGE = DEFAULT,
        NORMAL_TYPE = DEFAULT,
        MSG_NORMAL = DEFAULT,
        NOMAL_LEVEL = DEFAULT,
        DEFAULT_MESSAGE = DEFAULT,
        DEFAULT_TYPE = DEFAULT,
        STANDARD_MESSAGE = DEFAULT,
        COMMON_MESSAGE = DEFAULT,
        COMMON_MSG = DEFAULT,
        SKILL = BLUESKY,
        OTHER_CHARACTER = WHITE,
        UPGRADE = 4,
        eSYSTEM_MESSAGE_TYPE_YELLOW = UPGRADE,
        ERROR = 5,
        ERROR_MSG = ERROR,
        GAME_ERROR_MSG = ERROR,
        IMPORTANT_MSG = 6,
        IMPORTENT = IMPORTANT_MSG,
        IMPORTENT_MSG = IMPORTANT_MSG,
        IMPORT_MSG = IMPORTANT_MSG,
        SMT_IMPORTANCE = IMPORTANT_MSG,
        CENTER_MESSAGE = 7,
        SMT_CENTER_MESSAGE = CENTER_MESSAGE,
        INFO_MESSAGE = 8,
        INFO_MSG = INFO_MESSAGE,
        NOTIFY = 9,
        NOTIFY_MSG = NOTIFY,
        ALIGN_1 = 10,
        ALL_MSG = 11,
        ALL_SYSTEM_CHAT = 12,
        CENTER_NOTICE_ALL = 13,
        CHEAT_MESSAGE = 14,
        CONNECTED = 15,
        DANGER_MSG = 16,
        DLG_MSG_OK = 17,
        EMERGENCY_NOTIFY = 18,
        EVENT_OCCUR = 19,
        EXCLAMATION_MESSAGE = 20,
        EXECUTE_POSSIBILITIES_CHECK = 21,
        FAIL = 22,
        FEVER_ALARM = 23,
        FLOATING_RED = 24,
        GENERAL = 25,
        GENERAL_MSG_1_NOTEXT = 26,
        GUILD_MESSAGE = 27,
        IMMEDATE_SM = 28,
        IMMEDIATE_NOTICE = 29,
        LEVEL1_ALARM = 30,
        MENU_INFO_MSG = 31,
        MIDDLE_ALRAM = 32,
        MY = 33,
        NEED_UPDATE = 34,
        NEGATIVE = 35,
        NEXT_LINE_MESSAGE = 36,
        PERSONAL = 37,
        PHASE_NOTICE = 38,
        POPUP = 39,
        PVP_MESSAGE = 40,
        RED_BLINK_TP = 41,
        RED_ERROR_ANGEL = 42,
        REMOVE_TIME_NORMAL = 43,
        REMOVE_TIME_PACK = 44,
        RETURN_MAINLOBBY_MSG = 45,
        SET_TYPE01 = 46,
        STEAL_ALARM = 47,
        ST_DBERR_OUT_OF_RANGE = 48,
        SYSTEM = 49,
        SYSTEM_BERSERK = 50,
        SYSTEM_NORMAL = 51,
        SYSTEM_SELL_MSG = 52,
        SYSTEM_SUCCESS = 53,
        TEXT_DISPLAY_SMALL_POPUP = 54,
        TOP_MSG_ROLLING = 55,
        UI_MESSAGE1 = 56,
        UP = 57,
        WARNING_MSG = 58,
        YES_OR_NO = 59,
    }

    public enum Message_Keeper_Type
    {
        HUNT = 0,
    }
    
    //----------------------------------------------------- PVP Achivement
    public enum eACHIEVEMENT_TYPE : byte
    {
        /// <summary>
        /// Achievement kinds numbered 1 to 23 in a byte. No member is 0, so
        /// default(eACHIEVEMENT_TYPE) or a zero read from data is a value without a name.
        /// </summary>
        ACHIEVE_RICE_STORAGE_LEVEL = 1,
        ACHIEVE_PALACE_LEVEL = 2,
        ACHIEVE_BATTLE_SCORE = 3,
        ACHIEVE_DEFENSE_COUNT = 4,
        ACHIEVE_QUEST_CLEAR = 5,
        ACHIEVE_PLUNDER_RICE = 6,
        ACHIEVE_PLUNDER_TREE = 7,
        ACHIEVE_CASTLEGATE_DESTROY = 8,
        ACHIEVE_PALACE_DESTROY = 9,
        ACHIEVE_TURRET_DESTROY = 10,
        ACHIEVE_BATTLE_COUNT = 11,
        ACHIEVE_PRISON_GET = 12,
        ACHIEVE_ENGINEER_USE = 13,
        ACHIEVE_GAEMAMUSA_USE = 14,
        ACHIEVE_TRAP_USE = 15,
        ACHIEVE_TREE_STORAGE_LEVEL = 16,
        ACHIEVE_QUEST_STAR_COUNT = 17,
        ACHIEVE_SOLDIER_SUPPORT = 18,
        ACHIEVE_FRIEND_COUNT = 19,
        ACHIEVE_GATEDESTROYER_USE = 20,
        ACHIEVE_FOURDEVAS_USE = 21,
        ACHIEVE_ENEMY_GENERAL_KILL = 22,
        ACHIEVE_QUEST_CLEAR_1 = 23,
    };
	
    // ---------------------------------------------------- PVP 미리 정해준 타입 값들.
	public enum ePVP_ACHIEVEMENT_TYPE : byte
    {
        /// <summary>
        /// Only four numbers are named here: 4, 8, 11 and 23. They equal eACHIEVEMENT_TYPE's
        /// ACHIEVE_DEFENSE_COUNT, ACHIEVE_CASTLEGATE_DESTROY, ACHIEVE_BATTLE_COUNT and
        /// ACHIEVE_QUEST_CLEAR_1. A cast between the two byte enums therefore keeps the number
        /// while the names differ.
        /// </summary>
        PVP_ACHIEVEMENT_RANKING_WIN_COUNT = 4,
        PVP_ACHIEVEMENT_REINFORCE_COUNT = 8,
        PVP_ACHIEVEMENT_RANKING_BATTLE_COUNT = 11,
        PVP_ACHIEVEMENT_CAMPAIGN_COMPLETE_COUNT = 23,
    };
	
    // ---------------------------------------------------- PVP UI에 들어가기까지 튜토리얼 타입
    public enum E_PVP_UITUTORIAL_TYPE
    {
        /// <summary>
        /// After E_RAID_TUTORIAL at 1 the members follow implicitly: E_FREE_TUTORIAL1 2,
        /// E_FREE_TUTORIAL2 3, E_RANKING_TUTORIAL 4, E_TEST_LOBBY 5. Inserting a member in the
        /// middle renumbers every member after it.
        /// </summary>
        E_NONE = 0,
        E_RAID_TUTORIAL = 1,
		E_FREE_TUTORIAL1,
		E_FREE_TUTORIAL2,
		E_RANKING_TUTORIAL,
		E_TEST_LOBBY,
    };
	
	// ---------------------------------------------------- PVP 시즌 티어 타입
	public enum E_TIER_TYPE
    {
        /// <summary>
        /// Tiers count up from BASIC 0 and BRONZE 1 by implicit numbering to CHALLENGER 7, so
        /// E_TIER_MAX is 8, the number of tiers including BASIC. Because the values rise with the
        /// tier, tiers can be compared with &lt; and &gt;.
        /// </summary>
        E_TIER_BASIC = 0,
        E_TIER_BRONZE = 1,
        E_TIER_SILVER,
        E_TIER_GOLD,
        E_TIER_PLATINUM,
		E_TIER_DIAMOND,
		E_TIER_MASTER,
		E_TIER_CHALLENGER,
		E_TIER_MAX
    };	
	
	// ---------------------------------------------------- 랭킹 배틀에 들어갈 때 계급이 없을 경우 타입.
	public enum E_RANKBATTLE_TYPE
    {
        /// <summary>
        /// E_RANK_MANTOMAN takes 2 implicitly and NPCToNPC is set to 3. ManToMan and ManToNPC only
        /// rename 2 and 1.
        /// </summary>
        E_RANK_NONE = 0,
		E_RANK_WITHNPC = 1,
		E_RANK_MANTOMAN,		
		ManToMan = E_RANK_MANTOMAN,
		ManToNPC = E_RANK_WITHNPC,
		NPCToNPC = 3,
    };
	
	// ---------------------------------------------------- PVP 길드전에 들어가기까지 상태
	public enum E_PVP_GUILDBATTLE_STATE
    {
        /// <summary>
        /// Steps of a guild battle. Implicit numbering gives E_NONE 0, E_NOW_JOIN 1,
        /// E_GUILD_MATCHING 2, E_GUILD_MATCHED 3, E_BATTLE_START 4, E_END 5 and
        /// E_STATE_CHANGE_WAITING 6. The five DB loading steps take 7 to 11, and E_MAX_SIZE 12 is
        /// the count of those base steps.
        /// </summary>
        E_NONE = 0,
		E_NOW_JOIN,
		E_GUILD_MATCHING,
		E_GUILD_MATCHED,
		E_BATTLE_START,
		E_END,
		E_STATE_CHANGE_WAITING,
		E_DB_STATE_LOADING ,
		E_DB_JOIN_LOADING ,
		E_DB_MATCHING_LOADING,
		E_DB_MATCHED_LOADING,
		E_DB_USERJOIN_LOADING,
		E_MAX_SIZE,
		END = E_END,
		BATTLE = E_BATTLE_START,
		/// <summary>
		/// START, RUNNING and READY are all E_GUILD_MATCHED (3), so code cannot tell them apart by
		/// value. COMPLETE at 14 lies above E_MAX_SIZE; every other alias stays inside 0 to 12.
		/// </summary>
		START = E_GUILD_MATCHED,
		RUNNING = E_GUILD_MATCHED,
		READY = E_GUILD_MATCHED,
		COMPLETE = 14,
		PREPAR_JOIN = E_NOW_JOIN,
		STATE_LEAGUE_RECRUITMENT = E_NOW_JOIN,
		STEP_STANDBY = E_NOW_JOIN,
		STEP_TRYOUT = E_GUILD_MATCHING,
		STEP_READY = E_GUILD_MATCHED,
		STEP_ING = E_BATTLE_START,
		STEP_END = E_END,
    };
	
	// ---------------------------------------------------- PVP 길드전 승패
	public enum E_PVP_GUILDBATTLE_WIN
    {
        E_NONE = 0,
		E_WIN = 1,
		E_LOSE,
		E_DRAW,
    };
	
	// ---------------------------------------------------- PVP 맵 타입
	public enum E_PVP_MAPTYPE
    {
        E_PVP_MAPTYPE_NONE = 0,
		E_PVP_MAPTYPE_NORMAL = 1,
		E_PVP_MAPTYPE_QUEST = 2,
		E_PVP_MAPTYPE_USEMAP = 3,
		/// <summary>
		/// E_PVP_MAPTYPE_MAX is 4, one past the three map types 1 to 3. All at 5 sits above that
		/// bound, so a loop that stops below MAX never reaches it.
		/// </summary>
		E_PVP_MAPTYPE_MAX = 4,
		Normal = E_PVP_MAPTYPE_NORMAL,
		Usemap = E_PVP_MAPTYPE_USEMAP,
		All = 5,
		// The room-making categories: the normal maps and the custom maps (PVP_MakeRoomDlg).
		MAPTYPE_ADVERTURE = E_PVP_MAPTYPE_NORMAL,
		MAPTYPE_PVP = E_PVP_MAPTYPE_USEMAP,
    };
	
    // ---------------------------------------------------- PVP QuickMatch 배틀 타입
    public enum E_PVP_BattleType
    {
        /// <summary>
        /// Quick-match battle kinds run 0 to 9. After the alias block come PVP_BATTLE_CPUFREE 10,
        /// e_Exhibition 11 and KILL 12. e_PVPRankMatch renames eRankBattle (1), while
        /// e_PVPClassMatch renames eFreeBattle (2).
        /// </summary>
        eNone = 0,
        eRankBattle = 1,
        eFreeBattle = 2,
        eGuildBattle = 3,
        eUseMapBattle = 4,
        eQuestBattle = 5,
        eSiegeNormal = 6,
        eSiegeQuest = 7,
        eSiegeGuild = 8,
        eConquest = 9,	// 점령전
        PVP_BATTLE_RANK = eRankBattle,
        e_PVPRankMatch = eRankBattle,
        e_PVPClassMatch = eFreeBattle,
        PVP_BATTLE_USEMAP = eUseMapBattle,
        e_GuildMatch = eGuildBattle,
        GUILD = eGuildBattle,
        E_PVP_BATTLETYPE_GUILD_WAR = eGuildBattle,
        PVP_BATTLE_CPUFREE = 10,
        e_Exhibition = 11,
        KILL = 12,
    };
    //-------------------------------------------------------batting 랭킹 보상 종류
    public enum E_RANKING_REWARD_TYPE
    {
        E_RR_NONE = 0,
        E_RR_PVP = 1,
        E_RR_SIEGE = 2
    };
	
	//----------------------------------------------------------- 아이템 종류에 따른 Type
	public enum E_ITEM_KIND
	{
        E_NONE = 0,
		/// <summary>
		/// Sparse codes rather than a sequence: E_NONE 0, then 900, 950, 951 and 970, then the
		/// three at 99997 to 99999. Any other number has no name.
		/// </summary>
		E_IK_TIMESUBSTRACT = 900,
		E_IK_WINBOOST = 950,
		E_IK_DAYBOOST = 951,	
		E_IK_TIMEWORKER = 970,
        E_IK_GOLD = 99997,
        E_IK_GEM = 99998,
		E_IK_EXPLOIT = 99999
	};
	
	//-------------------------------------------------------기여도 부스터 타입
	public enum E_EXPLOIT_BOOST_TYPE
	{
        E_NONE = 0,
		E_WINCOUNT = 1,
		E_DAYCOUNT = 2
	};
	
	//-------------------------------------------------------BUTTON LOCK Type
	public enum E_BTN_LOCK_TYPE
	{
        E_NONE = 0,
		E_PVP_MAINUI = 1,
		E_PVP_ACHIEVEMENT = 2,
		E_PVP_GUILDBATTLE = 3,
		E_PVP_RESULTALL = 4,
        E_PVP_RECOMMAND = 5,
		E_UNIT_EXPLOIT_LEVELUP = 6,
		E_BTN_RANKING_REWARD = 7,
		E_BTN_BUY_PACKAGE = 8,
		E_BTN_BUY_RUNE = 9,
		E_BTN_BUY_ROULETTE = 10
	};
	
	//-------------------------------------------------------SPECIAL MESSAGE TYPE
	public enum E_SPECIAL_MSG_TYPE
	{
        /// <summary>
        /// Special message kinds 0 to 19, each with its own number except BUY_CASHWORK_MSG, which
        /// shares 7 with E_CASHWORKER_BUY. CHANGE_CASHWORK_MSG is a separate value, 10.
        /// </summary>
        E_NONE = 0,
		E_DELAY_BATTLE = 1,
		E_INVITE = 2,
		E_INSPECTION = 3,
		E_UPDATE_NOTIFY = 4,
		E_DROPOUT = 5,						// 이제 길드 드랍아웃은 여기서.
		E_PVPGUILDBATTLE_JOIN = 6,
        E_CASHWORKER_BUY = 7,
		E_CASHWORKER_EXTEND = 8,
		E_CASHWORKER_ADD = 9,
		BUY_CASHWORK_MSG = E_CASHWORKER_BUY,
		CHANGE_CASHWORK_MSG = 10,
		E_ARCADE_STAMINA_EMPTY = 11,
		E_ATHLETICS_MIN_CONTINUE_WIN = 12,
		E_ATHLETICS_VICTORY_CONTINUE_WIN = 13,
		E_BOSS_CHESTSUM_COOLTIME = 14,
		E_EVENT_CODE_10 = 15,
		E_GUILDMISSION_COOLTIME = 16,
		E_IMPERIALTIMES_COMPLETION = 17,
		E_MINERAL_ACQUIRE = 18,
		E_REQUEST_JOIN_PART = 19,
	};
	
	//-------------------------------------------------------: 행동 키값 정리
	public enum E_USER_ACTION_FLAG
	{
		/// <summary>
		/// Action flag keys. The explicit block gives one name to each number from 0 to 67.
		/// E_USER_ACTION_FLAG_END is one past the last key, so, counting from 0, it equals the
		/// number of keys before it.
		/// </summary>
		E_USER_ACTION_FLAG_START                                        =   0,
		E_USER_ACTION_FLAG_EXTEND_TERRITORY_GRADE2                      =   1,
		E_USER_ACTION_FLAG_SCORE_GREATER_THAN_1                         =   2,
		E_USER_ACTION_FLAG_SINGLE_BATTLE_START                          =   3,
		E_USER_ACTION_FLAG_JOIN_NEW_GUILD                               =   4,
        E_USER_ACTION_FLAG_GET_MAILBOX                                  =   5,
        E_USER_ACTION_FLAG_GENERAL_COUNT_GREATER_THAN_1_SIEGE           =   6,
        E_USER_ACTION_FLAG_SHOW_HELP_ARCHER                             =   7,
        E_USER_ACTION_FLAG_SHOW_HELP_HEAVYMAN                           =   8,
        E_USER_ACTION_FLAG_SHOW_HELP_ENGINEER                           =   9,
        E_USER_ACTION_FLAG_SHOW_HELP_CAVALRYMAN                         =  10,
        E_USER_ACTION_FLAG_SHOW_HELP_GAMAMUSA                           =  11,
        E_USER_ACTION_FLAG_SHOW_HELP_MONK                               =  12,
        E_USER_ACTION_FLAG_SHOW_HELP_FOURDEVAS                          =  13,
        E_USER_ACTION_FLAG_SHOW_HELP_SOLDIERMOVER                       =  14,
        E_USER_ACTION_FLAG_SHOW_HELP_CATAPULT                           =  15,
        E_USER_ACTION_FLAG_SHOW_HELP_GATEDESTROYER                      =  16,
        E_USER_ACTION_FLAG_SHOW_HELP_FLAGMAN                            =  17,	
		E_USER_ACTION_FLAG_QUEST_COMPLETE_001_01_001                    =  18,
		E_USER_ACTION_FLAG_QUEST_COMPLETE_001_01_002                    =  19,
		E_USER_ACTION_FLAG_QUEST_COMPLETE_001_01_003                    =  20,
        E_USER_ACTION_FLAG_QUEST_COMPLETE_001_01_004                    =  21,	
        E_USER_ACTION_FLAG_BUILD_BUILDING_FORGE                         =  22,
        E_USER_ACTION_FLAG_BUILD_BUILDING_FIREWAGON                     =  23,
        E_USER_ACTION_FLAG_BUILD_BUILDING_FARM                          =  24,
        E_USER_ACTION_FLAG_BUILD_BUILDING_BARRACK                       =  25,
        E_USER_ACTION_FLAG_BUILD_BUILDING_WAREHOUSE                     =  26,
        E_USER_ACTION_FLAG_EXTEND_BUILDING_PALACE_3                     =  27,	
        E_USER_ACTION_FLAG_EXTEND_BUILDING_WAREHOUSE_2                  =  28,
        E_USER_ACTION_FLAG_EXTEND_BUILDING_CAMP_2                       =  29,
        E_USER_ACTION_FLAG_EXTEND_BUILDING_FARM_2                       =  30,
        E_USER_ACTION_FLAG_EXTEND_BUILDING_BARRACK_2                    =  31,
        E_USER_ACTION_FLAG_EXTEND_BUILDING_PALACE_4                     =  32,
        E_USER_ACTION_FLAG_DEPLOY_GENERAL001                            =  33,
        E_USER_ACTION_FLAG_UNIT_CREATE_SOLDIERMOVER                     =  34,
        E_USER_ACTION_FLAG_UNIT_CREATE_ARCHER                           =  35,
		E_USER_ACTION_FLAG_RICE_GREATER_THAN_30000                      =  36,
		E_USER_ACTION_FLAG_EXTEND_BUILDING_WAREHOUSE_3                  =  37,
        E_USER_ACTION_FLAG_QUEST_COMPLETE_001_01_011                    =  38,
        E_USER_ACTION_FLAG_SHOW_HELP_SPY                                =  39,
        E_USER_ACTION_FLAG_PVP_OPEN_RANKING_BATTLE                      =  40,
        E_USER_ACTION_FLAG_PVP_OPEN_FREE_BATTLE                         =  41,
        E_USER_ACTION_FLAG_PVP_OPEN_TERRITORY                           =  42,
        E_USER_ACTION_FLAG_QUEST_COMPLETE_012_01_005                    =  43,
        E_USER_ACTION_FLAG_PVP_FREE_BATTLE_START                        =  44,
        E_USER_ACTION_fLAG_PVP_RANKING_BATTLE_START                     =  45,	
        E_USER_ACTION_FLAG_QUEST_COMPLETE_012_01_014                    =  46,
        E_USER_ACTION_FLAG_QUEST_COMPLETE_012_01_001                    =  47,
        E_USER_ACTION_FLAG_QUEST_COMPLETE_012_01_002                    =  48,
        E_USER_ACTION_FLAG_QUEST_COMPLETE_012_01_003                    =  49,
        E_USER_ACTION_FLAG_QUEST_COMPLETE_012_01_004                    =  50,
        E_USER_ACTION_FLAG_QUEST_COMPLETE_012_01_006                    =  51,
        E_USER_ACTION_FLAG_QUEST_COMPLETE_012_01_021                    =  52,
        E_USER_ACTION_FLAG_QUEST_COMPLETE_012_01_007                    =  53,
        E_USER_ACTION_FLAG_QUEST_COMPLETE_012_01_008                    =  54,
        E_USER_ACTION_FLAG_PVP_FREE_BATTLE_WIN                          =  55,
        E_USER_ACTION_FLAG_PVP_RANKING_BATTLE_WIN                       =  56,
        E_USER_ACTION_FLAG_PVP_INSERT_FRIEND							=  57,
		E_USER_ACTION_FLAG_PVP_MILL_UPGRADE_COMPLETE					=  58,
		E_USER_ACTION_FLAG_PVP_ENGINEER_UPGRADE_COMPLETE				=  59,
		E_USER_ACTION_FLAG_PVP_WATCHTOWER_UPGRADE_COMPLETE				=  60,
		E_USER_ACTION_FLAG_PVP_FIREWAGON_BUILD_COMPLETE					=  61,
		E_USER_ACTION_FLAG_PVP_REINFORCEMENT_SET						=  62,		
        E_USER_ACTION_FLAG_SHOW_ADVICE                                  =  63,
        E_USER_ACTION_FLAG_GENERAL_COUNT_GREATER_THAN_1_RTS             =  64,
        E_USER_ACTION_FLAG_SHOW_MONEY_PROMOTION_FIRST                   =  65,
        E_USER_ACTION_FLAG_SHOW_MONEY_PROMOTION_SECOND                  =  66,
        E_USER_ACTION_FLAG_SHOW_HELP_SIEGETOWER                         =  67,
		/// <summary>
		/// Numbering turns implicit after 67: ATTACK_START 68, CONQUEST_START 69, SHOW_REVIEW_UI
		/// 70, SHOW_HELP_FIREBAT 71, FIRST_MOVE_PVP_MODE 72 and END 73. A new flag must go before
		/// END so that END stays one past the last key.
		/// </summary>
		E_USER_ACTION_FLAG_ATTACK_START,
		E_USER_ACTION_FLAG_CONQUEST_START,
		E_USER_ACTION_FLAG_SHOW_REVIEW_UI,
		E_USER_ACTION_FLAG_SHOW_HELP_FIREBAT,
		E_USER_ACTION_FLAG_FIRST_MOVE_PVP_MODE,
		E_USER_ACTION_FLAG_END,
		/// <summary>
		/// An alias of FIRST_MOVE_PVP_MODE (72), not a new key. Because it names an existing value,
		/// its place after END does not move END.
		/// </summary>
		E_USER_ACTION_PVP_MOVE_ADVICE = E_USER_ACTION_FLAG_FIRST_MOVE_PVP_MODE,
    };
	
	//-------------------------------------------------------: UI에 표시된 행동
	public enum E_USER_ACTION_FLAG_TYPE : byte
	{
		E_USER_ACTION_FLAG_TYPE_SIEGE = 0,				// 포위전(싱글)
		E_USER_ACTION_FLAG_TYPE_PVP   = 1				// RTS
	};
	
    /// <summary>
    /// GOLDBOX_IDX is -10000, the same number as DONTFINDPATH, ACTION_ATTACK and GUEST_UID. A bare
    /// -10000 cannot show which of them it came from.
    /// </summary>
    public const int GOLDBOX_IDX = -10000;

    /// <summary>
    /// Bit flags combined with bitwise OR: BUILD 1, GENERALTREAT 2, SIEGEUPGRADE 4, UNITUPGRADE 8
    /// and UNITTRAINING 16. For example, BUILD | UNITTRAINING gives 17. ETC 32 and NONE 64 continue
    /// the doubling, so they are separate bits too.
    /// </summary>
    public enum eMAIL_TIMESUBTRACT_TYPE
    {
        /// <summary>
        /// ALL is 0, not the OR of the five bits (31). A bitwise AND test cannot detect it, so
        /// check it by equality before testing single bits.
        /// </summary>
        MAIL_TIMESUBTRACT_TYPE_ALL = 0,
        MAIL_TIMESUBTRACT_TYPE_BUILD = 1 << 0,            //건설
        MAIL_TIMESUBTRACT_TYPE_GENERALTREAT = 1 << 1,     //장수 수련         
        MAIL_TIMESUBTRACT_TYPE_SIEGEUPGRADE = 1 << 2,     //왕실 연구
        MAIL_TIMESUBTRACT_TYPE_UNITUPGRADE = 1 << 3,      //무기 강화
        MAIL_TIMESUBTRACT_TYPE_UNITTRAINING = 1 << 4,     //병력 생산
        ALL = MAIL_TIMESUBTRACT_TYPE_ALL,
        ETC = 32,
        NONE = 64,
    };

    /// <summary>
    /// Mail kinds in blocks of hundreds, bracketed by the BEGIN and END members. System kinds 101
    /// to 122 follow SYSTEM_BEGIN 100. User kinds 201 to 203 lie between 200 and USER_END 204, and
    /// store kinds 301 to 304 lie between 300 and STORE_END 305. REWARD_RANKING 400 comes right
    /// before REGULAR_END 401.
    /// </summary>
    public enum eMAIL_TYPE
    {
        MAIL_TYPE_REGULAR_BEGIN = 0,

        MAIL_TYPE_SYSTEM_BEGIN = 100,
        MAIL_TYPE_SYSTEM_GAMEMASTER = 101,
        MAIL_TYPE_SYSTEM_QUEST = 102,
        MAIL_TYPE_SYSTEM_PARAMSTRING = 103,
        MAIL_TYPE_SYSTEM_BEACON_SEND = 104,
        MAIL_TYPE_SYSTEM_LOCAL_COMMUNITY_JOIN_REWARD = 105,
        MAIL_TYPE_SYSTEM_TIME_SUBTRACT = 106,
        MAIL_TYPE_SYSTEM_COUPONUSE = 107,
        MAIL_TYPE_SYSTEM_EVENT_PACKAGE_GOODS = 108,
        MAIL_TYPE_SYSTEM_RANKING_EVENT_REWARD = 109,
        MAIL_TYPE_SYSTEM_GM_TOOL = 110,
        MAIL_TYPE_SYSTEM_BATTLE_REWARD_BOX = 111,
        MAIL_TYPE_SYSTEM_PALACE_UPGRADE_REWARD = 112,
        MAIL_TYPE_SYSTEM_PROMOCODE = 113,
        MAIL_TYPE_SYSTEM_ATTENDANCE = 114,
        MAIL_TYPE_SYSTEM_SIEGE_MISSION = 115,
        MAIL_TYPE_SYSTEM_BEACON_RECEIVE = 116,
        MAIL_TYPE_SYSTEM_SIEGE_RANDOM_MISSION = 117,
        MAIL_TYPE_SYSTEM_LOGIN_VIP_EXP_GET = 118,
        MAIL_TYPE_SYSTEM_BUY_CASH_ITEM_VIP_EXP_GET = 119,
        MAIL_TYPE_SYSTEM_VIP_LEVELUP = 120,
        MAIL_TYPE_SYSTEM_ROULETTE = 121,
        MAIL_TYPE_SYSTEM_BOX = 122,

        MAIL_TYPE_USER_BEGIN = 200,

        MAIL_TYPE_USER_TO_USER = 201,
        MAIL_TYPE_USER_TO_GUILD = 202,
        MAIL_TYPE_USER_TO_FRIEND = 203,

        MAIL_TYPE_USER_END = 204,
        MAIL_TYPE_STORE_BEGIN = 300,
        MAIL_TYPE_STORE_GENERAL_BUY_BONUS = 301,
        MAIL_TYPE_STORE_EXPLOIT_BOOST = 302,
        MAIL_TYPE_STORE_PACKAGE = 303,
        MAIL_TYPE_STORE_RUNE = 304,
        MAIL_TYPE_STORE_END = 305,

        MAIL_TYPE_REWARD_RANKING = 400,

        MAIL_TYPE_REGULAR_END = 401,
        /// <summary>
        /// The first e-prefixed names alias existing kinds: eMAIL_NORMAL is 201, eMAIL_GMMEMO 101,
        /// eMAIL_ATTENDANCE 114 and eMAIL_COUPON 107. From eMAIL_SYSTEM at 500, new kinds continue
        /// through the MT_ names to 539, all above REGULAR_END, so a range check against
        /// REGULAR_END leaves them out.
        /// </summary>
        eMAIL_NORMAL = MAIL_TYPE_USER_TO_USER,
        eMAIL_GMMEMO = MAIL_TYPE_SYSTEM_GAMEMASTER,
        eMAIL_ATTENDANCE = MAIL_TYPE_SYSTEM_ATTENDANCE,
        eMAIL_COUPON = MAIL_TYPE_SYSTEM_COUPONUSE,
        eMAIL_SYSTEM = 500,
        eMAIL_ITEM = 501,
        eMAIL_RFA = 502,
        eMAIL_EVENT = 503,
        eMAIL_EVENT_1 = 504,
        eMAIL_EVENT_2 = 505,
        eMAIL_EXCHANGE = 506,
        eMAIL_EXCHANGE_SERVER = 507,
        eMAIL_EXCHANGE_CHANGE = 508,
        eMAIL_EXCHANGE_VIP = 509,
        eMAIL_VIPAPPLY = 510,
        eMAIL_MONTHLY = 511,
        eMAIL_SELECTBOX = 512,
        eMAIL_GET_UNIT = 513,
        eMAIL_EVENT_STAGE_MAIL_TREE_REWARD = 514,
        eMAIL_MYTHRAID = 515,
        eMAIL_GETVIP = 516,
        eMAIL_GS_CREATE_MYTHTREASURE = 517,
        eMAIL_FASHIONITEM = 518,
        MT_PAYMENT = 519,
        MT_CHARACTOR = 520,
        MT_BILL_PAYMENT = 521,
        MT_EXPEDITION_RECEIVE_MAX = 522,
        MT_GRADE_DOWN = 523,
        MT_JJIM = 524,
        MT_RESOURCE_COLLECTION = 525,
        MT_BUDDY_WANT_DONATION = 526,
        MT_BUDDY_REJECT_DONATION = 527,
        MT_ACHIEVEMENT_BATCH = 528,
        MT_BBALLKARMA = 529,
        MT_FPARENA_DEPOSITREWARD = 530,
        MT_TIMEEVENTREWARD = 531,
        MT_CHARACTER_SYSTEM = 532,
        MT_MB_RIMBERGIFT_RECEIVE = 533,
        MT_MB_RIMBER_RETURNGIFT_RECEIVE = 534,
        MT_SCHEDULE = 535,
        MT_WORKERITEM = 536,
        MT_KEYCHANGE_CONFIRMKEY = 537,
        MT_KEYCHANGE_BACKUPKEY = 538,
        MT_PACKAGE_RECEIVEREWARD = 539,
    }

    /// <summary>
    /// Seconds per unit: MIN 60, HOUR 60 × 60 = 3600, DAY 24 × 3600 = 86400 and WEEK 7 × 86400 =
    /// 604800. Enum members need a cast for arithmetic; for example, 2 * (int)eSECOND_TO_TIME.DAY
    /// is 172800.
    /// </summary>
    public enum eSECOND_TO_TIME
    {
        MIN = 60,
        HOUR = 3600,
        DAY = 86400,
        WEEK = 604800
    }

    /// <summary>
    /// Uses the same two numbers as eFRIEND_RECOMMAND_TYPE, 0 and 100. The two enums are distinct
    /// types, so passing one where the other is expected needs a cast.
    /// </summary>
    public enum eFRIEND_LIST_TYPE
    {
        UPDATE_LIST_AND_UI = 0,
        UPDATE_LIST = 100
    }

    public enum eFRIEND_RECOMMAND_TYPE
    {
        UPDATE_LIST_AND_UI = 0,
        UPDATE_LIST = 100
    }

    /// <summary>
    /// Soldier groups. ALL 0, NORMAL 1, CAVALRY 2 and MECHANIC 3 come from implicit numbering.
    /// GENERAL takes eUnitType.General, which is 2, so it shares that value with CAVALRY, CAVARLY
    /// and SPECIAL_HORSE, and one switch cannot hold separate cases for them. eSOLIDER_ATTACK 6 and
    /// eSOLIDER_POPULATION 7 are explicit.
    /// </summary>
    public enum eSOLIDER_TYPE
    {
        ALL,
        NORMAL,
        CAVALRY,
        MECHANIC,
        // The unit table's Type of a general (eUnitType.General).
        GENERAL = (int)eUnitType.General,
        INFANTRY = NORMAL,
        SOLIDER = ALL,
        CAVARLY = CAVALRY,
        SPECIAL_HORSE = CAVALRY,
        SIEGE = MECHANIC,
        SPECIAL_WEAPON = MECHANIC,
        // All soldier types together, as the plan's capacity sums them.
        NONE = ALL,
        // The whole army that can go on a raid (SearchEnemy).
        SHIP = ALL,
        eSOLIDER_ATTACK = 6,
        eSOLIDER_POPULATION = 7,
    }

    public enum eGM_COMMAND
    {
        ROULETTE_TICKET_NORMAL = 0,
        ROULETTE_TICKET_SPECIAL = 1,
        ROULETTE_RESET = 2,
        ROULETTE_RESET_TIME = 3,
        ROULETTE_RESET_ALL_USER = 4
    }

    public enum eITEM_KIND_TYPE
    {
        KIND_TICKET_NORMAL = 20000,
        KIND_TICKET_SPECIAL = 20001,
    }

    public enum eITEM_BOX
    {
        eITEM_BOX_CASH = 0,
        eITEM_BOX_EXPLOIT = 1,
        eITEM_BOX_COMPOSE = 2,
        eITEM_BOX_RUNES = 3,
        eITEM_BOX_GENERAL = 4,
        CASH = eITEM_BOX_CASH,
        CASH_BOX = eITEM_BOX_CASH,
        EXPLOIT = eITEM_BOX_EXPLOIT,
        EXPLOIT_BOX = eITEM_BOX_EXPLOIT,
        COMPOSE = eITEM_BOX_COMPOSE,
        // The rune reply's names of the boxes it shows as drawn: bought ones (the acquire dialog
        // offers another of the same), and the mailed bundle (nothing to buy again).
        FIXED = eITEM_BOX_CASH,
        RANDOM = eITEM_BOX_EXPLOIT,
        BUNDLE = eITEM_BOX_RUNES,
    }

    /// <summary>
    /// Item categories 0 to 13, plus KNIGHT_BUFF at 14. RUNE and ENUM_ITEMTYPE_TIME only rename
    /// TYPE_RUNES (0) and TYPE_TIME (9).
    /// </summary>
    public enum eITEM_TYPE
    {
        TYPE_RUNES = 0,
        TYPE_BOX = 1,
        TYPE_WORKER = 2,
        TYPE_MONEY = 3,
        TYPE_GEM = 4,
        TYPE_EXPLOIT = 5,
        TYPE_TICKET = 6,
        TYPE_ITEM = 7,
        TYPE_MATERIAL = 8,
        TYPE_TIME = 9,
        TYPE_BOOST = 10,
        TYPE_SOLDIER = 11,
        TYPE_GENERAL = 12,
        TYPE_ETC = 13,
        RUNE = TYPE_RUNES,
        ENUM_ITEMTYPE_TIME = TYPE_TIME,
        KNIGHT_BUFF = 14,
    }

    public enum eRUNE_DELETE
    {
        RUNE_DELETE_SELL = 0,
        RUNE_DELETE_COMPOSE = 1,
        RUNE_DELETE_COMPOSE_SUCCESS = 2,
        RUNE_DELETE_COMPOSE_FAIL = 3
    }

    public enum eCONQUEST_STATE
    {
        E_CONQUEST_STATE_WAITING = 0,
        E_CONQUEST_STATE_INPROGESS = 1,
        READIED = 2,
    }
	
    public const int ITEM_KIND_HORSE = 56;      // 준마 코드
	
    /// <summary>
    /// IMMEDIATE_ commands stored as a byte, starting at 1 and counting up implicitly to
    /// IMMEDIATE_SIEGE_UPGRADE at 9. IMMEDIATE_NOT_USED still holds 6; removing it would shift
    /// MAKEITEM, HORSE and SIEGE_UPGRADE down by one.
    /// </summary>
    public enum eCASHCOMMAND_TYPE : byte
    {
    	IMMEDIATE_RICE = 1,
    	IMMEDIATE_TREE,
    	IMMEDIATE_BUILD,
    	IMMEDIATE_UNITUPGRADE,
    	IMMEDIATE_WEAPONUPGRADE,
    	IMMEDIATE_NOT_USED,
    	IMMEDIATE_MAKEITEM,
    	IMMEDIATE_HORSE,
    	IMMEDIATE_SIEGE_UPGRADE,
    }

    /// <summary>
    /// Commands in a byte, grouped into three blocks. The base block counts up implicitly from
    /// EMPTY 0 to NO_REMOVE_TYPE 9, and NOT_USED_01 holds 4 so that UPGRADE_TYPE stays 5. The
    /// cancel block starts at CANCEL_TYPE_MIN 100 and the pre-complete block at PRE_COMPLETE_MIN
    /// 200. The highest value, 208, stays under the byte limit of 255.
    /// </summary>
    public enum eCOMMAND_TYPE : byte
    {
        EMPTY = 0,
    	BUILD_TYPE        ,
    	EXTEND_TYPE       ,
    	REMOVE_TYPE       ,
    	NOT_USED_01       ,
    	UPGRADE_TYPE      ,
    	ITEMUPGRADE_TYPE  ,
    	REINFORCE_TYPE    ,
    	SIEGE_UPGRADE_TYPE,
        NO_REMOVE_TYPE    ,    

    	/// <summary>
    	/// Cancels count on from 100: BUILD 101, EXTEND 102, NOT_USED_02 103, UPGRADE 104, ITEMMAKE
    	/// 105, ITEMUPGRADE 106, REINFORCE 107, REMOVEBUILING 108 and SIEGE_UPGRADE 109. The gap to
    	/// the base command is not fixed: BUILD_TYPE 1 pairs with 101, but UPGRADE_TYPE 5 pairs
    	/// with 104. Match cancels by name, not by adding 100.
    	/// </summary>
    	CANCEL_TYPE_MIN = 100,
    	BUILD_CANCEL_TYPE,
    	EXTEND_CANCEL_TYPE,
    	NOT_USED_02,
    	UPGRADE_CANCEL_TYPE,
    	ITEMMAKE_CANCEL_TYPE,
    	ITEMUPGRADE_CANCEL_TYPE,
    	REINFORCE_CANCEL_TYPE,
    	REMOVEBUILING_CANCEL_TYPE,
    	SIEGE_UPGRADE_CANCEL_TYPE,

    	/// <summary>
    	/// Pre-complete kinds count on from 200 in the same order as the cancel block, minus its
    	/// removal entry. They end at PRE_COMPLETE_SIEGE_UPGRADE_TYPE 208.
    	/// </summary>
    	PRE_COMPLETE_MIN = 200,
    	PRE_COMPLETE_BUILD_TYPE,
    	PRE_COMPLETE_EXTEND_TYPE,
    	NOT_USED_03,
    	PRE_COMPLETE_UPGRADE_TYPE,
    	PRE_COMPLETE_ITEMMAKE_TYPE,
    	PRE_COMPLETE_ITEMUPGRADE_TYPE,
    	PRE_COMPLETE_REINFORCE_TYPE,
        PRE_COMPLETE_SIEGE_UPGRADE_TYPE,
        NONE = EMPTY,
        BUILD = BUILD_TYPE,
        BUILDING = BUILD_TYPE,
        CREATE = BUILD_TYPE,
        BUILD_CREATE = BUILD_TYPE,
        BUILD_NEW = BUILD_TYPE,
        COMMAND_TYPE_BUILD = BUILD_TYPE,
        EXTEND = EXTEND_TYPE,
        /// <summary>
        /// The aliases do not follow the base names' wording. UPGRADE, BUILD_UP, BUILD_UPGRADE and
        /// COMMAND_TYPE_BUILDING_UPGRADE are EXTEND_TYPE (2), while EXPAND, COMMAND_TYPE_UPGRADE
        /// and UNIT_UPGRADE are UPGRADE_TYPE (5). Likewise, REPAIR is REINFORCE_TYPE (7) but
        /// COMMAND_TYPE_REPAIR is NO_REMOVE_TYPE (9). Check which value an alias resolves to before
        /// using it.
        /// </summary>
        EXPAND = UPGRADE_TYPE,
        DESTROY = REMOVE_TYPE,
        COMMAND_TYPE_CLOSEDOWN = REMOVE_TYPE,
        UPGRADE = EXTEND_TYPE,
        BUILD_UP = EXTEND_TYPE,
        BUILD_UPGRADE = EXTEND_TYPE,
        COMMAND_TYPE_UPGRADE = UPGRADE_TYPE,
        COMMAND_TYPE_BUILDING_UPGRADE = EXTEND_TYPE,
        ITEM_UPGRADE = ITEMUPGRADE_TYPE,
        UPGRADE_ITEM = ITEMUPGRADE_TYPE,
        REINFORCE = REINFORCE_TYPE,
        BUILD_ENCANTMENT = REINFORCE_TYPE,
        SIEGE_UPGRADE = SIEGE_UPGRADE_TYPE,
        UNIT_UPGRADE = UPGRADE_TYPE,
        UPGRADE_TROOPS = UNIT_UPGRADE,
        REPAIR = REINFORCE_TYPE,
        COMMAND_TYPE_REPAIR = NO_REMOVE_TYPE,
        COMMAND_TYPE_BUILDING_REPAIR = REPAIR,
        RECRUIT_TROOPS = REINFORCE_TYPE,
        CREATE_UNIT = BUILD_TYPE,
        UPGRADE_FACILITY = UPGRADE_TYPE,
        COMMAND_TYPE_CASH_UPGRADE = SIEGE_UPGRADE_TYPE,
        BUILD_CHANGE = REINFORCE_TYPE,
        TOWER = ITEMUPGRADE_TYPE,
        HIRE_GENERAL = SIEGE_UPGRADE_TYPE,
        NATURAL_REMOVE_CANCEL = REMOVEBUILING_CANCEL_TYPE,
        BUILDING_CREATE_COMPLETE = BUILD_TYPE,
        BUILDING_UPGRADE_COMPLETE = EXTEND_TYPE,
        BUILDING_REPAIR_COMPLETE = REINFORCE_TYPE,
        BUILDING_REMOVE_COMPLETE = REMOVE_TYPE,
        BARRACK_UNIT_UPGRADE_COMPLETE = UPGRADE_TYPE,
        SIEGE_UNIT_UPGRADE_COMPLETE = SIEGE_UPGRADE_TYPE,
        /// <summary>
        /// TREATMENT_COMPLETE 25 and eHUCKSTER to ePACKAGE_PRODUCE (30 to 32) are the only names in
        /// this alias block with new numbers. The eCHANGE_TERRITORY names reuse cancel values 101,
        /// 102 and 107.
        /// </summary>
        TREATMENT_COMPLETE = 25,
        eCHANGE_TERRITORY = BUILD_CANCEL_TYPE,
        eCHANGE_TERRITORY2 = EXTEND_CANCEL_TYPE,
        eCHANGE_TERRITORY3 = REINFORCE_CANCEL_TYPE,
        eCHANGE_TERRITORY3_CANCEL = REINFORCE_CANCEL_TYPE,
        eHUCKSTER = 30,
        eHUNTING_PRODUCE = 31,
        ePACKAGE_PRODUCE = 32,
    }
    	
    public const int MAX_UNIT_LEVEL = 50;
    public const int BUILDING_OWN_MAX = 250;
    public const int FIRST_BUILDING_MAX = 15;
    public const int MAX_RECIPE_ITEM = 3;
    public const int MAX_ORDER_ITEM = 10;
    public const int GUILD_CHAT_LIST_MAX = 50;
    /// <summary>
    /// Roof colors are numbered 1 to 11 as bytes, so 0 matches no color.
    /// </summary>
    public const byte ROOFCOLOR_RED        = 1;
    public const byte ROOFCOLOR_ORANGE     = 2;
    public const byte ROOFCOLOR_YELLOW     = 3;
    public const byte ROOFCOLOR_GREEN      = 4;
    public const byte ROOFCOLOR_BLUE       = 5;
    public const byte ROOFCOLOR_VIOLET     = 6;
    public const byte ROOFCOLOR_WINE       = 7;
    public const byte ROOFCOLOR_WHITE      = 8;
    public const byte ROOFCOLOR_GRAY       = 9;
    public const byte ROOFCOLOR_BLACK      = 10;
    public const byte ROOFCOLOR_BROWN      = 11;
    public const int ITEM_OWN_MAX = 100;
    
    /// <summary>
    /// BUILDED is 0, so an eBUILD_STATUS that was never set reads as BUILDED.
    /// </summary>
    public enum eBUILD_STATUS
    {
        BUILDED    = 0,    //BUILDED
        BUILDING   = 1,   //BUILING
        EXTENDING  = 2,  //EXTENDING
        REINFORCING = 3,
        REINFORCED = 4								
    }
    
    /// <summary>
    /// Keys of the battle notices (SetSystemNotifyMessage) that the simulator sends by name.
    /// </summary>
    public static class eSystemMessage
    {
        /// <summary>An enemy put a unit of type 2 on the field.</summary>
        public const int UNIT_DEPLOY = 53;
    }

    /// <summary>
    /// SUCCESS through MISS take 0 to 3 implicitly, and MAGIC_ERROR_CASTLIMIT is set to 4, right
    /// after MISS. MAGIC_SUCCESS and MAGIC_ERROR_COOLTIME only rename 0 and 1.
    /// </summary>
    public enum eMAGIC_RESULT
    {
    	SUCCESS,
    	COOLTIME,
    	NO_TARGET,
    	MISS,
    	MAGIC_SUCCESS = SUCCESS,
    	MAGIC_ERROR_COOLTIME = COOLTIME,
    	MAGIC_ERROR_CASTLIMIT = 4,
    }
    
    public const int BARRACK_DEFFENCE_NUM = 16;
    public const int MAX_REINFORCEMENT_COUNT = 50;
    
    public const int RUNE_MAKE_MAX = 11;
    public const int RUNE_UNIT_SLOT_MAX = 6;
    public const int RUNE_SET_MAX = 2;
    public const int RUNE_DELETE_MAX = 6;
    public const int RUNE_COUNT_MAX = 300;
    public const int MAX_SELECT_UNIT_COUNT = 4;
    public const int DEFAULT_DAY_GUARD_TIME_SEC = 24 * 60 * 60;     // 24h ... default day guard (sec)
    public const int BEACONUNIT_KIND_BATTLE_USE_MAX = 1;
    public const int PVP_GUILDBATTLE_GENERAL_COUNT = 6;

    // rune const
    public enum eRUNEATB :  int
    {
        /// <summary>
        /// Rune attributes as bit flags. Each distinct value from RUNEATB_SIEGE 1 up to
        /// AT_ADD_FRIENDLY_UNIT 524288 (2 to the 19th) is its own power of two, so one int can
        /// carry several at once. For example, SIEGE | ATTACK gives 1 + 32 = 33, and (atb &amp;
        /// ATTACK) != 0 tests a single bit.
        /// </summary>
        RUNEATB_NONE		= 0,
        RUNEATB_SIEGE		= 1,
        RUNEATB_STRATEGY 	= 2,
        RUNEATB_GENERAL	 	= 4,
        RUNEATB_SOLDIER		= 8,
        RUNEATB_BUILDING	= 16,
        ATTACK				= 32,
        DEFENCE				= 64,
        ARROWHEAD			= 128,
        CIRCLE				= 256,
        RHOMBUS				= 512,
        SIEGE = RUNEATB_SIEGE,
        STRATEGY = RUNEATB_STRATEGY,
        GENERAL = RUNEATB_GENERAL,
        SOLDIER = RUNEATB_SOLDIER,
        BUILDING = RUNEATB_BUILDING,
        ATB_ATTACK = ATTACK,
        ATB_DEFENCE = DEFENCE,
        /// <summary>
        /// The bits above RHOMBUS keep doubling. A new attribute needs the next free power,
        /// 1048576, because reusing a lower one would merge it with an existing flag in any OR.
        /// </summary>
        BATTLE = 1024,
        CONQUEST = 2048,
        MAGIC = 4096,
        PERSONAL = 8192,
        ATB = 16384,
        ATB_HERO_ATTACK = 32768,
        ATB_HERO_ATTACK_PVP = 65536,
        ATB_MASTER = 131072,
        AT_ADD_BATTLE_UNIT = 262144,
        AT_ADD_FRIENDLY_UNIT = 524288,
    }
    
    public const int RUNE_PARAM_TYPE_MAX = 5;
    
    /// <summary>
    /// Slot numbers: 0 for the inventory, 1 for strategy and 100 for siege. The numbers between 1
    /// and 100 have no name.
    /// </summary>
    public enum eRUNE_UNIT_SLOT_NUM : int
    {
        SLOT_INVENTORY = 0,
        SLOT_STRATEGY_NUM = 1,
        SLOT_SIEGE_NUM = 100
    }
    
    public enum eRUNE_STATE : int
    {
        STATE_INVENTORY = 0,
        STATE_UNIT = 1
    }

    /// <summary>
    /// These are const strings, so they can serve as switch case labels. C# copies them into every
    /// assembly that uses them at compile time, so changing one needs a rebuild of that code too.
    /// </summary>
    public const string UI_EXAMPLE							= "Example";
    public const string UI_LOBBY						    = "Lobby3";
    public const string UI_LOBBYSTRATEGY					= "Lobby_Strategy";
    public const string UI_LOBBYCASTLE						= "Lobby_Castle";
    public const string UI_PVP_FREEROOMLIST					= "PVP_FreeRoomList2";				// 자유대전 방 리스트
    public const string UI_UNITCONDITION					= "UnitCondition_New3";
    public const string UI_PVP_RANKINGSTART					= "pvp_rankingstart";
    public const string UI_PVP_RANKINGSTART_NEW				= "pvp_rankingstart3";
    public const string UI_PVP_GENERALCHANGE				= "pvp_GeneralChange";
    public const string UI_GENERALINFO_HALF					= "generalinfo_half4";
    public const string UI_GENERALLIST						= "PVP_GeneralList";
    public const string UI_LOBBY_GENERALLIST                = "Lobby_GeneralList";
    public const string UI_SELECTED_GENERALINFO				= "Selected_GeneralInfo";
    public const string UI_GUILD							= "Guild_New4";
    public const string UI_BATTLERECORD                     = "battlerecord_new2";
    public const string UI_ATTACKMAIN_PVP					= "AttackMain_PVP11";		// 포위전공격시 메인
    public const string UI_ATTACKMAIN_CASTLE				= "AttackMain_New7";		// 성주공격화면
    public const string UI_MAINDLG							= "yMainUI_New9";			// Example, lobby에서 사용하는 공용 메인 dlg
    public const string UI_PVP_MAINUI						= "PVP_MainUI6";
    public const string UI_GUILD_MEMBERSETTING				= "guild_membersetting2";	
    public const string UI_PVP_FREEROOM						= "PVP_FreeRoom2";		    // 자유대전 방 Dlg
    public const string UI_PVP_MAKEROOM						= "PVP_MakeRoom2"; 		    // 자유대전 방 만들기 Dlg
    public const string UI_PVP_MYINFO						= "PVP_MyInfo";
    public const string UI_QUESTTALK						= "QuestTalk_Dialogue_New5";
    public const string UI_NPC_GUID							= "SoldierMakeGuide_New";
    public const string UI_TOURNAMENT		                = "PVP_Tournament";
    public const string UI_RANKINGLIMIT		                = "pvp_ranking_limit";
    public const string UI_GENERALCHANGE					= "GeneralChange";
    public const string UI_QUESTLABEL                       = "QuestLabel_New";
    
    public const string UI_LOADING_NEWFIRST = "Loadingnew_First3";
    
    public const string UI_MY_UNITLIST = "PVP_UnitList";
    
    // 매칭 화면
    public const string UI_FINDING_ENEMY = "FindingEnemy_NEW2";   // 포위전 매칭 화면.
    
    public const string UI_PVP_SELECTED_UNIT = "pvp_selected_unitinfo"; // 유닛 상세 보여주는 화면
    
    
    public const string UI_ROULETTE = "Roulette";

    public const string UI_RUNEDRAG = "RunesDrag";
    public const string UI_RANKING_REWARD = "Ranking_Reward";
    public const string UI_RANKING_REWARD_HELP = "Ranking_Reward_Info";
    public const string UI_ROULETTE_AFTER = "Roulette_After";
    public const string UI_PVP_BUILDSELECT	= "PVP_BuildSelect_New4";

    public const string UI_GM_DEBUG = "GM_Debug";

    public const string PREFABNAME_RUNE_DRAG = "Interface/RunesSelect_Drag";
    public const string PREFABNAME_RUNE = "Interface/RunesSelect";
    public const string PREFABNAME_RUNE_STATS = "Interface/RunesStats";

    /// <summary>
    /// IsRTSNaturalPlayer tests uid == -1, while IsRTSCpu tests uid &lt;= -2. Every uid of -2 or
    /// lower therefore counts as a CPU, not only -2 itself.
    /// </summary>
    public const int BATTLE_NATURAL_PLAYER				= -1;
    public const int BATTLE_CPU							= -2;
    public const int BATTLE_PLAYER_MAX					= 11;			///< (RTS 타입) -1/-2 특수값을 제외하고 동시 접속 가능한 최대 유저수. 
    
    /// <summary>
    /// DONTFINDPATH and ACTION_ATTACK are both -10000, and ACTION_MOVE is -1. A -10000 can mean
    /// either of the first two, depending on where it is read.
    /// </summary>
    public const int DONTFINDPATH						= -10000;
    
    public const int ACTION_ATTACK						= -10000;
    public const int ACTION_MOVE						= -1;

    public const int CPU_ATTACK							= 1000;
    public const int CPU_ATTACK_ALL						= 2000;	

    public const int GENERAL_MAX_NUM					= 3;	    ///< 한 유저가 참조할 수 있는 최대 장수 수.

    public const int PLAYWAIT_SEC                       = 90;
                   
    public const int PLAYTIME_SEC                       = 180;      // 일반 RTS 방 제한 시간
                   
    /// <summary>
    /// Declared public static rather than const, so any code can change it while running.
    /// PLAYTIME_SEC_PVP_LASTSHOW below is 10 less (1000000 − 999990); changing one without the
    /// other changes that gap.
    /// </summary>
    public static float PLAYTIME_SEC_PVP                = 1000000f; // '자유 대전', '랭킹 대전' 방 제한 시간
    
    public static float PLAYTIME_SEC_PVP_LASTSHOW       = 999990f; // '자유 대전', '랭킹 대전' 방 Lastsec Error 제외값
    
    public const int IGNORE_TUTORIAL					= -10000000;
    
    /// <summary>
    /// GUEST_UID is -10000, which is at or below BATTLE_CPU (-2), so IsRTSCpu returns true for it.
    /// </summary>
    public const long GUEST_UID							= -10000;
 
    // 자원 채취 가능 거리
    public const float RESOURCE_AREA_DISTANCE			= 8f; 

    public const int ROULETTE_SLOT_MAX = 8;
    public const int STORE_PACKAGE_GENERAL_MAX = 6;
    public const int STORE_PACKAGE_RUNE_MAX = 10;
    public const int PUSH_RANKING_REWARD_TIME = 82810000;

    // 기기 성능 점수
    public const float SYSTEM_SCORE_MEMORY = 30f;
    /// <summary>
    /// Together with SYSTEM_SCORE_MEMORY above, the five weights add up to 30 + 20 + 30 + 10 + 10 =
    /// 100. That is the same scale as SYSTEM_QUALITY_HIGH 90 and SYSTEM_QUALITY_MID 70.
    /// </summary>
    public const float SYSTEM_SCORE_GRAPHICMEMORY = 20f;
    public const float SYSTEM_SCORE_CORE = 30f;
    public const float SYSTEM_SCORE_TEXTURE = 10f;
    public const float SYSTEM_SCORE_SCREEN = 10f;
    public const int SYSTEM_BEST_MEMORY = 2600;
    public const int SYSTEM_BEST_GRAPHICMEMORY = 1024;
    public const int SYSTEM_BEST_CORE = 8;
    public const int SYSTEM_BEST_TEXTURE = 8192;
    public const long SYSTEM_BEST_SCREEN = 3686400;
    public const float SYSTEM_QUALITY_HIGH = 90f;
    public const float SYSTEM_QUALITY_MID = 70f;

    public const int MAX_GENERAL_TABLE = 7;
    public const int MAX_GENERAL_PLAY = 6;
    public const byte MAX_GENERAL_TARGETING = 10;

    public const int UPGRADE_ENABLE_HORSE = 7001;
    public const int UPGRADE_REINFORCE_HORSE = 7002;
    public const int UPGRADE_ENABLE_ENGINEER = 7003;
    public const int UPGRADE_STATUS_SWORD = 7004;
    public const int UPGRADE_STATUS_SWORD2 = 7005;
    public const int UPGRADE_CHANGE_HEAVYMAN = 7006;
    public const int UPGRADE_STATUS_BOW = 7007;
    public const int UPGRADE_STATUS_BOW2 = 7008;
    public const int UPGRADE_STATUS_ARMOR = 7009;
    public const int UPGRADE_STATUS_ARMOR2 = 7010;
    public const int UPGRADE_ENABLE_CALTROP = 7011;
    public const int UPGRADE_STATUS_PLATING = 7012;
    public const int UPGRADE_STATUS_PLATING2 = 7013;
    public const int UPGRADE_STATUS_CANNON = 7014;
    public const int UPGRADE_STATUS_CANNON2 = 7015;
    public const int UPGRADE_STATUS_BOOST = 7016;
    public const int UPGRADE_STATUS_BOOST2 = 7017;
    public const int UPGRADE_REINFORCE_MILL = 7018;
    public const int UPGRADE_ENABLE_FLAGMAN = 7019;
    public const int UPGRADE_ENABLE_GAEMAMUSA = 7020;

    /// <summary>
    /// The numbers are not in the order of the names: HEAL 11, DECEIVE 12, STUN 13. GetMagicKind
    /// maps the three magic names to them and anything else to MAGIC_NONE 0.
    /// </summary>
    public const int MAGIC_NONE = 0;
    public const int MAGIC_HEAL = 11;
    public const int MAGIC_STUN = 13;
    public const int MAGIC_DECEIVE = 12;

    /// <summary>
    /// Natural 0 and four nations 1 to 4. The upper-case aliases only rename 1, 2 and 3.
    /// </summary>
    public enum eNation
    {
        Natural = 0,
        Koguryu = 1,
        BaekJe = 2,
        SilLa = 3,
        HouYan = 4,
        HIGHCOUNTRY = Koguryu,
        BEAKJE = BaekJe,
        SHILLA = SilLa,
    };

    /// <summary>
    /// 플레이어들의 벙커 리소스 비축량을 나타내는 등급들.
    /// </summary>
    public enum ePlunderGrade
    {
        /// <summary>
        /// Grades run from PG_1 = 1 to PG_8 = 8, so PG_MAX is 9: one past the last grade rather
        /// than the number of grades. No grade is 0.
        /// </summary>
        PG_1 = 1,
        PG_2,
        PG_3,
        PG_4,
        PG_5,
        PG_6,
        PG_7,
        PG_8,
        PG_MAX
    }

    // 리소스 종류
    public enum eResourceType
    {
        /// <summary>
        /// Invalid is -1, so Rice takes 0, and an eResourceType that was never set reads as Rice,
        /// not Invalid. Rice, Tree, Stone and Iron are 0 to 3, and the four Collect kinds are 4 to
        /// 7.
        /// </summary>
        Invalid = -1,

        Rice,
        Tree,
        Stone,
        Iron,

        RiceCollect,
        TreeCollect,
        ItemCollect,
        HorseCollect,
        /// <summary>
        /// Every upper-case alias here renames Rice (0) or Tree (1). STORE_RICE at 8 and the names
        /// after it, up to EXTRACTION_DEFENCE 13, continue right after HorseCollect 7.
        /// </summary>
        RICE = Rice,
        RESOURCE_RICE = Rice,
        eRESOURCE_TYPE_RICE = Rice,
        FOOD = Rice,
        GOLD = Rice,
        Golda = Rice,
        RES_GOLD = Rice,
        R_RESOURCE = Rice,
        TREE = Tree,
        RESOURCE_TREE = Tree,
        W_RESOURCE = Tree,
        STORE_RICE = 8,
        STORE_TREE = 9,
        HORSE = 10,
        ETC = 11,
        EXTRACTION_ATTACK = 12,
        EXTRACTION_DEFENCE = 13,
    };
    
    /// <summary>
    /// NONE 0, the four compass points E, W, S, N at 1 to 4, and the diagonals NE, SE, SW, NW at 5
    /// to 8.
    /// </summary>
    public enum eDIRECTION
    {
        NONE,
        E,
        W,
        S,
        N,
        NE,
        SE,
        SW,
        NW,
        EAST = E,
        WEST = W,
        NORTH_EAST = NE,
        SOUTH_EAST = SE,
        SOUTH_WEST = SW,
        /// <summary>
        /// The screen-side names reuse compass values rather than adding new ones: UP is E (1),
        /// RIGHT is SE (6), DOWN is SW (7) and LEFT is W (2).
        /// </summary>
        UP = E,
        RIGHT = SE,
        DOWN = SW,
        LEFT = W,
    }

    /// <summary>
    /// Unit categories. Invalid is -1 and Soldier starts at 1, so no member is 0 and
    /// default(eUnitType) has no name. The base members run Soldier 1, General 2, Building 3,
    /// Mechanic 4, Decoration 5, Road 6, HuntMonster 7 and SubUnit 8.
    /// </summary>
    public enum eUnitType
    {
        Invalid = -1,

        Soldier = 1,
        General,
        Building,
        Mechanic,
        Decoration,
        Road,
        HuntMonster,
        SubUnit,
        GENERAL = General,
        SOLDIER = Soldier,
        BUILDING = Building,
        SIEGE = Mechanic,
        Monster = HuntMonster,
        /// <summary>
        /// Explicit sub-kinds continue without gaps from INFANTRY 9 to UNIT_RANGE 29. The
        /// mixed-case names Infantry and Cavalry share 9 and 10 with their upper-case forms.
        /// </summary>
        INFANTRY = 9,
        Infantry = INFANTRY,
        CAVALRY = 10,
        Cavalry = CAVALRY,
        ARCHER = 11,
        RIDER = 12,
        Artillery = 13,
        ROBOT = 14,
        WARRIER = 15,
        FARM = 16,
        RICE = 17,
        RICE_FIELD = 18,
        OBJECT = 19,
        Small = 20,
        BUT_ROCK = 21,
        BUT_SOIL = 22,
        BUT_TOWN = 23,
        SIEGE_TOWER = 24,
        SIEGE_WALL = 25,
        UNIT_HEAL = 26,
        UNIT_MELEE = 27,
        UNIT_OBJ = 28,
        UNIT_RANGE = 29,
    };

    /// <summary>
    /// Every value here is negative, -1 to -7 and -10, while every KIND_ constant is zero or above,
    /// so none of them equals a kind number. -8 and -9 have no name.
    /// </summary>
    public enum eUsemapUnitType
    {
        AnyUnit = -1,
        Soldier = -2,
        General = -3,
        Mechanic = -4,
        Building = -5,
        Man = -6,
        ManButNotEtcUnit = -7,
        GetServerValueChecker = -10,
    };

    /// <summary>
    /// Same names and numbers as the first five eUsemapUnitType members (-1 to -5), so a cast
    /// between the two keeps both the number and the name.
    /// </summary>
    public enum eCoolDieType
    {
        AnyUnit = -1,
        Soldier = -2,
        General = -3,
        Mechanic = -4,
        Building = -5,
    };

    /// <summary>
    /// Reserve lists: QUEST 0, BEACON_ATTACKER 1, BEACON_DEFENDER 2 and NORMAL 3, so RUT_MAX is 4,
    /// the count of lists.
    /// </summary>
    public enum eReserveUnitType
    {
        RUT_QUEST = 0,
        RUT_BEACON_ATTACKER,
        RUT_BEACON_DEFENDER,
        RUT_NORMAL,
        RUT_MAX,
        eRUT_QUEST = RUT_QUEST,
        QUEST_SUPPORT_UNIT = RUT_QUEST,
        questUnit = RUT_QUEST,
        basic = RUT_NORMAL,
        // Generals and mechanics are reserved among the player's normal units (the reserve has
        // RUT_MAX lists).
        eRUT_GENERAL = RUT_NORMAL,
        /// <summary>
        /// eRUT_UNIT 6, questItem 7 and reserved 8 lie above RUT_MAX (4), so none is a valid index
        /// into an array of RUT_MAX entries. SELECTED and MECHANIC only rename RUT_NORMAL (3).
        /// </summary>
        eRUT_UNIT = 6,
        questItem = 7,
        reserved = 8,
        SELECTED = RUT_NORMAL,
        MECHANIC = RUT_NORMAL,
    }

    //---------------------------------------------------------
    // Global Value
    //---------------------------------------------------------

    private static Dictionary<string, int> dm;

    /// <summary>
    /// Animation names indexed by eAni value: index 0 is "None" and index 36 is "Skill_Pose",
    /// matching eAni from None 0 to SKILL_POSE 36. For example, strAniName[(int)eAni.Die] is "Die".
    /// A new eAni value needs an entry at the same index. The array text can differ from the enum
    /// name: ATTACK_LOOP gives "Attack_Loop". As a public static array, its entries can be replaced
    /// at run time.
    /// </summary>
    public static string[] strAniName = new string[]
    {
        "None", "Start", "Idle", "Idle2", "Idle3", "Idle_l", "Stay", "Walk", "Walk2", "Run",
        "Attack", "Skill", "Skill2", "Skill3", "Skill4", "Skill5",
        "Casting", "Casting2", "Casting3", "Casting4", "Casting5",
        "Freezing", "Trap", "Work", "Die",
        "Attack2", "Attack3", "Attack4", "Attack5", "Stun", "Outward", "Ani01", "Ani02", "Attack_Loop",
        "Appear_Right", "Skill_Ready", "Skill_Pose"
    };

    /// <summary>
    /// Simulation timing read across the simulator. The defaults agree with each other: 20 frames
    /// per second means 1 / 20 = 0.05 seconds per update, with 5 updates per sync. SetSimulatorFPS
    /// replaces all three.
    /// </summary>
    public static int SIMULATOR_FPS = 20;
    public static float SIMULATOR_UPDATETIME = 0.05f;
    public static int SIMULATOR_SYNC = 5;
    /// <summary>
    /// Computed once, when the class is first initialized: 20 / 3 = 6 by integer division.
    /// SetSimulatorFPS does not recompute it, so it stays 6 after the frame rate changes.
    /// </summary>
    public static int CULLING_MOD_VALUE = SIMULATOR_FPS / 3;

    public static char[] DEBUG_TOUCH_NUM = new char[] { '\u0004', '\u0002', '\u0003', '\u0004' };

    /// <summary>
    /// Splits one sync interval of battle_frame_ms milliseconds into persyncframe updates and
    /// derives the step and frame rate from that. With 250 and 5, the step is 250 / 5 × 0.001 =
    /// 0.05 s and the FPS is (int)(1 / 0.05 + 0.5) = 20. With 100 and 3, the step is about 0.0333 s
    /// and the FPS is (int)(30.0 + 0.5) = 30.
    /// </summary>
    public static void SetSimulatorFPS(int battle_frame_ms, int persyncframe)
    {
        SIMULATOR_SYNC = persyncframe;
        // Float division keeps the fraction; with ints, 100 / 3 would give 33 ms. If persyncframe
        // is 0, the quotient is infinity, so the step becomes infinity and the next line yields an
        // FPS of 0.
        SIMULATOR_UPDATETIME = (float)battle_frame_ms / (float)persyncframe * 0.001f;
        // Adding 0.5 before the int cast rounds to the nearest whole rate instead of truncating.
        // This matters because a step near 0.0333 s can give 29.99… rather than 30 after float
        // error.
        SIMULATOR_FPS = (int)(1f / SIMULATOR_UPDATETIME + 0.5f);
    }

	/// <summary>
	/// Maps a magic name with an exact, case-sensitive string switch: "heal" gives 11, but "Heal"
	/// gives MAGIC_NONE 0. A null name matches no case and also returns 0, without throwing.
	/// </summary>
	public static int GetMagicKind(string magicName) 
	{
		switch( magicName )
		{
			case "heal": return MAGIC_HEAL;
			case "stun": return MAGIC_STUN;
			case "deceive": return MAGIC_DECEIVE;
			default:
				return MAGIC_NONE;
		};
	}
	
	/// <summary>
	/// True for only two pairings. The first is a KIND_CAMP (9) with a KIND_BARRACK (10) or
	/// KIND_TEMPLE (12); the second is a KIND_CAVALRYCAMP (41) with a KIND_HORSEHOUSE (40). Any
	/// other pair is false, such as a cavalry camp with a barrack, or a KIND_BEACON with anything.
	/// </summary>
	public static bool CanCampUseBarrack(int campKind, int barrackKind)
    {
    	if(KIND_CAMP == campKind)
    	{
			if(KIND_BARRACK == barrackKind || KIND_TEMPLE == barrackKind)
				return true;
		}
		if(KIND_CAVALRYCAMP == campKind)
		{
			if(KIND_HORSEHOUSE == barrackKind)
				return true;
		}
		return false;
	}

    /// <summary>
    /// Thirteen kinds, among them KIND_CATAPULT_PVP and KIND_CALTROP, but no general and no worker.
    /// IsSoldier differs: it adds the two workers, KIND_POONGSAN and KIND_PVP_SCOUT, and drops the
    /// catapult and the caltrop.
    /// </summary>
    public static bool IsCanFightUnit(int kind)
    {
        switch (kind)
        {
            case KIND_SWORDMAN:
            case KIND_ARCHER:
            case KIND_HEAVYMAN:
            case KIND_MONK:
            case KIND_CAVALRYMAN:
            case KIND_GAEMAMUSA:
            case KIND_FLAGMAN:
            case KIND_FOURDEVAS:
            case KIND_ENGINEER:
            case KIND_CATAPULT_PVP:
            case KIND_SPY:
            case KIND_FIREBAT:
            case KIND_CALTROP:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Fifteen foot-unit kinds, workers included. IsCanClimbStair builds on this test;
    /// IsCountSoldierUnit does not, so a KIND_WORKER passes here yet IsCountSoldierUnit returns
    /// false for it.
    /// </summary>
    public static bool IsSoldier(int kind)
    {
        switch (kind)
        {
            case KIND_SWORDMAN:
            case KIND_ARCHER:
            case KIND_HEAVYMAN:
            case KIND_MONK:
            case KIND_CAVALRYMAN:
            case KIND_GAEMAMUSA:
            case KIND_FLAGMAN:
            case KIND_FOURDEVAS:
            case KIND_ENGINEER:
            case KIND_SPY:
            case KIND_NPC_WORKER_PVP:
            case KIND_POONGSAN:
            case KIND_FIREBAT:
            case KIND_WORKER:
            case KIND_PVP_SCOUT:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// The six kinds with the consecutive numbers 1004 to 1009, KIND_SWORDMAN through
    /// KIND_GAEMAMUSA. KIND_FLAGMAN (1010) and all later kinds return false.
    /// </summary>
    public static bool IsHunter(int kind)
    {
        switch (kind)
        {
            case KIND_SWORDMAN:
            case KIND_ARCHER:
            case KIND_HEAVYMAN:
            case KIND_MONK:
            case KIND_CAVALRYMAN:
            case KIND_GAEMAMUSA:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// True only for KIND_GENERAL007 (1030). IsDisposableGeneral, IsSiegeNonSpendUnit and
    /// IsCanUseOnce_Siege make the same test, so all four give the same answer for every kind. They
    /// are still separate methods, so changing one does not change the others.
    /// </summary>
    public static bool IsKing(int kind)
    {
        return kind == KIND_GENERAL007;
    }

    /// <summary>
    /// KIND_WORKER 1024 and KIND_NPC_WORKER_PVP 1031. Both also pass IsSoldier and fail
    /// IsCountSoldierUnit.
    /// </summary>
    public static bool IsWorker(int kind)
    {
        switch (kind)
        {
            case KIND_WORKER:
            case KIND_NPC_WORKER_PVP:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Eleven kinds: the seven of IsBarrackUnit, the three of IsTampleUnit, and KIND_SPY. The same
    /// set is IsSoldier minus the two workers, KIND_POONGSAN and KIND_PVP_SCOUT. CanShowHPUnit
    /// builds on it.
    /// </summary>
    public static bool IsGeneralFollowUnit(int kind)
    {
        switch (kind)
        {
            case KIND_SWORDMAN:
            case KIND_ARCHER:
            case KIND_HEAVYMAN:
            case KIND_MONK:
            case KIND_CAVALRYMAN:
            case KIND_GAEMAMUSA:
            case KIND_FLAGMAN:
            case KIND_FOURDEVAS:
            case KIND_ENGINEER:
            case KIND_SPY:
            case KIND_FIREBAT:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Nine machine kinds, KIND_CATAPULT_PVP among them; that kind also passes IsCanFightUnit.
    /// IsForgeUnit holds all nine plus KIND_FIREWAGON_PVP.
    /// </summary>
    public static bool IsMechanic(int kind)
    {
        switch (kind)
        {
            case KIND_BOMBER:
            case KIND_DROPSHIP:
            case KIND_SIEGETOWER:
            case KIND_SIEGEBOMBER:
            case KIND_SOLDIERMOVER:
            case KIND_CATAPULT:
            case KIND_GATEDESTROYER:
            case KIND_CATAPULT_PVP:
            case KIND_BALLOON:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Twenty general kinds with scattered numbers: 1011 to 1015, 1021, 1022, 1030, 1033 to 1038
    /// and 1040 to 1045. A new general needs a case here; otherwise IsCanClimbStair and
    /// CanShowHPUnit will not count it as a general.
    /// </summary>
    public static bool IsGeneral(int kind)
    {
        switch (kind)
        {
            case KIND_GENERAL004:
            case KIND_GENERAL006:
            case KIND_GENERAL003:
            // KIND_GENERAL002 is declared as short. A short constant converts to int implicitly,
            // so it is valid as a case label in this int switch.
            case KIND_GENERAL002:
            case KIND_GENERAL005:
            case KIND_GENERAL001:
            case KIND_GENERAL999:
            case KIND_GENERAL007:
            case KIND_GENERAL008:
            case KIND_GENERAL009:
            case KIND_GENERAL010:
            case KIND_GENERAL011:
            case KIND_GENERAL012:
            case KIND_GENERAL013:
            case KIND_GENERAL014:
            case KIND_GENERAL015:
            case KIND_GENERAL016:
            case KIND_GENERAL017:
            case KIND_GENERAL018:
            case KIND_GENERAL019:
                return true;
            default:
                return false;
        }
    }

    public static bool IsDisposableGeneral(int iKind)
    {
        return iKind == KIND_GENERAL007;
    }

    /// <summary>
    /// KIND_FARM is 0, so besides farms, any kind left at the int default of 0 passes this test, as
    /// well as IsResourceFarm and IsBarrack.
    /// </summary>
    public static bool IsCapacityBuilding(int kind)
    {
        switch (kind)
        {
            case KIND_FARM:
            case KIND_PALACE:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Horse house, mill and KIND_TOWER01. The tower also passes IsDefenseTower, IsPvPDyeBuilding
    /// and IsBarrack.
    /// </summary>
    public static bool IsUpgradeBuilding(int kind)
    {
        switch (kind)
        {
            case KIND_HORSEHOUSE:
            case KIND_MILL:
            case KIND_TOWER01:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Nine kinds: the seven numbered 997 to 1003, plus KIND_FIREWAGON_PVP 1026 and KIND_MARIONETTE
    /// 4000.
    /// </summary>
    public static bool IsDefenseTower(int kind)
    {
        switch (kind)
        {
            case KIND_GOLDTURRET:
            case KIND_TOWER01:
            case KIND_FIREWAGON:
            case KIND_WATCHTOWER:
            case KIND_TURRET:
            case KIND_CROSSBOW:
            case KIND_ICETOWER:
            case KIND_FIREWAGON_PVP:
            case KIND_MARIONETTE:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// A wide group: both barricades, the six tree kinds (the same set as IsTree) and the moat.
    /// IsBarricade keeps only the two barricades.
    /// </summary>
    public static bool IsBarricadeBuilding(int kind)
    {
        switch (kind)
        {
            case KIND_BARRICADE:
            case KIND_QUICKTREE:
            case KIND_GIANTTREE:
            case KIND_BARRICADE2:
            case KIND_GIANTTREE2X2:
            case KIND_QUICKTREE2X2:
            case KIND_GIANTTREE3X3:
            case KIND_QUICKTREE3X3:
            case KIND_MOAT:
                return true;
            default:
                return false;
        }
    }

    public static bool IsBarricade(int kind)
    {
        switch (kind)
        {
            case KIND_BARRICADE:
            case KIND_BARRICADE2:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Seventeen kinds: all ten of IsBarrack, plus KIND_FIREWAGON, KIND_WATCHTOWER, KIND_CROSSBOW,
    /// KIND_BIG_CALTROP, KIND_NAJUNG, KIND_WORKSHOP and KIND_MARIONETTE.
    /// </summary>
    public static bool IsPvPDyeBuilding(int kind)
    {
        switch (kind)
        {
            case KIND_BARRACK:
            case KIND_TEMPLE:
            case KIND_FORGE:
            case KIND_PALACE:
            case KIND_TOWER01:
            case KIND_FIREWAGON:
            case KIND_WATCHTOWER:
            case KIND_CROSSBOW:
            case KIND_TRAP:
            case KIND_BIG_CALTROP:
            case KIND_NAJUNG:
            case KIND_SCHOOL:
            case KIND_WORKSHOP:
            case KIND_FARM:
            case KIND_HORSEHOUSE:
            case KIND_MILL:
            case KIND_MARIONETTE:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Ten building kinds: the barrack, temple, forge and school, plus KIND_FARM, KIND_PALACE,
    /// KIND_HORSEHOUSE, KIND_MILL, KIND_TOWER01 and KIND_TRAP. Every one of them also passes
    /// IsPvPDyeBuilding.
    /// </summary>
    public static bool IsBarrack(int kind)
    {
        switch (kind)
        {
            case KIND_BARRACK:
            case KIND_TEMPLE:
            case KIND_FORGE:
            case KIND_PALACE:
            case KIND_FARM:
            case KIND_SCHOOL:
            case KIND_HORSEHOUSE:
            case KIND_MILL:
            case KIND_TOWER01:
            case KIND_TRAP:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// KIND_CAMP, KIND_CAVALRYCAMP and KIND_BEACON. Only the first two appear in CanCampUseBarrack,
    /// so a beacon counts as a camp here but pairs with no barrack there.
    /// </summary>
    public static bool IsCamp(int kind)
    {
        switch (kind)
        {
            case KIND_CAMP:
            case KIND_BEACON:
            case KIND_CAVALRYCAMP:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// IsMoat and IsHitNoShake below make the same single test on KIND_MOAT (49). The moat also
    /// passes IsBarricadeBuilding.
    /// </summary>
    public static bool IsMoat(int kind)
    {
        return kind == KIND_MOAT;
    }

    /// <summary>
    /// Only the seven kinds 4001 to 4007. Trees, gold boxes and the other natural kinds fail this
    /// test, even though they pass IsNaturalObject.
    /// </summary>
    public static bool IsCanRemoveNaturalObj(int iKind)
    {
        switch (iKind)
        {
            case KIND_OBJECT_1:
            case KIND_OBJECT_2:
            case KIND_OBJECT_3:
            case KIND_OBJECT_4:
            case KIND_OBJECT_5:
            case KIND_OBJECT_6:
            case KIND_OBJECT_7:
                return true;
            default:
                return false;
        }
    }

    public static bool IsHitNoShake(int iKind)
    {
        return iKind == KIND_MOAT;
    }

    /// <summary>
    /// Nineteen kinds: objects 4001 to 4007, all six trees, both gold boxes, the pumpkin, the stone
    /// tower, the life tree and KIND_PVP_RICE. Because PVP rice is in the set, the kind that passes
    /// IsResourceObject also passes this test.
    /// </summary>
    public static bool IsNaturalObject(int kind)
    {
        switch (kind)
        {
            case KIND_OBJECT_1:
            case KIND_OBJECT_2:
            case KIND_OBJECT_3:
            case KIND_OBJECT_4:
            case KIND_OBJECT_5:
            case KIND_OBJECT_6:
            case KIND_OBJECT_7:
            case KIND_GIANTTREE2X2:
            case KIND_QUICKTREE2X2:
            case KIND_GIANTTREE3X3:
            case KIND_QUICKTREE3X3:
            case KIND_GOLDBOX:
            case KIND_GOLDBOX2:
            case KIND_PUMPKIN:
            case KIND_STONETOWER:
            case KIND_LIFETREE:
            case KIND_QUICKTREE:
            case KIND_GIANTTREE:
            case KIND_PVP_RICE:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// KIND_TRAP 2001, KIND_CALTROP 2002 and KIND_BIG_CALTROP 2003. Only the caltrop also passes
    /// IsCanFightUnit.
    /// </summary>
    public static bool IsTrap(int kind)
    {
        switch (kind)
        {
            case KIND_TRAP:
            case KIND_CALTROP:
            case KIND_BIG_CALTROP:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// The six tree kinds: QUICKTREE 25, GIANTTREE 26, and the 2x2 and 3x3 variants 42 to 45.
    /// KIND_LIFETREE 24 and KIND_HEALTREE are not in the set.
    /// </summary>
    public static bool IsTree(int kind)
    {
        switch (kind)
        {
            case KIND_GIANTTREE2X2:
            case KIND_QUICKTREE2X2:
            case KIND_GIANTTREE3X3:
            case KIND_QUICKTREE3X3:
            case KIND_QUICKTREE:
            case KIND_GIANTTREE:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// The union of IsTree, IsTrap and IsBarricade. The moat passes IsBarricadeBuilding but not
    /// this test, because IsBarricade holds only the two barricades.
    /// </summary>
    public static bool IsStreetBuilding(int kind)
    {
        return IsTree(kind) || IsTrap(kind) || IsBarricade(kind);
    }

    public static bool IsResourceObject(int kind)
    {
        return kind == KIND_PVP_RICE;
    }

    /// <summary>
    /// Farm, palace and mill. IsCapacityBuilding is the same set without the mill.
    /// </summary>
    public static bool IsResourceFarm(int kind)
    {
        switch (kind)
        {
            case KIND_FARM:
            case KIND_PALACE:
            case KIND_MILL:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// KIND_TOWERARCHER and KIND_SIEGETOWERARCHER. Both also pass IsNonTargetUnit, IsNonHitUnit,
    /// IsNonAttackFindEnemy and IsHostRangeAttackUnit, so these two stand outside normal targeting
    /// yet still match this test.
    /// </summary>
    public static bool IsNonTargetButMagicTargetUnit(int kind)
    {
        switch (kind)
        {
            case KIND_TOWERARCHER:
            case KIND_SIEGETOWERARCHER:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Sixteen kinds: objects 4001 to 4007, the four 2x2 and 3x3 trees, the two tower archers,
    /// KIND_PVP_RICE and both barricades. KIND_QUICKTREE and KIND_GIANTTREE are not in the set.
    /// </summary>
    public static bool IsNonTargetUnit(int kind)
    {
        switch (kind)
        {
            case KIND_OBJECT_1:
            case KIND_OBJECT_2:
            case KIND_OBJECT_3:
            case KIND_OBJECT_4:
            case KIND_OBJECT_5:
            case KIND_OBJECT_6:
            case KIND_OBJECT_7:
            case KIND_GIANTTREE2X2:
            case KIND_QUICKTREE2X2:
            case KIND_GIANTTREE3X3:
            case KIND_QUICKTREE3X3:
            case KIND_TOWERARCHER:
            case KIND_PVP_RICE:
            case KIND_BARRICADE:
            case KIND_BARRICADE2:
            case KIND_SIEGETOWERARCHER:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Ten kinds: objects 4001 to 4007, the two tower archers and KIND_WORKER. KIND_NPC_WORKER_PVP
    /// is not included, so the two worker kinds differ on this test even though IsWorker treats
    /// them alike.
    /// </summary>
    public static bool IsNonHitUnit(int kind)
    {
        switch (kind)
        {
            case KIND_OBJECT_1:
            case KIND_OBJECT_2:
            case KIND_OBJECT_3:
            case KIND_OBJECT_4:
            case KIND_OBJECT_5:
            case KIND_OBJECT_6:
            case KIND_OBJECT_7:
            case KIND_TOWERARCHER:
            case KIND_WORKER:
            case KIND_SIEGETOWERARCHER:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Fifteen kinds: the same set as IsNonTargetUnit, without KIND_PVP_RICE.
    /// </summary>
    public static bool IsNonAttackFindEnemy(int kind)
    {
        switch (kind)
        {
            case KIND_OBJECT_1:
            case KIND_OBJECT_2:
            case KIND_OBJECT_3:
            case KIND_OBJECT_4:
            case KIND_OBJECT_5:
            case KIND_OBJECT_6:
            case KIND_OBJECT_7:
            case KIND_GIANTTREE2X2:
            case KIND_QUICKTREE2X2:
            case KIND_GIANTTREE3X3:
            case KIND_QUICKTREE3X3:
            case KIND_BARRICADE:
            case KIND_BARRICADE2:
            case KIND_TOWERARCHER:
            case KIND_SIEGETOWERARCHER:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Just the two tower archer kinds, the same pair as IsNonTargetButMagicTargetUnit.
    /// </summary>
    public static bool IsHostRangeAttackUnit(int kind)
    {
        switch (kind)
        {
            case KIND_TOWERARCHER:
            case KIND_SIEGETOWERARCHER:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Seven kinds: SWORDMAN, ARCHER, HEAVYMAN, CAVALRYMAN, GAEMAMUSA, ENGINEER and FIREBAT.
    /// Together with IsTampleUnit's three and KIND_SPY, they make up IsGeneralFollowUnit.
    /// </summary>
    public static bool IsBarrackUnit(int kind)
    {
        switch (kind)
        {
            case KIND_SWORDMAN:
            case KIND_ARCHER:
            case KIND_HEAVYMAN:
            case KIND_CAVALRYMAN:
            case KIND_GAEMAMUSA:
            case KIND_ENGINEER:
            case KIND_FIREBAT:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// KIND_MONK, KIND_FLAGMAN and KIND_FOURDEVAS. No kind passes both this test and IsBarrackUnit.
    /// </summary>
    public static bool IsTampleUnit(int kind)
    {
        switch (kind)
        {
            case KIND_MONK:
            case KIND_FLAGMAN:
            case KIND_FOURDEVAS:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Ten kinds: the nine of IsMechanic plus KIND_FIREWAGON_PVP, which also passes IsDefenseTower.
    /// </summary>
    public static bool IsForgeUnit(int kind)
    {
        switch (kind)
        {
            case KIND_SOLDIERMOVER:
            case KIND_CATAPULT:
            case KIND_GATEDESTROYER:
            case KIND_FIREWAGON_PVP:
            case KIND_CATAPULT_PVP:
            case KIND_BALLOON:
            case KIND_BOMBER:
            case KIND_DROPSHIP:
            case KIND_SIEGETOWER:
            case KIND_SIEGEBOMBER:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Every general returns true. Soldiers return true except KIND_CAVALRYMAN and KIND_GAEMAMUSA,
    /// so workers and KIND_PVP_SCOUT return true through IsSoldier. Machines such as KIND_CATAPULT
    /// fail both tests and return false.
    /// </summary>
    public static bool IsCanClimbStair(int kind)
    {
        if (IsGeneral(kind))
            return true;
        if (IsSoldier(kind) && kind != KIND_CAVALRYMAN && kind != KIND_GAEMAMUSA)
            return true;
        return false;
    }

    /// <summary>
    /// True for generals, the eleven follow units and the nine machines. Workers, KIND_POONGSAN,
    /// KIND_PVP_SCOUT and every building return false.
    /// </summary>
    public static bool CanShowHPUnit(int kind)
    {
        return IsGeneral(kind) || IsGeneralFollowUnit(kind) || IsMechanic(kind);
    }

    /// <summary>
    /// A negative list: false only for the two tower archers and the two worker kinds. It returns
    /// true for every other int, including buildings, unknown kinds and 0.
    /// </summary>
    public static bool IsCountSoldierUnit(int kind)
    {
        if (kind == KIND_TOWERARCHER || kind == KIND_SIEGETOWERARCHER || kind == KIND_WORKER || kind == KIND_NPC_WORKER_PVP)
            return false;
        return true;
    }

    public static bool IsSiegeNonSpendUnit(int kind)
    {
        return kind == KIND_GENERAL007;
    }

    public static bool IsCanUseOnce_Siege(int kind)
    {
        return kind == KIND_GENERAL007;
    }

    /// <summary>
    /// Every uid at or below BATTLE_CPU (-2) counts, so -2, -5 and GUEST_UID (-10000) all return
    /// true. A uid of -1, or any non-negative uid, returns false.
    /// </summary>
    public static bool IsRTSCpu(long uid)
    {
        return uid <= BATTLE_CPU;
    }

    /// <summary>
    /// Only -1 matches. Unlike IsRTSCpu, this is an exact test, so no other negative uid counts as
    /// the natural player.
    /// </summary>
    public static bool IsRTSNaturalPlayer(long uid)
    {
        return uid == BATTLE_NATURAL_PLAYER;
    }

    public static bool IsDropship(int kind)
    {
        return kind == KIND_DROPSHIP;
    }

    /// <summary>
    /// Every branch returns KIND_DROPSHIP (1051), so the result is the same for all nations;
    /// Natural and HouYan reach it through default.
    /// </summary>
    public static int GetDropshipKind(eNation nation)
    {
        switch (nation)
        {
            case eNation.Koguryu:
                return KIND_DROPSHIP;
            case eNation.BaekJe:
                return KIND_DROPSHIP;
            case eNation.SilLa:
                return KIND_DROPSHIP;
            default:
                return KIND_DROPSHIP;
        }
    }

    /// <summary>
    /// Returns true when the target exists, is not Dead and has finished creation. The &amp;&amp;
    /// stops at the null check, so a null target returns false without any of its members being
    /// read.
    /// </summary>
    public static bool IsTargetLive(Simulator.BattleUnit target)
    {
        return target != null && !target.Dead && target.createFinish;
    }

    /// <summary>
    /// The exact negation of IsTargetLive: a null, dead or still-being-created target returns true.
    /// The || stops before reading members of a null target.
    /// </summary>
    public static bool IsTargetDead(Simulator.BattleUnit target)
    {
        return target == null || target.Dead || !target.createFinish;
    }

    /// <summary>
    /// Collapses room types into three battle modes. PVP, PVP_QUEST and GAME_HELP_RTS become RTS,
    /// USEMAP stays USEMAP, and every other room type becomes SIEGE.
    /// </summary>
    public static eBattleType GetBattleType(Simulator.SimBattleRoom.eType battleType)
    {
        switch (battleType)
        {
            case Simulator.SimBattleRoom.eType.PVP:
            case Simulator.SimBattleRoom.eType.PVP_QUEST:
            case Simulator.SimBattleRoom.eType.GAME_HELP_RTS:
                return eBattleType.RTS;
            case Simulator.SimBattleRoom.eType.USEMAP:
                return eBattleType.USEMAP;
            // The default arm also catches room types added later, so a new room type becomes
            // SIEGE unless it gets its own case.
            default:
                return eBattleType.SIEGE;
        }
    }

    /// <summary>
    /// The reverse direction loses detail: RTS returns the room type PVP, so PVP_QUEST → RTS → PVP
    /// does not come back as PVP_QUEST. Case labels compare values, so aliases such as PvP (2) and
    /// Hunt (3) match here. NONE and the values 4 and up fall to SIEGE.
    /// </summary>
    public static Simulator.SimBattleRoom.eType GetBattleType(eBattleType battleType)
    {
        switch (battleType)
        {
            case eBattleType.RTS:
                return Simulator.SimBattleRoom.eType.PVP;
            case eBattleType.USEMAP:
                return Simulator.SimBattleRoom.eType.USEMAP;
            default:
                return Simulator.SimBattleRoom.eType.SIEGE;
        }
    }

    //---------------------------------------------------------
    // constants 키 값
    //---------------------------------------------------------
    public const int KIND_FARM = 0;
    /// <summary>
    /// Kind numbers have gaps and do not follow name order: KIND_FARM above is 0, KIND_MILL 46, and
    /// KIND_BARRICADE2 is 27 while KIND_SCHOOL is 21. A new kind must take a number no other KIND_
    /// constant uses, or it would match that kind's cases in the predicates above.
    /// </summary>
    public const int KIND_MILL = 46;
    public const int KIND_LUMBER = 1;
    public const int KIND_BANK = 3;
    public const int KIND_WAREHOUSE = 4;
    public const int KIND_LUMBERDEPOT = 5;
    public const int KIND_PRISONCAMP = 7;
    public const int KIND_CAMP = 9;
    public const int KIND_BARRACK = 10;
    public const int KIND_TEMPLE = 12;
    public const int KIND_FORGE = 13;
    public const int KIND_PALACE = 15;
    public const int KIND_CASTLEGATE = 17;
    public const int KIND_BEACON = 19;
    public const int KIND_BARRICADE = 20;
	public const int KIND_BARRICADE2 = 27;
    public const int KIND_SCHOOL = 21;
    public const int KIND_WORKSHOP = 22;
    public const int KIND_ITEMSTORAGE = 23;
    public const int KIND_LIFETREE = 24;
    public const int KIND_QUICKTREE = 25;
    public const int KIND_GIANTTREE = 26;
    public const int KIND_HORSEHOUSE = 40;
    public const int KIND_CAVALRYCAMP = 41;
	public const int KIND_GIANTTREE2X2 = 42;
	public const int KIND_QUICKTREE2X2 = 43;
	public const int KIND_GIANTTREE3X3 = 44;
	public const int KIND_QUICKTREE3X3 = 45;
	public const int KIND_MARKET = 48;
	public const int KIND_MOAT = 49;
	public const int KIND_DOGHOUSE = 58;
	
	public const int KIND_POONGSAN = 1054;

    public const int KIND_GOLDTURRET = 997;
    public const int KIND_TOWER01 = 998;
    public const int KIND_FIREWAGON = 999;
    public const int KIND_WATCHTOWER = 1000;
    public const int KIND_TURRET = 1001;
    public const int KIND_CROSSBOW = 1002;
    public const int KIND_ICETOWER = 1003;

    public const int KIND_SWORDMAN = 1004;
    public const int KIND_ARCHER = 1005;
    public const int KIND_HEAVYMAN = 1006;
    public const int KIND_MONK = 1007;
    public const int KIND_CAVALRYMAN = 1008;
    public const int KIND_GAEMAMUSA = 1009;
    public const int KIND_FLAGMAN = 1010;
    public const int KIND_ENGINEER = 1019;
    public const int KIND_WORKER = 1024;

    public const int KIND_NPC_WORKER_PVP = 1031;
    public const int KIND_FOURDEVAS = 1016;

    public const int KIND_GENERAL001 = 1021;
    public const short KIND_GENERAL002 = 1014;
    public const int KIND_GENERAL003 = 1013;
    public const int KIND_GENERAL004 = 1011;
    public const int KIND_GENERAL005 = 1015;
    public const int KIND_GENERAL006 = 1012;
    public const int KIND_GENERAL007 = 1030;
    public const int KIND_GENERAL008 = 1033;
    public const int KIND_GENERAL009 = 1034;
    public const int KIND_GENERAL010 = 1035;
	
	
    public const int KIND_GENERAL011 = 1036;
    public const int KIND_GENERAL012 = 1037;
    public const int KIND_GENERAL013 = 1038;
    public const int KIND_GENERAL014 = 1040;
    public const int KIND_GENERAL015 = 1041;
    public const int KIND_GENERAL016 = 1042;
    public const int KIND_GENERAL017 = 1043;
    public const int KIND_GENERAL018 = 1044;
    public const int KIND_GENERAL019 = 1045;

    public const int KIND_SOLDIERMOVER = 1017;
    public const int KIND_SIEGETOWER = 1052;
    public const int KIND_CATAPULT = 1018;
    public const int KIND_GATEDESTROYER = 1020;
    public const int KIND_SPY = 1029;
    public const int KIND_BALLOON = 1028;
    public const int KIND_BOMBER = 1050;
    public const int KIND_DROPSHIP = 1051;
    public const int KIND_MERCHANT = 1046;

    public const int KIND_FIREWAGON_PVP = 1026;
    public const int KIND_CATAPULT_PVP = 1027;
    public const int KIND_TOWERARCHER = 1023;
    public const int KIND_SIEGETOWERARCHER = 1053;
	public const int KIND_SIEGEBOMBER = 1056;
	public const int KIND_FIREBAT = 1055;

    public const int KIND_TRAP = 2001;
    public const int KIND_CALTROP = 2002;
    public const int KIND_BIG_CALTROP = 2003;
    public const int KIND_HEALTREE = 2004;
    public const int KIND_NAJUNG = 2005;

    public const int KIND_GOLDBOX = 3001;
	public const int KIND_GOLDBOX2 = 3002;
	public const int KIND_PUMPKIN = 3003;
	public const int KIND_STONETOWER = 3004;

    public const int KIND_PVP_RICE = 1025;
    public const int KIND_GENERAL999 = 1022;
    public const int MAX_PVP_PALACE_CNT = 8;
	
	public const int KIND_PVP_SANDBACK = 9999;
	public const int KIND_PVP_SCOUT = 9998;

    /// <summary>
    /// KIND_PVP_DEER and KIND_PVP_WILDPIG equal KIND_DEER and KIND_BOAR (6002 and 6003). One switch
    /// therefore cannot list both names of a pair.
    /// </summary>
    public const int KIND_PVP_DEER = 6002;		// 사슴
    public const int KIND_PVP_WILDPIG = 6003;	// 멧돼지
    public const int KIND_MARIONETTE = 4000;

    // 자연물 오브젝트들.
    public const int KIND_OBJECT_1 = 4001;
    public const int KIND_OBJECT_2 = 4002;
    public const int KIND_OBJECT_3 = 4003;
    public const int KIND_OBJECT_4 = 4004;
    public const int KIND_OBJECT_5 = 4005;
    public const int KIND_OBJECT_6 = 4006;
    public const int KIND_OBJECT_7 = 4007;

    /// <summary>
    /// Animal kinds 6001 to 6010, one per number, KIND_HAWK included. KIND_HORSE is 6007, a
    /// different number from ITEM_KIND_HORSE 56.
    /// </summary>
    public const int KIND_RABBIT = 6001;
    public const int KIND_DEER = 6002;
    public const int KIND_BOAR = 6003;
    public const int KIND_WOLF = 6004;
    public const int KIND_BEAR = 6005;
    public const int KIND_TIGER = 6006;
    public const int KIND_HORSE = 6007;
    public const int KIND_CHICKEN = 6008;
    public const int KIND_FOX = 6009;

    public const int KIND_HAWK = 6010;

    public const int KIND_PVP_QUESTIONMARK = 777;
    
    public const short ADD_DEADUNIT_ANGERGAGE = 5; 

    //---------------------------------------------------------
    // 모드 설정
    //---------------------------------------------------------
    public enum eAni
    {
        /// <summary>
        /// Animation ids. The base members None 0 to Die 24 and Attack2 25 to SKILL_POSE 36 are the
        /// indexes into strAniName.
        /// </summary>
        None = 0,

        Start = 1,
        Idle = 2,
        Idle2 = 3,
        Idle3 = 4,
        Idle_l = 5,

        Stay = 6,

        Walk = 7,
        Walk2 = 8,
        Run = 9,

        Attack = 10,
        Skill = 11,
        Skill2 = 12,
        Skill3 = 13,
        Skill4 = 14,
        Skill5 = 15,

        Casting = 16,
        Casting2 = 17,
        Casting3 = 18,
        Casting4 = 19,
        Casting5 = 20,

        Freezing = 21,

        Trap = 22,

        Work = 23,

        Die = 24,
        /// <summary>
        /// The aliases map other spellings onto base ids: c_attack1 and c_polymorph are Attack
        /// (10), c_runaway is Run (9), and death_start is Die (24). Enum.ToString on an aliased
        /// value may return any of its names, so get the display name through strAniName instead.
        /// </summary>
        Move = Walk,
        ANI_WALK = Walk,
        eANI_WALK = Walk,
        c_run = Run,
        c_runaway = Run,
        Freeze = Freezing,
        Cast = Casting,
        skill_cast = Casting,
        attack = Attack,
        eANI_ATTACK = Attack,
        c_attack1 = Attack,
        c_polymorph = Attack,
        idle = Idle,
        c_idle = Idle,
        eANI_IDLE = Idle,
        eANI_DIE = Die,
        c_die = Die,
        death_start = Die,
        Skill01 = Skill,
        Skill02 = Skill2,
        Attack2 = 25,
        Attack3 = 26,
        Attack4 = 27,
        Attack5 = 28,
        Stun = 29,
        Outward = 30,
        Ani01 = 31,
        Ani02 = 32,
        ATTACK_LOOP = 33,
        APPEAR_RIGHT = 34,
        SKILL_READY = 35,
        SKILL_POSE = 36,
    }

    //---------------------------------------------------------------------
    // 상태 이상
    //---------------------------------------------------------------------
    public const int STATUS_KNOCKBACK = 1;
    /// <summary>
    /// Status effects as bit flags. STATUS_KNOCKBACK above is 1 and each following flag doubles, up
    /// to DOTDAMAGE 32, so several fit in one int. For example, STUN | TRAP is 4 + 16 = 20, and
    /// (status &amp; STATUS_STUN) != 0 tests a single flag.
    /// </summary>
    public const int STATUS_FREEZE = 2;
    public const int STATUS_STUN = 4;
    public const int STATUS_DECEIVE = 8;
    public const int STATUS_TRAP = 16;
    public const int STATUS_DOTDAMAGE = 32;
}
