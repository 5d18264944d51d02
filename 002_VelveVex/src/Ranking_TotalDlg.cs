/*
 * Lobby screen that summarizes the player's siege and PVP standings, links to each detailed
 * ranking form and handles claiming the daily ranking reward. Open fills the summary labels from
 * the user and territory singletons, asks RankingRewardManager for the reward status, and computes
 * the next reward time. The manager's callback recomputes that time and, once the reward is taken,
 * swaps the claim button for its failed twin. Update refreshes a countdown label at most once per
 * 1000 ticks. Close brings back LobbyMainDlg, so the navigation handlers close this form before
 * opening the next one.
 */
using UnityEngine;
using ValtaNix;

public class Ranking_TotalDlg : UIForm
{
	//========================================================================
	// Define Or Const
	//========================================================================
	public const int RANKING_REWARD_RESET_TIME = 0;	

	//========================================================================
	// Member Variables
	//========================================================================
	private long	m_nRewardTime;
	private long	m_nRemainTime;
	/// <summary>
	/// Tick of the last countdown refresh. It starts at 0, so the first Update refreshes straight
	/// away.
	/// </summary>
	private long	Last_Tick;

	private string	m_strRemainMsg;
	private string	m_LabelMsg;

	private TopLeftCtrl		topleftCtrl;
	private CenterCtrl		centerCtrl;

	private UIButtonEx		Btn_RankingReward;
	/// <summary>
	/// Shown in place of Btn_RankingReward once the reward has been taken.
	/// </summary>
	private UIButtonEx		Btn_RankingReward_Failed;
	private UIButtonEx		Btn_RankingReward_Info;

	private UILabel			Label_RankingReward_Time;

	public class TopCtrl
	{
		public GameObject	GO_Root;

		public UILabel		Label_Title;
	

		 public TopCtrl(GameObject uiObject)
		{
			Transform	TopRect	= NkUtil.GetChildNoRecursive(uiObject.transform, "Top");
			GO_Root = TopRect.gameObject;
			BindControl(TopRect, ref Label_Title, "Label_RankingTitle");
		}
	
		public void Initialize()
		{
		}
		
		// 릴리즈
		public void Release()
		{
		}
	}

	public class TopLeftCtrl
	{
		public GameObject	GO_Root;
		public UIButtonEx	Btn_Back;

		public TopLeftCtrl(GameObject uiObject)
		{
			Transform	TopLeftRect	= NkUtil.GetChildNoRecursive(uiObject.transform, "TopLeft");
			GO_Root = TopLeftRect.gameObject;
			
			BindControl(TopLeftRect, ref Btn_Back, "Back");
		}

		// 초기화
		public void Initialize()
		{
		}
		
		// 릴리즈
		public void Release()
		{
		}
	}

	public class CenterCtrl
	{
		public GameObject	GO_Root;
		
		public UIButtonEx	Btn_Siege_RankOpen;
		public UISprite		Sprite_SiegeIcon;
		public UILabel		Label_Siege_Ranking;
		public UILabel		Label_Siege_Grade;
		
		public UIButtonEx	Btn_PVP_RankOpen;
		public UISprite		Sprite_PVPIcon;
		public UILabel		Label_PVP_Ranking;
		public UILabel		Label_PVP_Grade;
		
