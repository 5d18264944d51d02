/*
 * Holds the signed-in user's state in one singleton: profile and ranking values, 73 action flags,
 * a seven-slot hero card table, per-map RTS play counts and two event roulette records. Initialize
 * zeroes the profile, Set copies it from the login reply, and SetGuestMode resets it and then
 * fills in fixed guest values. Several integers are stored XORed with one constant and decoded by
 * their properties, so they must be read and written only through those properties. Sorting hero
 * cards calls back into this singleton's table through USER_GENERAL.CompareTo. The roulette ticket
 * setters refresh the lobby notice, and CheckRouletteTime raises one-shot flags that only
 * InitCheckFlag clears.
 */
using UnityEngine;
using System.Collections.Generic;
using PROTOCOL;

public partial class CUser : NrTSingleton<CUser>
{
	/// <summary>
	/// Hero card entry for display lists; its order depends on the singleton's current
	/// UserGeneralTableSlot, so the same list can sort differently after the table changes.
	/// </summary>
	public struct USER_GENERAL : System.IComparable
	{		
		public int	kind;
		public int	level;
		public int	exp;

		#region IComparable members
		/// <summary>
		/// Orders by table slot first and card kind second. With the initial table, kind 1021 sits
		/// at slot 1 and kind 2000 is not in the table (-1 becomes 7), so 1021 sorts first; two
		/// cards both outside the table compare by kind ascending. Unboxing obj throws if it is not
		/// a USER_GENERAL.
		/// </summary>
		public int CompareTo( object obj )
		{
			USER_GENERAL compareData = (USER_GENERAL)obj;

			// 테이블에 있는 영웅카드는 테이블에 등록된 순서대로.
			int deckIndex1 = NrTSingleton<CUser>.Instance.IsGeneralInTable(this.kind);
			int deckIndex2 = NrTSingleton<CUser>.Instance.IsGeneralInTable(compareData.kind);

			// 7 is one past the last slot index 6, so every card outside the table sorts after
			// every card in it.
			deckIndex1 = (deckIndex1 < 0) ? 7 : deckIndex1;
			deckIndex2 = (deckIndex2 < 0) ? 7 : deckIndex2;

			if (deckIndex1 > deckIndex2)
				return 1;
			else if (deckIndex1 < deckIndex2)
				return -1;
			else
			{
				// 같을 경우 카드번호순으로.
				if( this.kind > compareData.kind ) 
					return 1;
				else if( this.kind == compareData.kind ) 
					return 0;
				else return -1;
			}
		}
		#endregion
	}

	/// <summary>
	/// 맵 플레이 정보를 저장합니다.
	/// </summary>
	private class RTSMAP_PLAYCOUNT
	{
		public int playCount;
		public int clearCount;
		public RTSMAP_PLAYCOUNT(int _playCount, int _clearCount)
		{
			playCount = _playCount;
			clearCount = _clearCount;
		}
	}

	/// <summary>
	/// 이벤트 룰렛 정보를 저장합니다.
	/// </summary>
	public class ROULETTE_DATA
	{
		/// <summary>
		/// 룰렛 타입입니다.
		/// </summary>
		public NrRoulette.eSlotType RouletteType { get; set; }
		
		/// <summary>
		/// Backing fields for the three ticket counts; the property setters below write these and
		/// then call CheckTicketNotice, so writing a field directly would skip the lobby refresh.
		/// </summary>
		private int ticketNum;
		private int ticketDailyNum;
		private int ticketVipNum;

		/// <summary>
		/// 룰렛 슬롯 리셋 비용
		/// </summary>
		public int ResetCost { get; set; }

		/// <summary>
		/// 유료 티켓수
		/// </summary>
		public int TicketNum
		{
			get
			{
				return ticketNum;
			}
			set
			{
				ticketNum = value;
				// Runs on every assignment, so setting all three counts in a row asks the lobby to
				// recheck three times.
				CheckTicketNotice();
			}
		}

		/// <summary>
		/// 일간 티켓 지급개수
		/// </summary>
		public int TicketDailyNum
		{
			get
			{
				return ticketDailyNum;
			}
			set
			{
				ticketDailyNum = value;
				CheckTicketNotice();
			}
		}

		/// <summary>
		/// 블랙드래곤 회원 일간 티켓 지급개수
		/// </summary>
		public int TicketVipNum
		{
			get
			{
				return ticketVipNum;
			}
			set
			{
				ticketVipNum = value;
				CheckTicketNotice();
			}
		}

		/// <summary>
		/// 일간 티켓 지급 시간입니다.
		/// </summary>
		public long TicketDailyTime { get; set; }

