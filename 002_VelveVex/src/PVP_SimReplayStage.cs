/*
 * Plays back a recorded PvP battle by driving a simulator from replay data instead of live input.
 * OnEnter queues the loading tasks in order. DownloadReplay fetches and unzips the replay, or
 * reads a local replay.json when no URL is given, then builds the simulator and battle room and
 * binds the battle-room viewer. LoadScene loads the map that room names, and LoadComplete starts
 * client replay and swaps the loading dialog for the observer dialog. Each frame the simulator
 * advances until it or the room reports the end; playback then stops and the observer dialog is
 * told once. Playback speed is Unity's global Time.timeScale.
 */
using System.Collections;
using System;
using System.IO;
using System.Text;
using UnityEngine;
using ValtaNix;
using Teldetec.Framework.Stage;

using Protocol_Packet = PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using RoadPointSystem;
using NavMeshPlus.Plugin;

public class PVP_SimReplayStage : AStage
{
    /// <summary>
    /// Created in DownloadReplay and null until a replay has loaded, which is why OnExit checks it
    /// before finishing its logger or resetting it.
    /// </summary>
    protected Simulator.Simulator simulator;
    /// <summary>
    /// Taken from simulator.battleRoom after InitBattleRoomWithReplayData and also published
    /// through the static SimBattleStage.battleRoom, which OnExit clears.
    /// </summary>
    protected Simulator.SimBattleRoom battleRoom;

    /// <summary>
    /// An empty value selects the local replay.json path in DownloadReplay; otherwise the zipped
    /// replay is fetched from this address.
    /// </summary>
    protected string replayURL = string.Empty;
    /// <summary>
    /// Filled by Simulator.LoadReplay or DeserializeReply, then passed to
    /// InitBattleRoomWithReplayData and, in LoadScene, to InitReplayData.
    /// </summary>
    protected Simulator.ReplayData rdata = new Simulator.ReplayData();

    /// <summary>
    /// Set after a successful load; if it is true when DownloadReplay runs with a URL, the download
    /// is skipped and the current rdata is reused.
    /// </summary>
    protected bool isReplayLoaded;

    private float elapsed;

    /// <summary>
    /// Record shown on the loading panel; OpenLoadingPanel reads its user list and ground map kind.
    /// </summary>
    private Protocol_Packet.COMMON.PVP_BATTLE_RECORD_INFO plunder_result_info = null;

    /// <summary>
    /// Latches the end of the replay so end handling runs once and the simulator stops being
    /// updated; reset in OnPrepareSceneChange.
    /// </summary>
    protected bool isEndGameProcessed = false;

    public PVP_SimReplayStage()
    {
        this.replayURL = string.Empty;
        this.isReplayLoaded = false;
    }

    public PVP_SimReplayStage(string replayURL)
    {
        this.replayURL = replayURL;
        this.isReplayLoaded = false;
    }

    public override Scene.Type SceneType()
    {
        return Scene.Type.TUTORIAL;
    }

    public override void OnPrepareSceneChange()
    {
        // Reserves the TUTORIAL type here; LoadScene switches to it with ChangeSceneType before
        // starting the scene load.
        Scene.ReservedSceneType(SceneType());

        elapsed = 0.0f;
        isEndGameProcessed = false;        

        UIFormManager.Instance.CloseUIFormAll();
        // Builds the loading dialog from plunder_result_info, so set_plunder_result_info has to be
        // called before this stage change.
        OpenLoadingPanel();

        NrTSingleton<TerritoryMap>.Instance.Initialize();
        TObjectManager.Clear();
    }



    public override void OnEnter()
    {
        NrTSingleton<CUser>.Instance.ReplayMode = CUser.eReplayMode.RM_RTS;

        // Tasks run serially in this order. LoadScene and LoadComplete use simulator and
        // battleRoom, which DownloadReplay assigns, so DownloadReplay must stay ahead of them.
        StartTaskSerial(LoadUI());
        StartTaskSerial(DownloadReplay());
        StartTaskSerial(LoadScene());
        StartTaskSerial(PlayBGM());
        StartTaskSerial(CommonStageProc.MemoryCleaning());
        StartTaskSerial(LoadComplete());

        // Time.timeScale is global, so a value left by a previous stage would otherwise carry into
        // this one.
        Time.timeScale = 1.0f;

        GlobalFunc.Enable_MultiTouch(true);

        NDebug.Log("OnEnter ReplayStage");
    }