		public CenterCtrl(GameObject uiObject)
		{
			Transform	CenterRect	= NkUtil.GetChildNoRecursive(uiObject.transform, "Center");
			GO_Root = CenterRect.gameObject;

			// The Castle and Strategy entries under ContentsGrid both act as buttons. Each holds a
			// MyInfo child with an icon, a grade label and a score label.
			Transform	GridRoot	= NkUtil.GetChildNoRecursive(CenterRect, "ContentsGrid");
			Transform	TeritoryRank	= NkUtil.GetChildNoRecursive(GridRoot, "Castle");
			
			BindControl(GridRoot, ref Btn_Siege_RankOpen, "Castle");
			Transform	ClassRect	= NkUtil.GetChildNoRecursive(TeritoryRank, "MyInfo");

			BindControl(ClassRect, ref Sprite_SiegeIcon, "Sprite_SiezeClassIcon");
			BindControl(ClassRect, ref Label_Siege_Grade, "Label_SiezeClass");
			BindControl(ClassRect, ref Label_Siege_Ranking, "Label_CastleRanking");
			
			Transform	PVPRank		= NkUtil.GetChildNoRecursive(GridRoot, "Strategy");

			BindControl(GridRoot, ref Btn_PVP_RankOpen, "Strategy");
			Transform	PVPClassRect	= NkUtil.GetChildNoRecursive(PVPRank, "MyInfo");

			BindControl(PVPClassRect, ref Sprite_PVPIcon, "Sprite_StrategyClassIcon");
			BindControl(PVPClassRect, ref Label_PVP_Grade, "Label_StrategyClass");
			BindControl(PVPClassRect, ref Label_PVP_Ranking, "Label_StrategyRanking");
		}
		
		// 초기화
		public void Initialize()
		{
		}
		
		// 릴리즈
		public void Release()
		{
		}
	}

	public override void BindUIControls()
	{
		topleftCtrl = new TopLeftCtrl (UIObject);
		centerCtrl = new CenterCtrl (UIObject);

		BindControl(UIObject.transform, ref Btn_RankingReward, "Button_RankingBonus");
		BindControl(UIObject.transform, ref Btn_RankingReward_Failed, "Button_RankingBonus_Fail");
		BindControl(UIObject.transform, ref Btn_RankingReward_Info, "Button_RankingBonusInfo");

		BindControl(UIObject.transform, ref Label_RankingReward_Time, "Label_Time");
	}

	public override void BindUIEvents()
	{
		BindEvent(centerCtrl.Btn_Siege_RankOpen, OnClick_SiegeRanking);
		BindEvent(centerCtrl.Btn_PVP_RankOpen, OnClick_PVPRanking);
		BindEvent(topleftCtrl.Btn_Back, Close);
		
		BindEvent(Btn_RankingReward, OnClick_RankingReward);
		BindEvent(Btn_RankingReward_Failed, OnClick_RankingReward_Failed);
		BindEvent(Btn_RankingReward_Info, OnClick_RankingReward_Info);
	}

	public override void Open()
	{
		base.Open();
		
		m_strRemainMsg = ValtaNix.NTextManager.Instance.GetText("interface", 2931);	// 다음 보상까지
		
		// The siege side uses Plunder_Grade and the territory score, while the PVP side uses the
		// user's Grade and LeaguePoint.
		centerCtrl.Label_Siege_Grade.text = NrTSingleton<RankingManager>.Instance.GetRankingName(NrTSingleton<CUser>.Instance.Plunder_Grade);
		centerCtrl.Label_Siege_Ranking.text = string.Format("{0}", NrTSingleton<CTerritory>.Instance.Info.i32Score);
		
		centerCtrl.Label_PVP_Grade.text = GlobalFunc.GetPVPGradeText(NrTSingleton<CUser>.Instance.Grade);
		centerCtrl.Label_PVP_Ranking.text = string.Format("{0}", NrTSingleton<CUser>.Instance.LeaguePoint);
		
		centerCtrl.Sprite_SiegeIcon.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(NrTSingleton<CUser>.Instance.Plunder_Grade);
		centerCtrl.Sprite_PVPIcon.spriteName = GlobalFunc.GetPVPGradeIconText(NrTSingleton<CUser>.Instance.Grade);
		
		// 보상정보 요청
		Request_RankingReward();
		// Set straight away so the countdown runs before the request's callback arrives.
		m_nRewardTime = Get_RewardTime();
	}

	public override void Close()
	{
		base.Close();
		// Closing also lifts the lobby camera blur and shows LobbyMainDlg again.
		GlobalFunc.Lobby_SetCameraBlur(false);
		UIFormManager.Instance.ShowUIForm< LobbyMainDlg >();
	}
	