		/// <summary>
		/// 블랙드래곤 회원 일간 티켓 지급 시간입니다.
		/// </summary>
		public long TicketVipTime { get; set; }

		/// <summary>
		/// 보유중인 티켓의 총 합을 반환합니다.
		/// </summary>
		public int TicketTotalNum { get { return TicketNum + TicketDailyNum + TicketVipNum; } }

		/// <summary>
		/// 룰렛의 초기화된 시간. 해당시간+룰렛초기화시간 이 지나면 강제 리셋을 해줘야합니다.
		/// </summary>
		public long RouletteResetTime { get; set; }
		
		/// <summary>
		/// 슬롯에 뽑은 보상목록입니다.
		/// </summary>
		private PROTOCOL.COMMON.ROULETTE_REWARD[] rouletteData;

		/// <summary>
		/// 이 타입의 체크 여부
		/// </summary>
		private bool checkTimeNormal_Daily = false, checkTimeNormal_Vip = false, checkTimeNormal_Reset = false;
		/// <summary>
		/// One-shot latches used by CheckRouletteTime: once a condition is reported, its flag stays
		/// true and that condition is not reported again until InitCheckFlag runs.
		/// </summary>
		private bool checkTimeSpecial_Reset = false;

		/// <summary>
		/// 생성자
		/// </summary>
		public ROULETTE_DATA(NrRoulette.eSlotType _type)
		{
			RouletteType = _type;
			// Always eight reward slots, each pre-filled with an object so SetRewardData can copy
			// into it field by field.
			rouletteData = new PROTOCOL.COMMON.ROULETTE_REWARD[8];
			for (int i = 0; i < 8; ++i)
			{
				rouletteData[i] = new PROTOCOL.COMMON.ROULETTE_REWARD();
			}
		}

		/// <summary>
		/// Returns the internal array itself, not a copy, so callers see later SetRewardData
		/// updates and their own writes change this record.
		/// </summary>
		public PROTOCOL.COMMON.ROULETTE_REWARD[] GetRewardData()
		{
			return rouletteData;
		}

		/// <summary>
		/// slotNum must be 0 to 7, otherwise the array access throws.
		/// </summary>
		public PROTOCOL.COMMON.ROULETTE_REWARD GetRewardData(int slotNum)
		{
			return rouletteData[slotNum];
		}

		/// <summary>
		/// Copies values into the existing slot objects instead of replacing them, so references
		/// obtained earlier stay current. Input shorter than eight leaves the remaining slots
		/// unchanged; input longer than eight throws when it reaches index 8.
		/// </summary>
		public void SetRewardData(PROTOCOL.COMMON.ROULETTE_REWARD[] _rouletteData)
		{
			for (int i = 0; i < _rouletteData.Length; ++i)
			{
				rouletteData[i].kind = _rouletteData[i].kind;
				rouletteData[i].level = _rouletteData[i].level;
				rouletteData[i].num = _rouletteData[i].num;
				rouletteData[i].probability = _rouletteData[i].probability;
				rouletteData[i].take = _rouletteData[i].take;
			}
		}

		/// <summary>
		/// Clears every latch so each time condition can be reported again.
		/// </summary>
		public void InitCheckFlag()
		{
			checkTimeNormal_Daily = false;
			checkTimeNormal_Vip = false;
			checkTimeNormal_Reset = false;
			checkTimeSpecial_Reset = false;
		}

