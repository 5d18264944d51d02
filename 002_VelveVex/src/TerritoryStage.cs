/*
 * Runs the main territory stage. OnPrepareSceneChange reserves the scene type, closes all forms
 * and records the previous scene. Arriving from BATTLEDEFENSE or TERRITORY_EX_RESOURCE clears
 * reloadMap, which skips clearing objects, loading the scene and creating buildings again. OnEnter
 * queues seven serial tasks whose scene and object steps wait on CTerritory.AllDataReceived.
 * Units, beacons, hunt units and natural objects are created on both paths. The per-frame update
 * drives many singletons. OnExit releases what LoadAllObject and LoadComplete set up, including
 * frame limiting, moats, camps, beacons and natural objects.
 */
using UnityEngine;
using System.Collections;
using Teldetec.Framework.Stage;
using System;

public class TerritoryStage : AStage
{
	/// <summary>
	/// Action-flag index. CheckGotoPvPMode reads it, and OnClickGotoPvpMode sends it in the
	/// flag-set request.
	/// </summary>
	private const int AF_HAVE_TERRITORY = 72;

	/// <summary>
	/// Stays 0 unless the stage is built with the int constructor. MapUIOpen returns early when it
	/// is 0.
	/// </summary>
	private int QuestType;
	private Scene.Type scene_prev;
	/// <summary>
	/// Starts true. Only OnPrepareSceneChange writes it, setting it to false, so once false it
	/// stays false for this instance. LoadScene and LoadAllObject read it.
	/// </summary>
	private bool reloadMap = true;

	public TerritoryStage()
	{
		QuestType = 0;
	}

	public TerritoryStage(int a_nQuestType)
	{
		QuestType = a_nQuestType;
	}

	public override Scene.Type SceneType()
	{
		return Scene.Type.TERRITORY;
	}

	public override void OnPrepareSceneChange()
	{
		// 다음 씬 번호를 저장.
		// 추후 로딩 후 출력될 UI등의 스킵에 활용.
		Scene.ReservedSceneType(SceneType());

		UIFormManager.Instance.CloseUIFormAll();

		// This is read before LoadScene calls ChangeSceneType for this stage.
		scene_prev = Scene.CurScene;
		if (scene_prev == Scene.Type.BATTLEDEFENSE || scene_prev == Scene.Type.TERRITORY_EX_RESOURCE)
			reloadMap	=	false;

		if (reloadMap)
		{
			// 다시 로딩창을 띄우고, StopAsyncLoad()를 호출해준다.
			GlobalFunc.OpenLoadingPanel(false);

			// 죽은 유니트 보관하는 리스트 초기화
			NrTSingleton<TerritoryMap>.Instance.Initialize();

			// 이전 배틀 오브젝트 제거
			TObjectManager.Clear();
		}
		else
		{
			// On this path objects are not cleared and no loading panel is opened here.
			// TObjectManager gets its prepare call instead.
			TObjectManager.PrepareTerritoryStageFromBattleDefneStage();
		}

		NDebug.Log("TerritoryStage.OnPrepareSceneChange()");
	}

	public override void OnEnter()
	{
		// When the tutorial is finished, DeleteAllForm is given these five form names and two
		// singletons are cleared. During the tutorial all three steps are skipped.
		if (GlobalFunc.IsTutorialFinished() == true)
		{
			string[] _nForms = new string[]
				{
					"LoadingNew",
					"AttackMain_New7",
					"yMainUI_New9",
					"LoadingSpin_New",
					"QuestTalk_Dialogue_New5"
				};
			UIFormManager.Instance.DeleteAllForm(_nForms);

			NrTSingleton<PrefabControlSettings>.Instance.Clear();
			NrTSingleton<CountingNumeric>.Instance.Clear();
		}

		BattleRoomViewer.IsRTS = false;

		RankingBattleAdviceManager.Instance.SetWantAdvice(true);
		StartTaskSerial(LoadScene());    		// 씬 로드.
		StartTaskSerial(PlayBGM());        		// BGM 재생.
		StartTaskSerial(LoadUI());       		// UI 로드.
		StartTaskSerial(LoadAllObject());    	// 모든 Unit Load
		StartTaskSerial(InitilizeUI());        // UI들 InitUI() 호출, yield return null 사이에서 호출
		StartTaskSerial(CommonStageProc.MemoryCleaning());
		StartTaskSerial(LoadComplete());
		
		// This is called right after the tasks are queued, not from inside any of them.
		GlobalFunc.Enable_MultiTouch(true);
	}