    public override void OnExit()
    {
        if (simulator != null)
            simulator.FrameHashLogger.Finish();

        Time.timeScale = 1.0f;

        NDebug.Log("OnExit ReplayStage");

        AC.Instance.ClearAll();

        if (BattleRoomViewer.viewer != null)
        {
            BattleRoomViewer.viewer.ReleaseMinimapObject();
        }

        InstantObjectManager.RemoveAll();
        NrTSingleton<BulletViewManager>.Instance.RemoveAllActiveBullet();
        // Releases the viewer created in DownloadReplay.
        BattleRoomViewer.Release();

        // The nav service can be absent, hence the null check.
        NavGridService navService = NavGridMain.GetService();
        if (navService != null)
            navService.ClearNavAgent();
        TObjectManager.Clear_AllObject();

        if (simulator != null)
            simulator.ResetSimulator();
        NrTSingleton<TerritoryMap>.Instance.GridCellClear();

        // static 값들 클리어        

        SimBattleStage.battleRoom = null;
        BattleRoomViewer.IsRTS = false;
        NrTSingleton<CUser>.Instance.ReplayMode = CUser.eReplayMode.RM_NONE;

        TeamManager.Instance.Release();
    }

    /// <summary>
    /// Order matters each frame: the end check runs before simulator.Update, so the frame that
    /// detects the end no longer advances the simulation.
    /// </summary>
    protected override void OnUpdateAfterStagePrework()
    {        
        elapsed += Time.deltaTime;

        TObjectManager.UpdateObjects();

        if (!isEndGameProcessed)
        {
            if (simulator.isEndSim || battleRoom.IsEndGame)
            {
                isEndGameProcessed = true;

                simulator.FrameHashLogger.Finish();

                NDebug.Log("Replay End");

                // Returns Time.timeScale to 1 so a sped-up replay does not leave the rest of the
                // game running fast.
                set_replay_speed(1.0f);

                PVP_ObserveMainDlg m_OberveMainDlg = UIFormManager.Instance.FindUIForm<PVP_ObserveMainDlg>("pvp_specmode2");
                if (m_OberveMainDlg != null)
                {
                    m_OberveMainDlg.OnReplay_End();
                }
            }
        }

        if (!isEndGameProcessed)
        {
            // Time.deltaTime is already scaled by Time.timeScale, so set_replay_speed changes how
            // far the simulation moves per frame.
            this.simulator.Update(Time.deltaTime);
        }
        
        GlobalFunc.UpdateFps();
    }

    private void OnClickPVPStage(String strData)
    {
        // Used when the replay cannot be loaded: tells the server the client is at the PvP scene
        // position, then reserves a move back to the lobby stage.
        GS_MOVE_SCENE_POS_NFY kNfy = new GS_MOVE_SCENE_POS_NFY();
        kNfy.ScenePos = (byte)eSCENE_POS.SCENE_POS_PVP;
        PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_MOVE_SCENE_POS_NFY, kNfy);