		/// <summary>
		/// 룰렛 다이얼로그 열고있는 중이면 체크 안함
		/// 그 외에는 유료티켓을 제외한 티켓들의 지급시간을 체크하고 리셋타임을 체크해서 조건에 맞다면 최근 데이터 요청합니다.
		/// </summary>
		public bool CheckRouletteTime()
		{
			// Returns true if at least one condition was newly met on this call; each condition
			// found sets its own latch, so a later call returns false for it.
			bool check = false;

			RouletteDlg rouletteDlg = UIFormManager.Instance.FindUIForm<RouletteDlg>(string.Empty);
			// While the roulette dialog is shown and not in Ready state nothing is checked and no
			// latch changes; a hidden dialog or a Ready state lets the checks run.
			if (rouletteDlg != null && rouletteDlg.gameObject.activeSelf)
			{
				RouletteDlg.eRouletteState state = rouletteDlg.GetRouletteState();
				if (state != RouletteDlg.eRouletteState.Ready)
					return false;
			}

			long currentTime = PublicMethod.GetServerCurTime();
			long checkTime = 0;

			if (RouletteType == NrRoulette.eSlotType.normal)
			{
				if (checkTimeNormal_Daily == false)
				{
					// Negative means the cooldown has passed. Example: TicketDailyTime 1000,
					// cooldown 3600, now 4700 gives -100, so it is due; at exactly 4600 the result
					// is 0 and it is not yet due.
					checkTime = TicketDailyTime + TableRoulette.normalDailyTicketCoolTime - currentTime;	// 지난시간
					if (checkTime < 0)
					{
						check = true;
						checkTimeNormal_Daily = true;
					}
				}
				if (checkTimeNormal_Vip == false)
				{					
					int hour;
					int minute;
					int second;	
					// 초기화 시간
					hour = (int)(TableRoulette.normalVipTicketResetTime / 3600);
					minute = (int)((TableRoulette.normalVipTicketResetTime % 3600) / 60);
					second = (int)((TableRoulette.normalVipTicketResetTime % 3600) % 60);

					System.DateTime CurDay = PublicMethod.GetDueDateServerTime(currentTime);
					// Today's reset moment, built in UTC from the server's current date.
					System.DateTime ResetDay = new System.DateTime(CurDay.Year, CurDay.Month, CurDay.Day, hour, minute, second, System.DateTimeKind.Utc); 

					checkTime = PublicMethod.mkTime_Server(ResetDay);
					// Due when the last VIP grant is more than a day older than today's reset, or
					// today's reset has passed and the last grant came before it. With reset
					// 05:00, last grant yesterday 06:00: at 07:00 the second clause is true; at
					// 04:00 neither clause holds, since 06:00 plus 86400 is today 06:00, which is
					// not earlier than 05:00.
					if ((TicketVipTime + 86400L < checkTime) || (currentTime > checkTime && TicketVipTime < checkTime))
					{
						check = true;
						checkTimeNormal_Vip = true;
					}
				}
				if (checkTimeNormal_Reset == false)
				{
					// Same negative-means-expired test as the daily ticket, measured from the last
					// roulette reset.
					checkTime = RouletteResetTime + TableRoulette.normalRouletteResetTime - currentTime;
					if (checkTime < 0)
					{
						check = true;
						checkTimeNormal_Reset = true;
					}
				}
			}
			else if (RouletteType == NrRoulette.eSlotType.special)
			{
				// The special roulette has only the reset check; its tickets are not tested here.
				if (checkTimeSpecial_Reset == false)
				{
					checkTime = RouletteResetTime + TableRoulette.specialRouletteResetTime - currentTime;
					if (checkTime < 0)
					{
						check = true;
						checkTimeSpecial_Reset = true;
					}
				}
			}

			return check;
		}
		
		/// <summary>
		/// 티켓의 수량이 갱신 될때마다 체크를 해줘서..
		/// LobbyMainDlg로 메세지를 보내서 룰렛티켓보유알림을 갱신하라 메세지를 보냅니다.
		/// </summary>
		public void CheckTicketNotice()
		{
			// Does nothing unless the lobby dialog exists and is active.
			LobbyMainDlg lobbyMainDlg = UIFormManager.Instance.FindUIForm<LobbyMainDlg>(string.Empty);
			if (lobbyMainDlg != null && lobbyMainDlg.gameObject.activeSelf)
				lobbyMainDlg.CheckRoulette();
		}

		/// <summary>
		/// Returns the first slot whose kind, level, num and take all match, or -1 if none does.
		/// </summary>
		public int GetItemSlot(int itemKind, int itemLevel, int itemNum, int take)
		{
			for (int i = 0; i < rouletteData.Length; ++i)
			{
				if (rouletteData[i].kind == itemKind && rouletteData[i].level == itemLevel && rouletteData[i].num == itemNum && rouletteData[i].take == take)
					return i;
			}
			return -1;	// 없다
		}

		/// <summary>
		/// Normal roulette has a flat cost; any type other than normal or special returns -1.
		/// </summary>
		public int GetTicketCost()
		{
			if (RouletteType == NrRoulette.eSlotType.normal)
			{
				return TableRoulette.normalSlotCost;
			}
			else if (RouletteType == NrRoulette.eSlotType.special)
			{
				// Special cost is indexed by how many slots already have take above 0, clamped to
				// the last entry. Example: with four cost entries and five slots taken, cnt
				// becomes 3 and the fourth entry is returned.
				int cnt = 0;
				for (int i = 0; i < rouletteData.Length; ++i)
				{
					if (rouletteData[i].take > 0)
						++cnt;
				}
				if (cnt >= TableRoulette.specialSlotCost.Length)
					cnt = TableRoulette.specialSlotCost.Length - 1;
				return TableRoulette.specialSlotCost[cnt];
			}
			else
				return -1;
		}
	}