	protected override void OnUpdateAfterStagePrework()
	{
		TObjectManager.UpdateObjects();
		NrTSingleton<CTerritory>.Instance.Update();
		NrTSingleton<CountingNumeric>.Instance.Update();
		NrTSingleton<CResourceGathering>.Instance.Update();
		NrTSingleton<ResourceUIManager>.Instance.Update();
		NrTSingleton<QuestManager>.Instance.Update();
		NrTSingleton<TerritoryWorker>.Instance.Update();
		NrTSingleton<RankingManager>.Instance.Update();
        NrTSingleton<NpcGuide>.Instance.Update();

		NrTSingleton<NewArrivalsPromotion>.Instance.UpdatePromotion();
		NrTSingleton<MessageBox>.Instance.Update();
		NrTSingleton<MainDlgButtonManager>.Instance.UpdatePromotion();
		NrTSingleton<ClientLogic>.Instance.Update();
		GlobalFunc.UpdateFps();
		NrTSingleton<NewsManager>.Instance.Update();
		NrTSingleton<AutoUnitMakeManager>.Instance.Update();
		NrTSingleton<BattleResultDlgManager>.Instance.Update();
		NrTSingleton<FinishUnitTrainingWorker>.Instance.Update();
		NrTSingleton<ReviewPromotionManager>.Instance.Update();
		NrTSingleton<ItemCraftDlg>.Instance.Update();
	}
	


	IEnumerator LoadScene()
	{
		yield return null;

		// 리소스 로드 전에 Type을 변경시켜서 리소스가 제대로 로드 되지 않았다.
		// 씬 로드가 끝나면 씬을 변경시켜 주는게 좋을듯!
		Scene.ChangeSceneType(SceneType());

		// 준비 될 때까지 대기.
		while (true)
		{
			if (NrTSingleton<CTerritory>.Instance.AllDataReceived == true)
				break;
			
			yield return null;
		}

		// When reloadMap is false, the map from the previous scene is kept and only the data wait
		// above runs.
		if (reloadMap)
		{
			NrGroundInfo info = NrTSingleton<TableGroundInfo>.Instance.Get(NrTSingleton<CTerritory>.Instance.GetMapUniq());
			if (info == null)
			{
				yield break;
			}

			string territoryname = string.Format(info.SCENE_NAME);
			// All objects are cleared before the new scene is requested.
			TObjectManager.Clear_AllObject();

			TsLoaderManager.Instance.Load_Scene(territoryname);
			// Sync로딩 완료될때까지 대기
			while (TsLoaderManager.Instance.SceneAsyncStart)
			{
				yield return null;
			}
			NrTSingleton<CTerritory>.Instance.CastleWallColliderOff(territoryname);
			// One more frame passes after the wall colliders are turned off and before the fog is
			// turned off.
			yield return null;

			// 월드 안개 꺼주기.
			if (FOWSystem.instance != null)
			{
				FOWSystem.instance.activateFog = false;
			}	
		}
	}