	public override void Update()
	{
		long	Now_Tick = PublicMethod.GetTick();
		// More than 1000 ticks must pass since the last refresh before the label is rebuilt.
		if( (Now_Tick - Last_Tick) <= 1000)
			return ;
		
		Last_Tick = PublicMethod.GetTick();
		
		Update_RemainRewardTime();
	}

	public void Request_RankingReward()
	{
		NrTSingleton<RankingRewardManager>.Instance.Request_RankingReward(CallBack_RankingReward);
	}
	
	public void Update_RemainRewardTime()
	{
		if( m_nRewardTime == 0)
			return ;
		
		m_nRemainTime = m_nRewardTime - PublicMethod.GetServerCurTime();
	
		// Once the reward time has passed, a loading text shows until CallBack_RankingReward moves
		// m_nRewardTime forward.
		if(m_nRemainTime < 0)
		{
			m_LabelMsg = ValtaNix.NTextManager.Instance.GetText("interface", 1937);	// 정보를 받아오는 중입니다.
		}
		else
		{
			// For example, 3600 seconds left gives the prefix text followed by ConvertTime(3600).
			m_LabelMsg = string.Format("{0} {1}", m_strRemainMsg, PublicMethod.ConvertTime((int)m_nRemainTime));
		}
	
		Label_RankingReward_Time.text = m_LabelMsg;
	}

	public long Get_RewardTime()
	{
		// Builds today's reset moment from the device's local date. With reset hour 0 that moment
		// is the start of today, which is normally already past, so a day of 86400 seconds is
		// added. At 15:00, for example, the result is the coming midnight.
		long	Reward_Time = PublicMethod.mktime_server(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, RANKING_REWARD_RESET_TIME, 0, 0);
		
		if( Reward_Time < PublicMethod.GetServerCurTime())
			Reward_Time += (24 * 60 * 60);
		
		return Reward_Time;
	}

	public void CallBack_RankingReward()
	{
		m_nRewardTime = Get_RewardTime();
		
		Update_RewardButton();
	}
	
	public void Update_RewardButton()
	{
		// Exactly one of the two buttons is active.
		bool	bCompleteGetReward = NrTSingleton<RankingRewardManager>.Instance.IsCompleteGetRankingReward();
		
		Btn_RankingReward.gameObject.SetActive(!bCompleteGetReward);
		Btn_RankingReward_Failed.gameObject.SetActive(bCompleteGetReward);
	}

	public void OnClick_SiegeRanking()
	{
		NDebug.Log("OnClick_SiegeRanking");
		
		// Close runs first and shows LobbyMainDlg, and then the ranking form opens.
		Close();
		UIFormManager.Instance.OpenUIForm<RankingDlg>("Ranking_New_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
	}
	
	public void OnClick_PVPRanking()
	{
		NDebug.Log("OnClick_PVPRanking");
		
		Close();
		UIFormManager.Instance.OpenUIForm<PvP_RankingDlg>("PvP_Ranking2", TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

	public void OnClick_RankingReward()
	{
		NDebug.Log("OnClick_RankingReward");
		
		// A reward that has already been claimed stops the handler here.
		if(NrTSingleton<RankingRewardManager>.Instance.IsCompleteGetRankingReward())
		{
			NDebug.Log("Failed RankingReward!");
			return;
		}
		
		// 버튼 시간 조절
		if(NrTSingleton<PVP_ButtonManager>.Instance.Is_AlreadyClick(7))
			return;
		
		// Opens the reward info dialog and sends the claim request. Its callback resets the
		// countdown and swaps the buttons.
		UIFormManager.Instance.OpenUIForm<RankingRewardInfoDlg>(string.Empty, TsLoadRequest.LoadType.None, "UI Root (2D)");
		NrTSingleton<RankingRewardManager>.Instance.Request_RankingReward_Set(CallBack_RankingReward);
	}
	
	public void OnClick_RankingReward_Failed()
	{
		NDebug.Log("OnClick_RankingReward_Failed");
	
	}

	public void OnClick_RankingReward_Info()
	{
		UIFormManager.Instance.OpenUIForm<RankingRewardHelpDlg>(string.Empty, TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

}
