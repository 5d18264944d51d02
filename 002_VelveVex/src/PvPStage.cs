/*
 * Runs the PvP lobby. It loads the PvP scene, restores the lobby UI and music, tells the server
 * the player is at the PvP scene position, and handles a room invitation that CPvproom holds in
 * reserve. OnPrepareSceneChange records the previous scene in scene_prev, and LoadUI and PlayBGM
 * branch on it, doing a shorter setup when the player comes from login. OnEnter queues LoadScene,
 * PlayBGM, LoadUI, InitilizeUI and LoadComplete. LoadComplete sends the scene position through
 * enter_pvp before invite_set rebuilds the room.
 */
using System.Collections;
using Teldetec.Framework.Stage;
using UnityEngine;
using ValtaNix;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;


/// <summary>
/// PvP 스테이지
/// </summary>
public class PvPStage : Teldetec.Framework.Stage.AStage
{		
	/// <summary>
	/// One-shot request to check the siege-mode quest when the UI loads; LoadUI clears it after
	/// use.
	/// </summary>
	private bool isCampainUIOpen = false;
    /// <summary>
    /// Scene that was active before this stage, captured in OnPrepareSceneChange before the scene
    /// type changes.
    /// </summary>
    private Scene.Type scene_prev;

	/// <summary>
    /// Constructor
    /// </summary>
    public PvPStage()
	{
		isCampainUIOpen = false;
	}

	public PvPStage(bool isCampainUIOpen)
	{
		this.isCampainUIOpen = isCampainUIOpen;
	}
	
		
	public override Scene.Type SceneType()
	{
		return Scene.Type.LOBBY;
	}

    public override void OnPrepareSceneChange()
    {
        scene_prev = Scene.CurScene;
        // The loading panel and the main dialog close are skipped when coming from login or during
        // a relogin.
        if (scene_prev != Scene.Type.LOGIN && !NrTSingleton<LoginStageWorker>.Instance.GetRelogin())
        {
            GlobalFunc.OpenLoadingPanel(true);
            UIFormManager.Instance.CloseUIForm<MainDlg>( "yMainUI_New9" );
		}

        // Clears any pending battle type and the PvP disconnect tick count on each entry.
        NrTSingleton<CPvproom>.Instance.BattleType = 0 ;

        NrTSingleton<CAutoRelogin>.Instance.m_lPVP_DisConnectTickCount = 0;
		
        NDebug.Log("PvPStage.OnPrepareSceneChange()");
    }
		

    public override void OnEnter()
    {
        // Each name is a char plus a string, which C# joins into one form name, so 'L' +
        // "oadingNew" becomes "LoadingNew".
        string[] filter = new string[] { 
            'A' + "llBlackBackGround", 'L' + "oadingNew", 'A' + "ttackMain_New7",'y' + "MainUI_New9",
            'S' + "electMode_New"
        };
        UIFormManager.Instance.DeleteAllForm(filter);
        NrTSingleton<PrefabControlSettings>.Instance.Clear();
        NrTSingleton<CountingNumeric>.Instance.Clear();
        NrTSingleton<CTextParser>.Instance.GetBaseColor();
        RankingBattleAdviceManager.Instance.SetWantAdvice(true);

        StartTaskSerial(LoadScene());
        StartTaskSerial(PlayBGM());
        StartTaskSerial(LoadUI());
        StartTaskSerial(InitilizeUI());
        StartTaskSerial(LoadComplete());

        // Multi-touch is off in the PvP lobby, while the replay stage turns it on.
        GlobalFunc.Enable_MultiTouch(false);
    }
	
	
	protected override void OnUpdateAfterStagePrework()
	{
		/// 스페셜 오퍼는 PVP에서 Update가 호출 되지 않으므로 여기서 호출해준다.
		NrTSingleton<MyInfoManager>.Instance.Update();
		
		NrTSingleton<ClientLogic>.Instance.Update();
		NrTSingleton<NewGuildNewsManager>.Instance.Update(); //길드 이벤트 참조
		NrTSingleton<ReviewPromotionManager>.Instance.Update();
	}
	

