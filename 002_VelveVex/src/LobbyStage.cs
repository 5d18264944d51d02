/*
 * Runs the lobby scene. The static lobby object is created in InitSetting, shared with dialogs,
 * the camera controller and several singletons, and updated every frame. On exit it is released
 * and those links are cleared. OnEnter queues its steps in this order: clearing old forms and
 * showing the loading panel, loading the scene, creating the lobby, music, dialogs, wiring,
 * waiting for tutorial data, memory cleaning and finishing. The quest type passed to the
 * constructor only decides which map screen Open_MapUI opens at the end.
 */
using System.Collections;
using Teldetec.Framework.Stage;
using ValtaNix;
using PROTOCOL.GAME;
using ValtaNix.AuthServer.PROTOCOL;
using PROTOCOL.COMMON;

public class LobbyStage : AStage
{
	/// <summary>
	/// Public and static, so other code can reach the current lobby; it is null before InitSetting
	/// runs and after OnExit.
	/// </summary>
	public static Lobby lobby = null;

	/// <summary>
	/// This flag is false from OnPrepareSceneChange until LoadComplete has closed the loading panel
	/// and handled the map screen.
	/// </summary>
	public static bool isLoadComplete = false;

	private LobbyMainDlg		lobbyDlg;
	private LobbyCastleDlg		lobbyCastleDlg;
	private LobbyStrategyDlg	lobbyStrategyDlg;

	/// <summary>
	/// Only the second constructor sets this; the default of 0 makes Open_MapUI open nothing.
	/// </summary>
	private int m_nQuestType = 0;

	public LobbyStage()
	{
	}

	public LobbyStage(int a_nQuestType)
	{
		m_nQuestType = a_nQuestType;
	}

	public override Scene.Type SceneType()
	{
		return Scene.Type.LOBBY;
	}
	
	/// <summary>
	/// This runs ahead of OnEnter, so the PvP room is already marked as not in battle, with type 0
	/// and a zeroed disconnect tick, before any lobby step starts.
	/// </summary>
	public override void OnPrepareSceneChange()
	{
		Scene.ReservedSceneType(SceneType());

		UIFormManager.Instance.CloseUIFormAll();

		isLoadComplete = false;
		
		NrTSingleton<CPvproom>.Instance.IsNowBattle = false;
		NrTSingleton<CPvproom>.Instance.BattleType = 0;

		NrTSingleton<CAutoRelogin>.Instance.m_lPVP_DisConnectTickCount = 0;
	}

	public override void OnEnter()
	{
		StartTaskSerial(BeforeSceneLoad());
		StartTaskSerial(LoadScene());
		StartTaskSerial(InitSetting());
		StartTaskSerial(PlayBGM());
		StartTaskSerial(LoadUI());
		StartTaskSerial(InitUI());
		StartTaskSerial(OtherSetting());
		StartTaskSerial(WaitCharDataSet());
		StartTaskSerial(CommonStageProc.MemoryCleaning());
		StartTaskSerial(LoadComplete());
	}

	public override void OnExit()
	{
		// The exit undoes what the load steps set up: it releases the lobby, closes whichever of
		// the three dialogs LoadUI obtained, releases the tutorial, stops auto unit making and
		// sets the three singleton lobby links back to null.
		if (lobby != null) lobby.Release();
		lobby = null;

		if (lobbyDlg != null)
		{
			lobbyDlg.Close();
		}
		if(lobbyCastleDlg != null)
		{
			lobbyCastleDlg.Close();
		}
		if(lobbyStrategyDlg != null)
		{
			lobbyStrategyDlg.Close();
		}
		lobbyDlg = null;
		lobbyCastleDlg = null;
		lobbyStrategyDlg = null;

		NrTSingleton<LobbyTutorial>.Instance.OnlyEnableRelease();

		NrTSingleton<AutoUnitMakeManager>.Instance.set_activity(false);

		AC.Instance.ClearAll();

		NrTSingleton<GeneralInfoUtil>.Instance.SetLobby(null);
		NrTSingleton<CSiegeMission>.Instance.SetLobby(null);
		NrTSingleton<CSiegeRandomMission>.Instance.SetLobby(null);
	}

	protected override void OnUpdateAfterStagePrework()
	{
		NrTSingleton<MyInfoManager>.Instance.Update();
		NrTSingleton<ClientLogic>.Instance.Update();
		NrTSingleton<NewGuildNewsManager>.Instance.Update();
		NrTSingleton<NewsManager>.Instance.Update();            
        NrTSingleton<ReviewPromotionManager>.Instance.Update();
		
		NrTSingleton<LobbyTutorial>.Instance.Update();

		NrTSingleton<TerritoryWorker>.Instance.Update();
		NrTSingleton<AutoUnitMakeManager>.Instance.Update();
		NrTSingleton<FinishUnitTrainingWorker>.Instance.Update();

		NrTSingleton<RankingManager>.Instance.Update();
		NrTSingleton<MessageBox>.Instance.Update();

		// lobby is assigned in InitSetting, so this call relies on that step having run before
		// updates reach it.
		lobby.Update();
	}