	IEnumerator LoadUI()
	{
		yield return null;

		NrTSingleton<QuestManager>.Instance.SetIngQuestType(QuestManager.eQuestType.QT_SIEGE);
		QuestSelectDlg MyQuestSelect = UIFormManager.Instance.GetUIForm<QuestSelectDlg>(QuestSelectDlg.UI_NAME, "UI Root (2D)");
		BuildSelectDlg MyBuildSelect = UIFormManager.Instance.GetUIForm<BuildSelectDlg>("BuildSelect_New6", "UI Root (2D)");
		SelectAttackDlg MyBattleAttack = UIFormManager.Instance.GetUIForm<SelectAttackDlg>("SelectAttack5", "UI Root (2D)");

		// 결과창 나올 때는 메인 UI 새로 호출이 안되게 해야 함.

		bool isShowBattleResult = false;

		// The main form is not opened while a battle result form is showing. If both the regular
		// and the tutorial result forms exist, the tutorial form's visibility decides.
		BattleResultDlg dlg = UIFormManager.Instance.FindUIForm<BattleResultDlg>(BattleResultDlg.FORM_NAME);
		if(null != dlg)
		{
			isShowBattleResult = dlg.IsShow();
		}

		BattleResultTutoDlg tutoDlg = UIFormManager.Instance.FindUIForm<BattleResultTutoDlg>(BattleResultTutoDlg.FORM_NAME);
		if(null != tutoDlg)
		{
			isShowBattleResult = tutoDlg.IsShow();
		}

		if(false == isShowBattleResult)
		{
			MainDlg mainDlg = UIFormManager.Instance.OpenUIForm<MainDlg>("yMainUI_New9", TsLoadRequest.LoadType.None, "UI Root (2D)");
			if(null != mainDlg)
			{
				mainDlg.SetShowType(MainDlg.eShowType.TERRITORY);
				mainDlg.ShowMoreInfo();
			}
		}

		// 월장 설정 흡수
		NrTSingleton<TerritoryMap>.Instance.ClearWallCell();

		NrTSingleton<ModeChangeAdviceManager>.Instance.CheckModeChangeAdvice();

		MonoBehaviourSingleTon<TMerchantManager>.Instance.CheckMerChant(NrTSingleton<CUser>.Instance.UID);
		// Runs last in this task and does nothing when QuestType is 0.
		MapUIOpen();
	}


	IEnumerator InitilizeUI()
	{
		yield return null;

		// UI 초기화.
		NrTSingleton<CTerritory>.Instance.UpdateUI();
		NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
		GlobalFunc.InitFpsUI();

		// Closes the PvP attack form, passing an empty form name.
		UIFormManager.Instance.CloseUIForm<AttackMainPvPDlg>(string.Empty);
	}

	IEnumerator LoadAllObject()
	{
		yield return null;

		// 준비 될 때까지 대기.
		while (true)
		{
			if (NrTSingleton<CTerritory>.Instance.AllDataReceived == true)
				break;

			yield return null;
		}

		// 모든 유닛 생성.
		if (reloadMap)
			NrTSingleton<CTerritory>.Instance.CreateAllBuildingObject();
		// Units, beacons and auto-unit-making are set up on both paths. Only building creation
		// depends on reloadMap.
		NrTSingleton<CTerritory>.Instance.CreateAllUnitObject();
		NrTSingleton<CTerritory>.Instance.CreateBeaconUnitObject();
		NrTSingleton<AutoUnitMakeManager>.Instance.set_activity(true);

		NrTSingleton<CTerritory>.Instance.bAbleCampUnitObject = true;

		// Building 15 is looked up by that id. When it is found, its two click-check flags are
		// reset to false.
		CTerritoryBuilding palace = NrTSingleton<CTerritory>.Instance.GetBuilding(15);
		if(palace != null)
		{
			palace.OnClickBuildCompleteButtonCheck = false;
			palace.OnClickButtonEffectCheck = false;
		}
	}

	IEnumerator PlayBGM()
	{
		yield return null;

		string[] bgm = { "sound/bgm/gg-title-inst", "sound/bgm/16_village_03", "sound/bgm/14_village_01", "sound/bgm/15_village_02" };
		// The int overload of Random.Range excludes the maximum, so rand is 0 to 3 for the four
		// paths. The chosen path is only stored in territory_play_sound, and the set passed to
		// PlayBGMSet is "territory".
		int rand = UnityEngine.Random.Range(0, bgm.Length);
		AudioManager.Instance.StopAMB();
		AudioManager.Instance.PlayBGMSet("territory");
		NrTSingleton<CTerritory>.Instance.territory_play_sound = bgm[rand];
		AudioManager.Instance.PlayAMB(SceneType());
	}