    public enum eReplayMode
    {
        RM_NONE = 0,
        RM_SIEGE,
        RM_RTS,
        RM_MAX,
    }

    /// <summary>
    /// Private so that code outside the class cannot create instances with new.
    /// </summary>
    private CUser() {}

	private long				uid;
	private string				charname;
	private int					level;
	private int					grade;
	private int					gradegroup;

	private short				userstatus;
	
	private int					exp;
	private int					cash;
	private int					historybuytotalcash;
	private int					historybuytotalmoney;
    private int                 m_i32PlunderGrade_Bonus_Gold;

	/// <summary>
	/// Indexed 0 to 72 by action ID. SetActionFlag swaps in the caller's array, so a shorter array
	/// can make AddActionFlag or GetActionFlag throw for IDs inside that range.
	/// </summary>
	private bool[]				actionFlag = new bool[73];
	private int					loginfailedresult;

	public bool					is_daily_attendence_reward_complete = false;
	public int					attendance_type = 1;			/// 이전까지 받은 출석 타입(1 : 아직 스타트 단계, 2 : 미획득 출석 단계, 3 : 블랙드래곤 연속일 실패 단계)
	public int					attendance_reward_count = 0;	/// 이전까지 받은 연속 출석일 수(0부터 시작)
	public long					next_attendance_time = 0;		/// 출석 가능한 시간(server time)
	public long					next_vip_check_time = 0;		/// 블랙드래곤 체크 가능한 시간(server time)
	/// <summary>
	/// Seven slots of hero card kinds; a value of 0 or less marks an empty slot. The count,
	/// first-kind and fill loops start at slot 1, while GetEmptyTableSlot and IsGeneralInTable also
	/// look at slot 0.
	/// </summary>
	public int[]				UserGeneralTableSlot = { 1030,1021,1014,1013,1011,1015,1012 };
	public int[]				UserGeneralTableType = new int[7];

	private List<USER_GENERAL>	userGeneralList = new List<USER_GENERAL>();

	private int					m_i32Plunder_Grade;



	private long				playtIme = 0;
	/// <summary>
	/// Starts equal to the XOR constant, so MasterLevel decodes to 0 before anything sets it.
	/// </summary>
	private int					masterlevel = unchecked((int)0x12345678);
	private byte				eventflag;
	private int					dayplaytimeminute;
	private bool				isdayplaytimeoverpopup;

	private bool				isnowbattlenotify;

	private bool				isattackalram;

	private bool				ischatopen;

	private bool				m_bObserveMode;
	private long				loginstarttick;

	private int					leaguepoint = 0;
	private int					getleaguepoint = 0;

	private int					matchmarkingrating;					/// 매칭 점수

	private int					elevatetotalcnt;					/// 승급전 전체
	private int					elevatewincnt;						/// 승급전 승리

	private int					elevatestatus	= 0;				/// 승급전 단계

	private int					exploit 		= 0;				/// 전과

	private eReplayMode			m_eReplayMode;
	private bool				m_bVisit = false;
	private bool				m_bCBTUser = false;					/// CBT유저 확인
	
	// 이벤트 룰렛
	public bool roulette_Init = false;							/// 룰렛 각 슬롯 정보를 가지고 있는지 확인
	/// <summary>
	/// Both roulette records exist from construction, so GetRoulette never returns null.
	/// </summary>
	public ROULETTE_DATA roulette_Normal = new ROULETTE_DATA(NrRoulette.eSlotType.normal);		/// 일반 이벤트 룰렛 정보
	public ROULETTE_DATA roulette_Special = new ROULETTE_DATA(NrRoulette.eSlotType.special);	/// 스페셜 이벤트 룰렛 정보

	// MFC에서 사용(RTS) 대결전 사용
	private int 				totalrankbattleCnt;
	private int 				winrankbattleCnt;
	private byte  				TeamId;

	private int					vipExp;								/// 블랙드래곤 현재 경험치

	private string				m_Introduction;	// 우측 상단바에 출력될 소개글.

	// 각인 TOP 데이터
	private int					bestteamworkpoint;
	private int					besttacticspoint;
	private int					bestenemypoint;

	/// Ui에서 맵, 전투 등 인게임 연출 플레이후 복귀할 scroll 위치
	public	int		scene_pos = 0;



    // RTS 맵플레이 카운트
	private Dictionary<int, RTSMAP_PLAYCOUNT> mapPlayData = new Dictionary<int, RTSMAP_PLAYCOUNT>();