	private IEnumerator BeforeSceneLoad()
	{
		yield return null;

		// Forms named in this list survive DeleteAllForm; every other form is deleted before the
		// lobby scene loads.
		string[] withoutForm = new string[]{"LoadingNew", "AttackMain_New7", "yMainUI_New9", "QuestTalk_Dialogue_New5"};

		UIFormManager.Instance.DeleteAllForm(withoutForm);
		NrTSingleton<PrefabControlSettings>.Instance.Clear();

		NrTSingleton<CountingNumeric>.Instance.Clear();
		UIFormManager.Instance.CloseUIForm<MainDlg>(string.Empty);
		// The loading panel opened here stays up through the remaining steps and is closed in
		// LoadComplete.
		GlobalFunc.OpenLoadingPanel(true);
	}

	private IEnumerator LoadScene()
	{
		yield return null;
		
		Teldetec.Framework.Stage.Scene.ChangeSceneType(SceneType());

		TsLoaderManager.Instance.Load_Scene("lobby");

		// After Load_Scene, this loop resumes every frame while SceneAsyncStart is true, and the
		// flag is left false afterwards.
		while(TsLoaderManager.Instance.SceneAsyncStart)
		{
			yield return null;
		}

		TsLoaderManager.Instance.SceneAsyncStart = false;
	}
	
	private IEnumerator InitSetting()
	{
		yield return null;

        // Objects from the previous scene are cleared before the new Lobby is built, and the lobby
        // has to exist before LoadUI passes it to the dialogs.
        TObjectManager.Clear_AllObject();
		lobby = new Lobby();
	}

	#region PlayBg
	private IEnumerator PlayBGM()
	{
		yield return null;
		AudioManager.Instance.StopAMB();
		AudioManager.Instance.PlayBGMSet("pvp_battle_wait", false);
	}
	#endregion