	IEnumerator LoadComplete()
	{
		yield return null;

		// Setting both to -1 clears the selected unit and item kinds left over from a battle.
		BattleRoomViewer.SelectedUnitKind = -1;
		BattleRoomViewer.SelectedItemKind = -1;

		NrTSingleton<BaseTable.TableUnitInfo>.Instance.ResetUnitDropLimit();

		NrTSingleton<MainDlgButtonManager>.Instance.UpdateNewArrivals();

		MainDlg mainDlg = UIFormManager.Instance.OpenUIForm<MainDlg>("yMainUI_New9", TsLoadRequest.LoadType.None, "UI Root (2D)");
		if(null != mainDlg)
		{
			mainDlg.SetShowType(MainDlg.eShowType.TERRITORY);
			mainDlg.SetUserName(NrTSingleton<CUser>.Instance.CharName);
		}

		NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial();
		NrTSingleton<CTerritory>.Instance.SetTotalRemainBuildingCount();
		NrTSingleton<TerritoryWorker>.Instance.Initialize();
		NrTSingleton<InventoryDlg>.Instance.Initialize();
		NrTSingleton<ItemCraftDlg>.Instance.Initialize();

		NrTSingleton<CAchievement>.Instance.SetNotice(true);

		NrTSingleton<NpcGuide>.Instance.CheckCondition();
		NrTSingleton<NpcGuide>.Instance.SetEnableGuideButton();

		NrTSingleton<CTerritory>.Instance.ShowUnitConditionButtonNotice(false);
		NrTSingleton<CTerritory>.Instance.NickNameInput();
		NrTSingleton<CTerritory>.Instance.IsSimulatorBattle = false;

		// 월장 설정 흡수
		MonoBehaviourSingleTon<TMoatManager>.Instance.ClearMoatList();
		// The moat list is rebuilt: it is cleared, filled with buildings whose kind passes
		// GameDef.IsMoat, then initialized. OnExit releases it.
		System.Collections.Generic.List<CTerritoryBuilding> BuildingList = NrTSingleton<CTerritory>.Instance.buildingList;
		for (int i = 0; i < BuildingList.Count; ++i)
		{
			if (!GameDef.IsMoat(BuildingList[i].kind))
				continue;

			MonoBehaviourSingleTon<TMoatManager>.Instance.AddMoatList(BuildingList[i].buildingObj);
		}

		MonoBehaviourSingleTon<TMoatManager>.Instance.Initialize();

		NrTSingleton<TerritoryMap>.Instance.HuntMapSetting();
		NrTSingleton<CTerritory>.Instance.CreateAllHuntUnitObject();

		NrTSingleton<CTerritory>.Instance.CreateAllNaturalObject();

		// The loading panel is removed only after the hunt units and natural objects have been
		// created.
		GlobalFunc.DeleteLoadingPanel();

		MainCameraController MainCam = Camera.main.GetComponent<MainCameraController>();
		if(MainCam != null)
		{
			// The enter-world sound plays outside the tutorial when quest (1,1,1) is complete or
			// UserStatus is not 100. The intro zoom runs either way, as long as the camera
			// controller exists.
			if (!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() &&
				(NrTSingleton<QuestManager>.Instance.IsComplete(1, 1, 1) || NrTSingleton<CUser>.Instance.UserStatus != 100))
			{
				AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/sfx_ui_enterworld_03", true, AudioManager.ePlayType.OVERLAP);
			}

			MainCam.ZoomDescription("Interface/IntroView", 240.0f, 1.5f);
		}
		GlobalFunc.ShowGMButton( NrTSingleton<CUser>.Instance.MasterLevel );

		NrTSingleton<MailDetector>.Instance.checkNewMail();

		// ReviewPromotion 로그인 완료 설정
		NrTSingleton<ReviewPromotionManager>.Instance.IsLoginComplete = true;

		// 길드전 대기실에서 넘어온 경우 선전포고 체크
		NrTSingleton<PVP_GuildBattleManager>.Instance.Get_LeagueInfo_Data(null);

		// 프레임 제한 설정
		FrameLimitManager.Instance.LimitFrame();

		// Runs after frame limiting is set, and may open a message box.
		CheckGotoPvPMode();

		MonoBehaviourSingleTon<QualityManager>.Instance.CameraLayerMaskSetting();

		// 영지로 넘어오면서 선택박스 체크.
		MonoBehaviourSingleTon<SelectBoxManager>.Instance.SelectBoxCheck();
	}

