/*
 * Holds the client-side state of the player's territory as a singleton. That state is buildings
 * keyed by IDX in BuildingDic and mirrored in BuildingList, unit groups keyed by unit kind, beacon
 * support and friend data, a fixed array of up to 20 natural objects, hunt units and the
 * TERRITORY_INFO record. Server packets feed it through SetTerritory, AddBuilding, AddUnitGroup
 * and the beacon Add methods, and Initialize clears most of it for a new load. The scene then
 * spawns game objects from the stored data through CreateAllBuildingObject or
 * CreateAllBuildingObjectExtend, then CreateAllUnitObject. Update refreshes building icons,
 * head-up counts and dialogs once more than 100 ticks of PublicMethod.time_inms have passed since
 * its last refresh. Most queries scan BuildingList linearly by kind, and many UI methods read
 * other singletons such as CUser, TableBuildingInfo and UIFormManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Teldetec.Framework.Stage;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using ValtaNix;
using BaseTable;
using Quest;

using P = PROTOCOL;

//---------------------------------------------------------------------------
#region [2012.07.18] ### HIGH ###
internal partial class CTerritory : NrTSingleton<CTerritory>
{
    #region # 피난처 건물 #
    /// <summary>
    /// Protection end time as sent by the server. Update shows the day-play-time popup only while
    /// it is 0, and LocalPush_ProtectTimeRelease subtracts the current server time from it to
    /// schedule a push.
    /// </summary>
    public long GuardTime;
    
    /// <summary>
    /// Map identifier taken from the territory packet; Initialize resets it to 0, and GetMapUniq
    /// feeds it to the ground table and the first-building table.
    /// </summary>
    public Int16 MapUniq;

    #endregion

    #region # Building & Unit 정보 #
    /// <summary>
    /// Lookup of buildings by IDX. _addBuildingList and _delBuildingList change it together with
    /// BuildingList, so both hold the same buildings; adding to one without the other breaks
    /// GetBuilding(long) and every kind scan.
    /// </summary>
    private Dictionary<long, CTerritoryBuilding> BuildingDic = new Dictionary<long, CTerritoryBuilding>();

    /// <summary>
    /// Same buildings in insertion order, used by every scan by kind; GetBuilding(int kind)
    /// therefore returns the first matching building that was added.
    /// </summary>
    private List<CTerritoryBuilding> BuildingList = new List<CTerritoryBuilding>();
    /// <summary>
    /// Returns the live list itself, so anything added or removed through it bypasses BuildingDic.
    /// </summary>
    public List<CTerritoryBuilding> buildingList { get { return BuildingList; } }

    /// <summary>
    /// Unit groups keyed by unit kind. GetUnitGroup creates a level-1 group on a miss, so reading
    /// through it also inserts; GetUnitCount and IsExistUnit query without adding.
    /// </summary>
    private Dictionary<int, CTerritoryUnitGroup> UnitList = new Dictionary<int, CTerritoryUnitGroup>();

    /// <summary>
    /// Kind and count pairs added by AddDisposableUnit; GetDisposableGeneralCount returns the first
    /// entry of a kind, so later entries of the same kind are not summed.
    /// </summary>
    private List<CDisposableUnit> m_disposableUnit = new List<CDisposableUnit>();

    /// <summary>
    /// Support limits for the player's own beacon, keyed by unit kind; SetBeaconSupportUnitCount
    /// removes an entry when its count becomes 0.
    /// </summary>
    private Dictionary<int, P.COMMON.BEACONUNIT_LIMITINFO> BeaconUnitLimitList = new Dictionary<int,P.COMMON.BEACONUNIT_LIMITINFO>();

    /// <summary>
    /// Same shape as BeaconUnitLimitList but for friend beacon support;
    /// GetTotalFriendBeaconSupportUnitCount sums its counts.
    /// </summary>
    private Dictionary<int, P.COMMON.BEACONUNIT_LIMITINFO> FriendBeaconUnitLimitList = new Dictionary<int,P.COMMON.BEACONUNIT_LIMITINFO>();

    /// <summary>
    /// Friend beacon state keyed by friend UID; AddBeaconFriendInfo keeps the first entry for a UID
    /// and ignores later ones.
    /// </summary>
    private Dictionary<long, P.COMMON.BEACON_FRIEND_INFO> BeaconFriendList = new Dictionary<long, P.COMMON.BEACON_FRIEND_INFO>();

    /// <summary>
    /// Received friend-beacon counts per unit kind, filled only through
    /// AddFriendBeaconUnitReceiveInfo and read by GetFriendBeaconUnitReceiveCnt.
    /// </summary>
    private Dictionary<int, P.COMMON.BEACONUNIT_LIMITINFO> FriendBeaconUnitReceiveList = new Dictionary<int,P.COMMON.BEACONUNIT_LIMITINFO>();

    /// <summary>
    /// Units stationed in the beacon, keyed by beacon ID. CreateBeaconUnitObject deploys from
    /// copies of these entries, so the stored counts stay as the server sent them.
    /// </summary>
    private Dictionary<long, P.COMMON.BEACON_UNIT_INFO> BeaconUnitList = new Dictionary<long, P.COMMON.BEACON_UNIT_INFO>();

    /// <summary>
    /// Exposes the live dictionary, so callers can change beacon entries directly.
    /// </summary>
    public Dictionary<long, P.COMMON.BEACON_UNIT_INFO> _BeaconUnitList { get { return BeaconUnitList; } }

    /// <summary>
    /// Placement preview made by CreateTempBuilding, with IDX -1 and not listed in BuildingDic.
    /// Only one exists at a time: CreateTempBuilding refuses while it is set, DeleteTempBuilding
    /// clears it, and both CreateAllBuilding methods reset it to null.
    /// </summary>
    private CTerritoryBuilding tempBuilding;

    /// <summary>
    /// Head-up labels for the beacon count, looked up once by UpdateBeaconUnitCountUI and reused on
    /// later calls; Initialize does not reset them.
    /// </summary>
    private UILabel lbBeaconWorkerCount;
    private UILabel lbBeaconWorkerCountText;

    /// <summary>
    /// Time of the last periodic refresh in Update, in the units of PublicMethod.time_inms.
    /// </summary>
    private long tick_updateresourceicon;

    /// <summary>
    /// When false, AddCampUnit still adds the unit to its group but creates no game object, plays
    /// no sound and assigns no camp.
    /// </summary>
    public bool bAbleCampUnitObject;

    public string territory_play_sound = string.Empty;

    /// <summary>
    /// Last notice state set by ShowNewUnitConditionButtonNotice. ShowUnitConditionButtonNotice
    /// passes its negation as the close flag, which the callee negates again, so the same state is
    /// applied once more.
    /// </summary>
    private bool _isNewGeneral;

    #endregion

    #region # 지형 정보 관련 #
    /// <summary>
    /// Holds derived territory values such as maxRice, maxTree and maxHorse. AddBuilding calls
    /// UpdateAll on it after each building packet, so GetMaxResource reads current limits.
    /// </summary>
    private TerritoryParameters tpm = new TerritoryParameters();
    /// <summary>
    /// The setter body is empty, so assignments to TPM are ignored and the one instance created
    /// here is kept.
    /// </summary>
    public TerritoryParameters TPM { get { return tpm; } private set { } }
    #endregion

    #region # UI #
    /// <summary>
    /// Resolved on every read: each access goes through GetUIForm for the MakeUnit dialog, rather
    /// than FindUIForm, and takes its cash label.
    /// </summary>
    private UILabel label_makeunit_cash { get { return UIFormManager.Instance.GetUIForm<MakeUnitDlg>("MakeUnit_New4", "UI Root (2D)", TsLoadRequest.LoadType.None).GetCashLabel(); } }
    #endregion

    #region # 재침공 유저 ID #
    /// <summary>
    /// Plain accessors over revengeplunderid, which is declared further down with the other backing
    /// fields.
    /// </summary>
    public long RevengePlunderID
    {
        get { return revengeplunderid; }
        set { revengeplunderid = value; }
    }
    #endregion

    #region # 모의전투 #
    public bool IsSimulatorBattle
    {
        get { return Issimulatorbattle; }
        set { Issimulatorbattle = value; }
    }
    #endregion

    #region # 영주회관 보너스 #
    /// <summary>
    /// Battle bonus figures with no validation; Initialize resets both to 0.
    /// </summary>
    public int BattleBonusTree
    {
        get { return battlebonustree; }
        set { battlebonustree = value; }
    }
    public int BattleBonusRice
    {
        get { return battlebonusrice; }
        set { battlebonusrice = value; }
    }
    #endregion

    #region # 우정의 봉화대 #
    /// <summary>
    /// Friend beacon figures are plain get/set storage with no validation or range checks.
    /// </summary>
    public int FriendBeaconTotalCapacity
    {
        get { return friendbeacontotalcapacity; }
        set { friendbeacontotalcapacity = value; }
    }
    public Int64 FriendBeaconUid
    {
        get { return friendbeaconuid; }
        set { friendbeaconuid = value; }
    }
    public int FriendBeaconLevel
    {
        get { return friendbeaconlevel; }
        set { friendbeaconlevel = value; }
    }
    public int FriendBeaconSendedCnt
    {
        get { return friendbeaconsendedcnt; }
        set { friendbeaconsendedcnt = value; }
    }
    public int FriendBeaconPermitCnt
    {
        get { return friendbeaconpermitcnt; }
        set { friendbeaconpermitcnt = value; }
    }
	#endregion

    #region # 유닛 히스토리 정보
    /// <summary>
    /// Beacon unit log entries in arrival order; AddBeaconUnitHistory appends without checking for
    /// duplicates, and ClearBeaconUnitHistory or Initialize empties it.
    /// </summary>
    private List<P.COMMON.BEACON_UNIT_HISTORY_INFO> BeaconUnitHistory = new List<P.COMMON.BEACON_UNIT_HISTORY_INFO>();
    #endregion

    #region ## 공성전 ##
    /// <summary>
    /// Display toggles for main-UI hints; the remaining-building toggle starts true and is read by
    /// the tutorial-aware overload of SetTotalRemainBuildingCount.
    /// </summary>
    private bool isShowTotalRemainBuildingCount = true;
    private bool isShowTerritoryButtonEffect = true;
    private bool isShowQuestButtonEffect = true;
    private bool isSelectExtendOk = false;
    private bool Issimulatorbattle;

    public bool IsShowTotalRemainBuildingCount
    {
        get { return isShowTotalRemainBuildingCount; }
        set { isShowTotalRemainBuildingCount = value; }
    }
    public bool IsShowTerritoryButtonEffect
    {
        get { return isShowTerritoryButtonEffect; }
        set { isShowTerritoryButtonEffect = value; }
    }
    public bool IsShowQuestButtonEffect
    {
        get { return isShowQuestButtonEffect; }
        set { isShowQuestButtonEffect = value; }
    }
    public bool IsSelectExtendOk
    {
        get { return isSelectExtendOk; }
        set { isSelectExtendOk = value; }
    }

    /// <summary>
    /// Step direction for repeated barricade placement. CreateBuildingFromTemp moves the next
    /// preview one cell this way, and at the default value 0 no next preview is made.
    /// </summary>
    public GameDef.eDIRECTION direction_build {
        get;set;
    }
    
    
    private long revengeplunderid;
    private int battlebonustree;
    private int battlebonusrice;
    private int friendbeaconlevel;
    private int friendbeaconsendedcnt;
    private int friendbeaconpermitcnt;
    private Int64 friendbeaconuid;
    private int friendbeacontotalcapacity;
    /// <summary>
    /// Siege upgrade levels keyed by upgrade kind; a kind never set reads as level 1 through
    /// GetSiegeLevel.
    /// </summary>
    private Dictionary<int , int> SiegeUpgrade = new Dictionary<int, int>();
    /// <summary>
    /// Fixed 20 slots for natural objects, where null marks a free slot; NO_AddList drops a new
    /// object when all 20 are taken.
    /// </summary>
    private CNaturalObj[] m_NaturalObject = new CNaturalObj[20];
    /// <summary>
    /// Scratch list reused by GetRemainSectionBuildingCount; it is cleared at the start of each
    /// call, so its contents only mean something during that call.
    /// </summary>
    private List<int> buildSelectUIBuildingKind = new List<int>();
    /// <summary>
    /// Hunt units in insertion order; RemoveHuntUnit deletes the first one whose GroupIDX matches.
    /// </summary>
    private List<CHuntUnit> HuntUnitList = new List<CHuntUnit>();
    #endregion

    #region # Property #
    private short changeMapUniq;
    /// <summary>
    /// Set from the territory packet's i8TerritoryChange byte, where 1 means true and any other
    /// value false.
    /// </summary>
    private bool m_bTerritoryChange;

    public short ChangeMapUniq
    {
        get { return changeMapUniq; }
        set { changeMapUniq = value; }
    }

    
    /// <summary>
    /// Territory record from the last SetTerritory call. Resource setters write into it directly,
    /// and SetRice, SetScore and several others dereference it without a null check, so
    /// SetTerritory has to run before them.
    /// </summary>
    private P.COMMON.TERRITORY_INFO info;

    public P.COMMON.TERRITORY_INFO Info { get { return info; } }
    
    
    /// <summary>
    /// Set by AddUnitGroup after any unit packet and cleared by Initialize.
    /// </summary>
    private bool bAllDataReceived = false;

    public bool AllDataReceived { get { return bAllDataReceived; } set { bAllDataReceived = value; } }

    /// <summary>
    /// Private, so the class cannot be created with new from outside; the code everywhere reaches
    /// it through NrTSingleton&lt;CTerritory&gt;.Instance.
    /// </summary>
    private CTerritory()
    {
    }
	#endregion

    #region Data Init
    /// <summary>
    /// Clears the collections and bonuses for a new load and always returns true. It leaves the
    /// natural-object array, SiegeUpgrade, tempBuilding, info, GuardTime and the friend beacon
    /// fields as they were, so those keep old values until replaced.
    /// </summary>
    public bool Initialize()
    {
        MapUniq = 0;
        bAllDataReceived = false;
        UnitList.Clear();
        BuildingDic.Clear();
        BuildingList.Clear();
        BeaconUnitLimitList.Clear();
        FriendBeaconUnitLimitList.Clear();
        FriendBeaconUnitReceiveList.Clear();
        BeaconUnitList.Clear();
        BeaconUnitHistory.Clear();
        BeaconFriendList.Clear();
        HuntUnitList.Clear();
        m_disposableUnit.Clear();

        this.BattleBonusRice = 0;
        this.BattleBonusTree = 0;

        return true;
    }
    #endregion

    

    /// <summary>
    /// Loads the cell attributes for the named territory, then disables the mesh collider of the
    /// territory object and of one castle-wall piece. The nested loops try castlewall_01_01 through
    /// castlewall_04_04 and stop at the first one that has a MeshCollider in its children, so at
    /// most one wall collider is turned off per call.
    /// </summary>
    public void CastleWallColliderOff(string territoryname)
    {
        NrTSingleton<TerritoryMap>.Instance.LoadCellAtb(territoryname);
        GameObject territory = GameObject.Find(territoryname);
        if(null != territory) {
            MeshCollider collider = territory.GetComponentInChildren<MeshCollider>();
            if(null != collider) collider.enabled = false;
        }
        
        for(int i=1; i<=4; i++)
        {
            // 성벽 칸 오프
            bool castlewallfind = false;
            for(int j=1; j<=4; j++)
            {
                // ToString("00") pads to two digits, so i 1 and j 3 give castlewall_01_03.
                string castlewallname = string.Format("castlewall_{0}_{1}", i.ToString("00"), j.ToString("00"));
                GameObject castlewall = GameObject.Find(castlewallname);
                if(null != castlewall)
                {
                    MeshCollider collider = castlewall.GetComponentInChildren<MeshCollider>();
                    if(null != collider)
                    {
                        collider.enabled = false;
                        castlewallfind = true;
                        break;
                    }
                }
            }
            
            // Leaves the outer loop as well once a wall collider has been disabled.
            if(castlewallfind == true) break;
        }
    }

    #region Update
    /// <summary>
    /// Runs the palace checks and one-shot notices on every call, then, when the refresh window has
    /// passed, updates building icons, head-up counts, worker and prison labels, cash buttons,
    /// natural-object bars and guild news in one batch.
    /// </summary>
    public void Update()
    {
        Int64 now = PublicMethod.time_inms();

        // GetBuilding with an int argument scans BuildingList by kind; kind 15 is also the
        // building whose level GetPalaceLevel reports.
        CTerritoryBuilding palace_building = GetBuilding(15);
        if(null != palace_building)
        {
           // Shows the palace upgrade button once, when the upgrade is complete, the button is
           // hidden and neither click flag is set. OnClickButtonEffectCheck is then set to true,
           // so later calls skip this block.
           if(true == palace_building.IsPalaceUpgradeComplete() &&
               false == palace_building.buildingObj.Btn_PalaceUpagrade.gameObject.activeInHierarchy &&
              false == palace_building.OnClickBuildCompleteButtonCheck &&
                false == palace_building.OnClickButtonEffectCheck
              )
           {
              palace_building.buildingObj.ShowUpgrade(false);
              palace_building.buildingObj.Btn_PalaceUpagrade.gameObject.SetActive(true);
              NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);

              palace_building.OnClickButtonEffectCheck = true;
           }
        }

        if(null != palace_building)
        {
            if(null != palace_building.buildingObj)
            {
                // While the upgrade button is visible, the build gauge under the Headup(Clone)
                // child is hidden, so the two are not shown together.
                if(true == palace_building.buildingObj.Btn_PalaceUpagrade.gameObject.activeInHierarchy)
                {
                    UnityEngine.Transform _buildgauge = palace_building.buildingObj.baseGO.transform.FindChild("Headup(Clone)");
                    if(null != _buildgauge)
                    {
                        UnityEngine.Transform buildingauge = NkUtil.GetChild(_buildgauge, "build_ing_gauge2");
                    
                        (buildingauge as UnityEngine.Transform).gameObject.SetActive(false);
                    }
                    
                }

            }
        }
        


        // 건설 완료 버튼 클릭 후 2.7 초 지난 후에 건물 업그레이드 완료 DLG 보여주기
        if(null != palace_building)
        {
           // The start time and Time.realtimeSinceStartup are both in seconds, and Math.Abs makes
           // the test symmetric. Example: start 100.0 and now 102.8 gives 2.8, which is above 2.7,
           // so this block runs once and clears the flag.
           if(true == palace_building.BuildingUpgradeEffectCheck && 
               Math.Abs(palace_building.BuildingUpgradeEffectStartTime - Time.realtimeSinceStartup) > 2.7f
            )
           {
                palace_building.BuildingUpgradeEffectCheck = false;
                // Reads the upgrade data for the current palace level; a missing row also keeps
                // the popup from opening.
                int palaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
                NrPalaceUpgradeData data = NrTSingleton<TablePalaceUpgradeInfo>.Instance.Get(palaceLevel);
        
                //튜토리얼 중에는 미뤄진다.
                if (data != null && NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == false)
                {
                    // Deselects the current building before the upgrade dialog opens.
                    NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
                
                    // 궁전 업그레이드 팝업 띄우기
                    PalaceUpgradeInfoDlg dlgUpgrade = UIFormManager.Instance.OpenUIForm<PalaceUpgradeInfoDlg>("PalaceUpgradeInfo_New3", TsLoadRequest.LoadType.None, "UI Root (2D)");
                    if(null != dlgUpgrade)
                    {
                        dlgUpgrade.SetData(true);
                    }
                }
           }
            
            
        }

        // Shows the play-time message only when no protection time remains, and clears the flag
        // first so it appears once.
        if(NrTSingleton<CUser>.Instance.isDayPlayTimeOverPopup == true &&
            NrTSingleton<CTerritory>.Instance.GuardTime == 0)
        {
            NrTSingleton<CUser>.Instance.isDayPlayTimeOverPopup = false;
            NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, null, null, NTextManager.Instance.GetText("System", "15"), NTextManager.Instance.GetText("System", "16"));
        }
        
        // One-shot notice: the flag is cleared before the important system message is posted.
        if(NrTSingleton<CUser>.Instance.IsNowBattleNotify)
        {
            NrTSingleton<CUser>.Instance.IsNowBattleNotify = false;
            
            string _message = NTextManager.Instance.GetText("Notify", "323");
            
            GlobalFunc.SetSystemMessage(_message, GameDef.eSYSTEM_MESSAGE_TYPE.IMPORTANT_MSG, 0);
        }

        // Ticks elapsed since the last periodic refresh, compared against 100 just below.
        Int64 timegap = now - tick_updateresourceicon;
        #region # 주기적 Update : Icon, Logic #
        // Throttles the block: with the last refresh at 5000, a call at 5090 skips it, while a
        // call at 5101 runs it and records 5101.
        if(timegap > 100)
        {
            #region Icon
            UpdateCollectCont();
            UpdateResourceIcon();
            UpdateDogHouse();
            UpdateShowSoliderMake();        // 유닛 만들기 곡괭이 표시
            UpdateShowGeneralInjured();     // 장수 치료중 곡괭이 표시
            UpdateWorkGauge();              // 건물 건설/업그레이드 표시
            UpdateCampCapacity();           // 캠프 남은공간 수 표시
            UpdateBeaconPushButton();
            UpdateShowWorkingEffect();      // 일꾼 표시 아이콘
            #endregion

            #region Update UI
            UpdateGuardTimeUI();
            UpdateWorkCountUI();
            UpdatePrisonCountUI();
            UpdateBeaconUnitCountUI();
            UpdateHorseCountUI();
            #endregion

            // 선택한 건물 작업 시간 정보 창 = 캐쉬 완료
            UpdateSelectBuildingCashButton();
            // 캐시 알림창  = 건물업그레이드 완료
            UpdateCashNoticeCashButton();
            //농장 가속강화 이펙트//
            UpdateFarmAccelerateEffect();
            
            // 자연물 제거 체크
            NO_CheckRemove();

            // 무료 버튼 상황 판단
            UpdateFreeButton();
            // 길드 소식 Update
            NrTSingleton<NewGuildNewsManager>.Instance.Update();

            // Recorded after the refresh, so the next window counts from this call.
            tick_updateresourceicon = now;
        }
        #endregion
    }
    #endregion

    //pvp 영지 변경 관련 시작
    public void SetTerritoryChange(byte i8TerritoryChange)
    {
        // Any byte other than 1, including 0, reads as false.
        m_bTerritoryChange = i8TerritoryChange == 1 ? true : false;
        Debug.Log(string.Format("SetTerritoryChange : {0}", m_bTerritoryChange));
    }

    /// <summary>
    /// Returns the flag stored by SetTerritoryChange and logs it on every call.
    /// </summary>
    public bool GetTerritoryChange()
    {
        Debug.Log(string.Format("GetTerritoryChange : {0}", m_bTerritoryChange));
        return m_bTerritoryChange;
    }

    /// <summary>
    /// Sends the current flag back to the server as a byte, 1 for true and 0 for false.
    /// </summary>
    public void SendTerritoryChangePacket()
    {
        //i8TerritoryChange : 기본값 0,변경요청시 1
        GS_TERRITORY_CHANGE_SET_NFY territoryChange = new GS_TERRITORY_CHANGE_SET_NFY();
        territoryChange.byTerritoryChangeKind = (byte)(GetTerritoryChange() ? 1 : 0);
        Debug.Log(string.Format("SendTerritoryChangePacket : {0}", territoryChange.byTerritoryChangeKind));
        PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_TERRITORY_CHANGE_SET_NFY, territoryChange);

    }
    //pvp 영지 변경 관련 끝


    #region Packet Manage


    #region SetTerritory
    public void SetTerritory(P.COMMON.TERRITORY_INFO info)
    {
        // Guard time and map id are copied into their own fields, while the rest of the packet is
        // kept whole in info.
        GuardTime = info.i64GuardTime;
        MapUniq = info.i16MapUniq;

        this.info = info;

        SetRice( info.i32Rice, null, true);
        SetTree( info.i32Tree, null, true);
        SetStone(info.i32Stone);
        SetIron( info.i32Iron);

        // Cash and exploit come from CUser rather than the territory record; SetCash and
        // SetExploit return early when the value is unchanged.
        SetCash( NrTSingleton<CUser>.Instance.Cash);
        SetExploit(NrTSingleton<CUser>.Instance.Exploit, null, true);

        SetTerritoryChange(info.i8TerritoryChange); //pvp 영지변경 용어 상태변경

        // Stores the extra regular worker count, to which GetMaxRegularWorkerCount adds one base
        // worker.
        SetAddWorkerCount(info.i8AddWorkerCount);  //일꾼 추가
    }
    #endregion

    #region Building

    // Add
    public void AddBuilding(P.COMMON.BUILD_INFO info)
    {
        // An unknown building kind is logged and the whole packet is ignored.
        BaseTable.NrBuildingInfo building_info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(info.i32BuildKind, BaseTable.NrBuildingInfoType.Origin);
        if(building_info == null)
        {
            NDebug.Log("Kind를 찾을수 없습니다 = {0}.", info.i32BuildKind);
            return;
        }

        // A known IDX updates the existing building in place, while a new IDX creates one; in both
        // branches an invalid cell logs and returns before anything is stored.
        CTerritoryBuilding building = GetBuilding(info.i64IDX);
        if(building == null)
        {
            building = new CTerritoryBuilding();

            MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(info.i16Cell_X, info.i16Cell_Y);
            if(cell == null)
            {
                NDebug.Log("허용되지 않는 셀 좌표 입니다. = {0},{1}", info.i16Cell_X, info.i16Cell_Y);
                return;
            }
            // Fills id, kind, subkind, level, cell, status, production start and the accelerate
            // window from the packet.
            building.Set(info.i64IDX, info.i32BuildKind, info.i32SubKind, info.i32Level, cell,
                                    (CTerritoryBuilding.Status)info.uiStatus,
                                    info.i64Production_StartTime,
                                    info.accelerate_start,
                                    info.accelerate_end
                                    );

            // New buildings start from zero here, and the shared line below adds the collect
            // count once, as for existing buildings.
            building.fTotalCollectCount = 0;
        }
        else
        {
            MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(info.i16Cell_X, info.i16Cell_Y);
            if(cell == null)
            {
                NDebug.Log("허용되지 않는 셀 좌표 입니다. = {0},{1}", info.i16Cell_X, info.i16Cell_Y);
                return;
            }
            // Refreshes the same fields on the existing object instead of replacing it, so
            // references held elsewhere stay valid.
            building.UpdateBuildInfo(info.i64IDX, info.i32BuildKind, info.i32SubKind, info.i32Level, cell,
                                    (CTerritoryBuilding.Status)info.uiStatus,
                                    info.i64Production_StartTime,
                                    info.accelerate_start,
                                    info.accelerate_end
                                    );

            //콜렉션 카운트는 이곳에서 하지 않는다. 이곳에서 할 경우 가속시에 최대치가 증가해서 값이 이상하게 된다.
        }
        // For kind 46 only, the packet's collect count is also copied into CollectCount.
        if(building.kind == 46)
            building.CollectCount = info.i32CollectCnt;     // 광산 누적 수
            
        building.fTotalCollectCount += info.i32CollectCnt;

        // _addBuildingList rejects an IDX already in BuildingDic, so for an existing building this
        // only logs and returns false.
        _addBuildingList(building);

        // Recomputes the derived limits such as maxRice after each building packet.
        TPM.UpdateAll();
    }

    // Move
    public void MoveBuilding(Int64 BIDX, int x, int y)
    {
        // An unknown IDX or an unknown kind leaves the map untouched.
        CTerritoryBuilding building = GetBuilding(BIDX);
        if(building == null)
            return;

        BaseTable.NrBuildingInfo building_info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(building.kind, BaseTable.NrBuildingInfoType.Origin);
        if(building_info == null) return;

        // Frees the old footprint before claiming the new one, so cells shared by the two
        // footprints are blocked again by the AddBlock call that follows.
        NrTSingleton<TerritoryMap>.Instance.RemoveBlock(building.cell, building.buildingObj.sizeX, building.buildingObj.sizeY);

        building.cell = NrTSingleton<TerritoryMap>.Instance.GetCell(x, y);

        NrTSingleton<TerritoryMap>.Instance.AddBlock(building.cell, building.buildingObj.sizeX, building.buildingObj.sizeY, building.kind);
    }

    // Delete
    public void DeleteBuilding(Int64 BIDX)
    {
        // Deselects first if this is the selected building, so the selection manager does not keep
        // an object that is about to be deleted.
        CTerritoryBuilding building = GetBuilding(BIDX);
        if(building == null)
            return;

        if(GetSelectedBuilding() == building)
            ReleaseSelectedBuilding();

        _delBuildingList(building);
    }
    #endregion

    #region Unit
    // get
    public int GetUnitLevel(int UnitKind)
    {
        // Reads the level through GetUnitGroup, which creates a level-1 group for a kind not yet
        // known, so asking about a kind also adds it to UnitList.
        CTerritoryUnitGroup unitgroup = GetUnitGroup(UnitKind);
        if(unitgroup == null)
            return 1;

        return unitgroup.level;
    }
    
    // set
    public void SetSiegeLevel(int _kind, int _level)
    {
        // Insert or overwrite; the level is stored as given, with no range check.
        if(SiegeUpgrade.ContainsKey(_kind))
        {
            SiegeUpgrade[_kind] = _level;
        }
        else
        {
            SiegeUpgrade.Add(_kind, _level);
        }
    }
    
    //get
    public int GetSiegeLevel(int _kind)
    {
        // Kinds never set read as level 1.
        if(SiegeUpgrade.ContainsKey(_kind) == false) return 1;
        
        return SiegeUpgrade[_kind];
    }
    
    //플레이시간
    public float GetSiegePlayTime()
    {
        // Upgrade kind 1 at its current level, with the VIP battle time added to the table param;
        // for example param 180 and a bonus of 30 give 210.
        NrSiegeUpgradeInfo info = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(1, GetSiegeLevel(1));
        
        return info.param + NrTSingleton<CUser>.Instance.GetVipBattleTime();
    }
    
    //장수출격
    public float GetSiegeGeneralCoolTime()
    {
        NrSiegeUpgradeInfo info = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(2, GetSiegeLevel(2));
        // Kind 2 subtracts the VIP bonus, so param 60 and a bonus of 10 give 50; a bonus larger
        // than the param gives a negative result.
        return info.param - NrTSingleton<CUser>.Instance.GetVipGeneralUseTime();
    }
    
    //전초전
    public float GetSiegeWaitTime()
    {
        NrSiegeUpgradeInfo info = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(3, GetSiegeLevel(3));
        // Kind 3 adds the VIP battle-ready time to the table param.
        return info.param + NrTSingleton<CUser>.Instance.GetVipBattleReadyTime();
    }
    
    //장수사용
    public float GetSiegeItemUseTime()
    {
        NrSiegeUpgradeInfo info = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(4, GetSiegeLevel(4));
        // Kind 4 subtracts the VIP item-use cool time from the table param.
        return info.param - NrTSingleton<CUser>.Instance.GetVipItemUseCoolTime();
    }

    public void ClearBeaconUnitLimitList()
    {
        BeaconUnitLimitList.Clear();
    }
    
    public void ClearFriendBeaconUnitLimitList()
    {
        FriendBeaconUnitLimitList.Clear();
    }

    public void ClearFriendBeaconUnitReceiveList()
    {
        FriendBeaconUnitReceiveList.Clear();
    }

    /// <summary>
    /// Returns 0 for kinds with no entry, which is also how a count of 0 is stored, since
    /// SetBeaconSupportUnitCount removes such entries.
    /// </summary>
    public int GetBeaconSupportUnitCount( int UnitKind )
    {
        if(BeaconUnitLimitList.ContainsKey(UnitKind) == false)
        {
            return 0;
        }
        else
        {
            return BeaconUnitLimitList[UnitKind].Count;
        }
    }

    public int GetFriendBeaconSupportUnitCount(int UnitKind)
    {
        if (FriendBeaconUnitLimitList.ContainsKey(UnitKind) == false)
        {
            return 0;
        }
        else
        {
            return FriendBeaconUnitLimitList[UnitKind].Count;
        }
    }

    /// <summary>
    /// 친구 봉화대의 지원수 총합
    /// </summary>
    /// <returns></returns>
    public int GetTotalFriendBeaconSupportUnitCount()
    {
        // Sums the counts of all friend beacon entries; an empty dictionary gives 0.
        int TotalCount = 0;

        foreach (P.COMMON.BEACONUNIT_LIMITINFO _data in FriendBeaconUnitLimitList.Values)
        {
            TotalCount += _data.Count;
        }

        return TotalCount;
    }

    public void SetBeaconSupportUnitCount( int UnitKind, int Count )
    {
        // Inserts a fresh entry first so the branch below can index it; with Count 0 the entry is
        // added and then removed again, leaving none.
        if(BeaconUnitLimitList.ContainsKey(UnitKind) == false)
        {
            P.COMMON.BEACONUNIT_LIMITINFO info = new P.COMMON.BEACONUNIT_LIMITINFO();
            info.UnitKind = UnitKind;
            info.Count = Count;
            BeaconUnitLimitList.Add(UnitKind, info);
        }

        // Zero means remove, so GetBeaconSupportUnitCount returns 0 for the kind through its
        // missing-key path.
        if(Count == 0 )
        {
            BeaconUnitLimitList.Remove(UnitKind);
        }
        else
        {
            // Overwrites the count on the stored object, which may be one handed in earlier
            // through AddBeaconUnitLimitInfo.
            BeaconUnitLimitList[UnitKind].Count = Count;
        }
    }

    public void SetFriendBeaconSupportUnitCount(int UnitKind, int Count)
    {
        if (FriendBeaconUnitLimitList.ContainsKey(UnitKind) == false)
        {
            P.COMMON.BEACONUNIT_LIMITINFO info = new P.COMMON.BEACONUNIT_LIMITINFO();
            info.UnitKind = UnitKind;
            info.Count = Count;
            FriendBeaconUnitLimitList.Add(UnitKind, info);
        }

        if (Count == 0)
        {
            FriendBeaconUnitLimitList.Remove(UnitKind);
        }
        else
        {
            FriendBeaconUnitLimitList[UnitKind].Count = Count;
        }
    }

    /// <summary>
    /// Keeps the first entry for a kind; later data for the same kind is ignored rather than
    /// merged.
    /// </summary>
    public void AddBeaconUnitLimitInfo(int UnitKind, P.COMMON.BEACONUNIT_LIMITINFO data )
    {
        if (BeaconUnitLimitList.ContainsKey(UnitKind) == false)
        {
            BeaconUnitLimitList.Add(UnitKind, data);
        }
    }

    public void AddFriendBeaconUnitLimitInfo(int UnitKind, P.COMMON.BEACONUNIT_LIMITINFO data)
    {
        if (FriendBeaconUnitLimitList.ContainsKey(UnitKind) == false)
        {
            FriendBeaconUnitLimitList.Add(UnitKind, data);
        }
    }

    public void AddFriendBeaconUnitReceiveInfo(int UnitKind, P.COMMON.BEACONUNIT_LIMITINFO data)
    {
        if (FriendBeaconUnitReceiveList.ContainsKey(UnitKind) == false)
        {
            FriendBeaconUnitReceiveList.Add(UnitKind, data);
        }
    }

    public int GetFriendBeaconUnitReceiveCnt(int UnitKind)
    {
        if (FriendBeaconUnitReceiveList.ContainsKey(UnitKind) == false)
        {
            return 0;
        }
        else
        {
            return FriendBeaconUnitReceiveList[UnitKind].Count;
        }
    }
    public void AddBeaconFriendInfo(Int64 FriendUID, P.COMMON.BEACON_FRIEND_INFO info)
    {
        if (BeaconFriendList.ContainsKey(FriendUID) == false)
        {
            BeaconFriendList.Add(FriendUID, info);
        }
    }

    /// <summary>
    /// Returns a live view that reflects later adds and clears; enumerating it while the dictionary
    /// changes throws InvalidOperationException.
    /// </summary>
    public Dictionary<long, P.COMMON.BEACON_FRIEND_INFO>.ValueCollection GetBeaconFriendList()
    {
        return BeaconFriendList.Values;
    }

    /// <summary>
    /// Unknown UIDs are ignored; only level and capacity are changed on the stored object.
    /// </summary>
    public void SetBeaconFriendUnitInfo(Int64 FriendUID, int beaconLevel, int beaconUnitCapacity)
    {
        if (BeaconFriendList.ContainsKey(FriendUID) == false)
        {
            return;
        }

        BeaconFriendList[FriendUID].i32BeaconLevel = beaconLevel;
        BeaconFriendList[FriendUID].i32BeaconUnitCapacity = beaconUnitCapacity;
    }

    public P.COMMON.BEACON_FRIEND_INFO GetBeaconFriendInfo(Int64 FriendUID)
    {
        if (BeaconFriendList.ContainsKey(FriendUID) == false)
        {
            return null;
        }

        return BeaconFriendList[FriendUID];
    }

    /// <summary>
    /// Indexes without a key check, so the UID must already be in BeaconFriendList, or the
    /// dictionary indexer throws KeyNotFoundException.
    /// </summary>
    public void SetBeaconSupportedTime(Int64 FriendUID, Int64 SupportedTime)
    {
        BeaconFriendList[FriendUID].i64UnitSupportedTime = SupportedTime;
    }

    /// <summary>
    /// Unknown UIDs count as not over; otherwise the answer comes from
    /// PublicMethod.IsOverCurDayHour with hour 6 and the stored support time.
    /// </summary>
    public bool IsOverBeaconSupportedTime(Int64 FriendUID)
    {
        if (BeaconFriendList.ContainsKey(FriendUID) == false)
        {
            return false;
        }

        Int64 supportedTime = BeaconFriendList[FriendUID].i64UnitSupportedTime;


        bool bCheck = PublicMethod.IsOverCurDayHour(6, supportedTime);

        return bCheck;
    }

    /// <summary>
    /// 가능한 지원 횟수 
    /// 걸릴 수 있는 지원 갯수
    /// </summary>
    /// <returns></returns>
    public int GetBeaconPossibleSupportCnt()
    {
        // Counts friends other than the player whose support time passes
        // IsOverBeaconSupportedTime; null entries and the player's own UID are skipped.
        int Cnt = 0;
        foreach(P.COMMON.BEACON_FRIEND_INFO _Data in BeaconFriendList.Values)
        {
            if(_Data == null)
            {
                continue;
            }

            if(_Data.i64FriendUID == NrTSingleton<CUser>.Instance.UID)
            {
                continue;
            }
            bool bCheck = NrTSingleton<CTerritory>.Instance.IsOverBeaconSupportedTime(_Data.i64FriendUID);

            if(bCheck)
            {
                Cnt++;
            }
        }

        return Cnt;
    }

    /// <summary>
    /// Reads the soldier capacity of kind 19 at the given level. If that level has no table row,
    /// the cap stays 0 and any capacity counts as full. Example: cap 40 with capacity 40 gives
    /// true, while 39 gives false.
    /// </summary>
    public bool IsMaxBeaconCapacity(int beaconLevel , int beaconUnitCapacity)
    {
        int MaxCapacity = 0;
        BaseTable.NrBuildingInfo data = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(19, beaconLevel , BaseTable.NrBuildingInfoType.Origin);
        if (data != null)
        {
            MaxCapacity = data.CapacitySoldier;
        }

        bool bCheck = (beaconUnitCapacity >= MaxCapacity) ? true : false;

        return bCheck;
    }

    /// <summary>
    /// First entry per beacon ID wins; later data for the same ID is ignored.
    /// </summary>
    public void AddBeaconUnitInfo(Int64 BeaconID, P.COMMON.BEACON_UNIT_INFO info)
    {
        if (BeaconUnitList.ContainsKey(BeaconID) == false)
        {
            BeaconUnitList.Add(BeaconID, info);
        }
    }

    public Dictionary<long, P.COMMON.BEACON_UNIT_INFO>.ValueCollection GetBeaconUnitList()
    {
        return BeaconUnitList.Values;
    }

    /// <summary>
    /// Adds the unit counts of all beacon entries of this kind, so entries of 3 and 5 give 8.
    /// </summary>
    public int GetReceiveBeaconUnitCount(int SolKind)
    {
        int Count = 0;
        foreach (P.COMMON.BEACON_UNIT_INFO _data in BeaconUnitList.Values)
        {
            if(_data.i32UnitKind == SolKind)
            {
                Count += _data.i32UnitCount;
            }
        }
        return Count;
    }

    /// <summary>
    /// Capacity used in the beacon: each entry adds per-unit capacity times count, so capacity 2
    /// with 5 units adds 10.
    /// </summary>
    public int GetTotalBeaconCapacity()
    {
        int Count = 0;
        foreach (P.COMMON.BEACON_UNIT_INFO _data in BeaconUnitList.Values)
        {
            Count += (_data.i32Capacity * _data.i32UnitCount);
        }
        return Count;
    }

    /// <summary>
    /// A new kind gets a group with exp 0, while an existing group has only its level changed.
    /// </summary>
    public void SetUnitLevel( int UnitKind, Int16 Level )
    {
        if(UnitList.ContainsKey(UnitKind) == false)
        {
            UnitList.Add(UnitKind, new CTerritoryUnitGroup(UnitKind, Level, 0));
        }
        else
        {
            UnitList[UnitKind].SetLevel(Level);
        }
    }

    /// <summary>
    /// True if any group has a nonzero treatment completion time; on_general_treated sets it back
    /// to 0.
    /// </summary>
    public bool IsTreatmentGeneral()
    {
        foreach (CTerritoryUnitGroup group in UnitList.Values)
        {
            if(group.GetTreatmentCompleteSec() != 0)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsTreatmentGeneral(int kind)
    {
        if(UnitList.ContainsKey(kind) && UnitList[kind].GetTreatmentCompleteSec() != 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Missing kinds count as 0 without creating a group, unlike GetUnitGroup.
    /// </summary>
    public bool IsExistUnit(int kind)
    {
        int unitCount = 0;

        if (UnitList.ContainsKey(kind))
        {
            unitCount = UnitList[kind].Count;
        }
        return unitCount > 0;
    }

    public void DeleteAllUnitGroup()
    {
        UnitList.Clear();
    }

    /// <summary>
    /// Merges a unit packet into the group for its kind. A new kind takes level and exp from the
    /// packet, while an existing group keeps its own. The treatment time is always overwritten, and
    /// i32Cnt units are appended, so applying the same packet twice doubles the count.
    /// </summary>
    public void AddUnitGroup(P.COMMON.UNIT_INFO info)
    {
        CTerritoryUnitGroup unitgroup = null;
        if(UnitList.ContainsKey(info.i32UnitKind))
        {
            unitgroup = UnitList[info.i32UnitKind];
        }
        else
        {
            unitgroup = new CTerritoryUnitGroup(info.i32UnitKind, info.i32UnitLevel, info.i32UnitExp);
            UnitList.Add(info.i32UnitKind, unitgroup);
        }

        unitgroup.SetTreatmentCompleteSec(info.TreatmentCompleteTime);

        for(int j = 0; j < info.i32Cnt; j++)
        {
            unitgroup.Add(new CTerritoryUnit(info.i32UnitKind));
        }
        // Marks data as received after any unit packet, including one with a count of 0.
        bAllDataReceived = true;
    }

    /// <summary>
    /// Get-or-create: an unknown kind gets a new level-1, exp-0 group that is stored in UnitList,
    /// so the result is never null.
    /// </summary>
    public CTerritoryUnitGroup GetUnitGroup(int kind)
    {
        CTerritoryUnitGroup group = null;
        if(UnitList.ContainsKey(kind))
        {
            group = UnitList[kind];
        }
        else
        {
            group = new CTerritoryUnitGroup(kind, 1, 0);
            UnitList.Add(kind, group);
        }
        return group;
    }

    /// <summary>
    /// Only in the MAIN scene and only for kinds in the unit table. Creates a unit object at the
    /// given position for the current user; the object is not added to any unit group.
    /// </summary>
    public TBaseObj CreateTowerUnit(int kind , float x, float y)
    {
        if (Scene.CurScene != Scene.Type.MAIN)
            return null;

        BaseTable.NrUnitInfo tableData = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, BaseTable.NrUnitInfoType.Origin);
        if (tableData == null)
        {
            return null;
        }

        TBaseObj units = TObjectManager.CreateUnit(NrTSingleton<CUser>.Instance.UID, -1, x, y, kind, 0, 1, true, true, 1);
        return units;
    }

    public void AddCampGeneral(int kind)
    {
        // GetBuildingFromKind picks a random building of kind 15, so with several such buildings
        // the general can appear at any of them.
        CTerritoryBuilding _building = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind(15); // 궁전

        AddCampUnit(kind, _building, true);
    }

    /// <summary>
    /// Soldiers and generals (types 1 and 2) start at the building's cell, and other types start at
    /// 0,0. The table row is read without a null check, so the kind must exist in the unit table.
    /// </summary>
    public void AddCampUnit( int kind, CTerritoryBuilding building , bool playsound)
    {
        int x = 0;
        int y = 0;
        
        BaseTable.NrUnitInfo _info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, BaseTable.NrUnitInfoType.Origin);
        if(_info.Type == 1 || _info.Type == 2)  // 병사, 장수
        {
            x = building.cell.X;
            y = building.cell.Y;
        }
        AddCampUnit(kind, x, y , playsound);
    }

    public void AddCampUnit(int kind, int x, int y , bool playsound)
    {
        CTerritoryUnitGroup unitgroup = GetUnitGroup(kind);
        CTerritoryUnit unit = new CTerritoryUnit(kind);
        unitgroup.Add(unit);

        // Data-only mode: with bAbleCampUnitObject false, the unit is counted but no object, sound
        // or camp placement follows.
        if(bAbleCampUnitObject == false) return;

        BaseTable.NrUnitInfo _info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, BaseTable.NrUnitInfoType.Origin);
        if(_info == null) return;
        if(_info.Type == 1 || _info.Type == 2)  // 병사, 장수
        {
            TBaseObj units = TObjectManager.CreateUnit(NrTSingleton<CUser>.Instance.UID, -1, x, y, kind, 0, 1, true, true, 1);
            unit.Create(units);
            if(true == playsound)
            {
                if(2 == _info.Type || 1 == _info.Type
                ||1016 == kind)
                {
                    // The clip path is built from the unit code as CHAR/{code}_vox_choice_01.
                    AudioManager.Instance.PlaySFX(units.baseGO, string.Format("CHAR/{0}_vox_choice_01", _info.Code), true, AudioManager.ePlayType.OVERLAP);
                }
            }



            // 캠프 강제 삽입
            bool cap_full = false;
            
            List<CTerritoryBuilding> buildings = null;
            // Cavalry goes to buildings of kind 41 and others to kind 9, skipping ones still under
            // construction. GetBuildings returns null when none qualify, and then no camp is
            // assigned.
            if(NrTSingleton<BaseTable.TableUnitInfo>.Instance.IsCavalryman(kind, BaseTable.NrUnitInfoType.Origin))
            {
                 buildings = GetBuildings(41, true, false, false);
            }
            else
            {
                 buildings = GetBuildings(9, true, false, false);
            }
            
            if(buildings != null)
            {
                // GetCamp chooses a camp by the camp plan and reports through cap_full whether it
                // was full; that flag is passed on to SetCampUnit.
                CTerritoryBuilding _cp = CTerritoryUnitGroup.GetCamp(buildings, NrTSingleton<CampUnitPlan>.Instance.GetCampUnitDatas(), kind, ref cap_full);
                _cp.SetCampUnit(unit, cap_full, true);
            }
        }

        // Refreshes the MakeUnit dialog if it is open, whether or not an object was created.
        MakeUnitDlg dlg = UIFormManager.Instance.FindUIForm<MakeUnitDlg>("MakeUnit_New4");
        if(null != dlg)
        {
            dlg.UpdateData();
        }
    }

    public void AddUnit(int kind)
    {
        CTerritoryUnitGroup unitgroup = GetUnitGroup(kind);
        CTerritoryUnit unit = new CTerritoryUnit(kind);
        unitgroup.Add(unit);

    }

    /// <summary>
    /// A cnt of 0 or less adds no units but still creates the group through GetUnitGroup.
    /// </summary>
    public void AddUnit(int kind, int cnt)
    {
        CTerritoryUnitGroup unitgroup = GetUnitGroup(kind);
        for(int i = 0; i < cnt; ++i)
        {
            CTerritoryUnit unit = new CTerritoryUnit(kind);
            unitgroup.Add(unit);
        }
    }

    /// <summary>
    /// Resets the group to exactly count units. All camp data and unit objects are cleared first
    /// and every unit object is recreated afterwards, so this touches all groups, not only this
    /// kind.
    /// </summary>
    public void UpdateUnitCount(int kind, int count)
    {
        this.DestroyCampInfo();

        CTerritoryUnitGroup unitgroup = NrTSingleton<CTerritory>.Instance.GetUnitGroup(kind);
        unitgroup.Clear();

        for(int i = 0; i < count; ++i)
        {
            unitgroup.Add(new CTerritoryUnit(kind));
        }

        NrTSingleton<CTerritory>.Instance.CreateAllUnitObject();
    }

    public void RemoveUnitForBattle(int kind)
    {}

    /// <summary>
    /// Counts every building of the kind, including ones still under construction, which
    /// GetBuildingCountWithoutBuild leaves out.
    /// </summary>
    public int GetBuildingCount( int kind )
    {
        int count = 0;
        for ( int i = 0; i < BuildingList.Count; i++)
        {
            if ( BuildingList[i].kind == kind )
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Counts buildings other than kind 17 and removable natural objects; 10 buildings with one
    /// kind 17 and two natural objects give 7.
    /// </summary>
    public int GetBuildingCountDeployable()
    {
        int countDeployable = 0;
        for (int i = 0; i < BuildingList.Count; i++)
        {
            if(buildingList[i].kind == 17)
            {
                continue;
            }

            if(GameDef.IsCanRemoveNaturalObj(buildingList[i].kind))
            {
                continue;
            }

            ++ countDeployable;
        }

        return countDeployable;
    }

    public int GetBuildingToTalCount()
    {
        return BuildingList.Count;
    }

    /// <summary>
    /// Only finished buildings are counted; those still being built are skipped before the kind
    /// test.
    /// </summary>
    public int GetBuildingCountWithoutBuild( int kind )
    {
        int count = 0;
        for(int i = 0; i < BuildingList.Count; i++)
        {
            if(BuildingList[i].IsBuilding() == true)
            {
                continue;
            }
            if(BuildingList[i].kind == kind)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Returns 0 for unknown kinds without creating a group.
    /// </summary>
    public int GetUnitCount( int kind )
    {
        if(UnitList.ContainsKey(kind) == false)
        {
            return 0;
        }

        return UnitList[kind].Count;
    }

    /// <summary>
    /// Sums units across all groups, including groups under treatment, which GetTotalUnitCount
    /// leaves out.
    /// </summary>
    public int GetUnitCount()
    {
        int unitCount = 0;

        foreach (CTerritoryUnitGroup _unitgroup in UnitList.Values)
        {
            unitCount += _unitgroup.Count;
        }

        return unitCount;
    }

    /// <summary>
    /// Checks level requirements against BuildLevel, then rice, tree and horses; the horse flag
    /// from the resource check is not passed on.
    /// </summary>
    public bool IsCreateUnit(Int16 BuildLevel, int UnitKind)
    {
        if(IsCreateUnitBuildLevel(BuildLevel, UnitKind) == false)
        {
            return false;
        }

        bool _horse_insufficient = false;
        if(IsCreateUnitResource(BuildLevel, UnitKind, ref _horse_insufficient) == false)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Highest level among finished kind-10 buildings, or 0 when there are none; the next three
    /// methods do the same for kinds 40, 13 and 12.
    /// </summary>
    public int GetMaxBuildLevel_Barrack()
    {
        int Level = 0;
        for(int i = 0; i < BuildingList.Count; i++)
        {
            if(BuildingList[i].kind == 10)
            {
                if(BuildingList[i].IsBuilding() == true)
                {
                    continue;
                }
                if(Level < BuildingList[i].level)
                {
                    Level = BuildingList[i].level;
                }
            }
        }

        return Level;
    }

    public int GetMaxBuildLevel_HorseHouse()
    {
        int Level = 0;
        for(int i = 0; i < BuildingList.Count; i++)
        {
            if(BuildingList[i].kind == 40)
            {
                if(BuildingList[i].IsBuilding() == true)
                {
                    continue;
                }
                if(Level < BuildingList[i].level)
                {
                    Level = BuildingList[i].level;
                }
            }
        }

        return Level;
    }

    public int GetMaxBuildLevel_Forge()
    {
        int Level = 0;
        for(int i = 0; i < BuildingList.Count; i++)
        {
            if(BuildingList[i].kind == 13)
            {
                if(BuildingList[i].IsBuilding() == true)
                {
                    continue;
                }
                if(Level < BuildingList[i].level)
                {
                    Level = BuildingList[i].level;
                }
            }
        }

        return Level;
    }

    public int GetMaxBuildLevel_Temple()
    {
        int Level = 0;
        for(int i = 0; i < BuildingList.Count; i++)
        {
            if(BuildingList[i].kind == 12)
            {
                if(BuildingList[i].IsBuilding() == true)
                {
                    continue;
                }
                if(Level < BuildingList[i].level)
                {
                    Level = BuildingList[i].level;
                }
            }
        }

        return Level;
    }

    /// <summary>
    /// Uses the table row at the kind's current level. Each nonzero requirement is compared with
    /// the best finished building of its kind: 10 for soldier, 40 for horse house, 13 for special,
    /// 12 for temple. RequireTempleLevel 3 with a best temple at 2 returns false, and a missing row
    /// returns true.
    /// </summary>
    public bool IsCreateUnit( int UnitKind )
    {
        BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(UnitKind, GetUnitLevel(UnitKind), BaseTable.NrUnitInfoType.Origin);
        if(info != null)
        {
            if(info.RequireSoldierMakeLevel != 0 && info.RequireSoldierMakeLevel > GetMaxBuildLevel_Barrack())
            {
                return false;
            }
            if(info.RequireHorseHouseMakeLevel != 0 && info.RequireHorseHouseMakeLevel > GetMaxBuildLevel_HorseHouse())
            {
                return false;
            }
            if(info.RequireSpecialMakeLevel != 0 && info.RequireSpecialMakeLevel > GetMaxBuildLevel_Forge())
            {
                return false;
            }
            if(info.RequireTempleLevel != 0 && info.RequireTempleLevel > GetMaxBuildLevel_Temple())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Picks a required building kind and its best finished level, walks the unit kinds in table
    /// order up to UnitKind, recording requirement levels while they stay within that best level,
    /// and finally checks UnitKind against the last recorded level through IsCreateUnitBuildLevel.
    /// </summary>
    public bool IsCreateNextUnit(int UnitKind)
    {
        BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(UnitKind, GetUnitLevel(UnitKind), BaseTable.NrUnitInfoType.Origin);
        if ( info == null )
        {
            return false;
        }
        int minLevel = 0;
        int buildingKind = -1;
        if(info.RequireSoldierMakeLevel != 0)
        {
            buildingKind = 10;
            minLevel = GetMaxBuildLevel_Barrack();
        }
        if(info.RequireHorseHouseMakeLevel != 0)
        {
            buildingKind = 40;
            minLevel = GetMaxBuildLevel_HorseHouse();
        }
        else if(info.RequireTempleLevel != 0)
        {
            buildingKind = 12;
            minLevel = GetMaxBuildLevel_Temple();
        }
        else if(info.RequireSpecialMakeLevel != 0)
        {
            buildingKind = 13;
            minLevel = GetMaxBuildLevel_Forge();
        }
        
        int buildLevel = 0;
        foreach(int _kind in NrTSingleton<BaseTable.TableUnitInfo>.Instance.KindList(BaseTable.NrUnitInfoType.Origin))
        {
            BaseTable.NrUnitInfo _info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_kind, BaseTable.NrUnitInfoType.Origin);
            if(_info == null)
                continue;
            
            if(minLevel >= buildLevel)
            {
                if(buildingKind == 10)
                {
                    buildLevel = _info.RequireSoldierMakeLevel;
                }
                if(buildingKind == 40)
                {
                    buildLevel = _info.RequireHorseHouseMakeLevel;
                }
                else
                if(buildingKind == 12)
                {
                    buildLevel = _info.RequireTempleLevel;
                }
                else
                if(buildingKind == 13)
                {
                    buildLevel = _info.RequireSpecialMakeLevel;
                }
                
            }

            if(_kind == UnitKind)
            {
                break;
            }
        }

        bool bCheck =  IsCreateUnitBuildLevel(System.Convert.ToInt16(buildLevel), UnitKind);
        return bCheck;
    }

    /// <summary>
    /// Compares every nonzero requirement, including the general requirement, against the one
    /// BuildLevel given, so a single building level stands in for all of them. A missing table row
    /// returns true.
    /// </summary>
    public bool IsCreateUnitBuildLevel(int BuildLevel, int UnitKind)
    {
        BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(UnitKind, GetUnitLevel(UnitKind), BaseTable.NrUnitInfoType.Origin);
        if(info != null)
        {
            if(info.RequireSoldierMakeLevel != 0 && info.RequireSoldierMakeLevel > BuildLevel)
            {
                return false;
            }
            if(info.RequireHorseHouseMakeLevel != 0 && info.RequireHorseHouseMakeLevel > BuildLevel)
            {
                return false;
            }
            if(info.RequireGeneralMakeLevel != 0 && info.RequireGeneralMakeLevel > BuildLevel)
            {
                return false;
            }
            if(info.RequireSpecialMakeLevel != 0 && info.RequireSpecialMakeLevel > BuildLevel)
            {
                return false;
            }
            if(info.RequireTempleLevel != 0 && info.RequireTempleLevel > BuildLevel)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Compares rice and tree costs with the territory record and the horse need with HorseNum.
    /// Only a horse shortfall sets horse_insufficient, so false with the flag clear means rice or
    /// tree is short. BuildLevel is not read.
    /// </summary>
    public bool IsCreateUnitResource( int BuildLevel, int UnitKind , ref bool horse_insufficient)
    {
        horse_insufficient = false;
        BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(UnitKind, GetUnitLevel(UnitKind), BaseTable.NrUnitInfoType.Origin);
        if(info != null)
        {
            if(info.MakeCostRice != 0 && info.MakeCostRice > this.info.i32Rice)
            {
                return false;
            }
            if(info.MakeCostTree != 0 && info.MakeCostTree > this.info.i32Tree)
            {
                return false;
            }
            if(info.useHorse != 0 && info.useHorse > this.info.HorseNum)
            {
                horse_insufficient = true;
                return false;
            }
        }
        return true;
    }
    #endregion

    #region Building




    /// <summary>
    /// Creates the placement preview. It refuses while one exists, looks for an empty area of the
    /// building's size within range 30 around x,y, moves the camera there and spawns a selected
    /// object with grid and confirm button, plus a continue button for barricades.
    /// </summary>
    public void CreateTempBuilding(int kind, int subkind, int x, int y)
    {
        if(tempBuilding != null)
        {
            NDebug.LogWarning("tempBuilding is not null");
            return;
        }

        BaseTable.NrBuildingInfo building_info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, BaseTable.NrBuildingInfoType.Origin);
        if(building_info == null) return;

        CTerritoryBuilding building = new CTerritoryBuilding();
        building.IDX = -1;
        building.kind = building_info.Kind;
        building.buildingcode = building_info.Code;
        
        int sizeX = building_info.SizeX;
        int sizeY = building_info.SizeY;
        if(building.subkind == 1 || building.subkind == 3)
        {
            // Three XOR assignments swap the values without a temporary: sizeX 2 and sizeY 3
            // become 1 and 3, then 1 and 2, then 3 and 2.
            sizeX = sizeX ^ sizeY;
            sizeY = sizeY ^ sizeX;
            sizeX = sizeX ^ sizeY;
        }

        MapCell _sizeavail_cell = NrTSingleton<TerritoryMap>.Instance.FindEmptyCell(NrTSingleton<TerritoryMap>.Instance.GetCell(x, y), sizeX, sizeY, kind, 30);
        // No free area: a system message is shown and nothing is created.
        if(_sizeavail_cell == null)
        {
            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "288"), GameDef.eSYSTEM_MESSAGE_TYPE.IMPORTANT_MSG, 0);
            return;

        }
        // The camera target is the found cell plus half of SizeX plus 1.0 on each axis, so cell
        // 10,12 with SizeX 4 gives 13,15.
        GlobalFunc.GetCamera().MoveCamera(((float)_sizeavail_cell.X + ((float)building_info.SizeX/2.0f)+1.0f)     // 100308 카메라 보정을 달기 위해 +1.0f 추가
            , ((float)_sizeavail_cell.Y + ((float)(building_info.SizeX)/2.0f)+1.0f));                             // 100308 카메라 보정을 달기 위해 +1.0f 추가



        // The preview object gets IDX -1, the same value stored on the CTerritoryBuilding.
        TBuildingObj buildingobj = TObjectManager.CreateBuilding(NrTSingleton<CUser>.Instance.UID, -1, building.IDX, _sizeavail_cell.X, _sizeavail_cell.Y, kind, subkind, 1, true, true, 1);
        if(buildingobj == null)
        {
            NDebug.LogWarning("Can't find Building Obj" + building.IDX);
            return;
        }
        buildingobj.kind = building_info.Kind;
        building.buildingObj = buildingobj;

        tempBuilding = building;

        buildingobj.ShowGrid(true);
        buildingobj.Select(true);
        buildingobj.ShowBuildConfirmButton(true);
        if(GameDef.IsBarricade(building_info.Kind) == true)
        {
            buildingobj.ShowBuildContinueButton(true);
        }
        // Marks the object as temporary; the preview is kept only in tempBuilding, not in
        // BuildingList or BuildingDic.
        buildingobj.tempObject = true;
    }

    /// <summary>
    /// Turns the server acknowledgement into a real building at the acknowledged cell and adds it
    /// to both collections. Barricades set build_continue, and when direction_build is set, a new
    /// preview is placed one cell further in that direction.
    /// </summary>
    public void CreateBuildingFromTemp(P.GAME.GS_COMMAND_ACK _ack, P.COMMON.BUILD_INFO info, ref bool build_continue)
    {
        BaseTable.NrBuildingInfo building_info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(info.i32BuildKind, BaseTable.NrBuildingInfoType.Origin);
        if(building_info == null) return;

        if(GameDef.IsBarricade(building_info.Kind) == true)
        {
            build_continue = true;
        }
        else
        {
            build_continue = false;
        }

        TBuildingObj buildingobj = TObjectManager.CreateBuilding(NrTSingleton<CUser>.Instance.UID, -1, info.i64IDX, _ack.Cell_X, _ack.Cell_Y, _ack.Kind, info.i32SubKind, 1, true, true, 1);
        if(buildingobj == null)
        {
            NDebug.LogError("Failed create buliding : Idx:{0}, Kind:{1}", info.i64IDX, _ack.Kind);
            return;
        }
        CTerritoryBuilding building = new CTerritoryBuilding();
        building.buildingObj = buildingobj;
        
        MapCell _actual_cell = NrTSingleton<TerritoryMap>.Instance.GetCell((float)_ack.Cell_X , (float)_ack.Cell_Y);
        

        // Kinds 46 and 3 start with production time 0, while every other kind starts at the
        // current server time.
        Int64 starttime = (_ack.Kind == 46 || _ack.Kind == 3 ) ? 0 : PublicMethod.GetServerCurTime();
        building.Set(info.i64IDX, _ack.Kind, info.i32SubKind, 1, _actual_cell, (CTerritoryBuilding.Status)info.uiStatus, starttime, 0, 0);

        // Attaches the running build work from the ack, turning IsPrisoner > 0 into a bool.
        building.SetWork(_ack.WORKIDX, 0, _ack.TARGETIDX, _ack.Kind, _ack.SkillKind, _ack.CommandType, _ack.CompleteTime, _ack.IsPrisoner > 0 ? true : false, _ack.useCashWorker);
        building.buildinginfo = building_info;
        
        AudioManager.Instance.PlaySFX(building.buildingObj.baseGO, "BUILDING/UI_SFX_BUILD_START", true, AudioManager.ePlayType.OVERLAP);

        _addBuildingList(building);

        // 연속건설할 경우 자동으로 연속건설 생성
        if(build_continue == true)
        {
            int _k_pos_x = _ack.Cell_X;
            int _k_pos_y = _ack.Cell_Y;

            // With the ack at 5,5, RIGHT puts the next preview at 6,5 and UP at 5,4; at the
            // default direction 0 no preview follows.
            if(NrTSingleton<CTerritory>.Instance.direction_build != 0) 
            {
                switch((int)NrTSingleton<CTerritory>.Instance.direction_build)
                {
                    case (int)GameDef.eDIRECTION.RIGHT:
                        ++_k_pos_x;
                        break;
                    case (int)GameDef.eDIRECTION.UP:
                        --_k_pos_y;
                        break;
                    case (int)GameDef.eDIRECTION.LEFT:
                        --_k_pos_x;
                        break;
                    case (int)GameDef.eDIRECTION.DOWN:
                        ++_k_pos_y;
                        break; 
                }                
  
                // CreateTempBuilding refuses while a preview still exists, so any previous preview
                // has to be gone before this call.
                CreateTempBuilding(_ack.Kind, info.i32SubKind, _k_pos_x, _k_pos_y);
  
            }
        }
    }

    /// <summary>
    /// Removes the preview. Its map block is released only when IsBuildOver reports no overlap at
    /// its position; the object is then deleted and tempBuilding cleared. With an unknown kind it
    /// returns early and tempBuilding stays set.
    /// </summary>
    public void DeleteTempBuilding()
    {
        if(tempBuilding == null) return;

        BaseTable.NrBuildingInfo building_info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(tempBuilding.kind, BaseTable.NrBuildingInfoType.Origin);
        if(building_info == null) return;

        MapCell _actual_cell = NrTSingleton<TerritoryMap>.Instance.GetCell(tempBuilding.buildingObj.Pos.x, tempBuilding.buildingObj.Pos.z);

        // With isCheckNaturalObj true, natural objects also count as overlapping here.
        bool bCheck = IsBuildOver(tempBuilding.IDX, (int)tempBuilding.buildingObj.Pos.x, (int)tempBuilding.buildingObj.Pos.z, tempBuilding.buildingObj.sizeX, tempBuilding.buildingObj.sizeY, true);
        if (bCheck == false)
        {
            NrTSingleton<TerritoryMap>.Instance.RemoveBlock(_actual_cell, tempBuilding.buildingObj.sizeX, tempBuilding.buildingObj.sizeY);
        }

        TObjectManager.DeleteBuilding((TBaseObj)tempBuilding.buildingObj);
        tempBuilding = null;
    }

    public void ReleaseSelectedBuilding()
    {
        NrTSingleton<TSelectBuildingManager>.Instance.ReleaseSelectBuilding();
    }

    /// <summary>
    /// Only building selections count, so a selected non-building object gives null; the building
    /// is looked up by the selected object's IDX.
    /// </summary>
    public CTerritoryBuilding GetSelectedBuilding()
    {
        if(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj == null) return null;
        if(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj as TBuildingObj == null) return null;

        return GetBuilding(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX);
    }

    /// <summary>
    /// Returns the first natural object that reports itself selected, or null.
    /// </summary>
    public CNaturalObj GetSelectNaturalObject()
    {
        for(int i = 0; i < m_NaturalObject.Length; i++)
        {
            if(m_NaturalObject[i] != null && m_NaturalObject[i].GetSelect())
            {
                return m_NaturalObject[i];
            }
        }

        return null;
    }

    /// <summary>
    /// 목록에 추가하는 함수 통합해 건물 수가 달랐던 것 맞춤.
    /// 기존에 GetBuildingCount 함수를 이용해 체크 하던 것들은 전체 건물 수가 달랐다.
    /// </summary>
    /// <param name="building"></param>
    /// <returns></returns>
    private bool _addBuildingList(CTerritoryBuilding building)
    {
        // Single entry point for adding, which keeps BuildingDic and BuildingList equal. A
        // duplicate IDX is logged and rejected with false. On success the build-select dialog, if
        // open, refreshes its counts.
        if(BuildingDic.ContainsKey(building.IDX) == true)
        {
            NDebug.Log("이미 생성되어있는 건물입니다.");
            return false;
        }

        BuildingDic.Add(building.IDX, building);
        BuildingList.Add(building);

        BuildSelectDlg dlg = UIFormManager.Instance.FindUIForm<BuildSelectDlg>("BuildSelect_New6");
        if ( null != dlg )
        {
            dlg.UpdateUI();
        }

        return true;
    }
    
    /// <summary>
    /// 목록에 삭제 함수 통합해 건물 수가 달랐던 것 맞춤.
    /// 기존에 GetBuildingCount 함수를 이용해 체크 하던 것들은 전체 건물 수가 달랐다.
    /// </summary>
    /// <param name="building"></param>
    /// <returns></returns>
    private bool _delBuildingList(CTerritoryBuilding building)
    {
        // An unknown IDX returns false with no side effect; otherwise the building leaves both
        // collections, its footprint is freed and its object is deleted by IDX.
        if(BuildingDic.ContainsKey(building.IDX) == false)
        {
            return false;
        }
        
        BuildingList.Remove(building);
        BuildingDic.Remove(building.IDX);

        // Lookup at the building's level; with no row, the footprint is not freed but the object
        // is still deleted below.
        BaseTable.NrBuildingInfo building_info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(building.kind, building.level, BaseTable.NrBuildingInfoType.Origin);
        if(building_info != null)
        {
            if(building.buildingObj != null)
            {
                NrTSingleton<TerritoryMap>.Instance.RemoveBlock(NrTSingleton<TerritoryMap>.Instance.GetCell(building.buildingObj.Pos.x, building.buildingObj.Pos.z),  
                                                  building.buildingObj.sizeX, building.buildingObj.sizeY);
            }
        }            
        TObjectManager.DeleteBuilding(building.IDX);
        return true;
    }

    /// <summary>
    /// Dictionary lookup by IDX; null when absent.
    /// </summary>
    public CTerritoryBuilding GetBuilding(Int64 BuildingIDX)
    {
        if(BuildingDic.ContainsKey(BuildingIDX) == false)
        {
            return null;
        }
        return BuildingDic[BuildingIDX];
    }

    /// <summary>
    /// Always returns a list, empty when nothing matches, unlike the filtered overload, which
    /// returns null.
    /// </summary>
    public List<CTerritoryBuilding> GetBuildings( int kind )
    {
        List<CTerritoryBuilding> buildings = new List<CTerritoryBuilding>();
        for ( int i = 0; i < BuildingList.Count; i++)
        {
            if ( BuildingList[i].kind != kind )
            {
                continue;
            }
            buildings.Add(BuildingList[i]);
        }
        return buildings;
    }

    /// <summary>
    /// First building of the kind in insertion order, or null. C# picks this overload for int
    /// arguments and the IDX lookup for long ones, so GetBuilding(15) searches by kind.
    /// </summary>
    public CTerritoryBuilding GetBuilding( int kind )
    {
        for ( int i = 0; i < BuildingList.Count; i++ )
        {
            if ( BuildingList[i].kind == kind )
            {
                return BuildingList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Sums the levels of finished buildings of a kind; levels 2 and 3 plus one under construction
    /// give 5.
    /// </summary>
    public int GetBuildingTotalLevel( int kind )
    {
        int sum = 0;
        for ( int i = 0; i < BuildingList.Count; ++i )
        {
            if ( kind != BuildingList[i].kind )
            {
                continue;
            }
            if ( BuildingList[i].IsBuilding() == true )
            {
                continue;
            }
            sum += BuildingList[i].level;
        }
        return sum;
    }

    /// <summary>
    /// Includes buildings under construction, unlike the GetMaxBuildLevel_ methods.
    /// </summary>
    public int GetBuildingMaxLevel(int kind)
    {
        int maxLevel = 0;
        for (int i = 0; i < BuildingList.Count; ++i)
        {
            if (kind == BuildingList[i].kind && buildingList[i].level > maxLevel)
            {
                maxLevel = BuildingList[i].level;
            }
        }
        return maxLevel;
    }

    /// <summary>
    /// Applies the construction, upgrade and reinforcement filters before the kind test. Returns
    /// null rather than an empty list when nothing matches, so callers check for null.
    /// </summary>
    public List<CTerritoryBuilding> GetBuildings( int kind, bool except_building, bool except_upgrading, bool except_inforcing )
    {
        List<CTerritoryBuilding> buildings = new List<CTerritoryBuilding>();
        for ( int i = 0; i < BuildingList.Count; i++ )
        {
            if ( except_building == true && BuildingList[i].IsBuilding() == true )
            {
                continue;
            }
            if ( except_upgrading == true && BuildingList[i].IsUpgrading() == true )
            {
                continue;
            }
            if ( except_inforcing == true && BuildingList[i].IsReinforcing() == true )
            {
                continue;
            }
            if ( BuildingList[i].kind != kind )
            {
                continue;
            }
            buildings.Add(BuildingList[i]);
        }
        if ( buildings.Count == 0 )
        {
            return null;
        }
        return buildings;
    }

    /// <summary>
    /// Same filters for a set of kinds, but this overload returns an empty list when nothing
    /// matches.
    /// </summary>
    public List<CTerritoryBuilding> GetBuildings( List<int> buildings, bool except_building, bool except_upgrading, bool except_inforcing )
    {
        List<CTerritoryBuilding> find_buildings = new List<CTerritoryBuilding>();
        for ( int i = 0; i < BuildingList.Count; i++ )
        {
            if ( except_building == true && BuildingList[i].IsBuilding() == true )
            {
                continue;
            }
            if ( except_upgrading == true && BuildingList[i].IsUpgrading() == true )
            {
                continue;
            }
            if ( except_inforcing == true && BuildingList[i].IsReinforcing() == true )
            {
                continue;
            }
            if ( buildings.Contains(BuildingList[i].kind) == false )
            {
                continue;
            }
            find_buildings.Add(BuildingList[i]);
        }

        return find_buildings;
    }

    /// <summary>
    /// Camp kinds come from TableBuildingInfo.IsCamp; with isIncludeBeacon, kind 19 is accepted as
    /// well. Returns null when nothing matches.
    /// </summary>
    public List<CTerritoryBuilding> GetCampBuildings( bool except_building, bool except_upgrading, bool except_inforcing, bool isIncludeBeacon = false)
    {
        List<CTerritoryBuilding> buildings = new List<CTerritoryBuilding>();
        for(int i = 0; i < BuildingList.Count; i++)
        {
            if(except_building == true && BuildingList[i].IsBuilding() == true)
            {
                continue;
            }
            if(except_upgrading == true && BuildingList[i].IsUpgrading() == true)
            {
                continue;
            }
            if(except_inforcing == true && BuildingList[i].IsReinforcing() == true)
            {
                continue;
            }

            if (isIncludeBeacon == false)
            {
                if (BaseTable.TableBuildingInfo.IsCamp(BuildingList[i].kind) == false)
                {
                    continue;
                }
            }
            else
            {
                if (BaseTable.TableBuildingInfo.IsCamp(BuildingList[i].kind) == false && BuildingList[i].kind != 19)
                {
                    continue;
                }
            }

            buildings.Add(BuildingList[i]);
        }
        if(buildings.Count == 0)
        {
            return null;
        }
        return buildings;
    }

    /// <summary>
    /// All kind-58 buildings, or an empty list.
    /// </summary>
    public List<CTerritoryBuilding> GetDogHouse()
    {
        List<CTerritoryBuilding> buildings = new List<CTerritoryBuilding>();
        for(int i = 0; i < BuildingList.Count; i++)
        {
            if(BuildingList[i].kind != 58) continue;
            buildings.Add(BuildingList[i]);
        }
        return buildings;
    }

    public List<CTerritoryBuilding> GetResourceBuildings()
    {
        // Kinds treated as resource buildings for the resource icon refresh.
        int[] Kind_List = { 0, 46, 1, 24, 25, 26 };
        List<CTerritoryBuilding> buildings = new List<CTerritoryBuilding>();
        for(int i = 0; i < BuildingList.Count; i++)
        {
            bool bCheck = false;
            foreach(int kind in Kind_List)
            {
                if(BuildingList[i].kind != kind)
                {
                    continue;
                }
                bCheck = true;
                break;
            }
            if(bCheck == false) continue;
            buildings.Add(BuildingList[i]);
        }
        return buildings;
    }

    /// <summary>
    /// Random pick among buildings of the kind through UnityEngine.Random.Range, whose int upper
    /// bound is exclusive. With several matches, repeated calls may return different buildings.
    /// </summary>
    public CTerritoryBuilding GetBuildingFromKind(int kind)
    {
        List<Int64> buildings = new List<Int64>();
        for(int i = 0; i < BuildingList.Count; i++)
        {
            if(BuildingList[i].kind != kind) continue;
            buildings.Add(BuildingList[i].IDX);
        }

        if(buildings.Count == 0) return null;

        int _index = UnityEngine.Random.Range(0, buildings.Count);
        return BuildingDic[buildings[_index]];
    }

    /// <summary>
    /// Random pick among buildings of buildingKind whose own level meets unitKind's requirements by
    /// IsCreateUnitBuildLevel.
    /// </summary>
    public CTerritoryBuilding GetBuildingFromKind(int buildingKind, int unitKind)
    {
        List<Int64> buildings = new List<Int64>();
        for(int i = 0; i < BuildingList.Count; i++)
        {
            if(NrTSingleton<CTerritory>.Instance.IsCreateUnitBuildLevel(BuildingList[i].level, unitKind) == false)
            {
                continue;
            }
            if(BuildingList[i].kind != buildingKind) continue;
            buildings.Add(BuildingList[i].IDX);
        }
        if(buildings.Count == 0) return null;
        int _index = UnityEngine.Random.Range(0, buildings.Count);
        return BuildingDic[buildings[_index]];
    }

    //건물,유닛,유닛업그레이드
    public bool CreateAllBuildingObject()
    {
        // Spawns an object for every stored building that has a table row, at its cell and level,
        // and links it with SetObject. Objects are shown broken when the record's isDestory is
        // above 0. tempBuilding and isDestory are cleared at the end, so the broken look applies
        // to this pass only.
        NDebug.Log("this.info.isDestory {0}", this.info.isDestory);
        for(int i = 0; i < BuildingList.Count; i++)
        {
            CTerritoryBuilding buildinginfo = BuildingList[i];
            BaseTable.NrBuildingInfo _info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(buildinginfo.kind,  BaseTable.NrBuildingInfoType.Origin);
            if(_info == null) continue;

            TBuildingObj buildingobj = null;
            buildingobj = TObjectManager.CreateBuilding(NrTSingleton<CUser>.Instance.UID, -1, buildinginfo.IDX, buildinginfo.cell.X, buildinginfo.cell.Y, buildinginfo.kind, buildinginfo.subkind, buildinginfo.level, true, true, 1);
            
            // buildingobj is checked for null before ShowBreak.
            if(this.info.isDestory > 0 && buildingobj != null)
            {
                buildingobj.ShowBreak();
            }

            if(buildingobj == null) continue;
            buildingobj.kind = buildinginfo.kind;
            buildinginfo.SetObject(buildingobj);
        }
        tempBuilding = null;

        // Reset so that later passes draw buildings intact.
        this.info.isDestory = 0;
        return true;
    }

    /// <summary>
    /// Creates objects for occupied slots and skips empty ones.
    /// </summary>
    public void CreateAllNaturalObject()
    {
        for(int i = 0; i < m_NaturalObject.Length; ++ i)
        {
            if(m_NaturalObject[i] == null)
                continue;

           m_NaturalObject[i].CreateGameObject();
        }
    }
    
    public void DeleteAllNaturalObject()
    {
        for(int i = 0; i < m_NaturalObject.Length; ++ i)
        {
            if(m_NaturalObject[i] == null)
                continue;

           m_NaturalObject[i].DeleteGameObject();
        }        
    }

    //건물
    //장애물 있으면 우선 건물 먼저 생성한다.
    public bool CreateAllBuildingObjectExtend()
    {
        // Rebuilds the map in stages. Removable natural objects are removed, the other buildings
        // get objects without claiming cells, areas of type-2 first-building entries are blocked
        // and overlapping buildings removed, remaining buildings are blocked or removed by
        // IsBuildOver, and kind 17 is blocked last.
        NDebug.Log("this.info.isDestory {0}", this.info.isDestory);

        // create
        List<CTerritoryBuilding> buildings = new List<CTerritoryBuilding>();
        for(int i = 0; i < BuildingList.Count; ++i)
        {
            CTerritoryBuilding building = BuildingList[i];
        
            // NOTICE Natural Obj
            if( GameDef.IsCanRemoveNaturalObj(building.kind) )
            {
                NrTSingleton<CTerritoryEdit>.Instance.OnRemove(building.IDX, false);
            }
            else
            {
                buildings.Add(building);
            }
        }

        for(int i=0; i<buildings.Count; i++)
        {
            CTerritoryBuilding building = buildings[i];

            BaseTable.NrBuildingInfo info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(building.kind, BaseTable.NrBuildingInfoType.Origin);
            if(info == null) continue;

            TBuildingObj buildingObj = null;
            // CreateBuildingWithoutMap leaves cells unblocked; blocks are added later in this
            // method once overlaps are known.
            buildingObj = TObjectManager.CreateBuildingWithoutMap(NrTSingleton<CUser>.Instance.UID, -1, building.IDX, building.cell.X, building.cell.Y, building.kind, building.subkind, building.level, true, true, 1);

            if(buildingObj == null) continue;
            buildingObj.kind = building.kind;
            building.SetObject(buildingObj);
            
            // Work markers stay hidden for all kinds but 17 until the building is known to stay;
            // the removal pass shows them again.
            if(building.kind != 17)
            {
                building.buildingObj.ShowBuildUpWorkers(false);
                building.buildingObj.ShowUpgradeWorkers(false);
            }
        }

        // Natural 파괴시켜야 하는 곳 미리 Block
        List<NrFirstBuildingInfo> infos = NrTSingleton<TableFirstBuildingInfo>.Instance.Get((int)NrTSingleton<CTerritory>.Instance.GetMapUniq());
        List<long> RemoveBuildingList = new List<long>();

        for(int i = 0; i < infos.Count; ++i)
        {
            // Type 2 entries of the first-building table reserve an area: an object is spawned
            // there, and every non-17 building overlapping it is removed.
            if(infos[i].i16Type == 2)
            {
                TBuildingObj buildingObj = null;
                buildingObj = TObjectManager.CreateBuildingWithoutMap(NrTSingleton<CUser>.Instance.UID, -1, 0, infos[i].i16PosX, infos[i].i16PosY, infos[i].i32BuildingKind, 0, 1, true, true, 1);
                
                BaseTable.NrBuildingInfo info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(infos[i].i32BuildingKind, BaseTable.NrBuildingInfoType.Origin);
                if(info == null) continue;

                for(int j = 0; j < buildings.Count; ++j)
                {
                    CTerritoryBuilding current_building = buildings[j];
                    if(current_building.kind == 17)
                    {
                        continue;
                    }

                    bool find = true;
                    // Rectangle overlap test: the two are apart if any of the four tests succeeds.
                    // Example: a reserved area at x 4 with width 2 covers 4 and 5, and a building
                    // at x 6 gives 4 + 2 <= 6, so they are apart.
                    if(infos[i].i16PosX >= current_building.cell.X + current_building.buildingObj.sizeX)
                    {
                        find = false;
                    }
                    if(infos[i].i16PosX + info.SizeX <= current_building.cell.X)
                    {
                        find = false;
                    }
                    if(infos[i].i16PosY >= current_building.cell.Y + current_building.buildingObj.sizeY)
                    {
                        find = false;
                    }
                    if(infos[i].i16PosY + info.SizeY <= current_building.cell.Y)
                    {
                        find = false;
                    }

                    if(find == true)
                    {
                        NrTSingleton<CTerritoryEdit>.Instance.OnRemove(current_building.IDX, true);
                        RemoveBuildingList.Add(current_building.IDX); 
                    }
                }
                // The reserved area is blocked whether or not any building overlapped it.
                NrTSingleton<TerritoryMap>.Instance.AddBlock(NrTSingleton<TerritoryMap>.Instance.GetCell(infos[i].i16PosX, infos[i].i16PosY), info.SizeX, info.SizeY, infos[i].i32BuildingKind);
            }   
        }
        
        // remove
        bool is_remove = false;
        for(int i=0; i<buildings.Count; i++)
        {
            CTerritoryBuilding building = buildings[i];
            if(building.kind == 17)
            {
                continue;
            }

            is_remove = false;
            // Linear scan of the removed IDs, so a building already removed in the reservation
            // pass is skipped here.
            for(int j = 0; j < RemoveBuildingList.Count; ++ j)
            {
                if(RemoveBuildingList[j] == building.IDX)
                {
                    is_remove = true;
                }
            }

            if(is_remove) continue;
            
            // IsBuildOver with one argument tests the building's own cell and size against other
            // buildings and cell attributes; an overlapping building is removed instead of
            // blocked.
            if(IsBuildOver(building.IDX) == true)
            {
                NrTSingleton<CTerritoryEdit>.Instance.OnRemove(building.IDX, true);
            }
            else
            {
                // FLOATING 제거 + ADD BLOCK
                NrTSingleton<TerritoryMap>.Instance.AddBlock(building.cell, building.buildingObj.sizeX, building.buildingObj.sizeY, building.kind);
                building.buildingObj.SetFloatingColor(false);
                building.buildingObj.ShowBuildUpWorkers(true);      //건설중인 곡괭이 표시
                building.buildingObj.ShowUpgradeWorkers(true);      //업그레이드중인 곡괭이 표시
            }
        }
        
        // 플래그
        for(int i=0; i<buildings.Count; i++)
        {
            CTerritoryBuilding building = buildings[i];
            
            if(building.kind != 17)
            {
                continue;
            }
            
            // Kind 17 is blocked only after all other buildings and is never removed for overlap
            // in this method.
            NrTSingleton<TerritoryMap>.Instance.AddBlock(building.cell, building.buildingObj.sizeX, building.buildingObj.sizeY, building.kind);
        }
        
        tempBuilding = null;
        this.info.isDestory = 0;

        return true;
    }

    /// <summary>
    /// Clears tower data of finished kind-998 buildings, skipping null tower data.
    /// </summary>
    public void DeleteAllTowerUnit()
    {
        List<CTerritoryBuilding> _towerlist = GetBuildings(998, true, false, false);     //궁수탑 킨드
        if(_towerlist == null)
        {
            return;
        }

        foreach(var itr in _towerlist)
        {
            if(itr.tower_data == null)
            {
                continue;
            }
            itr.tower_data.Clear();
        }
    }

    /// <summary>
    /// Clears all tower objects first, then creates objects again for each finished kind-998
    /// building.
    /// </summary>
    public void CreateAllTowerUnit()
    {
        DeleteAllTowerUnit();

        List<CTerritoryBuilding> _towerlist = GetBuildings(998, true, false, false);     //궁수탑 킨드
        if(_towerlist == null)
        {
            return;
        }

        foreach(var itr in _towerlist)
        {
            itr.tower_data.CreateObject();
        }
    }

    /// <summary>
    /// Places unit objects into camps in turn. Counts per kind come from groups with units whose
    /// unit has EnterDefense set, and the CampUnitDeployer picks the kind each camp takes next by
    /// the camp plan. A camp leaves the rotation when the deployer has nothing for it or its
    /// remaining capacity is below the unit's space.
    /// </summary>
    public bool CreateAllUnitObject()
    {
        // All filters on and the beacon included; with no camp at all, nothing is placed and true
        // is returned.
        List<CTerritoryBuilding> camps = GetCampBuildings(true, true, true, true);       //캠프 데이터 체크
        if(camps == null)
        {
            return true;
        }


        Dictionary<int, int> unitCounts = new Dictionary<int, int>();                       /// 배치해야하는 유닛수
        Dictionary<int, CTerritoryUnitGroup> camp_units = new Dictionary<int, CTerritoryUnitGroup>();

        foreach(CTerritoryUnitGroup group in UnitList.Values)
        {
            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(group.kind, BaseTable.NrUnitInfoType.Origin);
            if(info == null) continue;

            if(info.EnterDefense == 0 )
            {
                continue;
            }
            if(group.Count <= 0) continue;

            unitCounts.Add(group.kind, group.Count);
            camp_units.Add(group.kind, group);
        }

        List<CampUnitDeplyer_CampInfo> camp_infos = new List<CampUnitDeplyer_CampInfo>(camps.Count);
        foreach (CTerritoryBuilding building in camps)
        {
            camp_infos.Add( new CampUnitDeplyer_CampInfo( building.IDX , building.kind ) );
        }

        /// 배치 플랜에 따라 예비 유닛 구하기~!
        CampUnitDeployer deplyer = new CampUnitDeployer(unitCounts,
                                                         camp_infos,
                                                         NrTSingleton<CampUnitPlan>.Instance.GetCampUnitDatas(),
                                                         NrTSingleton<CampUnitPlan>.Instance.GetCampGeneralInfo());

        /// 캠프 번갈아가면서 배치하기~
        /// $ 실상 이렇게하면 애들을 골고루 섞게 된다
        /// 캠프 안에서 자동배치 할때는 사실상 상관 없다
        int camp_count = 0;
        // Bounds the loop: rounds 1 to 199 run, and at 200 it logs and stops, so at most 199
        // placements or camp removals happen per call.
        for ( int loopexit = 1;;++loopexit )
        {
            if ( 200 <= loopexit)
            {
                NDebug.LogError( "CreateAllUnitObject() LOOP EXIT units_available:{0}, camps.Count:{1}", unitCounts.Count , camps.Count );
                break;
            }
            
            if ( unitCounts.Count <= 0)
            {
                break;
            }

            if ( camps.Count <= 0 )
            {
                break;
            }

            // Example: camps A, B, C with camp_count 4 give index 1, which is B. A removed camp
            // undoes the increment, so the next round looks at the camp that moved into the freed
            // index.
            CTerritoryBuilding camp = camps[camp_count % camps.Count];
            ++camp_count;
            CTerritoryCampData camp_data = camp.GetCampData();

            int unit_kind = deplyer.GetDeployUnit(  camp.IDX );
            // -1 means the deployer has nothing for this camp; the || short-circuits, so the table
            // lookup runs only for a real kind.
            if ( unit_kind == -1 
                || camp_data.GetRemainedCapacity() < NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit_kind, BaseTable.NrUnitInfoType.Origin).Space )                
            {
                /// $ 캠프가 가득 차있거나~ 유닛을 배치 못함
                camps.Remove( camp );
                --camp_count;
                continue;
            }
            

            /// 유닛 배치
            camp_units[unit_kind].CreateUnitObject( camp );
            // Kinds whose count reaches 0 leave the dictionary, so unitCounts.Count is the number
            // of kinds still waiting.
            unitCounts[unit_kind]--;
            if ( unitCounts[unit_kind] <= 0 )
            {
                unitCounts.Remove(unit_kind);
            }
        }

        return true;
    }

    /// <summary>
    /// Fills the kind-19 building with copies of the stationed units, leaving out kinds without
    /// EnterDefense. The copies are decremented as units are placed, so BeaconUnitList keeps its
    /// counts. Placement stops when the deployer has nothing left or the next unit does not fit.
    /// </summary>
    public void CreateBeaconUnitObject()
    {
        CTerritoryBuilding TowerBuilding = GetBuilding(19);
        if(TowerBuilding == null) return;

        if(BeaconUnitList.Count <= 0) return;

        List<P.COMMON.BEACON_UNIT_INFO> unitList = new List<P.COMMON.BEACON_UNIT_INFO>();
        foreach(P.COMMON.BEACON_UNIT_INFO Data in BeaconUnitList.Values)
        {
            P.COMMON.BEACON_UNIT_INFO _data = new P.COMMON.BEACON_UNIT_INFO();

            _data.i64BeaconID = Data.i64BeaconID;
            _data.i64UserID = Data.i64UserID;
            _data.i64SendID = Data.i64SendID;
            _data.i32UnitKind = Data.i32UnitKind;
            _data.i32UnitLevel = Data.i32UnitLevel;
            _data.i32UnitCount = Data.i32UnitCount;
            _data.i32Capacity = Data.i32Capacity;

            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_data.i32UnitKind, BaseTable.NrUnitInfoType.Origin);
            if(info == null) continue;

            if(info.EnterDefense == 0)
            {
                continue;
            }
            unitList.Add(_data);
        }
        
        BeaconUnitDeployer deployer = new BeaconUnitDeployer(unitList);

        CTerritoryCampData data = TowerBuilding.GetCampData();
        for(int loopexit = 0;;)
        {
            if(200 <= loopexit)
            {
                NDebug.LogError("CreateAllBeaconUnitObject() LOOP EXIT units_available:{0}", unitList.Count);
                break;
            }

            /// 준비된 유닛이 없다면
            int unit_kind = deployer.GetDeployUnit();
            if(unit_kind == -1)
            {
                break;
            }

            if(data.GetRemainedCapacity() < NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit_kind, BaseTable.NrUnitInfoType.Origin).Space)
            {
                break;
            }
            
            CTerritoryUnit _unit = new CTerritoryUnit(unit_kind);
            CTerritoryUnitGroup.CreateUnitObject( _unit , TowerBuilding);
            
            // Takes one unit from the first copy of that kind and drops the copy once it reaches
            // 0.
            for ( int i=0; i< unitList.Count; i++ )
            {
                if ( unitList[i].i32UnitKind == unit_kind )
                {
                    --unitList[i].i32UnitCount;
                    if ( unitList[i].i32UnitCount <= 0 )
                    {
                        unitList.RemoveAt(i);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Live view of all groups.
    /// </summary>
    public Dictionary<int, CTerritoryUnitGroup>.ValueCollection GetUnitList()
    {
        return UnitList.Values;
    }

    /// <summary>
    /// Groups whose unit at their own level is type 2; groups with zero units are included.
    /// </summary>
    public List<CTerritoryUnitGroup> GetGeneralList()
    {
        List<CTerritoryUnitGroup> generals = new List<CTerritoryUnitGroup>();
        foreach(CTerritoryUnitGroup unitgroup in UnitList.Values)
        {
            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitgroup.kind, unitgroup.level, BaseTable.NrUnitInfoType.Origin);
            if(info == null) continue;
            if(info.Type != 2) continue;    // 장수
            generals.Add(unitgroup);
        }
        return generals;
    }

    /// <summary>
    /// Returns the live list rather than a copy.
    /// </summary>
    public List<CDisposableUnit> GetDisposableUnitList()
    {
        return m_disposableUnit;
    }

    /// <summary>
    /// Clears camp data of finished camps, beacon excluded, and resets every group's camp links and
    /// objects. The groups keep their units, so CreateAllUnitObject can place them again.
    /// </summary>
    public void DestroyCampInfo()
    {
        List<CTerritoryBuilding> camps = GetCampBuildings(true, false, false, false);
        if(camps != null)
        {
            foreach(CTerritoryBuilding camp in camps)
            {
                camp.GetCampData().Clear();
            }
        }
        foreach(CTerritoryUnitGroup unitgroup in UnitList.Values)
        {
            unitgroup.ResetCamp();
            unitgroup.ResetBaseObj();
        }
    }

    /// <summary>
    /// Destroys each unit object held in the kind-19 building's camp data, then clears that data.
    /// </summary>
    public void DestroyBeaconInfo()
    {
        CTerritoryBuilding TowerBuilding = GetBuilding(19);
        if(TowerBuilding == null)
        {
            return;
        }

        CTerritoryCampData _data = TowerBuilding.GetCampData();

        for(int i = 0; i < _data.units.Count; i ++)
        {
            CTerritoryUnit _unit = _data.units[i];
            _unit.Destroy();
        }
        TowerBuilding.GetCampData().Clear();
    }

    /// <summary>
    /// Unlike DestroyCampInfo, this clears every camp whatever its state, destroys each group and
    /// empties UnitList, so unit data is gone until new packets arrive.
    /// </summary>
    public void DestroyAllUnit()
    {
        List<CTerritoryBuilding> camps = GetCampBuildings(false, false, false, false);
        if(camps != null )
        {
            foreach(CTerritoryBuilding building in camps )
            {
                building.GetCampData().Clear();
            }
        }

        foreach(CTerritoryUnitGroup unitgroup in UnitList.Values)
        {
            unitgroup.Destory();
        }
        UnitList.Clear();
    }

    public void RemoveAllDisposableUnit()
    {
        m_disposableUnit.Clear();
    }
    #endregion

    #region Resource & Core

    /// <summary>
    /// Forwards to the four setters; rice and tree also update UI and capacities, while stone and
    /// iron only store the value.
    /// </summary>
    public void SetResources(int rice, int tree, int stone, int iron)
    {
        SetRice(rice, null, true);
        SetTree(tree, null, true);
        SetStone(stone);
        SetIron(iron);
    }

    /// <summary>
    /// Writes the score into the record and redraws the main resource display; needs info from
    /// SetTerritory.
    /// </summary>
    public void SetScore(int score)
    {
        info.i32Score = score;

        UpdateUI();
    }

    /// <summary>
    /// Returns when unchanged. Otherwise animates the MakeUnit cash label and the resource UI from
    /// the old CUser cash to the new value and only then stores it, because both UI calls read the
    /// old value from CUser.
    /// </summary>
    public void SetCash(int cash)
    {
        if(NrTSingleton<CUser>.Instance.Cash == cash) return;


        NrTSingleton<CountingNumeric>.Instance.Add(label_makeunit_cash, NrTSingleton<CUser>.Instance.Cash, cash, "{0}");

        NrTSingleton<ResourceUIManager>.Instance.SetCash(NrTSingleton<CUser>.Instance.Cash, cash);

        NrTSingleton<CUser>.Instance.Cash = cash;
    }
    
    /// <summary>
    /// Returns early when the amount is unchanged and isCheckMax is true. The resource UI gets the
    /// old and new amounts before info is overwritten, and then every kind-4 building recomputes
    /// its resource capacity.
    /// </summary>
    public void SetRice(int rice, GameObject _gathering_icon = null, bool isCheckMax = true)
    {
        if(info.i32Rice == rice && isCheckMax) return;

        _gathering_icon = null;

        if(_gathering_icon)
        {
            NrTSingleton<CResourceGathering>.Instance.Add(Scene.CurScene, ResourceUIManager.eResourceType.RICE, _gathering_icon, info.i32Rice, rice);
        }
        else
        {
            NrTSingleton<ResourceUIManager>.Instance.SetRice(info.i32Rice, rice);
        }

        info.i32Rice = rice;

        List<CTerritoryBuilding> farm_buildings = GetBuildings(4);

        foreach(CTerritoryBuilding _item in farm_buildings)
        {
            _item.ChangeResourceCapacity();
        }
    }

    /// <summary>
    /// Returns when unchanged; otherwise updates the resource UI from the old CUser exploit to the
    /// new one and stores it. The icon and isCheckMax parameters are not read.
    /// </summary>
    public void SetExploit(int exploit, GameObject _gathering_icon = null, bool isCheckMax = true)
    {
        if(NrTSingleton<CUser>.Instance.Exploit == exploit)
            return;

        NrTSingleton<ResourceUIManager>.Instance.SetExploit(NrTSingleton<CUser>.Instance.Exploit, exploit);

        NrTSingleton<CUser>.Instance.Exploit = exploit;
    }

    /// <summary>
    /// Recomputes the capacity of every kind-4 building without changing any amount.
    /// </summary>
    public void AllChangeResourceCapacity()
    {
        List<CTerritoryBuilding> farm_buildings = GetBuildings(4);

        foreach(CTerritoryBuilding _item in farm_buildings)
        {
            _item.ChangeResourceCapacity();
        }
    }

    /// <summary>
    /// Same flow as SetRice, but the kind-5 buildings recompute their capacity.
    /// </summary>
    public void SetTree(int tree, GameObject _gathering_icon = null, bool isCheckMax = true)
    {
        if(info.i32Tree == tree && isCheckMax == true)
            return;

        _gathering_icon = null;	

        if(_gathering_icon)
        {
            NrTSingleton<CResourceGathering>.Instance.Add(Scene.CurScene, ResourceUIManager.eResourceType.TREE, _gathering_icon, info.i32Tree, tree);
        }
        else
        {
            NrTSingleton<ResourceUIManager>.Instance.SetTree(info.i32Tree, tree);
        }

        info.i32Tree = tree;

        List<CTerritoryBuilding> wood_buildings = GetBuildings(5); // 통나무 저장

        foreach(CTerritoryBuilding _item in wood_buildings)
        {
            _item.ChangeResourceCapacity();
        }
    }

    /// <summary>
    /// Stone and iron are only stored, with no UI or capacity update.
    /// </summary>
    public void SetStone(int amount)
    {
        info.i32Stone = amount;
    }

    public void SetIron(int amount)
    {
        info.i32Iron = amount;
    }

    public void SetGuardTime(Int64 Time)
    {
        GuardTime = Time;
    }

    public void SetMapUniq(Int16 MapUniq)
    {
        this.MapUniq = MapUniq;
    }

    public Int16 GetMapUniq()
    {
        return MapUniq;
    }

    /// <summary>
    /// Returns 0 while info is null, for example before SetTerritory.
    /// </summary>
    public int GetTree()
    {
        if(info == null) return 0;
        return info.i32Tree;
    }

    public int GetRice()
    {
        if(info == null) return 0;
        return info.i32Rice;
    }
    #endregion

    #region Etc
    /// <summary>
    /// Random index from 0 to Count-1; with an empty BuildingList the index is 0 and the list
    /// indexer throws ArgumentOutOfRangeException.
    /// </summary>
    public CTerritoryBuilding GetRandomBuildingObj()
    {
        int _index = UnityEngine.Random.Range(0, BuildingList.Count);
        return BuildingList[_index];
    }

    /// <summary>
    /// Writes the max rice text and the rice fill ratio into the panel's Resource1 widgets, doing
    /// nothing for a null panel.
    /// </summary>
    public void UpdateResourceUI(UIPanel panel)
    {
        if(null == panel)
        {
            return;
        }
        
        UILabel _label_max = UITool.GetControl<UILabel>(panel, "Label_Resource1Max");
        Transform _resource_1 = NkUtil.GetChild(panel.gameObject.transform, "Resource1");
        UISlider  _resource_1_slider = UITool.GetControl<UISlider>(_resource_1.gameObject, "ProgressBar_Resource1");
        
        if(null != _label_max && null != _resource_1_slider)
        {
            int _max_rice = GetMaxResource(GameDef.eResourceType.RICE);      
            string _max_rice_text = string.Format("{0:N0}", _max_rice);

            string desc = NTextManager.Instance.GetText("system", 59);
            string format = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref format, desc, "param", _max_rice_text);
            _label_max.text = format;
            
            // Example: 1500 rice with a max of 6000 sets the slider to 0.25.
            _resource_1_slider.value = (float)Info.i32Rice / (float)_max_rice;
            _resource_1_slider.ForceUpdate();
        }
    }

    /// <summary>
    /// Pushes the rice fill ratio and score to the main UI and the rice ratio to the build-select
    /// dialog, each only when that dialog is open.
    /// </summary>
    public void UpdateUI()
    {
        MainDlg _main_ui = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
        if(null != _main_ui)
        {
            int _max_rice = GetMaxResource(GameDef.eResourceType.RICE);   
            float _progress_rice = (float)info.i32Rice / (float)_max_rice;
            _main_ui.SetRiceProgress(_progress_rice);
            _main_ui.SetScore(info.i32Score);
        }

        BuildSelectDlg _buildselect = UIFormManager.Instance.FindUIForm<BuildSelectDlg>( "BuildSelect_New6");
        if( null != _buildselect )
        {
            int _max_rice = GetMaxResource(GameDef.eResourceType.RICE);
            float _progress_rice = (float)info.i32Rice / (float)_max_rice;
            _buildselect.SetRiceProgress(_progress_rice);
        }
    }
    #endregion

    #region Beacon
    public void ClearBeaconUnitList()
    {
        BeaconUnitList.Clear();
    }

    public void ClearBeaconFriendList()
    {
        BeaconFriendList.Clear();
    }

    /// <summary>
    /// Hides UnitButton01 to UnitButton20 in the building info panel, then fills one button per
    /// stationed beacon entry, in dictionary order, with count, level and portrait.
    /// </summary>
    public void UpdateBeaconUnitList()
    {
        UIPanel _panel = UITool.GetPanel("BuildingInfo3_New");
        UIGrid _dragpanel = UITool.GetControl<UIGrid>(_panel, "DragPanelContents");

        int Cnt = 1;
        
        if (null != _dragpanel)
        {
            for (int i = 1; i < 21; ++i)
            {
                // {0:D2} pads to two digits, so i 3 gives UnitButton03.
                string Name = string.Format("UnitButton{0:D2}", i);
                Transform _Controller =  NkUtil.GetChildNoRecursive(_dragpanel.transform, Name);
                _Controller.gameObject.SetActive(false);
            }
        }
        else
        {
            return;
        }

        Dictionary<Int64, P.COMMON.BEACON_UNIT_INFO>.ValueCollection Data = NrTSingleton<CTerritory>.Instance.GetBeaconUnitList();

        foreach (P.COMMON.BEACON_UNIT_INFO _data in Data)
        {
            string Name = string.Format("UnitButton{0:D2}",Cnt);
            Transform _Controller = NkUtil.GetChildNoRecursive(_dragpanel.transform, Name);
            
            _Controller.gameObject.SetActive(true);

            UILabel _SolCount = UITool.GetControl<UILabel>(_Controller.gameObject, "Label_count");
            UILabel _SolLevel = UITool.GetControl<UILabel>(_Controller.gameObject, "Label_Lv");

            _SolCount.text = string.Format("{0}", _data.i32UnitCount);
            _SolLevel.text = string.Format("Lv.{0}", _data.i32UnitLevel );

            BaseTable.NrUnitInfo _info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_data.i32UnitKind, BaseTable.NrUnitInfoType.Origin);
            if (_info != null)
            {
                UISlicedSprite _control = UITool.GetControl<UISlicedSprite>(_Controller.gameObject, "SlicedSprite (Imsi_Swordman)");
                // Prefers the Pot_{code}_attackMain sprite and falls back to portrate_{code} when
                // the atlas lacks it; the sprite is reassigned only when it differs.
                string spriteName = string.Format("Pot_{0}_attackMain", _info.Code);
                if (_control.atlas.GetSprite(spriteName) == null)
                {
                    spriteName = string.Format("portrate_{0}", _info.Code);
                }

                if (false == _control.spriteName.Equals(spriteName))
                {
                    _control.spriteName = spriteName;
                }
            }
            

            Cnt++;
        }

        _dragpanel.Reposition(); 
    }

    /// <summary>
    /// Sort comparison for comments: newer CommentTime first, then lower CommentID first. Equal
    /// time and equal ID return +1 rather than 0.
    /// </summary>
    private int _sort_commenttime(CStoryComment _comment1, CStoryComment _comment2)
    {
        if (_comment1.CommentTime > _comment2.CommentTime)
            return -1;
        if (_comment1.CommentTime < _comment2.CommentTime)
            return 1;
        if (_comment1.CommentID < _comment2.CommentID)
            return -1;

        return +1;
    }
    
    /// <summary>
    /// Counts all friend entries, including the player's own UID if present, unlike
    /// GetBeaconPossibleSupportCnt.
    /// </summary>
    public int GetBeaconFriendCnt()
    {
        return NrTSingleton<CTerritory>.Instance.BeaconFriendList.Count;
    }
    #endregion

    #region ### UI ###
    #region Palace Select
    /// <summary>
    /// Same rice updates as UpdateUI, without the score.
    /// </summary>
    public void UpdateMainResourceUI()
    {
        MainDlg _main_ui = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
        if(null != _main_ui)
        {
            int _max_rice = GetMaxResource(GameDef.eResourceType.RICE);   
            float _progress_rice = (float)info.i32Rice / (float)_max_rice;
            _main_ui.SetRiceProgress(_progress_rice);
        }

        BuildSelectDlg _buildselect = UIFormManager.Instance.FindUIForm<BuildSelectDlg>( "BuildSelect_New6");
        if( null != _buildselect )
        {
            int _max_rice = GetMaxResource(GameDef.eResourceType.RICE);
            float _progress_rice = (float)info.i32Rice / (float)_max_rice;
            _buildselect.SetRiceProgress(_progress_rice);
        }
    
    }

    /// <summary>
    /// Fills each castle-extension button under Button_Castle from the ground row named by its
    /// data. It sets the selected mark for the current map, visibility by palace and ground level,
    /// the required-level label, cost, name, space and sprite, and hides the help and extra labels.
    /// Buttons without data or without a row are left as they are.
    /// </summary>
    public void UpdateBuildSelect_Extend(UIPanel panel)
    {
        UIGrid _pivot = UITool.GetControl<UIGrid>(panel, "Button_Castle");
        if(null == _pivot)
        {
            return;
        }

        {
            
            NrGroundInfo palace_info = NrTSingleton<TableGroundInfo>.Instance.Get( (int)GetMapUniq() );

            if(palace_info == null)
            {
                return;
            }


            // i holds the child count taken once before the loop, and j walks children 0 to i-1.
            for(int i = _pivot.transform.childCount, j = 0; j < i; ++j)
            {
                Transform child_item = _pivot.transform.GetChild(j);
                if(null == child_item)
                {
                    continue;
                }

                UIButtonEx _item = child_item.GetComponent<UIButtonEx>();
                if(null == _item)
                {
                    continue;
                }

                if ( _item.data == null )
                {
                    continue;
                }

                int _item_kind = (int)_item.data;
                NrGroundInfo item_info = NrTSingleton<TableGroundInfo>.Instance.Get( _item_kind );
                if(item_info == null)
                {
                    continue;
                }

                UISprite _sp_selected = UITool.GetControl<UISprite>(_item.gameObject, "Sprite_Selected");
                if(null != _sp_selected)
                {
                    // Only the current map's button shows its Selected sprite.
                    bool _b = GetMapUniq() == _item_kind;
                    _sp_selected.gameObject.SetActive(_b);
                }

                if ( palace_info.REQUIRE_PALACE_LV > item_info.REQUIRE_PALACE_LV )
                {
                    _item.gameObject.SetActive(false);
                }
                else if ( palace_info.REQUIRE_PALACE_LV + 4 < item_info.REQUIRE_PALACE_LV )
                {
                    _item.gameObject.SetActive(false);
                }
                else
                {
                    _item.gameObject.SetActive(true);
                }

                // A button is shown when the next palace level reaches the item's requirement, so
                // palace 4 allows items needing level 5 or less.
                int next_palace_lv = NrTSingleton<CTerritory>.Instance.GetPalaceLevel() + 1;
                bool active = next_palace_lv >= item_info.REQUIRE_PALACE_LV;
                _item.gameObject.SetActive(active);

                
                // Then hidden again if the item's ground level is below the current map's.
                if(palace_info.GROUNDLEVEL > item_info.GROUNDLEVEL)
                {
                    _item.gameObject.SetActive(false);
                }
                

                Transform _trans_require_level = NkUtil.GetChildNoRecursive(_item.transform, "RequiredLv");
                if(null != _trans_require_level)
                {
                    UILabel _label_require_level = UITool.GetControl<UILabel>(_trans_require_level.gameObject, "Label_RequirePalaceLevel");
                    if(null != _label_require_level)
                    {
                        // The requirement label shows only while the palace is below the item's
                        // level; otherwise the text is still set but the label is hidden.
                        if(NrTSingleton<CTerritory>.Instance.GetPalaceLevel() < item_info.REQUIRE_PALACE_LV)
                        {
                            string desc = NTextManager.Instance.GetText("System", "118");
                            string format = string.Empty;
                            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref format, desc, "param", item_info.REQUIRE_PALACE_LV);
                            _label_require_level.text = format;
                            _trans_require_level.gameObject.SetActive(true);
                        }
                        else
                        {
                            string desc = NTextManager.Instance.GetText("System", "119");
                            string format = string.Empty;
                            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref format, desc, "param", item_info.REQUIRE_PALACE_LV);
                            _label_require_level.text = format;
                            _trans_require_level.gameObject.SetActive(false);
                        }
                    }
                }

                Transform _trans_require_resource = NkUtil.GetChildNoRecursive(_item.transform, "Resource");
                if(null != _trans_require_resource)
                {
                    UILabel _label_cost = UITool.GetControl<UILabel>(_trans_require_resource.gameObject, "Label_Cost");
                    if(null != _label_cost)
                    {
                        if(GetRice() < item_info.REQUIRE_RESOURCE_TREE)
                        {
                            // NGUI color tags tint the number: [B26F00] for a shortfall, [FFFFFF]
                            // otherwise, with [-] ending the color.
                            _label_cost.text = string.Format("[B26F00]{0:N0}[-]", (item_info.REQUIRE_RESOURCE_TREE));
                        }
                        else
                        {
                            _label_cost.text = string.Format("[FFFFFF]{0:N0}[-]", (item_info.REQUIRE_RESOURCE_TREE));
                        }
                    }
                }

                UILabel _label_name = UITool.GetControl<UILabel>(_item.gameObject, "Label_Name");
                if(null != _label_name)
                {
                    _label_name.text = item_info.NAME;
                }

                UILabel _label_insidespace = UITool.GetControl<UILabel>(_item.gameObject, "Label_InsideSpace");
                if(null != _label_insidespace)
                {
                    _label_insidespace.text = item_info.INSIDESPACE;
                }

                UISprite _sprite_body = UITool.GetControl<UISprite>(_item.gameObject, "Sprite_body");
                if(null != _sprite_body)
                {                   
                    string  _create_str = item_info.SCENE_NAME;
                    _sprite_body.spriteName = _create_str;
                }

                UILabel _label_text3 = UITool.GetControl<UILabel>(_item.gameObject, "Label_Text3");
                if(null != _label_text3)
                {
                    _label_text3.gameObject.SetActive(false);
                }
                UILabel _label_insidespace_text = UITool.GetControl<UILabel>(_item.gameObject, "Label_InsideSpaceText");
                if(null != _label_insidespace_text)
                {
                    _label_insidespace_text.gameObject.SetActive(false);
                }
                UILabel _label_insidespace_text2 = UITool.GetControl<UILabel>(_item.gameObject, "Label_InsideSpaceText2");
                if(null != _label_insidespace_text2)
                {
                    _label_insidespace_text2.gameObject.SetActive(false);
                }

                UIButton _button_help = UITool.GetControl<UIButton>(_item.gameObject, "Button_Help");
                if(null != _button_help)
                {
                    _button_help.gameObject.SetActive(false);
                }
            }
        }

        _pivot.repositionNow = true;
    }

    /// <summary>
    /// Fills item-shop buttons under Button_Item from the item table with price, sell limit, name,
    /// image and the click handler OnClickBuyUserItem. The Available marker is hidden on every
    /// button with data.
    /// </summary>
    public void UpdateBuildSelect_Item(UIPanel panel)
    {
        UIGrid _pivot = UITool.GetControl<UIGrid>(panel, "Button_Item");
        if(null == _pivot)
        {
            return;
        }
        
        for(int i = _pivot.transform.childCount, j = 0; j < i; ++j)
        {
            Transform child_item = _pivot.transform.GetChild(j);
            if(null == child_item)
            {
                continue;
            }

            UIButtonEx _item = child_item.GetComponent<UIButtonEx>();
            if(null == _item)
            {
                continue;
            }

            if ( _item.data == null )
            {
                continue;
            }

            Transform _avail_tran = NkUtil.GetChildNoRecursive(_item.transform, "Available");
            if(null != _avail_tran)
            {
                _avail_tran.gameObject.SetActive(false);
            }

            int _item_kind = (int)_item.data;

            BaseTable.NrItemInfo sell_info = NrTSingleton<BaseTable.TableItem>.Instance.Get(_item_kind);
            if(sell_info != null)
            {
                int _item_max = sell_info.SELL_COUNT;
                int _item_price = sell_info.COST_CASH;
                string  _create_str = sell_info.ITEM_IMAGE;

                Transform _trans_require_resource = NkUtil.GetChildNoRecursive(child_item, "Resource");
                if(null != _trans_require_resource)
                {
                    UILabel _label_cost = UITool.GetControl<UILabel>(_trans_require_resource.gameObject, "Label_Cost");
                    if(null != _label_cost)
                    {
                        // {0:N0} adds group separators under the current culture, so 12000 becomes
                        // 12,000.
                        _label_cost.text = string.Format("{0:N0}[-]", (_item_price));
                    }
                }

                UILabel _label_maxcount = UITool.GetControl<UILabel>(_item.gameObject, "Label_MakeLimit");
                if(null != _label_maxcount)
                {
                    string stbLimit = string.Format("{0:N0}", _item_max);
                    _label_maxcount.text = GlobalFunc.Get_TextMsg("interface", 1120, "param", stbLimit);
                }

                UILabel _label_name = UITool.GetControl<UILabel>(_item.gameObject, "Label_Name");
                if( null != _label_name )
                {
                    _label_name.text = sell_info.ITEM_NAME;
                }

                string strOnClick = "OnClickBuyUserItem"; 
                UIButtonMessage _btn_msg = _item.GetComponent<UIButtonMessage>();
                if(null != _btn_msg)
                {
                    _btn_msg.functionName = strOnClick;
                }
                

                UISprite _sprite_body = UITool.GetControl<UISprite>(_item.gameObject, "Sprite_body");
                if(null != _sprite_body)
                {
                    _sprite_body.spriteName = _create_str;
                }

                UIButton _button_help = UITool.GetControl<UIButton>(_item.gameObject, "Button_Help");
                if(null != _button_help)
                {
                    _button_help.gameObject.SetActive(false);
                }

            }
        }

        _pivot.repositionNow = true;
    }

    /// <summary>
    /// Fills protection buttons with the day count, cash cost, an icon by position and a handler
    /// named after the data, so data 7 gives OnClickProtect7Day.
    /// </summary>
    public void UpdateBuildSelect_Protect(UIPanel panel)
    {
        UIGrid _pivot = UITool.GetControl<UIGrid>(panel.gameObject, "Button_Protect");

        if(null == _pivot )
        {
            return;
        }

        for(int i = _pivot.transform.childCount, j = 0; j < i; ++j)
        {
            Transform child_item = _pivot.transform.GetChild(j);
            if(null == child_item) continue;
            
            UIButtonEx _item = child_item.GetComponent<UIButtonEx>();
            if(null == _item) continue;

            if ( _item.data == null )
            {
                continue;
            }
            
            int _item_kind = (int)_item.data;

            NrTableProtectInfo protect_info = NrTSingleton<TableProtect>.Instance.Get(_item_kind);
            if(protect_info == null)
            {
                continue;
            }

            UILabel _label_name = UITool.GetControl<UILabel>(_item.gameObject, "Label_Name");
            if(null != _label_name)
            {
                _label_name.text = string.Format("영지보호\n{0}일", protect_info.protecttime_day);
            }

            Transform _trans_require_resource = NkUtil.GetChildNoRecursive(child_item, "Resource");
            if(null != _trans_require_resource)
            {
                UILabel _label_cost = UITool.GetControl<UILabel>(_trans_require_resource.gameObject, "Label_Cost");
                if(null != _label_cost)
                {
                    _label_cost.text = string.Format("{0:N0}[-]", protect_info.cost_cash);
                }
            }   

            UISprite _sprite_body = UITool.GetControl<UISprite>(_item.gameObject, "Sprite_body");
            if(null != _sprite_body)
            {
                // The first child uses Icon_protect and later ones append j+1, so the third child
                // gets Icon_protect3.
                string _create_str = string.Format("Icon_protect{0}", (j == 0 ? string.Empty : (j + 1).ToString()));
                _sprite_body.spriteName = _create_str;
            }

            UIButtonMessage _btn_msg = _item.GetComponent<UIButtonMessage>();
            if(null != _btn_msg)
            {
                _btn_msg.functionName = string.Format("OnClickProtect{0}Day", _item_kind);
            }
        }
        _pivot.repositionNow = true;
    }

    /// <summary>
    /// Fills treasure-shop buttons from TableBuyCash: kinds 1 to 3 are cash packs, 4 to 6 rice
    /// refills and 7 to 9 wood refills, whose amounts are computed from free storage.
    /// </summary>
    public void UpdateBuildSelect_Treasure(UIPanel panel)
    {
        UIGrid _pivot = UITool.GetControl<UIGrid>(panel.gameObject, "Button_Treasure");
        if(null == _pivot )
        {
            return;
        }

        for(int i = _pivot.transform.childCount, j = 0; j < i; ++j)
        {
            Transform child_item = _pivot.transform.GetChild(j);
            if(null == child_item)
            {
                continue;
            }

            UIButtonEx _item = child_item.GetComponent<UIButtonEx>();
            if(null == _item)
            {
                continue;
            }

            if ( _item.data == null )
            {
                continue;
            }
            
            int _item_kind = (int)_item.data;

            NrBuyCashInfo cash_info = NrTSingleton<TableBuyCash>.Instance.Get(_item_kind);
            if(cash_info == null)
            {
                continue;
            }
            
            int _max_rice = GetMaxResource(GameDef.eResourceType.RICE);
            int _max_tree = GetMaxResource(GameDef.eResourceType.TREE);
            int _buy_rice = 0;
            int _buy_tree = 0;

            int _cash = 0;
            string _icon_image = string.Empty;
            string _title = string.Empty;
            switch(_item_kind)
            {
                case 1:
                    _icon_image = "Icon_jade1";
                    _title = NTextManager.Instance.GetText("System", "123");
                    break;
                case 2:
                    _icon_image = "Icon_jade2";
                    _title = NTextManager.Instance.GetText("System", "124");
                    break;
                case 3:
                    _icon_image = "Icon_jade3";
                    _title = NTextManager.Instance.GetText("System", "125");
                    break;
                case 4:
                    // The rice refill is the free space, never below 0, and capped at 10% of max.
                    // With max 10000, rice 9500 gives 500, under the 1000 cap, while rice 2000
                    // gives 8000, cut to 1000. The price comes from GetCostZemFromResource.
                    _buy_rice = _max_rice - GetRice();
                    if(0 > _buy_rice)
                    {
                        _buy_rice = 0;
                    }

                    if((_max_rice * 0.1f) < _buy_rice)
                    {
                        _buy_rice = (int)(_max_rice * 0.1f);
                    }

                    _cash = GlobalFunc.GetCostZemFromResource(_buy_rice);
                    _icon_image = "Icon_rice1";
                    _title = cash_info.Title;
                    break;
                case 5:
                    // Same rice refill capped at 50% of max.
                    _buy_rice = _max_rice - GetRice();
                    if(0 > _buy_rice)
                    {
                        _buy_rice = 0;
                    }

                    if((_max_rice * 0.5f) < _buy_rice)
                    {
                        _buy_rice = (int)(_max_rice * 0.5f);
                    }

                    _cash = GlobalFunc.GetCostZemFromResource(_buy_rice);
                    _icon_image = "Icon_rice2";
                    _title = cash_info.Title;
                    break;
                case 6:
                    // Full refill: the cap is the max itself, so only the free space limits it.
                    _buy_rice = _max_rice - GetRice();
                    if(0 > _buy_rice)
                    {
                        _buy_rice = 0;
                    }

                    if(_max_rice < _buy_rice)
                    {
                        _buy_rice = _max_rice;
                    }

                    _cash = GlobalFunc.GetCostZemFromResource(_buy_rice);
                    _icon_image = "Icon_rice3";
                    _title = cash_info.Title;
                    break;
                case 7:
                    // Wood refill capped at 10% of max tree storage; kinds 8 and 9 use 50% and the
                    // full max.
                    _buy_tree = _max_tree - GetTree();
                    if(0 > _buy_tree)
                    {
                        _buy_tree = 0;
                    }

                    if((_max_tree * 0.1f) < _buy_tree)
                    {
                        _buy_tree = (int)(_max_tree * 0.1f);
                    }

                    _cash = GlobalFunc.GetCostZemFromResource(_buy_tree);

                    _icon_image = "Icon_wood1";
                    break;
                case 8:
                    _buy_tree = _max_tree - GetTree();
                    if(0 > _buy_tree)
                    {
                        _buy_tree = 0;
                    }

                    if((_max_tree * 0.5f) < _buy_tree)
                    {
                        _buy_tree = (int)(_max_tree * 0.5f);
                    }

                    _cash = GlobalFunc.GetCostZemFromResource(_buy_tree);

                    _icon_image = "Icon_wood2";
                    break;
                case 9:
                    _buy_tree = _max_tree - GetTree();
                    if(0 > _buy_tree)
                    {
                        _buy_tree = 0;
                    }

                    if(_max_tree < _buy_tree)
                    {
                        _buy_tree = _max_tree;
                    }

                    _cash = GlobalFunc.GetCostZemFromResource(_buy_tree);

                    _icon_image = "Icon_wood3";
                    break;
                   
            }
            

            UILabel _label_maxcount = UITool.GetControl<UILabel>(_item.gameObject, "Label_MakeLimit");
            if(null != _label_maxcount)
            {
                // The limit label depends on the table Type: CASH shows the table Mount, while
                // RICE and TREE show the computed refill amount.
                if("CASH" == cash_info.Type)
                {
                    string desc = NTextManager.Instance.GetText("PvP", "610");
                    string format = string.Empty;
                    NrTSingleton<CTextParser>.Instance.ReplaceParam(ref format, desc, "param", cash_info.Mount);
                    _label_maxcount.text = format;
                }
                if("RICE" == cash_info.Type)
                {
                    string desc = NTextManager.Instance.GetText("PvP", "611");
                    string format = string.Empty;
                    NrTSingleton<CTextParser>.Instance.ReplaceParam(ref format, desc, "param", _buy_rice);
                    _label_maxcount.text = format;
                }
                if("TREE" == cash_info.Type)
                {
                    string desc = NTextManager.Instance.GetText("PvP", "611");
                    string format = string.Empty;
                    NrTSingleton<CTextParser>.Instance.ReplaceParam(ref format, desc, "param", _buy_tree);
                    _label_maxcount.text = format;
                }
            }

            Transform _trans_require_resource = NkUtil.GetChildNoRecursive(child_item, "Resource");
            if(null != _trans_require_resource)
            {
                UILabel _label_cost = UITool.GetControl<UILabel>(_trans_require_resource.gameObject, "Label_Cost");
                if(null != _label_cost)
                {
                    if("CASH" == cash_info.Type)
                    {
                        _label_cost.text = string.Format("{0:N0}[-]", (cash_info.Cost));

                    }
                    if("RICE" == cash_info.Type || "TREE" == cash_info.Type)
                    {
                        _label_cost.text = string.Format("{0:N0}[-]", (_cash));

                    }  
                }
            }   

            UILabel _label_name = UITool.GetControl<UILabel>(_item.gameObject, "Label_Name");
            if(null != _label_name)
            {
                _label_name.text = _title;                
            }

            // The handler name is built from the button's GameObject name with an OnClickBuy
            // prefix.
            string mystrOnClick = string.Format("OnClickBuy{0}", _item.name);

            UIButtonMessage _btn_msg = _item.GetComponent<UIButtonMessage>();
            if(null != _btn_msg)
            {
                _btn_msg.functionName = mystrOnClick;
            }
                
            UISprite _sprite_body = UITool.GetControl<UISprite>(_item.gameObject, "Sprite_body");
            if(null != _sprite_body)
            {
                _sprite_body.spriteName = _icon_image;
            }

            UIButton _button_help = UITool.GetControl<UIButton>(_item.gameObject, "Button_Help");
            if(null != _button_help)
            {
                _button_help.gameObject.SetActive(false);
            }
        }
        _pivot.repositionNow = true;
    }

    /// <summary>
    /// Fills the building buttons of the named grid: name, sprite, count against the palace limit,
    /// VIP-reduced build time, colored cost, a failure reason from CanBuild, the help button and
    /// remaining slots. A kind-15 building is needed; without one the grid is left unchanged.
    /// </summary>
    public void UpdateBuildSelect_Detail(UIPanel panel, string gridName )
    {
        UIGrid _pivot = UITool.GetControl<UIGrid>(panel.gameObject, gridName);
        if(null == _pivot )
        {
            return;
        }

        CTerritoryBuilding _palace = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind(15);
        if(null == _palace)
        {
            return;
        }

        for(int i = _pivot.transform.childCount, j = 0; j < i; ++j)
        {
            Transform child_item = _pivot.transform.GetChild(j);
            if(null == child_item)
            {
                continue;
            }

            UIButtonEx _item = child_item.GetComponent<UIButtonEx>();
            if(null == _item)
            {
                continue;
            }

            if ( _item.data == null )
            {
                continue;
            }

            int _item_kind = (int)_item.data;
              
            BaseTable.NrBuildingInfo building_info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(_item_kind, BaseTable.NrBuildingInfoType.Origin);
            if(building_info == null)
            {
                continue;
            }

            UILabel _label_name = UITool.GetControl<UILabel>(_item.gameObject, "Label_Name");
            if(null != _label_name)
            {
                _label_name.text = building_info.Name;
            }

            int _needlevel = NrTSingleton<TablePalaceInfo>.Instance.GetPalaceLevelForBuild(_item_kind);
            int next_palacelevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel()+1;
            // Shown when the next palace level meets both the building's RequirePalaceLevel and
            // the level the palace table lists for building it.
            bool active = ((next_palacelevel >= building_info.RequirePalaceLevel) && (next_palacelevel >= _needlevel));
            _item.gameObject.SetActive(active);

            UISprite _sprite_body = UITool.GetControl<UISprite>(_item.gameObject, "Sprite_body");
            if(null != _sprite_body)
            {

                // Sprite search order is Body_{code}_01, then {code}_01, then Back_Guide, using
                // the lowercase code; the last name tried is assigned even when the atlas has none
                // of them.
                string _create_str = string.Format("Body_{0}_01", building_info.Code.ToLower());
                UISpriteData _data = _sprite_body.atlas.GetSprite(_create_str);
                if(_data == null)
                {
                    _create_str = string.Format("{0}_01", building_info.Code.ToLower());
                    _data = _sprite_body.atlas.GetSprite(_create_str);
                }

                if(_data == null)
                {
                    _create_str = string.Format("Back_Guide");
                    _data = _sprite_body.atlas.GetSprite(_create_str);
                }

                if(_data != null)
                {
                    Vector3 _scale =  new Vector3();

                    _scale.x = 1.0f;
                    _scale.y = 1;
                    _scale.z = 1;

                    _sprite_body.gameObject.transform.localScale = _scale;
                }
                

                _sprite_body.spriteName = _create_str;
            }

            // Limit taken at the level of the kind-15 building picked by GetBuildingFromKind.
            int _item_max = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(building_info.Kind, _palace.level);
            int _item_count = GetBuildingCount(building_info.Kind);

            UILabel _label_maxcount = UITool.GetControl<UILabel>(_item.gameObject, "Label_MakeLimit");
            if(null != _label_maxcount)
            {
                _label_maxcount.text = string.Format("{0}/{1}", _item_count, _item_max);
            }

            UILabel _label_maketime = UITool.GetControl<UILabel>(_item.gameObject, "Label_MakeTime");
            if(null != _label_maketime)
            {
                // Build time reduced by the VIP rate: BuildTime 600 with rate 0.2 gives 600 - 120
                // = 480, truncated to int before formatting.
                _label_maketime.text = PublicMethod.ConvertTimeShortString((int)(building_info.BuildTime - (NrTSingleton<CUser>.Instance.GetVipBuildTimeRate() * building_info.BuildTime)), false);
            }
            

            UILabel _label_maketime_hr = UITool.GetControl<UILabel>(_item.gameObject, "Label_MakeTimeText_hr");
            if(null != _label_maketime_hr)
            {
                _label_maketime_hr.gameObject.SetActive(false);
            }

            UILabel _label_maketime_min = UITool.GetControl<UILabel>(_item.gameObject, "Label_MakeTimeText_min");
            if(null != _label_maketime_min)
            {
                _label_maketime_min.gameObject.SetActive(false);
            }

            string _icon_image = string.Empty;
            Int64 _cost = 0;
            bool _has_resource = true;
            // Only the first nonzero cost is shown, in the order rice, tree, stone, iron; stone
            // and iron leave the icon empty and always count as affordable here.
            if(building_info.CostRice != 0)
            {
                _icon_image ="Icon_Rice";

                _cost = building_info.CostRice;
                if(GetRice() < building_info.CostRice)
                {
                    _has_resource = false;
                }
            }
            else if(building_info.CostTree != 0)
            {
                _icon_image = "Icon_Wood";

                _cost = building_info.CostTree;
                if(GetTree() < building_info.CostTree)
                {
                    _has_resource = false;
                }
            }
            else if(building_info.CostStone != 0)
            {
                _cost = building_info.CostStone;
            }
            else if(building_info.CostIron != 0)
            {
                _cost = building_info.CostIron;
            }

            Transform _trans_require_resource = NkUtil.GetChildNoRecursive(child_item, "Resource");
            if(null != _trans_require_resource)
            {
                UISprite _sprite_resource = UITool.GetControl<UISprite>(_trans_require_resource.gameObject, "Sprite (Icon_Wood)");
                if(null != _sprite_resource)
                {
                    _sprite_resource.spriteName = _icon_image;
                }

                UILabel _label_cost = UITool.GetControl<UILabel>(_trans_require_resource.gameObject, "Label_Cost");
                if(null != _label_cost)
                {
                    if(_has_resource)
                    {
                        _label_cost.text = string.Format("[FFFFFF]{0:N0}[-]", (_cost));
                    }
                    else
                    {
                        _label_cost.text = string.Format("[B26F00]{0:N0}[-]", (_cost));
                    }
                }
            }
            

            Transform _trans_require_level = NkUtil.GetChildNoRecursive(child_item, "RequiredLv");
            if(null != _trans_require_level)
            {
                bool _fail_fulled = false;
                bool _fail_resource = false;
                bool _fail_palace_level = false;
                int _fail_palace_level_value = 0;
                int _fail_farm = 0;
                int _fail_ware = 0;

                // CanBuild reports the first failing reason. The label shows the palace-level,
                // farm or warehouse reason in that order, and is hidden for other failures and on
                // success.
                bool _possible = CanBuild(_item_kind, out _fail_fulled, out _fail_resource, out _fail_palace_level,out _fail_palace_level_value,
                                                                out _fail_farm, out _fail_ware);

                UILabel _label_require_level = UITool.GetControl<UILabel>(_trans_require_level.gameObject, "Label_RequirePalaceLevel");
                if(null != _label_require_level)
                {
                    if(!_possible && _fail_palace_level)
                    {
                        string desc = NTextManager.Instance.GetText("System", "65");
                        string format = string.Empty;
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref format, desc, "param", _fail_palace_level_value);
                        _label_require_level.text = format;
                        _trans_require_level.gameObject.SetActive(true);

    
                    }
                    else if(!_possible && _fail_farm > 0)
                    {
                        string desc = NTextManager.Instance.GetText("System", "127");
                        string format = string.Empty;
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref format, desc, "param", _fail_farm);
                        _label_require_level.text = format;
                        _trans_require_level.gameObject.SetActive(true);


                    }
                    else if (!_possible && _fail_ware > 0)
                    {
                        string desc = NTextManager.Instance.GetText("System", "128");
                        string format = string.Empty;
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref format, desc, "param", _fail_ware);
                        _label_require_level.text = format;
                        _trans_require_level.gameObject.SetActive(true);


                    }
                    else
                    {
                        _trans_require_level.gameObject.SetActive(false);


                    }
                }
            }
            

            Transform _trans_button_help = NkUtil.GetChildNoRecursive(child_item, "Button_Help");
            if(null != _trans_button_help )
            {
                UIButtonMessage btn_msg = _trans_button_help.GetComponent<UIButtonMessage>();
                // Wires the help button only once; a target already set is left alone.
                if(null != btn_msg  && null == btn_msg.target)
                {
                    btn_msg.target = GameObject.Find("UIEventUnitInfo");
                    btn_msg.functionName = "OnClickUnitInfo";
                }
                UIButtonEx _item_ex = _trans_button_help.GetComponent<UIButtonEx>();
            
                if(null == _item_ex)
                {
                    _item_ex = _trans_button_help.gameObject.AddComponent<UIButtonEx>();
                }

                // The help button carries the building kind in its UIButtonEx data so the
                // OnClickUnitInfo handler can look it up.
                _item_ex.data = _item_kind; 
            }
            
            
            // Remaining slots go negative when the count exceeds the limit; then, and during any
            // tutorial, the Available marker is hidden.
            int _item_remain = _item_max - _item_count;
            bool _active_avail = _item_remain > 0 ? true : false;

            if(NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
            {
                _active_avail = false;
            }

            Transform _trans_avail = NkUtil.GetChildNoRecursive(child_item, "Available");
            if(null != _trans_avail)
            {
                UILabel _label_make_num = UITool.GetControl<UILabel>(_trans_avail.gameObject, "Label_MakeNum");
                if(null != _label_make_num)
                {
                    _label_make_num.text = string.Format("{0:N0}[-]", (_item_remain));

                }
                _trans_avail.gameObject.SetActive(_active_avail);


            }
        }

        _pivot.repositionNow = true;

    }

    /// <summary>
    /// Passes the raw GuardTime to the main dialog if it is open.
    /// </summary>
    public void UpdateGuardTimeUI()
    {
        MainDlg dlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
        if(null == dlg )
        {
            return;
        }
        
        dlg.SetProtectedTime(GuardTime);
    }
	#endregion

    #region Select Building UI

    /// <summary>
    /// Shows the building's remaining work time, formatted short, in LabelRemainTime; building must
    /// not be null.
    /// </summary>
    public void UpdateRemainTime(UIPanel panel, CTerritoryBuilding building)
    {
        if(null == panel)
        {
            return;
        }
        

        Int64 _remain = (building.GetWorkRemainTime());
        string _result = PublicMethod.ConvertTimeShortString((int)_remain, true);
        UILabel _label = UITool.GetControl<UILabel>(panel, "LabelRemainTime");
        
        string desc = NTextManager.Instance.GetText("System", "130");
        string format = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref format, desc, "param", _result);
        _label.text = format;
    }

    /// <summary>
    /// Acts only during a tutorial and returns when any of four building dialogs is visible. It
    /// then selects the building and resets or closes the attention overlay.
    /// </summary>
    public void ShowSelectBuildingUI(Int64 BuildingIDX)
    {
        if (!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
            return;
        }

        BuildingInfoDlg dlg1 = UIFormManager.Instance.FindUIForm<BuildingInfoDlg>("BuildingInfo3_New");
        if (dlg1 != null && dlg1.Visible == true)
        {
            return;
        }

        BuildingUpgradeInfoDlg dlg2 = UIFormManager.Instance.FindUIForm<BuildingUpgradeInfoDlg>("BuildingUpgradeInfo3_New");
        if (dlg2 != null && dlg2.Visible == true)
        {
            return;
        }

        MakeUnitDlg dlg3 = UIFormManager.Instance.FindUIForm<MakeUnitDlg>("MakeUnit_New4");
        if (dlg3 != null && dlg3.Visible == true)
        {
            return;
        }

        BuildSelectDlg dlg4 = UIFormManager.Instance.FindUIForm<BuildSelectDlg>("BuildSelect_New6");
        if (dlg4 != null && dlg4.Visible == true)
        {
            return;
        }

        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(BuildingIDX);
        if (building != null && building.buildingObj != null)
        {
            // IsCanBeNone is raised only for the duration of Select and lowered again right after.
            NrTSingleton<NpcGuide>.Instance.IsCanBeNone = true;
            building.buildingObj.Select(true);
            NrTSingleton<NpcGuide>.Instance.IsCanBeNone = false;
        }

        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
            ControlAttentionDlg dlg = UIFormManager.Instance.GetUIForm<ControlAttentionDlg>("ControlAttentionBG_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
            if(null != dlg)
            {
                dlg.UnSet();
            }

            if(!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnableBuildArrow)
            {
                UIFormManager.Instance.CloseUIForm<ControlAttentionDlg>(string.Empty);
            }
        }
    }
    #endregion

    #region Work Worker
    #region Worker
    //일꾼
    public int GetUsageWorkerNum()
    {
        // Counts busy regular workers: building works other than EXPAND, TOWER and HIRE_GENERAL
        // that do not use prisoners, plus every work on natural objects. Building works using the
        // cash worker are counted too, unlike in isRegularWorkerAvailable.
        int count = 0;

        for(int i = 0; i < buildingList.Count; i++)
        {
            CTerritoryBuilding building = buildingList[i];

            CWork work = building.GetWork();
            if(work == null) continue;

            GameDef.eCOMMAND_TYPE type = work.GetCommandType();
            if(type != GameDef.eCOMMAND_TYPE.EXPAND && type != GameDef.eCOMMAND_TYPE.TOWER && type != GameDef.eCOMMAND_TYPE.HIRE_GENERAL && work.Prisoner_used() == false)
            {
                count++;
            }
        }

        for(int i = 0; i < m_NaturalObject.Length; ++ i)
        {
            if(m_NaturalObject[i] == null)
                continue;

            List<CWork> list = m_NaturalObject[i].GetWorkList();
            // Adds one per work, i.e. the list's Count.
            for(int j = 0; j < list.Count; ++ j)
            {
                count ++;
            }
        }
        return count;
    }

    /// <summary>
    /// Regular workers plus one when CashTerritoryWorker has a worker, so 2 added workers give 3
    /// regular and 4 in total.
    /// </summary>
    public byte GetMaxWorkCount()
    {
        byte _general_work_cnt = GetMaxRegularWorkerCount();
        byte _cash_work_cnt    = (byte)(NrTSingleton<CashTerritoryWorker>.Instance.haveWorker() ? 1 : 0);

        return (byte)(_general_work_cnt + _cash_work_cnt);
    }

    /// <summary>
    /// True while at least one worker is free by GetMaxWorkCount minus GetUsageWorkerNum.
    /// </summary>
    public bool IsWorkerCountCheck()
    {
        int _remain_worker_count = (NrTSingleton<CTerritory>.Instance.GetMaxWorkCount() - NrTSingleton<CTerritory>.Instance.GetUsageWorkerNum());
        if(_remain_worker_count <= 0)
        {
            return false;
        }

        return true;
    }
  
    /// <summary>
    /// Shows free and total workers through GetUIForm rather than FindUIForm.
    /// </summary>
    public void UpdateWorkCountUI()
    {
        int _remain_worker_count = (GetMaxWorkCount() - GetUsageWorkerNum());
        int _max_worker_count = GetMaxWorkCount();

        MainDlg dlg = UIFormManager.Instance.GetUIForm<MainDlg>("yMainUI_New9", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if(null != dlg)
        {
            dlg.UpdateWorkerNum(_remain_worker_count, _max_worker_count);
        }
    }
    #endregion

    #region Prison
    /// <summary>
    /// Writes prisoners over capacity into the head-up of each finished kind-7 building, hiding the
    /// labels while the building shows its select UI or an object has focus. The first building
    /// missing its object, head-up or a label ends the whole method, so later buildings wait for
    /// the next round.
    /// </summary>
    public void UpdatePrisonCountUI()
    {
        List<CTerritoryBuilding> _buildings = GetBuildings(7, true, false, false);
        if(_buildings == null) return;

        int _current_person = NrTSingleton<CTerritory>.Instance.GetPrisonerNum();
        int _max_person = NrTSingleton<CTerritory>.Instance.GetMaxPrisonerCnt();

        foreach(CTerritoryBuilding _building in _buildings)
        {
            if(_building.buildingObj == null)
            {
                return;
            }

            GameObject _headup = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetHeadUp(_building.buildingObj.baseGO, "Building/building_prison");
            if(_headup == null)
            {
                return;
            }

            UILabel _lb_max = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UILabel>(_headup, "prison_num");
            if(_lb_max == null)
            {
                return;
            }

            UILabel _lb_max_text = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UILabel>(_headup, "prison_num_Text");
            if(_lb_max_text == null)
            {
                return;
            }

            _lb_max.text = string.Format("{0}/{1}", _current_person, _max_person);

            bool _active = (_building.buildingObj.IsShowSelectBuild == false);         
            if(NrTSingleton<TSelectBuildingManager>.Instance.FocusObj != null)
            {
                _active = false;
            }

            _lb_max.gameObject.SetActive(_active);
            _lb_max_text.gameObject.SetActive(_active);

            _headup.gameObject.SetActive(true);
        }
    }
    #endregion
    #region TalkToAnimal

    /// <summary>
    /// Recomputes the pending gold of every kind-0 building from server time and adds the VIP rate,
    /// so 100 gold with rate 0.2 becomes 120 after truncation.
    /// </summary>
    public void UpdateCollectCont()
    {
        for(int i = 0 ; i < BuildingList.Count ;i++)
        {
            if( BuildingList[i].kind != 0 )
                continue;

            CTerritoryBuilding _building = BuildingList[i];
            int collectcont = GlobalFunc.calc_farm_gold(PublicMethod.GetServerCurTime()
                                                        , _building);		
            collectcont = collectcont + (int)(collectcont * NrTSingleton<CUser>.Instance.GetVipFarmGoldRate());

		    _building.SetCollectCount(collectcont, 0);
        }
    }



    #endregion

    #region Horse
    /// <summary>
    /// Same head-up layout as the prison for finished kind-40 buildings, showing horses against
    /// GetMaxHorseCapacity.
    /// </summary>
    public void UpdateHorseCountUI()
    {
        List<CTerritoryBuilding> _buildings = GetBuildings(40, true, false, false);
        if(_buildings == null) return;

        int _current_person = NrTSingleton<CTerritory>.Instance.get_horse_num();
        int _max_person = NrTSingleton<CTerritory>.Instance.GetMaxHorseCapacity();

        foreach(CTerritoryBuilding _building in _buildings)
        {
            if(_building.buildingObj == null)
            {
                NDebug.LogError("BUILDINGOBJ is null!");
                return;
            }

            GameObject _headup = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetHeadUp(_building.buildingObj.baseGO, "Building/building_prison");
            if(_headup == null)
            {
                return;
            }

            UILabel _lb_max_text = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UILabel>(_headup, "prison_num_Text");
            UILabel _lb_max = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UILabel>(_headup, "prison_num");
            bool _active = (_building.buildingObj.IsShowSelectBuild == false);
            if(NrTSingleton<TSelectBuildingManager>.Instance.FocusObj != null)
            {
                _active = false;
            }

            _lb_max_text.text = NTextManager.Instance.GetText("System", "131");
            _lb_max_text.gameObject.SetActive(_active);

            _lb_max.text = string.Format("{0}/{1}", _current_person, _max_person);
            _lb_max.gameObject.SetActive(_active);

            _headup.gameObject.SetActive(true);
        }
    }

    #endregion

	#region Beacon
    /// <summary>
    /// Uses a randomly picked kind-19 building. The labels are cached on the first success, so
    /// later calls reuse them even if a different kind-19 building is picked.
    /// </summary>
    public void UpdateBeaconUnitCountUI()
    {
        CTerritoryBuilding TowerBuilding = GetBuildingFromKind(19);
        if (TowerBuilding == null)
        {
            return;
        }

        if (TowerBuilding.buildingObj == null || TowerBuilding.buildingObj.baseGO == null)
        {
            return;
        }

        if (lbBeaconWorkerCount == null)
        {
            GameObject _headup = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetHeadUp(TowerBuilding.buildingObj.baseGO, "Building/building_worker_beacon");
            if (_headup != null)
            {
                lbBeaconWorkerCount = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UILabel>(_headup, "worker_num");
                lbBeaconWorkerCountText = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UILabel>(_headup, "worker_num_Text");
            }
            if (lbBeaconWorkerCount == null) return;
        }


        // Shows used beacon capacity over the summed capacity of finished beacons, for example
        // 12/40.
        lbBeaconWorkerCount.text = string.Format("{0}/{1}", GetTotalBeaconCapacity(), GetMaxBeaconCapacity());
        bool _active = (TowerBuilding.buildingObj.IsShowSelectBuild == false);

        if (NrTSingleton<TSelectBuildingManager>.Instance.FocusObj != null)
        {
            _active = false;
        }

        // Hidden while that building is still under construction.
        if(TowerBuilding.IsBuilding() == true)
        {
            _active = false;
        }

        lbBeaconWorkerCount.gameObject.SetActive(_active);
        lbBeaconWorkerCountText.gameObject.SetActive(_active);
    }
	#endregion

    #region Unit
    /// <summary>
    /// Refreshes the upgrade dialog for a selected building of kind 21 or 22; other kinds leave it
    /// unchanged.
    /// </summary>
    public void UpdateUnitUpgradeUI( bool isOpenPanel = false )
    {
        CTerritoryBuilding _building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        
        if ( _building == null )
        {
            return;
        }

        UnitUpgradeDlg _dlg = UIFormManager.Instance.GetUIForm<UnitUpgradeDlg>("UnitUpgrade_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if(null != _dlg)
        {
            if(_building.kind == 21)
            {
                _dlg.UpdateData(UnitUpgradeDlg.eType.SCHOOL);
            }
            else if(_building.kind == 22)
            {
                _dlg.UpdateData(UnitUpgradeDlg.eType.WORKSHOP);
            }
        }
    }
    #endregion

    #region Action
    #region Resource
    /// <summary>
    /// Splits the stored amount of a depot's resource across all depots of that kind, lowest level
    /// first. Each step gives quantity divided by the remaining depots, capped at that depot's
    /// capacity. Example: 900 rice over levels 1, 2 and 3 gives the first min(300, 200) = 200,
    /// leaving 700 for two. Returns this building's share, or 0.
    /// </summary>
    public float GetResourceAmount(CTerritoryBuilding building)
    {
        BaseTable.NrBuildingInfo building_info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(building.kind, building.level, BaseTable.NrBuildingInfoType.Origin);
        if(building_info == null)
        {
            return 0;
        }

        Int64 quantity = 0;            
        // The resource is chosen by table code, and other codes give 0.
        if(building_info.Code == "warehouse")
        {
            quantity = Info.i32Rice;
        }
        else if(building_info.Code == "lumber_depot")
        {
            quantity = Info.i32Tree;
        }
        else if(building_info.Code == "stone_depot")
        {
            quantity = Info.i32Stone;
        }
        else if(building_info.Code == "iron_depot")
        {
            quantity = Info.i32Iron;
        }

        if(quantity == 0)
        {
            return 0;
        }

        List<CTerritoryBuilding> buildings = GetBuildings(building.kind);
        if(buildings == null)
        {
            return 0;
        }
        buildings.Sort(_sort_building_level);
        // Convert.ToBoolean of the count keeps looping while any building remains.
        while(System.Convert.ToBoolean(buildings.Count))
        {
            Int64 amount = quantity / buildings.Count;
            CTerritoryBuilding temp = buildings[0];

            building_info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(temp.kind, temp.level, BaseTable.NrBuildingInfoType.Origin);

            if(building_info.CapacityResource < amount)
            {
                amount = building_info.CapacityResource;
            }
            quantity -= amount;
            buildings.Remove(temp);
            if(temp == building)
            {
                return amount;
            }
        }
        return 0;
    }

    /// <summary>
    /// Ascending by level: levels 3 and 1 give 2, so level 1 sorts first.
    /// </summary>
    int _sort_building_level(CTerritoryBuilding _bd1, CTerritoryBuilding _bd2)
    {
        return ((int)_bd1.level - (int)_bd2.level);
    }
    #endregion

    #region GetMax
    /// <summary>
    /// Limits come from TPM. RICE and STORE_RICE share one limit, as do TREE and STORE_TREE, and
    /// other types give 0.
    /// </summary>
    public int GetMaxResource(GameDef.eResourceType type)
    {
        switch (type)
        {
            case GameDef.eResourceType.RICE:
            case GameDef.eResourceType.STORE_RICE:
                return TPM.maxRice;
            case GameDef.eResourceType.TREE:
            case GameDef.eResourceType.STORE_TREE:
                return TPM.maxTree;
            case GameDef.eResourceType.HORSE:
                return TPM.maxHorse;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Sums table capacity of all buildings of the kind at their levels, including ones under
    /// construction.
    /// </summary>
    public int GetMaxResourceStorage(int BuildKind)
    {
        int maxResource = 0;

        for(int i = 0; i < BuildingList.Count; ++i)
        {
            CTerritoryBuilding building = BuildingList[i];

            BaseTable.NrBuildingInfo building_info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(building.kind, building.level, BaseTable.NrBuildingInfoType.Origin);
            if(building_info == null)
            {
                continue;
            }

            if(building_info.Kind == BuildKind)
                maxResource += building_info.CapacityResource;
        }

        return maxResource;
    }

    /// <summary>
    /// Space used by units is group count times per-unit space, for all groups or for those whose
    /// soldier type matches; 5 units of space 2 add 10.
    /// </summary>
    public int GetTotalUnitCapacity(GameDef.eSOLIDER_TYPE soldier_type)
    {
        int unitCount = 0;
        foreach(CTerritoryUnitGroup _unitgroup in UnitList.Values)
        {
            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_unitgroup.kind, BaseTable.NrUnitInfoType.Origin);
            if(info == null) continue;

            int _capacity = _unitgroup.Count * info.Space;


            if(soldier_type == GameDef.eSOLIDER_TYPE.ALL)
            {
                unitCount += _capacity;
            }
            else if(soldier_type == NrTSingleton<BaseTable.TableUnitInfo>.Instance.get_soldier_type(_unitgroup.kind, BaseTable.NrUnitInfoType.Origin))
            {
                unitCount += _capacity;
            }
        }

        return unitCount;
    }

    /// <summary>
    /// Assigns each group to the building that makes it by the first requirement of at least 1, in
    /// the order 10, 12, 13, 40, and sums count times space for groups made by buildingKind.
    /// </summary>
    public int GetTotalUnitCapacity(int buildingKind)
    {
        int unitCount = 0;
        int makeBuildingKind = -1;
        
        foreach(CTerritoryUnitGroup _unitgroup in UnitList.Values)
        {
            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_unitgroup.kind, BaseTable.NrUnitInfoType.Origin);
            if(info == null)
            {
                continue;
            }
            
            // makeBuildingKind is reset for each group, so a unit with no requirement matches no
            // building kind.
            makeBuildingKind = -1;
            if(info.RequireSoldierMakeLevel >= 1) makeBuildingKind = 10;
            else if(info.RequireTempleLevel >= 1) makeBuildingKind = 12;
            else if(info.RequireSpecialMakeLevel >= 1) makeBuildingKind = 13;
            else if(info.RequireHorseHouseMakeLevel >= 1) makeBuildingKind = 40;
            if(makeBuildingKind != buildingKind) continue;
            
            int _capacity = _unitgroup.Count * info.Space;
            unitCount += _capacity;
        }
        return unitCount;
    }

    /// <summary>
    /// Space of the own beacon limits: count times unit space per kind, skipping kinds missing from
    /// the table.
    /// </summary>
    public int GetTotalBeaconSupportCapacity()
    {
        int unitCount = 0;
        foreach(P.COMMON.BEACONUNIT_LIMITINFO _unit in BeaconUnitLimitList.Values)
        {
            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_unit.UnitKind, BaseTable.NrUnitInfoType.Origin);
            if( info != null )
            {
                unitCount += (_unit.Count * info.Space); 
            }
        }
        return unitCount;
    }

    /// <summary>
    /// Counts units not under treatment; a group with a nonzero treatment time is left out as a
    /// whole.
    /// </summary>
    public int GetTotalUnitCount()
    {
        int unitCount = 0;
        foreach(CTerritoryUnitGroup _unitgroup in UnitList.Values)
        {
            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_unitgroup.kind, BaseTable.NrUnitInfoType.Origin);
            if(info == null) continue;

            if(_unitgroup.GetTreatmentCompleteSec() != 0) continue;
            
            unitCount += _unitgroup.Count;
        }
        return unitCount;
    }

    /// <summary>
    /// Counts kinds, not units: each type-2 group with units adds 1.
    /// </summary>
    public int GetGeneralCount()
    {
        int generalCount = 0;
        foreach(CTerritoryUnitGroup _unitgroup in UnitList.Values)
        {
            if(_unitgroup.Count <= 0) continue;
            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_unitgroup.kind, BaseTable.NrUnitInfoType.Origin);
            if(info == null) continue;

            if(info.Type == 2)  // 장수
            {
                generalCount ++;
            }
        }

        return generalCount;
    }

    public int GetSoldierCount()
    {
        int soldierCount = 0;
        foreach(CTerritoryUnitGroup _unitgroup in UnitList.Values)
        {
            if(_unitgroup.Count <= 0) continue;
            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_unitgroup.kind, BaseTable.NrUnitInfoType.Origin);
            if(info == null) continue;
            if(info.Type == 1)  // 병사
            {
                soldierCount ++;
            }
        }
        return soldierCount;
    }

    /// <summary>
    /// Summed level of finished kind-7 buildings.
    /// </summary>
    public int GetTotalPrisonCampLevel()
    {
        return GetBuildingTotalLevel(7);
    }

    /// <summary>
    /// Sums soldier capacity of finished kind-19 buildings, or 0 when there are none.
    /// </summary>
    public int GetMaxBeaconCapacity()
    {
        int capacity = 0;

        List<CTerritoryBuilding> building = GetBuildings(19, true, false, false);
        if(null == building)
        {
            return 0;
        }
        foreach(CTerritoryBuilding _item in building)
        {
            BaseTable.NrBuildingInfo spec = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(_item.kind, _item.level, BaseTable.NrBuildingInfoType.Origin);
            
            capacity += spec.CapacitySoldier;
        }

        return capacity;
    }
    #endregion

    #region Local Push
    #region 보호해제 판단
    /// <summary>
    /// When pushes are enabled, schedules a push for the end of protection: remaining seconds times
    /// 1000 plus 10000, so 60 seconds left gives 70000.
    /// </summary>
    public void LocalPush_ProtectTimeRelease()
    {
        if(false == NrTSingleton<GameSetting>.Instance.get_push(GameSetting.ePushType.PUSH_SHIELD))
        {
            return;
        }

        if(NrTSingleton<CTerritory>.Instance.GuardTime > 0)
        {
            Int64 _timeleft = NrTSingleton<CTerritory>.Instance.GuardTime - PublicMethod.GetServerCurTime();
            if(_timeleft > 0)
            {
                string _warning = NTextManager.Instance.GetText("System", 463);
                GlobalFunc.SendLocalPush(1, _timeleft * 1000 + 10000, _warning);
                NDebug.Log("ProtectTime timeleft = " + _timeleft);
            }
        }
    }

    #endregion
    /// <summary>
    /// Schedules push 0 for when the slowest kind-0 building fills, or cancels it when none
    /// qualifies, and returns that time in seconds. Full buildings, ones filling within a second
    /// and ones creating, upgrading or repairing are ignored. A building without a table row ends
    /// the method early.
    /// </summary>
    public void LocalPush_GoldFull(out int ref_pushTime)
    {
        ref_pushTime = 0;

        if (false == NrTSingleton<GameSetting>.Instance.get_push(GameSetting.ePushType.PUSH_GOLD_FULL))
        {
            return;
        }

        float pushTime = 0.0f;
        for (int i = 0; i < BuildingList.Count; ++i)
        {
            if (BuildingList[i].kind != 0)
                continue;

            CTerritoryBuilding building = BuildingList[i];
            BaseTable.NrBuildingInfo info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(building.kind, building.level, BaseTable.NrBuildingInfoType.Origin);
            if(info == null)
            {
                Debug.LogError("[LocalPush_GoldFull] building_Info is null - kind:" + building.kind + " lv:" + building.level);
                return;
            }

            if (building.CollectCount >= info.CapacityResource)
            {
                continue;
            }

            // Fill time is missing capacity over production plus VIP rate: capacity 1000,
            // collected 400, rate 2 and VIP 0 give 300.
            float calTime = ((float)info.CapacityResource - (float)building.CollectCount) / (info.ProductionRate + NrTSingleton<CUser>.Instance.GetVipFarmGoldRate()); // 만렙 채우는데 걸리는 시간

            if(calTime <= 1.0f)
            {
                continue;
            }

            // While accelerated at rate r, a fill ending before the boost does is divided by r;
            // otherwise the share produced during the boost is timed at r times the rate and the
            // rest at the normal rate.
            if(building.isAccelerate(PublicMethod.GetServerCurTime()))
            {
                int _acc_rate = 0;
                BaseTable.NrSiegeConstant table_info = NrTSingleton<BaseTable.TableSiegeConstant>.Instance.Get("FARM_ACCELERATE");
                if(null != table_info)
                {
                    _acc_rate = (int)table_info.PARAM[0];
                }

                if(0 != _acc_rate)
                {
                    if(PublicMethod.GetServerCurTime() + (Int64)calTime < building.GetAccelerateEnd())
                    {
                        calTime /= _acc_rate;
                    }
                    else
                    {
                        long capacity = info.CapacityResource - building.CollectCount;
                        // Example: calTime 300 with the boost ending in 100 gives restTime 200 and
                        // restRate 1 - 200/300 = 1/3, so a third of the missing capacity is timed
                        // at the boosted rate.
                        long restTime = (long)calTime - (building.GetAccelerateEnd() - PublicMethod.GetServerCurTime());
                        float restRate = 1.0f - (float)restTime / calTime;
                        long tempCapacity = (long)((float)capacity * restRate);

                        float time1 = tempCapacity / ((info.ProductionRate + NrTSingleton<CUser>.Instance.GetVipFarmGoldRate()) * _acc_rate);
                        float time2 = ((float)capacity - (float)tempCapacity) / (info.ProductionRate + NrTSingleton<CUser>.Instance.GetVipFarmGoldRate());
                        calTime = time1 + time2;
                    }
                }
            }

            CWork workData = building.GetWork();
            if(workData != null)
            {
                if(workData.commandtype == GameDef.eCOMMAND_TYPE.CREATE || workData.commandtype == GameDef.eCOMMAND_TYPE.UPGRADE || workData.commandtype == GameDef.eCOMMAND_TYPE.REPAIR)
                {
                    continue;
                }  
            }

            pushTime = System.Math.Max(pushTime, calTime);
        }

        if(pushTime > 0)
        {
            string _warning = NTextManager.Instance.GetText("System", 426);
            // (int)pushTime truncates before scaling, so 300.7 seconds gives 310000.
            GlobalFunc.SendLocalPush(0, (int)pushTime * 1000 + 10000, _warning);
        }
        else
        {
            GlobalFunc.CancelLocalPush(0);
        }

        ref_pushTime = (int)pushTime;
    }
    #endregion

    #region Max Unit Capacity
    /// <summary>
    /// Sums camp capacity of finished buildings: kind 9 for infantry, 41 for cavalry, 13 for siege
    /// and all three for ALL. Any other type or no buildings gives 0.
    /// </summary>
    public long GetMaxSoldier(GameDef.eSOLIDER_TYPE soldier_type)
    {
        long maxUnitCount = 0;
        List<CTerritoryBuilding> buildings = null;

        switch(soldier_type)
        {
            case GameDef.eSOLIDER_TYPE.ALL:
                {
                    List<CTerritoryBuilding> armyhouse = GetBuildings(9, true, false, false);
                    List<CTerritoryBuilding> hardsehouse = GetBuildings(41, true, false, false);
                    List<CTerritoryBuilding> smithys = GetBuildings(13, true, false, false);

                    buildings = new List<CTerritoryBuilding>();
                    if(armyhouse != null)
                    {
                        buildings.AddRange(armyhouse);
                    }
                    if(hardsehouse != null)
                    {
                        buildings.AddRange(hardsehouse);
                    }
                    if(smithys != null)
                    {
                        buildings.AddRange(smithys);
                    }
                    break;
                }

            case GameDef.eSOLIDER_TYPE.INFANTRY:
                buildings = GetBuildings(9, true, false, false);
                break;
            case GameDef.eSOLIDER_TYPE.CAVALRY:
                buildings = GetBuildings(41, true, false, false);
                break;
            case GameDef.eSOLIDER_TYPE.SIEGE:
                buildings = GetBuildings(13, true, false, false);
                break;
        }

        if ( buildings == null )
        {
            return 0;
        }

        for(int i = 0; i < buildings.Count; i++)
        {
            maxUnitCount += NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetCapacity(buildings[i].kind , buildings[i].level);
        }

        return maxUnitCount;
    }
	#endregion

	#region 부대 트레이닝 용량
    /// <summary>
    /// Sums training capacity of every building with a training worker, filtered by its building
    /// kind's soldier type unless ALL is asked.
    /// </summary>
    public int GetAllTrainingUnitCapacity(GameDef.eSOLIDER_TYPE soldier_type)
    {
        int capacity = 0;

        List<CTerritoryBuilding> buildlist = NrTSingleton<CTerritory>.Instance.GetBuildingList();

        for(int i = 0; i < buildlist.Count; i++)
        {
            CTerritoryBuilding building = buildlist[i];

            TerritoryUnitTrainingWorker worker = building.getUnitTrainingWorker();
            if(worker == null)
            {
                continue;
            }

            if(soldier_type == GameDef.eSOLIDER_TYPE.ALL)
            {
                capacity += worker.GetTrainingUnitCapacity();
            }
            else if(soldier_type == BaseTable.TableBuildingInfo.get_soldier_type(building.kind))
            {
                capacity += worker.GetTrainingUnitCapacity();
            }
        }

        return capacity;
    }
	#endregion
	
    #region Enemy
    // 적의 영지 찾기 돈
    public long CostFindEnemy()
    {
        // Search cost by palace level: the rice cost when nonzero, otherwise the tree cost.
        long cost = 0;
        NrSearchCostInfo info = NrTSingleton<TableSearchCostInfo>.Instance.Get(GetPalaceLevel());

        if(info.REQUIRERICE != 0)
        {
            cost = info.REQUIRERICE;
        }
        else
        {
            cost = info.REQUIRETREE;
        }

        return cost;
    }

    // 적의 영지 찾기 가능 한지 부터
    public bool CanFindEnemy()
    {
        long cost = CostFindEnemy();
        if(info.i32Rice < cost)
        {
            return false;
        }
        return true;
    }
    #endregion

    #region Etc
    /// <summary>
    /// Level of the first kind-15 building, or 0 if there is none.
    /// </summary>
    public int GetPalaceLevel()
    {
        CTerritoryBuilding _building = GetBuilding(15);
        if(_building == null) return 0;
        
        return _building.level;
    }

    /// <summary>
    /// Level of the first kind-23 building, or 0 if there is none.
    /// </summary>
    public int GetItemStorageLevel()
    {
        CTerritoryBuilding _building = GetBuilding(23);

        if(_building == null) return 0;

        return _building.level;
    }

    /// <summary>
    /// Runs the dog-house update on each kind-58 building.
    /// </summary>
    private void UpdateDogHouse()
    {
        for (int i = 0; i < BuildingList.Count; i++)
        {
            if (BuildingList[i].kind != 58)
                continue;

            BuildingList[i].UpdateDogHouse();
        }
    }

    /// <summary>
    /// Passes the main camera's zoom state to each resource building; without a main camera or
    /// controller it counts as zoomed out.
    /// </summary>
    public void UpdateResourceIcon()
    {
        // zoomin
        bool _cam_zoomin = false;
        if(Camera.main != null)
        {
            MainCameraController _cam_controller = Camera.main.GetComponent<MainCameraController>();
            if(_cam_controller != null)
            {
                _cam_zoomin = _cam_controller.isZoomIn;
            }
        }

        List<CTerritoryBuilding> farm_buildings = GetResourceBuildings();

        foreach(CTerritoryBuilding _item in farm_buildings)
        {
            _item.UpdateResourceIcon(_cam_zoomin);
        }
    }

    /// <summary>
    /// Every kind-10 building gets the total unit space across all soldier types.
    /// </summary>
    public void UpdateShowSoliderMake()
    {
        List<CTerritoryBuilding> barrack_buildings = NrTSingleton<CTerritory>.Instance.GetBuildings(10);

        if(null != barrack_buildings)
        {
            int _unitmax = GetTotalUnitCapacity(GameDef.eSOLIDER_TYPE.ALL);

            foreach(CTerritoryBuilding _building in barrack_buildings)
            {
                _building.UpdateShowSoldierMake(_unitmax);
            }
        }
    }

    // 영웅 들어와서 작업 중일때.
    public void UpdateShowWorkingEffect()
    {
        // Every building updates its working effect, with no kind filter.
        List<CTerritoryBuilding> territory_all_buildings = GetBuildingList();

        for(int i = 0; i < territory_all_buildings.Count; i++)
        {
            territory_all_buildings[i].UpdateWorkingEffect();
        }
    }

    //장수 치료 아이콘
    public void UpdateShowGeneralInjured()
    {
        CTerritoryBuilding territory_building =  NrTSingleton<CTerritory>.Instance.GetBuilding(15);

        if(null != territory_building)
        {
            territory_building.UpdateShowGeneralInjured();
        }
    }

    public void UpdateBeaconPushButton()
    {
    }

    public void UpdateWorkGauge()
    {
        for(int i = 0; i < BuildingList.Count; i++)
        {
            BuildingList[i].UpdateWorkGauge();
        }
    }

    // 무료 버튼 업데이트
    private void UpdateFreeButton()
    {
        for(int i = 0; i < BuildingList.Count; i++)
        {
            BuildingList[i].UpdateFreeButton();
        }
    }

    /// <summary>
    /// Updates each camp's capacity display: kind 9 with infantry figures, kind 41 with cavalry,
    /// and other camp kinds with 0 of 0. The max is cast to int.
    /// </summary>
    public void UpdateCampCapacity()
    {
        List<CTerritoryBuilding> camps = GetCampBuildings(false, false, false, false);
        if ( camps == null)
        {
            NDebug.LogWarning("UpdateCampCapacity _building == null");
            return;
        }

        foreach(CTerritoryBuilding building in camps)
        {
            int current = 0;
            long max = 0;
            // 각 캠프마다 별도로 체크
            switch(building.kind)
            {
                case 9:
                {
                    current = NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity( GameDef.eSOLIDER_TYPE.INFANTRY );
                    max = NrTSingleton<CTerritory>.Instance.GetMaxSoldier( GameDef.eSOLIDER_TYPE.INFANTRY );
                }break;
                case 41:
                {
                    current = NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity( GameDef.eSOLIDER_TYPE.CAVALRY );
                    max = NrTSingleton<CTerritory>.Instance.GetMaxSoldier( GameDef.eSOLIDER_TYPE.CAVALRY );
                }break;
            }

            building.UpdateCampCapacity( current , (int)max );
        }
    }
    // 특정 자원이 꽉찬지 부터..
    public bool IsResourceFull(GameDef.eResourceType type)
    {
        // Full once the current amount reaches the TPM limit; unknown types are never full, and
        // with a limit of 0 any amount counts as full.
        long max = GetMaxResource(type);
        long current = 0;

        switch(type)
        {
            case (GameDef.eResourceType.RICE):
            case (GameDef.eResourceType.STORE_RICE):
                current = Info.i32Rice;
                break;
            case (GameDef.eResourceType.TREE):
            case (GameDef.eResourceType.STORE_TREE):
                current = Info.i32Tree;
                break;
            case (GameDef.eResourceType.HORSE):
                current = Info.HorseNum;
                break;
            default:
                return false;
        }

        if(current < max)
        {
            return false;
        }

        return true;
    }

    // 빌딩 지을수 있는지 부터
    public bool CanBuild(int _buildkind
                        , out bool   fail_fulled
                        , out bool   fail_resource
                        , out bool   fail_palace_level
                        , out int    req_palace_level
                        , out int    need_farm_num
                        , out int    need_warehouse_num
                        )
    {
        // Checks in a fixed order and stops at the first failure: a kind-15 building must exist,
        // then the farm and warehouse counts from the palace table, then a nonzero limit for this
        // kind, then the count against that limit, then each nonzero cost. Only the outputs of the
        // failing step are set.
        fail_fulled = false;
        fail_resource = false;
        fail_palace_level = false;
        req_palace_level = 0;
        need_farm_num = 0;
        need_warehouse_num = 0;


        CTerritoryBuilding _palace = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind(15);
        if(null == _palace)
        {
            return false;
        }
        
        BaseTable.NrBuildingInfo building_info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(_buildkind, BaseTable.NrBuildingInfoType.Origin);
        if(info == null)
        {
            return false;
        }
        
        //팔레스레벨별 필요한 건물 체크.
        int _required_build_num = 0;
        // Farms count as finished kind-0 buildings and warehouses as finished kind-4 buildings;
        // NeedFarmNum 2 with one finished farm fails with need_farm_num 2.
        NrPalaceInfo palace_needbuild = NrTSingleton<TablePalaceInfo>.Instance.Get(_buildkind, _palace.level);
        if( palace_needbuild != null )
        {
            _required_build_num = GetBuildingCountWithoutBuild(0);
            if ( palace_needbuild.NeedFarmNum > _required_build_num )
            {
                need_farm_num = palace_needbuild.NeedFarmNum;
                return false;
            }

            _required_build_num = GetBuildingCountWithoutBuild(4);
            if ( palace_needbuild.NeedWarehouseNum > _required_build_num )
            {
                need_warehouse_num = palace_needbuild.NeedWarehouseNum;
                return false;
            }
        }

        int _item_max = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(_buildkind, _palace.level);
        if(_item_max == 0)
        {
            fail_palace_level = true;
            req_palace_level = NrTSingleton<TablePalaceInfo>.Instance.GetPalaceLevelForBuild(_buildkind);
            return false;
        }
        
        int _item_count = GetBuildingCount(_buildkind);

        if(_item_count >= _item_max)
        {
            fail_fulled = true;
            return false;
        }

        if(building_info.CostRice > 0 && Info.i32Rice < building_info.CostRice)
        {
            fail_resource = true;
            return false;
        }

        if(building_info.CostTree > 0 && Info.i32Tree < building_info.CostTree)
        {
            fail_resource = true;
            return false;
        }

        if(building_info.CostStone > 0 && Info.i32Stone < building_info.CostStone)
        {
            fail_resource = true;
            return false;
        }

        if(building_info.CostIron > 0 && Info.i32Iron < building_info.CostIron)
        {
            fail_resource = true;
            return false;
        }

        return true;
    }

    public CTerritoryBuilding GetTempBuildling()
    {
        return tempBuilding;
    }


    #endregion

    #region remain building count

    public List<CTerritoryBuilding> GetBuildingList()
    {
        return BuildingList;
    }

    /// <summary>
    /// Sums the free slots of the building kinds listed on the build-select tab Button_{section},
    /// each clamped at 0, so limit 3 with 5 built adds 0, not -2. Without a kind-15 building the
    /// result is 0.
    /// </summary>
    public int GetRemainSectionBuildingCount(string _sectionName)
    {
        int _temp_result = 0;

        buildSelectUIBuildingKind.Clear();

        SortedDictionary<int, NrPrefabControlInfo> _list = NrTSingleton<TablePrefabControl>.Instance.GetList("BuildSelect_New6", string.Format("Button_{0}", _sectionName));
        if(null == _list)
        {
            return (0);
        }

        foreach(var itr in _list.Values)
        {
            buildSelectUIBuildingKind.Add(itr.TargetKind);
        }


        CTerritoryBuilding _palace = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind(15);
        if(null != _palace)
        {
            foreach(int kind in buildSelectUIBuildingKind)
            {
                BaseTable.NrBuildingInfo _info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, BaseTable.NrBuildingInfoType.Origin);
                if(_info == null)
                {
                    continue;
                }

                int _item_max = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(_info.Kind, _palace.level);
                int _item_count = GetBuildingCount(_info.Kind);

                int _item_remain = _item_max-_item_count < 0 ? 
                                    0 : _item_max-_item_count;

                _temp_result += _item_remain;
            }
        }

        return _temp_result;
    }

    /// <summary>
    /// Sum over the Army, Defense and Resource tabs.
    /// </summary>
    public int GetTotalRemainBuildingCount()
    {
        int _temp_result = 0;

        _temp_result += NrTSingleton<CTerritory>.Instance.GetRemainSectionBuildingCount("Army");
        _temp_result += NrTSingleton<CTerritory>.Instance.GetRemainSectionBuildingCount("Defense");
        _temp_result += NrTSingleton<CTerritory>.Instance.GetRemainSectionBuildingCount("Resource");

        return (_temp_result);
    }

    public void SetTotalRemainBuildingCount(bool _isEnable)
    {
        MainDlg _dlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
        if(null == _dlg)
        {
            return;
        }

        int _buildcount = GetTotalRemainBuildingCount();

        _dlg.ShowCanBuildCount(_buildcount);
        return;
    }

    public void SetTotalRemainBuildingCount()
    {
        bool _isEnable = false;

        _isEnable = NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() ? false : IsShowTotalRemainBuildingCount;

        SetTotalRemainBuildingCount(_isEnable);
    }
    #endregion

    #region Require Prisoner

    /// <summary>
    /// Prisoners needed for a work time in seconds, by bands: 1 per started 10 minutes for the
    /// first hour (at most 6), 1 per started 20 minutes for the next 12 hours (at most 36), 1 per
    /// started 30 minutes for the next 12 hours (at most 24), then 1 per started hour. Time 0 needs
    /// 1. Example: 90 minutes uses 6, leaves 1800 seconds and adds 2, giving 8.
    /// </summary>
    public int GetRequirePrisonerNum(int _work_time)
    {
        int _time_step1 = 10 * 60;
        int _time_step2 = _time_step1 * 2;
        int _time_step3 = _time_step1 * 3;
        int _time_step4 = 60 * 60;

        int _require_prisoner_num = 0;
        int _step_prisoner_num = 0;

        if(_work_time == 0)
        {
            return (1);
        }

        _step_prisoner_num = (int)Math.Ceiling((double)_work_time / (double)_time_step1);
        if(_step_prisoner_num > 6)
        {
            _step_prisoner_num = 6;
        }
        _require_prisoner_num += _step_prisoner_num;
        _work_time -= _step_prisoner_num * _time_step1;

        if(_work_time <= 0)
        {
            return (_require_prisoner_num);
        }

        _step_prisoner_num = (int)Math.Ceiling((double)_work_time / (double)_time_step2);
        if(_step_prisoner_num > 36)
        {
            _step_prisoner_num = 36;
        }
        _require_prisoner_num += _step_prisoner_num;
        _work_time -= _step_prisoner_num * _time_step2;

        if(_work_time <= 0)
        {
            return (_require_prisoner_num);
        }

        _step_prisoner_num = (int)Math.Ceiling((double)_work_time / (double)_time_step3);
        if(_step_prisoner_num > 24)
        {
            _step_prisoner_num = 24;
        }
        _require_prisoner_num += _step_prisoner_num;
        _work_time -= _step_prisoner_num * _time_step3;

        if(_work_time <= 0)
        {
            return (_require_prisoner_num);
        }

        _step_prisoner_num = (int)Math.Ceiling((double)_work_time / (double)_time_step4);
        _require_prisoner_num += _step_prisoner_num;

        return (_require_prisoner_num);   
    }


    #endregion
    #region set prisoner
    /// <summary>
    /// Cast to short; in unchecked C# values above 32767 wrap around.
    /// </summary>
    public void SetPrisonerNum(int prisoner_num)
    {
        info.i16Prisoner = (short)prisoner_num;
    }

    public int GetPrisonerNum()
    {
        return info.i16Prisoner;
    }

    #endregion
    #region Horse
    
    public void set_horse_num(int horse_num)
    {
        info.HorseNum = horse_num;
    }

    public int get_horse_num()
    {
        return info.HorseNum;
    }

    #endregion


    #region deposit
    
    public void set_deposit_resource(int deposit_resource)
    {
        info.deposit_resource = deposit_resource;
    }

    public int get_deposit_resource()
    {
        return info.deposit_resource;
    }
    #endregion
    #endregion


    #region UpgradeBuilding
    #region Soldier School

    #region Soldier School Upgrade Check
    /// <summary>
    /// Checks whether kind can reach its next level at a building of kind 21, 22 or 15. The
    /// building must be idle, or, with notcheck_upgrading, running EXPAND for a different kind. The
    /// next level must exist, the unit be available, the building level high enough and, unless
    /// skipped, rice and tree sufficient. The outputs name the failing step.
    /// </summary>
    public bool CanUnitUpgrade( CTerritoryBuilding building
                              , int kind
                              , out int _fail_kind_upgrading
                              , out bool _fail_maxlevel
                              , out bool _fail_buildinglevel
                              , out bool _fail_resource
                              , out bool _fail_unit_not_available
                              , bool notcheck_resource = false
                              , bool notcheck_upgrading = false 
                             )
    {
        int _new_unit_level = GetUnitLevel(kind) + 1;
        _fail_kind_upgrading = -1;
        _fail_maxlevel = false;
        _fail_buildinglevel = false;
        _fail_resource = false;
        _fail_unit_not_available = false;

        if(building == null) return false;

        if(building.kind != 22 
                && building.kind != 21
                && building.kind != 15 )
        {
            return false;
        }

        GameDef.eCOMMAND_TYPE work_command = building.GetWorkCommand();
        if ( work_command != GameDef.eCOMMAND_TYPE.NONE )
        {
            if ( building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.EXPAND || 
                 building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.HIRE_GENERAL ||
                 building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.TOWER )
            {
                // Records which unit kind the building is already working on for EXPAND,
                // HIRE_GENERAL and TOWER; otherwise it stays -1.
                _fail_kind_upgrading = building.GetWorkUnitKind();
            }
	
            if(notcheck_upgrading == true)
            {
                if( building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.EXPAND
                    && kind != _fail_kind_upgrading )
                {
                    // Set to 0 when the running expansion is for another kind, so callers can tell
                    // this case apart from -1.
                    _fail_kind_upgrading = 0;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        NrUpgradeInfo _info = NrTSingleton<TableUpgradeInfo>.Instance.Get(kind, _new_unit_level);
        if(_info == null)
        {
            _fail_maxlevel = true;
            return false;
        }

        if(IsUnitAvailable(kind, _info.UNIT_LV) == false)
        {
            _fail_unit_not_available = true;
            return false;
        }
        if(_info.REQUIRE_BUILDING_LV > building.level)
        {
            _fail_buildinglevel = true;
            return false;
        }

        if(notcheck_resource == false)
        {
            if(_info.REQUIRE_RESOURCE_RICE > NrTSingleton<CTerritory>.Instance.GetRice())
            {
                _fail_resource = true;
                return false;
            }

            if(_info.REQUIRE_RESOURCE_TREE > NrTSingleton<CTerritory>.Instance.GetTree())
            {
                _fail_resource = true;
                return false;
            }
        }

        return true;
    }
    #endregion
    #endregion

    #region Siege Factory

    #region Siege Factory Upgrade Check
    /// <summary>
    /// Siege version, for kind 15 only. With notcheck_upgrading a HIRE_GENERAL for another kind is
    /// tolerated. The next siege level must exist, the building level must reach
    /// require_building_level and, unless skipped, rice must cover upgrade_cost.
    /// </summary>
    public bool CanSiegeUpgrade(CTerritoryBuilding building
                              , int kind
                              , out int _fail_kind_upgrading
                              , out bool _fail_maxlevel
                              , out bool _fail_buildinglevel
                              , out bool _fail_resource
                              , out bool _fail_unit_not_available
                              , bool notcheck_resource = false
                              , bool notcheck_upgrading = false 
                             )
    {
        int _new_unit_level = GetSiegeLevel(kind) + 1;
        _fail_kind_upgrading = -1;
        _fail_maxlevel = false;
        _fail_buildinglevel = false;
        _fail_resource = false;
        _fail_unit_not_available = false;

        if(building == null) return false;

        // 궁전만
        if(building.kind != 15 )
        {
            return false;
        }

        GameDef.eCOMMAND_TYPE work_command = building.GetWorkCommand();
        if ( work_command != GameDef.eCOMMAND_TYPE.NONE )
        {
            if ( building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.EXPAND || 
                 building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.HIRE_GENERAL ||
                 building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.TOWER )
            {
                _fail_kind_upgrading = building.GetWorkUnitKind();
            }
	
            if(notcheck_upgrading == true)
            {
                if( building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.HIRE_GENERAL
                    && kind != _fail_kind_upgrading )
                {
                    _fail_kind_upgrading = 0;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        NrSiegeUpgradeInfo _info = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(kind, _new_unit_level);
        if(_info == null)
        {
            _fail_maxlevel = true;
            return false;
        }

        if(_info.require_building_level > building.level)
        {
            _fail_buildinglevel = true;
            return false;
        }

        if(notcheck_resource == false && _info.upgrade_cost > NrTSingleton<CTerritory>.Instance.GetRice())
        {
            _fail_resource = true;
            return false;
        }
        return true;
    }
    #endregion
    #endregion
    #endregion

    #region Building & Unit Modify
    /// <summary>
    /// Re-selects the selected building's object, except in the PVP scene.
    /// </summary>
    public void ReSelectBuilding()
    {
        if (Scene.CurScene == Scene.Type.PVP)
            return;

        CTerritoryBuilding _building = null;
        TBuildingObj _buildingObj = null;
        _building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();

        if(null == _building)
        {
            return;
        }

        _buildingObj = _building.buildingObj;
        if(null == _buildingObj)
        {
            return;
        }   
    
        _buildingObj.Select(true);
    }
    #endregion
    /// <summary>
    /// 유닛이 가진 마법 중 이름이 일치하는 마법의 레벨.
    /// </summary>
    /// \param unitkind 
    /// \param name_magic    
    /// \retval int
    public int GetMagicLevel(int unitkind, string name_magic)
    {
        // Looks through the unit's magic kinds at its current level for a PVP magic with this name
        // and returns its level, or 0; GetUnitLevel may add an empty group for an unknown kind.
        int btlevel = GetUnitLevel(unitkind);

        List<int> magickind_list = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetMagicKinds(unitkind, btlevel, BaseTable.NrUnitInfoType.Origin);
        foreach(int _magic_item in magickind_list)
        {
            BaseTable.NrMagicInfo info = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(_magic_item, GameDef.eBattleType.PVP);
            if(info == null) continue;

            if(info.MAGIC_NAME != name_magic)
            {
                continue;
            }

            return (info.MAGIC_LV);

        }

        return (0);
    }

    /// <summary>
    /// Takes the building from the edit-mode list when editing, else from BuildingDic, else the
    /// preview, and tests it at its own cell and size; with none of them it returns false.
    /// </summary>
    public bool IsBuildOver(Int64 _BIDX)
    {
        CTerritoryBuilding targetBuilding = GetBuilding(_BIDX);

        if(NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
            targetBuilding = NrTSingleton<CQuestTerritoryEdit>.Instance.GetBuilding(_BIDX);
        if(targetBuilding == null)
            targetBuilding = tempBuilding;
        if(targetBuilding == null)
            return false;

        return IsBuildOver(_BIDX, targetBuilding.cell.X, targetBuilding.cell.Y, targetBuilding.buildingObj.sizeX, targetBuilding.buildingObj.sizeY);
    }

    /// <summary>
    /// Returns true when a footprint of _sizeX by _sizeY at _posX,_posY may not be placed. Stages:
    /// rectangle overlap with other buildings (natural objects skipped unless isCheckNaturalObj),
    /// per-cell attribute rules that differ in quest edit mode, a gate rule for defense towers, and
    /// fixed gate spots for kind 17 in edit mode. A passing check also moves the building's cell to
    /// the tested position.
    /// </summary>
    public bool IsBuildOver(Int64 _BIDX, int _posX, int _posY, int _sizeX, int _sizeY, bool isCheckNaturalObj = false)
    {
        bool _IsOver = false;

        if(NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
        {
            foreach(var buildingInfo in NrTSingleton<CQuestTerritoryEdit>.Instance.GetBuildingList().Values)
            {
                bool find = true;

                if(_BIDX == buildingInfo.IDX)
                {
                    continue;
                }

                // 자연물은 통과.
                if( isCheckNaturalObj == false && GameDef.IsCanRemoveNaturalObj(buildingInfo.kind) )
                {
                    continue;
                }

                if(null == buildingInfo.cell)
                {
                    Debug.LogError(string.Format("Error~! Building_kind: {0} cell is Null!! check.1", buildingInfo.kind));
                    return false;
                }

                if(null == buildingInfo.buildingObj)
                {
                    Debug.LogError(string.Format("Error~! Building_kind: {0} buildingObj is Null!! check.2", buildingInfo.kind));
                    return false;
                }

                // Same rectangle test as in CreateAllBuildingObjectExtend: another building at x 5
                // with size 3 covers 5 to 7, and a footprint from x 8 gives 8 >= 8, so the two are
                // apart.
                if(_posX >= buildingInfo.cell.X + buildingInfo.buildingObj.sizeX)
                {
                    find = false;
                }

                if(_posX + _sizeX <= buildingInfo.cell.X)
                {
                    find = false;
                }

                if(_posY >= buildingInfo.cell.Y + buildingInfo.buildingObj.sizeY)
                {
                    find = false;
                }

                if(_posY + _sizeY <= buildingInfo.cell.Y)
                {
                    find = false;
                }

                if(find == true)
                {
                    _IsOver = true;
                    break;
                }
            }
        }
        else
        {
            foreach(var buildingInfo in NrTSingleton<CTerritory>.Instance.GetBuildingList())
            {
                bool find = true;

                if(_BIDX == buildingInfo.IDX)
                {
                    continue;
                }

                // 자연물은 통과.
				if( isCheckNaturalObj == false && GameDef.IsCanRemoveNaturalObj(buildingInfo.kind) )
                {
                    continue;
                }

                if(null == buildingInfo.cell)
                {
                    Debug.LogError(string.Format("Error~! Building_kind: {0} cell is Null!! check.3", buildingInfo.kind));
                    return false;
                }

                if(null == buildingInfo.buildingObj)
                {
                    Debug.LogError(string.Format("Error~! Building_kind: {0} buildingObj is Null!! check.4", buildingInfo.kind));
                    return false;
                }

                if(_posX >= buildingInfo.cell.X + buildingInfo.buildingObj.sizeX)
                {
                    find = false;
                }

                if(_posX + _sizeX <= buildingInfo.cell.X)
                {
                    find = false;
                }

                if(_posY >= buildingInfo.cell.Y + buildingInfo.buildingObj.sizeY)
                {
                    find = false;
                }

                if(_posY + _sizeY <= buildingInfo.cell.Y)
                {
                    find = false;
                }

                if(find == true)
                {
                    _IsOver = true;
                    break;
                }
            }
        }


        CTerritoryBuilding _building = null;
        _building = NrTSingleton<CTerritory>.Instance.GetBuilding(_BIDX);

        if(NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
            _building = NrTSingleton<CQuestTerritoryEdit>.Instance.GetBuilding(_BIDX);
        if(_building == null)
            _building = tempBuilding;
        if(null == _building)
        {
            return _IsOver;
        }

        if(null == _building.buildingObj)
        {
            Debug.LogError(string.Format("Error~! targetBuilding_kind: {0} buildingObj is Null!! check.5", _building.kind));
            return false;
        }
        // Per-cell pass over the footprint; cells off the map are skipped.
        for(int i = 0; i < _sizeX; ++i)
        {
            for(int j = 0; j < _sizeY; ++j)
            {
                MapCell _actual_cell = NrTSingleton<TerritoryMap>.Instance.GetCell(_posX+i , _posY+j );
                if ( null == _actual_cell )
                {
                    continue;
                }

                if(false == NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
                {
                    // Outside edit mode, non-street buildings may not use environment or unmovable
                    // cells, defense towers may use gate cells, any other cell needs BUILDMASK,
                    // and kind 49 also needs PLOTARIA.
                    if (	_building != null
                        &&	false == _building.buildingObj.IsStreetBuilding()
                        &&	_actual_cell.IsATB(MapCell.eCELLATB.ENVIROMENT_BUILDING | MapCell.eCELLATB.UNMOVEABLE) 
                        )
                    {
                        _IsOver = true;
                        break;
                    }

                    //디펜스가 타워인 경우 성문을 다시 점령할 수 있도록 예외 설정
                    if (_building != null &&
                        _building.buildingObj.IsDefenseTower() == true &&
                                        _actual_cell.IsATB(MapCell.eCELLATB.GATE) 
                                       )
                     continue;

                    if(
                        false == _actual_cell.IsATB(MapCell.eCELLATB.BUILDMASK) //땅이나 고정 건물 체크
                        )
                    {
                        if(_building.kind == 49) //강아지 집만
                        {
                            if(false == _actual_cell.IsATB(MapCell.eCELLATB.PLOTARIA) )
                            {
                                _IsOver = true;
                                break;
                            }
                        }
                        else
                        {
                            _IsOver = true;
                            break;
                        }
                    }

                    if(_building.kind == 49)
                    {
                        if(false == _actual_cell.IsATB(MapCell.eCELLATB.PLOTARIA))
                        {
                            _IsOver = true;
                            break;
                        }
                    }
                }
                else
                {
                    // In edit mode, non-barricades may not use environment or unmovable cells, and
                    // defense towers may use gate or buildable cells.
                    if (	_building != null
                        &&	false == _building.buildingObj.IsBarricade()
                        &&	_actual_cell.IsATB(MapCell.eCELLATB.ENVIROMENT_BUILDING | MapCell.eCELLATB.UNMOVEABLE))  // 유니트 못가는 곳.
                    {
                        _IsOver = true;
                        break;
                    }
                    
                    //디펜스가 타워인 경우 성문과 건설 가능 지역에는 배치 가능
                    if (_building != null &&
                        _building.buildingObj.IsDefenseTower() == true)
                    {
                        if (_actual_cell.IsATB(MapCell.eCELLATB.GATE)) continue;
                        if (_actual_cell.IsATB(MapCell.eCELLATB.BUILDMASK)) continue;
                    }
                    
                    //몬스터 시작 지점이 아닌 곳에는 성벽을 지을 수 있도록 예외 설정
                    if (_building != null) 
                    {
                        // The building kind is looked up as a unit kind here; unit types 5 and 6
                        // may use any cell that is not a monster start point.
                        BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_building.kind, BaseTable.NrUnitInfoType.Origin);
                        if (unitInfo != null)
                        {
                            if ((unitInfo.Type == 5
                                || unitInfo.Type == 6)
                                && _actual_cell.IsATB(MapCell.eCELLATB.MONSTER_START_POINT) == false)
                            {
                                continue;
                            }
                        }
                    }

                

                    if(_building.kind != 17)
                    {
                        if(_actual_cell.IsATB(MapCell.eCELLATB.BUILDMASK) == false)
                        {
                            if(_building.kind == 49) //강아지 집
                            {
                                if(_actual_cell.IsATB(MapCell.eCELLATB.PLOTARIA) == false)
                                {
                                    _IsOver = true;
                                    break;
                                }
                            }
                            else
                            {
                                _IsOver = true;
                            }                            
                        }

                        if(_building.kind == 49) //강아지 집
                        {
                            if(_actual_cell.IsATB(MapCell.eCELLATB.PLOTARIA) == false) 
                            {
                                _IsOver = true;
                                break;
                            }
                        }
                    }
                }
            }

            // break leaves only the inner loop, so the outer loop tests the flag again here.
            if(_IsOver == true) break;
        }

        if(false == NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
        {
            CTerritoryBuilding _towerBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(_BIDX);
        
            // Outside edit mode, a defense tower whose current object position fails
            // TerritoryMap.IsAtbCell for GATE over its size counts as overlapping.
            if(null != _towerBuilding && _towerBuilding.buildingObj.IsDefenseTower() == true) //디펜스 타워일 경우만 체크
            {
                TBuildingObj _towerBuildingObj = _towerBuilding.buildingObj;
            
                if(null == _towerBuildingObj)
                {
                    Debug.LogError(string.Format("Error~! buildingObj_kind: {0} buildingObj is Null!! check.6", _towerBuilding.kind));
                    return false;
                }
        
                if (null != _towerBuildingObj.baseGO)
                {
                    MapCell _newBuilding_cell = NrTSingleton<TerritoryMap>.Instance.GetCell(_towerBuildingObj.baseGO.transform.position.x , _towerBuildingObj.baseGO.transform.position.z);
                    if(_newBuilding_cell != null && _towerBuildingObj.IsDefenseTower() == true && TerritoryMap.IsAtbCell(_newBuilding_cell, _towerBuildingObj.sizeX, _towerBuildingObj.sizeY , MapCell.eCELLATB.GATE ) == false ) {
                        _IsOver = true;
                    }
                }

            }
        }

        //길퀘스트 성문 작업
    
        if(NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode == true
            && _building.kind == 17)         //길퀘스트 에디트모드에서, 성문 작업시
        {
            short _key = NrTSingleton<CQuestTerritoryEdit>.Instance.GetMapUniq();
            // Map ids of 10000 and above are shifted down by 9999 before the ground lookup, so
            // 10003 reads row 4.
            if ( 10000 <= _key ) _key -= 9999;

            NrGroundInfo ground_info = NrTSingleton<TableGroundInfo>.Instance.Get( _key );
            if ( null != ground_info )
            {
                float angle = 0.0f;
                // Kind 17 in edit mode passes only on one of the four gate spots of the ground
                // row, and its body is turned to that gate's angle.
                if ( _posX == ground_info.GATE1_X && _posY == ground_info.GATE1_Y )
                {
                    _IsOver = false;
                    angle =  ground_info.GATE1_ANGLE;
                }
                else if ( _posX == ground_info.GATE2_X && _posY == ground_info.GATE2_Y )
                {
                    _IsOver = false;
                    angle = ground_info.GATE2_ANGLE;
                }
                else if ( _posX == ground_info.GATE3_X && _posY == ground_info.GATE3_Y )
                {
                    _IsOver = false;
                    angle = ground_info.GATE3_ANGLE;
                }
                else if ( _posX == ground_info.GATE4_X && _posY == ground_info.GATE4_Y )
                {
                    _IsOver = false;
                    angle = ground_info.GATE4_ANGLE;
                }

      
                if ( false == _IsOver )
                {
                Vector3 rotation = new Vector3();
                rotation.y = angle;
                _building.buildingObj.body.transform.localEulerAngles = rotation;
                }
            }
        }
    

        // Side effect: a passing check stores the tested cell in the building, so later calls use
        // the new position.
        if(!_IsOver && _building != null) //건물에 대한 배치
        {
            //통과인지 판단 할 때 Cell 위치를 이동
            _building.cell = NrTSingleton<TerritoryMap>.Instance.GetCell(_posX, _posY);
        }
        
        return _IsOver;
    }
    
    /// <summary>
    /// Edit mode only: places a kind-17 building on one of four gate spots from the ground row,
    /// records the gate number 1 to 4 in subkind and turns the body to that gate's angle.
    /// </summary>
    public void RotateCastleGate(Int64 _BIDX, int _posX, int _posY)
    {
        if (!NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
            return;

        CTerritoryBuilding targetBuilding = null;
        targetBuilding = NrTSingleton<CQuestTerritoryEdit>.Instance.GetBuilding(_BIDX);
        if(targetBuilding == null)
            return;


        //길 퀘스트 성문 작업
        if( targetBuilding.kind == 17)
        {
            bool _IsOver = true;
            short key = NrTSingleton<CQuestTerritoryEdit>.Instance.GetMapUniq();
            if ( 10000 <= key ) key -= 9999;

            NrGroundInfo ground_info = NrTSingleton<TableGroundInfo>.Instance.Get( key );
            if ( null != ground_info )
            {
                float angle = 0.0f;
                if ( _posX == ground_info.GATE1_X && _posY == ground_info.GATE1_Y )
                {
                    _IsOver = false;
                    angle =  ground_info.GATE1_ANGLE;
                    targetBuilding.subkind = 1;
                }
                else if ( _posX == ground_info.GATE2_X && _posY == ground_info.GATE2_Y )
                {
                    _IsOver = false;
                    angle = ground_info.GATE2_ANGLE;
                    targetBuilding.subkind = 2;
                }
                else if ( _posX == ground_info.GATE3_X && _posY == ground_info.GATE3_Y )
                {
                    _IsOver = false;
                    angle = ground_info.GATE3_ANGLE;
                    targetBuilding.subkind = 3;
                }
                else if ( _posX == ground_info.GATE4_X && _posY == ground_info.GATE4_Y )
                {
                    _IsOver = false;
                    angle = ground_info.GATE4_ANGLE;
                    targetBuilding.subkind = 4;
                }


                if (false == _IsOver)
                {
                    Vector3 rotation = new Vector3();
                    rotation.y = angle;
                    targetBuilding.buildingObj.body.transform.localEulerAngles = rotation;
                    //각도 확인 차례차례 돌아감
                    float GateTransX = targetBuilding.buildingObj.body.transform.localPosition.x;
                    float GateTransZ = targetBuilding.buildingObj.body.transform.localPosition.z;

                    // At 90 or 270 degrees, with the body at local 1.5,2.5, the X and Z offsets,
                    // the footprint sizes and the collider's size and center axes are swapped; the
                    // grid then copies the body's position and rotation.
                    if (angle == 90.0f || angle == 270.0f)
                    {
                        if (GateTransX==1.5f && GateTransZ==2.5f)
                        {
                            
                            Vector3 Trans = new Vector3(GateTransZ, 0.0f, GateTransX);

                            targetBuilding.buildingObj.body.transform.localPosition = Trans;
                            targetBuilding.buildingObj.trans_center.localPosition = Trans;
                            
                            if (targetBuilding.buildingObj.col != null)
                            {
                                int SizeSwap = targetBuilding.buildingObj.sizeX;
                                targetBuilding.buildingObj.sizeX = targetBuilding.buildingObj.sizeY;
                                targetBuilding.buildingObj.sizeY = SizeSwap;

                                Trans = targetBuilding.buildingObj.col.size;
                                Trans = new Vector3(Trans.z, Trans.y, Trans.x);
                                targetBuilding.buildingObj.col.size = Trans;

                                Trans = targetBuilding.buildingObj.col.center;
                                Trans = new Vector3(Trans.z, Trans.y, Trans.x);
                                targetBuilding.buildingObj.col.center = Trans;
                            }

                            if (targetBuilding.buildingObj.grid != null)
                            {
                                targetBuilding.buildingObj.grid.transform.localPosition = targetBuilding.buildingObj.body.transform.localPosition;
                                targetBuilding.buildingObj.grid.transform.localRotation = targetBuilding.buildingObj.body.transform.localRotation;
                            }
                        }
                    }    
                }
            }
        }
    }

    #region Camp Check

    /// <summary>
    /// Builds the requirement text for building kinds 10, 12 and 13 from the unit's level field for
    /// that building; other kinds give an empty string.
    /// </summary>
    private string GetMakeUIRequireLevel(int buildingKind, int unitKind)
    {
        string onelinetext = string.Empty;

        BaseTable.NrUnitInfo _info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitKind, BaseTable.NrUnitInfoType.Origin);
        if(_info != null)
        {
            switch(buildingKind)
            {
                case 10:
                    {
                        string desc = NTextManager.Instance.GetText("System", "109");
                        string format = string.Empty;
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref format, desc, "param", _info.RequireSoldierMakeLevel);
                        onelinetext = format;
                    }
                    break;
                case 12:
                    {
                        string desc = NTextManager.Instance.GetText("System", "110");
                        string format = string.Empty;
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref format, desc, "param", _info.RequireTempleLevel);
                        onelinetext = format;
                    }
                    break;
                case 13:
                    {
                        string desc = NTextManager.Instance.GetText("System", "111");
                        string format = string.Empty;
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref format, desc, "param", _info.RequireSpecialMakeLevel);
                        onelinetext = format;
                    }
                    break;
            }
        }
        return onelinetext;
    }

    #endregion

    /// <summary>
    /// 장수를 영입할수 있는지 부터..
    /// </summary>
    /// <param name="kind">장수 종류</param>
    /// <param name="fail_already_exist"></param>
    /// <param name="fail_resource"></param>
    /// <returns></returns>
    public bool CanBuyGeneral(int kind
                                        , out bool fail_already_exist 
                                        , out bool fail_resource 
                                        , bool notcheck_resource = false
                                        )
    {
        // Fails when the general is already owned, the kind is unknown or, unless skipped, rice,
        // tree or cash is short; only the first failure is reported.
        fail_already_exist = false;
        fail_resource = false;

        int unitCount = GetUnitCount(kind);
        if (unitCount > 0)
        {
            fail_already_exist = true;
            return false;
        }

        BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, BaseTable.NrUnitInfoType.Origin);
        if(unitInfo == null)
        {
            return false;
        }

        if(notcheck_resource == false)
        {
            if(unitInfo.MakeCostRice > GetRice())
            {
                fail_resource = true;
                return false;
            }

            if(unitInfo.MakeCostTree > GetTree())
            {
                fail_resource = true;
                return false;
            }

            if(unitInfo.BuyCash > NrTSingleton<CUser>.Instance.Cash)
            {
                fail_resource = true;
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 유닛 가질수 있는지 부터
    /// </summary>
    /// <returns></returns>
    public bool IsUnitAvailable( int kind , int level)
    {
        // Generals are available only when owned. Other units need a finished building of the
        // first required kind, in the order 10, 40, 12, 13, at or above the required level; a unit
        // with no requirement is unavailable.
        BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, level, BaseTable.NrUnitInfoType.Origin);
        if(info == null) return false;

        if(info.Type == 2)  // 장수
        {
            if(0 < GetUnitCount( kind ) )
            {
                return true;
            }

            return false;
        }

            int _building_kind = 0;
            int _unit_level = 0;
            if(info.RequireSoldierMakeLevel > 0)
            {
                _building_kind = 10;
                _unit_level = info.RequireSoldierMakeLevel;
            }
            else if(info.RequireHorseHouseMakeLevel > 0)
            {
                _building_kind = 40;
                _unit_level = info.RequireHorseHouseMakeLevel;
            }
            else if(info.RequireTempleLevel > 0)
            {
                _building_kind = 12;
                _unit_level = info.RequireTempleLevel;
            }
        else if(info.RequireSpecialMakeLevel > 0)
            {
            _building_kind = 13;
            _unit_level = info.RequireSpecialMakeLevel;
            }

            if(_building_kind == 0)
            {
                return false;
            }

            List<CTerritoryBuilding> _buildings = GetBuildings(_building_kind, true, false, false);
            if(_buildings == null)
            {
                return false;
            }

            foreach(CTerritoryBuilding _building in _buildings)
            {
                if(_building.level < _unit_level)
                {
                    continue;
                }

                return true;
            }

            return false;

    }

    /// <summary>
    /// 아이템 만들수 있는지 부터
    /// </summary>
    /// <returns></returns>
    public bool IsItemAvailable(int kind, int level)
    {
        // Items need a finished kind-23 building at or above the item's STORAGE_LV.
        BaseTable.NrItemInfo info = NrTSingleton<BaseTable.TableItem>.Instance.Get(kind, level);
        if(info == null) return false;

        int _building_kind = 23;
        int _building_level = info.STORAGE_LV;

        List<CTerritoryBuilding> _buildings = GetBuildings(_building_kind, true, false, false);
        if(_buildings == null)
        {
            return false;
        }

        for(int i = 0; i < _buildings.Count; i++)
        {
            CTerritoryBuilding _building = _buildings[i];

            if(_building.level < _building_level)
            {
                continue;
            }

            return true;
        }

        return false;
    }

    #endregion

    #region Max Worker Count

    #endregion

    #region Prison Ext.

    /// <summary>
    /// 수용 가능한 죄수수 얻기
    /// </summary>
    /// <returns></returns>
    public int GetMaxPrisonerCnt()
    {
        // Capacity from the summed level of all finished kind-7 buildings.
        return NrTSingleton<TablePrisonCamp>.Instance.GetCapacity(GetTotalPrisonCampLevel());
    }

    /// <summary>
    ///  한단계 높은 수용
    /// </summary>
    /// <returns></returns>
    public int GetNextLevel_MaxPrisonerCnt()
    {
        // Capacity at one summed level higher than now.
        return NrTSingleton<TablePrisonCamp>.Instance.GetCapacity(GetTotalPrisonCampLevel() + 1);
    }

    /// <summary>
    /// 최대 수용
    /// </summary>
    /// <returns></returns>
    public int GetMaxLevel_MaxPrisonerCnt()
    {
        // Capacity at summed level 18.
        return NrTSingleton<TablePrisonCamp>.Instance.GetCapacity(18);
    }
    #endregion

	#region Quest Chat
    public void UpdateChatRequestIcon( bool bflag )
    {
    }
    #endregion

    #region Story Chat
    public void UpdateStoryChatAlram( bool bflag )
    {        
    }
    #endregion

    #region Beacon Unit Log

    public void ClearBeaconUnitHistory()
    {
        BeaconUnitHistory.Clear();
    }

    /// <summary>
    /// Appends without a duplicate check.
    /// </summary>
    public void AddBeaconUnitHistory(P.COMMON.BEACON_UNIT_HISTORY_INFO Info)
    {
        BeaconUnitHistory.Add(Info);     
    }

    public List<P.COMMON.BEACON_UNIT_HISTORY_INFO> GetBeaconUnitHistory()
    {
        return BeaconUnitHistory;
    }

    public int GetBeaconUnitHistoryCnt()
    {
        return BeaconUnitHistory.Count;
    }

    #endregion

    // 캠프안 유닛의 위치 재조정
    public void RepositionCampUnit()
    {
        // MAIN scene only: clears camp data and places every unit object again.
        if(Scene.CurScene != Scene.Type.MAIN)
            return;

        DestroyCampInfo(); // 캠프 정보 초기화
        CreateAllUnitObject(); // 유닛 다시 만들기
    }

    // 선택된 건물의 실시간 캐시 값 갱신
    public void UpdateSelectBuildingCashButton()
    {
        // For a selected building that is creating, upgrading or repairing, prices the remaining
        // time in cash and passes it to the tutorial attention dialog.
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (building == null)
            return;

        if (building.GetWorkCommand() != GameDef.eCOMMAND_TYPE.CREATE && building.GetWorkCommand() != GameDef.eCOMMAND_TYPE.UPGRADE && building.GetWorkCommand() != GameDef.eCOMMAND_TYPE.REPAIR)
            return;

        long Cash = GlobalFunc.GetCostZemFromBuild(building.GetCompleteTime() - PublicMethod.GetServerCurTime(), true);

        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
            ControlAttentionDlg _dlg = UIFormManager.Instance.GetUIForm<ControlAttentionDlg>("ControlAttentionBG_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
            if(null != _dlg)
            {
                _dlg.UpdateSelectBuildingCashButton(Cash);
            }
        }
        
    }

    /// <summary>
    /// Same price for the cash notice dialog; a price of 0 shows a text entry instead of a number.
    /// </summary>
    public void UpdateCashNoticeCashButton()
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if(building == null)
            return;

        if(building.GetWorkCommand() != GameDef.eCOMMAND_TYPE.CREATE && building.GetWorkCommand() != GameDef.eCOMMAND_TYPE.UPGRADE && building.GetWorkCommand() != GameDef.eCOMMAND_TYPE.REPAIR)
            return;

        long cash = GlobalFunc.GetCostZemFromBuild(building.GetCompleteTime() - PublicMethod.GetServerCurTime(), true);
        string cashText;
        
        if(cash == 0){
            cashText = NTextManager.Instance.GetText("Interface", "2271");
        }
        else{
            cashText = string.Format("{0:N0}[-]", cash);
        }

        CashNoticeDlg _dlg = UIFormManager.Instance.GetUIForm<CashNoticeDlg>("CashNotice_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if(null != _dlg)
        {
            _dlg.UpdateCashButton(cashText);
        }
    }

    /// <summary>
    /// 농장 가속 강화
    /// </summary>
    public void UpdateFarmAccelerateEffect()
    {
        // Each kind-0 building updates its acceleration effect.
        for(int buidlingindex = 0; buidlingindex < BuildingList.Count; ++buidlingindex)
        {
            if(BuildingList[buidlingindex].kind != 0) continue;

            CTerritoryBuilding building = BuildingList[buidlingindex];
            building.UpdateFarmAccelerateEffect();
        }
    }

    public void NickNameInput()
    {
                    // Opens nickname entry when quest 1/1/1 is incomplete, no tutorial runs and
                    // UserStatus is 100, and closes the main UI at the same time.
                    if(false == NrTSingleton<QuestManager>.Instance.IsComplete((byte)1
                                                                               , (byte)1
                                                                               , (short)1)
                    && NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == false
                    && NrTSingleton<CUser>.Instance.UserStatus == 100 )
                    {
                        CharacterNameInsertDlg dlg = UIFormManager.Instance.OpenUIForm<CharacterNameInsertDlg>("CharacterNameInsert_New2", TsLoadRequest.LoadType.None, "UI Root (2D)");
                        if ( null != dlg )
                        {
                            dlg.SetType( CharacterNameInsertDlg.eType.NickName );
                        }
                        
	                    MainDlg main_dlg = UIFormManager.Instance.GetUIForm<MainDlg>("yMainUI_New9", "UI Root (2D)", TsLoadRequest.LoadType.None);
                        if ( null != main_dlg )
                        {
                            main_dlg.Close();
                        }
                    }
    }    
    #region Button Notice

    #region Set
    /// <summary>
    /// The notice is shown when the argument is false and hidden when true, and the result is kept
    /// in _isNewGeneral.
    /// </summary>
    public void ShowNewUnitConditionButtonNotice(bool isUnitConditionUIClose = false)
    {
        bool _show_notice = !isUnitConditionUIClose ? true : false;

        NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.GENERAL_INFO, _show_notice);
        _isNewGeneral = _show_notice;
    }
    
    public void ShowUnitConditionButtonNotice(bool isUnitConditionUIClose = false)
    {
        bool _show_notice = !isUnitConditionUIClose ? IsTreatmentGeneral() : false;

		NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.GENERAL_INFO_TREATMENT, _show_notice);
        ShowNewUnitConditionButtonNotice(!_isNewGeneral);
    }
    #endregion

    #endregion

    #region Hunt

	/// <summary>
	/// Creates the hunt object right away only in the MAIN scene; CreateAllHuntUnitObject creates
	/// objects for the whole list later.
	/// </summary>
	public void AddHuntUnit(int idx, P.COMMON.HUNT_GROUP_INFO info)
    {
        CHuntUnit huntunit = new CHuntUnit(idx, info.GroupKind, info);
        HuntUnitList.Add(huntunit);
        if(Scene.CurScene == Scene.Type.MAIN)
        {
            huntunit.CreateObject();
        }
    }

    public void RemoveHuntUnit(int groupIDX)
    {
        // Removes only the first match; breaking right after List.Remove keeps the loop off
        // shifted indices.
        for(int i = 0; i < HuntUnitList.Count; i++)
        {
            CHuntUnit temp = HuntUnitList[i];
            if(temp.GroupIDX == groupIDX)
            {
                temp.DeleteObject();
                HuntUnitList.Remove(temp);
                break;
            }
        }
    }

    public void RemoveAllHuntUnitObject()
    {
        for(int i = 0; i < HuntUnitList.Count; i++)
        {
            CHuntUnit huntunit = HuntUnitList[i];
            huntunit.DeleteObject();
        }
    }

    public void CreateAllHuntUnitObject()
    {
        for(int i = 0; i < HuntUnitList.Count; i++)
        {
            CHuntUnit huntunit = HuntUnitList[i];
            huntunit.CreateObject();
        }
    }

    /// <summary>
    /// Nearest unit of kind 6001 or 6008 other than the bird itself, by distance between center
    /// positions; kind 6010 is skipped as well. Returns null when none qualify.
    /// </summary>
    public CHuntUnit FindHuntNeareastSamllPrey(CHuntUnit bird)
    {
        CHuntUnit neareast     = null;
        float     near_distanc = float.MaxValue;
        foreach(CHuntUnit prey in HuntUnitList)
        {
            if(prey == bird || prey.baseObj.kind == 6010) continue; // 피닉스 제외
            if(prey.baseObj.kind != 6001 && prey.baseObj.kind != 6008) continue; //쥐 or 고라니
            float distance = Vector3.Distance(bird.baseObj.CenterPos, prey.baseObj.CenterPos);
            if(distance < near_distanc)
            {
                neareast     = prey;
                near_distanc = distance;
            }
        }
        return neareast;
    }

    #endregion

    /// <summary>
    /// Schedules one push for the longest remaining treatment, named after that unit, so 120
    /// seconds remaining gives a delay of 130000. Finished treatments are ignored.
    /// </summary>
    public void LocalPush_GeneralTreatmentComplete()
    {
        if (false == NrTSingleton<GameSetting>.Instance.get_push(GameSetting.ePushType.PUSH_TREATMENT))
        {
            return;
        }


        long max = 0;
        string _unitname = string.Empty;
        foreach(CTerritoryUnitGroup _unitgroup in UnitList.Values)
        {
            long remain = _unitgroup.GetTreatmentCompleteSec() - PublicMethod.GetServerCurTime();
            if(0 >= remain)
            {
                continue;
            }
            if(max < remain)
            {
                max = remain;

                BaseTable.NrUnitInfo _info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_unitgroup.kind, BaseTable.NrUnitInfoType.Origin);
                if ( _info != null )
                {
                    _unitname = _info.Name;
                }
                
            }
        }

        if (0 < max)
        {
			string rcp_remix = "태왕마마! " + _unitname + " 장수가 회복되었습니다.";
            GlobalFunc.SendLocalPush( 50, max * 1000 + 10000, rcp_remix);
        }
    }

    /// <summary>
    /// Clears treatment for an owned general; GetUnitGroup creates an empty group for an unknown
    /// kind, which then fails the count check.
    /// </summary>
    public void on_general_treated(int generalkind)
    {
        CTerritoryUnitGroup general = GetUnitGroup(generalkind);
        if ( general == null )
        {
            return;
        }
        if ( general.Count <= 0 )
        {
            return;
        }
        general.SetTreatmentCompleteSec(0);
    }
    #endregion
    #endregion
}
#endregion
