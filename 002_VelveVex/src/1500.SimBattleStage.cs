/*
 * Runs one battle scene on top of a Simulator instance. The mode string in GlobalFunc.battle_mode
 * picks a setup routine, which turns the stored server reply into a queue of sync messages for a
 * new simulator; the map, HUD, camera and music are then built around that simulator.
 * OnPrepareSceneChange shows a covering dialog, OnEnter queues a setup chain from EnterBattle to
 * SendReady and starts ProcessEndGame and OpenBattle beside it, and OnExit tears down views,
 * tables and singletons. The static simulator and battleRoom fields hold the shared state: each
 * *_ENTER routine assigns them, and later steps and both watcher coroutines read them. Usemap
 * battles swap several data tables to map-specific files, and Usemap_ReleaseNdt swaps them back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Teldetec.Framework.Stage;
using UnityEngine;
using ValtaNix;
using Simulator;
using RoadPointSystem;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.COMMON;
using NavMeshPlus.Plugin;
using BaseTable;

/// <summary>
/// The static members outlive any one stage instance. CPU_BATTLE_ENTER, PVP_BATTLE_ENTER_NEW and
/// USEMAP_ENTER are static and write the same simulator and battleRoom fields that the instance
/// coroutines read, so calling them outside a stage still replaces the shared battle.
/// </summary>
public class SimBattleStage : AStage
{
	public enum eResultType
	{
		RT_NONE,
		RT_NORMAL,
		RT_OBSERVE,
		RT_MAX
	}

	/// <summary>
	/// OnEnter sets this to false. If it turns true while a battle runs, ProcessEndGame stops
	/// waiting for battleRoom.IsEndGame and ends the simulation at the current frame.
	/// </summary>
	public static bool forceQuit;
	/// <summary>
	/// Only decides whether LoadScene reports a map-hash mismatch. The map is loaded either way.
	/// </summary>
	bool checkMapVersion;

	public SimBattleStage(bool checkMap)
	{
		checkMapVersion = checkMap;
	}

	/// <summary>
	/// Shared by all stage instances. The *_ENTER routine for the current mode assigns it and
	/// OnExit resets it, but it is never set back to null in this class. ProcessEndGame and
	/// OpenBattle poll it for null before they read it.
	/// </summary>
	public static Simulator.Simulator simulator = null;

	/// <summary>
	/// Backing field for battleRoom. Each setup routine points it at the new simulator's own room,
	/// and OnExit nulls it as its last state change.
	/// </summary>
	private static SimBattleRoom _battleRoom;

	public static SimBattleRoom battleRoom
	{
		get { return _battleRoom; }
		set { _battleRoom = value; }
	}

	public override Scene.Type SceneType()
	{
		return Scene.Type.SIMBATTLE;
	}

	/// <summary>
	/// Seconds of Time.deltaTime added up each update since OnPrepareSceneChange set it to zero.
	/// </summary>
	float elapsed = 0.0f;

	/// <summary>
	/// The matchmaking dialog. OpenFindingEnemy creates it and CloseFindingEnemy animates it away;
	/// in a tutorial, LoadComplete also plays its opening animation.
	/// </summary>
	FindingEnemyDlg FindingEnemy = null;

	public void OpenFindingEnemy()
	{
		// Any dialog left from an earlier open is removed from the form manager and destroyed at
		// once, so the form opened below is the only instance.
		FindingEnemy = UIFormManager.Instance.FindUIForm<FindingEnemyDlg>( string.Empty );
		if ( null != FindingEnemy )
		{
			UIFormManager.Instance.RemoveUIForm< FindingEnemyDlg >();
			UnityEngine.Object.DestroyImmediate( FindingEnemy.gameObject );
		}

		// The collider enabled here is what CloseFindingEnemy disables again before the dialog
		// times out.
		FindingEnemy = UIFormManager.Instance.OpenUIForm< FindingEnemyDlg >( string.Empty, TsLoadRequest.LoadType.None , "UI Root (2D)");
		FindingEnemy.GetComponent< BoxCollider >().enabled = true;
		FindingEnemy.PlayAnimation( "FindingEnemy_start" );
		
		// The label is chosen in this order: a running tutorial, then no selected quest
		// (matchmaking), then a selected quest.
		if(NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
		{
			FindingEnemy.SetLabel( NTextManager.Instance.GetText("PvP", 597)); //튜토리얼이 시작됩니다.
		}
		else if(string.IsNullOrEmpty(NrTSingleton<QuestManager>.Instance.SelectedQuest))
		{
			string stringbuff = string.Empty;	
			// Both branches read PvP text 333, so the label is the same for either BattleType
			// value.
			if( NrTSingleton<CPvproom>.Instance.BattleType == 1 )	// 오픈 방 전장
			{
				//PVP_OPEN_CLICK
				stringbuff = NTextManager.Instance.GetText( "PvP", 333 );
			}	
			else	
			{	
				//F_WORD_PVP_020
				stringbuff = NTextManager.Instance.GetText( "PvP", 333 );
			}
			
			FindingEnemy.SetLabel(stringbuff );
			
		}
		else
		{
			//F_WORD_PVP_090
			FindingEnemy.SetLabel(NTextManager.Instance.GetText("PvP", 598 ));
		}

		FindingEnemy.ShowLabel( true );

	}

	/// <summary>
	/// Hides the label and frame, plays the opening animation and sword sound, and stops the dialog
	/// from catching clicks. The dialog then closes itself after three seconds. Nothing happens if
	/// no dialog was opened, which is why OpenBattle can call this for modes that never opened one.
	/// </summary>
	void CloseFindingEnemy()
	{
		if ( null != FindingEnemy )
		{
			FindingEnemy.ShowLabel( false );
			FindingEnemy.ShowFrame( false );
			FindingEnemy.PlayAnimation( "FindingEnemy_open" );
			AudioManager.Instance.PlayUI( FindingEnemy.UIObject,"ui_sfx_loading_sword" );
			FindingEnemy.GetComponent< BoxCollider >().enabled = false;
			FindingEnemy.CloseToTime(3.0f);
		}
	}

	/// <summary>
	/// Opens the ranked loading page with the ground map and the per-slot user infos from the
	/// matchmaking reply, so players are listed before the simulator exists. OpenBattle deletes
	/// this form by name once the first sync has passed.
	/// </summary>
	void PVP_LoadingDlgOpen ( int groundMapKind , PROTOCOL.COMMON.PVP_USER_INFO[] userinfos  )
	{
		NDebug.Log ( "랭킹전투 로딩페이지를 엽니다. UID : {0}" , NrTSingleton<CUser>.Instance.UID ) ;
		PVP_LoadingDlg dlg_loading = UIFormManager.Instance.GetUIForm<PVP_LoadingDlg>( "PVP_Loading2" , "UI Root (2D)" , TsLoadRequest.LoadType.None );
		if ( dlg_loading != null )
		{
			dlg_loading.Open ( ) ;
			dlg_loading.ShowLoadingSpin ( true ) ;
			dlg_loading.InitLoadingData ( groundMapKind , userinfos , true ) ;
		}
	}

	/// <summary>
	/// Runs before the scene switch. It reserves this scene type, closes every open form, and shows
	/// the dialog that covers loading for the current battle_mode.
	/// </summary>
	public override void OnPrepareSceneChange()
	{
		Scene.ReservedSceneType( SceneType() );	

		UIFormManager.Inst.CloseUIFormAll();
		RankingBattleAdviceManager.Instance.SetWantAdvice( false );

		switch( GlobalFunc.battle_mode )
		{
		case "cpu_battle":
		{
				// cpu_battle and pvp_battle already have their reply stored in GlobalFunc, so the
				// loading page can show both sides. Existing objects and portraits are then
				// cleared so none carry into the new battle.
				PROTOCOL.GAME.GS_PVP_CPUBATTLE_ACK ack = GlobalFunc.gs_pvp_cpubattle_ack;
				PVP_LoadingDlgOpen( ack.GroundMapKind , ack.UserInfos );
				TObjectManager.Clear_AllObject();
				NrTSingleton< PortraitManager >.Instance.ClearAll();
			}
			break;
		case "pvp_battle":
		{
				PROTOCOL.GAME.GS_PVP_USERS_BATTLEINFO_NFY ack = GlobalFunc.gs_pvp_users_battleinfo_nfy;
				PVP_LoadingDlgOpen( ack.GroundMapKind , ack.UserInfos );
				TObjectManager.Clear_AllObject();
				NrTSingleton<PortraitManager>.Instance.ClearAll();
			}
			break;
		case "usemap":
		{
				OpenFindingEnemy();
				NrTSingleton<PortraitManager>.Instance.ClearAll();
			}
			break;
		case "siege_battle":
		case "siege_guildbattle":
		case "conquest":
		case "siege_quest":
		case "pvp_test":
		case "pvp_quest":
			{
				OpenFindingEnemy();
				NrTSingleton<PortraitManager>.Instance.ClearAll();
			}
			break;
		// hunt_battle and defense_battle show no dialog and only prepare the defense stage
		// objects. A mode not listed in this switch gets none of these steps.
		case "hunt_battle":
		case "defense_battle":
			{
				TObjectManager.PrepareBattleDefenseStage();
			}
			break;
		}

		// Restarts the counter that OnUpdateAfterStagePrework advances.
		elapsed = 0;
	}

	public override void OnEnter()
	{
		// The serial steps are queued in this order because each reads what an earlier one sets.
		// EnterBattle assigns simulator and battleRoom through the mode's *_ENTER routine.
		// LoadScene reads battleRoom.MapUnique and loads the map into the room. LoadUI reads
		// battleRoom.Type. LoadComplete starts the client battle on the loaded map.
		StartTaskSerial( EnterBattle() );			// 전장 enter 준비.
		StartTaskSerial( LoadScene() );				// Scene Load	(End Shader Compile 포함)
		StartTaskSerial( PlayBGM() );				// 배경음 Play
		StartTaskSerial( LoadUI() );				// Attack, DropOut UI Load
		StartTaskSerial( InitializeUI() );			// UI Init
		StartTaskSerial( LoadComplete() );			// LoadComplete
		StartTaskSerial( LoadQuest() );
		StartTaskSerial( UISetting() );
		StartTaskSerial( CommonStageProc.MemoryCleaning() );
		StartTaskSerial( SendReady() );

		// These two are outside the serial chain, so each polls until simulator and battleRoom are
		// assigned before reading them.
		StartTaskPararell( ProcessEndGame() );
		StartTaskPararell( OpenBattle() );

		AudioManager.Instance.muteBattleSound = false;
		// Cleared for every new battle so a quit flag left from the last battle does not end this
		// one at once.
		forceQuit = false;

		NDebug.Log("OnEnter simBattleStage");
	}

	public override void OnExit()
	{
		// The hash logger is finished before the replay is saved and before ResetSimulator runs
		// further down.
		if (simulator != null)
		{
			simulator.FrameHashLogger.Finish();
		}

		AC.Instance.ClearAll();

		// Replays are written only in dev or QA builds or when the user has hash logging on, to
		// persistentDataPath/SimDbgLog. The hhmmss format is a 12-hour clock, so a save at 3:04:05
		// PM from a room of type SIEGE is named replay_SIEGE_030405.json.
		if( GlobalFunc.IsDev() || GlobalFunc.IsQA() || NrTSingleton<CUser>.Instance.HashLogWrite )
		{
			if( simulator != null && battleRoom != null )
			{
				string logPath = string.Format("{0}/SimDbgLog/replay_{1}_{2}.json", Application.persistentDataPath, battleRoom.Type, System.DateTime.Now.ToString("hhmmss"));
				simulator.SaveReplay( logPath );
			}
		}
		
		// Called on every exit, not only after usemap battles, so the shared data tables always
		// end up on their Normal info types.
		Usemap_ReleaseNdt();
		
		// The minimap object is released before instant objects and bullets are removed.
		// BattleEndSetting runs before the viewer itself is released.
		if (BattleRoomViewer.viewer != null)
		{
			BattleRoomViewer.viewer.ReleaseMinimapObject();
		}
		
		AudioManager.Instance.muteBattleSound = false;

		InstantObjectManager.RemoveAll();
		NrTSingleton<BulletViewManager>.Instance.RemoveAllActiveBullet();

		if (BattleRoomViewer.viewer != null)
		{
			BattleRoomViewer.viewer.BattleEndSetting();
			BattleRoomViewer.Release();
		}

		// Navigation agents are cleared before TObjectManager drops all objects, and the grid
		// cells of the territory map after the simulator reset.
		NavGridService navService = NavGridMain.GetService();
		if (navService != null)
		{
			navService.ClearNavAgent();
		}
		TObjectManager.Clear_AllObject();

		// ResetSimulator keeps the static instance in place. The next *_ENTER routine replaces it
		// with a new one.
		if (simulator != null)
		{
			simulator.ResetSimulator();
		}

		NrTSingleton<TerritoryMap>.Instance.GridCellClear();

		// With the room nulled, the next stage's ProcessEndGame and OpenBattle wait until a new
		// setup routine assigns one, instead of reading this battle's room.
		_battleRoom = null;

		NDebug.Log("OnExit SimBattleStage");

		// Lifts the frame limit that LoadComplete sets for PVP_QUEST and HUNT battles.
		FrameLimitManager.Instance.TakeOffFrame();
        ChatManager.Instance.ClearChatList();

		PvpMiniMap.Instance.DestroyInstance();

		TeamManager.Instance.Release();

		MonoBehaviourSingleTon<TMoatManager>.Instance.Release();

        // EnterBattle turned multi-touch off and left it off for the RTS modes. It is turned back
        // on here whatever the mode was.
        GlobalFunc.Enable_MultiTouch(true);
		// Observe mode is cleared only when MasterLevel is exactly 97. Other users keep whatever
		// value the flag has.
		if( NrTSingleton<CUser>.Instance.MasterLevel == 97 )
		{
			NrTSingleton< CUser >.Instance.IsObserveMode = false;
		}
		
		// SIEGE_BATTLE_ENTER stored this bonus for LoadUI. It is zeroed here so the next battle
		// does not show it.
		NrTSingleton<CUser>.Instance.PlunderGrade_Bonus_Gold = 0;
	}

	/// <summary>
	/// Runs every frame after the stage prework. simulator is used without a null check, so a setup
	/// routine must have assigned it before the first call. Objects update before the simulator
	/// step, and the counting, resource, quest and result managers update after it.
	/// </summary>
	protected override void OnUpdateAfterStagePrework()
	{
		elapsed += Time.deltaTime;
		TObjectManager.UpdateObjects();

		// 시뮬레이터
		simulator.Update( Time.deltaTime );
		NrTSingleton<CountingNumeric>.Instance.Update();
		NrTSingleton<CResourceGathering>.Instance.Update();
		NrTSingleton<ResourceUIManager>.Instance.Update();
		NrTSingleton<QuestManager>.Instance.Update();

		GlobalFunc.UpdateFps();

		NrTSingleton<BattleResultDlgManager>.Instance.Update();
	}

	IEnumerator ProcessEndGame()
	{
		yield return null;
		// Waits one frame, then keeps polling until a setup routine has assigned both shared
		// fields.
		while (simulator == null || battleRoom == null)
		{
			yield return 0;
		}

		DebugMSG.Instance.ClearMessage();
		DebugMSG.Instance.SetAddMessage("게임 중입니다");

		// Polls until the room reports the game over or forceQuit is set.
		while( false == battleRoom.IsEndGame && false == forceQuit )
		{
			yield return 0;
		}

		DebugMSG.Instance.SetAddMessage("게임이 끝났습니다");

		// In a solo battle that ends at frame 1200, an end message is queued for frame 1201 and
		// 1201 is sent to the server. With other players, 1200 is sent unchanged and nothing extra
		// is queued.
		int endSimFrame = simulator.curSimFrame;
		if( battleRoom.IsSoloPlay )
		{
			//결과 패킷이 싱크보다 빨리 오므로 Cpu와 Npc 패킷이 싱크가 되어 없어지는것을 방지하기 위해 forcedMsg를 담을 시간으로 한번 더 밀어준다.
			endSimFrame++;
			simulator.EnqueSyncMessage( new SimMsgEndSimulate( endSimFrame ) );
		}

		battleRoom.SendEndSim( endSimFrame );

		DebugMSG.Instance.SetAddMessage("시뮬레이터 엔드패킷을 보냈습니다");

		// C->S명령이 처리될 시간을 주기위해 delay.
		while( false == simulator.isEndSim )
		{
			yield return 0;
		}

		// Reached only once the simulator reports isEndSim. Battle sound is muted and the result
		// packet for this user's UID is the last thing sent.
		DebugMSG.Instance.SetAddMessage("결과 패킷을 보냈습니다");

		AudioManager.Instance.muteBattleSound = true;
		battleRoom.SendResultPacket(NrTSingleton<CUser>.Instance.UID);
	}

	IEnumerator EnterBattle()
	{
		{
			// Holds for one second of game time before any setup.
			float beginTime = Time.time + 1.0f;
			while (beginTime > Time.time)
			{
				yield return 0;
			}
		}

		// Loaded first so the system message form exists; it is also on the keep list below, so
		// the cleanup does not remove it.
		UIFormManager.Instance.GetUIForm<SystemMessageDlg>("SystemMessage_New3", "UI Root (2D)", TsLoadRequest.LoadType.None);

		// 튜토리얼 종료가 확인된 경우
		if (GlobalFunc.IsTutorialFinished() == true)	// 튜토리얼이 실행중이거나 튜토리얼이 끝난 경우(튜토리얼 마지막 미션에 들어선 경우)
		{
			// 2013-06-05 - 튜토리얼이 끝난 경우에는 아이템이 사용하게 된다.
			// 그래서 메인 UI를 닫아놓지는 않고, 사냥과, 전투를 뺀 나머지 UI들을 닫아놓는다.
			// 여기에서 사냥과, 전투UI를 닫아버리면 대전이나, 사냥을 진행중에 아이템을 사용해서 상태창을 닫아버리면 다시 열릴 방법이 없다.
			// Add No Close Windoow Here
			string[] withoutForm = new string[]
			{ "MPButton" // 투신창 (이투 플랜용)
			, "GMButton" // GM 투신창 (GM 에서 투신시 나옴)
			, "FindingEnemyIntro_New2"
			, "FindingEnemy_NEW2"
			, "AttackMain_New7"
			, "yMainUI_New9"
			, "PVP_Loading2"
			, "LoadingSpin_New"
			, "SystemMessage_New3"
			};

			// Runs only when the tutorial is finished. Every form except the listed names is
			// deleted, and prefab settings, counters and all objects are cleared. During the
			// tutorial nothing is deleted here.
			UIFormManager.Inst.DeleteAllForm(withoutForm);

			NrTSingleton<PrefabControlSettings>.Instance.Clear();
			NrTSingleton<CountingNumeric>.Instance.Clear();
			TObjectManager.Clear_AllObject();
		}

		GlobalFunc.Enable_MultiTouch(false);
		
		// RankingStart 화면 있으면 삭제처리해주고 시작하도록
		// UIForm Open 으로 가져오면 새로만드니까 Form 만들지않고 find처리
		var StartDlg = UIFormManager.Instance.FindUIForm<PVP_RankingStartDlgNew>(string.Empty);

		if (StartDlg != null)
		{
			StartDlg.Delete();
		}

		// One setup routine runs per mode. hunt_battle and defense_battle have no case, so this
		// switch creates no simulator for them.
		switch (GlobalFunc.battle_mode)
		{
		case "siege_battle":
			SIEGE_BATTLE_ENTER();
			break;
		case "siege_guildbattle":
			SIEGE_GUILDBATTLE_ENTER();
			break;
		case "conquest":
			CONQUEST_ENTER();
			break;
		case "cpu_battle":
			CPU_BATTLE_ENTER();
			break;
		case "pvp_battle":
			PVP_BATTLE_ENTER_NEW();
			break;
		case "siege_quest":
			SIEGE_QUEST_BATTLE_ENTER();
			break;
		case "pvp_test":
			TEST_BATTLE_ENTER_RTS();
			break;
		case "pvp_quest":
			PVP_QUEST_BATTLE_ENTER_NEW();
			break;
		case "usemap":
			USEMAP_ENTER();
			break;
		}

		// Only the siege-style modes get multi-touch back here. The RTS modes keep it off until
		// OnExit.
		switch( GlobalFunc.battle_mode )
		{
		case "siege_battle":
		case "siege_guildbattle":
		case "conquest":
		case "siege_quest":
			GlobalFunc.Enable_MultiTouch(true);
			break;
		}
	}

	IEnumerator LoadScene()
	{
		yield return null;
		NDebug.Log("----LoadScene----");

		Scene.ChangeSceneType(SceneType());

		// 맵 로드
		NrGroundInfo info = NrTSingleton<TableGroundInfo>.Instance.Get(battleRoom.MapUnique);
		String territoryname = String.Empty;
		if (info != null)
		{
			territoryname = info.SCENE_NAME;

			NDebug.Log("info.SCENE_NAME = " + info.SCENE_NAME);
		}
		// The scene name comes from the ground table. When MapUnique is 10000 or more, it is
		// replaced by monster plus MapUnique minus 9999, so 10000 gives monster1 and 10012 gives
		// monster13.
		if (battleRoom.MapUnique >= 10000)
		{
			territoryname = string.Format("monster{0}", (battleRoom.MapUnique - 9999));
		}

		NDebug.Log("MapUniq = {0} {1}" , battleRoom.MapUnique , territoryname );
		// hunt_battle starts no scene load here and later skips the castle wall step as well.
		if (GlobalFunc.battle_mode != "hunt_battle")
		{
            TsLoaderManager.Instance.Load_Scene(territoryname);
		}

        // Polls each frame until the async load flag clears. The path finder object below is
        // looked up in the newly loaded scene.
        while (TsLoaderManager.Instance.SceneAsyncStart)
		{
			NDebug.Log( "LoadingLevel" ) ;
			yield return null;
		}
		
		// Scene Load 완료하면 Pathfinder 설정 변경
		GameObject PathfinderGO = GameObject.Find("@NavGridPathFind");
		if (PathfinderGO != null)
		{
			NavGridPathFinder PathFinder = PathfinderGO.GetComponent<NavGridPathFinder>();
			// When the scene has a grid path finder, over-wall detours are turned off on it.
			PathFinder.gridCells.useOverWallDetour = false;
		}

		RoadPointMain rpMain = new RoadPointMain();
		rpMain.InitRoadPointClient();

		// LoadMap returns a hash of the map data. The hash is compared only when the stage was
		// built with checkMap set. A scene without road points gives none, as the server's load
		// does, so long paths go to the grid path finder.
		int mapHash = battleRoom.LoadMap(NavMeshPlus.Plugin.NavGridMain.GetService(), rpMain.hasRoadPoints() ? rpMain : null);
		// A hash mismatch is only shown as a system message, and only to users with MasterLevel
		// 100 or more. Loading continues either way.
		if( checkMapVersion == true )
		{
			if( mapHash != GlobalFunc.MapVersionHash )
			{
	            if (NrTSingleton<CUser>.Instance.MasterLevel >= 100)
	            {
	                GlobalFunc.SetSystemMessage("MAP hash value is different!");
	            }
			}
		}

		if (GlobalFunc.battle_mode != "hunt_battle")
		{
			NrTSingleton<CTerritory>.Instance.CastleWallColliderOff(territoryname);
		}

		yield return null;

		// 우선 FOW는 RTS 모드에서만 사용
		if (FOWSystem.instance != null)
		{
			// When the scene has a fog system, fog of war is on for RTS battles and off for all
			// others.
			if (BattleRoomViewer.IsRTS)
			{
				FOWSystem.instance.activateFog = true;
			}
			else
			{
				FOWSystem.instance.activateFog = false;
			}
		}

		// Only usemap rooms queue a setting message here; other room types return at once.
		Usemap_Setting();

		NDebug.Log("Scene Load Complete");
	}

	IEnumerator PlayBGM()
	{
		yield return null;

		// If the scene type did not change, the track already playing is kept. Otherwise RTS
		// battles get the pvp_battle set plus ambience, and all others get the siege_battle set.
		if (Scene.CurScene == Scene.PreScene)
		{
			// BGM음이 재생중이라면 이 부분을 수행하지 않겠다.
			yield break;
		}

		if (BattleRoomViewer.IsRTS)
		{
			AudioManager.Instance.PlayBGMSet("pvp_battle");
		}
		else
		{
			AudioManager.Instance.PlayBGMSet("siege_battle");
		}

		if (BattleRoomViewer.IsRTS)	// RTS 사운드는 AMB 들어가니까.
		{
			AudioManager.Instance.PlayAMB(SceneType());
		}
	}

	IEnumerator LoadUI()
	{
		yield return null;

		NDebug.Log("----LoadUI----");

		NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();

		AttackMainDlg MainDlg = null;
		AttackMainPvPDlg MainPVPDlg = null;
		UIForm TempForm = null;

		// The main HUD depends on the room type. Types not listed here, such as HUNT, open no main
		// dialog in this step.
		switch( battleRoom.Type )
		{
		case SimBattleRoom.eType.PVP_RANKING:
		case SimBattleRoom.eType.PVP_QUEST:
		case SimBattleRoom.eType.PVP_USE_MAP:
			{
				// Observers get the spectator HUD instead of the battle HUD.
				if( NrTSingleton<CUser>.Instance.IsObserveMode )
				{
					PVP_ObserveMainDlg ObserveMainDlg = UIFormManager.Instance.OpenUIForm<PVP_ObserveMainDlg>( "pvp_specmode2" , TsLoadRequest.LoadType.None , "UI Root (2D)" );
					TempForm = ObserveMainDlg;	
				}
				else
				{
					MainPVPDlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>( "AttackMain_PVP11" , "UI Root (2D)" , TsLoadRequest.LoadType.None );
					if( null != MainPVPDlg )
					{
						MainPVPDlg.SetUI();
					}

					// PVP_QUEST battles set up the PvP HUD but do not open it here.
					if( battleRoom.Type != SimBattleRoom.eType.PVP_QUEST )
					{
						MainPVPDlg.Open();
					}

					TempForm = MainPVPDlg;
				}

				// The chosen form, observer or player, is handed to the viewer so it can refresh
				// the PvP HUD.
				BattleRoomViewer.viewer.UpdateMainPvPUI( TempForm );

				if (NrTSingleton<CUser>.Instance.MasterLevel >= 100)
				{
					MemoryCheckDlg dlg_memorycheck = UIFormManager.Instance.GetUIForm<MemoryCheckDlg>("MemoryCheck", "UI Root (2D)", TsLoadRequest.LoadType.None);
					dlg_memorycheck.Open();
				}

			} break;
		case SimBattleRoom.eType.SIEGE:
		case SimBattleRoom.eType.SIEGE_GUILDBATTLE:
		case SimBattleRoom.eType.CONQUEST:
		case SimBattleRoom.eType.DEFENCE:
			{
				MainDlg = UIFormManager.Instance.OpenUIForm<AttackMainDlg>( "AttackMain_New7" ,TsLoadRequest.LoadType.None, "UI Root (2D)" );
				if( null != MainDlg )
				{
					MainDlg.SetUI( AttackMainDlg.eType.NORMAL );
					MainDlg.SetUserRankingIcon( battleRoom.TargetRankingGroup );
					MainDlg.InitUnitList();

					// In this class only SIEGE_BATTLE_ENTER writes this value, and OnExit zeroes
					// it.
					MainDlg.SetPlunderGradeBonusGold( NrTSingleton<CUser>.Instance.PlunderGrade_Bonus_Gold > 0 );
				}
			} break;
		case SimBattleRoom.eType.SIEGE_QUEST:
			{
				MainDlg = UIFormManager.Instance.OpenUIForm<AttackMainDlg>( "AttackMain_New7" ,TsLoadRequest.LoadType.None, "UI Root (2D)" );
				if( null != MainDlg )
				{
					// Tutorial quests get the tutorial HUD. Other quests get the quest HUD with
					// its win rate starting at 0.
					if( NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() )
						MainDlg.SetUI( AttackMainDlg.eType.TUTO );
					else
					{
						MainDlg.SetUI( AttackMainDlg.eType.QUEST );
						MainDlg.SetWinRate( 0.0f );
					}

					MainDlg.SetUserRankingIcon( battleRoom.TargetRankingGroup );
					MainDlg.InitUnitList();
				}
			} break;
		}

		NDebug.Log("LoadUI()");
	}

	IEnumerator InitializeUI()
	{
		yield return null;
		NDebug.Log("----InitializeUI----");

		GlobalFunc.InitFpsUI();

		// Only RTS battles initialize the PvP HUD's data and general side panel. The form is
		// fetched by the same name LoadUI used.
		if ( BattleRoomViewer.IsRTS )
		{
			AttackMainPvPDlg dlg =UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>( "AttackMain_PVP11" , "UI Root (2D)" , TsLoadRequest.LoadType.None );
			if( null != dlg )
			{
				dlg.InitData();
				dlg.UpdateGeneralSideUI();
			}
		}

		NDebug.Log("InitializeUI");
	}

	IEnumerator LoadComplete()
	{
		yield return null;
		NDebug.Log("----LoadComplete----");

		// The client battle starts only after the map is loaded and the HUD exists, which is why
		// this step comes after LoadScene and LoadUI.
		simulator.StartClientBattle();

		if( battleRoom.BattleType != SimBattleRoom.eBattleType.Quest )
		{
			NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial("");
		}

		// Quest triggers are set up once. Init runs only when a quest is selected and the trigger
		// has not yet started a battle.
		if(string.IsNullOrEmpty(NrTSingleton<QuestManager>.Instance.SelectedQuest) == false )
		{
			if( NrTSingleton<CQuestTrigger>.Instance.IsBattleStart == false )
			{
				NrTSingleton<CQuestTrigger>.Instance.Init();
			}
		}

		battleRoom.OnStageLoadCompleted();

		// 2014-09-05 그라운드 타입에 따른 카메라 Height 설정
		MainCameraController MainCam = GlobalFunc.GetCamera();
		if( MainCam )
		{
			if ( BattleRoomViewer.IsRTS )
			{
				// RTS일시 Height를 설정하고, 마지막 마우스 클릭 4번째 스탯에 카메라를 이동하게 한다.(BattleViewer.BattleSetting)
				BattleRoomViewer.viewer.SetStartCameraPos();

				// Minimap id: RTS battles use the room's GroundKind, but usemap battles use
				// 1000000 plus the map index, so index 12 gives 1000012. USEMAP_ENTER takes
				// groundMapKind modulo 1000000 to get the index back.
				int GroundType = NrTSingleton<CPvproom>.Instance.GroundKind;
				if ( battleRoom.Type == SimBattleRoom.eType.PVP_USE_MAP )
				{
					GroundType = 1000000 + battleRoom.PvPMapIndex;
				}

				PvpMiniMap.Instance.LoadMinimap( GroundType );
			}
			else
			{
				// HUNT and DEFENCE keep the camera as it is. Siege quests outside the tutorial use
				// height 90; siege, conquest and guild battles use 100; any other non-RTS type
				// gets the zoom call.
				if (BattleRoomViewer.Type == SimBattleRoom.eType.HUNT || BattleRoomViewer.Type == SimBattleRoom.eType.DEFENCE)
				{
				}
				else if( BattleRoomViewer.Type == SimBattleRoom.eType.SIEGE_QUEST )
				{
					if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == false)
						MainCam.SetHeight(90f);
				}
				else if ( BattleRoomViewer.Type == SimBattleRoom.eType.SIEGE || 
						  BattleRoomViewer.Type == SimBattleRoom.eType.CONQUEST || 
						  BattleRoomViewer.Type == SimBattleRoom.eType.SIEGE_GUILDBATTLE )
				{
					MainCam.SetHeight(100f);
				}
				else
				{
					MainCam.ZoomDescription( "", 240, 1f );
				}
			}
		}

		// In a tutorial the matchmaking dialog plays its opening animation here. OpenBattle still
		// calls CloseFindingEnemy afterwards for the modes it lists.
		if( NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() && null != FindingEnemy )
		{
			FindingEnemy.ShowLabel( false );
			FindingEnemy.ShowFrame( false );
			FindingEnemy.PlayAnimation( "FindingEnemy_open" );
			AudioManager.Instance.PlayUI( FindingEnemy.UIObject,"ui_sfx_loading_sword" );
		}

		if(NrTSingleton<CUser>.Instance.IsObserveMode == false)
		{
			GlobalFunc.ShowGMButton(NrTSingleton<CUser>.Instance.MasterLevel);
		}

		// 개인전인 경우에는 투신창을 표시해준다
		if( battleRoom.Type == SimBattleRoom.eType.SIEGE )
		{
			UIFormManager.Instance.OpenUIForm<MPButtonDlg>( "MPButton" , TsLoadRequest.LoadType.None , "UI Root (2D)" );
		}

		NDebug.Log("LoadComplete()");

		// The frame limit set here for PVP_QUEST and HUNT is lifted in OnExit.
		if ((battleRoom.Type == SimBattleRoom.eType.PVP_QUEST) || (battleRoom.Type == SimBattleRoom.eType.HUNT))
		{
			FrameLimitManager.Instance.LimitFrame();
		}

		// The moat list is cleared and refilled from the defense player's moat units, then
		// initialized after BattleSetting. This drops entries left from a previous battle first.
		MonoBehaviourSingleTon<TMoatManager>.Instance.ClearMoatList();

		BattlePlayer DefensePlayer = battleRoom.GetDefensePlayer();
		if (DefensePlayer != null)
		{
			List<BattleUnit> UnitList = DefensePlayer.GetUnitList();

			for (int i = 0; i < UnitList.Count; ++i)
			{
				if( false == GameDef.IsMoat(UnitList[i].Kind))
					continue;

				UnitList[i].simViewer.AddMoatList();
			}
		}

		BattleRoomViewer.viewer.BattleSetting();
		MonoBehaviourSingleTon<TMoatManager>.Instance.Initialize();
        MonoBehaviourSingleTon<QualityManager>.Instance.CameraLayerMaskSetting();
	}

	/// <summary>
	/// Only SIEGE_QUEST and PVP_QUEST load event triggers, using QuestManager.SelectedQuest, which
	/// the quest setup routines build from the server's package, group and quest kinds.
	/// </summary>
	IEnumerator LoadQuest()
	{
		yield return true;

		if (battleRoom.Type == SimBattleRoom.eType.SIEGE_QUEST || 
			battleRoom.Type == SimBattleRoom.eType.PVP_QUEST)
		{
			String QuestKind = NrTSingleton<QuestManager>.Instance.SelectedQuest;
			NrTSingleton<QuestManager>.Instance.LoadEventTrigger(QuestKind);

			NDebug.Log("LoadQuest()");
		}

		yield return true;
	}

	IEnumerator UISetting()
	{
		yield return null;
		NDebug.Log("----UISetting----");

		BattleRoomViewer.viewer.UpdateReservedUnitCountUI(true);
		BattleRoomViewer.viewer.UpdateReservedBuildCountUI();
		BattleRoomViewer.viewer.PVP_DropLimit();
		BattleRoomViewer.viewer.Init_AttackMainPVPDlg( );

		if(GlobalFunc.ViewFPS==true)
		{
			MemoryCheckDlg dlg_memorycheck = UIFormManager.Instance.GetUIForm<MemoryCheckDlg>("MemoryCheck", "UI Root (2D)", TsLoadRequest.LoadType.None);
			dlg_memorycheck.Open();
		}

		// If SmartPingManager fails to initialize, the coroutine stops here. All the UI work above
		// has already run, so only the final log line is skipped.
		if( false == SmartPingManager.Instance.Initialize() )
		{
			yield break;
		}

		NDebug.Log("UISetting");
	}

	/// <summary>
	/// Solo battles send no standby request. Otherwise the server gets one for battleRoom.RoomID.
	/// </summary>
	IEnumerator SendReady()
	{
		yield return null;

		if( false == battleRoom.IsSoloPlay )
		{
			GS_PVP_STANDBY_REQ req = new GS_PVP_STANDBY_REQ();
			req.i32RoomID = battleRoom.RoomID;
			PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_STANDBY_REQ , req );

			NDebug.Log("SendReady");
		}
		else
		{
			NDebug.Log("Pass SendReady");
		}
	}

	IEnumerator OpenBattle()
	{
		yield return null;

		{
			// Waits two seconds of game time, then until both shared fields are set, the simulator
			// has stepped past frame 0, and the first sync has passed. Only then is the loading
			// cover removed.
			float beginTime = Time.time + 2.0f;
			while( beginTime > Time.time )
			{
				yield return 0;
			}
		}

		while (simulator == null || battleRoom == null)
		{
			yield return 0;
		}

		while (simulator.curSimFrame <= 0)
		{
			yield return 0;
		}

		while (!simulator.is1stSyncPassed)
		{
			yield return 0;
		}
		
		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);

		PVP_LoadingDlg dlg_loading = UIFormManager.Instance.FindUIForm<PVP_LoadingDlg>("PVP_Loading2");
		if (dlg_loading != null)
		{
			dlg_loading.Delete();
		}

		// cpu_battle and pvp_battle are listed even though they opened the loading page rather
		// than the matchmaking dialog; CloseFindingEnemy does nothing when no dialog exists.
		switch (GlobalFunc.battle_mode)
		{
		case "cpu_battle":
		case "pvp_battle":
                case "usemap":
		case "siege_battle":
		case "siege_guildbattle":
		case "conquest":
		case "siege_quest":
		case "pvp_test":
		case "pvp_quest":
			CloseFindingEnemy();
			break;		
		}	

		// 튜토리얼 대전은 제외
		if ( false == battleRoom.IsSoloPlay && ( DebugMacro.Instance.Get_IsMacro() ) )
		{
			DebugMacro.Instance.Set_State( DebugMacro.E_MacroState.E_START_RANKINGBATTLE ) ;
		}

		NDebug.Log("OpenBattle!! SimFrame:{0}", simulator.curSimFrame);
	}

	IEnumerator CloseLoading()
	{
		yield return null;
		
		NDebug.Log("Close Setting");
	}

	IEnumerator LoadTestBattle()
	{
		yield return null;
	}

	/// <summary>
	/// Builds a one-on-one siege from the plunder target search reply. The reply gives the counts,
	/// and GlobalFunc.battle_packet holds the records. The records are read in a fixed order:
	/// buildings, defender beacons, attacker beacons, camp units, camp generals, items, defender
	/// units. Each GetPacket call takes the next record, so the reads must follow that order and
	/// those counts.
	/// </summary>
	void SIEGE_BATTLE_ENTER()
	{
		CUser user = NrTSingleton<CUser>.Instance;
		CTerritory territory = NrTSingleton<CTerritory>.Instance;
		TableUnitInfo tableUnitInfo = NrTSingleton<TableUnitInfo>.Instance;

		// Unit drop limits are reset before this battle's units are queued.
		tableUnitInfo.ResetUnitDropLimit();

		GS_PLUNDER_TARGET_SEARCH_ACK ack = GlobalFunc.gs_plunder_target_search_ack;
		NkDeserializePacket packet = GlobalFunc.battle_packet;

		// A new simulator is made for each battle. Its messages are only queued here, and it
		// becomes the shared instance when assigned below.
		Simulator.Simulator tempSimulator = new Simulator.Simulator(false, false);
		tempSimulator.SetInteropCallback(
			BattleUnitViewer.Creator,
			BattleViewer.Creator
		);

		// The sixth argument differs by mode: 0 here, 1 for guild battles, 10 for conquest, 2 for
		// siege quests, 3 for CPU, PvP and test battles, 4 for PvP quests and 7 for usemap
		// battles.
		tempSimulator.EnqueSyncMessage(new SimInitData(
			GameDef.SIMULATOR_SYNC,
			GameDef.SIMULATOR_UPDATETIME,
			ack.MapUniq,
			0,
			0,
			0,
			true,
			ack.RandSeed,
			ack.Rice,
			ack.Treasurechest_Bonus_Gold,
			user.UID,
			false,
			NrTSingleton<CPvproom>.Instance.BattleType,
			territory.GetSiegePlayTime(),
			territory.GetSiegeWaitTime(),
			ack.PlunderID,
			string.Empty,
			territory.GetMaxResource(0),
			territory.GetRice(),
			user.HashLogWrite)
		);

		// 테스트 모드
		bool skipSync = true;

		// 시뮬레이터를 만듭니다
		tempSimulator.skipSync = skipSync;

		// 전장룸 제작
		simulator = tempSimulator;
		// From here on, battleRoom is the simulator's own room, so the viewer, nickname and player
		// lookups below all act on it.
		battleRoom = tempSimulator.battleRoom;

		// 다이렉션 제작
		BattleRoomViewer.IsRTS = false;
		// Siege views are non-RTS. LoadScene, PlayBGM and LoadComplete read this flag to choose
		// fog, music and camera.
		BattleRoomViewer.Create();
		BattleRoomViewer.viewer.SetBattleRoom(battleRoom);
		BattleRoomViewer.viewer.UpdateDropoutBtn(false);
		BattleRoomViewer.viewer.InitWinRate();

		tempSimulator.EnqueSyncMessage(new SimInitScore(
			ack.WinSocre,
			ack.LoseSocre
		));

		battleRoom.DefNickName = TKString.NEWString(ack.ID);
		battleRoom.TargetRankingGroup = ack.rankinggroupkind;

		// 공격자 정보
		if (user.UID == ack.DefenseUID)
		{
			// 방어자의 시뮬레이터 Player 의 Uid (ID) 값이 -2다 (Attack 이 0 Defense 가 1 이다 )
			ack.DefenseUID = -2;
		}

		// 데이터 콘버전 범유저 출격 쿨타임 체크
		List<int> arrangedGenerals = new List<int>(ack.generalTable);

		// Rune 정보를 전달해준다
		List<RUNE_INFO> attackerRunes = GlobalFunc.GetUserRuneList( NrTSingleton< CUser >.Instance.UID , 1 );
		// This runs after the self-attack check. When the defender is the user, the defender runes
		// are requested for UID -2, the same id the defender player, buildings and units use
		// below.
		List<RUNE_INFO> defenderRunes = GlobalFunc.GetUserRuneList( ack.DefenseUID , 1 );

		//공격플레이어
		tempSimulator.EnqueSyncMessage(new SimAddPlayer(
			user.UID,
			user.CharName,
			territory.GetPalaceLevel(),
			0,
			0,
			0,
			1,
			string.Empty,
			-1,
			null,
			0,
			territory.GetSiegeGeneralCoolTime(),
			arrangedGenerals,
			attackerRunes

			)
		);

		//방어플레이어
		tempSimulator.EnqueSyncMessage(new SimAddPlayer(
			ack.DefenseUID,
			TKString.NEWString(ack.ID),
			ack.DefensePalaceLevel,
			1,
			1,
			1,
			1,
			string.Empty,
			-1,
			null,
			0,
			0,
			null,
			defenderRunes
			)
		);

		// The after-setting message follows both SimAddPlayer messages and comes before every
		// building and unit message.
		simulator.EnqueSyncMessage(new SimMsgAfterSetting(-1));

		//방어쪽 건물
		NDebug.Log("Defense BuildCnt = " + ack.BuildCnt);
		// Each defender building is one record. Its level fills both the level slot and the later
		// slot that SIEGE_QUEST_BATTLE_ENTER fills with i32HpLevel.
		for (int i = 0; i < ack.BuildCnt; i++)
		{
			TARGET_BUILD_INFO buildInfo = packet.GetPacket<TARGET_BUILD_INFO>();

			tempSimulator.EnqueSyncMessage(new SimAddBuilding(
					-1,
					0,
					ack.DefenseUID,
					buildInfo.i64IDX,
					buildInfo.i16Cell_X,
					buildInfo.i16Cell_Y,
					buildInfo.i32BuildKind,
					buildInfo.i32Level,
					buildInfo.i8BuildStatus,
					buildInfo.i32CollectCnt,
					buildInfo.i32SubKind,
					buildInfo.i32Level,
					false
				)
			);
		}
		// When there is bonus gold, a chest is added as an extra defender building of kind 3001 at
		// cell 0,0, with the gold in the collect-count slot. With a bonus of 0, no chest is added.
		if( ack.Treasurechest_Bonus_Gold > 0 )
		{
			tempSimulator.EnqueSyncMessage(new SimAddBuilding(
					-1,
					0,
					ack.DefenseUID,
					0,
					0,
					0,
					3001,
					1,
					0,
					ack.Treasurechest_Bonus_Gold,
					0,
					1,
					false
				)
			);
		}

		//공격부대
		IEnumerable<CTerritoryUnitGroup> unitGroup = territory.GetUnitList();
		// Attacker groups are skipped when they have no units, are still in treatment, or have a
		// kind missing from the unit table. Each remaining group is queued once with its full
		// count at the territory's unit level.
		foreach (CTerritoryUnitGroup unit in unitGroup)
		{
			if (unit.Count <= 0)
			{
				continue;
			}
			
			if( unit.GetTreatmentCompleteSec() != 0 )	continue ;
			
			//상용서버에 FOW테이블에 없는 Unit 들어가서 예외처리 추가함
			NrUnitInfo nrUnitBuff = NrTSingleton<TableUnitInfo>.Instance.Get(unit.kind);
			if (nrUnitBuff == null)
				continue;

			tempSimulator.EnqueSyncMessage(new Simulator.SimUnitInfo(
					user.UID,
					unit.kind,
					territory.GetUnitLevel(unit.kind),
					unit.Count
				)
			);
		}
		// Disposable units go in at the palace level rather than at a per-kind unit level.
		foreach (CDisposableUnit disposableUnit in NrTSingleton<CTerritory>.Instance.GetDisposableUnitList())
		{
			//망령 부대도 범유저 레벨로 출격시킬수있다.
			tempSimulator.EnqueSyncMessage(new Simulator.SimUnitInfo(
					user.UID,
					disposableUnit.m_kind,
					territory.GetPalaceLevel(),
					disposableUnit.m_count
				)
			);
		}

		Simulator.BattlePlayer DefensePlayer = battleRoom.GetPlayer( ack.DefenseUID ) ;				// 접속한 사용자들에게서 검색
		// If the defender is not found, the error is logged and none of the remaining packet
		// records are read, so no defender beacons, camps, items or units are queued.
		if (DefensePlayer == null)
		{
			NDebug.LogError("Defense Player is null!");
		}
		else
		{
			//방어측 비콘
			List<Simulator.BEACON_UNIT_INFO> beaconUnitTable = new List<Simulator.BEACON_UNIT_INFO>();
			// Defender beacons keep only kinds that exist in the unit table and have a nonzero
			// EnterDefense.
			for (int i = 0; i < ack.BeaconUnitCnt_Defender; i++)
			{
				//디펜스는 테이블에 적혀있는대로 출격.
				Simulator.BEACON_UNIT_INFO info = packet.GetPacket<Simulator.BEACON_UNIT_INFO>();
				NrUnitInfo nrUnitBuff = NrTSingleton<TableUnitInfo>.Instance.Get(info.i32UnitKind);
				if (nrUnitBuff == null)
				{
					continue;
				}
				else
				{
					if (nrUnitBuff.EnterDefense == 0)
					{
						continue;
					}
				}

				beaconUnitTable.Add(info);
			}


			//공격측 비콘	
			List<Simulator.BEACON_UNIT_INFO> OffenceUnitTablebuff = new List<Simulator.BEACON_UNIT_INFO>();
			// All attacker beacon records are read before filtering, so the packet moves past
			// every one of them even when fewer are kept.
			for (int i = 0; i < ack.BeaconUnitCnt_Attacker; i++)
			{
				Simulator.BEACON_UNIT_INFO info = packet.GetPacket<Simulator.BEACON_UNIT_INFO>();
				OffenceUnitTablebuff.Add(info);
			}

			List<Simulator.BEACON_UNIT_INFO> OffenceUnitTable = new List<Simulator.BEACON_UNIT_INFO>();
			// Counts are capped at the table's i32BeaconUnitNum, so count 8 with a cap of 5
			// becomes 5. The break fires only after index 0 is added, so a valid first entry gives
			// a one-entry list. If the first kind is not in the table, index 0 is skipped and
			// every later valid entry is kept.
			for (int i = 0; i < ack.BeaconUnitCnt_Attacker; i++)
			{
				NrUnitInfo nrUnitBuff = NrTSingleton<TableUnitInfo>.Instance.Get(OffenceUnitTablebuff[i].i32UnitKind);
				if (nrUnitBuff == null)
				{
					continue;
				}
				if (OffenceUnitTablebuff[i].i32UnitCount > nrUnitBuff.i32BeaconUnitNum)
				{
					OffenceUnitTablebuff[i].i32UnitCount = nrUnitBuff.i32BeaconUnitNum;
				}

				OffenceUnitTable.Add(OffenceUnitTablebuff[i]);


				if (i + 1 == 1) break;

			}

			tempSimulator.EnqueSyncMessage(new SimAddOffenceBeaconUnit(OffenceUnitTable));

			//방어측 캠프.
			List<Simulator.CAMPUNIT_INFO> campUnitTable = new List<Simulator.CAMPUNIT_INFO>();

			for (int i = 0; i < ack.CampUnitDataCnt; ++i)
			{
				Simulator.CAMPUNIT_INFO info = packet.GetPacket<Simulator.CAMPUNIT_INFO>();
				campUnitTable.Add(info);
			}

			List<Simulator.CAMPGENERAL_INFO> campGeneralTable = new List<Simulator.CAMPGENERAL_INFO>();
			for (int i = 0; i < ack.CampGeneralDataCnt; ++i)
			{
				Simulator.CAMPGENERAL_INFO info = packet.GetPacket<Simulator.CAMPGENERAL_INFO>();
				campGeneralTable.Add(info);
			}


			tempSimulator.EnqueSyncMessage(new SimDeployDefenseUnit(
					beaconUnitTable,
					campUnitTable,
					campGeneralTable
				)
			);

			List<Simulator.ITEM_INFO> itemInfoList = new List<Simulator.ITEM_INFO>();
			// ItemID is set to 0 on each defender item, and items with ItemNum of 0 or less are
			// not sent.
			for (int i = 0; i < ack.ItemNum; ++i)
			{
				Simulator.ITEM_INFO info = packet.GetPacket<Simulator.ITEM_INFO>();
				info.ItemID = 0;

				//방어측 갯수가 0개일때는 넘기지 않음
				if (info.ItemNum > 0)
					itemInfoList.Add(info);
			}

			tempSimulator.EnqueSyncMessage(new SimDefenseItem(itemInfoList));

			// In OffenceItem battles, the user's inventory items with a positive count are queued
			// as attacker items together with the siege item-use time.
			if( battleRoom.BattleType == SimBattleRoom.eBattleType.OffenceItem )
			{
				List<Item> list = NrTSingleton<Inventory>.Instance.GetItems();
				List<SimOffenceItem.OITEM> itembuff = new List<SimOffenceItem.OITEM>(list.Count);
				foreach( var item in list )
				{
					if (item.num > 0)
					{
						itembuff.Add(new SimOffenceItem.OITEM( item.kind, item.level, item.num, false ));
					}
				}

				simulator.EnqueSyncMessage(new SimOffenceItem(
					NrTSingleton<CUser>.Instance.UID,
					itembuff,
					NrTSingleton<CTerritory>.Instance.GetSiegeItemUseTime()));
			}

			//방어측 유닛 -> 같은 부대 종류는 합산해서 보낸다.
			SortedDictionary<long, SimUnitInfo> unitData = new SortedDictionary<long, SimUnitInfo>();
			// Units of the same kind and level merge into one message. The key is the kind shifted
			// left 32 bits plus the level, so kind 5 at level 3 gives 5 * 2^32 + 3 = 21474836483.
			// Three records of that pair with i32Cnt 2 each end up as one SimUnitInfo with count
			// 6. Messages are sent in key order.
			for (int i = 0; i < ack.UnitCnt; i++)
			{
				TARGET_UNIT_INFO info = packet.GetPacket<TARGET_UNIT_INFO>();
				NrUnitInfo nrUnitBuff = NrTSingleton<TableUnitInfo>.Instance.Get(info.i32UnitKind);

				if (nrUnitBuff == null)
				{
					continue;
				}
				else
				{
					if (nrUnitBuff.EnterDefense == 0)
					{
						continue;
					}
				}
				//범유저 레벨을 가지고 배치하는 것임
				for (int j = 0; j < info.i32Cnt; j++)
				{
					long key = ((long)info.i32UnitKind << 32) + info.i16Level;
					if (unitData.ContainsKey(key))
					{
						unitData[key].count++;
					}
					else
					{
						unitData.Add(key, new SimUnitInfo(ack.DefenseUID, info.i32UnitKind, info.i16Level, 1));
					}
				}
			}

			foreach (SimUnitInfo simUnitInfo in unitData.Values)
			{
				tempSimulator.EnqueSyncMessage(simUnitInfo);
			}
		}

		// Stored for LoadUI's bonus-gold flag and zeroed again in OnExit.
		NrTSingleton<CUser>.Instance.PlunderGrade_Bonus_Gold = ack.i32PlunderGrade_Bonus_Gold;
	}
	
	/// <summary>
	/// Uses the same packet layout and queue order as SIEGE_BATTLE_ENTER, but reads the
	/// guild-battle search reply. The differences: the defender id is used exactly as sent, runes
	/// use type 2, the plunder id, max resource and rice passed to SimInitData are 0, and no
	/// plunder bonus gold is stored.
	/// </summary>
	void SIEGE_GUILDBATTLE_ENTER()
	{
		TableUnitInfo tableUnitInfo = NrTSingleton<TableUnitInfo>.Instance;

		tableUnitInfo.ResetUnitDropLimit();

		GS_SIEGEGUILDBATTLE_TARGET_SEARCH_ACK ack = GlobalFunc.gs_siegeguildbattle_target_search_ack;
		NkDeserializePacket packet = GlobalFunc.battle_packet;
		
		Simulator.Simulator tempSimulator = new Simulator.Simulator(false, false);
		tempSimulator.SetInteropCallback(
			BattleUnitViewer.Creator,
			BattleViewer.Creator
		);

		tempSimulator.EnqueSyncMessage(new SimInitData(
			GameDef.SIMULATOR_SYNC,
			GameDef.SIMULATOR_UPDATETIME,
			ack.MapUniq,
			0,
			0,
			1,
			true,
			ack.RandSeed,
			ack.Rice,
			ack.Treasurechest_Bonus_Gold,
			NrTSingleton<CUser>.Instance.UID,
			false,
			NrTSingleton<CPvproom>.Instance.BattleType,
			NrTSingleton<CTerritory>.Instance.GetSiegePlayTime(),
			NrTSingleton<CTerritory>.Instance.GetSiegeWaitTime(),
			0,
			string.Empty, 0, 0,
			NrTSingleton<CUser>.Instance.HashLogWrite)
		);

		// 테스트 모드
		bool skipSync = true;
		// 시뮬레이터를 만듭니다
		tempSimulator.skipSync = skipSync;

		// 전장룸 제작
		simulator = tempSimulator;
		battleRoom = tempSimulator.battleRoom;

		// 다이렉션 제작
		BattleRoomViewer.IsRTS = false;
		BattleRoomViewer.Create();
		BattleRoomViewer.viewer.SetBattleRoom(battleRoom);
		BattleRoomViewer.viewer.UpdateDropoutBtn(false);
		BattleRoomViewer.viewer.InitWinRate();

		tempSimulator.EnqueSyncMessage(new SimInitScore(
			ack.WinSocre,
			ack.LoseSocre
		));

		battleRoom.DefNickName = TKString.NEWString(ack.ID);
		battleRoom.TargetRankingGroup = ack.rankinggroupkind;

		// 데이터 콘버전 범유저 출격 쿨타임 체크
		List<int> arrangedGenerals = new List<int>(ack.generalTable);

		// Rune 정보를 전달해준다
		List<RUNE_INFO> attackerRunes = GlobalFunc.GetUserRuneList( NrTSingleton< CUser >.Instance.UID , 2 );
		List<RUNE_INFO> defenderRunes = GlobalFunc.GetUserRuneList( ack.DefenseUID , 2 );

		//공격플레이어
		tempSimulator.EnqueSyncMessage(new SimAddPlayer(
			NrTSingleton<CUser>.Instance.UID,
			NrTSingleton<CUser>.Instance.CharName,
			NrTSingleton<CTerritory>.Instance.GetPalaceLevel(),
			0,
			0,
			0,
			1,
			string.Empty,
			-1,
			null,
			0,
			NrTSingleton<CTerritory>.Instance.GetSiegeGeneralCoolTime(),
			arrangedGenerals,
			attackerRunes
			)
		);

		//방어플레이어
		tempSimulator.EnqueSyncMessage(new SimAddPlayer(
			ack.DefenseUID,
			TKString.NEWString(ack.ID),
			ack.DefensePalaceLevel,
			1,
			1,
			1,
			1,
			string.Empty,
			-1,
			null,
			0,
			0,
			null,
			defenderRunes
			)
		);

		simulator.EnqueSyncMessage(new SimMsgAfterSetting(-1));

		//방어쪽 건물
		NDebug.Log("Defense BuildCnt = " + ack.BuildCnt);
		for (int i = 0; i < ack.BuildCnt; i++)
		{
			TARGET_BUILD_INFO buildInfo = packet.GetPacket<TARGET_BUILD_INFO>();

			tempSimulator.EnqueSyncMessage(new SimAddBuilding(
					-1,
					0,
					ack.DefenseUID,
					buildInfo.i64IDX,
					buildInfo.i16Cell_X,
					buildInfo.i16Cell_Y,
					buildInfo.i32BuildKind,
					buildInfo.i32Level,
					buildInfo.i8BuildStatus,
					buildInfo.i32CollectCnt,
					buildInfo.i32SubKind,
					buildInfo.i32Level,
					false
				)
			);
		}
		if( ack.Treasurechest_Bonus_Gold > 0 )
		{
			tempSimulator.EnqueSyncMessage(new SimAddBuilding(
					-1,
					0,
					ack.DefenseUID,
					0,
					0,
					0,
					3001,
					1,
					0,
					ack.Treasurechest_Bonus_Gold,
					0,
					1,
					false
				)
			);
		}

		//공격부대
		IEnumerable<CTerritoryUnitGroup> unitGroup = NrTSingleton<CTerritory>.Instance.GetUnitList();
		foreach (CTerritoryUnitGroup unit in unitGroup)
		{
			if (unit.Count <= 0)
			{
				continue;
			}
			
			if( unit.GetTreatmentCompleteSec() != 0 )	continue ;
			
			//상용서버에 FOW테이블에 없는 Unit 들어가서 예외처리 추가함
			NrUnitInfo nrUnitBuff = NrTSingleton<TableUnitInfo>.Instance.Get(unit.kind);
			if (nrUnitBuff == null)
				continue;

			tempSimulator.EnqueSyncMessage(new Simulator.SimUnitInfo(
					NrTSingleton<CUser>.Instance.UID,
					unit.kind,
					NrTSingleton<CTerritory>.Instance.GetUnitLevel(unit.kind),
					unit.Count
				)
			);
		}
		foreach (CDisposableUnit disposableUnit in NrTSingleton<CTerritory>.Instance.GetDisposableUnitList())
		{
			//망령 부대도 범유저 레벨로 출격시킬수있다.
			tempSimulator.EnqueSyncMessage(new Simulator.SimUnitInfo(
					NrTSingleton<CUser>.Instance.UID,
					disposableUnit.m_kind,
					NrTSingleton<CTerritory>.Instance.GetPalaceLevel(),
					disposableUnit.m_count
				)
			);
		}

		Simulator.BattlePlayer DefensePlayer = battleRoom.GetPlayer( ack.DefenseUID ) ;	// 접속한 사용자들에게서 검색
		if (DefensePlayer == null)
		{
			NDebug.LogError("Defense Player is null!");
		}
		else
		{
			//방어측 비콘
			List<Simulator.BEACON_UNIT_INFO> beaconUnitTable = new List<Simulator.BEACON_UNIT_INFO>();
			for (int i = 0; i < ack.BeaconUnitCnt_Defender; i++)
			{
				//디펜스는 테이블에 적혀있는대로 출격.
				Simulator.BEACON_UNIT_INFO info = packet.GetPacket<Simulator.BEACON_UNIT_INFO>();
				NrUnitInfo nrUnitBuff = NrTSingleton<TableUnitInfo>.Instance.Get(info.i32UnitKind);
				if (nrUnitBuff == null)
				{
					continue;
				}
				else
				{
					if (nrUnitBuff.EnterDefense == 0)
					{
						continue;
					}
				}

				beaconUnitTable.Add(info);
			}


			//공격측 비콘
			List<Simulator.BEACON_UNIT_INFO> OffenceUnitTablebuff = new List<Simulator.BEACON_UNIT_INFO>();
			// As in SIEGE_BATTLE_ENTER, all attacker beacon records are read first and then
			// capped; the list stops after a valid first entry.
			for (int i = 0; i < ack.BeaconUnitCnt_Attacker; i++)
			{
				Simulator.BEACON_UNIT_INFO info = packet.GetPacket<Simulator.BEACON_UNIT_INFO>();
				OffenceUnitTablebuff.Add(info);
			}

			List<Simulator.BEACON_UNIT_INFO> OffenceUnitTable = new List<Simulator.BEACON_UNIT_INFO>();
			for (int i = 0; i < ack.BeaconUnitCnt_Attacker; i++)
			{
				NrUnitInfo nrUnitBuff = NrTSingleton<TableUnitInfo>.Instance.Get(OffenceUnitTablebuff[i].i32UnitKind);
				if (nrUnitBuff == null)
				{
					continue;
				}
				if (OffenceUnitTablebuff[i].i32UnitCount > nrUnitBuff.i32BeaconUnitNum)
				{
					OffenceUnitTablebuff[i].i32UnitCount = nrUnitBuff.i32BeaconUnitNum;
				}

				OffenceUnitTable.Add(OffenceUnitTablebuff[i]);


				if (i + 1 == 1) break;

			}

			tempSimulator.EnqueSyncMessage(new SimAddOffenceBeaconUnit(OffenceUnitTable));
			//방어측 캠프.
			List<Simulator.CAMPUNIT_INFO> campUnitTable = new List<Simulator.CAMPUNIT_INFO>();
			for (int i = 0; i < ack.CampUnitDataCnt; ++i)
			{
				Simulator.CAMPUNIT_INFO info = packet.GetPacket<Simulator.CAMPUNIT_INFO>();
				campUnitTable.Add(info);
			}

			List<Simulator.CAMPGENERAL_INFO> campGeneralTable = new List<Simulator.CAMPGENERAL_INFO>();
			for (int i = 0; i < ack.CampGeneralDataCnt; ++i)
			{
				Simulator.CAMPGENERAL_INFO info = packet.GetPacket<Simulator.CAMPGENERAL_INFO>();
				campGeneralTable.Add(info);
			}

			tempSimulator.EnqueSyncMessage(new SimDeployDefenseUnit(
					beaconUnitTable,
					campUnitTable,
					campGeneralTable
				)
			);

			List<Simulator.ITEM_INFO> itemInfoList = new List<Simulator.ITEM_INFO>();
			for (int i = 0; i < ack.ItemNum; ++i)
			{
				Simulator.ITEM_INFO info = packet.GetPacket<Simulator.ITEM_INFO>();
				info.ItemID = 0;
				//방어측 갯수가 0개일때는 넘기지 않음
				if (info.ItemNum > 0)
					itemInfoList.Add(info);
			}

			tempSimulator.EnqueSyncMessage(new SimDefenseItem(itemInfoList));

			if( battleRoom.BattleType == SimBattleRoom.eBattleType.OffenceItem )
			{
				List<Item> list = NrTSingleton<Inventory>.Instance.GetItems();
				List<SimOffenceItem.OITEM> itembuff = new List<SimOffenceItem.OITEM>(list.Count);
				foreach( var item in list )
				{
					if (item.num > 0)
					{
						itembuff.Add(new SimOffenceItem.OITEM( item.kind, item.level, item.num, false ));
					}
				}

				simulator.EnqueSyncMessage(new SimOffenceItem(
					NrTSingleton<CUser>.Instance.UID,
					itembuff,
					NrTSingleton<CTerritory>.Instance.GetSiegeItemUseTime()));
			}

			//방어측 유닛 -> 같은 부대 종류는 합산해서 보낸다.
			SortedDictionary<long, SimUnitInfo> unitData = new SortedDictionary<long, SimUnitInfo>();
			// Defender units merge by kind and level into one message each, using the same 32-bit
			// shifted key as SIEGE_BATTLE_ENTER.
			for (int i = 0; i < ack.UnitCnt; i++)
			{
				TARGET_UNIT_INFO info = packet.GetPacket<TARGET_UNIT_INFO>();
				NrUnitInfo nrUnitBuff = NrTSingleton<TableUnitInfo>.Instance.Get(info.i32UnitKind);

				if (nrUnitBuff == null)
				{
					continue;
				}
				else
				{
					if (nrUnitBuff.EnterDefense == 0)
					{
						continue;
					}
				}
				//범유저 레벨을 가지고 배치하는 것임
				for (int j = 0; j < info.i32Cnt; j++)
				{
					long key = ((long)info.i32UnitKind << 32) + info.i16Level;
					if (unitData.ContainsKey(key))
					{
						unitData[key].count++;
					}
					else
					{
						unitData.Add(key, new SimUnitInfo(ack.DefenseUID, info.i32UnitKind, info.i16Level, 1));
					}
				}
			}

			foreach (SimUnitInfo simUnitInfo in unitData.Values)
			{
				tempSimulator.EnqueSyncMessage(simUnitInfo);
			}
		}
	}

	

	/// <summary>
	/// The conquest version of the siege setup. The defender's name comes from ConquestWorker's
	/// castle name for DefenseUID and serves as both the room's DefNickName and the defender
	/// player's name. Max resource and rice come from the territory, and runes use type 2.
	/// </summary>
	void CONQUEST_ENTER()
	{
		TableUnitInfo tableUnitInfo = NrTSingleton<TableUnitInfo>.Instance;

		tableUnitInfo.ResetUnitDropLimit();

		GS_CONQUEST_TARGET_SEARCH_ACK ack = GlobalFunc.gs_conquest_target_search_ack;
		NkDeserializePacket packet = GlobalFunc.battle_packet;

		string nickName = NrTSingleton<ConquestWorker>.Instance.GetCastleName(ack.DefenseUID);

		Simulator.Simulator tempSimulator = new Simulator.Simulator(false, false);
		tempSimulator.SetInteropCallback(
			BattleUnitViewer.Creator,
			BattleViewer.Creator
		);

		tempSimulator.EnqueSyncMessage(new SimInitData(
			GameDef.SIMULATOR_SYNC,
			GameDef.SIMULATOR_UPDATETIME,
			ack.MapUniq,
			0,
			0,
			10,
			true,
			ack.RandSeed,
			ack.Rice,
			ack.Treasurechest_Bonus_Gold,
			NrTSingleton<CUser>.Instance.UID,
			false,
			NrTSingleton<CPvproom>.Instance.BattleType,
			NrTSingleton<CTerritory>.Instance.GetSiegePlayTime(),
			NrTSingleton<CTerritory>.Instance.GetSiegeWaitTime(),
			0,
			string.Empty,
			NrTSingleton<CTerritory>.Instance.GetMaxResource(0),
			NrTSingleton<CTerritory>.Instance.GetRice(),
			NrTSingleton<CUser>.Instance.HashLogWrite)
		);

		// 테스트 모드
		bool skipSync = true;
		// 시뮬레이터를 만듭니다
		tempSimulator.skipSync = skipSync;

		// 전장룸 제작
		simulator = tempSimulator;
		battleRoom = tempSimulator.battleRoom;

		// 다이렉션 제작
		BattleRoomViewer.IsRTS = false;
		BattleRoomViewer.Create();
		BattleRoomViewer.viewer.SetBattleRoom(battleRoom);
		BattleRoomViewer.viewer.UpdateDropoutBtn(false);
		BattleRoomViewer.viewer.InitWinRate();

		tempSimulator.EnqueSyncMessage(new SimInitScore(
			ack.WinSocre,
			ack.LoseSocre
		));

		battleRoom.DefNickName = nickName;
		battleRoom.TargetRankingGroup = ack.rankinggroupkind;

		// 데이터 콘버전 범유저 출격 쿨타임 체크
		List<int> arrangedGenerals = new List<int>(ack.generalTable);

		// Rune 정보를 전달해준다
		List<RUNE_INFO> attackerRunes = GlobalFunc.GetUserRuneList( NrTSingleton< CUser >.Instance.UID , 2 );
		List<RUNE_INFO> defenderRunes = GlobalFunc.GetUserRuneList( ack.DefenseUID , 2 );

		//공격플레이어
		tempSimulator.EnqueSyncMessage(new SimAddPlayer(
			NrTSingleton<CUser>.Instance.UID,
			NrTSingleton<CUser>.Instance.CharName,
			NrTSingleton<CTerritory>.Instance.GetPalaceLevel(),
			0,
			0,
			0,
			1,
			string.Empty,
			-1,
			null,
			0,
			NrTSingleton<CTerritory>.Instance.GetSiegeGeneralCoolTime(),
			arrangedGenerals,
			attackerRunes
			)
		);

		//방어플레이어
		tempSimulator.EnqueSyncMessage(new SimAddPlayer(
			ack.DefenseUID,
			nickName,
			ack.DefensePalaceLevel,
			1,
			1,
			1,
			1,
			string.Empty,
			-1,
			null,
			0,
			0,
			null,
			defenderRunes
			)
		);

		simulator.EnqueSyncMessage(new SimMsgAfterSetting(-1));

		//방어쪽 건물
		NDebug.Log("Defense BuildCnt = " + ack.BuildCnt);
		for (int i = 0; i < ack.BuildCnt; i++)
		{
			TARGET_BUILD_INFO buildInfo = packet.GetPacket<TARGET_BUILD_INFO>();

			tempSimulator.EnqueSyncMessage(new SimAddBuilding(
					-1,
					0,
					ack.DefenseUID,
					buildInfo.i64IDX,
					buildInfo.i16Cell_X,
					buildInfo.i16Cell_Y,
					buildInfo.i32BuildKind,
					buildInfo.i32Level,
					buildInfo.i8BuildStatus,
					buildInfo.i32CollectCnt,
					buildInfo.i32SubKind,
					buildInfo.i32Level,
					false
				)
			);
		}
		if( ack.Treasurechest_Bonus_Gold > 0 )
		{
			tempSimulator.EnqueSyncMessage(new SimAddBuilding(
					-1,
					0,
					ack.DefenseUID,
					0,
					0,
					0,
					3001,
					1,
					0,
					ack.Treasurechest_Bonus_Gold,
					0,
					1,
					false
				)
			);
		}

		//공격부대
		IEnumerable<CTerritoryUnitGroup> unitGroup = NrTSingleton<CTerritory>.Instance.GetUnitList();
		foreach (CTerritoryUnitGroup unit in unitGroup)
		{
			if (unit.Count <= 0)
			{
				continue;
			}
			
			if( unit.GetTreatmentCompleteSec() != 0 )	continue ;
			
			//상용서버에 FOW테이블에 없는 Unit 들어가서 예외처리 추가함
			NrUnitInfo nrUnitBuff = NrTSingleton<TableUnitInfo>.Instance.Get(unit.kind);
			if (nrUnitBuff == null)
				continue;

			tempSimulator.EnqueSyncMessage(new Simulator.SimUnitInfo(
					NrTSingleton<CUser>.Instance.UID,
					unit.kind,
					NrTSingleton<CTerritory>.Instance.GetUnitLevel(unit.kind),
					unit.Count
				)
			);
		}
		foreach (CDisposableUnit disposableUnit in NrTSingleton<CTerritory>.Instance.GetDisposableUnitList())
		{
			//망령 부대도 범유저 레벨로 출격시킬수있다.
			tempSimulator.EnqueSyncMessage(new Simulator.SimUnitInfo(
					NrTSingleton<CUser>.Instance.UID,
					disposableUnit.m_kind,
					NrTSingleton<CTerritory>.Instance.GetPalaceLevel(),
					disposableUnit.m_count
				)
			);
		}

		// The lookup goes through simulator.battleRoom, which is the same room that battleRoom was
		// set to above.
		Simulator.BattlePlayer DefensePlayer = simulator.battleRoom.GetPlayer( ack.DefenseUID ) ;	// 접속한 사용자들에게서 검색
		if (DefensePlayer == null)
		{
			NDebug.LogError("Defense Player is null!");
		}
		else
		{
			//방어측 비콘
			List<Simulator.BEACON_UNIT_INFO> beaconUnitTable = new List<Simulator.BEACON_UNIT_INFO>();
			for (int i = 0; i < ack.BeaconUnitCnt_Defender; i++)
			{
				//디펜스는 테이블에 적혀있는대로 출격.
				Simulator.BEACON_UNIT_INFO info = packet.GetPacket<Simulator.BEACON_UNIT_INFO>();
				NrUnitInfo nrUnitBuff = NrTSingleton<TableUnitInfo>.Instance.Get(info.i32UnitKind);
				if (nrUnitBuff == null)
				{
					continue;
				}
				else
				{
					if (nrUnitBuff.EnterDefense == 0)
					{
						continue;
					}
				}

				beaconUnitTable.Add(info);
			}


			//공격측 비콘
			List<Simulator.BEACON_UNIT_INFO> OffenceUnitTablebuff = new List<Simulator.BEACON_UNIT_INFO>();
			for (int i = 0; i < ack.BeaconUnitCnt_Attacker; i++)
			{
				Simulator.BEACON_UNIT_INFO info = packet.GetPacket<Simulator.BEACON_UNIT_INFO>();
				OffenceUnitTablebuff.Add(info);
			}

			List<Simulator.BEACON_UNIT_INFO> OffenceUnitTable = new List<Simulator.BEACON_UNIT_INFO>();
			for (int i = 0; i < ack.BeaconUnitCnt_Attacker; i++)
			{
				NrUnitInfo nrUnitBuff = NrTSingleton<TableUnitInfo>.Instance.Get(OffenceUnitTablebuff[i].i32UnitKind);
				if (nrUnitBuff == null)
				{
					continue;
				}
				if (OffenceUnitTablebuff[i].i32UnitCount > nrUnitBuff.i32BeaconUnitNum)
				{
					OffenceUnitTablebuff[i].i32UnitCount = nrUnitBuff.i32BeaconUnitNum;
				}

				OffenceUnitTable.Add(OffenceUnitTablebuff[i]);


				// Stops after the first kept entry, as in the other siege setups.
				if (i + 1 == 1) break;

			}

			tempSimulator.EnqueSyncMessage(new SimAddOffenceBeaconUnit(OffenceUnitTable));
			//방어측 캠프.
			List<Simulator.CAMPUNIT_INFO> campUnitTable = new List<Simulator.CAMPUNIT_INFO>();
			for (int i = 0; i < ack.CampUnitDataCnt; ++i)
			{
				Simulator.CAMPUNIT_INFO info = packet.GetPacket<Simulator.CAMPUNIT_INFO>();
				campUnitTable.Add(info);
			}

			List<Simulator.CAMPGENERAL_INFO> campGeneralTable = new List<Simulator.CAMPGENERAL_INFO>();
			for (int i = 0; i < ack.CampGeneralDataCnt; ++i)
			{
				Simulator.CAMPGENERAL_INFO info = packet.GetPacket<Simulator.CAMPGENERAL_INFO>();
				campGeneralTable.Add(info);
			}

			tempSimulator.EnqueSyncMessage(new SimDeployDefenseUnit(
					beaconUnitTable,
					campUnitTable,
					campGeneralTable
				)
			);

			List<Simulator.ITEM_INFO> itemInfoList = new List<Simulator.ITEM_INFO>();
			for (int i = 0; i < ack.ItemNum; ++i)
			{
				Simulator.ITEM_INFO info = packet.GetPacket<Simulator.ITEM_INFO>();
				info.ItemID = 0;
				//방어측 갯수가 0개일때는 넘기지 않음
				if (info.ItemNum > 0)
					itemInfoList.Add(info);
			}

			tempSimulator.EnqueSyncMessage(new SimDefenseItem(itemInfoList));

			if( battleRoom.BattleType == SimBattleRoom.eBattleType.OffenceItem )
			{
				List<Item> list = NrTSingleton<Inventory>.Instance.GetItems();
				List<SimOffenceItem.OITEM> itembuff = new List<SimOffenceItem.OITEM>(list.Count);
				foreach( var item in list )
				{
					if (item.num > 0)
					{
						itembuff.Add(new SimOffenceItem.OITEM( item.kind, item.level, item.num, false ));
					}
				}

				simulator.EnqueSyncMessage(new SimOffenceItem(
					NrTSingleton<CUser>.Instance.UID,
					itembuff,
					NrTSingleton<CTerritory>.Instance.GetSiegeItemUseTime()));
			}

			//방어측 유닛 -> 같은 부대 종류는 합산해서 보낸다.
			SortedDictionary<long, SimUnitInfo> unitData = new SortedDictionary<long, SimUnitInfo>();
			for (int i = 0; i < ack.UnitCnt; i++)
			{
				TARGET_UNIT_INFO info = packet.GetPacket<TARGET_UNIT_INFO>();
				NrUnitInfo nrUnitBuff = NrTSingleton<TableUnitInfo>.Instance.Get(info.i32UnitKind);

				if (nrUnitBuff == null)
				{
					continue;
				}
				else
				{
					if (nrUnitBuff.EnterDefense == 0)
					{
						continue;
					}
				}
				//범유저 레벨을 가지고 배치하는 것임
				for (int j = 0; j < info.i32Cnt; j++)
				{
					long key = ((long)info.i32UnitKind << 32) + info.i16Level;
					if (unitData.ContainsKey(key))
					{
						unitData[key].count++;
					}
					else
					{
						unitData.Add(key, new SimUnitInfo(ack.DefenseUID, info.i32UnitKind, info.i16Level, 1));
					}
				}
			}

			foreach (SimUnitInfo simUnitInfo in unitData.Values)
			{
				tempSimulator.EnqueSyncMessage(simUnitInfo);
			}
		}
	}


	/// <summary>
	/// Builds an RTS battle with CPU players from the stored CPU-battle reply. Up to five slots
	/// become players. Then come a shared enemy player -1, the base buildings for each occupied
	/// slot taken from the ground map's palace tables, and finally a rice message.
	/// </summary>
	public static void CPU_BATTLE_ENTER()
	{
		PROTOCOL.GAME.GS_PVP_CPUBATTLE_ACK ack = GlobalFunc.gs_pvp_cpubattle_ack;
		UIFormManager.Instance.CloseUIForm<PVP_FreeRoomDlg>(string.Empty);

		Simulator.Simulator tempSimulator = new Simulator.Simulator(false, false);
		// battleRoom is assigned here and again after skipSync is set. Both assignments point at
		// the same simulator's room.
		battleRoom = tempSimulator.battleRoom;
		tempSimulator.SetInteropCallback(
			BattleUnitViewer.Creator,
			BattleViewer.Creator
		);
		//4대4는 fix 인데 5대5 RTS 맵과 맞추기 위해 5번째 CPU 영웅을 등록한다.
		//4대4 밸런스 할때 vs Cpu 매치는 없다.
		tempSimulator.EnqueSyncMessage(new SimInitData(
			GameDef.SIMULATOR_SYNC,
			GameDef.SIMULATOR_UPDATETIME,
			(short)ack.GroundMapKind,
			(short)ack.PvpMapKind,
			0,
			3,
			true,
			ack.i32RandSeed,
			NrTSingleton<CPvproom>.Instance.Get_Rice,
			0,
			NrTSingleton<CUser>.Instance.UID,
			false,
			NrTSingleton<CPvproom>.Instance.BattleType,
			GameDef.PLAYTIME_SEC_PVP,
			0.0f,
			-10000L,
			string.Empty, 0, 0,
			NrTSingleton<CUser>.Instance.HashLogWrite)
		);

		// 테스트 모드
		bool skipSync = true;
		// 시뮬레이터를 만듭니다
		tempSimulator.skipSync = skipSync;

		// 전장룸 제작
		simulator = tempSimulator;
		battleRoom = tempSimulator.battleRoom;

		// 다이렉션 제작
		BattleRoomViewer.IsRTS = true;
		BattleRoomViewer.Create();
		BattleRoomViewer.viewer.SetBattleRoom(battleRoom);
		battleRoom.PvPMapIndex = (short)ack.PvpMapKind;
		string cpuAIString = "natural_cpu";
		// A slot becomes a player when it holds a player with a nonzero UID, or when its
		// byUserType is 2. A UID above 0 is a human and gets this client's reinforcement, general
		// and conquest rune data. Any other UID is a CPU that uses its slot level, gold and kind
		// with no extra data.
		for (int i = 0; i < 5; ++i)
		{
			if ((ack.UserInfos[i].IsSlotInPlayer && ack.UserInfos[i].UID != 0) || ack.UserInfos[i].byUserType == 2)
			{
				// player
				if ( ack.UserInfos[i].UID > 0 )
				{
					List<Simulator.PVP_REINFORCEMENT_INFO> reinforcementInfo = new List<PVP_REINFORCEMENT_INFO>();
					NrTSingleton<CTerritory>.Instance.GetPVPReinforcementData(reinforcementInfo);
					cpuAIString = NrTSingleton<TablePvpCPU>.Instance.GetControlCpuAI( 0 , ack.GroundMapKind, ack.UserInfos[i].Nation);
		
					// Rune 정보를 전달해준다
					List<RUNE_INFO> buff = NrTSingleton<MyInfoManager>.Instance.GetBattleTypeRuneList(GameDef.eRUNEATB.CONQUEST);

					tempSimulator.EnqueSyncMessage(new SimAddPlayer(
					ack.UserInfos[i].UID,
					TKString.NEWString(ack.UserInfos[i].NickName),
					1,
					0,
					0,
					ack.UserInfos[i].Team,
					ack.UserInfos[i].Nation,
					cpuAIString,
					ack.UserInfos[i].Kind,
					reinforcementInfo,
					ack.UserInfos[i].Gold,
					0,
					NrTSingleton<CUser>.Instance.GetUserGeneralTableList,
					buff
					)
					);
				}
				else // CPU
				{
					cpuAIString = NrTSingleton<TablePvpCPU>.Instance.GetControlCpuAI( 0 , ack.GroundMapKind, ack.UserInfos[i].Nation);

					tempSimulator.EnqueSyncMessage(new SimAddPlayer(
					ack.UserInfos[i].UID,
					TKString.NEWString(ack.UserInfos[i].NickName),
					ack.UserInfos[i].Level,
					1,
					1,
					ack.UserInfos[i].Team,
					ack.UserInfos[i].Nation,
					cpuAIString,
					ack.UserInfos[i].Kind,
					null,
					ack.UserInfos[i].Gold,
					0,
					null,
					null
					)
					);
				}
			}
		}

		tempSimulator.EnqueSyncMessage(new SimInitScore(
			0,
			0
		));

		TeamManager.Instance.Initialize();

		//Enemy player
		tempSimulator.EnqueSyncMessage(new SimAddPlayer(
			-1,
			string.Empty,
			1,
			1,
			1,
			10,//선제공격
			0,
			string.Empty,
			-1,
			null,
			0,
			0,
			null,
			null

			)
		);

		tempSimulator.EnqueSyncMessage(new SimMsgAfterSetting(-1));


		//건물 배치
		// MAP 별 건물 및 각도 Sync
		BaseTable.NrPvpPalace team_palace = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetPalace( ack.GroundMapKind );
		BaseTable.NrPvpPalace team_farm = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetFarm( ack.GroundMapKind );
		BaseTable.NrPvpPalace team_barrack = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetBarrack( ack.GroundMapKind ) ;
		BaseTable.NrPvpPalace team_tower = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetTower( ack.GroundMapKind );
		BaseTable.NrPvpPalace team_mill = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetMill( ack.GroundMapKind );

		// Without a palace row for this ground map the method returns here. The players above stay
		// queued, but no buildings and no rice message are sent.
		if ( team_palace == null )
		{
			UnityEngine.Debug.LogWarning( "team_palace == null" );
			return;
		}
			
		// Buildings go to each slot that holds a player and has a nonzero UID, so a byUserType 2
		// CPU with UID 0 gets a player but no buildings. Coordinates come from each table at the
		// slot's MapPosIndex; for example, MapPosIndex 2 reads position_x[2] and position_y[2].
		for (int i = 0; i < 5; i++)
		{
			if ( ack.UserInfos[ i ].UID > 0 || ack.UserInfos[ i ].UID < 0 )
			{	
				if( ack.UserInfos[i].IsSlotInPlayer == true )
				{ 
					if ( team_palace != null )
						tempSimulator.EnqueSyncMessage(new SimAddBuilding(-1, 0, ack.UserInfos[ i ].UID, 0, (short)team_palace.position_x[(int)ack.UserInfos[i].MapPosIndex], (short)team_palace.position_y[(int)ack.UserInfos[i].MapPosIndex], 15, 1, 0, 0, 0, 1, true));
					if ( team_farm != null )
						tempSimulator.EnqueSyncMessage(new SimAddBuilding(-1, 0, ack.UserInfos[ i ].UID, 0, (short)team_farm.position_x[(int)ack.UserInfos[i].MapPosIndex], (short)team_farm.position_y[(int)ack.UserInfos[i].MapPosIndex], 0, 1, 0, 0, 0, 1, true));
					if ( team_barrack != null )
						tempSimulator.EnqueSyncMessage(new SimAddBuilding(-1, 0, ack.UserInfos[ i ].UID, 0, (short)team_barrack.position_x[(int)ack.UserInfos[i].MapPosIndex], (short)team_barrack.position_y[(int)ack.UserInfos[i].MapPosIndex], 10, 1, 0, 0, 0, 1, true));
					if ( team_tower != null )
						tempSimulator.EnqueSyncMessage(new SimAddBuilding(-1, 0, ack.UserInfos[ i ].UID, 0, (short)team_tower.position_x[(int)ack.UserInfos[i].MapPosIndex], (short)team_tower.position_y[(int)ack.UserInfos[i].MapPosIndex], 998, 1, 0, 0, 0, 1, true));
					if ( team_mill != null )
						tempSimulator.EnqueSyncMessage(new SimAddBuilding(-1, 0, ack.UserInfos[ i ].UID, 0, (short)team_mill.position_x[(int)ack.UserInfos[i].MapPosIndex], (short)team_mill.position_y[(int)ack.UserInfos[i].MapPosIndex], 46, 1, 0, 0, 0, 1, true));
				}
			}
		}

		// Rice setup uses the size and kind of building 1025 for this room type. If the table has
		// no such row, no rice message is sent.
		BaseTable.NrBuildingInfo buildableIndex = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(1025, battleRoom.Type);
		if (buildableIndex != null)
		{
			tempSimulator.EnqueSyncMessage(new SimAddRice(buildableIndex.SizeX, buildableIndex.Kind, 1));
		}
	}

	/// <summary>
	/// Builds a networked RTS battle from the users-battleinfo notification. Unlike the other
	/// setups, it leaves skipSync at its default, passes GlobalFunc.init_rid and init_cuid, and
	/// passes false where the CPU setup passes true. Each human's reinforcement, generals and runes
	/// come from that slot's own data.
	/// </summary>
	public static void PVP_BATTLE_ENTER_NEW()
	{
		PROTOCOL.GAME.GS_PVP_USERS_BATTLEINFO_NFY ack = GlobalFunc.gs_pvp_users_battleinfo_nfy;

		Simulator.Simulator tempSimulator = new Simulator.Simulator(false, false);
		battleRoom = tempSimulator.battleRoom;
		tempSimulator.SetInteropCallback(
			BattleUnitViewer.Creator,
			BattleViewer.Creator
		);
		tempSimulator.EnqueSyncMessage(new SimInitData(
			GameDef.SIMULATOR_SYNC,
			GameDef.SIMULATOR_UPDATETIME,
			(short)ack.GroundMapKind,
			(short)ack.PvpMapKind,
			GlobalFunc.init_rid,
			3,
			false,
			ack.i32RandSeed,
			NrTSingleton<CPvproom>.Instance.Get_Rice,
			0,
			GlobalFunc.init_cuid,
			false,
			NrTSingleton<CPvproom>.Instance.BattleType,
			GameDef.PLAYTIME_SEC_PVP,
			0.0f,
			-10000L,
			string.Empty, 0, 0,
			NrTSingleton<CUser>.Instance.HashLogWrite)
		);
		// GroundKind is stored for LoadComplete, which uses it as the minimap id.
		NrTSingleton<CPvproom>.Instance.GroundKind = ack.GroundMapKind;

		// 전장룸 제작
		simulator = tempSimulator;
		battleRoom = tempSimulator.battleRoom;

		// 다이렉션 제작
		BattleRoomViewer.IsRTS = true;
		BattleRoomViewer.Create();
		BattleRoomViewer.viewer.SetBattleRoom(battleRoom);
		battleRoom.PvPMapIndex = (short)ack.PvpMapKind;
		int pvpType = 0;
		// When BattleType is 1, CPU AI strings are read with pvp type 1; for every other
		// BattleType they are read with 0.
		if (NrTSingleton<CPvproom>.Instance.BattleType == 1) //오픈 방 전장
		{
			pvpType = 1;
		}

		string cpuAIString = "natural_cpu";
		for (int i = 0; i < 5; ++i)
		{
			if ((ack.UserInfos[i].IsSlotInPlayer && ack.UserInfos[i].UID != 0) || ack.UserInfos[i].byUserType == 2)
			{
				// player
				if ( ack.UserInfos[i].UID > 0)
				{
					List<Simulator.PVP_REINFORCEMENT_INFO> reinforcementInfo = new List<PVP_REINFORCEMENT_INFO>();
					// Each human has 50 reinforcement slots, and a negative Kind marks an empty
					// one. A level at or above the unit's Normal max level is clamped and its exp
					// reset: with a max of 30, level 32 becomes level 30 with exp 0, and level 30
					// also gets exp 0.
					for (int j = 0; j < 50; ++j)
					{
						PVP_REINFORCEMENT_INFO info = ack.UserInfos[i].Reinforcmentinfo[j];
						if (info.Kind < 0)
						{
							continue;
						}

						//범유저 레벨로 어뷰징된 경우 안전코드
						int maxLevel = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetMaxLevel(info.Kind, BaseTable.NrUnitInfoType.Normal);
						if (info.Level >= maxLevel)
						{
							info.Level = maxLevel;
							info.Exp = 0;
						}

						reinforcementInfo.Add(info);
					}

					cpuAIString = NrTSingleton<TablePvpCPU>.Instance.GetControlCpuAI( pvpType, ack.GroundMapKind, ack.UserInfos[i].Nation);

					// 장군 정보를 전달해준다
					List<int> arrangedGenerals = new List<int>();
					// Generals and runes are taken from this slot's UID and packet data, not from
					// the local client's own lists.
					arrangedGenerals.AddRange(ack.UserInfos[i].generalTable);

					// Rune 정보를 전달해준다
					List<RUNE_INFO> runes = GlobalFunc.GetUserRuneList( ack.UserInfos[i].UID , 2 );

					tempSimulator.EnqueSyncMessage(new SimAddPlayer(
						ack.UserInfos[i].UID,
						TKString.NEWString(ack.UserInfos[i].NickName),
						1,
						0,
						0,
						ack.UserInfos[i].Team,
						ack.UserInfos[i].Nation,
						cpuAIString,
						ack.UserInfos[i].Kind,
						reinforcementInfo,
						ack.UserInfos[i].Gold,
						0,
						arrangedGenerals,
						runes
					)
					);
				}
				else // CPU
				{
					cpuAIString = NrTSingleton<TablePvpCPU>.Instance.GetControlCpuAI( pvpType, ack.GroundMapKind, ack.UserInfos[i].Nation);

					tempSimulator.EnqueSyncMessage(new SimAddPlayer(
					ack.UserInfos[i].UID,
					TKString.NEWString(ack.UserInfos[i].NickName),
					ack.UserInfos[i].Level,
					1,
					1,
					ack.UserInfos[i].Team,
					ack.UserInfos[i].Nation,
					cpuAIString,
					ack.UserInfos[i].Kind,
					null,
					ack.UserInfos[i].Gold,
					0,
					null,
					null
					)
					);
				}
			}
		}

		tempSimulator.EnqueSyncMessage(new SimInitScore(
			0,
			0
		));

		TeamManager.Instance.Initialize();
		//Enemy player
		tempSimulator.EnqueSyncMessage(new SimAddPlayer(
			-1,
			string.Empty,
			1,
			1,
			1,
			10,//선제공격
			0,
			string.Empty,
			-1,
			null,
			0,
			0,
			null,
			null));

		tempSimulator.EnqueSyncMessage(new SimMsgAfterSetting(-1));


		//건물 배치
		// MAP 별 건물 및 각도 Sync
		BaseTable.NrPvpPalace team_palace = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetPalace( ack.GroundMapKind );
		BaseTable.NrPvpPalace team_farm = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetFarm( ack.GroundMapKind );
		BaseTable.NrPvpPalace team_barrack = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetBarrack( ack.GroundMapKind ) ;
		BaseTable.NrPvpPalace team_tower = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetTower( ack.GroundMapKind );
		BaseTable.NrPvpPalace team_mill = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetMill( ack.GroundMapKind );

		// As in the CPU setup, a missing palace row ends the method before any building or rice
		// message is sent.
		if ( team_palace == null )
		{
			UnityEngine.Debug.LogWarning( "team_palace == null" );
			return;
		}
			
		for (int i = 0; i < 5; i++)
		{
			if ( ack.UserInfos[ i ].UID > 0 || ack.UserInfos[ i ].UID < 0 )
			{	
				if( ack.UserInfos[i].IsSlotInPlayer == true )
				{ 
					if ( team_palace != null )
						tempSimulator.EnqueSyncMessage(new SimAddBuilding(-1, 0, ack.UserInfos[ i ].UID, 0, (short)team_palace.position_x[(int)ack.UserInfos[i].MapPosIndex], (short)team_palace.position_y[(int)ack.UserInfos[i].MapPosIndex], 15, 1, 0, 0, 0, 1, true));
					if ( team_farm != null ) 
						tempSimulator.EnqueSyncMessage(new SimAddBuilding(-1, 0, ack.UserInfos[ i ].UID, 0, (short)team_farm.position_x[(int)ack.UserInfos[i].MapPosIndex], (short)team_farm.position_y[(int)ack.UserInfos[i].MapPosIndex], 0, 1, 0, 0, 0, 1, true));
					if ( team_barrack != null )
						tempSimulator.EnqueSyncMessage(new SimAddBuilding(-1, 0, ack.UserInfos[ i ].UID, 0, (short)team_barrack.position_x[(int)ack.UserInfos[i].MapPosIndex], (short)team_barrack.position_y[(int)ack.UserInfos[i].MapPosIndex], 10, 1, 0, 0, 0, 1, true));
					if ( team_tower != null )
						tempSimulator.EnqueSyncMessage(new SimAddBuilding(-1, 0, ack.UserInfos[ i ].UID, 0, (short)team_tower.position_x[(int)ack.UserInfos[i].MapPosIndex], (short)team_tower.position_y[(int)ack.UserInfos[i].MapPosIndex], 998, 1, 0, 0, 0, 1, true));
					if ( team_mill != null )
						tempSimulator.EnqueSyncMessage(new SimAddBuilding(-1, 0, ack.UserInfos[ i ].UID, 0, (short)team_mill.position_x[(int)ack.UserInfos[i].MapPosIndex], (short)team_mill.position_y[(int)ack.UserInfos[i].MapPosIndex], 46, 1, 0, 0, 0, 1, true));
				}
			}
		}

		BaseTable.NrBuildingInfo buildableIndex = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(1025, battleRoom.Type);
		if (buildableIndex != null)
		{
			tempSimulator.EnqueSyncMessage(new SimAddRice(buildableIndex.SizeX, buildableIndex.Kind, 1));
		}
	}

	/// <summary>
	/// Builds an RTS quest battle from the quest enter reply. The quest's five team slots decide
	/// the players: the local user on team 0 and quest AIs on the other teams. Each slot is also
	/// copied into CPvproom so the room UI can show it.
	/// </summary>
	void PVP_QUEST_BATTLE_ENTER_NEW()
	{
		NkDeserializePacket packet = GlobalFunc.battle_packet;
		PROTOCOL.GAME.GS_QUEST_BATTLE_ENTER_ACK ack = GlobalFunc.gs_quest_battle_enter_ack;

		Simulator.Simulator tempSimulator = new Simulator.Simulator(false, false);
		tempSimulator.SetInteropCallback(
			BattleUnitViewer.Creator,
			BattleViewer.Creator
		);

		// The quest code is the package, group and quest kinds padded to 3, 2 and 3 digits, so 1,
		// 2 and 7 give 001.02.007. The seed is fixed at 1.
		tempSimulator.EnqueSyncMessage(new SimInitData(
			GameDef.SIMULATOR_SYNC,
			GameDef.SIMULATOR_UPDATETIME,
			(short)ack.MapUniq,
			0,
			0,
			4,
			true,
			1,
			ack.Rice,
			0,
			NrTSingleton<CUser>.Instance.UID,
			false,
			NrTSingleton<CPvproom>.Instance.BattleType,
			GameDef.PLAYTIME_SEC_PVP,
			0.0f,
			-10000L,
			string.Format("{0:D3}.{1:D2}.{2:D3}", ack.QuestPackageKind, ack.QuestGroupKind, ack.QuestKind),
			0,
			0,
			NrTSingleton<CUser>.Instance.HashLogWrite)
		);

		// 테스트 모드
		bool skipSync = true;
		// 시뮬레이터를 만듭니다
		tempSimulator.skipSync = skipSync;

		// 전장룸 제작
		simulator = tempSimulator;
		battleRoom = tempSimulator.battleRoom;
		battleRoom.PvPMapIndex = (short)ack.MapUniq;
		// 다이렉션 제작
		BattleRoomViewer.IsRTS = true;
		BattleRoomViewer.Create();
		BattleRoomViewer.viewer.SetBattleRoom(battleRoom);
		// CPvproom is reset before GroundKind and the slot users are written into it.
		NrTSingleton<CPvproom>.Instance.Initialize();
		NrTSingleton<CPvproom>.Instance.GroundKind = ack.MapUniq;
		// SelectedQuest must be set before the loop, because every GetQuest_Team* call below looks
		// up by it.
		NrTSingleton<QuestManager>.Instance.SelectedQuest = QuestManager.MakeCode(ack.QuestPackageKind, ack.QuestGroupKind, ack.QuestKind);

		//퀘스트 타이틀
		byte temp_PackageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
		byte temp_GroupKind = NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind;
		short temp_QuestKind = NrTSingleton<QuestManager>.Instance.SelectQuestKind;

		string questTitle = string.Empty;
		Quest.Quest tempQuest = NrTSingleton<QuestManager>.Instance.GetQuest(temp_PackageKind, temp_GroupKind, temp_QuestKind);
		if (tempQuest != null)
		{
			questTitle = tempQuest.GetTitle();
		}

		battleRoom.DefNickName = questTitle;

		for (int i = 0; i < 5; i++)
		{
			int teamNum = NrTSingleton<QuestManager>.Instance.GetQuest_TeamNum(NrTSingleton<QuestManager>.Instance.SelectedQuest, i);
			string nickName = NrTSingleton<QuestManager>.Instance.GetQuest_TeamNickName(NrTSingleton<QuestManager>.Instance.SelectedQuest, i);
			int rice = NrTSingleton<QuestManager>.Instance.GetQuest_TeamRice(NrTSingleton<QuestManager>.Instance.SelectedQuest, i);
			int Nation = NrTSingleton<QuestManager>.Instance.GetQuest_TeamNation(NrTSingleton<QuestManager>.Instance.SelectedQuest, i);

			// A negative team number leaves the slot empty and writes nothing to CPvproom.
			if (teamNum < 0) continue;

			PROTOCOL.COMMON.PVP_USER_INFO user_info = new PVP_USER_INFO();

			// Team 0 marks the local user, who joins as team 1 with territory reinforcement data
			// and conquest runes. A CPvproom room is created for the user on this ground kind.
			if (teamNum == 0)
			{
				List<PVP_REINFORCEMENT_INFO> reinforcementInfo = new List<PVP_REINFORCEMENT_INFO>();
				NrTSingleton<CTerritory>.Instance.GetPVPReinforcementData(reinforcementInfo);

				// Rune 정보를 전달해준다
				List<RUNE_INFO> buff = NrTSingleton<MyInfoManager>.Instance.GetBattleTypeRuneList(GameDef.eRUNEATB.CONQUEST);

				tempSimulator.EnqueSyncMessage(new SimAddPlayer(
					NrTSingleton<CUser>.Instance.UID,
					NrTSingleton<CUser>.Instance.CharName,
					1,
					0,
					0,
					1,
					Nation,
					string.Empty,
					-1,
					reinforcementInfo,
					rice,
					0,
					NrTSingleton<CUser>.Instance.GetUserGeneralTableList,
					buff
					)
				);

				NrTSingleton<CPvproom>.Instance.CreatePvpRoom(0, NrTSingleton<CUser>.Instance.UID,
						NrTSingleton<CUser>.Instance.CharName, 0,
					0, 0, 1, NrTSingleton<CPvproom>.Instance.PvpMapKind, NrTSingleton<CPvproom>.Instance.GroundKind);

				user_info.UID = NrTSingleton<CUser>.Instance.UID;
				user_info.Team = 1;
				user_info.Nation = (byte)Nation;
			}
			else
			{
				// Other teams become AI players with id -i - 1, so slot 2 gives -3. Their AI
				// string is the selected quest code.
				tempSimulator.EnqueSyncMessage(new SimAddPlayer(
					-i - 1,
					nickName,
					1,
					1,
					1,
					teamNum,
					Nation,
					NrTSingleton<QuestManager>.Instance.SelectedQuest,
					-1,
					null,
					rice,
					0,
					null,
					null
					)
				);

				user_info.UID = -i - 1;
				user_info.Team = (byte)teamNum;
				user_info.Nation = (byte)Nation;
			}

			NrTSingleton<CPvproom>.Instance.SetUserInfo(user_info, i);
		}

		tempSimulator.EnqueSyncMessage(new SimInitScore(
			0,
			0
		));

		//Enemy player
		tempSimulator.EnqueSyncMessage(new SimAddPlayer(
			-1,
			questTitle,
			1,
			1,
			1,
			10,//선제공격
			0,
			string.Empty,
			-1,
			null,
			0,
			0,
			null,
			null)
		);

		tempSimulator.EnqueSyncMessage(new SimMsgAfterSetting(-1));
		// Each quest building's TeamNumber sets its owner. Team 1 is the local user and counts
		// toward the quest's start buildings. Teams 2 to 4 become owners -2 to -4. Any other value
		// leaves the owner at 0.
		for (int i = 0; i < ack.BuildCnt; i++)
		{
			TARGET_QUEST_BUILD_INFO buildinfo = packet.GetPacket<TARGET_QUEST_BUILD_INFO>();
			long who = 0;
			switch (buildinfo.TeamNumber)
			{
				case 1:
					who = NrTSingleton<CUser>.Instance.UID;
					NrTSingleton<QuestManager>.Instance.AddStartBuildingCount(buildinfo.i32BuildKind);
					break;
				case 2:
					who = -2;
					break;
				case 3:
					who = -3;
					break;
				case 4:
					who = -4;
					break;
			}

			tempSimulator.EnqueSyncMessage(new SimAddBuilding(
					-1,
					0,
					who,
					buildinfo.i64IDX,
					buildinfo.i16Cell_X,
					buildinfo.i16Cell_Y,
					buildinfo.i32BuildKind,
					buildinfo.i32Level,
					buildinfo.i8BuildStatus,
					buildinfo.i32CollectCnt,
					buildinfo.i32SubKind,
					1,
					true
				)
			);
		}

		BaseTable.NrBuildingInfo buildableIndex = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(1025, battleRoom.Type);
		if (buildableIndex != null)
		{
			tempSimulator.EnqueSyncMessage(new SimAddRice(buildableIndex.SizeX, buildableIndex.Kind, 1));
		}

		NrTSingleton<CAutoRelogin>.Instance.SetActivity( false ) ;
	}

	/// <summary>
	/// Builds a siege against a quest-defined defender with the fixed id -1. Buildings and defender
	/// units come from the quest reply's packet records, and the attacker's units come from the
	/// user's territory.
	/// </summary>
	void SIEGE_QUEST_BATTLE_ENTER()
	{
		TableUnitInfo tableUnitInfo = NrTSingleton<TableUnitInfo>.Instance;

		tableUnitInfo.ResetUnitDropLimit();

		NkDeserializePacket packet = GlobalFunc.battle_packet;
		PROTOCOL.GAME.GS_QUEST_BATTLE_ENTER_ACK ack = GlobalFunc.gs_quest_battle_enter_ack;

		Simulator.Simulator tempSimulator = new Simulator.Simulator(false, false);
		tempSimulator.SetInteropCallback(
			BattleUnitViewer.Creator,
			BattleViewer.Creator
		);

		tempSimulator.EnqueSyncMessage(new SimInitData(
			GameDef.SIMULATOR_SYNC,
			GameDef.SIMULATOR_UPDATETIME,
			(short)ack.MapUniq,
			0,
			1,
			2,
			true,
			1,
			ack.Rice,
			0,
			NrTSingleton<CUser>.Instance.UID,
			false,
			NrTSingleton<CPvproom>.Instance.BattleType,
			NrTSingleton<CTerritory>.Instance.GetSiegePlayTime(),
			NrTSingleton<CTerritory>.Instance.GetSiegeWaitTime(),
			-10000L,
			string.Empty, 0, 0,
			NrTSingleton<CUser>.Instance.HashLogWrite)
		);

		// 테스트 모드
		bool skipSync = true;
		// 시뮬레이터를 만듭니다
		tempSimulator.skipSync = skipSync;

		// 전장룸 제작
		simulator = tempSimulator;
		battleRoom = tempSimulator.battleRoom;

		// IsSimulatorBattle is set to the value of GlobalFunc.IsSimulatorIntegration for this
		// battle.
		if(GlobalFunc.IsSimulatorIntegration() == true) 
		{
			NrTSingleton<CTerritory>.Instance.IsSimulatorBattle = true;
		}
		else
		{
			NrTSingleton<CTerritory>.Instance.IsSimulatorBattle = false;
		}

		// 다이렉션 제작
		BattleRoomViewer.IsRTS = false;
		BattleRoomViewer.Create();
		BattleRoomViewer.viewer.SetBattleRoom(battleRoom);
		BattleRoomViewer.viewer.UpdateDropoutBtn(false);
		BattleRoomViewer.viewer.InitWinRate();

		NrTSingleton<QuestManager>.Instance.SelectedQuest = QuestManager.MakeCode(ack.QuestPackageKind, ack.QuestGroupKind, ack.QuestKind);
		
		//퀘스트 타이틀
		byte temp_PackageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
		byte temp_GroupKind = NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind;
		short temp_QuestKind = NrTSingleton<QuestManager>.Instance.SelectQuestKind;

		string questTitle = string.Empty;
		Quest.Quest tempQuest = NrTSingleton<QuestManager>.Instance.GetQuest(temp_PackageKind, temp_GroupKind, temp_QuestKind);
		if (tempQuest != null)
		{
			questTitle = tempQuest.GetTitle();
		}

		battleRoom.DefNickName = questTitle;

		// 데이터 콘버전 범유저 출격 쿨타임 체크
		List<int> arrangedGenerals = new List<int>(ack.generalTable);

		// Rune 정보를 전달해준다
		List<RUNE_INFO> runes = NrTSingleton<MyInfoManager>.Instance.GetBattleTypeRuneList(GameDef.eRUNEATB.SIEGE);

		//공격플레이어
		tempSimulator.EnqueSyncMessage(new SimAddPlayer(
			NrTSingleton<CUser>.Instance.UID,
			NrTSingleton<CUser>.Instance.CharName,
			NrTSingleton<CTerritory>.Instance.GetPalaceLevel(),
			0,
			0,
			0,
			1,
			string.Empty,
			-1,
			null,
			0,
			NrTSingleton<CTerritory>.Instance.GetSiegeGeneralCoolTime(),
			arrangedGenerals,
			runes
			)
		);

		//방어플레이어
		tempSimulator.EnqueSyncMessage(new SimAddPlayer(
			-1,
			questTitle,
			1,
			1,
			1,
			1,
			1,
			string.Empty,
			-1,
			null,
			0,
			0,
			null,
			null)
		);

		tempSimulator.EnqueSyncMessage(new SimMsgAfterSetting(-1));

		//방어쪽 건물
		NDebug.Log("Defense BuildCnt = " + ack.BuildCnt);
		int hpsum = 0;
		// Defender buildings use i32HpLevel in the slot where the other siege setups repeat the
		// level, and their owner is always -1.
		for (int i = 0; i < ack.BuildCnt; i++)
		{
			TARGET_QUEST_BUILD_INFO buildInfo = packet.GetPacket<TARGET_QUEST_BUILD_INFO>();

			tempSimulator.EnqueSyncMessage(new SimAddBuilding(
					-1,
					0,
					-1,
					buildInfo.i64IDX,
					buildInfo.i16Cell_X,
					buildInfo.i16Cell_Y,
					buildInfo.i32BuildKind,
					buildInfo.i32Level,
					buildInfo.i8BuildStatus,
					buildInfo.i32CollectCnt,
					buildInfo.i32SubKind,
					buildInfo.i32HpLevel,
					false
				)
			);
			hpsum += buildInfo.i32CollectCnt;
		}
		List<Simulator.CAMPUNIT_INFO> campUnitTable = new List<CAMPUNIT_INFO>();

		// Unlike the other siege setups, defender units are not merged. Each unit becomes its own
		// SimUnitInfo with count 1 and also a camp entry tied to its building id with rate 1, so a
		// record with i32Cnt 3 gives three of each.
		for (int i = 0; i < ack.UnitCnt; ++i)
		{
			TARGET_UNIT_INFO info = packet.GetPacket<TARGET_UNIT_INFO>();
			//방어부대 열리지 않은것은 Pass
			NrUnitInfo nrUnitBuff = NrTSingleton<TableUnitInfo>.Instance.Get(info.i32UnitKind);
			if (nrUnitBuff == null)
			{
				continue;
			}
			else
			{
				if (nrUnitBuff.EnterDefense == 0)
				{
					continue;
				}
			}

			for (int j = 0; j < info.i32Cnt; ++j)
			{
				//범유저 레벨을 가지고 배치하는 것임
				Simulator.SimUnitInfo tempSimUnitInfo = new Simulator.SimUnitInfo(-1, info.i32UnitKind, info.i16Level, 1);
				tempSimulator.EnqueSyncMessage(tempSimUnitInfo);

				CAMPUNIT_INFO tempCampUnitInfo = new CAMPUNIT_INFO();

				tempCampUnitInfo.i64rBuildID = info.i16BUID;
				tempCampUnitInfo.i32rUnitKind = info.i32UnitKind;
				tempCampUnitInfo.i16rRate = 1;
				campUnitTable.Add(tempCampUnitInfo);
			}
		}

		// Here the attacker units are queued after the defender units, using the same filters as
		// the other siege setups.
		IEnumerable<CTerritoryUnitGroup> unitGroup = NrTSingleton<CTerritory>.Instance.GetUnitList();
		foreach (CTerritoryUnitGroup unit in unitGroup)
		{
			if (unit.Count <= 0)
			{
				continue;
			}
			
			if( unit.GetTreatmentCompleteSec() != 0 )	continue ;
			
			//상용서버에 FOW테이블에 없는 Unit 들어가서 예외처리 추가함
			NrUnitInfo nrUnitBuff = NrTSingleton<TableUnitInfo>.Instance.Get(unit.kind);
			if (nrUnitBuff == null)
				continue;

			Simulator.SimUnitInfo tempSimUnitInfo = new Simulator.SimUnitInfo(
					NrTSingleton<CUser>.Instance.UID,
					unit.kind,
					NrTSingleton<CTerritory>.Instance.GetUnitLevel(unit.kind),
					unit.Count
				);
			tempSimulator.EnqueSyncMessage(tempSimUnitInfo);
		}
		foreach (CDisposableUnit disposableUnit in NrTSingleton<CTerritory>.Instance.GetDisposableUnitList())
		{
			//망령 부대도 범유저 레벨로 출격시킬수있다.
			tempSimulator.EnqueSyncMessage(new Simulator.SimUnitInfo(
					NrTSingleton<CUser>.Instance.UID,
					disposableUnit.m_kind,
					NrTSingleton<CTerritory>.Instance.GetPalaceLevel(),
					disposableUnit.m_count
				)
			);
		}

		if( battleRoom.BattleType == SimBattleRoom.eBattleType.OffenceItem )
		{
			List<Item> list = NrTSingleton<Inventory>.Instance.GetItems();
			List<SimOffenceItem.OITEM> itembuff = new List<SimOffenceItem.OITEM>(list.Count);
			foreach( var item in list )
			{
				if (item.num > 0)
				{
					itembuff.Add(new SimOffenceItem.OITEM( item.kind, item.level, item.num, false ));
				}
			}

			simulator.EnqueSyncMessage(new SimOffenceItem(
				NrTSingleton<CUser>.Instance.UID,
				itembuff,
				NrTSingleton<CTerritory>.Instance.GetSiegeItemUseTime()));
		}

		// The defender is looked up with id -1. When it is found, the camp entries built above are
		// sent with empty beacon and general lists, and the defender gets an ItemWorker with an
		// empty object list.
		BattlePlayer DefensePlayer = battleRoom.GetPlayer(-1);
		if ( DefensePlayer == null )
		{
			NDebug.LogError( "Defense Player is null!" ) ;
		}
		else
		{
			//방어측 비콘
			List<Simulator.BEACON_UNIT_INFO> beaconUnitTable = new List<Simulator.BEACON_UNIT_INFO>();
			List<Simulator.CAMPGENERAL_INFO> campGeneralTable = new List<CAMPGENERAL_INFO>();

			tempSimulator.EnqueSyncMessage(new SimDeployDefenseUnit(
					beaconUnitTable,
					campUnitTable,
					campGeneralTable
				)
			);

			List<Simulator.ItemWorkerObject> itemworkerobjectList = new List<ItemWorkerObject>();
			DefensePlayer.set_itemworker(new ItemWorker(itemworkerobjectList, battleRoom, DefensePlayer));
		}
	}


	/// <summary>
	/// Sets up an offline RTS performance test on ground kind 83 with the fixed seed 1111. It adds
	/// four AI players, -2 to -5 on teams 1 to 4, the shared enemy -1, each AI's base buildings,
	/// and a performance debug logic message carrying GlobalFunc.battleTest_time.
	/// </summary>
	void TEST_BATTLE_ENTER_RTS()
	{
		NrTSingleton<CPvproom>.Instance.GroundKind = 83;
		NrTSingleton<CPvproom>.Instance.CreatePvpRoom(-9999, NrTSingleton<CUser>.Instance.UID,
			NrTSingleton<CUser>.Instance.CharName,1,1,1,1, 1, 83);

		Simulator.Simulator tempSimulator = new Simulator.Simulator(false, false);
		battleRoom = tempSimulator.battleRoom;
		tempSimulator.SetInteropCallback(
			BattleUnitViewer.Creator,
			BattleViewer.Creator
		);
		tempSimulator.EnqueSyncMessage(new SimInitData(
			GameDef.SIMULATOR_SYNC,
			GameDef.SIMULATOR_UPDATETIME,
			(short)NrTSingleton<CPvproom>.Instance.GroundKind,
			0,
			0,
			3,
			true,
			1111,
			NrTSingleton<CPvproom>.Instance.Get_Rice,
			0,
			NrTSingleton<CUser>.Instance.UID,
			false,
			NrTSingleton<CPvproom>.Instance.BattleType,
			GameDef.PLAYTIME_SEC_PVP,
			0.0f,
			-10000L,
			string.Empty, 0, 0,
			false)
		);

		// 테스트 모드
		bool skipSync = true;
		// 시뮬레이터를 만듭니다
		tempSimulator.skipSync = skipSync;

		// 전장룸 제작
		simulator = tempSimulator;
		battleRoom = tempSimulator.battleRoom;

		// 다이렉션 제작
		BattleRoomViewer.IsRTS = true;
		BattleRoomViewer.Create();
		BattleRoomViewer.viewer.SetBattleRoom(battleRoom);
		battleRoom.PvPMapIndex = (short)NrTSingleton<CPvproom>.Instance.GroundKind;

		for (int i = 0; i < 4; ++i)
		{
			string name = string.Format("NPC {0}", i + 1);
			// NPC i + 1 gets id -2 - i and 100000 gold, so i = 0 is NPC 1 with id -2 on team 1.
			tempSimulator.EnqueSyncMessage( new SimAddPlayer(-2 - i, name, 1, 1, 1, i+1, 1, "performanceAi", -1, null, 100000, 0, null, null ));
		}

		tempSimulator.EnqueSyncMessage(new SimAddPlayer(-1, string.Empty, 1, 1, 1, 10, 1, string.Empty, -1, null, 0, 0, null, null));
		tempSimulator.EnqueSyncMessage(new SimMsgAfterSetting(-1));

		int[] palace_pos = { 0, 1, 2, 3, 4 };
		BaseTable.NrPvpPalace team_palace = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetPalace( NrTSingleton<CPvproom>.Instance.GroundKind );
		BaseTable.NrPvpPalace team_farm = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetFarm( NrTSingleton<CPvproom>.Instance.GroundKind ) ;
		BaseTable.NrPvpPalace team_barrack = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetBarrack( NrTSingleton<CPvproom>.Instance.GroundKind );
		BaseTable.NrPvpPalace team_tower = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetTower( NrTSingleton<CPvproom>.Instance.GroundKind );
		BaseTable.NrPvpPalace team_mill = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetMill( NrTSingleton<CPvproom>.Instance.GroundKind );

		if ( team_palace == null )
		{
			UnityEngine.Debug.LogWarning( "team_palace == null" );
			return;
		}
		// SetRandPalacePos gets the first four entries of palace_pos by reference, together with
		// the palace row's position count.
		battleRoom.SetRandPalacePos(ref palace_pos[0],
			ref palace_pos[1], ref palace_pos[2], ref palace_pos[3], team_palace.GetPalacePosCnt());

		// Player -2 - i gets the table coordinates at index i, so NPC 1 uses position_x[0] and
		// position_y[0].
		for (int i = 0; i < 4; i++)
		{
			if ( team_palace != null )
				tempSimulator.EnqueSyncMessage(new SimAddBuilding(-1, 0, -2 - i, 0, (short)team_palace.position_x[i], (short)team_palace.position_y[i], 15, 1, 0, 0, 0, 1, true));
			if ( team_farm != null )
				tempSimulator.EnqueSyncMessage(new SimAddBuilding(-1, 0, -2 - i, 0, (short)team_farm.position_x[i], (short)team_farm.position_y[i], 0, 1, 0, 0, 0, 1, true));
			if ( team_barrack != null )
				tempSimulator.EnqueSyncMessage(new SimAddBuilding(-1, 0, -2 - i, 0, (short)team_barrack.position_x[i], (short)team_barrack.position_y[i], 10, 1, 0, 0, 0, 1, true));
			if ( team_tower != null )
				tempSimulator.EnqueSyncMessage(new SimAddBuilding(-1, 0, -2 - i, 0, (short)team_tower.position_x[i], (short)team_tower.position_y[i], 998, 1, 0, 0, 0, 1, true));
			if ( team_mill != null )
				tempSimulator.EnqueSyncMessage(new SimAddBuilding(-1, 0, -2 - i, 0, (short)team_mill.position_x[i], (short)team_mill.position_y[i], 46, 1, 0, 0, 0, 1, true));
		}

		BaseTable.NrBuildingInfo buildableIndex = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(1025, battleRoom.Type);
		if (buildableIndex != null)
		{
			tempSimulator.EnqueSyncMessage(new SimAddRice(buildableIndex.SizeX, buildableIndex.Kind, 1));
		}

		tempSimulator.EnqueLogicMessage( new SimPerformanceDbg( GlobalFunc.battleTest_time ) ) ;
	}

	/// <summary>
	/// Called at the end of LoadScene. Only usemap rooms queue the setting message.
	/// </summary>
	static void Usemap_Setting()
	{
		if (battleRoom.Type != Simulator.SimBattleRoom.eType.PVP_USE_MAP)
		{
			return;
		}
		
		simulator.EnqueSyncMessage(new UseMap_Setting(-1));
	}

	/// <summary>
	/// Loads a usemap's own copies of the game tables. Each table is switched to its Simulator or
	/// Hunt info type first, then filled from a text file whose name is built from the map name:
	/// for a map named castle, the unit table comes from ndt/usemap/castle/castle_unitinfo.txt.
	/// Last, the map's usemapdata.json under TsLoader.localRoot is read with MD5 on and passed to
	/// TableUsemapControl.
	/// </summary>
	static void Usemap_LoadNdt(string usemapName)
    {
        // Every text table path below is requested as a resource.
        bool IsResource = true;

        string prefix = string.Format("ndt/usemap/{0}/{0}_", usemapName);

        string buff = string.Empty;

        // unitinfo
		NrTSingleton<TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.Simulator;

        buff = TsLoader.GetDataFilePath(prefix + "unitinfo.txt", IsResource);
        NDataGenericLoader.Load(buff, NrTSingleton<TableUnitInfo>.Instance,
            () => { return new NrUnitInfo(); }, IsResource);
        
        // buildinginfo
        NrTSingleton<BaseTable.TableBuildingInfo>.Instance.useInfoType = BaseTable.NrBuildingInfoType.Simulator;
        buff = TsLoader.GetDataFilePath(prefix + "buildinginfo.txt", IsResource);
        NDataGenericLoader.Load(buff, NrTSingleton<BaseTable.TableBuildingInfo>.Instance,
            () => { return new BaseTable.NrBuildingInfo(); }, IsResource);


        // battlepriority
        NrTSingleton<BaseTable.TableBattlePriority>.Instance.SetInfoType( GameDef.eBattleType.Hunt );
        buff = TsLoader.GetDataFilePath(prefix + "battlepriority.txt", IsResource);
        NDataGenericLoader.Load(buff, NrTSingleton<BaseTable.TableBattlePriority>.Instance,
            () => { return new BaseTable.NrBattlePriorityInfo(); }, IsResource);

        // damageweight
        NrTSingleton<BaseTable.TableDamageWeight>.Instance.SetInfoType( GameDef.eBattleType.Hunt);
        buff = TsLoader.GetDataFilePath(prefix + "damageweight.txt", IsResource);
        NDataGenericLoader.Load(buff, NrTSingleton<BaseTable.TableDamageWeight>.Instance,
            () => { return new BaseTable.NrDamageWeightInfo(); }, IsResource);

        // magic
        NrTSingleton<BaseTable.TableMagicInfo>.Instance.SetInfoType( GameDef.eBattleType.Hunt );
        buff = TsLoader.GetDataFilePath(prefix + "magic.txt", IsResource);
        NDataGenericLoader.Load(buff, NrTSingleton<BaseTable.TableMagicInfo>.Instance,
            () => { return new BaseTable.NrMagicInfo(); }, IsResource);

        // pvpBuilding
        NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance.SetInfoType( GameDef.eBattleType.Hunt );
        buff = TsLoader.GetDataFilePath(prefix + "building.txt", IsResource);
        NDataGenericLoader.Load(buff, NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance,
            () => { return new BaseTable.NrPvpBuilding(); }, IsResource);

        // pvpMakeUnit
        NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.SetInfoType( GameDef.eBattleType.Hunt );
        buff = TsLoader.GetDataFilePath(prefix + "unit.txt", IsResource);
        NDataGenericLoader.Load(buff, NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance,
            () => { return new BaseTable.NrPvPMakeUnitInfo(); }, IsResource);

        // GeneralUnitInfo
        NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance.SetInfoType( GameDef.eBattleType.Hunt );
        buff = TsLoader.GetDataFilePath(prefix + "general.txt", IsResource);
        NDataGenericLoader.Load(buff, NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance,
            () => { return new BaseTable.NrPvpGeneralUnitInfo(); }, IsResource);

        // Tech
        NrTSingleton<BaseTable.TablePvpTech>.Instance.SetInfoType( GameDef.eBattleType.Hunt );
        buff = TsLoader.GetDataFilePath(prefix + "tech.txt", IsResource);
        NDataGenericLoader.Load(buff, NrTSingleton<BaseTable.TablePvpTech>.Instance,
            () => { return new BaseTable.NrPvpTech(); }, IsResource);


        // Player Setting
        buff = TsLoader.GetDataFilePath(prefix + "playersetting.txt", IsResource);
        NDataGenericLoader.Load(buff, NrTSingleton<BaseTable.TableUsemapPlayerSetting>.Instance,
            () => { return new BaseTable.NrTableUsemapPlayerSetting(); }, IsResource);


        // usemapdata
        string path_usemapdata = string.Format("{0}/ndt/usemap/{1}/{1}_usemapdata.json", TsLoader.localRoot, usemapName);
        NDataReader dataReader = new NDataReader();
        dataReader.UseMD5 = true;
        NrTSingleton<BaseTable.TableUsemapControl>.Instance.SetUsemapContext( dataReader.GetFileString(path_usemapdata));
    }

	/// <summary>
	/// Undoes Usemap_LoadNdt in two passes. First, each table is switched to the same info type the
	/// loader used and released, and the usemap context is cleared. Then every table is set back to
	/// Normal, so each Release runs on the type the loader filled. The player setting table has no
	/// info type and is only released. USEMAP_ENTER also calls this before loading, so tables from
	/// an earlier map do not remain.
	/// </summary>
	public static void Usemap_ReleaseNdt()
	{
        // unitinfo
        NrTSingleton<TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.Simulator;
        NrTSingleton<TableUnitInfo>.Instance.Release();

        // buildinginfo
        NrTSingleton<BaseTable.TableBuildingInfo>.Instance.useInfoType = BaseTable.NrBuildingInfoType.Simulator;
        NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Release();

        // battlepriority
        NrTSingleton<BaseTable.TableBattlePriority>.Instance.SetInfoType( GameDef.eBattleType.Hunt );
        NrTSingleton<BaseTable.TableBattlePriority>.Instance.Release();

        // damageweight
        NrTSingleton<BaseTable.TableDamageWeight>.Instance.SetInfoType( GameDef.eBattleType.Hunt);
        NrTSingleton<BaseTable.TableDamageWeight>.Instance.Release();

        // pvpBuilding
        NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance.SetInfoType( GameDef.eBattleType.Hunt );
        NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance.Release();

        // pvpMakeUnit
        NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.SetInfoType( GameDef.eBattleType.Hunt );
        NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Release();

        // GeneralUnitInfo
        NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance.SetInfoType( GameDef.eBattleType.Hunt );
        NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance.Release();

        // Tech
        NrTSingleton<BaseTable.TablePvpTech>.Instance.SetInfoType( GameDef.eBattleType.Hunt );
        NrTSingleton<BaseTable.TablePvpTech>.Instance.Release();

        // magic
        NrTSingleton<BaseTable.TableMagicInfo>.Instance.SetInfoType( GameDef.eBattleType.Hunt );
        NrTSingleton<BaseTable.TableMagicInfo>.Instance.Release();

        // Player Setting
        NrTSingleton<BaseTable.TableUsemapPlayerSetting>.Instance.Release();

        // usemapdata
        NrTSingleton<BaseTable.TableUsemapControl>.Instance.SetUsemapContext(string.Empty);


        // unitinfo
        NrTSingleton<TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.Normal;

        // buildinginfo
        NrTSingleton<BaseTable.TableBuildingInfo>.Instance.useInfoType = BaseTable.NrBuildingInfoType.Normal;

        // battlepriority
        NrTSingleton<BaseTable.TableBattlePriority>.Instance.SetInfoType( GameDef.eBattleType.Normal );

        // damageweight
        NrTSingleton<BaseTable.TableDamageWeight>.Instance.SetInfoType( GameDef.eBattleType.Normal );

        // pvpBuilding
        NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance.SetInfoType( GameDef.eBattleType.Normal );

        // pvpMakeUnit
        NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.SetInfoType( GameDef.eBattleType.Normal );

        // GeneralUnitInfo
        NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance.SetInfoType( GameDef.eBattleType.Normal );

        // Tech
        NrTSingleton<BaseTable.TablePvpTech>.Instance.SetInfoType( GameDef.eBattleType.Normal );

        // magic
        NrTSingleton<BaseTable.TableMagicInfo>.Instance.SetInfoType( GameDef.eBattleType.Normal );
	}

    /// <summary>
    /// Builds a usemap RTS battle. The user list comes from the users-battleinfo notification when
    /// one is stored. Otherwise it comes from the CPU-battle reply, with skipSync on and the local
    /// user's reinforcement slots refilled from MyInfoManager. The map control row picks the data
    /// files, the tables are reloaded for that map, and players are created from the map's
    /// player-setting rows.
    /// </summary>
    public static void USEMAP_ENTER()
    {
		NDebug.Log( "- USEMAP_ENTER -" );

        bool skipSync = false;
        int groundMapKind = 0;
        int randSeed = 0;
        PROTOCOL.COMMON.PVP_USER_INFO[] userInfos = new PROTOCOL.COMMON.PVP_USER_INFO[ 5 ];

        if ( GlobalFunc.gs_pvp_users_battleinfo_nfy != null )
        {
            groundMapKind = GlobalFunc.gs_pvp_users_battleinfo_nfy.GroundMapKind;
            randSeed = GlobalFunc.gs_pvp_users_battleinfo_nfy.i32RandSeed;
            userInfos = GlobalFunc.gs_pvp_users_battleinfo_nfy.UserInfos;
        }
        else if ( GlobalFunc.gs_pvp_cpubattle_ack != null )
        {
            skipSync = true;
            groundMapKind = GlobalFunc.gs_pvp_cpubattle_ack.GroundMapKind;
            randSeed = GlobalFunc.gs_pvp_cpubattle_ack.i32RandSeed;
            userInfos = GlobalFunc.gs_pvp_cpubattle_ack.UserInfos;
            // Only the local user's slot is rewritten. Reinforcmentinfo is filled from index 0 in
            // the order the info list enumerates, and later indexes keep their values.
            for (int i = 0; i < userInfos.Length; ++i)
            {
                if (userInfos[i].UID != NrTSingleton<CUser>.Instance.UID)
                {
                    continue;
                }

                int index = 0;
                foreach(PVP_REINFORCEMENT_INFO Runeinfo in NrTSingleton<MyInfoManager>.Instance.GetInfoList().Values)
                {
                    userInfos[i].Reinforcmentinfo[index] = Runeinfo;
                    index++;
                }
            }
        }

		Simulator.Simulator tempSimulator = new Simulator.Simulator(false, false);

        // groundMapKind carries the map index below 1000000, so 1000012 gives index 12.
        // LoadComplete adds 1000000 back to get the minimap id.
        int mapIndex = groundMapKind % 1000000;
        // The control row is read before the release below, which also clears the usemap context.
        BaseTable.NrTableUsemapControl ctrl = NrTSingleton<BaseTable.TableUsemapControl>.Instance.Get(mapIndex);

        Usemap_ReleaseNdt();
        Usemap_LoadNdt(ctrl.fileName);

		tempSimulator.SetInteropCallback(
			BattleUnitViewer.Creator,
			BattleViewer.Creator
		);

		// Here the seventh argument carries skipSync, the ground map kind is passed as a string,
		// and the battle type is fixed at 4.
		tempSimulator.EnqueSyncMessage(new SimInitData(
            GameDef.SIMULATOR_SYNC,
            GameDef.SIMULATOR_UPDATETIME,
            (short)ctrl.mapKind,
			(short) mapIndex,
			GlobalFunc.init_rid,
			7,
            skipSync,
            randSeed,
			0,
			0,
			GlobalFunc.init_cuid,
			false,
            4,
            GameDef.PLAYTIME_SEC_PVP,
			0.0f,
			-10000L,
			groundMapKind.ToString(), 0, 0,
			NrTSingleton<CUser>.Instance.HashLogWrite)
		);

		tempSimulator.skipSync = skipSync;

        NrTSingleton<CPvproom>.Instance.GroundKind = ctrl.mapKind;

		simulator = tempSimulator;
		battleRoom = tempSimulator.battleRoom;

		BattleRoomViewer.IsRTS = true;
		BattleRoomViewer.Create();
		BattleRoomViewer.viewer.SetBattleRoom(battleRoom);
		battleRoom.PvPMapIndex = (short)mapIndex;


		List<BaseTable.NrTableUsemapPlayerSetting> settingList = NrTSingleton<BaseTable.TableUsemapPlayerSetting>.Instance.GetPlayerSettingList();
		// One player per setting row, read with the same index into userInfos. On Human rows, a
		// slot with a UID above 0 becomes a human, a UID below 0 a named AI, and anything else an
		// EMPTY player of type None. AI_PERFORMANCE rows use id -1, and all other rows are AI. AI
		// and empty ids are -(i + 2), so row 0 gives -2 and row 3 gives -5, which never collide
		// with -1.
		for( int i = 0; i < settingList.Count; ++i )
		{
			if( settingList[i].playerType == Simulator.BattlePlayer.eType.Human )
			{
				if( userInfos[i].IsSlotInPlayer && userInfos[i].UID > 0 )
				{
					List<Simulator.PVP_REINFORCEMENT_INFO> reinforcementInfo = new List<PVP_REINFORCEMENT_INFO>();
					for (int j = 0; j < 50; ++j)
					{
						// Same clamp as in PVP_BATTLE_ENTER_NEW: a level at or above the Normal
						// max level is set to the max and its exp to 0.
						PVP_REINFORCEMENT_INFO info = userInfos[i].Reinforcmentinfo[j];
						if (info.Kind < 0)
						{
							continue;
						}

						//범유저 레벨로 어뷰징된 경우 안전코드
						int maxLevel = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetMaxLevel(info.Kind, BaseTable.NrUnitInfoType.Normal);
						if (info.Level >= maxLevel)
						{
							info.Level = maxLevel;
							info.Exp = 0;
						}

						reinforcementInfo.Add(info);
					}

                    // 장군 정보를 전달해준다
                    List<int> arrangedGenerals = new List<int>();
                    arrangedGenerals.AddRange(userInfos[i].generalTable);

					// Rune 정보를 전달해준다
					List<RUNE_INFO> bRunes = GlobalFunc.GetUserRuneList( userInfos[i].UID , 2 );


					tempSimulator.EnqueSyncMessage(new SimAddPlayer(
						userInfos[i].UID,
						TKString.NEWString(userInfos[i].NickName),
						1,
						(int)Simulator.BattlePlayer.eType.Human,
						0,
						settingList[i].teamID,
						(int)settingList[i].nation,
						"NONE",
						-1,
						reinforcementInfo,
						0,
						0,
						arrangedGenerals,
						bRunes
						)
					);
				}
				else if( userInfos[i].IsSlotInPlayer && userInfos[i].UID < 0 )
				{
					string name = NTextManager.Instance.GetText("usemap", settingList[i].cpuName, string.Empty);
					tempSimulator.EnqueSyncMessage( new SimAddPlayer(-(i+2), name, 1, (int)Simulator.BattlePlayer.eType.AI, 0, settingList[i].teamID, (int)settingList[i].nation, "NONE", -1, null, 0, 0, null, null ));
				}
				else
				{
					tempSimulator.EnqueSyncMessage( new SimAddPlayer(-(i+2), "EMPTY", 1, (int)Simulator.BattlePlayer.eType.None, 0, settingList[i].teamID, (int)settingList[i].nation, "NONE", -1, null, 0, 0, null, null ));
				}
			}
			else if( settingList[i].playerType == Simulator.BattlePlayer.eType.AI_PERFORMANCE )
			{
				string name = NTextManager.Instance.GetText("usemap", settingList[i].cpuName, string.Empty);
				tempSimulator.EnqueSyncMessage( new SimAddPlayer(-1, name, 1, (int)Simulator.BattlePlayer.eType.AI_PERFORMANCE, 0, settingList[i].teamID, (int)settingList[i].nation, "NONE", -1, null, 0, 0, null, null ));
			}
			else
			{
				string name = NTextManager.Instance.GetText("usemap", settingList[i].cpuName, string.Empty);
				tempSimulator.EnqueSyncMessage( new SimAddPlayer(-(i+2), name, 1, (int)Simulator.BattlePlayer.eType.AI, 0, settingList[i].teamID, (int)settingList[i].nation, "NONE", -1, null, 0, 0, null, null ));
			}
		}

		// Unlike the other RTS setups, no separate enemy player -1 is added. The score and
		// after-setting messages close the setup queue.
		tempSimulator.EnqueSyncMessage(new SimInitScore(0, 0));
		tempSimulator.EnqueSyncMessage(new SimMsgAfterSetting(-1));
    }
}