	public override void OnExit()
	{
		// Reverses the setup from LoadAllObject and LoadComplete. It removes hunt units, stops
		// auto-unit-making and training, drops the camp flag, clears wall cells, camp and beacon
		// info, the frame limit, chat, moats, the merchant UID, ambient sound and natural objects.
		NrTSingleton<CTerritory>.Instance.RemoveAllHuntUnitObject();
		NrTSingleton<AutoUnitMakeManager>.Instance.set_activity(false);
		NrTSingleton<FinishUnitTrainingWorker>.Instance.Activity(false);
		NrTSingleton<CTerritory>.Instance.bAbleCampUnitObject = false;

		NrTSingleton<TerritoryMap>.Instance.ClearWallCell();

		NrTSingleton<CTerritory>.Instance.DestroyCampInfo();

		NrTSingleton<CTerritory>.Instance.DestroyBeaconInfo();
		
		// 프레임 제한 제거
		FrameLimitManager.Instance.TakeOffFrame();

		ChatManager.Instance.ClearChatList();

		MonoBehaviourSingleTon<TMoatManager>.Instance.Release();

		MonoBehaviourSingleTon<TMerchantManager>.Instance.DelCurrentUID();

		AudioManager.Instance.StopAMB();

		NrTSingleton<CTerritory>.Instance.DeleteAllNaturalObject();

		AC.Instance.ClearAll();
	}



	/// <summary>
	/// A message appears only when the AF_HAVE_TERRITORY flag is unset and no tutorial is running.
	/// The box's close button is hidden and Esc is disabled, which leaves the button wired to
	/// OnClickGotoPvpMode as the response.
	/// </summary>
	private void CheckGotoPvPMode()
	{
		if (NrTSingleton<CUser>.Instance.GetActionFlag(AF_HAVE_TERRITORY) == true)
			return;

		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == true)
			return;

		string strTitle = ValtaNix.NTextManager.Instance.GetText("System", "383");
		string strDescript = ValtaNix.NTextManager.Instance.GetText("Interface", "2196");

		NrTSingleton<MessageBox>.Instance.SetMessage(	MessageBox.Type.MESSAGEBOX_TYPE2, new ButtnEventDelegate(OnClickGotoPvpMode), null
														,strTitle, strDescript, null);

		NrTSingleton<MessageBox>.Instance.ActiveCloseButton(MessageBox.Type.MESSAGEBOX_TYPE2, false);

		UIUtil.DisableEsc = true;
	}

	/// <summary>
	/// Re-enables Esc, sends the flag-set request for AF_HAVE_TERRITORY with type 0, and then
	/// reserves a move to the lobby stage.
	/// </summary>
	private void OnClickGotoPvpMode(string userdata)
	{
		UIUtil.DisableEsc = false;

		// 영지가 없는 상태에서 보낼 수 있는 메시지이므로 특별히 여기서만 보냄
		PROTOCOL.GAME.GS_USER_ACTION_FLAG_SET_REQ pct = new PROTOCOL.GAME.GS_USER_ACTION_FLAG_SET_REQ();
		pct.actionFlag = AF_HAVE_TERRITORY;
		pct.type = 0;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_USER_ACTION_FLAG_SET_REQ, pct);

		Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(GlobalFunc.GetLobbyStage);
	}

	/// <summary>
	/// Opens the siege story map only for stages built with a non-zero quest type, and only while
	/// quest 10020 is complete and quest 10021 is not.
	/// </summary>
	public void MapUIOpen()
	{
		if (QuestType == 0)
		{
			return;
		}

		if (NrTSingleton<QuestManager>.Instance.IsComplete(10020) == true && NrTSingleton<QuestManager>.Instance.IsComplete(10021) == false)
		{
			NrTSingleton<QuestManager>.Instance.onclick_story_map(QuestManager.eQuestType.QT_SIEGE);
		}
	}
}