	private IEnumerator LoadUI()
	{
		yield return null;

		// Only the main lobby dialog is opened; the others are fetched with GetUIForm. The three
		// lobby dialogs are kept in fields so that OnExit can close them.
		lobbyDlg = UIFormManager.Instance.OpenUIForm<LobbyMainDlg>(string.Empty, TsLoadRequest.LoadType.None, "UI Root (2D)");
		lobbyCastleDlg = UIFormManager.Instance.GetUIForm<LobbyCastleDlg>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);
		lobbyStrategyDlg = UIFormManager.Instance.GetUIForm<LobbyStrategyDlg>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);

        GeneralInfoHalfDlg generalInfoHalfDlg = UIFormManager.Instance.GetUIForm<GeneralInfoHalfDlg>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);
        generalInfoHalfDlg.SetLobby(lobby);

		GeneralListDlg generalListDlg = UIFormManager.Instance.GetUIForm<GeneralListDlg>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);
		generalListDlg.SetLobby(lobby);

		LobbyGeneralListDlg lobbyGeneralListDlg = UIFormManager.Instance.GetUIForm<LobbyGeneralListDlg>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);
		lobbyGeneralListDlg.SetLobby(lobby);

		RouletteDlg rouletteDlg = UIFormManager.Instance.GetUIForm<RouletteDlg>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);
		SelectedGeneralInfoDlg selectedGeneralInfoDlg = UIFormManager.Instance.GetUIForm<SelectedGeneralInfoDlg>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);

		UnitConditionDlg unitConditionDlg = UIFormManager.Instance.GetUIForm<UnitConditionDlg>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);

        PVP_RankingStartDlgNew ranking_start_dlg = UIFormManager.Instance.GetUIForm<PVP_RankingStartDlgNew>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);

		GuildDlg guildDlg = UIFormManager.Instance.GetUIForm<GuildDlg>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);
		New_BattleRecordDlg battle_record_dlg = UIFormManager.Instance.GetUIForm<New_BattleRecordDlg>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);

		// PVP
		PVP_FreeRoomListDlg freeRoomListDlg = UIFormManager.Instance.GetUIForm<PVP_FreeRoomListDlg>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);
		PVP_FreeRoomDlg freeRoomDlg = UIFormManager.Instance.GetUIForm<PVP_FreeRoomDlg>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);
		PVP_MakeRoomDlg makeRoomDlg = UIFormManager.Instance.GetUIForm<PVP_MakeRoomDlg>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);
		PVP_MyInfoDlg myInfoDlg = UIFormManager.Instance.GetUIForm<PVP_MyInfoDlg>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);

		// Npc Guide
		NpcGuideDlg npcGuideDlg = UIFormManager.Instance.GetUIForm<NpcGuideDlg>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);

		// PVP Build Select Dlg
		PVP_BuildSelectDlg pvpBuildSelectDlg = UIFormManager.Instance.GetUIForm<PVP_BuildSelectDlg>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);

		// OnExit clears these three links again by passing null.
		NrTSingleton<GeneralInfoUtil>.Instance.SetLobby(lobby);
		NrTSingleton<CSiegeMission>.Instance.SetLobby(lobby);
		NrTSingleton<CSiegeRandomMission>.Instance.SetLobby(lobby);
	}

	private IEnumerator InitUI()
	{
		yield return null;
	}

	private IEnumerator OtherSetting()
	{
		yield return null;

		// The camera is found by name and its existing LobbyCameraController is reused, so a
		// controller is added only when none is present.
		UnityEngine.GameObject mainCamera = UnityEngine.GameObject.Find("Main Camera");

		LobbyCameraController lobbyCamera = mainCamera.GetComponent<LobbyCameraController>();
		if(lobbyCamera == null)
		{
			lobbyCamera = mainCamera.AddComponent<LobbyCameraController>();
		}
		
		lobbyCamera.SetLobby(lobby);
		
		lobbyDlg.SetLobby(lobby);
		lobbyCastleDlg.SetLobby(lobby);
		lobbyStrategyDlg.SetLobby(lobby);
		
		NrTSingleton<LobbyTutorial>.Instance.SetLobby(lobby);

		GlobalFunc.ShowGMButton( NrTSingleton<CUser>.Instance.MasterLevel );
		
		// Initialize runs only after every dialog, the camera and the tutorial hold the lobby, and
		// the camera is attached to the lobby afterwards.
		lobby.Initialize();

		lobby.SetLobbyCamera(lobbyCamera);

		// This pairs with set_activity(false) in OnExit.
		NrTSingleton<AutoUnitMakeManager>.Instance.set_activity(true);
	}

	private IEnumerator WaitCharDataSet()
	{
		yield return null;

		// This step ends only when LobbyTutorial.bSetData becomes true, checking once per resume.
		while(NrTSingleton<LobbyTutorial>.Instance.bSetData == false)
		{
			yield return null;
		}
	}

	private IEnumerator LoadComplete()
	{
		yield return null;	

		// When EmptySlotSetting reports true, the generals are initialized before the loading
		// panel closes.
		if(NrTSingleton<CUser>.Instance.EmptySlotSetting() == true)
		{
			NrTSingleton<GeneralInfoUtil>.Instance.InitGeneral();
		}

		GlobalFunc.CloseLoadingPanel();
	
		// The attendance flag is reset first, and Open_attendancedlg then decides again whether to
		// show the dialog.
		NrTSingleton<LobbyTutorial>.Instance.open_attendancedlg = false;
		Open_attendancedlg();
		invite_set();
		RankingBattleAdviceManager.Instance.SetWantAdvice(true);


		NrTSingleton<PVP_PingManager>.Instance.Send_GS_PING_REQ();
		// The leave timer is stamped with the real time since startup at the moment loading ends.
		MainFramework._mainFrameWork.LeaveTimer = UnityEngine.Time.realtimeSinceStartup;

		Open_MapUI();

		// This is set after the map screen step and just before the select-box check.
		isLoadComplete = true;

		MonoBehaviourSingleTon<SelectBoxManager>.Instance.SelectBoxCheck();
	}


	/// <summary>
	/// The dialog opens only when the quest given by PARAM_2 of the ATTENDANCE_CHECK_QUEST content
	/// limit is complete and the daily attendance reward is not yet done; if either check fails,
	/// the method returns early.
	/// </summary>
	private void Open_attendancedlg()
	{
		NrContentlimit ncon = NrTSingleton<TableContentlimit>.Instance.Get("ATTENDANCE_CHECK_QUEST");

		
		if(NrTSingleton<QuestManager>.Instance.IsQuestComplete(ncon.PARAM_2) == false)
		{
			return;
		}

		if(NrTSingleton<CUser>.Instance.is_daily_attendence_reward_complete == true)
		{
			return;
		}

		AttendanceDlg att = UIFormManager.Instance.GetUIForm<AttendanceDlg>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);
		att.Open();
	}


	private void Open_MapUI()
	{

		NDebug.Log(string.Format("QuestType : {0}", m_nQuestType));

		// Quest type 1 can open the castle screen and type 2 the strategy screen, each only inside
		// its quest window. Both paths set the lobby state and call OpenDlgForCam(0.7f); any other
		// value opens nothing.
		if (m_nQuestType == 1)
		{
			// 10020 퀘스트 잠금해제, 10021 잠금 상태.
			if (NrTSingleton<QuestManager>.Instance.IsComplete(10020) &&
				!NrTSingleton<QuestManager>.Instance.IsComplete(10021))
			{
				// 캐슬 레이드 화면 - 공성전 퀘스트
				NrTSingleton<QuestManager>.Instance.onclick_story_map(QuestManager.eQuestType.QT_SIEGE);
				lobby.SetLobbyState(Lobby.eLobbyState.OpenCastle);
				lobby.OpenDlgForCam(0.7f);
			}
		}
		else if (m_nQuestType == 2)
		{
			// 10022 퀘스트 잠금해제, 10023 잠금 상태.
			if (NrTSingleton<QuestManager>.Instance.IsComplete(10022) &&
				!NrTSingleton<QuestManager>.Instance.IsComplete(10023))
			{
				// 전술지도 화면 - RTS 퀘스트
				NrTSingleton<QuestManager>.Instance.SetIngQuestType(QuestManager.eQuestType.QT_RTS);
				// Only the RTS path also opens the quest selection form.
				UIFormManager.Instance.OpenUIForm<QuestSelectDlg>(QuestSelectDlg.UI_NAME, TsLoadRequest.LoadType.None, "UI Root (2D)");
				lobby.SetLobbyState(Lobby.eLobbyState.OpenStrategy);
				lobby.OpenDlgForCam(0.7f);
			}
		}
	}

	private void invite_set()
	{
		// A reserved invite is consumed once: the flag is cleared before use, so later calls
		// return at once until it is set again.
		if (NrTSingleton<CPvproom>.Instance.IsInviteReserve == false)
			return;

		NrTSingleton<CPvproom>.Instance.IsInviteReserve = false;

		NrTSingleton<CPvproom>.Instance.Initialize();
		GS_PVP_ENTERROOM_NFY data = NrTSingleton<CPvproom>.Instance.Reserver_Nfy_Info;

		// The room is created locally only when the entering user is this player, passing slot 0's
		// UID and nickname.
		if (data.i64EnterUserUID == NrTSingleton<CUser>.Instance.UID)
			NrTSingleton<CPvproom>.Instance.CreatePvpRoom(data.i32RoomID, data.SlotInfo[0].UID, TKString.NEWString(data.SlotInfo[0].NickName), data.byBattleType, 1, 1, 1, data.i32GroundMapKind, data.i32GroundMapKind, data.i32MaxRoomUser);

		// Five slots are copied by index, so SlotInfo must hold at least five entries.
		for (int i = 0; i < 5; ++i)
		{
			NrTSingleton<CPvproom>.Instance.SetUserInfo(data.SlotInfo[i], i);
		}

		if (data.i64EnterUserUID == NrTSingleton<CUser>.Instance.UID)
		{
			// The player's slot index is looked up after the five slots have been copied in.
			int user_index = NrTSingleton<CPvproom>.Instance.GetUserSlotIndex(data.i64EnterUserUID);
			NrTSingleton<CPvproom>.Instance.SetIsInvite(user_index, data.byIsInvite);
		}

		
		PVP_FreeRoomDlg freeRoomDlg = UIFormManager.Instance.GetUIForm<PVP_FreeRoomDlg>("PVP_FreeRoom2", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (freeRoomDlg != null)
        {
			if (data.i64EnterUserUID == NrTSingleton<CUser>.Instance.UID)
            {
                // 로그인 면서 방을 만들고 들어가는 경우.
				UIFormManager.Instance.CloseUIForm<PVP_FreeRoomListDlg>(string.Empty);
				freeRoomDlg.Open();
            }


			PVP_USER_INFO userdata = new PVP_USER_INFO();
			// Every slot is added to the dialog; if more than one slot has byIsChief == 1, the
			// last one's UID becomes the chief.
			for (int i = 0; i < 5; ++i)
			{
				userdata = NrTSingleton<CPvproom>.Instance.GetUserInfo(i);
				freeRoomDlg.AddMemberInfo(userdata, i);

				if (userdata.byIsChief == 1)
				{
					freeRoomDlg.SetChiefUID(userdata.UID);
				}
			}
			freeRoomDlg.SetGroundMapKind(data.i32GroundMapKind);
			freeRoomDlg.UpdateUI();

			//채팅창 Display
			string nickname = NrTSingleton<CPvproom>.Instance.GetUserNickName(data.i64EnterUserUID);
			string chatstr = ValtaNix.NTextManager.Instance.GetText("Interface", 1552);
			string msg = GlobalFunc.Get_TextMsg("PvP", 769, "username", nickname);

			// The chat line is added with type 3 and shown in the room dialog, naming the user who
			// entered.
			ChatManager.tChatInfo chatInfo = ChatManager.Instance.Add_ChatList_Client(3, chatstr, msg, false);
			freeRoomDlg.DisplayChatList(chatInfo);
		}
		else
		{
			NDebug.LogWarning("PVP_FreeRoomDlg dlg == null");
		}
	}
}