	public int PlunderGrade_Bonus_Gold { get { return m_i32PlunderGrade_Bonus_Gold; } set { m_i32PlunderGrade_Bonus_Gold = value; } }

	public int BestTeamWorkPoint { get { return bestteamworkpoint; } set { bestteamworkpoint = value; } }
	public int BestTacticsPoint { get { return besttacticspoint; } set { besttacticspoint = value; } }
	public int BestEnemyPoint { get { return bestenemypoint; } set { bestenemypoint = value; } }

	/// <summary>
	/// Masked storage: the setter keeps value XOR constant and the getter XORs again, which gives
	/// the value back because XOR with the same constant undoes itself. Set 5 and the field holds 5
	/// XOR constant, while the getter returns 5.
	/// </summary>
	public int TotalRankBattleCnt		{ get { return totalrankbattleCnt ^ unchecked((int)0x12345678); } set { totalrankbattleCnt = value ^ unchecked((int)0x12345678); } }
	public int WinRankBattleCnt			{ get { return winrankbattleCnt ^ unchecked((int)0x12345678); } set { winrankbattleCnt = value ^ unchecked((int)0x12345678); } }

	public long				LoginStartTick	{ get { return loginstarttick; } set { loginstarttick = value; } }
	public bool				IsChatOpen	{ get { return ischatopen; } set { ischatopen = value; } }
	public bool				IsAttackAlram	{ get { return isattackalram; } set { isattackalram = value; } }
	public int				HistoryBuyTotalCash	{ get { return historybuytotalcash; } set { historybuytotalcash = value; } }
	public int				HistoryBuyTotalMoney { get { return historybuytotalmoney; } set { historybuytotalmoney = value; } }

	public bool				isDayPlayTimeOverPopup { get { return isdayplaytimeoverpopup; } set { isdayplaytimeoverpopup = value; } }
	public bool				IsNowBattleNotify { get { return isnowbattlenotify; } set { isnowbattlenotify = value; } }
	public int				DayPlayTimeMinute { get { return dayplaytimeminute; } set { dayplaytimeminute = value; } }
	public byte				EventFlag				{ get { return eventflag; } set { eventflag = value; } }
	public short			UserStatus { get { return userstatus; } set { userstatus = value; } }

	public int				MasterLevel { get { return masterlevel ^ unchecked((int)0x12345678); } set { masterlevel = value ^ unchecked((int)0x12345678); } }

	/// <summary>
	/// True only for MasterLevel 98, 99 and 100.
	/// </summary>
	public bool				HashLogWrite { get { return (MasterLevel >= 98 && MasterLevel <= 100); } }
	public long				PlayTime { get { return playtIme; } }
	public long				UID { get { return uid; } }
	public string			CharName { get { return charname; } set { charname = value; } }
	public int				LoginFailedResult { get { return loginfailedresult; } set { loginfailedresult = value; } }

	public int				Level { get { return level ^ unchecked((int)0x12345678); } set { level = value ^ unchecked((int)0x12345678); } }
	public int				Grade { get { return grade ^ unchecked((int)0x12345678); } set { grade = value ^ unchecked((int)0x12345678); } }
	public int				GradeGroup { get { return gradegroup; } set { gradegroup = value; } }

	public int				ElevateTotalCnt { get { return elevatetotalcnt; } set { elevatetotalcnt = value; } }
	public int				ElevateWinCnt { get { return elevatewincnt; } set { elevatewincnt = value; } }

	public int				ElevateStatus { get { return elevatestatus; } set { elevatestatus = value; } }

	public int				Cash { get { return cash ^ unchecked((int)0x12345678); } set { cash = value ^ unchecked((int)0x12345678); } }
	public int				Exploit { get { return exploit ^ unchecked((int)0x12345678); } set { exploit = value ^ unchecked((int)0x12345678); } }
	public int				Exp { get { return exp ^ unchecked((int)0x12345678); } set { exp = value ^ unchecked((int)0x12345678); } }

	public int				Plunder_Grade { get { return m_i32Plunder_Grade; } set { m_i32Plunder_Grade = value; } }

	public int				LeaguePoint { get { return leaguepoint ^ unchecked((int)0x12345678); } set { leaguepoint = value ^ unchecked((int)0x12345678); } }
	public int				GetLeaguePoint { get { return getleaguepoint ^ unchecked((int)0x12345678); } set { getleaguepoint = value ^ unchecked((int)0x12345678); } }


	public int				MatchMarkingRating { get { return matchmarkingrating ^ unchecked((int)0x12345678); } set { matchmarkingrating = value ^ unchecked((int)0x12345678); } }

