/*
 * Drives the client view of a simulated battle. After SetBattleRoom hooks OnAddPlayer,
 * OnChangeBreakPoint and Update into the room, it pushes break percentages, drop limits, reserve
 * lists, cooldowns and timers into whichever battle dialog fits the current scene. Each Update
 * answers server frame-sync requests with a simulator hash, advances unit viewers and, in DEV
 * rooms, periodically culls them by distance from the camera target. For RTS play it keeps a local
 * building list whose temporary entry, IDX -1, follows the player's drag and on release becomes a
 * build request to the server. Initialize snapshots make-time tables so that ResetMakeTimeInfo can
 * restore them.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Teldetec.Framework.Stage;
using ValtaNix;
using BaseTable;
using Simulator;

/// <summary>
/// 전투 전용 Class
/// </summary>
class SubBattleRoomViewer
{
    /// <summary>
    /// Radius in world units on the x/z plane, measured from the camera target, inside which
    /// CheckShowUnit shows objects and un-culls units. Anything farther away is hidden or culled on
    /// the next culling pass.
    /// </summary>
    private const float CheckShowUnitCullingDist = 18;		//18x18 culling

    /// <summary>
    /// Inner Method: 전투 성능을 로그로 남기는 전용 기능
    /// </summary>
    public static class PerformanceLog
    {
        /// <summary>
        /// Static log helper shared by every viewer. The path fields name a folder under the
        /// persistent data path, and the stream pair below is what Log writes through and Finish
        /// closes.
        /// </summary>
        static string fileName;
        static string directory = Application.persistentDataPath + "/SimDbgLog";
        static string LogPath = Application.persistentDataPath + "/SimDbgLog/";

        /// <summary>
        /// When false, Create returns at once and Log writes nothing, whatever the writer state.
        /// </summary>
        public static bool active = true;

        /// <summary>
        /// Finish closes writer first, then fs, and sets each to null, so a second Finish finds
        /// both null and does nothing.
        /// </summary>
        static FileStream fs = null;
        static StreamWriter writer = null;

        public static void Create(int roomID) { if (!active) return; }
        public static void Finish()
        {
            if (writer != null)
            {
                writer.Close();
                writer = null;
            }
            if (fs != null)
            {
                fs.Close();
                fs = null;
            }
        }
        /// <summary>
        /// Each line reads "[frame time] message" with the time rounded to two decimals. For
        /// example, frame 120 at time 4.567 gives "[120 4.57] ...". Nothing is written while writer
        /// is null.
        /// </summary>
        public static void Log(int frame, float time, string logmsg)
        {
            if (active == true && writer != null)
                writer.WriteLine(string.Format("[{0} {1:0.00}] {2}", frame, time, logmsg));
        }
    }


    /// <summary>
    /// IDX for the next building placement. OnSelectReserved sets it above zero, and OnSelect
    /// requires it to be above zero and resets it to 0 after creating the temporary building. One
    /// button press therefore creates at most one temporary building.
    /// </summary>
    public long _selectedBuildingIDX;
    /// <summary>
    /// Buildings this viewer knows about, keyed by IDX. The dragged placeholder lives here under
    /// IDX -1 until it is deleted or sent to the server.
    /// </summary>
    Dictionary<long, CTerritoryBuilding> _buildingList = new Dictionary<long, CTerritoryBuilding>();
    /// <summary>
    /// Set by OnSelect once a drag building exists and cleared on release. While it is set, every
    /// pressed frame with the finger above the bottom bar turns the panel's drag events off.
    /// </summary>
    bool _isUIEvent;
    bool _isUIIn;
    /// <summary>
    /// Copied into the new building's hplevel in OnSelect from _reservedLevel, which
    /// OnSelectReserved sets to 1.
    /// </summary>
    int _buildingHpLevel = 1;
    /// <summary>
    /// True while the build button is held. OnUpdateUICheck() only does work while it is set, and
    /// both the release path and SelectTempBuildCancel clear it.
    /// </summary>
    bool _isbtnpress;
    short MapUniq;

    // 전투 유닛들에 대한 정보
    Dictionary<short, BattleUnitViewer> dicUnits = new Dictionary<short, BattleUnitViewer>();
    /// <summary>
    /// Holds the same viewers as dicUnits, in insertion order. AddUnit adds to both, so per-frame
    /// loops can index the list without enumerating the dictionary.
    /// </summary>
    List<BattleUnitViewer> listUnits = new List<BattleUnitViewer>();
    public bool IsUIin { get { return _isUIIn; } }
    public bool _IsBtnPress { get { return _isbtnpress; } set { _isbtnpress = value; } }
    /// <summary>
    /// Null until OnAddPlayer sees the local player in a PVP or SIEGE battle, or until
    /// SetReplayDropLimit finds a SOLO-team player in a replay.
    /// </summary>
    public Simulator.DropLimit readOnly_DropLimit { get { return dropLimit; } }
    /// <summary>
    /// Item workers are handed in from outside. can_use_item, use_item and ReadyUseItem go through
    /// itemworker, and the quest variants go through questitemworker. ResetReservedUnit lists the
    /// drag-and-drop items from both.
    /// </summary>
    public void set_itemworker(Simulator.ItemWorker _itemworker)
    {
        itemworker = _itemworker;
    }
    public Simulator.ItemWorker get_itemworker()
    {
        return itemworker;
    }
    public void set_questitemworker(Simulator.ItemWorker _questitemworker)
    {
        questitemworker = _questitemworker;
    }
    public Simulator.ItemWorker get_questitemworker()
    {
        return questitemworker;
    }

    public GameObject minimapobjectlist;
    public GameObject minimapEffectList;
    public bool enableMinimap = true;
    Simulator.DropLimit dropLimit;
    /// <summary>
    /// Last Current value pushed to the drop-limit UI. It starts at -1, so the first frame with a
    /// drop limit refreshes the UI unless Current is exactly -1.
    /// </summary>
    float lastDropLimit = -1;
    Simulator.ItemWorker itemworker;
    Simulator.ItemWorker questitemworker;
    /// <summary>
    /// Both properties return the fraction last given to OnChangeBreakPoint for the matching side,
    /// not a 0-100 value. OnChangeBreakPoint multiplies by 100 where whole percents are needed.
    /// </summary>
    public double MyBreakPercent { get { return myBreakPercent; } }
    public double EnemyBreakPercent { get { return enemyBreakPoint; } }

    public AttackMainPvPDlg m_pAttackMainPVPDlg { get {return m_attackmainpvpDlg; }}
    /// <summary>
    /// Per general kind, the follow-unit kinds in table sort order.
    /// Init_AllGeneral_DistributionRate fills it, and the setter lets callers replace the whole
    /// map.
    /// </summary>
    private Dictionary<int, List<int>> allgeneral_followunit = new Dictionary<int, List<int>>();
    public Dictionary<int, List<int>> AllGeneralFollowUnit { get { return allgeneral_followunit; } set { allgeneral_followunit = value; } }
    /// <summary>
    /// Per general kind, a rate for each follow-unit kind, derived from the table default count in
    /// Init_AllGeneral_DistributionRate.
    /// </summary>
    private Dictionary<int, Dictionary<int, double>> allgeneral_followunitrate = new Dictionary<int, Dictionary<int, double>>();
    public Dictionary<int, Dictionary<int, double>> AllGeneral_FollowUnitRate { get { return allgeneral_followunitrate; } set { allgeneral_followunitrate = value; } }

    /// <summary>
    /// Cooldown sprites per item. This class only hands the map by ref to AttackMainDlg and never
    /// adds entries itself. UpdateUI_ItemCooltime skips the dialog call while the map is empty.
    /// </summary>
    Dictionary<ItemWorkerObject, UIFilledSprite> item_cooltime_update_data = new Dictionary<ItemWorkerObject, UIFilledSprite>();

    /// <summary>
    /// The first list registered for a general kind wins. Later calls with the same kind return
    /// quietly instead of throwing, as Dictionary.Add would.
    /// </summary>
    public void AddGeneralFollowUnit(int nGeneralkind, List<int> list_general_followunit)
    {
        if (allgeneral_followunit.ContainsKey(nGeneralkind) == true)
            return;

        allgeneral_followunit.Add(nGeneralkind, list_general_followunit);
    }

    /// <summary>
    /// Same first-wins rule as AddGeneralFollowUnit, applied to the rate map.
    /// </summary>
    public void AddGeneral_FollowUnitRate(int Generalkind, Dictionary<int, double> general_followunitrate)
    {
        if (allgeneral_followunitrate.ContainsKey(Generalkind) == true)
            return;

        allgeneral_followunitrate.Add(Generalkind, general_followunitrate);
    }

    double myBreakPercent = 0;
    double enemyBreakPoint = 0;
    /// <summary>
    /// Last elapsed value handed to Update by the battle room. Item cooldown checks and the dialogs
    /// read it as the battle time, so it is 0 before the first Update.
    /// </summary>
    double elapsedTime = 0;
    /// <summary>
    /// Team of the local player, set in OnAddPlayer. While it is -1, the RTS branch of
    /// OnChangeBreakPoint stores every team's percent as the enemy's.
    /// </summary>
    int myTeamID = -1;

    /// <summary>
    /// CanDeployReserveUnit refuses all deployment while this is false.
    /// </summary>
    public bool simReadyDeployReserveUnit = true;

    /// <summary>
    /// Update compares this with Time.realtimeSinceStartup and closes a visible SelectedUnitDlg
    /// once the two are more than 0.3 s apart.
    /// </summary>
    public float SelectUnit_StartTime;

    /// <summary>
    /// Latch that makes ShowStartNormalBattle or ShowStartGuildBattle run its effects once per
    /// battle. Initialize and Init_AttackMainPVPDlg reset it.
    /// </summary>
    bool isshowedbattlestart = false;
    public GameObject m_goCamtarget;

    private AttackMainPvPDlg m_attackmainpvpDlg = null;

    /// <summary>
    /// Mission text state set by SetUpdateMissionTextValue. The two indices point into the target
    /// player's usemapValues, and a negative index means that parameter is not substituted.
    /// </summary>
    bool updateMissionText;
    int updateMissionTextValueIdx1 = -1;
    int updateMissionTextValueIdx2 = -1;
    string updateMissionTextFormat = string.Empty;
    Simulator.BattlePlayer updateMissionTextPlayer;
    /// <summary>
    /// Latch that makes UpdateTimeStat show its notice once. Nothing in this class sets it back to
    /// false.
    /// </summary>
    bool showNotify;

    /// <summary>
    /// Method: 전투 초기화 처리
    /// </summary>
    public bool Initialize()
    {
        // Minimap roots and the camera target are found first. All per-battle state is then
        // cleared before dialogs and tables are touched, so a reused viewer starts each battle
        // with no unit viewers and zero break percent.
        AttachMinimapObject();

        // Only looked up when unset, so a target assigned from outside survives re-initialization.
        if (null == m_goCamtarget)
            m_goCamtarget = GameObject.Find("CamTarget");

        dicUnits.Clear();
        listUnits.Clear();
        reservedtotalunitlist.Clear();
        TempList.Clear();
        BattleRoomViewer.SelectedUnitKind = -1;
        myBreakPercent = 0;
        enemyBreakPoint = 0;
        elapsedTime = 0;

        InitializeGeneralUI();

        if (NrTSingleton<CTerritory>.Instance.IsSimulatorBattle)
        {
            UpdateDropoutBtn(true);
            UpdateFindEnemyBtn(true);
        }

        // Resets the break rate of teams 0 to 3 to zero through the same callback the battle room
        // uses.
        for (int team = 0; team < 4; ++team)
            OnChangeBreakPoint(team, 0);

        isshowedbattlestart = false;

        NrTSingleton<TAggro>.Instance.Initialize();
        Init_AllGeneral_DistributionRate();

        // Copies each make time the first time its key is seen; keys already copied are left
        // alone. The snapshot is therefore the table as it stood at the first Initialize, and
        // ResetMakeTimeInfo writes it back after Dbg_FastMake or any other change.
        Dictionary<int, NrPvPMakeUnitInfo> dicMakeUnitInfo = NrTSingleton<TablePvPMakeUnitInfo>.Instance.GetUnitList(SimBattleStage.battleRoom.Type);
        foreach (KeyValuePair<int, NrPvPMakeUnitInfo> ele in dicMakeUnitInfo)
        {
            if (false == Copy_TablePvPMakeUnitInfoList.ContainsKey(ele.Key))
            {
                NrPvPMakeUnitInfo info = new NrPvPMakeUnitInfo();
                info.firstmaketime = ele.Value.firstmaketime;
                info.makeTime = ele.Value.makeTime;
                info.RemainTime = ele.Value.RemainTime;

                Copy_TablePvPMakeUnitInfoList.Add(ele.Key, info);
            }
        }

        // Same first-seen snapshot for building make times.
        Dictionary<int, NrPvpBuilding> dicMakeBuilding = NrTSingleton<TablePvpBuildingInfo>.Instance.GetTable();
        foreach (KeyValuePair<int, NrPvpBuilding> ele in dicMakeBuilding)
        {
            if (false == Copy_MakeBuildingList.ContainsKey(ele.Key))
            {
                NrPvpBuilding info = new NrPvpBuilding();
                info.maketime = ele.Value.maketime;

                Copy_MakeBuildingList.Add(ele.Key, info);
            }
        }

        // Same first-seen snapshot for tech upgrade times.
        Dictionary<int, NrPvpTech> dicTech = NrTSingleton<TablePvpTech>.Instance.GetTable();
        foreach (KeyValuePair<int, NrPvpTech> ele in dicTech)
        {
            if (false == Copy_techinfo.ContainsKey(ele.Key))
            {
                NrPvpTech info = new NrPvpTech();
                info.upgrade_time = ele.Value.upgrade_time;

                Copy_techinfo.Add(ele.Key, info);
            }
        }

        return true;
    }

    public void Init_AttackMainPVPDlg()
    {
        // Caches the PvP main dialog that m_pAttackMainPVPDlg returns, and clears the battle-start
        // latch so the start effects can play again.
        AttackMainPvPDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)");
        m_attackmainpvpDlg = dlg;
        isshowedbattlestart = false;
    }

    public void Init_PVPLoadingDlg()
    {
    }

    public void Close_PVPLoadingDlg()
    {
    }

    /// <summary>
    /// Writes the snapshot values back into the live table entries with matching keys; table keys
    /// missing from the snapshot keep their current times. Each table is paired with its snapshot
    /// by a nested loop, so the cost is table size times snapshot size.
    /// </summary>
    public void ResetMakeTimeInfo()
    {
        Dictionary<int, NrPvPMakeUnitInfo> dicMakeUnitInfo = NrTSingleton<TablePvPMakeUnitInfo>.Instance.GetUnitList(SimBattleStage.battleRoom.Type);
        foreach (KeyValuePair<int, NrPvPMakeUnitInfo> enm in dicMakeUnitInfo)
        {
            foreach (KeyValuePair<int, NrPvPMakeUnitInfo> fms in Copy_TablePvPMakeUnitInfoList)
            {
                if (enm.Key == fms.Key)
                {
                    enm.Value.firstmaketime = fms.Value.firstmaketime;
                    enm.Value.makeTime = fms.Value.makeTime;
                    enm.Value.RemainTime = fms.Value.RemainTime;
                }
            }
        }

        Dictionary<int, NrPvpBuilding> dicMakeBuilding = NrTSingleton<TablePvpBuildingInfo>.Instance.GetTable();
        foreach (KeyValuePair<int, NrPvpBuilding> enm in dicMakeBuilding)
        {
            foreach (KeyValuePair<int, NrPvpBuilding> fms in Copy_MakeBuildingList)
            {
                if (enm.Key == fms.Key)
                {
                    enm.Value.maketime = fms.Value.maketime;
                }
            }
        }

        Dictionary<int, NrPvpTech> dicTech = NrTSingleton<TablePvpTech>.Instance.GetTable();
        foreach (KeyValuePair<int, NrPvpTech> enm in dicTech)
        {
            foreach (KeyValuePair<int, NrPvpTech> fms in Copy_techinfo)
            {
                if (enm.Key == fms.Key)
                {
                    enm.Value.upgrade_time = fms.Value.upgrade_time;
                }
            }
        }
    }

    Dictionary<int, NrPvPMakeUnitInfo> Copy_TablePvPMakeUnitInfoList = new Dictionary<int, NrPvPMakeUnitInfo>();
    Dictionary<int, NrPvpBuilding> Copy_MakeBuildingList = new Dictionary<int, NrPvpBuilding>();
    Dictionary<int, NrPvpTech> Copy_techinfo = new Dictionary<int, NrPvpTech>();

    private void Init_AllGeneral_DistributionRate()
    {
        // Only the follow-unit map is cleared before the tables are read again for every general
        // kind of this room type.
        allgeneral_followunit.Clear();

        Dictionary<int, List<int>> GeneralUnitInfo = NrTSingleton<TablePvpGeneralUnitInfo>.Instance.GetGeneralUnitInfo(SimBattleStage.battleRoom.Type);
        foreach (KeyValuePair<int, List<int>> ele in GeneralUnitInfo)
        {
            // Each general is handed a list and a rate dictionary of his own.
            List<int> list_gernaral_followungit = new List<int>();
            Dictionary<int, double> dict_general_distributionrate = new Dictionary<int, double>();
            List<int> list_GeneralunitList = NrTSingleton<TablePvpGeneralUnitInfo>.Instance.GetUnitList(ele.Key, SimBattleStage.battleRoom.Type);
            // Maps sort number to unit kind. Two kinds with the same sort number make Add throw.
            Dictionary<int, int> dict_sortnum = new Dictionary<int, int>();
            foreach (int unitkind in list_GeneralunitList)
            {
                int nSortnum = NrTSingleton<TablePvpGeneralUnitInfo>.Instance.GetUnitSortNum(ele.Key, unitkind, SimBattleStage.battleRoom.Type);
                dict_sortnum.Add(nSortnum, unitkind);
            }

            int list_GeneralunitList_Count = dict_sortnum.Count;
            // Reads sort numbers 1 through Count, so the sort numbers must run exactly from 1 to
            // N. Kinds with sort numbers 1, 2 and 3 come out in that order, and a gap makes the
            // indexer throw. A kind already in the list is skipped.
            for (int i = 1; i <= list_GeneralunitList_Count; i++)
            {
                if (list_gernaral_followungit.Contains(dict_sortnum[i]) == true)
                    continue;
                list_gernaral_followungit.Add(dict_sortnum[i]);
            }

            Dictionary<int, NrPvPMakeUnitInfo> dicMakeUnitInfo = NrTSingleton<TablePvPMakeUnitInfo>.Instance.GetUnitList(SimBattleStage.battleRoom.Type);
            // Every follow-unit kind in the make-unit table gets a rate for this general,
            // including kinds the general's own list does not contain.
            foreach (KeyValuePair<int, NrPvPMakeUnitInfo> ele2 in dicMakeUnitInfo)
            {
                if (GameDef.IsGeneralFollowUnit(ele2.Key) == true)
                {
                    int nUnitDefaultCount = NrTSingleton<TablePvpGeneralUnitInfo>.Instance.GetUnitDefaultCount(ele.Key, ele2.Key, SimBattleStage.battleRoom.Type);
                    if (dict_general_distributionrate.ContainsKey(ele2.Key) == true)
                        continue;
                    // The rate is the table default count times 10, e.g. a default count of 3
                    // gives 30.
                    dict_general_distributionrate.Add(ele2.Key, nUnitDefaultCount * 10);
                }
            }

            AddGeneralFollowUnit(ele.Key, list_gernaral_followungit);
            AddGeneral_FollowUnitRate(ele.Key, dict_general_distributionrate);
        }
    }

    /// <summary>
    /// Method: 전투 세팅(게임 전/중/후)
    /// </summary>
    public void BattleSetting()
    {
        // Only RTS battles switch fog on and align the picking plane with the fog-of-war object:
        // same x and z at ground height 0, the fog plane's scale, and every child on the
        // D00_Ground layer. If any of the three objects is missing, only the fog is switched.
        if (BattleRoomViewer.IsRTS)
        {
            InitFog(true);

            GameObject pickingPlan = GameObject.Find("PickingPlan");
            GameObject fowPlan = GameObject.Find("FOWPlan");
            GameObject fogOfWar = GameObject.Find("@Fog of War");

            if (pickingPlan != null && fowPlan != null && fogOfWar != null)
            {
                Vector3 v = fogOfWar.transform.position;
                v.y = 0f;
                pickingPlan.transform.position = v;
                pickingPlan.transform.localScale = fowPlan.transform.localScale;
                NkUtil.SetAllChildLayer(pickingPlan, UnityEngine.LayerMask.NameToLayer("D00_Ground"));
            }
        }
    }

    /// <summary>
    /// 전투 종료시의 세팅
    /// </summary>
    public void BattleEndSetting()
    {
        // The RTS flag and fog go off before the general UI is hidden, and the battle log is
        // closed last.
        BattleRoomViewer.IsRTS = false;
        InitFog(false);
        ShowGeneralUI(null, false);
        PerformanceLog.Finish();
    }

    public void InitFog(bool active)
    {
        // Does nothing when the fog system has no instance. DEV rooms get a mid-grey unexplored
        // colour whenever fog is switched on.
        if (FOWSystem.instance != null)
        {
            FOWSystem.instance.activateFog = active;

            if (active == true && SimBattleStage.battleRoom.Type == SimBattleRoom.eType.DEV)
                FOWSystem.instance.unexploredColor = new Color(0.5f, 0.5f, 0.5f);
        }
    }

    /// <summary>
    /// 시작시 카메라 위치를 셋팅
    /// </summary>
    public void SetStartCameraPos()
    {
        // Skipped when the local user is not a player in this room.
        var player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        if (player != null)
            SetCameraPos(player.startLocation.unityVector2);
    }

    /// <summary>
    /// Method: 카메라 위치 지정
    /// </summary>
    public void SetCameraPos(Vector2 cameraPos)
    {
        GlobalFunc.GetCamera().SetCameraPos(cameraPos.x, cameraPos.y);
    }

    /// <summary>
    /// Method: 카메라 위치 이동
    /// </summary>
    public void MoveCameraPos(Vector2 cameraPos, float time)
    {
        GlobalFunc.GetCamera().MoveCamera(cameraPos.x, cameraPos.y, time);
    }

    /// <summary>
    /// Method: 카메라 높이 지정
    /// </summary>
    public void SetCameraHeight(float height)
    {
        GlobalFunc.GetCamera().SetHeight(height);
    }

    /// <summary>
    /// Method; 카메라 영역 제한 조정
    /// </summary>
    public void SetCameraArea(float x, float y, float width, float height)
    {
        // AdjustCamera is called right after the area is set, so the adjustment works against the
        // new bounds.
        GlobalFunc.GetCamera().SetCamArea(x, y, width, height);
        GlobalFunc.GetCamera().AdjustCamera();
    }

    /// <summary>
    /// Method: 전투 방 정보를 viewer에 동기화
    /// </summary>
    public void SetBattleRoom(SimBattleRoom battleRoom)
    {
        // Hooks this viewer into the room. From then on the room drives Update, player additions
        // and break-point changes.
        battleRoom.callBackAddPlayer = OnAddPlayer;
        battleRoom.callBackChangeBreakPoint = OnChangeBreakPoint;
        battleRoom.callBackUpdate = Update;
    }

    /// <summary>
    /// CallBack: BattleRoom이 플레이어를 추가시킬때 연동
    /// </summary>
    public void OnAddPlayer(BattlePlayer player, int teamID)
    {
        // TOWNLOAD01 scenes never record a local team, drop limit or reserve list.
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TOWNLOAD01)
            return;

        // The local user, or a player with uid -10000, counts as the local side. Only PVP and
        // SIEGE battles then take the team ID, drop limit and reserve list from that player.
        if (player.uid == NrTSingleton<CUser>.Instance.UID || player.uid == -10000)
        {
            if (SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.PVP || SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
            {
                myTeamID = teamID;
                dropLimit = player.dropLimit;
                readOnly_ReserveUnitList = player.GetReserveUnitList();
            }
        }
    }

    /// <summary>
    /// CallBack: 팀의 파괴율이 변동될때 연동
    /// </summary>
    public void OnChangeBreakPoint(int teamID, double percent)
    {
        // In a replay the percent only goes to the replay notice. Outside RTS, quests receive it
        // in whole percent.
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.REPLAY10)
        {
            ReplayNoticeDlg dlg = UIFormManager.Instance.GetUIForm<ReplayNoticeDlg>("ReplayNotice_New2", "UI Root (2D)");
            dlg.set_breakpercent((float)percent);
        }
        else
        {
            
            // In RTS play the percent is only stored by side, and the UI reads it through
            // MyBreakPercent and EnemyBreakPercent.
            if (BattleRoomViewer.IsRTS)
            {
                if (teamID == myTeamID)
                {
                    myBreakPercent = percent;
                }
                else
                {
                    enemyBreakPoint = percent;
                }
            }
            else
            {
                // The dialog gets the fraction for the win rate and a truncated whole number for
                // the victory effect; for example, 0.456 gives 45.
                if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.TOWNLOAD01)
                {
                    AttackMainDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New7", "UI Root (2D)");
                    dlg.SetWinRate((float)percent);
                    dlg.UpdateVictoryEffect((int)(percent * 100));
                }

                // Outside RTS the fraction goes to myBreakPercent whichever team reported it, and
                // the event and quest receive it truncated to a whole percent.
                myBreakPercent = percent;

                EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof(Event_BattleBrokenPercent), new object[] { (int)(myBreakPercent * 100) });

                NrTSingleton<QuestManager>.Instance.OnMissionEvent(Quest.QuestMission.MISSION.DESTROYED, (int)(myBreakPercent * 100));
            }
        }
    }

    public bool CanDeployReserveUnit(GameDef.eReserveUnitType eType, int kind)
    {
        // Checks run in a fixed order: stock, simulator readiness, drop space, general limit, then
        // the stock is read again. GetReserveUnitCount returns -1 for an unknown kind, so "1 >
        // count" rejects both unknown and empty stock.
        if (1 > GetReserveUnitCount(eType, kind))
        {
            return false;
        }

        if (false == simReadyDeployReserveUnit)
        {
            return false;
        }

        NrUnitInfo unitinfo = NrTSingleton<TableUnitInfo>.Instance.Get(kind, SimBattleStage.battleRoom.Type);
        // A full drop limit blocks every reserve type except reserved.
        if (false == readOnly_DropLimit.CanDrop(unitinfo.Space))
        {
            if (eType != GameDef.eReserveUnitType.reserved)
                return false;
        }

        // The general deploy limit only applies when the unit itself is a general.
        if (false == SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID).CanGeneralDeploy(kind))
        {
            if (unitinfo.Type == (int)eUNIT_TYPE.UNIT_GENERAL)
                return false;
        }

        // When the selected reserve type is not basic and the unit is not a general,
        // CTerritory.RemoveUnitForBattle runs for the kind before the final stock check.
        if (BattleRoomViewer.GetSelectReserveUnitType() != GameDef.eReserveUnitType.basic)
        {
            if (unitinfo.Type != (int)eUNIT_TYPE.UNIT_GENERAL)
                NrTSingleton<CTerritory>.Instance.RemoveUnitForBattle(kind);
        }

        if (readOnly_ReserveUnitList[(int)eType].ContainsKey(kind))
        {
            if (readOnly_ReserveUnitList[(int)eType][kind].value > 0)
            {
                return true;
            }
        }
        return false;
    }

    public int GetReserveUnitCount(GameDef.eReserveUnitType eType, int kind)
    {
        // Returns -1 for a kind with no entry, so callers can tell a missing kind from a count of
        // zero.
        if (readOnly_ReserveUnitList[(int)eType].ContainsKey(kind))
        {
            return readOnly_ReserveUnitList[(int)eType][kind].value;
        }
        return -1;
    }

    /// <summary>
    /// One dictionary per reserve type, indexed by casting eReserveUnitType to int. It is set only
    /// in OnAddPlayer for the local player, so it is null before that.
    /// </summary>
    Dictionary<int, AC.ACInt32>[] readOnly_ReserveUnitList;

    /// <summary>
    /// Returns the dictionary held for that type, not a copy. It indexes the array set in
    /// OnAddPlayer, so it needs that call to have happened first.
    /// </summary>
    public Dictionary<int, AC.ACInt32> GetReservedUnitList(GameDef.eReserveUnitType eType)
    {
        return readOnly_ReserveUnitList[(int)eType];
    }

    /// <summary>
    /// Method: 전투 유닛을 추가하여 관리한다.
    /// </summary>
    public bool AddUnit(short id, BattleUnitViewer viwer)
    {
        // Ids are unique. A second viewer for the same id is refused and leaves both collections
        // unchanged.
        if (dicUnits.ContainsKey(id))
            return false;

        dicUnits.Add(id, viwer);
        listUnits.Add(viwer);

        return true;
    }

    /// <summary>
    /// Method: 전투 Viewer를 얻는다.
    /// </summary>
    public BattleUnitViewer GetUnit(short id)
    {
        // Returns null for an unknown id.
        if (dicUnits.ContainsKey(id))
            return dicUnits[id];
        return null;
    }

    /// <summary>
    /// Method: 전투에 관한 모든 처리를 한다 (이동, 공격, 방어 등등)
    /// </summary>
    public void Update(double elapsed)
    {
        // Frame sync runs first, so a pending server request is answered before this frame's work.
        // Dead viewers are skipped but stay in the lists.
        CheckFrameSync();

        NrTSingleton<BulletViewManager>.Instance.Update();

        UpdateCheckGlobalCamera();

        for (int i = 0; i < listUnits.Count; ++i)
        {
            if (listUnits[i].isUnitDead())
                continue;

            listUnits[i].Update();
        }

        // Stored every frame; item checks and dialogs read it as the battle time.
        elapsedTime = elapsed;

        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.REPLAY10)
            UpdateMainReplayUI();
        else if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.BATTLE11)
            UpdateMainUI();

        SelectedUnitDlg selectedDlg = UIFormManager.Instance.FindUIForm<SelectedUnitDlg>(string.Empty);
        // Math.Abs makes the 0.3 s timeout work whichever of the two times is larger.
        if (selectedDlg != null && selectedDlg.Visible && Math.Abs(SelectUnit_StartTime - Time.realtimeSinceStartup) > 0.3f)
            selectedDlg.Close();

        // PVP rooms try each frame to pick up a drop limit until one exists; in replays
        // SetReplayDropLimit supplies it.
        if (SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.PVP)
        {
            if (readOnly_DropLimit == null)
                SetReplayDropLimit();

            // Only a change in Current redraws the UI. Going from 12 to 14 triggers one refresh,
            // and staying at 14 triggers none.
            if (readOnly_DropLimit != null && readOnly_DropLimit.Current != lastDropLimit)
            {
                lastDropLimit = (float)readOnly_DropLimit.Current;
                UpdateDropLimitUI();
            }

            UpdateUI_ItemCooltime();
        }
        else if (SimBattleStage.battleRoom.Type == SimBattleRoom.eType.DEV)
        {
            UpdateTimeStat();
        }
        else if (SimBattleStage.battleRoom.Type == SimBattleRoom.eType.MISSION)
        {
            UpdateMissionText();
        }

        // Culling runs on frames whose number is a multiple of CULLING_MOD_VALUE, and
        // CheckShowUnit itself does nothing outside DEV rooms.
        if (SimBattleStage.simulator != null && SimBattleStage.simulator.curSimFrame % GameDef.CULLING_MOD_VALUE == 0)
            CheckShowUnit();

        // Siege rooms refresh the placement grid here; UpdateGridShow limits this to once every
        // 0.2 s.
        if (SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
            UpdateGridShow(false);

        ShowFrameCnt();
    }

    void SetReplayDropLimit()
    {
        // Only in replays. Takes the drop limit of the first player, in the player dictionary's
        // value order, whose team type is SOLO.
        if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.REPLAY10)
            return;

        foreach (BattlePlayer player in SimBattleStage.battleRoom.GetPlayerDic().Values)
        {
            BattleTeam team = SimBattleStage.battleRoom.GetTeam(player.teamID);
            if (team.Type == BattleTeam.eTeamType.SOLO)
            {
                dropLimit = player.dropLimit;
                break;
            }
        }
    }

    public void SetUpdateMissionTextValue(bool missionText, int valueIdx1, int valueIdx2, string format, BattlePlayer targetPlayer)
    {
        // Stores what UpdateMissionText needs each frame. Pass a negative index for a parameter
        // that should not be substituted.
        updateMissionText = missionText;
        updateMissionTextValueIdx1 = valueIdx1;
        updateMissionTextValueIdx2 = valueIdx2;
        updateMissionTextFormat = format;
        updateMissionTextPlayer = targetPlayer;
    }

    public void UpdateMissionText()
    {
        // Called from Update in MISSION rooms. Does nothing until enabled and until
        // Init_AttackMainPVPDlg has cached the PvP dialog.
        if (!updateMissionText)
            return;

        if (m_pAttackMainPVPDlg == null)
            return;

        string text = ReplaceMissionText(updateMissionTextFormat);
        m_pAttackMainPVPDlg.set_mission_text(text);
    }

    public string ReplaceMissionText(string format)
    {
        string text = string.Empty;

        // Without a target player the format comes back unchanged. With both indices at or above
        // 0, param1 and param2 are replaced by usemapValues at those indices; with one, only that
        // parameter is replaced. With both negative, no replacement runs and text keeps its
        // initial value.
        if (updateMissionTextPlayer == null)
            return format;

        if (updateMissionTextValueIdx1 >= 0 && updateMissionTextValueIdx2 >= 0)
        {
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text, format,
                "param1", updateMissionTextPlayer.usemapValues[updateMissionTextValueIdx1],
                "param2", updateMissionTextPlayer.usemapValues[updateMissionTextValueIdx2]);
        }
        else if (updateMissionTextValueIdx1 >= 0)
        {
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text, format,
                "param1", updateMissionTextPlayer.usemapValues[updateMissionTextValueIdx1]);
        }
        else if (updateMissionTextValueIdx2 >= 0)
        {
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text, format,
                "param2", updateMissionTextPlayer.usemapValues[updateMissionTextValueIdx2]);
        }

        return text;
    }

    public void UpdateTimeStat()
    {
        // Shows the timed notice once the room's elapsed time passes rts_elapsedTime, provided
        // rts_notify is positive. showNotify then stops any repeat.
        if (showNotify)
            return;

        if (TablePvpTimeStat.rts_notify > 0 && TablePvpTimeStat.rts_elapsedTime < SimBattleStage.battleRoom.ELAPSEDTIME)
        {
            GlobalFunc.SetSystemMessage(TablePvpTimeStat.rts_notify);
            showNotify = true;
        }
    }

    /// <summary>
    /// frameSyncServFrame is the server frame awaiting a sync reply, or -1 when there is none.
    /// lastFrameSync remembers the last frame replied to, so the same request is not answered
    /// twice.
    /// </summary>
    int frameSyncServFrame = -1;
    int lastFrameSync = -1;

    public void SetFrameSyncTiming(int servFrame)
    {
        // Replies at once when the local simulator is within SIMULATOR_SYNC frames of the
        // requested frame; otherwise CheckFrameSync retries from Update. A request for frame 300
        // at local frame 295 has a gap of 5 and is sent now if 5 is below SIMULATOR_SYNC.
        frameSyncServFrame = servFrame;

        if (frameSyncServFrame - SimBattleStage.battleRoom.SimFrame < GameDef.SIMULATOR_SYNC)
        {
            SendFrameSync();
        }
    }

    void SendFrameSync()
    {
        // The packet carries the requested server frame, the current local frame and the simulator
        // hash values for the requested frame.
        if (lastFrameSync == frameSyncServFrame)
            return;

        PROTOCOL.GAME.CLIENT_GS_FRAME_SYNC_NFY req = new PROTOCOL.GAME.CLIENT_GS_FRAME_SYNC_NFY();
        req.i64ChiefUID = NrTSingleton<CPvproom>.Instance.ChiefUid;
        req.i32RoomID = SimBattleStage.battleRoom.RoomID;
        req.i32SrvFrame = frameSyncServFrame;
        req.i32ClientFrame = SimBattleStage.battleRoom.SimFrame;
        // GetSimulatorHashValue fills the request's hash fields directly through out parameters.
        SimBattleStage.battleRoom.GetSimulatorHashValue(frameSyncServFrame, out req.i64HashValue, out req.fHashPos, out req.i32HashState, out req.i32HashAmount, 
            out req.i32HashUsemap, out req.i32HashMsgcnt, out req.i32HashRandNum);
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.CLIENT_GS_FRAME_SYNC_NFY, req);
        lastFrameSync = frameSyncServFrame;
        // Clearing the pending frame stops CheckFrameSync from sending again.
        frameSyncServFrame = -1;
    }

    void CheckFrameSync()
    {
        // Same gap test as SetFrameSyncTiming. A negative gap, where the local frame is already
        // past the requested one, also sends.
        if (frameSyncServFrame > -1 && (frameSyncServFrame - SimBattleStage.battleRoom.SimFrame < GameDef.SIMULATOR_SYNC))
        {
            SendFrameSync();
        }
    }

    void PerformanceWrite(string skillname)
    {
        // Goes through PerformanceLog, so nothing is recorded unless the log is active and has a
        // writer.
        PerformanceLog.Log(SimBattleStage.battleRoom.SimFrame, (float)SimBattleStage.battleRoom.ElapsedTime, string.Format("{0}", skillname));
    }

    void PerformanceCheck()
    {
        // Counts audio entries that currently hold a clip, as the sound figure for the log line.
        int sndcnt = 0;
        foreach (var element in AudioManager.Instance.playControlList)
        {
            if (element.audio_clip != null)
                ++sndcnt;
        }
        float fps = Fps.GetFPS();
        long gcmem = Fps.GetgcTotalMemory();
        int pathfindcnt = GlobalFunc.battleDbg_pathFindCnt[0];
        // Logs only a sharp frame-rate drop: previous fps above 5 and current fps below 70% of it.
        // A previous 60 gives a threshold of 42, so 40 fps is logged and 45 is not. The path-find
        // figure is the count since the last call.
        if (preFps > 5 && (preFps - preFps * 0.3f) > fps)
        {
            PerformanceLog.Log(SimBattleStage.battleRoom.SimFrame, (float)SimBattleStage.battleRoom.ElapsedTime, 
                string.Format("Fps:{0} preFPS:{1} EffectCnt={2} PlaySoundCount={3} PathQue:{4} RunPathCnt:{5} GCCout:{6} gcmem:{7} pregcmem:{8}", 
                fps, preFps, InstantObjectManager.GetCount(), sndcnt, NavMeshPlus.Plugin.NavGridMain.GetRequirePathCnt(), pathfindcnt - prePathFindCnt, Fps.GetgcCount(), gcmem, preGCMemory));
        }
        // The previous values update on every call, logged or not, so each drop is measured
        // against the last sample.
        preFps = fps;
        preGCMemory = gcmem;
        prePathFindCnt = pathfindcnt;
    }

    /// <summary>
    /// Placement grid state: gridTable holds 14 by 14 buildable flags, gridBound weights each row
    /// and column by nearness to the edge, and the quad uses 1-unit tiles.
    /// </summary>
    GridQuad gridQuad;
    GameObject gridTargetObj;
    bool[][] gridTable;
    int[] gridBound;
    const int gridBoundSize = 4;
    const int gridSize = 14;
    const int gridSizeArr = gridSize - 1;
    const float gridTileSize = 1f;
    public void InitGridQuad()
    {
        // Built once, and only for SIEGE battles or when no battle room exists. ReleaseGridQuad
        // drops it, so the next call builds a new one.
        if (gridQuad != null)
            return;

        if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType != SimBattleRoom.eBattleType.SIEGE)
            return;

        gridQuad = new GridQuad(gridSize, gridSize, gridTileSize);

        gridQuad.GridAlpha = 0.4f;

        gridTable = new bool[gridSize][];
        for (int i = 0; i < gridSize; ++i)
            gridTable[i] = new bool[gridSize];

        // The first and last four entries get 4, 3, 2 and 1 going inward, and the middle six stay
        // 0: [4,3,2,1,0,0,0,0,0,0,1,2,3,4]. ShowGridData drops a cell whose row and column weights
        // sum above 4, which trims the corners.
        gridBound = new int[gridSize];
        for (int i = 0; i < gridBoundSize; ++i)
            gridBound[i] = gridBound[gridSizeArr - i] = gridBoundSize - i;

        string path = string.Empty;

        path = "artresources/building/building_plate/field_grid.tga_mobile_and.assetbundle";

        // The grid texture loads through TsLoaderManager from a fixed asset bundle path.
        Texture t = TsLoaderManager.Instance.Load_Resouce(path) as Texture;
        gridQuad.SetGridTexture(t);
    }

    public void ReleaseGridQuad()
    {
        gridQuad = null;
    }

    public void ShowGridData()
    {
        // Needs a quad, a room with a cell manager, a selected object and a local player;
        // otherwise nothing is drawn.
        if (gridQuad == null || SimBattleStage.battleRoom == null || NrTSingleton<TSelectBuildingManager>.Instance.SelectObj == null)
            return;

        CellManager map = SimBattleStage.battleRoom.cellManager;
        if (map == null)
            return;

        bool changeTexture = false;
        // Grid cell (x, z) maps to map cell (drawGridPosX + x - 7, drawGridPosY + z - 7). The grid
        // therefore spans from 7 below to 6 above the centre on each axis.
        int gridOffset = (gridSize / 2);
        BattlePlayer pm = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        if (pm == null)
            return;

        int userTeamID = pm.teamID;
        int selKind = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.kind;
        for (int z = 0; z < gridSize; ++z)
        {
            for (int x = 0; x < gridSize; ++x)
            {
                bool bBuild = true;
                int posX = drawGridPosX + x - gridOffset;
                int posZ = drawGridPosY + z - gridOffset;

                // For example, x 0 and z 4 give 4 + 0 = 4, so the cell is kept. x 1 and z 2 give 3
                // + 2 = 5, so it is cut. x 2 and z 2 give 4, so it is kept.
                if ((gridBound[x] + gridBound[z]) > 4)
                {
                    bBuild = false;
                }
                else
                {
                    bBuild = BuildGridCheck(posX, posZ, map, userTeamID, selKind);
                }

                // z is stored flipped at index 13 - z. Only a changed cell marks the table for
                // upload, so an unchanged grid makes no SetGridTable call.
                if (bBuild != gridTable[x][gridSizeArr - z])
                {
                    gridTable[x][gridSizeArr - z] = bBuild;
                    changeTexture = true;
                }
            }
        }

        if (changeTexture)
        {
            gridQuad.SetGridTable(gridTable);
            gridQuad.ShowGrid(true);
        }
    }

    public bool BuildGridCheck(int posX, int posY, Simulator.CellManager cell, int teamID, int kind)
    {
        // A cell is buildable when it exists, is not blocked, carries UNIT_BUILD and is not fogged
        // for the team.
        MapCell gridcell = cell.GetCell(posX, posY);
        if (gridcell == null
            || gridcell.Block == true
            || gridcell.IsATB(MapCell.eCELLATB.UNIT_BUILD) == false)
        {
            return false;
        }

        if (SimBattleStage.battleRoom.IsPosFog(posX, posY, teamID))
            return false;

        bool result =  true;
        // If agents stand on the cell, a STATIC or STATIC_UNWALKABLE agent makes it unbuildable
        // and the farm rule is skipped.
        if (gridcell.gridCell != null && gridcell.gridCell.cellAgentList != null && gridcell.gridCell.cellAgentList.Count > 0)
        {
            NavMeshPlus.Plugin.INavAgent agent;
            System.Collections.Generic.List<NavMeshPlus.Plugin.INavAgent> cellList = gridcell.gridCell.cellAgentList;
            for (int i = 0; i < cellList.Count; ++i)
            {
                agent = cellList[i];
                if (agent.UnitType == NavMeshPlus.Plugin.UnitType.STATIC || agent.UnitType == NavMeshPlus.Plugin.UnitType.STATIC_UNWALKABLE)
                    result = false;
            }
        }
        else
        {
            // On an empty cell, resource farm kinds also need a RiceAreaCnt of at least 1.
            if (GameDef.IsResourceFarm(kind))
            {
                if (gridcell.RiceAreaCnt < 1)
                    result = false;
            }
        }

        return result;
    }

    public void SetShowGridPos(int posX, int posY, int size)
    {

        // Moves the grid centre to the footprint centre. Size 3 at (10, 20) gives offset 1 and
        // centre (11, 21); integer division makes size 2 also give offset 1.
        int offset = size / 2;
        drawGridPosX = posX + offset;
        drawGridPosY = posY + offset;
    }
    public void SetShowGrid(bool active, int posX, int posY, GameObject targetObj, int size)
    {
        // Creates the quad on demand; when none can exist, as in non-siege rooms, nothing else
        // happens.
        InitGridQuad();

        if (gridQuad == null)
            return;

        int offset = size / 2;
        drawGridFlag = active;
        drawGridPosX = posX + offset;
        drawGridPosY = posY + offset;

        // Reparenting only happens when the target object changes.
        if (gridTargetObj != targetObj)
        {
            gridTargetObj = targetObj;
            gridQuad.SetParent(gridTargetObj, offset);

        }
        // Switching off hides the quad at once. Switching on waits for ShowGridData to draw a
        // changed table.
        if (!drawGridFlag)
            gridQuad.ShowGrid(false);
    }

    bool drawGridFlag;
    int drawGridPosX;
    int drawGridPosY;
    float lastDrawGridTime = 0;

    public void UpdateGridShow(bool force = false)
    {
        // Does nothing while the quad is missing or drawing is off.
        if (gridQuad == null || !drawGridFlag)
            return;

        if (lastDrawGridTime > Time.time && !force)
            return;

        // Throttled to once every 0.2 s through lastDrawGridTime unless force is true. The
        // timestamp is pushed ahead before the siege check.
        lastDrawGridTime = Time.time + 0.2f;

        if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType != SimBattleRoom.eBattleType.SIEGE)
            return;

        ShowGridData();
    }
    /// <summary>
    /// -1 means no particular unit ID.
    /// </summary>
    public void UpdateReservedBuildCountUI()
    {
        UpdateReservedBuildCountUI(-1);
    }

    public void UpdateReservedBuildCountUI(short a_shUnitID)
    {
        // Skipped outside RTS, without a local player, while a building is being dragged, and
        // while the selected object is marked true in dic_nowSelectUpgrade.
        if (!BattleRoomViewer.IsRTS) return;

        var pm = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        if (pm == null) return;

        if (m_bIsDrawBuilding) return;

        if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj != null)
            if (pm.dic_nowSelectUpgrade.ContainsKey(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.ID) == true)
                if (pm.dic_nowSelectUpgrade[NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.ID] == true)
                    return;

        AttackMainPvPDlg dlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP11");

        if (dlg != null && dlg.gameObject.activeInHierarchy)
        {
            TBuildingObj building = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj as TBuildingObj;

            // When the given ID is the selected building, the dialog's selection is cleared and
            // the building reselects itself. With no selected building, the dialog redraws the
            // reserved counts. In any other case nothing happens.
            bool needrelease = a_shUnitID != -1 && building != null;
            if (needrelease && building.ID == a_shUnitID)
            {
                dlg.selObj = null;
                building.SelectPvPBuilding();
            }
            else
            {
                if (building == null)
                    dlg.UpdateReservedBuildCountUI(pm);
            }
        }
    }

    private bool _IsAvailableUnit(int kind)
    {
        // Kinds in this case list are left out of the reserved unit list; every other kind is
        // kept.
        switch (kind)
        {
            case 17: // 암살단
            case 19: // 병참 호위병
            case 2001: // 연금술사(파괴자)
            case 2002: // 연금술사(냉기)
            case 2003: // 연금술사(착취)
            case 9: // 스카우터
                return false;
        }
        return true;
    }

    /// <summary>
    /// CallBack: 예비 유닛을 셋팅한다
    /// </summary>
    SortedDictionary<int, ReserveUnitInfo> TempList = new SortedDictionary<int, ReserveUnitInfo>();
    /// <summary>
    /// List built by ResetReservedUnit and passed by ref to the dialog, in this order: quest items,
    /// then units of each reserve type in table sort order, then regular items. TempList is the
    /// per-type sorting buffer, keyed by the unit table's sortnum.
    /// </summary>
    List<ReserveUnitInfo> reservedtotalunitlist = new List<ReserveUnitInfo>();
    public void ResetReservedUnit()
    {
        // Returns without touching the list in replays, in RTS play, or before OnAddPlayer has set
        // the reserve array.
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.REPLAY10)
            return;

        if (BattleRoomViewer.IsRTS)
            return;

        if (item_cooltime_update_data == null)
        {
            Debug.LogError("UpdateReservedUnitCountUI - item_cooltime_update_data = null");
            return;
        }
        if (readOnly_ReserveUnitList == null)
        {
            Debug.LogError("UpdateReservedUnitCountUI - readOnly_ReserveUnitList = null");
            return;
        }

        reservedtotalunitlist.Clear();

        if (questitemworker != null)
        {
            List<ItemWorkerObject> listItems = questitemworker.get_objects();
            for (int i = 0; i < listItems.Count; ++i)
            {
                ItemWorkerObject element = listItems[i];
                // Only drag-and-drop items are listed. A supported item counts as basic and any
                // other as questItem.
                if (element.iteminfo.USE_TYPE != "DragAndDrop")
                    continue;

                ReserveUnitInfo item_unitinfo = new ReserveUnitInfo(element.itemkind, element.itemlevel, element.itemnum, "Item");
                GameDef.eReserveUnitType rutype = element.supported ? GameDef.eReserveUnitType.basic : GameDef.eReserveUnitType.questItem;
                item_unitinfo.SetSupportUnitType(rutype);
                reservedtotalunitlist.Add(item_unitinfo);
            }
        }

        // Walks reserve types 0 to 3 by their int value, skipping questUnit.
        for (int i = 0; i < 4; ++i)
        {
            if (i == (int)GameDef.eReserveUnitType.questUnit)
                continue;

            foreach (KeyValuePair<int, AC.ACInt32> element in readOnly_ReserveUnitList[i])
            {
                if (false == _IsAvailableUnit(element.Key))
                    continue;

                NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(element.Key, SimBattleStage.battleRoom.Type);
             
                ReserveUnitInfo unit_unitinfo = new ReserveUnitInfo(element.Key, 0, element.Value.value, "Unit");
                unit_unitinfo.SetSupportUnitType((GameDef.eReserveUnitType)i);

                // Two units of one type with the same sortnum make SortedDictionary.Add throw.
                // Across types there is no clash, because TempList is cleared after each type.
                TempList.Add(info.sortnum, unit_unitinfo);
            }

            // The SortedDictionary yields ascending sortnum, so sortnums 30, 10 and 20 are added
            // in the order 10, 20, 30.
            foreach (KeyValuePair<int, ReserveUnitInfo> element in TempList)
            {
                reservedtotalunitlist.Add(element.Value);
            }

            TempList.Clear();
        }

        if (itemworker != null)
        {
            List<ItemWorkerObject> listItems = itemworker.get_objects();

            for (int i = 0; i < listItems.Count; ++i)
            {
                ItemWorkerObject element = listItems[i];

                // Unlike the quest loop, this loop skips null entries and entries without item
                // info, logging the latter.
                if (element == null) continue;

                if (element.iteminfo == null)
                {
                    NDebug.LogError("해당 아이템은 존재하지 않습니다. kind:" + element.itemkind + " lv:" + element.itemlevel);
                    continue;
                }

                if (element.iteminfo.USE_TYPE != "DragAndDrop")
                    continue;

                ReserveUnitInfo item_unitinfo = new ReserveUnitInfo(element.itemkind, element.itemlevel, element.itemnum, "Item");
                GameDef.eReserveUnitType rutype = element.supported ? GameDef.eReserveUnitType.basic : GameDef.eReserveUnitType.questItem;
                item_unitinfo.SetSupportUnitType(rutype);
                reservedtotalunitlist.Add(item_unitinfo);
            }
        }
    }
    public void UpdateReservedUnitCountUI(bool isResetPosition = false)
    {

        // Rebuilds the list, then lets AttackMainDlg lay it out. The selection statics of
        // BattleRoomViewer and the cooldown map go by ref, so the dialog can change them;
        // isResetPosition is passed through.
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.REPLAY10)
            return;

        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TOWNLOAD01)
            return;

        if (BattleRoomViewer.IsRTS)
            return;

        

        ResetReservedUnit();
        AttackMainDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New7", "UI Root (2D)");
        if (null != dlg)
            dlg.UpdateReservedUnitCountUI(ref reservedtotalunitlist, ref BattleRoomViewer.IsQuestAddUnit, ref BattleRoomViewer.SelectedUnitKind, ref BattleRoomViewer.SelectedItemKind, itemworker, questitemworker, ref item_cooltime_update_data, (float)elapsedTime, readOnly_DropLimit,isResetPosition);

    }

    public void SetUseSpecialGeneral(int unitKind)
    {
        // Same scene and RTS guards as UpdateReservedUnitCountUI; it only forwards the kind to the
        // dialog.
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.REPLAY10)
            return;

        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TOWNLOAD01)
            return;


        if (BattleRoomViewer.IsRTS)
            return;

        AttackMainDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New7", "UI Root (2D)");
        if (null != dlg)
            dlg.SetUseSpecialGeneral(unitKind);
    }

    public void UpdateDropLimitUI()
    {
        // Replays show the current and maximum drop limit as text. Battles outside RTS rebuild the
        // reserved list first, so the dialog gets a fresh list together with the limit. Other
        // scenes do nothing.
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.REPLAY10)
        {
            ReplayNoticeDlg dlg = UIFormManager.Instance.GetUIForm<ReplayNoticeDlg>("ReplayNotice_New2", "UI Root (2D)");
            if (dlg != null)
            {
                dlg.SetDropLimitText((float)readOnly_DropLimit.Current, readOnly_DropLimit.Max);
            }
        }
        else if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.BATTLE11)
        {
            if (BattleRoomViewer.IsRTS)
                return;

            ResetReservedUnit();
            AttackMainDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New7", "UI Root (2D)");
            dlg.UpdateDropLimitUI(ref reservedtotalunitlist, readOnly_DropLimit);
        }
    }

    public void ShowGeneralUI(TUnitObj unitObj, bool show)
    {
        // Only reaches an active PvP dialog. BattleEndSetting calls this with null to hide the
        // general UI.
        AttackMainPvPDlg dlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP11");
        if (dlg != null && dlg.gameObject.activeInHierarchy)
        {
            dlg.ShowGeneralUI(unitObj, show);
        }
    }

    public void UpdateMagicButton()
    {
    }

    public void OnSelectReserved(GameObject sender)
    {
        // Outside RTS the building selection is released only if one exists; in RTS it is released
        // unconditionally.
        if (!BattleRoomViewer.IsRTS)
        {
            if (GetSelectedBuilding() != null)
            {
                NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();
            }
        }
        else
        {
            NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();
        }

        if (0 < _selectedBuildingIDX)
        {
            _selectedBuildingIDX = 0;
        }

        // The button's data must be an NrPvpBuilding; a missing component or null data stops here.
        // The level is fixed at 1.
        UIButtonEx cb = sender.GetComponent<UIButtonEx>();
        if (null == cb)
            return;


        NrPvpBuilding info = (NrPvpBuilding)cb.data;
        if (info == null)
            return;

        int kind = info.buildingkind; 
        int level = 1;

        NrBuildingInfoType type = NrBuildingInfoType.PVP;
        // Without a battle room the PVP info type is used.
        if (SimBattleStage.battleRoom != null)
            type = NrTSingleton<TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);

        NrBuildingInfo building = NrTSingleton<TableBuildingInfo>.Instance.Get(kind, level, type);
        if (null == building)
            return;

        long idx = 0;
        foreach (CTerritoryBuilding building2 in GetBuildingList().Values)
        {
            if (building2 == null)
                continue;
            if (idx < building2.IDX)
            {
                idx = building2.IDX;
                _selectedBuildingIDX = idx+1;
                
            }
        }
        // The value left in _selectedBuildingIDX is the list count plus one, or 1 for an empty
        // list; three buildings give 4. OnSelect needs it to be above zero.
        if (0 >= GetBuildingList().Count)
        {
            _selectedBuildingIDX = 1;
        }
        else
        { 
            _selectedBuildingIDX = GetBuildingList().Count+1;
        }

        // Kept for OnSelect, which creates the temporary building from these.
        _reservedKind = kind;
        _reservedLevel = level;
    }

    int _reservedKind;
    int _reservedLevel;

    // 선택된 건물을 취소 한다
    public void ReleaseSelectedBuilding()
    {
        NrTSingleton<TSelectBuildingManager>.Instance.ReleaseSelectBuilding();
    }

    /// <summary>
    /// 선택된 건물을 가져온다.
    /// </summary>
    /// <returns></returns>
    public CTerritoryBuilding GetSelectedBuilding()
    {
        // Returns null when nothing is selected or the selection is not a building. Otherwise it
        // looks up the selection's IDX in _buildingList, which can also give null.
        if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj == null)
            return null;

        if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj as TBuildingObj == null)
            return null;

        return GetBuilding(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX);
    }
    /// <summary>
    /// 입력 BIDX값 해당하는 건물을 찾는다
    /// </summary>
    public CTerritoryBuilding GetBuilding(long BIDX)
    {
        if (!_buildingList.ContainsKey(BIDX))
        {
            return null;
        }

        return _buildingList[BIDX];
    }
    /// <summary>
    /// 입력 kind값에 해당하는 건물들을 찾는다
    /// </summary>
    public List<CTerritoryBuilding> GetBuildings(int kind)
    {
        // Returns null rather than an empty list when no building has the kind.
        List<CTerritoryBuilding> buildings = new List<CTerritoryBuilding>();

        foreach (CTerritoryBuilding building in _buildingList.Values)
        {
            if (kind != building.kind)
            {
                continue;
            }

            buildings.Add(building);
        }

        if (buildings.Count == 0)
        {
            return null;
        }

        return buildings;
    }

    public Dictionary<long, CTerritoryBuilding> GetBuildingList()
    {
        // Returns the dictionary itself, not a copy.
        return _buildingList;
    }

    public void SelectTempBuildCancel()
    {
        // Clears the press and drag flags, then runs OnUpdateUICheck(true). With no touch down,
        // that goes straight to the release path, where the flag turns a would-be placement into
        // Drag_BuildFailed with -3. A touch still down clears the flag instead.
        _IsBtnPress = false;
        m_bIsDrawBuilding = false;
        m_bIsNowPress = false;

        AttackMainPvPDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)");
        UIScrollView scrollView = dlg.GetScrollView();
        if (null == scrollView)
        {
            Debug.LogError("scrollView 가 없다");
        }

        OnUpdateUICheck(true);
    }

    public bool IsDrawBuilding
    {
        get
        {
            return m_bIsDrawBuilding;
        }
    }

    bool m_bIsNowPress;
    bool m_bIsDrawBuilding;
    /// <summary>
    /// Time.time when the current press began; a press held longer than 1 s counts as a placement
    /// start.
    /// </summary>
    float m_fClickTime;
    /// <summary>
    /// Last vertical touch position seen while pressed. On release it decides whether the drop
    /// landed above the bottom bar.
    /// </summary>
    float m_fLastDragPos;

    int buildAreaSize;
    GameObject buildArea;
    MeshRenderer buildAreaMesh;
    Texture2D buildAreaTexture;

    // OnUpdate에서 돈다
    public void OnUpdateUICheck()
    {
        // Per-frame entry point; does nothing unless the build button press flag is set.
        if (!_IsBtnPress)
        {
            return;
        }

        OnUpdateUICheck(false);
    }

    public void OnUpdateUICheck(bool a_bIsBuildingFailed)
    {
        // Returns early if the PvP dialog lacks a scroll view or bottom bar. A touch clears
        // a_bIsBuildingFailed, so the flag only matters on a frame with no touch.
        bool isPress = false;
        float mousePos = 0f;

        AttackMainPvPDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)");
        UIScrollView scrollView = dlg.GetScrollView();

        if (null == scrollView)
        {
            return;
        }

        UISprite PlunderBottomLayout = dlg.Get_BottomLeft_ImageBar();

        if (null == PlunderBottomLayout)
        {
            return;
        }

        // 화면을 터치 중일 경우
        if (Input.GetMouseButton(0) || 1 == Input.touchCount)
        {
            isPress = true;
            a_bIsBuildingFailed = false; // 건물 설치도중에 실패한 경우, 강제 변수
            // Mouse button 0 takes priority over the first touch when reading the position.
            mousePos = Input.GetMouseButton(0) ? Input.mousePosition.y : Input.GetTouch(0).position.y;

            // 간혹 2번째 Update()의 mousePos가 최종값이 되는 경우가 발생해 1차식에 맞추기 위한 조건문
            if(m_fLastDragPos != mousePos)
                m_fLastDragPos = mousePos;
        }
        else if (!a_bIsBuildingFailed) // 손가락을 뗐을 경우 (건물 배치 해제)
        {
            m_bIsDrawBuilding = false;
            m_bIsNowPress = false;
            scrollView.enabled = true;
        }

        // Converts the bar height from a 720-pixel reference to screen pixels. On a 1080-pixel
        // screen the factor is 1.5, so a bar 100 high gives moveStartPos 150, compared with the
        // touch y.
        float screenFactor = Screen.height / 720f;
        float moveStartPos = PlunderBottomLayout.height * screenFactor;

        // 화면을 터치 중일 경우
        if (isPress)
        {
            // The first pressed frame records when the press began.
            if (!m_bIsNowPress)
            {
                m_bIsNowPress = true;
                m_fClickTime = Time.time;
            }

            MainCameraController.Show_CameraPASSUI(true);

            // Placement starts once the finger is above the bar or the press has lasted over 1 s.
            // If both hold on one frame, OnSelect runs twice, and the second call returns early
            // because a building is then selected.
            if (!m_bIsDrawBuilding)
            {
                // 건물을 뛰어 놓을 수 있는지 판단.
                if (moveStartPos < mousePos)
                {
                    OnSelect();
                    m_bIsDrawBuilding = true;
                }

                // 1초 이상 터치를 유지했을 경우 건물 배치로 간주함.
                if (Time.time - m_fClickTime > 1.0f)
                {
                    OnSelect();
                    m_bIsDrawBuilding = true;
                }
            }

            // While dragging, the scroll view is frozen and the grid follows the selected object's
            // position and width.
            if (m_bIsDrawBuilding)
            {
                scrollView.enabled = false;
         
                if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj != null && 
                    NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.baseGO != null)
                {
                    SetShowGrid(true, (int)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.Pos.x, (int)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.Pos.z, 
                        NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.baseGO, NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.sizeX);
                }
            }

            if (moveStartPos < mousePos)
            {
                if (_isUIEvent)
                {
                    SetDragPanelEvent(false);
                }
            }
        }
        else // 손가락을 뗐을 경우 (건물 배치 실행)
        {
            // Press state is cleared and the grid hidden before anything else, so every failure
            // path below starts from a hidden grid.
            _IsBtnPress = false;
            m_bIsNowPress = false;
            _isUIEvent = false;

            SetShowGrid(false, -1, -1, null, 0);
            MainCameraController.Show_CameraPASSUI(false);

            // With nothing selected, the placeholder at -1 is removed and panel drag events are
            // re-enabled.
            if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj == null)
            {
                DeleteBuilding(-1);
                NrTSingleton<TSelectBuildingManager>.Instance.SelectObjList.Clear();
                NrTSingleton<TSelectBuildingManager>.Instance.SelectObj = null;
                SetDragPanelEvent(true);
                return;
            }

            // IDX, kind and cell position are read before DeleteBuilding or Drag_BuildFailed can
            // clear the selection.
            long send_idx = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX;
            int send_kind = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.kind;

            // 서버 프로토콜 전송을 위한 BUILD건물의 posX, posY를 먼저 저장
            short posX = (short)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.Pos.x;
            short posY = (short)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.Pos.z;

            CTerritoryBuilding building = GetBuilding(send_idx);
            // Only a temporary drag object found in _buildingList is checked and built; anything
            // else just removes the placeholder.
            if (null != building && NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.isDragTempObject)
            {
                // 건물 설치 마우스 업 사운드
                AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, string.Format("BUILDING/UI_SFX_DROP_{0}", AudioManager.Instance.ChangeBuildingCode(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.code)), true, AudioManager.ePlayType.OVERLAP);

                // Checks run in order, each ending in Drag_BuildFailed with its own code: release
                // refused (-1), drop below the bar line (-2), failure flag (-3), required building
                // missing (-4), construction check failed (-5), no PvP building row (-6), cost
                // above the player's amount (-7), too many buildings in progress (-8).
                bool release = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.Release();
                if (!release)
                {
                    GlobalFunc.SetSystemMessage(10);//10 건설직후 가능합니다.
                    Drag_BuildFailed(building, send_idx, false, -1);
                    return;
                }
                else
                {
                    if (m_fLastDragPos < moveStartPos)
                    {
                        Drag_BuildFailed(building, send_idx, -2);
                        return;
                    }
                    else if (a_bIsBuildingFailed == true)
                    {
                        GlobalFunc.SetSystemMessage(10);//10 건설직후 가능합니다.
                        Drag_BuildFailed(building, send_idx, -3);
                        return;
                    }
                    else
                    {

                        Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
                        var pvpbuilding = NrTSingleton<TablePvpBuildingInfo>.Instance.Get(send_kind, SimBattleStage.battleRoom.Type);
                        if (player.IsBuildingExistence(pvpbuilding.require_buildingkind) == false)
                        {
                            NrUnitInfo unitinfo = NrTSingleton<TableUnitInfo>.Instance.Get(pvpbuilding.require_buildingkind, SimBattleStage.battleRoom.Type);

                            string name = ValtaNix.NTextManager.Instance.GetText("PvP", 278);
                            string message = string.Empty;
                            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, name, "name", unitinfo.Name);
                            GlobalFunc.SetSystemMessage(message);
                            Drag_BuildFailed(building, send_idx, -4);
                            return;
                        }

                        if ((TBuildingObj.CanRTSConstructBuilding(posX, posY, building.buildingObj.sizeX, building.buildingObj.sizeY, building.kind)) == false)
                        {
                            GlobalFunc.SetSystemMessage(10);//10 건설직후 가능합니다.
                            Drag_BuildFailed(building, send_idx, -5);
                            return;
                        }

                        BaseTable.NrPvpBuilding buildinfo = NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance.Get(send_kind, SimBattleStage.battleRoom.Type);
                        if (buildinfo == null)
                        {
                            Drag_BuildFailed(building, send_idx, -6);
                            return;
                        }
                        if (buildinfo.cost > player.GetAmount())
                        {
                            GlobalFunc.SetSystemMessage(9);//건물의 비용이 부족합니다
                            Drag_BuildFailed(building, send_idx, -7);
                            return;
                        }
                        // With two buildings in progress and SameTimeProduction 2, 2 + 1 = 3
                        // exceeds the limit, so the build is refused.
                        if (player.GetBuildUpCount() + 1 > buildinfo.SameTimeProduction)
                        {
                            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("PvP", 601));//건설할 건물의 개수가 초과되었습니다.
                            Drag_BuildFailed(building, send_idx, -8);
                            return;
                        }

                        // On success the steps run in this order: drag position reset, drop effect
                        // at the building centre, placeholder removed from the list, upgrade
                        // display on, server request, solo-play simulator message, then drag mode
                        // and selection cleared.
                        m_fLastDragPos = 0;

                        scrollView.RestrictWithinBounds(false);
                        UnitDrop.Instance.BuildDropStart(building.buildingObj.CenterPos, send_kind, send_idx);

                        DeleteBuilding(send_idx);
                        building.buildingObj.ShowUpgrade(true);

                        // Both this request and the solo sync message use curSimFrame +
                        // SIMULATOR_SYNC_DELAY, so they name the same frame.
                        _Send_GS_PVP_BUILD_REQ(send_idx, send_kind, building.level, posX, posY);

                        _Send_EnqueSyncMessage(send_kind, posX, posY);

                        // 드래그모드를 빌드 준비로 바꾼다 (모든 드래그를 풀어준다)
                        _Release_DragMode();

                        NrTSingleton<TSelectBuildingManager>.Instance.SelectObjList.Clear();
                        NrTSingleton<TSelectBuildingManager>.Instance.SelectObj = null;
                    }
                }
            }
            else
            {
                DeleteBuilding(-1);
            }

            SetDragPanelEvent(true);
        }
    }

    void _Release_DragMode()
    {
        // Returns the camera to plain drag after a placement.
        MainCameraController mainCamera = GlobalFunc.GetCamera();
        if (null != mainCamera)
       {
            mainCamera.SetDragMode(MainCameraController.eDragMode.None);
        }
    }

    void _Send_EnqueSyncMessage(int send_kind, short posX, short posY)
    {
        // Only in solo play. Logs and returns when the table row or the player is missing.
        if (!SimBattleStage.battleRoom.IsSoloPlay)
            return;

        BaseTable.NrPvpBuilding buildInfo = NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance.Get(send_kind, SimBattleStage.battleRoom.Type);
        if (buildInfo == null)
        {
            NDebug.LogError("buildinfo is null");
            return;
        }
        Simulator.BattlePlayer battlePlayer = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        if (battlePlayer == null)
        {
            NDebug.LogError("player {0} is null", NrTSingleton<CUser>.Instance.UID);
            return;
        }
        // Adds the make time, converted to frames with SIMULATOR_FPS, to the current frame. A make
        // time of 10 at 20 frames per second from frame 100 gives 300.
        int serverSyncFrame = (int)(battlePlayer.GetBuildingMakeTime(buildInfo) * GameDef.SIMULATOR_FPS) + SimBattleStage.simulator.curSimFrame;
        SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimAddBuilding(SimBattleStage.simulator.curSimFrame + GameDef.SIMULATOR_SYNC_DELAY, serverSyncFrame, NrTSingleton<CUser>.Instance.UID, 0, (short)posX, (short)posY, send_kind, 1, 0, 0, 0, 1, false));
    }

    void _Send_GS_PVP_BUILD_REQ(long send_idx, int send_kind, int buildingLevel, short posX, short posY)
    {
        // Carries the room, the placeholder IDX, the kind, the level and the cell position. The
        // client frame is the current frame plus SIMULATOR_SYNC_DELAY.
        PROTOCOL.GAME.GS_PVP_BUILD_REQ pvp_req = new PROTOCOL.GAME.GS_PVP_BUILD_REQ();
        pvp_req.i32RoomID = SimBattleStage.battleRoom.RoomID;
        pvp_req.i64IDX = send_idx;

        pvp_req.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + GameDef.SIMULATOR_SYNC_DELAY;
        pvp_req.i32BuildKind = send_kind;
        pvp_req.i32BuildLevel = buildingLevel;
        pvp_req.i16PosX = (short)posX;
        pvp_req.i16PosY = (short)posY;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_BUILD_REQ, pvp_req);
    }

    void Drag_BuildFailed(CTerritoryBuilding building, long send_idx, int errorNum)
    {
        // Shorthand that passes a_bIsSucceed as true.
        Drag_BuildFailed(building, send_idx, true, errorNum);
    }

    void Drag_BuildFailed(CTerritoryBuilding building, long send_idx, bool a_bIsSucceed, int errorNum)
    {
        // Undoes a drag: removes the building with send_idx and clears the selection. If the
        // dialog has a scroll view, it then re-enables it, drops camera drag mode and re-enables
        // panel drag events; without one those steps are skipped.
        m_bIsDrawBuilding = false;
        m_fLastDragPos = 0;

        // 건물 건설을 실패했으니 더이상 보이지 않도록 한다.
        DeleteBuilding(send_idx);
        NrTSingleton<TSelectBuildingManager>.Instance.SelectObjList.Clear();
        NrTSingleton<TSelectBuildingManager>.Instance.SelectObj = null;

        AttackMainPvPDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)");
        UIScrollView scrollView = dlg.GetScrollView();

        if (null == scrollView)
        {
            return;
        }

        scrollView.enabled = true;
        scrollView.RestrictWithinBounds(false);

        MainCameraController mainCamera = GlobalFunc.GetCamera();
        if (null != mainCamera)
        {
            mainCamera.SetDragMode(MainCameraController.eDragMode.None);
        }

        SetDragPanelEvent(true);
    }

    public void BuildFailed()
    {
        // Removes the selected building's entry and clears the selection list; SelectObj itself is
        // not assigned here.
        if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj != null)
            DeleteBuilding(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX);

        NrTSingleton<TSelectBuildingManager>.Instance.SelectObjList.Clear();
    }

    // 건물을 선택 한다
    public void OnSelect()
    {
        // Refused while a building is already selected, when no IDX was prepared, or when that IDX
        // is already in the list.
        if (GetSelectedBuilding() != null)
        {
            return;
        }

        if (0 >= _selectedBuildingIDX)
        {
            NDebug.Log("0 >= _selectedBuildingIDX");
            return;
        }

        if (GetBuilding(_selectedBuildingIDX) != null)
        {
            NDebug.Log("null != GetBuilding(_selectedBuildingIDX");
            return;
        }

        // 서버의 데이터로 건물을 추가 한다
        CTerritoryBuilding bb = AddBuilding(-1, _reservedKind, 0, _reservedLevel, 0, 0);
        // The placeholder is added under IDX -1 at cell (0, 0), then given a scene object, and fog
        // revealing is turned off on it while it is being placed.
        if (null != bb)
        {
            TBuildingObj building11 = TObjectManager.CreateBuilding(NrTSingleton<CUser>.Instance.UID, -1
                , bb.IDX, bb.cell.X, bb.cell.Y, bb.kind, bb.subkind, bb.level, true, true, (int)GameDef.GetBattleType(SimBattleStage.battleRoom.Type), true);
            building11.kind = bb.kind;
            bb.SetObject(building11);

            _buildingHpLevel = _reservedLevel;

            bb.hplevel = _buildingHpLevel;

            // 건설중에는 안개 효과를 꺼둔다
            if (building11 != null && building11.baseGO != null)
            {
                FOWRevealer fow = building11.baseGO.GetComponent<FOWRevealer>();
                fow.isActive = false;
            }

            building11.ShowGrid(true);
        }

        // 임시 건물의 IDX로부터 건물을 찾는다
        CTerritoryBuilding building = GetBuilding(-1);
        // If AddBuilding failed, nothing is selected and the drag mode is unchanged.
        if (null == building)
        {
            return;
        }

        // 드래그 모드를 건물 선택으로 돌린다 (카메라가 건물을 이동시킴)
        MainCameraController mainCamera = GlobalFunc.GetCamera();
        if (null != mainCamera)
        {
            mainCamera.SetDragMode(MainCameraController.eDragMode.PickBuilding);
        }

        // 건물을 선택한다
        NrTSingleton<TSelectBuildingManager>.Instance.SelectBuilding(building.buildingObj);

        // 선택된 건물의 IDX를 초기화 한다
        _selectedBuildingIDX = 0;

        // 버튼을 눌렀다 (MainCameraController.cs에서 LocalPosToHex로 건물 길찾기를 처리하지 않게 한다)
        _isUIEvent = true;
    }

    public void DeleteBuilding(long BIDX)
    {
        // A building not in the list still has any object with that IDX removed through
        // TObjectManager. A listed one is released first if selected, then removed from the list
        // with its object.
        CTerritoryBuilding building = GetBuilding(BIDX);
        if (null == building)
        {
            TObjectManager.DeleteBuilding(BIDX);
            return;
        }

        // 선택된 건물일경우 풀어준다
        if (building == GetSelectedBuilding())
        {
            ReleaseSelectedBuilding();
        }

        // 리스트에서 제거한다
        DeleteBuildingList(building);
    }

    private bool DeleteBuildingList(CTerritoryBuilding building)
    {
        // Logs and returns false for an IDX that is not in the list.
        if (!_buildingList.ContainsKey(building.IDX))
        {
            NDebug.LogError("not Contain Key");
            return false;
        }

        // 건물 매니져에서 제거
        _buildingList.Remove(building.IDX);

        // 건물에 대한 오브젝트 제거
        TObjectManager.DeleteBuilding(building.IDX);
        return true;
    }

    /// <summary>
    /// mcode에 해당하는 건물을 posX, posY에 배치시킨다 - idx는 고유ID values로 입력이 들어오면 구별을 못함
    /// 예) 건물을 지어주고 나서 시뮬레이터 명령으로 배치할 때
    /// </summary>
    public CTerritoryBuilding AddBuilding(long idx, int kind, int subkind, int level, int posX, int posY)
    {
        // Uses the PVP info type when no battle room exists. An unknown kind or a cell outside the
        // territory map returns null with nothing added. New buildings start in BUILDED status
        // with zero collect counts.
        NrBuildingInfoType type = NrBuildingInfoType.PVP;
        if (SimBattleStage.battleRoom != null)
            type = NrTSingleton<TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);

        NrBuildingInfo building = NrTSingleton<TableBuildingInfo>.Instance.Get(kind, type);
        if (null == building)
        {
            NDebug.Log("Kind를 찾을 수 없습니다. = {0}", kind);
            return null;
        }

        CTerritoryBuilding territoryBuilding = new CTerritoryBuilding();
        MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(posX, posY);
        if (null == cell)
        {
            NDebug.Log("허용되지 않는 셀 좌표입니다. = {0}, {1}", posX, posY);
            return null;
        }

        territoryBuilding.Set(idx, kind, subkind, level, cell, CTerritoryBuilding.Status.BUILDED, 0, 0, 0);
        territoryBuilding.SetCollectCount(0, 0);

        // 건물 관리자에 추가한다
        AddBuildingList(territoryBuilding);

        return territoryBuilding;
    }

    /// <summary>
    /// A duplicate IDX is logged and refused, and the earlier entry stays in place.
    /// </summary>
    private bool AddBuildingList(CTerritoryBuilding building)
    {
        // 이미 관리중인 건물이다
        if (_buildingList.ContainsKey(building.IDX))
        {
            NDebug.Log("이미 생성되어있는 건물입니다.");
            return false;
        }

        _buildingList.Add(building.IDX, building);
        return true;
    }

    void SetDragPanelEvent(bool isEnable)
    {
        AttackMainPvPDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)");
        if (null != dlg)
        {
            dlg.SetDragPanelEvent(isEnable);
        }
    }

    /// <summary>
    /// The item methods pass elapsedTime, the battle time from the last Update, as the cooldown
    /// clock. The worker must first be set through set_itemworker or set_questitemworker.
    /// </summary>
    public bool can_use_item(int itemkind, int itemlevel, bool supported)
    {
        return itemworker.can_use_item(itemkind, itemlevel, supported, elapsedTime);
    }

    public void use_item(int itemkind, int itemlevel, bool supported)
    {
        itemworker.use_item(itemkind, itemlevel, supported, elapsedTime);
    }

    public bool can_use_questitem(int itemkind, int itemlevel, bool supported)
    {
        return questitemworker.can_use_item(itemkind, itemlevel, supported, elapsedTime);
    }

    public void use_questitem(int itemkind, int itemlevel, bool supported)
    {
        questitemworker.use_item(itemkind, itemlevel, supported, elapsedTime);
    }

    /// <summary>
    /// Returns false without an item worker or without a selected item kind above 0. The check is
    /// made with supported false.
    /// </summary>
    public bool ReadyUseItem()
    {
        if (itemworker == null)
            return false;

        if (BattleRoomViewer.SelectedItemKind <= 0)
            return false;

        int kind = BattleRoomViewer.SelectedItemKind;
        int level = BattleRoomViewer.SelectedItemLevel;

        bool supported = false;

        return itemworker.can_use_item(kind, level, supported, elapsedTime);
    }

    /// <summary>
    /// Method: 리필하는 모든 처리를 한다 (유닛소환 위치로 소환)
    /// </summary>
    public void BattleRefill()
    {
    }

    public void ShowBuildArea(bool show)
    {
    }

	/// <summary>
	/// In siege battles UpdateCheckGlobalCamera resets alertAttackAlarmCnt to 0 once the camera
	/// target comes within 17 units of alertAttackAlarmPos.
	/// </summary>
	public int alertAttackAlarmCnt;
	public Vector3 alertAttackAlarmPos = Vector3.zero;
	/// <summary>
	/// Next Time.time at which UpdateCheckGlobalCamera may run; each run pushes it 0.5 s ahead.
	/// </summary>
	public float lastCamUpdateTime;
	// 카메라 화면에 출력된 오브젝트들을 세팅 및 표시한다
	public void UpdateCheckGlobalCamera()
	{
		if (lastCamUpdateTime > Time.time)
			return;
		
		if (SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
		{
			if (alertAttackAlarmCnt > 0)
			{
				float posDist = NkArithmeticF.Distance2DFromVec3(m_goCamtarget.transform.position, alertAttackAlarmPos);
				if (posDist < 17)
				{
					alertAttackAlarmCnt = 0;
				}
			}
		}
		
		lastCamUpdateTime = Time.time + 0.5f; 
	}

	/// <summary>
	/// Values from the previous PerformanceCheck call that the next call compares against.
	/// </summary>
	float preFps;
	int prePathFindCnt;
	long preGCMemory;

	const int UPDATE_BATTLEROOM_CNT = 50;

	const int UPDATE_CHECKSHOWUNIT_CNT = 50;

	UILabel frameCntLabel;

	public void ShowFrameCnt()
	{
	}

    /// <summary>
    /// The unit, building, effect and terrain flags record the hidden state: true means their Dbg_
    /// toggle has switched the related roots off.
    /// </summary>
    public bool dbgShowInterface;
    public bool dbgShowUnit;
    public bool dbgShowBuilding;
    public bool dbgShowEffect;
    public bool dbgShowTerrain;
    public bool dbgBlackSheepWall;
    /// <summary>
    /// Scene roots are found by name on first use and cached in these fields.
    /// </summary>
    GameObject dbgUnitRoot;
    GameObject dbgHeadUp;
    GameObject dbgBuildingRoot;
    GameObject dbgBulletRoot;
    GameObject dbgEffectRoot;
    GameObject dbgObstacle;
    GameObject dbgTileBlockRoot;
    GameObject dbgNaturalObject;
    GameObject dbgForrow_ground;
    GameObject dbgTerrain_pvp_08;
    GameObject dbgLight;
    GameObject dbgEff;

    public void Dbg_StopShowInterface()
    {
        dbgShowInterface = !dbgShowInterface;
    }

    /// <summary>
    /// Flips the flag and sets the unit root's active state to its inverse.
    /// </summary>
    public void Dbg_StopShowUnit()
    {
        if (dbgUnitRoot == null)
            dbgUnitRoot = GameObject.Find("@Unit Root");
        if (dbgHeadUp == null)
            dbgHeadUp = GameObject.Find("@HeadUp");

        dbgShowUnit = !dbgShowUnit;
        dbgUnitRoot.SetActive(!dbgShowUnit);
    }

    public void Dbg_StopShowBuilding()
    {
        if (dbgBuildingRoot == null)
            dbgBuildingRoot = GameObject.Find("@Building Root");

        dbgShowBuilding = !dbgShowBuilding;
        dbgBuildingRoot.SetActive(!dbgShowBuilding);
    }

    /// <summary>
    /// Either root may be missing; each is switched only if it was found.
    /// </summary>
    public void Dbg_StopShowEffect()
    {
        if (dbgBulletRoot == null)
            dbgBulletRoot = GameObject.Find("@Bullet");
        if (dbgEffectRoot == null)
            dbgEffectRoot = GameObject.Find("@InstantObject");

        dbgShowEffect = !dbgShowEffect;

        if (dbgBulletRoot != null)
            dbgBulletRoot.SetActive(!dbgShowEffect);
        if (dbgEffectRoot != null)
            dbgEffectRoot.SetActive(!dbgShowEffect);
    }

    /// <summary>
    /// All seven objects are looked up once, then switched together, each one active while terrain
    /// is shown.
    /// </summary>
    public void Dbg_StopShowTerrain()
    {
        if (dbgObstacle == null)
            dbgObstacle = GameObject.Find("@Obstacles");
        if (dbgTileBlockRoot == null)
            dbgTileBlockRoot = GameObject.Find("@TileBlockRoot");
        if (dbgNaturalObject == null)
            dbgNaturalObject = GameObject.Find("@NaturalObject");
        if (dbgForrow_ground == null)
            dbgForrow_ground = GameObject.Find("furrow_ground");
        if (dbgTerrain_pvp_08 == null)
            dbgTerrain_pvp_08 = GameObject.Find("terrain_pvp_09");
        if (dbgLight == null)
            dbgLight = GameObject.Find("default_light");
        if (dbgEff == null)
            dbgEff = GameObject.Find("@eff");

        dbgShowTerrain = !dbgShowTerrain;
        bool show = !dbgShowTerrain;

        dbgObstacle.SetActive(show);
        dbgTileBlockRoot.SetActive(show);
        dbgNaturalObject.SetActive(show);
        dbgForrow_ground.SetActive(show);
        dbgTerrain_pvp_08.SetActive(show);
        dbgLight.SetActive(show);
        dbgEff.SetActive(show);
    }

    /// <summary>
    /// Toggles the room AI between stopped and running, based on its current active state.
    /// </summary>
    public void Dbg_StopAiAIbehavior()
    {
        if (SimBattleStage.battleRoom.AIbehavior.GetAiActiveState())
            SimBattleStage.battleRoom.AIbehavior.Stop();
        else
            SimBattleStage.battleRoom.AIbehavior.Resume();
    }

    public void Dbg_StopAiBattleUnit()
    {
        SimBattleStage.battleRoom.dbgStopAiBattleUnit = !SimBattleStage.battleRoom.dbgStopAiBattleUnit;
    }

    public void Dbg_StopAiMoveTo()
    {
        SimBattleStage.battleRoom.dbgStopAiMoveTo = !SimBattleStage.battleRoom.dbgStopAiMoveTo;
    }

    /// <summary>
    /// Flips cpuPause on each CPU-mode player separately, so players that started in different
    /// states stay opposite.
    /// </summary>
    public void Dbg_StopAiCpuAi()
    {
        foreach (BattlePlayer player in SimBattleStage.battleRoom.GetPlayerDic().Values)
        {
            if (player.cpuMode)
                player.battleCPU.cpuPause = !player.battleCPU.cpuPause;
        }
    }

    /// <summary>
    /// Spawns at the camera target's x and z.
    /// </summary>
    public void Dbg_MakeUnit(long _uid, int _kind)
    {
        Vector3 pos = m_goCamtarget.transform.position;
        SimBattleStage.battleRoom.DbgMakeUnit(_uid, _kind, pos.x, pos.z);
    }

    /// <summary>
    /// Spawns num by num units on a square of 1-unit steps around the camera target. num 4 at
    /// (10.3, 20.7) starts at (8, 18) after truncation and covers x 8 to 11 and z 18 to 21.
    /// </summary>
    public void Dbg_MakeUnitGrid(long _uid, int _kind, int num)
    {
        Vector3 pos = m_goCamtarget.transform.position;
        pos.x = (int)(pos.x - num * 0.5f);
        pos.z = (int)(pos.z - num * 0.5f);

        for (int x = 0; x < num; ++x)
        {
            for (int z = 0; z < num; ++z)
                SimBattleStage.battleRoom.DbgMakeUnit(_uid, _kind, pos.x + x, pos.z + z);
        }
    }

    public void Dbg_ShowFogSight(int teamid)
    {
        SimBattleStage.battleRoom.SetDbgFogSightTeamID(teamid);
    }

    public void Dbg_UnitCreate()
    {
        SimBattleStage.battleRoom.DbgUnitSetting();
    }

    /// <summary>
    /// FlagFOW becomes 0 while the toggle is on and 1 while it is off.
    /// </summary>
    public void Dbg_BlackSheepWall()
    {
        dbgBlackSheepWall = !dbgBlackSheepWall;
        FOWSystem.instance.FlagFOW = dbgBlackSheepWall ? 0 : 1;
    }

    public void Dbg_CpuMode()
    {
        BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        player.SetCPUMode("pvpcpu");
    }

    public void Dbg_CpuAttack()
    {
        foreach (BattlePlayer player in SimBattleStage.battleRoom.GetPlayerDic().Values)
        {
            if (player.cpuMode)
                player.battleCPU.ATTACK_TARGET(100000d);
        }
    }

    /// <summary>
    /// Sets every unit, building and tech time in the live tables to 1. ResetMakeTimeInfo restores
    /// them from the Initialize snapshot.
    /// </summary>
    public void Dbg_FastMake()
    {
        foreach (NrPvPMakeUnitInfo info in NrTSingleton<TablePvPMakeUnitInfo>.Instance.GetUnitList(SimBattleStage.battleRoom.Type).Values)
        {
            info.firstmaketime = 1f;
            info.makeTime = 1f;
            info.RemainTime = 1f;
        }

        foreach (NrPvpBuilding info in NrTSingleton<TablePvpBuildingInfo>.Instance.GetTable().Values)
            info.maketime = 1;

        foreach (NrPvpTech info in NrTSingleton<TablePvpTech>.Instance.GetTable().Values)
            info.upgrade_time = 1f;
    }

    /// <summary>
    /// Sets every magic reuse time in the room's table to 3; no snapshot of these times is kept in
    /// this class.
    /// </summary>
    public void Dbg_FastMagic()
    {
        foreach (NrMagicInfo info in NrTSingleton<TableMagicInfo>.Instance.GetTable(SimBattleStage.battleRoom.Type).Values)
            info.REUSETIME = 3f;
    }

    public void Dbg_ClinetImmortal(long uid)
    {
        SimBattleStage.battleRoom.DbgUserImmortal(uid);
    }

    public void Dbg_AllImmortal()
    {
        foreach (long uid in SimBattleStage.battleRoom.GetPlayerDic().Keys)
            SimBattleStage.battleRoom.DbgUserImmortal(uid);
    }

    public void Dbg_Victory(long uid)
    {
        SimBattleStage.battleRoom.DbgVictory(uid);
    }

    public void Dbg_Defeat(long uid)
    {
        SimBattleStage.battleRoom.DbgDefeat(uid);
    }

    public void Dbg_KillUnit(short unitID)
    {
        SimBattleStage.battleRoom.DbgKillUnit(unitID);
    }

    public void Dbg_KillOtherUnit(long uid)
    {
        SimBattleStage.battleRoom.DbgKillOtherUnit(uid);
    }

    public void Dbg_KillUserUnit(long uid)
    {
        SimBattleStage.battleRoom.DbgKillUserUnit(uid);
    }

    public void Dbg_KillOtherBuilding(long uid)
    {
        SimBattleStage.battleRoom.DbgKillOtherBuilding(uid);
    }

    /// <summary>
    /// Sets dbgNonMagic on every CPU-mode player; this class has no call that sets it back.
    /// </summary>
    public void Dbg_CpuNonMagic()
    {
        foreach (BattlePlayer player in SimBattleStage.battleRoom.GetPlayerDic().Values)
        {
            if (player.cpuMode)
                player.dbgNonMagic = true;
        }
    }

    /// <summary>
    /// Activates each child of the instant-object root within 20 units of the camera target on the
    /// x/z plane and deactivates the rest.
    /// </summary>
    public void CheckShoweEffect()
    {
        for (int i = 0; i < InstantObjectManager.GetRoot().gameObject.transform.childCount; ++i)
        {
            Transform trans = InstantObjectManager.GetRoot().gameObject.transform.GetChild(i);
            float posDist = NkArithmeticF.Distance2DFromVec3(m_goCamtarget.transform.position, trans.position);
            if (posDist < 20)
            {
                trans.gameObject.SetActive(true);
            }
            else
            {
                trans.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns true when the fog system is absent or switched off, so callers treat play without
    /// fog as fully explored.
    /// </summary>
    public bool CheckFogExplored(Vector3 pos)
    {
        if (FOWSystem.instance != null && FOWSystem.instance.activateFog == true)
        {
            if (FOWSystem.instance.IsExplored(pos) == false)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Same rule as CheckFogExplored, but tests current visibility instead of past exploration.
    /// </summary>
    public bool CheckFogVisible(Vector3 pos)
    {
        if (FOWSystem.instance != null && FOWSystem.instance.activateFog == true)
        {
            if (FOWSystem.instance.IsVisible(pos) == false)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Only in DEV rooms. For OBJECT types the culling flag means shown: an explored object in
    /// range is shown once and stays shown until it leaves the radius. For other units the flag
    /// means culled, and it is cleared only when the unit is visible through fog and alive.
    /// </summary>
    public void CheckShowUnit()
    {
        if (SimBattleStage.battleRoom.Type != SimBattleRoom.eType.DEV)
            return;

        BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);

        for (int i = 0; i < listUnits.Count; ++i)
        {
            BattleUnitViewer viewer = listUnits[i];
            TBaseObj obj = viewer.get_obj();
            if (viewer == null || obj == null || obj.baseGO == null || obj.createFinish == false)
                continue;

            // Objects whose base object is missing or not yet created are skipped.
            if (obj.unitType == GameDef.eUnitType.OBJECT)
            {
                float posDist = NkArithmeticF.Distance2DFromVec3(m_goCamtarget.transform.position, obj.CenterPos);

                if (posDist < CheckShowUnitCullingDist)
                {
                    if (viewer.GetCullingFlag() == false &&
                        CheckFogExplored(obj.CenterPos) == true &&
                        obj.baseGO != null)
                    {
                        bool showme = true;
                        // An enemy trap stays hidden until its isUpgrade is true, while own-team
                        // traps show. In observe mode traps are shown regardless.
                        if (GameDef.IsTrap(obj.kind) == true)
                        {
                            BattlePlayer objOwner = SimBattleStage.battleRoom.GetPlayer(obj.owner_uid);
                            if (player != null && (player.teamID != objOwner.teamID) && ((TBuildingObj)obj).isUpgrade == false)
                            {
                                showme = false;
                            }
                        }
                        if (showme == true)
                        {
                            viewer.SetCullingFlag(true);
                            viewer.Show(true);
                        }

                        if (NrTSingleton<CUser>.Instance.IsObserveMode == true)
                        {
                            if (GameDef.IsTrap(obj.kind) == true)
                            {
                                viewer.SetCullingFlag(true);
                                viewer.Show(true);
                            }
                        }
                    }
                }
                else if (viewer.GetCullingFlag() == true)
                {
                    viewer.SetCullingFlag(false);
                    viewer.Show(false);
                }
            }
            else
            {
                float posDist = NkArithmeticF.Distance2DFromVec3(m_goCamtarget.transform.position, viewer.get_obj().CenterPos);

                if (posDist < CheckShowUnitCullingDist)
                {
                    if (viewer.GetCullingFlag() == true &&
                        CheckFogVisible(obj.CenterPos) == true &&
                        obj.objectState == TBaseObj.eObjState.Live)
                    {
                        viewer.SetCullingFlag(false);

                        // 캐릭터
                        if (GameDef.IsGeneral(obj.kind) == true || GameDef.IsWorker(obj.kind) == true)
                        {
                            // Re-enables the children of generals and workers, except the general
                            // trail and cast effects. UnitCulling then gets isCasting, so a unit
                            // in the Casting state keeps full animation.
                            bool isCasting = false;

                            for (int c = 0; c < obj.baseGO.gameObject.transform.childCount; ++c)
                            {
                                Transform childGO = obj.baseGO.gameObject.transform.GetChild(c);
                                if (childGO.name == "Trail_general(Clone)")
                                    continue;
                                if (childGO.name.Contains("eff_cast_") == true)
                                    continue;

                                if (childGO.gameObject.activeSelf == false)
                                {
                                    childGO.gameObject.SetActive(true);
                                }
                            }

                            if (viewer.GetState() == "Casting")
                                isCasting = true;

                            // 카메라밖이어도 공격중인 유닛은 풀 애니로 표시한다.
                            ((TUnitObj)obj).UnitCulling(isCasting);

                            // Animation restarts unless the unit is in the Outward animation.
                            if (((TUnitObj)obj).unitAnimation != GameDef.eAni.Outward)
                            {
                                ((TUnitObj)obj).PlayAnimation();
                            }
                        }
                    }
                }
                else
                {
                    // Leaving the radius sets the culled flag once and, for generals and workers,
                    // deactivates every child object.
                    if (viewer.GetCullingFlag() == false)
                    {
                        viewer.SetCullingFlag(true);
                        // 캐릭터
                        if (GameDef.IsGeneral(obj.kind) == true || GameDef.IsWorker(obj.kind) == true)
                        {
                            for (int c = 0; c < obj.baseGO.gameObject.transform.childCount; ++c)
                            {
                                Transform childGO = obj.baseGO.gameObject.transform.GetChild(c);
                                if (childGO.gameObject.activeSelf == true)
                                {
                                    childGO.gameObject.SetActive(false);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs only in RTS, with a local player, outside observe mode and with a visible dialog. In
    /// observe mode UpdateMainUI passes the observer dialog, and this method returns before the
    /// cast.
    /// </summary>
    public void UpdateMainPvPUI(UIForm MainUIDlg)
    {
        if (!BattleRoomViewer.IsRTS)
            return;

        BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        if (player == null)
            return;

        if (NrTSingleton<CUser>.Instance.IsObserveMode)
            return;

        AttackMainPvPDlg dlg = (AttackMainPvPDlg)MainUIDlg;

        if (dlg == null || !dlg.Visible)
            return;

        dlg.UpdateMainPvPUI(SimBattleStage.battleRoom.WinScore, 0, player.GetAmount(), 0, ref PvPUI_showResource, (float)elapsedTime);
    }

    /// <summary>
    /// Passed by ref every frame, so the dialog can keep a value across calls.
    /// </summary>
    int PvPUI_showResource = 0;

    /// <summary>
    /// Runs once per battle. It hides the find-enemy button, shows gold boxes, plays the start
    /// effect unless a tutorial is running, and outside TOWNLOAD01 plays the start sound and sets
    /// the countdown text.
    /// </summary>
    public void ShowStartNormalBattle()
    {
        if (isshowedbattlestart)
            return;

        isshowedbattlestart = true;

        UpdateFindEnemyBtn(false);

        ShowGoldBox();

        if (!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
            string effPath = string.Format("Prefabs/Effects/eff_ui_battlestart");
            Vector3 position = Vector3.zero;

            InstantObjectManager.Make(effPath, position, 5f);
        }

        if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.TOWNLOAD01)
        {
            AudioManager.Instance.PlayUI(UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New7", "UI Root (2D)").UIObject, "ETC/UI_BATTLE_START", AudioManager.ePlayType.NONE);

            AttackMainDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New7", "UI Root (2D)");
            if (null != dlg)
            {
                dlg.SetCountDownText(ValtaNix.NTextManager.Instance.GetText("System", 57));
                dlg.SetPlunderGradeBonusGold(false);
            }
        }
    }

    // Guild 멀티플레이 시작 알림용
    public void ShowStartGuildBattle(BattlePlayer Offense, BattlePlayer Defense)
    {
        // Uses the same once-only latch as the normal start. Here the sound and text are skipped
        // in replays rather than in TOWNLOAD01.
        if (isshowedbattlestart == true)
            return;

        isshowedbattlestart = true;

        UpdateFindEnemyBtn(false);

        if (!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
            string effPath = string.Format("Prefabs/Effects/eff_ui_battlestart");
            Vector3 position = Vector3.zero;

            InstantObjectManager.Make(effPath, position, 5f);
        }

        if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.REPLAY10)
        {
            AudioManager.Instance.PlayUI(UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New7", "UI Root (2D)").UIObject, "ETC/UI_BATTLE_START", AudioManager.ePlayType.NONE);

            AttackMainDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New7", "UI Root (2D)");
            if (null != dlg)
            {
                dlg.SetCountDownText(NrTSingleton<ValtaNix.NTextManager>.Instance.GetText("System", 57));
            }
        }

        //Guild 멀티플레이 설정 메시지
        PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_START_BATTLE_REQ req = new PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_START_BATTLE_REQ();

        // Tells the server the offense and defense players and their nicknames, with frame
        // SimFrame + SIMULATOR_SYNC_DELAY.
        req.i64OffenserUID = SimBattleStage.battleRoom.GetOffensePlayer().uid;
        req.i64DefenserUID = SimBattleStage.battleRoom.GetDefensePlayer().uid;

        TKString.StringChar(SimBattleStage.battleRoom.GetOffensePlayer().NickName, ref req.OffenserNickName);
        TKString.StringChar(SimBattleStage.battleRoom.GetDefensePlayer().NickName, ref req.DefenserNickName);

        req.i32Frame = SimBattleStage.battleRoom.SimFrame + GameDef.SIMULATOR_SYNC_DELAY;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_SIEGEGUILDBATTLE_START_BATTLE_REQ, req);
    }

    /// <summary>
    /// Called every Update in replays to show the room's remaining play time.
    /// </summary>
    public void UpdateMainReplayUI()
    {
        ReplayNoticeDlg dlg = UIFormManager.Instance.GetUIForm<ReplayNoticeDlg>("ReplayNotice_New2", "UI Root (2D)");
        dlg.set_left_time((float)SimBattleStage.battleRoom.LeftPlayTime);
    }

    /// <summary>
    /// Needs the local player. Feeds the dialog the defender name, time left, run and end state,
    /// loot, resource total, break fraction and win score.
    /// </summary>
    public void UpdateMainGenerallUI()
    {
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TOWNLOAD01)
            return;

        AttackMainDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New7", "UI Root (2D)");
        if (null != dlg)
        {
            BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
            if (player != null)
                dlg.UpdateMainGenerallUI(SimBattleStage.battleRoom.DefNickName, (float)SimBattleStage.battleRoom.LeftPlayTime, SimBattleStage.battleRoom.IsBattleRun, SimBattleStage.battleRoom.IsBattleEnd, player.LootAmount, SimBattleStage.battleRoom.ResourceTotal, (float)myBreakPercent, SimBattleStage.battleRoom.WinScore);
        }
    }

    /// <summary>
    /// In RTS the observer or PvP dialog is picked by observe mode. FindUIForm may give null, which
    /// UpdateMainPvPUI tolerates.
    /// </summary>
    public void UpdateMainUI()
    {
        if (BattleRoomViewer.IsRTS)
        {
            UIForm _dlg = null;

            if (NrTSingleton<CUser>.Instance.IsObserveMode)
            {
                _dlg = UIFormManager.Instance.FindUIForm<PVP_ObserveMainDlg>("pvp_specmode2");
            }
            else
            {
                _dlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP11");
            }

            UpdateMainPvPUI(_dlg);
        }
        else
        {
            UpdateMainGenerallUI();
        }
    }

    /// <summary>
    /// Each list is looked up only while unset: BATTLE11 searches under the UI anchor, and other
    /// scenes search the whole scene by name.
    /// </summary>
    public void AttachMinimapObject()
    {
        if (enableMinimap)
        {
            if (minimapobjectlist != null)
            {
            }
            else
            {
                if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.BATTLE11)
                    minimapobjectlist = NkUtil.GetChild(UIFormManager.Inst.uiAnchor, "@MinimapObjectList");
                else
                    minimapobjectlist = GameObject.Find("@MinimapObjectList");
            }

            if (minimapEffectList != null)
            {
            }
            else
            {
                if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.BATTLE11)
                    minimapEffectList = NkUtil.GetChild(UIFormManager.Inst.uiAnchor, "@MinimapEffectList");
                else
                    minimapEffectList = GameObject.Find("@MinimapEffectList");
            }
        }
    }

    /// <summary>
    /// Destroys every child of both lists. Object.Destroy takes effect after the current frame, so
    /// childCount stays the same during the loop and the index walk reaches every child.
    /// </summary>
    public void ReleaseMinimapObject()
    {
        if (minimapobjectlist != null)
        {
            NDebug.Log("OnExit childCount = " + minimapobjectlist.transform.childCount);

            for (int i = 0; i < minimapobjectlist.transform.childCount; ++i)
            {
                Transform trans = minimapobjectlist.transform.GetChild(i);
                if (null == trans)
                {
                    continue;
                }

                GameObject.Destroy(trans.gameObject);
            }
        }

        if (minimapEffectList != null)
        {
            for (int i = 0; i < minimapEffectList.transform.childCount; ++i)
            {
                Transform trans = minimapEffectList.transform.GetChild(i);
                if (null == trans)
                {
                    continue;
                }

                GameObject.Destroy(trans.gameObject);
            }
        }
    }

    public void InitWinRate()
    {
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TOWNLOAD01)
            return;

        AttackMainDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New7", "UI Root (2D)");

        if (null != dlg)
        {
            dlg.InitWinRate();
        }
    }

    public void ShowGoldBox()
    {
        foreach (BattleUnitViewer element in dicUnits.Values)
        {
            element.ShowGoldBox();
        }
    }

    /// <summary>
    /// TOWNLOAD01 has no battle dialog, so the call is skipped there.
    /// </summary>
    public void UpdateFindEnemyBtn(bool IsActive)
    {
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TOWNLOAD01)
            return;

        AttackMainDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New7", "UI Root (2D)");

        if (null != dlg)
        {
            dlg.SetActiveFindEnemyButton(IsActive);
        }
    }

    /// <summary>
    /// Skipped in TOWNLOAD01 and in RTS play.
    /// </summary>
    public void UpdateDropoutBtn(bool IsActive)
    {
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TOWNLOAD01)
            return;

        if (BattleRoomViewer.IsRTS)
            return;

        AttackMainDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New7", "UI Root (2D)");

        if (null != dlg)
        {
            dlg.UpdateDropoutBtn(IsActive);
        }
    }

    public void UpdateUI_ItemCooltime()
    {
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TOWNLOAD01)
            return;

        if (item_cooltime_update_data.Count == 0)
            return;

        AttackMainDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New7", "UI Root (2D)");

        if (null != dlg)
        {
            dlg.UpdateUI_ItemCooltime(ref item_cooltime_update_data, (float)elapsedTime);
        }
    }

    /// <summary>
    /// RTS only. Shows the local player's total unit space against its maximum capacity.
    /// </summary>
    public void PVP_DropLimit()
    {
        if (!BattleRoomViewer.IsRTS)
            return;

        BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        if (null == player)
            return;
        int unit_count = player.GetTotalUnitSpace();
        int max_count = player.MaxCapacity;

        AttackMainPvPDlg dlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP11");
        if (null != dlg)
        {
            dlg.PVP_DropLimit(unit_count, max_count);
        }
    }

    public void COC_DropLimit()
    {
    }

    private GameObject GeneralUI;
    private UISprite GeneralSpr_Face;
    private UILabel GeneralName;

    /// <summary>
    /// Outside RTS, closes the selected-unit dialog and, except in TOWNLOAD01, resets the countdown
    /// text.
    /// </summary>
    public void InitializeGeneralUI()
    {
        if (BattleRoomViewer.IsRTS)
            return;

        UIFormManager.Instance.CloseUIForm<SelectedUnitDlg>("Attackmain_New2_SelectedUnit");

        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TOWNLOAD01)
            return;

        //시간판 초기화.
        AttackMainDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New7", "UI Root (2D)");
        if (null != dlg)
        {
            dlg.SetCountDownText(ValtaNix.NTextManager.Instance.GetText("System", 56));
        }
    }

    public void ShowRangeAllUnitUI(bool show)
    {
        ShowRangeAllSameKindUnitUI(show, -1);
    }

    /// <summary>
    /// kind -1 covers every kind. Resource objects, unfinished objects and units are skipped, so
    /// only buildings toggle their range and dummy range.
    /// </summary>
    public void ShowRangeAllSameKindUnitUI(bool show, int kind)
    {
        for (int i = 0; i < listUnits.Count; ++i)
        {
            if (listUnits[i] == null)
                continue;

            if (GameDef.IsResourceObject(listUnits[i].GetKind()))
                continue;

            if (listUnits[i].GetKind() != kind && kind != -1)
                continue;

            BattleUnitViewer viewer = listUnits[i];

            if (viewer == null)
                continue;

            TBaseObj obj = viewer.get_obj();

            if (obj == null || obj.baseGO == null || obj.createFinish == false)
                continue;


            TBaseObj targetObj = viewer.get_obj();

            if (targetObj is TUnitObj)
                continue;

            ((TBuildingObj)targetObj).ShowRange(show);

            ((TBuildingObj)targetObj).ShowDummyRange(show);
        }
    }

    public void ShowRotateAllUnitUI(bool show)
    {
        ShowRotateAllSameKindUnitUI(show, -1);
    }

    public void ShowRotateAllBuildingUI(bool show)
    {
        ShowRotateAllSameKindUnitUI(show, -2);
    }

    /// <summary>
    /// kind 0 or above picks one kind, -1 covers all kinds, and -2 keeps buildings only. Units
    /// toggle their rotate UI; buildings toggle range, dummy range and both rotate UIs.
    /// </summary>
    public void ShowRotateAllSameKindUnitUI(bool show, int kind)
    {
        for (int i = 0; i < listUnits.Count; ++i)
        {
            if (listUnits[i] == null)
                continue;

            if (GameDef.IsResourceObject(listUnits[i].GetKind()))
                continue;

            if (listUnits[i].GetKind() != kind && kind >= 0)
                continue;

            if (listUnits[i].isBuilding() == false && kind == -2)
                continue;

            BattleUnitViewer viewer = listUnits[i];

            if (viewer == null)
                continue;

            TBaseObj obj = viewer.get_obj();

            if (obj == null || obj.baseGO == null || obj.createFinish == false)
                continue;


            TBaseObj targetObj = viewer.get_obj();

            if (targetObj is TUnitObj)
                ((TUnitObj)targetObj).ShowRotateUI(show);
            else
			{
                ((TBuildingObj)targetObj).ShowRange(show);
			    ((TBuildingObj)targetObj).ShowDummyRange(show);
                ((TBuildingObj)targetObj).ShowRotateUI(show);
                ((TBuildingObj)targetObj).ShowPvPRotateUI(show);
            }
        }
    }

    public void ShowHeadUpAllBuildingUI(bool show)
    {
        ShowHeadUpAllSameKindBuildingUI(show, -1);
    }

    /// <summary>
    /// Uses the same kind filter as ShowRotateAllSameKindUnitUI. Only buildings show the head-up,
    /// at their own level.
    /// </summary>
    public void ShowHeadUpAllSameKindBuildingUI(bool show, int kind)
    {
        for (int i = 0; i < listUnits.Count; ++i)
        {
            if (listUnits[i] == null)
                continue;

            if (GameDef.IsResourceObject(listUnits[i].GetKind()))
                continue;

            if (listUnits[i].GetKind() != kind && kind >= 0)
                continue;

            if (listUnits[i].isBuilding() == false && kind == -2)
                continue;

            BattleUnitViewer viewer = listUnits[i];

            if (viewer == null)
                continue;

            TBaseObj obj = viewer.get_obj();

            if (obj == null || obj.baseGO == null || obj.createFinish == false)
                continue;

            TBaseObj targetObj = viewer.get_obj();
            if(targetObj is TBuildingObj)
                ((TBuildingObj)targetObj).ShowHeadpUp(show, targetObj.level);
        }
    }

    /// <summary>
    /// Turns the rotate UI off only for finished objects of kind 1018 that are units.
    /// </summary>
    public void OffRotateUICatapult()
    {
        for (int i = 0; i < listUnits.Count; ++i)
        {
            BattleUnitViewer viewer = listUnits[i];
            TBaseObj obj = viewer.get_obj();

            if (viewer == null || obj == null || obj.baseGO == null || obj.createFinish == false ||
                obj.kind != 1018)
                continue;

            TBaseObj targetObj = viewer.get_obj();

            if (targetObj is TUnitObj)
            ((TUnitObj)targetObj).ShowRotateUI(false);
        }
    }

    /// <summary>
    /// Turns the drop-limit range off for every finished object whose unitType is GENERAL.
    /// </summary>
    public void OffDropLimitRangeAllUnitUI()
    {
        for (int i = 0; i < listUnits.Count; ++i)
        {
            BattleUnitViewer viewer = listUnits[i];
            TBaseObj obj = viewer.get_obj();

            if (viewer == null || obj == null || obj.baseGO == null || obj.createFinish == false || obj.unitType != GameDef.eUnitType.GENERAL)
                continue;

            TBaseObj targetObj = viewer.get_obj();
            if (targetObj is TUnitObj)
                ((TUnitObj)targetObj).ShowDropLimitRange(false);
        }
    }
}