        StageSystem.ReserveMoveStage(GlobalFunc.GetLobbyStage);
    }

    IEnumerator LoadScene()
    {
        yield return null;

        Scene.ChangeSceneType(SceneType());

        NrGroundInfo info = NrTSingleton<TableGroundInfo>.Instance.Get(battleRoom.MapUnique);
        string territoryname = string.Empty;
        if (info != null)
            territoryname = info.SCENE_NAME;

        NDebug.Log("MapUniq = " + battleRoom.MapUnique);

        // 몬스터컨트리는 뒤집힌 값을 넘겨준다.
        // 시즌 넘버에 +1한 후 9999을 더하여 더 큰 값이 나오면, 그것을 진짜 넘버로 사용한다.
        if (battleRoom.MapUnique >= 10000)
            territoryname = string.Format("monster{0}", battleRoom.MapUnique - 9999);

        // A MapUnique of 10000 or more overrides the table name, so 10003 gives "monster4"; a
        // smaller value with no table row leaves the name empty.
        TsLoaderManager.Instance.Load_Scene(territoryname);

        // Load_Scene runs asynchronously and SceneAsyncStart stays true while it loads, so this
        // polls once per frame.
        while (TsLoaderManager.Instance.SceneAsyncStart)
        {
            NDebug.Log("LoadingLevel");

            yield return null;
        }

        GameObject pathFinderGO = GameObject.Find("@NavGridPathFind");

        if (pathFinderGO != null)
        {
            NavGridPathFinder pathFinder = pathFinderGO.GetComponent<NavGridPathFinder>();
            // Turns off detouring over walls on the scene's path-finding grid when that object
            // exists.
            pathFinder.gridCells.useOverWallDetour = false;
        }

        //맵정보 로드
        RoadPointMain rpMain = new RoadPointMain();
        rpMain.InitRoadPointClient();

        // Binds the room to the scene's nav service and the newly initialised road points, then
        // hands the replay data to the simulator.
        battleRoom.LoadMap(NavGridMain.GetService(), rpMain);
        simulator.InitReplayData(rdata);

        NrTSingleton<CTerritory>.Instance.CastleWallColliderOff(territoryname);

        yield return null;

        NDebug.Log("Scene Load Complete");
    }

    private IEnumerator LoadUI()
    {
        yield return null;
    }

    private IEnumerator InitializeUI()
    {
        yield return null;

        GlobalFunc.InitFpsUI();

        NDebug.Log("InitializeUI");
    }

    private IEnumerator LoadComplete()
    {
        yield return null;

        // TeamManager is initialised here and released in OnExit.
        TeamManager.Instance.Initialize();

        set_replay_speed(1.0f);

        simulator.StartClientReplay();

        BattleRoomViewer.viewer.ShowGoldBox();

        UIFormManager.Instance.CloseUIForm<ReplayFirstDlg>("");

        PVP_ObserveMainDlg m_OberveMainDlg = UIFormManager.Instance.OpenUIForm<PVP_ObserveMainDlg>("pvp_specmode2", TsLoadRequest.LoadType.None, "UI Root (2D)");
        if (m_OberveMainDlg != null)
        {
            m_OberveMainDlg.OnReplay_Start(this);
        }		

		// The loading dialog opened in OnPrepareSceneChange is closed only after client replay has
		// started and the observer dialog is open.
		PVP_LoadingDlg dlg = UIFormManager.Instance.FindUIForm<PVP_LoadingDlg>("PVP_Loading2");
		if(dlg != null)
	        dlg.Close();
		
		int groundKind = battleRoom.MapUnique;
		// PvP rooms use a separate minimap key: a PvPMapIndex of 3 gives 1000003, while other room
		// types use MapUnique directly. The static room read here is the one DownloadReplay set.
		if(SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.PVP)
			groundKind = 1000000 + SimBattleStage.battleRoom.PvPMapIndex;

        PvpMiniMap.Instance.LoadMinimap( groundKind );
        GlobalFunc.ShowGMButton(NrTSingleton<CUser>.Instance.MasterLevel);
        GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);

        BattleRoomViewer.viewer.BattleSetting();

        NDebug.Log("LoadComplete()");

    }

    IEnumerator DownloadReplay()
    {
        string strError = string.Empty;
        string json = string.Empty;

        // LoadReplay returns an error string, which is empty on success.
        if (string.IsNullOrEmpty(replayURL))
        {
            strError = Simulator.Simulator.LoadReplay(false, "replay.json", ref rdata);
        }
        else
        {
            // A replay already loaded for this stage is not fetched again.
            if (!isReplayLoaded)
            {
                WWW www = null;

                try
                {
                    // If the WWW constructor throws, the stage logs a warning and returns to the
                    // lobby at once.
                    www = new WWW(this.replayURL);
                }
                catch (Exception e)
                {
                    NDebug.LogWarning("Not found URL : {0}", e.Message);
                    OnClickPVPStage(string.Empty);
                    yield break;
                }

                Debug.Log(replayURL);
                // Polls the request once per frame until it completes.
                while (www.isDone == false)
                {
                    yield return null;
                }

                if (string.IsNullOrEmpty(www.error))
                {
                    try
                    {
                        // The payload is zipped; the unzipped stream is rewound to position 0
                        // before the JSON text is read.
                        using (MemoryStream unzipMs = GlobalFunc.UnZipToStream(www.bytes))
                        {
                            StringBuilder exceptMsg = new StringBuilder();

                            if (unzipMs == null)
                            {
                                strError = "Fail! Replay Unzip";
                            }
                            else
                            {
                                unzipMs.Position = 0;

                                using (StreamReader reader = new StreamReader(unzipMs))
                                {
                                    json = reader.ReadToEnd();
                                }
                            }

                            // DeserializeReply reports problems through exceptMsg, and any text it
                            // writes there replaces strError.
                            rdata = Simulator.Simulator.DeserializeReply(false, json, exceptMsg);

                            if (exceptMsg.Length > 0)
                            {
                                strError = exceptMsg.ToString();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        strError = e.ToString();
                    }
                }
                else
                {
                    strError = www.error;
                }
            }
        }

        // An error from the local, download, unzip or parse path abandons the replay and sends the
        // player back to the lobby.
        if (!string.IsNullOrEmpty(strError))
        {
            NDebug.LogError("Fail. {0}", strError);
            OnClickPVPStage(string.Empty);
            yield break;
        }
        else
            yield return null;

        this.isReplayLoaded = true;

        Debug.Log(string.Format("Replay Donwload Complete {0}", replayURL));

        simulator = new Simulator.Simulator(false, true);       

        // Passes the unit and battle viewer creators as callbacks and leaves the last two slots
        // null.
        simulator.SetInteropCallback(
            BattleUnitViewer.Creator,
            BattleViewer.Creator, null, null);

        simulator.InitBattleRoomWithReplayData(rdata);

        // With frame hash logging active, the JSON text is also written to persistentDataPath as
        // replay_s.json.
        if (simulator.FrameHashLogger.active == true)
            System.IO.File.WriteAllText(string.Format("{0}/replay_s.json", Application.persistentDataPath), json, Encoding.UTF8);

        battleRoom = simulator.battleRoom;

        // Other code reads the room through the static SimBattleStage.battleRoom; OnExit sets it
        // back to null.
        SimBattleStage.battleRoom = battleRoom;
        // Any previous viewer is released first, and IsRTS is set before Create so the new viewer
        // is created with it already true.
        BattleRoomViewer.Release();
        BattleRoomViewer.IsRTS = true;
        BattleRoomViewer.Create();
        BattleRoomViewer.viewer.SetBattleRoom(battleRoom);

        // Fog of war is switched on only when a FOWSystem instance exists.
        if (FOWSystem.instance != null)
            FOWSystem.instance.activateFog = true;
    }

    private IEnumerator PlayBGM()
    {
        yield return null;

        AudioManager.Instance.PlayBGMSet("pvp_battle", false);
        AudioManager.Instance.PlayAMB(SceneType());
    }

    public void OpenLoadingPanel()
    {
        UIFormManager.Inst.CloseUIFormAll();
        RankingBattleAdviceManager.Instance.SetWantAdvice(false);

        // Copies each recorded user into a PVP_USER_INFO for the loading dialog; the array length
        // follows the record's user list.
        Protocol_Packet.COMMON.PVP_USER_INFO[] userinfos = new Protocol_Packet.COMMON.PVP_USER_INFO[plunder_result_info.UserInfo.Length];
		for(int i=0; i < plunder_result_info.UserInfo.Length; ++i)
		{
			userinfos[i] = new Protocol_Packet.COMMON.PVP_USER_INFO();
            userinfos[i].UID = plunder_result_info.UserInfo[i].UserID;
            userinfos[i].Kind = plunder_result_info.UserInfo[i].SelectGeneralKind;

            // A negative UID other than -1 gets the nickname NPC, and the name in
            // plunder_result_info itself is overwritten too. UID -1 and non-negative IDs keep
            // their names.
            if (userinfos[i].UID != -1 && userinfos[i].UID < 0)
            {
                String strTmp = "NPC";
                plunder_result_info.UserInfo[i].NickName = strTmp.ToCharArray();
            }

            userinfos[i].NickName = plunder_result_info.UserInfo[i].NickName;
            userinfos[i].Team = (byte)plunder_result_info.UserInfo[i].TeamID;
		}

		PVP_LoadingDlgOpen(plunder_result_info.GroundMapKind, userinfos);

        // Objects and portraits are cleared only after the dialog has received its data.
        TObjectManager.Clear_AllObject();
		NrTSingleton<PortraitManager>.Instance.ClearAll();
    }

	void PVP_LoadingDlgOpen(int groundMapKind, Protocol_Packet.COMMON.PVP_USER_INFO[] userinfos)
	{
		PVP_LoadingDlg m_PVP_LoadingDlg = UIFormManager.Instance.GetUIForm<PVP_LoadingDlg>("PVP_Loading2", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if(m_PVP_LoadingDlg != null)
		{
			m_PVP_LoadingDlg.Open();
			m_PVP_LoadingDlg.ShowLoadingSpin(true);
			m_PVP_LoadingDlg.InitLoadingData(groundMapKind, userinfos, true);
		}
	}

    public void set_replay_speed(float speed)
    {
        // Time.timeScale is global, so this changes every scaled-time system and not only the
        // simulator; 2.0 plays the replay at double speed.
        Time.timeScale = speed;
    }

    public float get_replay_speed()
    {
        return Time.timeScale;    
    }	

	public void set_plunder_result_info(Protocol_Packet.COMMON.PVP_BATTLE_RECORD_INFO _plunder_result_info)
	{
		plunder_result_info = _plunder_result_info;
	}

	public Protocol_Packet.COMMON.PVP_BATTLE_RECORD_INFO get_plunder_result_info()
	{
		return plunder_result_info;
	}
}