	public bool				IsVisit { get { return m_bVisit; } set { m_bVisit = value; } }

	public bool				IsCBTUser { get { return m_bCBTUser; } set { m_bCBTUser = value; } }

	/// <summary>
	/// Reading gives true for MasterLevel 90 or during an RTS replay, whatever was stored. Writing
	/// keeps the value only for MasterLevel 100 or above or exactly 97; any other level stores
	/// false, so setting true at level 50 leaves observe mode off.
	/// </summary>
	public bool				IsObserveMode { get { if (MasterLevel == 90 || m_eReplayMode == eReplayMode.RM_RTS) { return true; } return m_bObserveMode; } set { if (MasterLevel >= 100 || MasterLevel == 97) { m_bObserveMode = value; } else { m_bObserveMode = false; } } }
	public eReplayMode	ReplayMode { get { return m_eReplayMode; } set { m_eReplayMode = value; } }

	public byte			TeamID { get { return TeamId; } set { TeamId = value; } }

	public int			VipExp { get { return vipExp; } set { vipExp = value; } }

	public string			Introduction { get { return m_Introduction; } set { m_Introduction = value; } }
	

	// 실제 유저 로그인 정보 셋팅 시작.
	public bool	Initialize()
	{
		// Masked values are reset through their properties so their fields hold an encoded 0; the
		// others are written directly. MasterLevel, Grade, play time and the other unlisted fields
		// keep their values. It always returns true.
		uid						= 0;
		charname				= string.Empty;
		Level					= 0;
		Grade					= 0;
		Exp						= 0;
		Cash					= 0;
		loginfailedresult		= 0;
		EventFlag				= 0;
		dayplaytimeminute		= 0;
		historybuytotalcash		= 0;
		historybuytotalmoney	= 0;
		isdayplaytimeoverpopup	= false;
		isnowbattlenotify		= false;
		IsAttackAlram			= false;
		vipExp					= 0;


		return true;
	}

	public void	Set(PROTOCOL.GAME.GS_LOGIN_ACK loginInfo)
	{
		uid						= loginInfo.UserID;
		// Masked values go through their properties; MasterLevel is stored before
		// GmDebugDlg.InitData runs.
		charname				= TKString.NEWString(loginInfo.NickName);
		Level					= loginInfo.Level;
		Exp						= loginInfo.Exp;
		Cash					= loginInfo.Cash;
		playtIme				= loginInfo.PlayTime;
		MasterLevel				= loginInfo.MasterLevel;
		// Tick at the moment the login data is applied, kept for later elapsed-time use.
		loginstarttick			= PublicMethod.GetTick();
		m_Introduction			= TKString.NEWString(loginInfo.szIntroduction);

		GmDebugDlg.InitData();
	}

	public void SetActionFlag(bool[] bFlag)
	{
		// Keeps the caller's array reference, so later changes through either side are shared.
		actionFlag = bFlag;
	}

	public bool AddActionFlag(int actionID)
	{
		if (actionID >= 0 && actionID < 73)
		{
			actionFlag[actionID] = true;

			return true;
		}

		return false;
	}

	public bool GetActionFlag(int actionID)
	{
		// Action 0 always reports true, whatever the array holds.
		if (actionID == 0)
			return true;

		if (actionID >= 0 && actionID < 73)
		{
			return actionFlag[actionID];
		}

		return false;
	}

	public bool isTester_GSTAR()
	{
		return (MasterLevel == 99);
	}

	/// <summary>
	/// 게스트 모드 플레이 (편단신입생 모드)
	/// </summary>
	public void SetGuestMode()
	{
		// Resets first, then overrides values. The guest UID is the same constant that
		// IsOwnerUserID also accepts as the owner.
		Initialize();

		uid = unchecked( (long)0xffffffffffffd8f0 );			//해당 UID는 게스트 서버에서도 동일값으로 인정되어야함
		TeamId = 1;

		charname		= "Player";
		Level			= 1;
		Exp				= 1;
		Cash			= 0;
		m_i32Plunder_Grade	= 0;
		playtIme		= 0;
		MasterLevel		= 0;	
	}

	public bool IsOwnerUserID(long _uid)
	{
		bool bownerId = false;
		// Lobby, RTS, Siege 만 해당한다.
		if (NrTSingleton<CUser>.Instance.ReplayMode != eReplayMode.RM_RTS)
		{
			// In RTS replay mode this always returns false; otherwise it matches the user's own
			// UID or the guest constant.
			if (_uid == UID || _uid == unchecked((long)0xffffffffffffd8f0))
				bownerId = true;
		}
		return bownerId;
	}

