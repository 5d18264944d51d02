/*
 * Unity component, kept alive across scene loads, that acts as the client's main loop. Each frame
 * it updates the stage system and a fixed set of singletons (keep-alive, ping, auto-relogin,
 * server move, idle checker). It also tracks player inactivity for the left-seat state, routes the
 * Escape key to context-specific exit dialogs, and schedules local pushes on pause and quit. It
 * stores the world and server tables that CMovingServer and the server selection dialog read. It
 * keeps a ten-slot list of recent battle opponents in PlayerPrefs, and opens a debug dialog when a
 * touch-count gesture is entered.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Threading;
using System.Collections.Generic;
using System.Text;
using PROTOCOL.GAME;
using PROTOCOL;
using ValtaNix.AuthServer;
using ValtaNix;
using Teldetec.Framework.Stage;
using Simulator;

public class MainFramework : MonoBehaviour
{
    /// <summary>
    /// Plain data holder; the port is kept as a string, unlike the int ServerPort field.
    /// </summary>
    public class recommend_gameserver_data
    {
        public Int32 world_id;
        public Int32 server_unique;
        public string server_ip = string.Empty;
        public string server_port = string.Empty;
        public Int32 currentUserNum;
    }

    /// <summary>
    /// GetServerStatus maps status strings to these values.
    /// </summary>
    public enum eServerStatus : int
    {
        BLOCK,
        UNBLOCK,
        CLOSE
    }


    #region //Soap Result Value
    /// <summary>
    /// Refreshed every frame from TObjectManager; SerializeField makes it visible in the Unity
    /// inspector.
    /// </summary>
    [SerializeField]
    private int objectCount;
    public string ServerIP = "203.0.113.10";
    public int ServerPort = 9999;
    public int m_server;
    public int m_channel;

    public string Authkey_relogin = string.Empty;
    public string serverName = string.Empty;
    public eServerStatus ServerStatus = eServerStatus.UNBLOCK;

    public bool IsBanner = false;
    public bool IsNoticeList = false;
    public bool IsLoginLoop = false;

    public string SoapAddress = string.Empty;
    public string SoapAuthAddress = string.Empty;

    public long starttime = 0;
    public long endtime = 0;
    public int worksoapcnt = 0;
    /// <summary>
    /// Default only. Awake replaces it with the bundle version whenever that parses to a nonzero
    /// integer.
    /// </summary>
    public int version = 0x00000521;
    public long PauseTick = 0;
    public string simulatordata = string.Empty;

    public int NewBuildingInfo = 0;

    public bool IsGameSrvConnecting = false;
    #endregion //Soap Result Value

    #region //Soap Result Section
    /// <summary>
    /// serverSection rows are read by CMovingServer as unique, world id, IP, port and status in
    /// columns 0 to 4. worldSection rows are read as id and name. worldSection is also handed to
    /// SelectServerDlg by UpdateWorldList.
    /// </summary>
    public NDataSection worldSection;
    public NDataSection serverSection;
    public bool isPause = false;

    #endregion //Soap Result Section

    #region Left Seat
    /// <summary>
    /// realtimeSinceStartup of the last touch or click, or of the moment the left-seat state was
    /// entered.
    /// </summary>
    float leavetimer = 0f;

    /// <summary>
    /// True while the server has been told the player is away and the left-seat message box is
    /// showing.
    /// </summary>
    bool m_bLeftSeat = false;
    public bool IsLeftSeat
    {
        set { m_bLeftSeat = value; }
        get { return m_bLeftSeat; }
    }
    #endregion //Left Seat

#region //ErrorLogDictionary
    /// <summary>
    /// Keyed by the full exception text, so each distinct exception from StageSystem.Update is
    /// printed and logged once. It is never cleared.
    /// </summary>
    Dictionary<string, bool> ErrorLog = new Dictionary<string, bool>();
#endregion //ErrorLogDictionary

    public long random_send_packet_tick = PublicMethod.GetTick();

	
    /// <summary>
    /// Static handle to the instance, assigned in Awake.
    /// </summary>
    public static MainFramework _mainFrameWork = null;

    public static bool Is1stRunPassed
    { get; private set; }

    /// <summary>
    /// -1 means not yet queried; after the first query each holds 1 or 0, so the GlobalFunc checks
    /// run at most once.
    /// </summary>
    int dbgIsQa = -1;
    int dbgIsDev = -1;
    /// <summary>
    /// Index of the next expected entry in GameDef.DEBUG_TOUCH_NUM.
    /// </summary>
    int chkDbgIdx = 0;
    /// <summary>
    /// Highest simultaneous touch count seen since the screen was last free of touches.
    /// </summary>
    int maxTouch = 0;


    void Awake()
    {
        leavetimer = Time.realtimeSinceStartup;

        // Normal and warning logging stays on only for master level 98 and above.
        if (CUser.Instance.MasterLevel < 98)
        {
            NDebug.EnableNormal = false;
            NDebug.EnableWarning = false;
            MPLOG.enableL = false;
            MPLOG.enableW = false;
        }

        _mainFrameWork = this;

        Debug.Log("메모리 정리 시작");
        NrUtilManager.Instance.getNrUtil().OtherAppKill();
        Debug.Log("메모리 정리 완료");

        // Keeps this object, and therefore the per-frame Update driving all other systems, alive
        // through stage changes.
        DontDestroyOnLoad(gameObject);

        NrReceiveGame.RegisterReceivePacketFunction();

        StageSystem.AddCommonPararellTask(MainUpdate());

        // int.Parse throws if the bundle version is not an integer; a value of 0 keeps the default
        // version.
        int iver = int.Parse(NBuildSettings.Instance.GetApplier<BS_PlayerSettings>().bundleVersion);
        if (iver != 0)
            version = iver;

        NDebug.Log("Version : " + version);

        // Restores the saved login from PlayerPrefs; missing keys yield empty strings.
        LoginStageWorker.Instance.SetAuthKey(PlayerPrefs.GetString("AuthKey", string.Empty));
        LoginStageWorker.Instance.SetUserSN(PlayerPrefs.GetString("UserSN", string.Empty));
        // The user id is stored Base64-encoded. A missing key gives an empty string, which decodes
        // to an empty byte array and so an empty id.
        LoginStageWorker.Instance.SetUserLoginID(Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString("newuserid"))));

        // Plays the title movie; when it finishes, LoginProgress.ResetOffset is called.
        NrTSingleton<MoviePlayer>.Instance.PlayFromResources("KC_Title.mp4", false, new MovieFinishDelegate(MonoBehaviourSingleTon<LoginProgress>.Instance.ResetOffset));
        string strPath = string.Format("{0}ndt/text/", Language.Instance.GetAPKLanguageFolder());
        TableTextLoader.LoadFromResource("Systemlogin", "text_systemlogin", strPath);
    }

    void Start()
    {
        NDebug.Log("ServerStatus = " + ServerStatus);
    }

    // Update is called once per frame
    void Update()
    {
        // Runs before the stage update on every frame.
        NrUpdateProcessor.Instance.MainUpdate();
        // Exceptions from the stage update are caught, so the input handling and singleton updates
        // below still run on the same frame.
        try
        {
            StageSystem.Update();
        }
        catch (Exception e)
        {
            if (!ErrorLog.ContainsKey(e.ToString()))
            {
                ErrorLog.Add(e.ToString(), true);
                ScreenPrinter.Print(e.ToString());
                NDebug.LogError(e.ToString());
            }
        }
        objectCount = TObjectManager.GetObjCount();

        LeftSeatSystem();
        // With popups open, Escape goes to the topmost UI only after the tutorial is finished.
        // With no popups, it opens the context exit dialog. The siege arrows are hidden in every
        // case.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (UIFormManager.Instance.GetPopUpUICount() > 0)
            {
                if (GlobalFunc.IsTutorialFinished())
                {
                    UIFormManager.Instance.GetKeyDown_Escape();
                }
            }
            else
            {
                GetKeyDown_Escape();
            }

            NrTSingleton<CSiegeMission>.Instance.HIdeArrow();
            NrTSingleton<CSiegeRandomMission>.Instance.HideArrow();
        }        

        NrTSingleton<KeepAliveSender>.Instance.Update();        
        NrTSingleton<PVP_PingManager>.Instance.Update();
        NrTSingleton<CAutoRelogin>.Instance.Update();
        NrTSingleton<CMovingServer>.Instance.Update();       
        NrTSingleton<IdleTimeChecker>.Instance.Update();
        CheckDebugTool(Input.touchCount);
    }

    #region //LeftSeat
    public float LeaveTimer
    {
        get { return leavetimer; }
        set { leavetimer = value; }
    }

    /// <summary>
    /// Called once per frame. Any touch, or a held left mouse button, counts as activity and
    /// restarts the inactivity timer.
    /// </summary>
    void LeftSeatSystem()
    {
        if (Input.touchCount > 0 || Input.GetMouseButton(0))
        {
            LeaveTimer = Time.realtimeSinceStartup;

            // Returning from the away state: the server is told Isleftseat = 0, the away box is
            // closed, and a relogin is requested through OnClickLeftSeat.
            if (m_bLeftSeat == true)
            {
                GS_LEFTSEAT_REQ sendPacket = new GS_LEFTSEAT_REQ();
                sendPacket.Isleftseat = 0;
                PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_LEFTSEAT_REQ, sendPacket);

                NrTSingleton<MessageBox>.Instance.CloseMessageBox(MessageBox.Type.MESSAGEBOX_TYPE2);
                m_bLeftSeat = false;

                OnClickLeftSeat(string.Empty);
            }
        }
        else
        {            
            // Going away is only detected when ranking advice is wanted and no lobby or quest
            // tutorial is running.
            if (RankingBattleAdviceManager.Instance.GetWantAdvice()
                && NrTSingleton<LobbyTutorial>.Instance.IsTutorialPlaying == false
                && NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == false)
            {
                // Example: if LEFTSEAT_TIME were 300 and the last touch came at 100 s, the away
                // request is sent on the first frame at or after 400 s. The flag then prevents a
                // second request.
                if (m_bLeftSeat == false && Time.realtimeSinceStartup - LeaveTimer >= RunTimeVariable.LEFTSEAT_TIME)
                {
                    GS_LEFTSEAT_REQ sendPacket = new GS_LEFTSEAT_REQ();
                    sendPacket.Isleftseat = 1;
                    PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_LEFTSEAT_REQ, sendPacket);

                    string strtitle = NTextManager.Instance.GetText("System", "227");
                    string strcontent = NTextManager.Instance.GetText("System", "228");
                    NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, OnClickLeftSeat, null, strtitle, strcontent, null);
                    NrTSingleton<MessageBox>.Instance.ActiveCloseButton(MessageBox.Type.MESSAGEBOX_TYPE2, false);
                    m_bLeftSeat = true;
                    // Restarting the timer here makes it measure time spent in the away state.
                    LeaveTimer = Time.realtimeSinceStartup;
                }
            }
        }
    }
    #endregion //LeftSeat

    #region //LoginTest
    /// <summary>
    /// Starts 1000 threads, each making one SoapMemberAuth call, and logs the elapsed ticks.
    /// </summary>
    public void Test_LoginSoapLoop()
    {
        starttime = PublicMethod.GetTick();

        worksoapcnt = 1000;

        for (int i = 0; i < 1000; ++i)
        {
            Thread threadloadimage = new Thread(new ThreadStart(ThreadLoginTest));
            threadloadimage.Start();
        }

        // Read right after the threads are started, so the logged span covers starting them rather
        // than their completion.
        endtime = PublicMethod.GetTick();

        NDebug.LogError("Login Test End = " + (endtime - starttime));
    }

    public void ThreadLoginTest()
    {
        long user_sn = 0;
        string resultauth = string.Empty;
        SoapMemberAuth("testuser0001@test.example", "1111", "1", "testuser0001@test.example", ref user_sn, ref resultauth);
    }
    #endregion //LoginTest

    #region //GameExit
    /// <summary>
    /// Branches are checked in order. A started battle in the INGAME scene is checked first; then
    /// simulation siege quests, simulation RTS quests and replays each get their own confirm
    /// dialog. Anything else opens the exit panel.
    /// </summary>
    private void GetKeyDown_Escape()
    {
        if (true == UIUtil.DisableEsc)
        {
            return;
        }

        if (NrTSingleton<BattleRoom>.Instance.IsStarted() && Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.INGAME)
        {
            NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1,
                FinishBattle, null, NTextManager.Instance.GetText("interface", "600"), NTextManager.Instance.GetText("System", "374"));
        }
        else if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.SIMULATION && QuestManager.Instance.GetIngQuestType() == QuestManager.eQuestType.QT_SIEGE)
        {
            NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1,
                OnClickStoryExit_SIEGE, null, NTextManager.Instance.GetText("System", "19"), NTextManager.Instance.GetText("System", "20"));
        }
        else if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.SIMULATION && QuestManager.Instance.GetIngQuestType() == QuestManager.eQuestType.QT_RTS)
        {
            NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1,
                OnClickStoryExit_RTS, null, NTextManager.Instance.GetText("System", "19"), NTextManager.Instance.GetText("System", "188"));
        }
        else if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.REPLAY)
        {
            NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1,
                FinishReplay, null, NTextManager.Instance.GetText("interface", "600"), NTextManager.Instance.GetText("interface", "512"));
        }
        else
        {
            UIFormManager.Instance.OpenUIForm<SpecialPanel_ExitDlg>("SpecialPanel_Exit");
        }

        UnityEngine.Debug.Log(string.Format("Application One Tuch"));
    }

    private void QuitApplication(string strData)
    {
        Application.Quit();
    }

    /// <summary>
    /// Callback of the away message box, and also called directly when activity resumes. It asks
    /// the server for a relogin into the lobby, or into territory edit when that is in extend mode.
    /// </summary>
    private void OnClickLeftSeat(string userdata)
    {
        Teldetec.Framework.Stage.Scene.Type eSceneType = Teldetec.Framework.Stage.Scene.Type.LOBBY;
        if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode)
            eSceneType = Teldetec.Framework.Stage.Scene.Type.TERRITORY_EDIT;

        GS_LEFTSEAT_RELOGIN_REQ sendMsg = new GS_LEFTSEAT_RELOGIN_REQ();
        sendMsg.byType = (byte)eSceneType;
        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_LEFTSEAT_RELOGIN_REQ, sendMsg);
    }

    /// <summary>
    /// In the SIMULATION scene, the battle ends by setting the static forceQuit flag; elsewhere
    /// BattleRoom.EndBattle is called. The attack dialog is closed either way.
    /// </summary>
    private void FinishBattle(string userdata)
    {
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.SIMULATION)
        {
            SimBattleStage.forceQuit = true;
        }
        else
        {
            NrTSingleton<BattleRoom>.Instance.EndBattle();
        }

        UIFormManager.Instance.CloseUIForm<AttackMainDlg>();
    }

    private void OnClickStoryExit_RTS(string strData)
    {
        // 출정종료 버튼 누르면 마지막 볼륨값으로 세팅
        NrTSingleton<GameSetting>.Instance.save_music_sfx();

        // A critical campaign battle reports result 0 and returns early, so the PvP attack dialog
        // is not closed here.
        if (SimBattleStage.battleRoom.Type == SimBattleRoom.eType.CAMPAIGN_CRITICAL)
        {
            NrTSingleton<QuestManager>.Instance.SendResult_CampainBattle(0);
            return;
        }

        // With a single user, or in solo play, the battle ends locally. Otherwise a dropout
        // request for the current room is sent to the server.
        if (SimBattleStage.battleRoom.GetUserCnt() == 1 || SimBattleStage.battleRoom.IsSoloPlay)
        {
            SimBattleStage.forceQuit = true;
        }
        else
        {
            GS_PVP_PLUNDER_DROPOUT_REQ sendPacket = new GS_PVP_PLUNDER_DROPOUT_REQ();
            sendPacket.i32RoomID = SimBattleStage.battleRoom.RoomID;
            SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_PLUNDER_DROPOUT_REQ, sendPacket);
            NDebug.Log("GS_PVP_PLUNDER_DROPOUT_REQ");
        }
        UIFormManager.Instance.CloseUIForm<AttackMainPvPDlg>();
    }

    private void OnClickStoryExit_SIEGE(string strData)
    {
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.SIMULATION)
        {
            SimBattleStage.forceQuit = true;
        }
        else
        {
            NrTSingleton<BattleRoom>.Instance.EndBattle();
        }
    }

    /// <summary>
    /// RTS replays notify the server, clear the battle state and go to the lobby stage. Siege
    /// replays go to the territory stage. Any other replay mode does nothing.
    /// </summary>
    private void FinishReplay(string strUserData)
    {
        if (CUser.Instance.ReplayMode == CUser.eReplayMode.RM_RTS)
        {
            GS_MOVE_SCENE_POS_NFY sendPacket = new GS_MOVE_SCENE_POS_NFY();
            sendPacket.ScenePos = (byte)2;//lobby
            SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MOVE_SCENE_POS_NFY, sendPacket);

            BattleRoomViewer.IsRTS = false;
            SimBattleStage.battleRoom = null;
            StageSystem.ReserveMoveStage(GlobalFunc.GetLobbyStage);
        }
        else if (CUser.Instance.ReplayMode == CUser.eReplayMode.RM_SIEGE)
        {
            StageSystem.ReserveMoveStage(new TerritoryStage());
        }
    }

    private void FixedUpdate()
    {
    }

    private void LateUpdate()
    {
    }
    #endregion //GameExit

    #region //AppPauseAndQuit
    /// <summary>
    /// Only the transition into pause does work: it records the tick and schedules the local
    /// pushes. Resuming is not handled here.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        NDebug.LogError("OnApplicationPause = {0}", pause);
        if (pause)
        {
            PauseTick = PublicMethod.GetTick();

            // 로컬 푸시 설정 
            int ScheldTime = 0;

            // The scheduled time returned through the out parameter is not used.
            NrTSingleton<CTerritory>.Instance.LocalPush_GoldFull(out ScheldTime);
            NrTSingleton<CTerritory>.Instance.LocalPush_ProtectTimeRelease();
            NrTSingleton<CTerritory>.Instance.LocalPush_GeneralTreatmentComplete();
        }
    }

    /// <summary>
    /// Schedules the same local pushes as on pause, then ends the promotion and shuts down the game
    /// connection.
    /// </summary>
    void OnApplicationQuit()
    {
        DebugMSG.Save("Matching");
        
        // 로컬 푸시 설정
        int ScheldTime = 0;

        NrTSingleton<CTerritory>.Instance.LocalPush_GoldFull(out ScheldTime);
        NrTSingleton<CTerritory>.Instance.LocalPush_ProtectTimeRelease();
        NrTSingleton<CTerritory>.Instance.LocalPush_GeneralTreatmentComplete();
        NrTSingleton<PromoManager>.Instance.getPromo().PromoEnd();

        // AuthEnd is sent only if the login worker has not already marked auth as ended.
        if (LoginStageWorker.Instance.GetAuthEndCheck() == false)
            Connector.Instance.AuthEnd();

        BaseNet_Game.GetInstance().Quit();
    }
    #endregion //AppPauseAndQuit

    /// <summary>
    /// "1" mutes music. Any other value first ends the movie, then mutes music only if the music
    /// setting is off. Example: "0" with MUSIC on ends the movie, sets bMute to false, and unmutes.
    /// </summary>
    public void AudioPlay(string strMute)
    {
        bool bMute = (strMute == "1" ? true : false);
        bool bFalse = (!bMute);
        if (bFalse)
        {
            NrTSingleton<MoviePlayer>.Instance.OnMovieFinished();
        }
        if (!bMute)
        {
            bMute = (!AudioManager.Instance.MUSIC);
        }
        AudioManager.Instance.MusicMute(bMute);
    }

    /// <summary>
    /// Endless coroutine registered in Awake as a common parallel task; each step only yields.
    /// </summary>
    IEnumerator MainUpdate()
    {
        while (true)
        {
            yield return true;
        }
    }

    public void RegisterGCM()
    {
        Debug.Log("_RegisterGCM()-> Push Token will be shown");
        NrTSingleton<NrPushManager>.Instance.getNrPush().RegisterGCM();
    }

    public void GetDeviceID()
    {
        LoginStageWorker.Instance.SetDeviceID(NrTSingleton<NrUtilManager>.Instance.getNrUtil().getAndID());
    }

    public void OnAppQuit(string userData)
    {
        Application.Quit();
        NDebug.Log("Application Quit");
    }

    public bool SoapLoginBypassSelList()
    {
        return true;
    }

    public bool SoapMemberSet(string id, string pw, out long user_sn)
    {
        user_sn = 0;
        return true;
    }

    public bool SoapWorldList()
    {
        return true;
    }

    /// <summary>
    /// Opens the server selection dialog and fills it from worldSection, filtered by master level
    /// and preselecting the recent world.
    /// </summary>
    public void UpdateWorldList()
    {
        SelectServerDlg selectServerDlg = UIFormManager.Instance.OpenUIForm<SelectServerDlg>("SelectServer_New");
        selectServerDlg.SetServerLists(CUser.Instance.MasterLevel, this.worldSection, LoginStageWorker.Instance.GetRecentConnectWorldID());
    }

    public bool SoapWorldServerList(byte byWorldID)
    {
        return true;
    }

    public bool SoapMemberAuth(string id, string pw, string authplatformtype, string deviceid, ref long user_sn, ref string authkey)
    {
        return true;
    }

    public bool SoapMemberGuestIDSet(string id, string platformtype, string authplatformtype, string deviceid, string textid)
    {
        return true;
    }

    public bool SoapPassFind(string address, ref string result)
    {
        return true;
    }

    public bool MemberIns(string id, string pw, string platformtype, string authplatformtype, string deviceid, ref long userSn, ref string authKey)
    {
        return true;
    }

    public bool SoapWebViewCheck()
    {
        return true;
    }
    public bool SoapAuthKeyCheck()
    {
        return true;
    }

    /// <summary>
    /// Convert.ToInt64 throws on a non-numeric user SN.
    /// </summary>
    void _OnReceivePushToken(string token)
    {
        Connector.Instance.PushTokenSet(Convert.ToInt64(LoginStageWorker.Instance.GetUserSN()), LoginStageWorker.Instance.GetDeviceID(), token);
    }

    /// <summary>
    /// Reads slots recentbattleuser1 to recentbattleuser10. Each stores Base64 text of "name_time".
    /// Names equal to the current character are skipped, and the rest are packed to the front of a
    /// 10-element array with nulls after. Example: entries A, B and the current character give [A,
    /// B, null, ...].
    /// </summary>
    public string[] GetRecentBattlePlayUsers()
    {
        string[] userSet = new string[10];

        int count = 0;

        for (int i = 1; i < 11; ++i)
        {
            string strKey = string.Format("recentbattleuser{0}", i);

            // A missing key returns an empty string, which decodes to an empty string and counts
            // as an empty slot.
            string strBase64Control = Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString(strKey)));

            if (strBase64Control != string.Empty)
            {
                string[] strControlDeCode = strBase64Control.Split('_');
                if (CUser.Instance.CharName.Equals(strControlDeCode[0]))
                    continue;

                userSet[count] = strControlDeCode[0];
                count++;
            }
        }

        return userSet;
    }

    /// <summary>
    /// Runs up to three passes over the same ten slots. The first returns early if the name is
    /// already stored. The second writes the name into the first empty slot. If no slot is empty,
    /// the third overwrites the slot with the oldest stored time.
    /// </summary>
    public void AddRecentBattlePlayUser(string NickName)
    {
        bool bSuccess = false;

        string SaveKey = string.Empty;
        string SaveValue = string.Empty;
        string strBase64 = string.Empty;
        string strControl = string.Empty;

        DateTime saveDateTime = DateTime.Now;

        // 이미 저장된 유저인지 검색
        for (int i = 1; i < 11; ++i)
        {
            // The name is compared with the text before the first underscore of each stored entry.
            SaveKey = string.Format("recentbattleuser{0}", i);

            strControl = Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString(SaveKey)));

            // strControl NickName_time

            if (strControl != string.Empty)
            {
                string[] strControlDeCode = strControl.Split('_');
                if (strControlDeCode[0].Equals(NickName))
                {
                    NDebug.LogWarning("Already PlayerPrefs.GetString NickName = " + NickName);
                    return;
                }
            }
        }

        // The bSuccess flag limits the write to the first empty slot; the loop still reads the
        // rest.
        for (int i = 1; i < 11; ++i)
        {
            SaveKey = string.Format("recentbattleuser{0}", i);

            strControl = Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString(SaveKey)));

            if (true == (strControl == string.Empty && !bSuccess))
            {
                strBase64 = string.Format("{0}_{1}", NickName, saveDateTime);
                SaveValue = Convert.ToBase64String(Encoding.UTF8.GetBytes(strBase64));

                PlayerPrefs.SetString(SaveKey, SaveValue);
                NDebug.LogWarning("PlayerPrefs.SetString AddRecentBattlePlayUser = " + NickName + " " + saveDateTime);
                bSuccess = true;
            }
        }

        // 빈공간이 없을 경우 날자가 오래된 놈으로 변경
        if (!bSuccess)
        {
            // Starts from the current time, so only entries stored earlier can be chosen. Example:
            // with all ten slots full and slot 4 holding the earliest time, slot 4 receives the
            // new name.
            int savekeyNumber = 0;

            for (int i = 1; i < 11; ++i)
            {
                SaveKey = string.Format("recentbattleuser{0}", i);

                strControl = Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString(SaveKey)));

                if (strControl != string.Empty)
                {
                    string[] strControlDeCode = strControl.Split('_');

                    // Parses the text after the first underscore, which was written from
                    // DateTime.Now.
                    DateTime GetDateTime = Convert.ToDateTime(strControlDeCode[1]);

                    if (GetDateTime < saveDateTime)
                    {
                        saveDateTime = GetDateTime;
                        savekeyNumber = i;
                    }
                }
            }

            SaveKey = string.Format("recentbattleuser{0}", savekeyNumber);
            strBase64 = string.Format("{0}_{1}", NickName, DateTime.Now);
            SaveValue = Convert.ToBase64String(Encoding.UTF8.GetBytes(strBase64));

            PlayerPrefs.SetString(SaveKey, SaveValue);
            NDebug.LogWarning("Old PlayerPrefs Change NickName = {0} ChangeKeyIndex = {1}", NickName, savekeyNumber);
        }
    }

    public void IOS_SoapToken()
    {
    }

    /// <summary>
    /// Any string other than the three listed names maps to UNBLOCK.
    /// </summary>
    eServerStatus GetServerStatus(string status)
    {
        switch (status)
        {
            case "BLOCK": return eServerStatus.BLOCK;
            case "UNBLOCK": return eServerStatus.UNBLOCK;
            case "CLOSE": return eServerStatus.CLOSE;
            default: return eServerStatus.UNBLOCK;
        }
    }

    /// <summary>
    /// Runs only when hash logging is on, or the build is QA or dev. It opens GmDebugDlg once the
    /// peak touch counts of successive touches match DEBUG_TOUCH_NUM in order.
    /// </summary>
    void CheckDebugTool(int touchCnt)
    {
        if (!CUser.Instance.HashLogWrite)
        {
            if (dbgIsQa < 0)
                dbgIsQa = GlobalFunc.IsQA() ? 1 : 0;
            if (dbgIsDev < 0)
                dbgIsDev = GlobalFunc.IsDev() ? 1 : 0;

            // 의도적으로 ==0
            if (dbgIsQa == 0 && dbgIsDev == 0)
                return;
        }

        if (touchCnt <= 0)
        {
            if (maxTouch > 0)
            {
                // Evaluated when all fingers lift. A matching peak advances the index, and
                // completing the whole sequence opens the dialog and starts over.
                if (GameDef.DEBUG_TOUCH_NUM[chkDbgIdx] == maxTouch)
                {
                    ++chkDbgIdx;
                    if (GameDef.DEBUG_TOUCH_NUM.Length == chkDbgIdx)
                    {
                        UIFormManager.Instance.OpenUIForm<GmDebugDlg>(string.Empty, TsLoadRequest.LoadType.None, "UI Root (2D)");
                        chkDbgIdx = 0;
                    }
                }
                else
                {
                    // A wrong count restarts the sequence at the first entry.
                    chkDbgIdx = 0;
                }
            }

            // Cleared on every touch-free frame, so each new touch starts a fresh peak count.
            maxTouch = 0;
        }
        else if (maxTouch < touchCnt)
        {
            // Example: pressing two fingers and then a third raises the peak to 3 for this touch.
            maxTouch = touchCnt;
        }
    }
}