	IEnumerator LoadScene()
	{
		yield return null;
		Scene.ChangeSceneType(SceneType());

		TsLoaderManager.Instance.Load_Scene("PvP");
		while (TsLoaderManager.Instance.SceneAsyncStart)
		{
			yield return null;
		}

		// Clears the loading flag explicitly after the wait.
		TsLoaderManager.Instance.SceneAsyncStart = false;
	}

	private IEnumerator LoadUI()
	{
        yield return null;
        // Coming from login skips every lobby dialog opened here.
        if (scene_prev != Scene.Type.LOGIN)
		{
			UIFormManager.Instance.OpenUIForm<PVP_MainUIDlg>("PVP_MainUI6", TsLoadRequest.LoadType.None, "UI Root (2D)");
			NrTSingleton<NpcGuide>.Instance.SetEnableGuideButton();
			NrTSingleton<MailDetector>.Instance.checkNewMail(); // 서버와 연동이 되어진 후부터 메일을 체크할 수 있기 때문에 연동 이후로 옮김
			if( isCampainUIOpen )
			{
				// Cleared first so the check runs once per request.
				isCampainUIOpen = false;
				// Table entry 10001 supplies the condition quest, and the quest selection dialog
				// opens only while that quest is incomplete.
				NrPvpComingSoon SiegeMode = NrTSingleton<TablePvpComingSoon>.Instance.Get(10001);
				if( SiegeMode != null )
				{
					if( NrTSingleton<QuestManager>.Instance.IsQuestComplete(SiegeMode.m_tCondition_Flag.strValue) == false )
						UIFormManager.Instance.OpenUIForm<QuestSelectDlg>(QuestSelectDlg.UI_NAME, TsLoadRequest.LoadType.None, "UI Root (2D)");
				}
			}
			
			NrTSingleton<HelpUnitUIManager>.Instance.ShowUIQueue(BaseTable.NrUnitInfoType.NORMAL);

			// Ranking and guild battle requests are one-shot flags: each dialog opens if it can be
			// created, and the flag is cleared either way.
			if (RankingBattleAdviceManager.Instance.IsGoRankingBattle)
			{
				PVP_RankingStartDlgNew m_PVP_RankingStartDlgNew = UIFormManager.Instance.GetUIForm<PVP_RankingStartDlgNew>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);
				if (m_PVP_RankingStartDlgNew != null)
				{
					m_PVP_RankingStartDlgNew.Open();
				}

				RankingBattleAdviceManager.Instance.IsGoRankingBattle = false;
			}

			if (NrTSingleton<PVP_GuildBattleManager>.Instance.IsGoGuildBattle)
			{
				PVP_GuildBattleDlg GuildBattleDlg = UIFormManager.Instance.GetUIForm<PVP_GuildBattleDlg>("PVP_GuildWar", "UI Root (2D)", TsLoadRequest.LoadType.None);
				if (GuildBattleDlg != null)
				{
					GuildBattleDlg.Open();
				}

				NrTSingleton<PVP_GuildBattleManager>.Instance.IsGoGuildBattle = false;
			}

			NrTSingleton<ModeChangeAdviceManager>.Instance.CheckModeChangeAdvice();

			// movieQueue에 등록된 동영상 처리
			System.Collections.Generic.Queue<string> MovieQueue = NrTSingleton<MoviePlayer>.Instance.GetMovieQueue();
			// Only one queued movie is taken per entry; any later ones stay in the queue.
			if (MovieQueue.Count > 0)
				NrTSingleton<MoviePlayer>.Instance.PlayFromAsset(MovieQueue.Dequeue());
		}
	}

	private IEnumerator InitilizeUI()
	{
		yield return null;
		NrTSingleton<QuestManager>.Instance.Remove_All_Obj();
	}

	private IEnumerator PlayBGM()
	{
		yield return null;
                // Arrivals from login play the title track from Resources; all others stop the
                // ambience and play the PvP wait set.
                if (scene_prev == Scene.Type.LOGIN)
		{
			AudioManager.Instance.PlayBGM("sound/bgm/ggt-title", false, false, TsLoadRequest.LoadType.Resources);
		}
		else
		{
            AudioManager.Instance.StopAMB();
			// PVP 용 BGM 변경
			AudioManager.Instance.PlayBGMSet("pvp_battle_wait", false);
		}
	}

	private IEnumerator LoadComplete()
	{
		yield return null;		

		NrTSingleton<PvPMainDlgButtonManager>.Instance.UpdateNewArrivals();

		GlobalFunc.CloseLoadingPanel();
		NrTSingleton<CPvPAchievement>.Instance.SetNotice(true);

		// One-shot flag that is cleared before the guild war dialog opens.
		if (NrTSingleton<PVP_GuildBattleManager>.Instance.IsOpenUI == true)
		{
			NrTSingleton<PVP_GuildBattleManager>.Instance.IsOpenUI = false;
			UIFormManager.Instance.OpenUIForm<PVP_GuildBattleDlg>("pvp_guildwar", TsLoadRequest.LoadType.None, "UI Root (2D)");
		}

		// The scene position packet goes out before any reserved invite is replayed.
		enter_pvp();
		invite_set();

		Debug.Log("PvP LoadComplete");
	}

	public override void OnExit()
	{
		ChatManager.Instance.ClearChatList();
		AC.Instance.ClearAll();
	}
	
	void invite_set()
	{
		// Does nothing unless an invite was reserved; the flag is cleared so that invite is
		// handled once.
		if(false == NrTSingleton<CPvproom>.Instance.IsInviteReserve) return;
		NrTSingleton<CPvproom>.Instance.IsInviteReserve = false;

		//*** 예약해 두었던 초대 메시지 처리
		NrTSingleton<CPvproom>.Instance.Initialize();

		PROTOCOL.GAME.GS_PVP_ENTERROOM_NFY nfy = NrTSingleton<CPvproom>.Instance.Reserver_Nfy_Info;

		// When this user is the entering user, a room is created with slot 0's UID and nickname,
		// team mode and open teams, and the invite's map kind is passed for both map arguments.
		if(nfy.i64EnterUserUID == NrTSingleton<CUser>.Instance.UID)
		{
			//*** [ 방장일때 ]
			NrTSingleton<CPvproom>.Instance.CreatePvpRoom(
				nfy.i32RoomID,
				nfy.SlotInfo[0].UID,
				TKString.NEWString(nfy.SlotInfo[0].NickName),
				nfy.byBattleType,
				(byte)ePVP_GROUP.AT_TEAM,
				(byte)ePVP_SLOT_STATUS.NOT_READY,
				(byte)ePVP_TEAM_OPEN.OPEN, // 초대받은 방 MapKind 적용
				nfy.i32GroundMapKind,
				nfy.i32GroundMapKind,
				nfy.i32MaxRoomUser);
		}
		

		// Copies every slot from the notification into the room, eSLOT_OF_PVP.MAX of them.
		for (int i = 0; i < (int)eSLOT_OF_PVP.MAX; i++)
		{
			NrTSingleton<CPvproom>.Instance.SetUserInfo(nfy.SlotInfo[i], i);
		}

		PVP_FreeRoomDlg m_PVP_FreeRoomDlg = UIFormManager.Instance.GetUIForm<PVP_FreeRoomDlg>("PVP_FreeRoom2", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (m_PVP_FreeRoomDlg != null)
		{
			// Only the entering user switches from the room list to the room dialog; other users
			// just refresh it.
			if (nfy.i64EnterUserUID == NrTSingleton<CUser>.Instance.UID) {
				// 목록은 닫고.
				UIFormManager.Instance.CloseUIForm<PVP_FreeRoomListDlg>(string.Empty);
				// 룸으로 가자!
				m_PVP_FreeRoomDlg.Open();
			}

			PROTOCOL.COMMON.PVP_USER_INFO info = new PROTOCOL.COMMON.PVP_USER_INFO();
			int i;
			for (i = 0; i < (int)eSLOT_OF_PVP.MAX; i++) {
				info = NrTSingleton<CPvproom>.Instance.GetUserInfo(i);
				m_PVP_FreeRoomDlg.AddMemberInfo(info, i);

				// The chief is whichever slot has byIsChief set to 1.
				if (info.byIsChief == 1) {
					m_PVP_FreeRoomDlg.SetChiefUID(info.UID);
				}
			}

			m_PVP_FreeRoomDlg.SetGroundMapKind(nfy.i32GroundMapKind);
			m_PVP_FreeRoomDlg.UpdateUI();

			string userName = NrTSingleton<CPvproom>.Instance.GetUserNickName(nfy.i64EnterUserUID);

			// Posts a client-side chat line, titled from Interface text 1552 and naming the
			// entering user, and shows it in the room dialog.
			string title = ValtaNix.NTextManager.Instance.GetText("Interface", 1552);
			string str1 = GlobalFunc.Get_TextMsg("PvP", 769, "username", userName );

			ChatManager.tChatInfo chatInfo = ChatManager.Instance.Add_ChatList_Client(3, title, str1, false);
			m_PVP_FreeRoomDlg.DisplayChatList(chatInfo);
		} else {
			NDebug.LogWarning("PVP_FreeRoomDlg dlg == null");
		}
	}
	
	// CSC PVP 를 신청하여 입장 준비
	private void enter_pvp()
	{
		GS_MOVE_SCENE_POS_NFY kNfy = new GS_MOVE_SCENE_POS_NFY();
		kNfy.ScenePos = (byte)eSCENE_POS.SCENE_POS_PVP;
		// IsFirstMove marks this as the first arrival; the replay stage's return notification
		// leaves it unset.
		kNfy.IsFirstMove = true;
		PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_MOVE_SCENE_POS_NFY, kNfy);

		//CSC 세력 임무 완료에 따른 프리 오픈 지점 처리
		//*** [ CSC PVP 임무 완료 유무 체크 ]
		string strCSC_OpenLimit = NrTSingleton<QuestManager>.Instance.Get_OpenLimitNum((int)eQUESTSI_GROUP.GROUP_10002);
		// The open-limit string for quest group 10002 is parsed into package, group and quest
		// kinds.
		byte qPackageKind = QuestManager.ParseQuestPackageKind(strCSC_OpenLimit);
		byte qGroupKind = QuestManager.ParseQuestGroupKind(strCSC_OpenLimit);
		short qKind = QuestManager.ParseQuestKind(strCSC_OpenLimit);
		// If that quest is incomplete it is started; otherwise the main PvP UI and its helpers
		// open and the reinforcement info is requested from the server.
		if( NrTSingleton<QuestManager>.Instance.IsComplete(qPackageKind, qGroupKind, qKind) == false )
		{
			NrTSingleton<QuestManager>.Instance.StratQuest(qPackageKind, qGroupKind, qKind);
		}
		else
		{
			PVP_MainUIDlg dlg = UIFormManager.Instance.GetUIForm<PVP_MainUIDlg>("PVP_MainUI6", "UI Root (2D)", TsLoadRequest.LoadType.None);
			if(dlg != null)
			{
				dlg.Open();
			}

			NrTSingleton<NpcGuide>.Instance.SetEnableGuideButton();
			NrTSingleton<MailDetector>.Instance.checkNewMail(); // 서버와 연동이 되어진 후부터 메일을 체크할 수 있기 때문에 연동 이후로 옮김

			GlobalFunc.ShowGMButton(NrTSingleton<CUser>.Instance.MasterLevel);

			AudioManager.Instance.PlayBGMSet("pvp_battle_wait");

			// 6/11 PVP 부활 카드 사용에 따라 추가
			NrTSingleton<MyInfoManager>.Instance.Send_GS_PVP_REINFORCEMENT_GET_REQ();
		}
	}
}