	public int		GetVipLevel()
	{
		// All the VIP getters below derive from vipExp through the VIP tables, so changing VipExp
		// changes every result.
		return NrTSingleton<TableVipExp>.Instance.GetVipLevel(vipExp);
	}

	public int GetVipGeneralExp()
	{
		return NrTSingleton<TableVipInfo>.Instance.GetGeneralExp(vipExp);
	}

	public int GetVipSupportGoldCount()
	{
		return NrTSingleton<TableVipInfo>.Instance.GetSupportGoldCount(vipExp);
	}

	public float GetVipFarmGoldRate()
	{
		return NrTSingleton<TableVipInfo>.Instance.GetFarmGoldRate(vipExp);
	}

	public float GetVipExploitRate()
	{
		return NrTSingleton<TableVipInfo>.Instance.GetExploitRate(vipExp);
	}
	public long GetVipProtectTime()
	{
		return NrTSingleton<TableVipInfo>.Instance.GetProtectTime(vipExp);
	}
	public float GetVipBuildTimeRate()
	{
		return NrTSingleton<TableVipInfo>.Instance.GetBuildTimeRate(vipExp);
	}
	public long GetVipBattleTime()
	{
		return NrTSingleton<TableVipInfo>.Instance.GetBattleTime(vipExp);
	}
	public long GetVipBattleReadyTime()
	{
		return NrTSingleton<TableVipInfo>.Instance.GetBattleReadyTime(vipExp);
	}
	public int GetVipBattleBoxReward()
	{
		return NrTSingleton<TableVipInfo>.Instance.GetBattleBoxReward(vipExp);
	}
	public long GetVipGeneralUseTime()
	{
		GetVipItemUseCoolTime();
		return NrTSingleton<TableVipInfo>.Instance.GetGeneralUseTime(vipExp);
	}
	public long GetVipItemUseCoolTime()
	{
		return NrTSingleton<TableVipInfo>.Instance.GetItemUseCoolTime(vipExp);
	}

	/// <summary>
	/// 등록된 영웅 카드 테이블 list 가져오기.
	/// </summary>
	/// <returns></returns>
	public List<int> GetUserGeneralTableList
	{
		get
		{
			// Builds a new list on each read; changing it does not change UserGeneralTableSlot.
			List<int> generalList = new List<int>();
			int[] generalTable	= UserGeneralTableSlot;
			generalList.AddRange(generalTable);

			return generalList;
		}
	}

	/// <summary>
	/// kind : 영웅카드 아이템카인드
	/// 테이블에 등록되어 있는지 확인
	/// 등록되어 있으면 0~6 슬롯 위치 리턴
	/// 등록되어 있지 않으면 -1 리턴
	/// </summary>
	/// <param name="kind"></param>
	/// <returns></returns>
	public int	IsGeneralInTable(int kind)
	{
		// Linear scan of slots 0 to 6; if a kind appears twice, the lower index is returned.
		for (int i = 0; i < 7; ++i)
		{
			if (UserGeneralTableSlot[i] == kind)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// 테이블 슬롯이 비어 있는 경우 0~6 위치 리턴
	/// 슬롯이 모두 차 있는 경우 -1 리턴
	/// </summary>
	/// <returns></returns>
	public int	GetEmptyTableSlot()
	{
		for (int i = 0; i < 7; ++i)
		{
			// The first slot from 0 upward that holds 0 or less, or -1 when all seven are filled.
			if (UserGeneralTableSlot[i] <= 0)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// 출력을 위한 유저 영웅목록.
	/// </summary>
	/// <returns></returns>
	public List<USER_GENERAL>	GetUserGeneralList()
	{
		// Reuses one member list, so each call clears and refills the list returned by the
		// previous call before sorting it. The struct is copied on Add, so reusing userGeneral is
		// harmless.
		userGeneralList.Clear();
		USER_GENERAL userGeneral = new USER_GENERAL();

		List<CTerritoryUnitGroup> generalList = NrTSingleton<CTerritory>.Instance.GetGeneralList();
		for (int i = 0; i < generalList.Count; ++i)
		{
			// Kind 1030 and kinds for which IsExistUnit is false never enter the list.
			if (generalList[i].kind == 1030 ||				// 장비창 카드 + 인벤 카드들은 출력에서 제외한다.
				!NrTSingleton<CTerritory>.Instance.IsExistUnit(generalList[i].kind))
				continue;

			userGeneral.kind = generalList[i].kind;
			userGeneral.level = generalList[i].level;
			userGeneral.exp = generalList[i].exp;
			userGeneralList.Add(userGeneral);
		}

		// 등록된 유저 테이블 우선. 나머지는 카드번호순 으로 정렬.
		userGeneralList.Sort();

		return userGeneralList;
	}
	
	/// <summary>
	/// 유저 테이블에 등록된 영웅인지 확인
	/// 테이블에 있는 카드칸수 리턴
	/// </summary>
	/// <returns></returns>
	public int	GetUserGeneralTableCount()
	{
		int count = 0;
		// Starts at slot 1, so slot 0 is never counted; only kinds above 0 that IsExistUnit
		// accepts add to the count.
		for (int i = 1; i < 7; ++i)
		{
			int kind = UserGeneralTableSlot[i];
			if (kind <= 0 || !NrTSingleton<CTerritory>.Instance.IsExistUnit(kind))
				continue;

			++count;
		}
		return count;
	}

	public int	GetUserGeneralTableFirstUnitKind()
	{
		// The first accepted kind from slot 1 upward, or 0 when none qualifies.
		for (int i = 1; i < 7; ++i)
		{
			int kind = UserGeneralTableSlot[i];
			if (kind <= 0 || !NrTSingleton<CTerritory>.Instance.IsExistUnit(kind))
				continue;

			return kind; 
		}
		return 0;
	}

	public bool EmptySlotSetting()
	{
		// Works only when GetEmptyTableSlot finds an empty slot. Each empty slot from 1 to 6
		// passes every owned card not in the table to AddEntryGeneralSlot; SendGeneralTableSet
		// runs once at the end, only if at least one card was passed. The return value tells
		// whether that happened.
		bool resetSlot = false;
		// 빈 슬롯이 있는지 확인.
		if (NrTSingleton<CUser>.Instance.GetEmptyTableSlot() > -1)
		{
			List<CUser.USER_GENERAL> generalList = NrTSingleton<CUser>.Instance.GetUserGeneralList();

			// 빈 슬롯에 보유 카드 우선으로 편성
			for (int slot = 1; slot < 7; ++slot)
			{
				// 보유중인 카드로 슬롯 편성시킨다.
				if (NrTSingleton<CUser>.Instance.UserGeneralTableSlot[slot] <= 0)
				{
					for (int cardIndex = 0; cardIndex < generalList.Count; ++cardIndex)
					{
						if (NrTSingleton<CUser>.Instance.IsGeneralInTable(generalList[cardIndex].kind) == -1)
						{
							NrTSingleton<GeneralInfoUtil>.Instance.AddEntryGeneralSlot(generalList[cardIndex].kind);
							resetSlot = true;
						}
					}
				}
			}

			// 슬롯에 변경된 카드가 있으면 서버에 전송
			if (resetSlot == true)
			{
				NrTSingleton<GeneralInfoUtil>.Instance.SendGeneralTableSet();
			}
		}
		
		return resetSlot;
	}
	
	/// <summary>
	/// RTS전장의 플레이 카운트를 저장합니다.
	/// </summary>
	public void SetMapPlayData(int mapKind, int playCount, int clearCount)
	{
		// Updates an existing entry in place, or adds one for a new map kind.
		if (mapPlayData.ContainsKey(mapKind))
		{
			mapPlayData[mapKind].playCount = playCount;
			mapPlayData[mapKind].clearCount = clearCount;
		}
		else
		{
			mapPlayData.Add(mapKind, new RTSMAP_PLAYCOUNT(playCount, clearCount));
		}
	}
	
	/// <summary>
	/// 해당 맵의 플레이 카운트를 반환합니다.
	/// </summary>
	public int GetMapPlayCount(int mapKind)
	{
		// A map with no stored data reads as 0 plays; GetMapClearCount below likewise returns 0
		// clears.
		if (mapPlayData.ContainsKey(mapKind))
		{
			return mapPlayData[mapKind].playCount;
		}
		
		return 0;
	}

	public int GetMapClearCount(int mapKind)
	{
		if (mapPlayData.ContainsKey(mapKind))
		{
			return mapPlayData[mapKind].clearCount;
		}

		return 0;
	}

	/// <summary>
	/// 슬롯 타입에 맞는 룰렛정보를 반환합니다.
	/// </summary>
	public ROULETTE_DATA GetRoulette(NrRoulette.eSlotType slotType)
	{
		// Any slot type other than special, including unknown ones, gets the normal record.
		if (slotType == NrRoulette.eSlotType.normal)
		{
			return roulette_Normal;
		}
		else if (slotType == NrRoulette.eSlotType.special)
		{
			return roulette_Special;
		}
		else
			return roulette_Normal;
	}
}
