/*
 * Runs the lobby's main overlay: four corner panels are built by looking up child objects by name,
 * and most of their buttons open another UI form, toggle a sub-panel or send a request. Labels,
 * notice badges and a stack of alarm rows are kept in step with game singletons. The lifecycle
 * runs in order. BindUIControls builds the panel wrappers and records the alarm layout, and
 * BindUIEvents hooks up their buttons. Init fills the panels and sizes the grid-tracking arrays,
 * and Open refreshes currency, notices, mail and both mission rows. Update then polls every frame.
 * The main and random mission rows share one pattern: a preview flag held on the mission
 * singleton, a text refresh that picks the color and the Get Reward/Go buttons, and a reward click
 * that checks rules before sending a completion packet.
 */
using System;
using UnityEngine;
using PROTOCOL.GAME;
using System.Collections.Generic;
using System.Globalization;
using ValtaNix;

public class LobbyMainDlg : UIForm
{
    public static string UI_NAME = "Lobby3";

    /// <summary>
    /// Set through SetLobby. OnClickRanking, OnClickSiege, OnClickStrategy, OnClickBattleRecord,
    /// OnClickGuild, OnClickGeneral and the two roulette callbacks all dereference it, so SetLobby
    /// has to run before any of those paths is used.
    /// </summary>
    public Lobby lobby;

    /// <summary>
    /// Wrappers built in BindUIControls; every other method here reaches controls only through
    /// them, so they must exist before BindUIEvents, Init or Update run.
    /// </summary>
    private TopLeftCtrl topLeftCtrl;
    private TopRightCtrl topRightCtrl;
    private BottomLeftCtrl bottomLeftCtrl;
    private BottomRightCtrl bottomRightCtrl;
    private ChatDragPanelCtrl chatDragPanelCtrl;

    /// <summary>
    /// Maps each alarm kind to the top-left object that takes a row in the alarm stack.
    /// UpdateAlarmButton lays rows out in the order this dictionary yields its keys, and
    /// SetAlarmControl adds them as main mission, sub mission, event, mail.
    /// </summary>
    private Dictionary<eAlarmType, GameObject> _alarmList = new Dictionary<eAlarmType, GameObject>();

    /// <summary>
    /// Local position of the main mission row at bind time; the first visible alarm row is put at
    /// its y.
    /// </summary>
    private Vector3                             _alarmBasePos = Vector3.zero;
    /// <summary>
    /// Vertical step between alarm rows, taken as sub mission y minus main mission y. For example,
    /// main at y 100 and sub at y 40 give -60, so rows land at 100, 40, -20 and so on.
    /// </summary>
    private float                               _alarmAddHeight = 0f;
    
    public override void OpenInitialize()
    {
    }

    /// <summary>
    /// The wrapper constructors look children up under UIObject, so this runs once the form's
    /// object exists. SetAlarmControl has to come after them because it reads topLeftCtrl's mission
    /// transforms.
    /// </summary>
    public override void BindUIControls()
    {
        this.topLeftCtrl = new TopLeftCtrl(this.UIObject);
        this.topRightCtrl = new TopRightCtrl(this.UIObject);
        this.bottomLeftCtrl = new BottomLeftCtrl(this.UIObject);
        this.bottomRightCtrl = new BottomRightCtrl(this.UIObject);

        SetAlarmControl();
    }

    /// <summary>
    /// Depends on BindUIControls having filled the wrapper fields. Mail has two entry points, the
    /// top-left button and the bottom-left menu button, and both go to OnClickMail.
    /// </summary>
    public override void BindUIEvents()
    {
        UIForm.BindEvent(topLeftCtrl.BtnEvent_Button, new EventDelegate.Callback(OnClickEvent));
        UIForm.BindEvent(topLeftCtrl.BtnMail_Button, new EventDelegate.Callback(OnClickMail));
        UIForm.BindEvent(topLeftCtrl.BtnRoulette, new EventDelegate.Callback(OnClickRoulette));

        // The main and random mission rows each expose five buttons: show, hide, text, get reward
        // and go.
        UIForm.BindEvent(topLeftCtrl._buttonMainMissionShow, new EventDelegate.Callback(OnClickMainMissionShow));
        UIForm.BindEvent(topLeftCtrl._buttonMainMissionHide, new EventDelegate.Callback(OnClickMainMissionHide));
        UIForm.BindEvent(topLeftCtrl._buttonMainMissionText, new EventDelegate.Callback(OnClickMainMissionText));
        UIForm.BindEvent(topLeftCtrl._buttonMainMissionGetReward, new EventDelegate.Callback(OnClickMainMissionGetReward));
        UIForm.BindEvent(topLeftCtrl._buttonMainMissionGo, new EventDelegate.Callback(OnClickMainMissionGo));

        UIForm.BindEvent(topLeftCtrl._buttonSubMissionShow, new EventDelegate.Callback(OnClickSubMissionShow));
        UIForm.BindEvent(topLeftCtrl._buttonSubMissionHide, new EventDelegate.Callback(OnClickSubMissionHide));
        UIForm.BindEvent(topLeftCtrl._buttonSubMissionText, new EventDelegate.Callback(OnClickSubMissionText));
        UIForm.BindEvent(topLeftCtrl._buttonSubMissionGetReward, new EventDelegate.Callback(OnClickSubMissionGetReward));
        UIForm.BindEvent(topLeftCtrl._buttonSubMissionGo, new EventDelegate.Callback(OnClickSubMissionGo));

        UIForm.BindEvent(topRightCtrl.Cash_BuyButton, new EventDelegate.Callback(OnClickCashBuy));
        UIForm.BindEvent(topRightCtrl.Resource_BuyButton, new EventDelegate.Callback(OnClickResourceBuy));
        UIForm.BindEvent(topRightCtrl.Score_BuyButton, new EventDelegate.Callback(OnClickScoreBuy));

        UIForm.BindEvent(bottomLeftCtrl.Btn_OpenChat_Button, new EventDelegate.Callback(OnClickOpenChat));
        UIForm.BindEvent(bottomLeftCtrl.Button_Ranking_Button, new EventDelegate.Callback(OnClickRanking));
        UIForm.BindEvent(bottomLeftCtrl.Button_Achievement_Button, new EventDelegate.Callback(OnClickAchievement));
        UIForm.BindEvent(bottomLeftCtrl.Btn_PvpContents, new EventDelegate.Callback(OnClickPVP));
        UIForm.BindEvent(bottomLeftCtrl.Btn_Runes_Bag, new EventDelegate.Callback(OnClickRuneBag));
        UIForm.BindEvent(bottomLeftCtrl.Btn_General_list, new EventDelegate.Callback(OnClickGeneralList));
        UIForm.BindEvent(bottomLeftCtrl.Button_Menu, new EventDelegate.Callback(OnClickOpenMenu));
        UIForm.BindEvent(bottomLeftCtrl.Button_Friend_Button, new EventDelegate.Callback(OnClickFriend));
        UIForm.BindEvent(bottomLeftCtrl.Button_Coupon_Button, new EventDelegate.Callback(OnClickCoupon));
        UIForm.BindEvent(bottomLeftCtrl.Button_CS_Button, new EventDelegate.Callback(OnClickCS));
        UIForm.BindEvent(bottomLeftCtrl.Btn_Attendance, new EventDelegate.Callback(OnClickAttendance));

        UIForm.BindEvent(bottomLeftCtrl.Button_GameSetting_Button, new EventDelegate.Callback(OnClickGameSetting));
        UIForm.BindEvent(bottomLeftCtrl.Button_Mail_Button, new EventDelegate.Callback(OnClickMail));

        UIForm.BindEvent(bottomRightCtrl.Button_Market_Button, new EventDelegate.Callback(OnClickMarket));

        UIForm.BindEvent(bottomRightCtrl.Btn_GplayMain, new EventDelegate.Callback(OnClickGplayRoot));
        UIForm.BindEvent(bottomRightCtrl.Btn_Ach, new EventDelegate.Callback(OnClickGplay_Ach));
        UIForm.BindEvent(bottomRightCtrl.Btn_LB, new EventDelegate.Callback(OnClickGplay_LB));
    }

    /// <summary>
    /// The BtnGridList lengths come from the child counts read in the wrapper constructors. Both
    /// tracking arrays start all false, so the first Update with a panel active repositions that
    /// grid if any of its children are active.
    /// </summary>
    public override void Init()
    {
        this.topLeftCtrl.Initialize();
        this.topRightCtrl.Initialize();
        this.bottomLeftCtrl.Initialize();
        this.bottomRightCtrl.Initialize();

        bottomLeftGridActive = new bool[this.bottomLeftCtrl.BtnGridList.Length];
        topLeftGridActive = new bool[this.topLeftCtrl.BtnGridList.Length];
    }

    public override void CloseProcess()
    {
        this.topLeftCtrl.Release();
        this.topRightCtrl.Release();
        this.bottomLeftCtrl.Release();
        this.bottomRightCtrl.Release();
    }
    
    public void SetLobby(Lobby _lobby)
    {
        lobby = _lobby;
    }

    public override void Hide()
    {
        base.Hide();
    }

    /// <summary>
    /// After the base show, the form hides itself again while the total ranking form is visible.
    /// This keeps the lobby out of the way of the ranking view opened by OnClickRanking.
    /// </summary>
    public override void Show()
    {
        base.Show();
        Ranking_TotalDlg ranking_Total_Dlg = UIFormManager.Instance.FindUIForm<Ranking_TotalDlg>("Ranking_Total");

        if (ranking_Total_Dlg != null && ranking_Total_Dlg.Visible == true)
        {
            //hide
            this.Hide();
        }
    }

    /// <summary>
    /// Order matters. Currency labels are set first, then the notice checks may toggle alarm
    /// objects, then the mail count is applied, then UpdateAlarmButton restacks the visible rows.
    /// Last, both mission rows are restored from each singleton's IsPreviewShow flag.
    /// </summary>
    public override void Open()
    {
        base.Open();

        InvalidateUserData();

        OpenNoticeCheck();
        ShowGetMailCount(NrTSingleton<MailDetector>.Instance.getMailNum());

        UpdateAlarmButton();

        ShowMainMissionText(NrTSingleton<CSiegeMission>.Instance.IsPreviewShow);
        ShowSubMissionText(NrTSingleton<CSiegeRandomMission>.Instance.IsPreviewShow);
    }

    /// <summary>
    /// Runs every frame, and each step is cheap when nothing changed. User points compare parsed
    /// labels with live values, menu notices compare a change time, the memory readout waits 10
    /// seconds between refreshes, and the grids reposition only when a child's activeSelf flips.
    /// </summary>
    public override void Update()
    {
        Update_UserPoint();
        Update_MenuNotice();
        Update_CheckMemory();
        Update_BottomLeftGridCheck();
        Update_TopLeftGridCheck();
    }

    public void SetRuneBagNotice(bool active)
    {
        bottomLeftCtrl.Button_Runes_Bag_Notice_Obj.SetActive(active);
    }

    public void SetRankingRewardNotice(bool a_bIsActive)
    {
        bottomLeftCtrl.Button_Ranking_Notice_Obj.SetActive(a_bIsActive);
    }

    /// <summary>
    /// Clearing the EVENT menu notice does not touch the badge directly. Update_MenuNotice applies
    /// the cleared flag once the manager's latest-change time differs from the one it last saw.
    /// </summary>
    public void OnClickEvent()
    {
        UIFormManager.Instance.OpenUIForm<EventDlg>("Events2", TsLoadRequest.LoadType.None, "UI Root (2D)");
        NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.EVENT, false);
    }

    /// <summary>
    /// Shared by the top-left and bottom-left mail buttons. UIButton.current tells which one was
    /// clicked, and when its parent object is named Menu that panel is closed as well.
    /// </summary>
    public void OnClickMail()
    {
        UIFormManager.Instance.OpenUIForm<MailBoxDlg>("Mail_New", TsLoadRequest.LoadType.None, "UI Root (2D)");

        if (null != UIButton.current.transform.parent && "Menu" == UIButton.current.transform.parent.name)
        {
            UITool.ClosePanel("Menu");
        }

        NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.MAIL, false);
    }
    
    /// <summary>
    /// Does nothing while the preview is hidden or no mission is enabled. bComplete means the
    /// reward can be claimed: it picks the color prefix, shows Get Reward and rules out Go. Go is
    /// shown only for a mission that is not claimable and has at least one target (lobby UI, realm
    /// UI or building kind). For example, not claimable with only TargetUIRealm set shows Go and
    /// hides Get Reward; not claimable with all three targets empty hides both.
    /// </summary>
    public void UpdateMainMissionText()
    {
        if (NrTSingleton<CSiegeMission>.Instance.IsPreviewShow == false)
        {
            return;
        }

        NrSiegeMission enableSiegeMission = NrTSingleton<CSiegeMission>.Instance.GetEnableSiegeMission();
        if (enableSiegeMission == null)
        {
            return;
        }

        int i32Kind = enableSiegeMission.Kind;
        bool bComplete = NrTSingleton<CSiegeMission>.Instance.CanGetReward(i32Kind);

        // One of two fixed color prefixes is put in front of both labels: one for a claimable
        // mission, another otherwise.
        string strColor = string.Empty;
        if (bComplete)
        {
            strColor = "[00FF0C]";
        }
        else
        {
            strColor = "[00FFF4]";
        }

        string strText = string.Empty;
        string strNum = string.Empty;
        // The singleton fills both strings through ref; the text and the progress number are shown
        // in separate labels.
        NrTSingleton<CSiegeMission>.Instance.GetMissionText(ref strText, ref strNum);

        topLeftCtrl._labelMainMissionText.text = string.Format("{0}{1}", strColor, strText);
        topLeftCtrl._labelMainMissionTextNum.text = string.Format("{0}{1}", strColor, strNum);

        // Each button's UIAnchor, if it has one, is enabled again before that button's visibility
        // is set for the new state.
        UIAnchor anchor = topLeftCtrl._transMainMissionButtonGetReward.GetComponent<UIAnchor>();
        if (null != anchor)
        {
            anchor.enabled = true;
        }
        topLeftCtrl._transMainMissionButtonGetReward.gameObject.SetActive(bComplete);

        anchor = topLeftCtrl._transMainMissionButtonGo.GetComponent<UIAnchor>();
        if (null != anchor)
        {
            anchor.enabled = true;
        }

        bool bShowGo = false;
        if (bComplete == false)
        {
            bShowGo = true;
        }
        if (string.IsNullOrEmpty(enableSiegeMission.TargetUILobby) &&
            string.IsNullOrEmpty(enableSiegeMission.TargetUIRealm) &&
            string.IsNullOrEmpty(enableSiegeMission.TargetBuildingKind))
        {
            bShowGo = false;
        }
        topLeftCtrl._transMainMissionButtonGo.gameObject.SetActive(bShowGo);

        // The mission kind is stored on both buttons so their click handlers read it back from
        // UIButton.current instead of looking the mission up again. A new kind reaches the buttons
        // only through this refresh.
        topLeftCtrl._buttonMainMissionGetReward.data = i32Kind;
        topLeftCtrl._buttonMainMissionGo.data = i32Kind;
    }

    /// <summary>
    /// Looks the kind up in the mission table and shows the common reward form with that row's
    /// reward. An unknown kind shows nothing, and so does a null form. The reward parameters are
    /// passed in the order 1, 3, 2.
    /// </summary>
    public void ShowMainMissionRewardGetEffect(int i32kind)
    {
        NrSiegeMission table = NrTSingleton<TableSiegeMission>.Instance.Get(i32kind);
        if (table == null)
        {
            return;
        }

        CommonRewardDlg dlg = UIFormManager.Instance.OpenUIForm<CommonRewardDlg>("Common_Reward", TsLoadRequest.LoadType.None, "UI Root (2D)");
        if (null != dlg)
        {
            dlg.SetInfoReward(table.RewardType, table.RewardParam1, table.RewardParam3, table.RewardParam2);
        }
    }

    /// <summary>
    /// Same flow as the main mission version but reads the random mission table by kind.
    /// </summary>
    public void ShowSubMissionRewardGetEffect(int i32Kind)
    {
        NrSiegeRandomMission table = NrTSingleton<TableSiegeRandomMission>.Instance.Get(i32Kind);
        if (table == null)
        {
            return;
        }

        CommonRewardDlg dlg = UIFormManager.Instance.OpenUIForm<CommonRewardDlg>("Common_Reward", TsLoadRequest.LoadType.None, "UI Root (2D)");
        if (null != dlg)
        {
            dlg.SetInfoReward(table.RewardType, table.RewardParam1, table.RewardParam3, table.RewardParam2);
        }
    }

    /// <summary>
    /// The flag lives on the mission singleton rather than on this form, so the chosen state
    /// survives a close and is restored by Open.
    /// </summary>
    void OnClickMainMissionShow()
    {
        NrTSingleton<CSiegeMission>.Instance.IsPreviewShow = true;
        ShowMainMissionText(true);
    }
    void OnClickMainMissionHide()
    {
        NrTSingleton<CSiegeMission>.Instance.IsPreviewShow = false;
        ShowMainMissionText(false);
    }
    /// <summary>
    /// Show and Hide are mutually exclusive. When showing, the text, Get Reward and Go buttons are
    /// all turned on first and UpdateMainMissionText then narrows Get Reward and Go. If it returns
    /// early because no mission is enabled, all three stay on. When hiding, all three are turned
    /// off.
    /// </summary>
    void ShowMainMissionText(bool isShow)
    {
        topLeftCtrl._transMainMissionButtonShow.gameObject.SetActive(!isShow);
        topLeftCtrl._transMainMissionButtonHide.gameObject.SetActive(isShow);

        topLeftCtrl._transMainMissionButtonText.gameObject.SetActive(isShow);
        topLeftCtrl._transMainMissionButtonGetReward.gameObject.SetActive(isShow);
        topLeftCtrl._transMainMissionButtonGo.gameObject.SetActive(isShow);

        if (isShow == true)
        {
            UpdateMainMissionText();
        }
    }
    /// <summary>
    /// Opens the NPC guide with the mission's detail text while the reward is not claimable, or its
    /// completion text from the text table once it is. The SIEGE_MISSION menu notice is cleared
    /// even when there is no enabled mission or the guide form is not found.
    /// </summary>
    void OnClickMainMissionText()
    {
        NrSiegeMission enableSiegeMission = NrTSingleton<CSiegeMission>.Instance.GetEnableSiegeMission();
        if (enableSiegeMission == null)
        {
            return;
        }

        int i32Kind = enableSiegeMission.Kind;
        bool bComplete = NrTSingleton<CSiegeMission>.Instance.CanGetReward(i32Kind);

        NpcGuideDlg npc = UIFormManager.Instance.GetUIForm<NpcGuideDlg>("SoldierMakeGuide_New", "UI Root (2D)");
        if (null != npc)
        {
            string strText = string.Empty;

            if (bComplete == false)
            {
                NrTSingleton<CSiegeMission>.Instance.GetMissionDetailText(ref strText);
            }
            else
            {
                strText = ValtaNix.NTextManager.Instance.GetText(enableSiegeMission.TextGroup, enableSiegeMission.CompleteKey);
            }

            npc.SetMessageType5(strText, i32Kind, bComplete);
            npc.Open();
        }

        NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.SIEGE_MISSION, false);
    }
    /// <summary>
    /// Stops silently if the mission is not enabled or is already complete. If the gold cap is
    /// exceeded, it shows a system message and closes the guide instead of sending. Otherwise it
    /// sends the completion request. The reward popup is not opened here;
    /// ShowMainMissionRewardGetEffect is the public entry for it.
    /// </summary>
    void OnClickMainMissionGetReward()
    {
        // Unboxing to int needs the clicked control to be a UIButtonEx whose data holds a boxed
        // int, as UpdateMainMissionText stores; any other data type throws here.
        int i32Kind = (int)((UIButtonEx)UIButton.current).data;

        bool bEnable = NrTSingleton<CSiegeMission>.Instance.IsEnable(i32Kind);
        if (bEnable == false)
        {
            return;
        }

        bool bComplete = NrTSingleton<CSiegeMission>.Instance.IsComplete(i32Kind);
        if (bComplete == true)
        {
            return;
        }

        if (NrTSingleton<CSiegeMission>.Instance.IsOverMaxGold())
        {
            string strText = ValtaNix.NTextManager.Instance.GetText("System", "312");
            GlobalFunc.SetSystemMessage(strText, GameDef.eSYSTEM_MESSAGE_TYPE.ST_DBERR_OUT_OF_RANGE, 0);

            UIFormManager.Instance.CloseUIForm<NpcGuideDlg>("SoldierMakeGuide_New");
            return;
        }

        PROTOCOL.GAME.GS_SIEGE_MISSION_COMPLETE_REQ packet = new PROTOCOL.GAME.GS_SIEGE_MISSION_COMPLETE_REQ();
        packet.Kind = i32Kind;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_SIEGE_MISSION_COMPLETE_REQ, packet);
    }
    /// <summary>
    /// Moving to the mission's target is left entirely to the singleton; the kind stored on the Go
    /// button is not read.
    /// </summary>
    void OnClickMainMissionGo()
    {
        NrTSingleton<CSiegeMission>.Instance.SiegeMissionGo();
    }

    /// <summary>
    /// Unlike the main row, this one hides the whole random mission row when no mission is
    /// selected, then restacks the alarms. When a mission is selected, it shows the row, restacks,
    /// and fills the labels and buttons with the same color and Go rules as the main row.
    /// </summary>
    public void UpdateSubMissionText()
    {
        if (NrTSingleton<CSiegeRandomMission>.Instance.IsPreviewShow == false)
        {
            return;
        }

        NrSiegeRandomMission selecedMission = NrTSingleton<CSiegeRandomMission>.Instance.GetSelectedMission();
        if (selecedMission == null)
        {
            if (null != topLeftCtrl._transSubMission)
            {
                topLeftCtrl._transSubMission.gameObject.SetActive(false);
            }
            
            UpdateAlarmButton();

            return;
        }

        // Showing or hiding this row changes the set of active alarm objects, so UpdateAlarmButton
        // runs right away to open or close the gap in the stack.
        topLeftCtrl._transSubMission.gameObject.SetActive(true);
        UpdateAlarmButton();

        int i32Kind = selecedMission.Kind;
        // For random missions the enable check is what marks the reward as claimable; the same
        // check gates OnClickSubMissionGetReward.
        bool bComplete = NrTSingleton<CSiegeRandomMission>.Instance.IsSiegeRandomMissionEnable(i32Kind);

        string strColor = string.Empty;
        if (bComplete)
        {
            strColor = "[00FF0C]";
        }
        else
        {
            strColor = "[00FFF4]";
        }

        string strText = string.Empty;
        string strNum = string.Empty;
        NrTSingleton<CSiegeRandomMission>.Instance.GetMissionText(ref strText, ref strNum);

        topLeftCtrl._labelSubMissionText.text = string.Format("{0}{1}", strColor, strText);
        topLeftCtrl._labelSubMissionTextNum.text = string.Format("{0}{1}", strColor, strNum);

        UIAnchor anchor = topLeftCtrl._transSubMissionButtonGetReward.GetComponent<UIAnchor>();
        if (null != anchor)
        {
            anchor.enabled = true;
        }
        topLeftCtrl._transSubMissionButtonGetReward.gameObject.SetActive(bComplete);

        anchor = topLeftCtrl._transSubMissionButtonGo.GetComponent<UIAnchor>();
        if (null != anchor)
        {
            anchor.enabled = true;
        }

        bool bShowGo = false;
        if (bComplete == false)
        {
            bShowGo = true;
        }
        if (string.IsNullOrEmpty(selecedMission.TargetUILobby) &&
            string.IsNullOrEmpty(selecedMission.TargetUIRealm) &&
            string.IsNullOrEmpty(selecedMission.TargetBuildingKind))
        {
            bShowGo = false;
        }
        topLeftCtrl._transSubMissionButtonGo.gameObject.SetActive(bShowGo);

        topLeftCtrl._buttonSubMissionGetReward.data = i32Kind;
        topLeftCtrl._buttonSubMissionGo.data = i32Kind;
    }

    void OnClickSubMissionShow()
    {
        NrTSingleton<CSiegeRandomMission>.Instance.IsPreviewShow = true;
        ShowSubMissionText(true);
    }
    void OnClickSubMissionHide()
    {
        NrTSingleton<CSiegeRandomMission>.Instance.IsPreviewShow = false;
        ShowSubMissionText(false);
    }
    /// <summary>
    /// Mirrors ShowMainMissionText for the random mission row, including leaving all three buttons
    /// on when the refresh returns early.
    /// </summary>
    void ShowSubMissionText(bool isShow)
    {
        topLeftCtrl._transSubMissionButtonShow.gameObject.SetActive(!isShow);
        topLeftCtrl._transSubMissionButtonHide.gameObject.SetActive(isShow);

        topLeftCtrl._transSubMissionButtonText.gameObject.SetActive(isShow);
        topLeftCtrl._transSubMissionButtonGetReward.gameObject.SetActive(isShow);
        topLeftCtrl._transSubMissionButtonGo.gameObject.SetActive(isShow);

        if (isShow == true)
        {
            UpdateSubMissionText();
        }
    }
    /// <summary>
    /// Opens the NPC guide with detail text while not claimable, or the completion text once
    /// claimable, using the random mission message type.
    /// </summary>
    void OnClickSubMissionText()
    {
        NrSiegeRandomMission selecedMission = NrTSingleton<CSiegeRandomMission>.Instance.GetSelectedMission();
        if (selecedMission == null)
        {
            return;
        }

        int i32Kind = selecedMission.Kind;
        bool bComplete = NrTSingleton<CSiegeRandomMission>.Instance.IsSiegeRandomMissionEnable(i32Kind);

        NpcGuideDlg npc = UIFormManager.Instance.GetUIForm<NpcGuideDlg>("SoldierMakeGuide_New", "UI Root (2D)");
        if (null != npc)
        {
            string strText = string.Empty;

            if (bComplete == false)
            {
                NrTSingleton<CSiegeRandomMission>.Instance.GetMissionDetailText(ref strText);
            }
            else
            {
                strText = ValtaNix.NTextManager.Instance.GetText(selecedMission.TextGroup, selecedMission.CompleteKey);
            }
            
            npc.SetMessageType6(strText, i32Kind, bComplete);
            npc.Open();
        }
    }
    /// <summary>
    /// Sends the random mission completion request when the kind is enabled and the gold cap is not
    /// exceeded. A cap overrun takes the same message-and-close path as the main mission.
    /// </summary>
    void OnClickSubMissionGetReward()
    {
        int i32Kind = (int)((UIButtonEx)UIButton.current).data;

        bool bEnable = NrTSingleton<CSiegeRandomMission>.Instance.IsSiegeRandomMissionEnable(i32Kind);
        if (bEnable == false)
        {
            return;
        }

        if (NrTSingleton<CSiegeRandomMission>.Instance.IsOverMaxGold())
        {
            string strText = ValtaNix.NTextManager.Instance.GetText("System", "312");
            GlobalFunc.SetSystemMessage(strText, GameDef.eSYSTEM_MESSAGE_TYPE.ST_DBERR_OUT_OF_RANGE, 0);

            UIFormManager.Instance.CloseUIForm<NpcGuideDlg>("SoldierMakeGuide_New");
            return;
        }

        PROTOCOL.GAME.GS_SIEGE_RANDOM_MISSION_COMPLETE_REQ packet = new PROTOCOL.GAME.GS_SIEGE_RANDOM_MISSION_COMPLETE_REQ();
        packet.Kind = i32Kind;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_SIEGE_RANDOM_MISSION_COMPLETE_REQ, packet);
    }
    void OnClickSubMissionGo()
    {
        NrTSingleton<CSiegeRandomMission>.Instance.SiegeMissionGo();
    }

    /// <summary>
    /// Closes the lobby before opening the build-select form. The default tab is set before Open so
    /// the form opens on the treasure tab; OnClickMarket does the same with the runes tab.
    /// </summary>
    public void OnClickCashBuy()
    {
        Close();
        PVP_BuildSelectDlg dlg = UIFormManager.Instance.GetUIForm<PVP_BuildSelectDlg>(string.Empty, "UI Root (2D)");
        if (null != dlg)
        {
            dlg.SetDefaultTap(PVP_BuildSelectDlg.eTabType.TT_TREASURE);
            dlg.Open();
        }
    }

    public void OnClickResourceBuy()
    {
        Debug.Log("OnClickResourceBuy");
    }

    public void OnClickScoreBuy()
    {
        Debug.Log("OnClickScoreBuy");
        UIFormManager.Instance.OpenUIForm<ExploitBoostInfoDlg>("PVP_MyExploitBoostInfo", TsLoadRequest.LoadType.None, "UI Root (2D)");
    }

    /// <summary>
    /// Sets the user's chat-open flag first, then renders the chat list in full mode.
    /// </summary>
    public void OnClickOpenChat()
    {
        NrTSingleton<CUser>.Instance.IsChatOpen = true;
        ChatManager.Instance.RenderChatList(ChatManager.eChatMode.CM_FULL, true);
    }

    public void OnClickMarket()
    {
        Close();
        PVP_BuildSelectDlg dlg = UIFormManager.Instance.GetUIForm<PVP_BuildSelectDlg>(string.Empty, "UI Root (2D)");
        if (null != dlg)
        {
            dlg.SetDefaultTap(PVP_BuildSelectDlg.eTabType.TT_RUNES);
            dlg.Open();
        }
    }

    /// <summary>
    /// Both achievement notices are cleared after the open attempt, whether or not the form was
    /// found.
    /// </summary>
    public void OnClickAchievement()
    {
        PvPAchievementDlg dlg = UIFormManager.Instance.GetUIForm<PvPAchievementDlg>("questachievement_new3", "UI Root (2D)");
        if (null != dlg)
        {
            dlg.Open();
        }

        NrTSingleton<CPvPAchievement>.Instance.SetNotice(false);
        NrTSingleton<CAchievement>.Instance.SetNotice(false);
    }

    public void OnClickPVP()
    {
        UIFormManager.Instance.OpenUIForm<PVPContentsMenuDlg>(PVPContentsMenuDlg.FORM_NAME, TsLoadRequest.LoadType.None, "UI Root (2D)");
    }

    /// <summary>
    /// The badge is cleared before the rune inventory opens, so it is off as soon as the button is
    /// used.
    /// </summary>
    public void OnClickRuneBag()
    {
        SetRuneBagNotice(false);
        UIFormManager.Instance.GetUIForm<RunesInventoryDlg>(RunesInventoryDlg.UI_NAME, "UI Root (2D)").Open();
    }

    public void OnClickGeneralList()
    {
        UIFormManager.Instance.OpenUIForm<LobbyGeneralListDlg>(string.Empty, TsLoadRequest.LoadType.None, "UI Root (2D)");
    }

    public void OnClickFriend()
    {
        Debug.Log("OnClickFriend");
        UIFormManager.Instance.OpenUIForm<FriendDlg>(FriendDlg.FORM_NAME, TsLoadRequest.LoadType.None, "UI Root (2D)");
    }

    /// <summary>
    /// Toggles the extra menu grid that holds the friend, mail, settings, support, attendance and
    /// coupon buttons.
    /// </summary>
    public void OnClickOpenMenu()
    {
        this.bottomLeftCtrl.Etc_Grid_Obj.SetActive(!this.bottomLeftCtrl.Etc_Grid_Obj.activeSelf);
    }

    /// <summary>
    /// Hides this form and blurs the lobby camera before opening the ranking form. Show checks that
    /// form's visibility, so the lobby stays hidden while ranking is up.
    /// </summary>
    public void OnClickRanking()
    {
        Hide();
        LobbyCameraController lobbyCameraController = lobby.GetLobbyCamera();
        lobbyCameraController.SetBlur(true);

        UIFormManager.Instance.OpenUIForm<Ranking_TotalDlg>("Ranking_Total", TsLoadRequest.LoadType.None, "UI Root (2D)");
    }

    public void OnClickCoupon()
    {
        UIFormManager.Instance.OpenUIForm<CouponInputDlg>("couponinput", TsLoadRequest.LoadType.None, "UI Root (2D)");
    }

    public void OnClickCS()
    {
        NDebug.Log("---- OnClickCs() : ShowPlate");
        NrTSingleton<NPASDKManager>.Instance.ShowPlate();
    }

    public void OnClickAttendance()
    {
        UIFormManager.Instance.GetUIForm<AttendanceDlg>(string.Empty, "UI Root (2D)").Open();
    }

    public void OnClickGameSetting()
    {
        UIFormManager.Instance.OpenUIForm<GameSetting_NewDlg>(GameSetting_NewDlg.FORM_NAME, TsLoadRequest.LoadType.None, "UI Root (2D)");
    }

    /// <summary>
    /// Finds the framework object by name and stops if it has no MainFramework component, then
    /// calls NoticeView's open method.
    /// </summary>
    public void OnClickHP()
    {
        GameObject go = GameObject.Find("@MainFrameWork");
        MainFramework main = go.GetComponent<MainFramework>();

        if (null == main)
            return;

        NoticeView oNotice = new NoticeView();
        oNotice.OnOpenNaverCafe();
    }

    public void OnClickReport()
    {
        NrTSingleton<ClientLogic>.Instance.SetOTPRequestInfo(GameDef.eOTPRequestType.cSuddenDeath);
    }

    public void OnClickSiege()
    {
        lobby.OpenObjOtherDlg("test_record", null);
    }

    public void OnClickStrategy()
    {
        lobby.OpenObjOtherDlg("test_record2", null);
    }

    public void OnClickBattleRecord()
    {
        lobby.OpenBattleRecordDlg();
    }

    public void OnClickGuild()
    {
        lobby.OpenGuildDlg();
    }

    public void OnClickGeneral()
    {
        lobby.OpenGeneralInfoDlg(-1);
    }

    /// <summary>
    /// Flips the popup holding the achievement and leaderboard buttons. The current state is read
    /// with activeInHierarchy, so a popup under an inactive parent counts as off.
    /// </summary>
    public void OnClickGplayRoot()
    {
        bool isActive = bottomRightCtrl.Trans_GplayPopupRoot.gameObject.activeInHierarchy;
        bottomRightCtrl.Trans_GplayPopupRoot.gameObject.SetActive(!isActive);
    }

    public void OnClickGplay_Ach()
    {
        Debug.Log("OnClickGPlay_ACH");
        NrTSingleton<SocialServiceManager>.Instance.ShowAchievments();
    }

    public void OnClickGplay_LB()
    {
        Debug.Log("OnClickGPlay_LB");
        NrTSingleton<SocialServiceManager>.Instance.ShowLeaderboards();
    }

    /// <summary>
    /// UICallBackClose blurs the camera and closes this form. The roulette form's close callback
    /// then runs UICallBackBlurOpen, which clears the blur and reopens the lobby so Open's refresh
    /// runs again.
    /// </summary>
    public void OnClickRoulette()
    {
        UICallBackClose();

        RouletteDlg dlg = UIFormManager.Instance.OpenUIForm<RouletteDlg>(string.Empty, TsLoadRequest.LoadType.None, "UI Root (2D)");
        dlg.callBackCloseEvent = UICallBackBlurOpen;
    }

    /// <summary>
    /// A null object is ignored. Turning a notice on also restarts its bounce tween; turning it off
    /// only deactivates it. verticalAnimation chooses the vertical or the horizontal path.
    /// </summary>
    public void ShowNotice(GameObject obj, bool show, bool verticalAnimation = false )
    {
        if (obj == null)
            return;

        if (show)
        {
            obj.SetActive(true);

            SetAlarmAnimation(obj, verticalAnimation );
        }
        else
        {
            obj.SetActive(false);
        }
    }

    public void ShowAvailable(GameObject obj, bool show, int num)
    {
    }

    /// <summary>
    /// Builds an ease-out curve with slope 2 at the start and 0 at the end. Any existing
    /// TweenPosition is replaced by a new ping-pong tween of 0.5 seconds that ignores time scale,
    /// so it keeps moving while the game's time scale is zero. The vertical pair changes only y, by
    /// 60 - 41.3 = 18.7 units; the horizontal pair changes only x, by 61.04922 - 42.04922 = 19
    /// units.
    /// </summary>
    private void SetAlarmAnimation(GameObject go, bool isVertical = true)
    {
        if (null == go)
        {
            return;
        }

        AnimationCurve curveEaseOut = new AnimationCurve();
        curveEaseOut.AddKey(new Keyframe(0f, 0f, 2f, 2f));
        curveEaseOut.AddKey(new Keyframe(1f, 1f, 0f, 0f));

        // These are fixed local positions, so the notice object's own placement is overridden
        // while the tween runs.
        Vector3 vecFrom = isVertical ? new Vector3(-44.5f, 41.3f, 0f) : new Vector3(42.04922f, 21.51963f, 0f);
        Vector3 vecTo = isVertical ? new Vector3(-44.5f, 60f, 0f) : new Vector3(61.04922f, 21.51963f, 0f);

        TweenPosition tween = go.GetComponent<TweenPosition>();
        if (null != tween)
        {
            // DestroyImmediate removes the old tween at once, so the TweenPosition added next is
            // the only one on the object; a deferred destroy would leave both on it until the end
            // of the frame.
            GameObject.DestroyImmediate(tween);
        }
        tween = go.AddComponent<TweenPosition>();
        if (null != tween)
        {
            tween.animationCurve = curveEaseOut;
            tween.delay = 0f;
            tween.from = vecFrom;
            tween.to = vecTo;
            tween.style = UITweener.Style.PingPong;
            tween.duration = 0.5f;
            tween.ignoreTimeScale = true;
            tween.enabled = true;
        }
    }

    /// <summary>
    /// Writes cash, rice and exploit with the N0 format, which rounds to a whole number and groups
    /// thousands with the current culture's separator; for example, 1234567 becomes 1,234,567 under
    /// an English culture. Update_UserPoint later parses these same labels back.
    /// </summary>
    public void InvalidateUserData()
    {
        this.topRightCtrl.Cash_Label_Cash.text = string.Format("{0:N0}", NrTSingleton<CUser>.Instance.Cash);
        this.topRightCtrl.Resource_Label_Resource.text = string.Format("{0:N0}", NrTSingleton<CTerritory>.Instance.GetRice());
        this.topRightCtrl.Score_Label_ExploitScore.text = string.Format("{0:N0}", NrTSingleton<CUser>.Instance.Exploit);
    }

    private void OpenNoticeCheck()
    {
        CheckEvent();
        CheckMail();
        CheckChat();
        CheckMarket();
        CheckRanking();
        CheckAchieve();
        CheckFriend();
        CheckRoulette();
    }

    private void CheckEvent()
    {
        // The event alarm shows when there is at least one event info entry or at least one
        // ranking event state.
        bool isActive = (0 < NrTSingleton<EventInfoManager>.Instance.GetCount()) || (0 < RankingEventManager.Instance.GetStateCnt());
        ShowAlarmButton(eAlarmType.EVENT, isActive);
    }

    /// <summary>
    /// One mail flag drives three things: the top-left badge with a horizontal bounce, the
    /// bottom-left menu badge with a vertical bounce, and the mail alarm row.
    /// </summary>
    private void CheckMail()
    {
        bool isActive = NrTSingleton<MailDetector>.Instance.getMailNum() > 0 ? true : false;
        ShowNotice(topLeftCtrl.BtnMail_Notice_Obj, isActive, false);
        ShowNotice(bottomLeftCtrl.Button_Mail_Notice_Obj, isActive, true);
        ShowAlarmButton(eAlarmType.MAIL_BOX, isActive);
    }

    public void CheckChat()
    {
        // The chat badge shows while the chat manager reports at least one chat to check.
        bool isActive = (ChatManager.Instance.GetChatCheckCnt() > 0) ? true : false;

        ShowNotice(bottomLeftCtrl.Btn_OpenChat_Notice_Obj, isActive, false);
    }

    private void CheckMarket()
    {
    }

    /// <summary>
    /// Turns the ranking badge on when a ranking reward exists and has not been collected; this
    /// method never turns it off.
    /// </summary>
    private void CheckRanking()
    {
        if (NrTSingleton<RankingRewardManager>.Instance.IsExistRankingReward() && false == NrTSingleton<RankingRewardManager>.Instance.IsCompleteGetRankingReward())
        {
            SetRankingRewardNotice(true);
        } 
    }

    private void CheckAchieve()
    {
    }

    private void CheckFriend()
    {
    }

    /// <summary>
    /// Each spare count is the roulette's ticket total minus GetTicketCost(). The badge shows when
    /// either count is zero or more; for example, 3 tickets at a cost of 3 gives 0, which shows it.
    /// </summary>
    public void CheckRoulette()
    {
        int nSpin = NrTSingleton<CUser>.Instance.roulette_Normal.TicketTotalNum - NrTSingleton<CUser>.Instance.roulette_Normal.GetTicketCost();
        int nSpecial = NrTSingleton<CUser>.Instance.roulette_Special.TicketTotalNum - NrTSingleton<CUser>.Instance.roulette_Special.GetTicketCost();

        bool isActive = nSpin >= 0 || nSpecial >= 0 ? true : false;

        ShowNotice(topLeftCtrl.ObjRouletteNotice, isActive, false);
    }

    /// <summary>
    /// Captures the row layout from the two mission rows' positions before anything restacks them,
    /// then registers the four alarm objects. The ContainsKey guards make a repeated call keep the
    /// objects registered first.
    /// </summary>
    void SetAlarmControl()
    {
        // Needs both mission transforms to have been found under the top-left button grid; the
        // constructor leaves them null when the children are absent.
        _alarmBasePos = topLeftCtrl._transMainMission.transform.localPosition;
        _alarmAddHeight = topLeftCtrl._transSubMission.transform.localPosition.y - topLeftCtrl._transMainMission.transform.localPosition.y;        

        if (!_alarmList.ContainsKey(eAlarmType.SIEGE_MISSION))
        {
            _alarmList.Add(eAlarmType.SIEGE_MISSION, topLeftCtrl._transMainMission.gameObject);
        }
        if (!_alarmList.ContainsKey(eAlarmType.SIEGE_RANDOM_MISSION))
        {
            _alarmList.Add(eAlarmType.SIEGE_RANDOM_MISSION, topLeftCtrl._transSubMission.gameObject);
        }
        if (!_alarmList.ContainsKey(eAlarmType.EVENT))
        {
            _alarmList.Add(eAlarmType.EVENT, topLeftCtrl.BtnEvent_Obj);
        }
        if (!_alarmList.ContainsKey(eAlarmType.MAIL_BOX))
        {
            _alarmList.Add(eAlarmType.MAIL_BOX, topLeftCtrl.BtnMail_Obj);
        }
    }

    /// <summary>
    /// Unknown kinds and null objects are ignored. Otherwise the object's visibility is set and the
    /// whole stack is laid out again, so callers need no separate restack.
    /// </summary>
    public void ShowAlarmButton(eAlarmType alarmType, bool isShow)
    {
        if (!_alarmList.ContainsKey(alarmType))
        {
            return;
        }
        GameObject alarmObject = _alarmList[alarmType];
        if (null == alarmObject)
        {
            return;
        }

        alarmObject.gameObject.SetActive(isShow);

        UpdateAlarmButton();
    }

    /// <summary>
    /// Puts each active alarm object one step below the previous one and keeps its x and z. For
    /// example, with base y 100, step -60, the main mission hidden and the others active, sub goes
    /// to 100, event to 40 and mail to -20. Inactive objects keep their old position and take no
    /// slot; while the form itself is inactive, activeInHierarchy is false for all of them and
    /// nothing moves.
    /// </summary>
    private void UpdateAlarmButton()
    {
        int indexPos = 0;
        foreach (eAlarmType key in _alarmList.Keys)
        {
            GameObject alarmObject = _alarmList[key];
            if (null == alarmObject)
            {
                continue;
            }

            if (!alarmObject.gameObject.activeInHierarchy)
            {
                continue;
            }

            Vector3 vecLocalPos = alarmObject.transform.localPosition;
            vecLocalPos.y = _alarmBasePos.y + (_alarmAddHeight * indexPos);
            alarmObject.transform.localPosition = vecLocalPos;

            ++indexPos;
        }        
    }

    /// <summary>
    /// Change time last seen from the menu notice manager. It starts at 0, so the first Update
    /// refreshes unless the manager also reports 0.
    /// </summary>
    float menunotice_lastest_changed;
    /// <summary>
    /// Skips the work unless the manager's latest-change time differs from the stored one.
    /// Otherwise it walks the enum values 0 through 10 by integer cast and applies only EVENT and
    /// MAIL; other types are not shown by this form.
    /// </summary>
    void Update_MenuNotice()
    {
        if (menunotice_lastest_changed == NrTSingleton<MenuNoticeManager>.Instance.get_time_latest_changed()) return;
        menunotice_lastest_changed = NrTSingleton<MenuNoticeManager>.Instance.get_time_latest_changed();

        int max = 11;

        for (int i = 0; i < max; i++)
        {
            MenuNoticeManager.eNoticeType eType = (MenuNoticeManager.eNoticeType)i;
            bool bActive = NrTSingleton<MenuNoticeManager>.Instance.get_menu_notice(eType);

            switch (eType)
            {
                case MenuNoticeManager.eNoticeType.EVENT:
                    if (null != topLeftCtrl.BtnEvent_Notice_Obj)
                    {
                        topLeftCtrl.BtnEvent_Notice_Obj.SetActive(bActive);
                        // SetActive is repeated inside ShowNotice; the ShowNotice call is what
                        // restarts the bounce tween when the badge turns on.
                        ShowNotice(topLeftCtrl.BtnEvent_Notice_Obj, bActive, false);
                    }
                    break;
                case MenuNoticeManager.eNoticeType.MAIL:
                    if (null != topLeftCtrl.BtnMail_Notice_Obj)
                    {
                        topLeftCtrl.BtnMail_Notice_Obj.SetActive(bActive);
                        ShowNotice(topLeftCtrl.BtnMail_Notice_Obj, bActive, false);

                        bottomLeftCtrl.Button_Mail_Notice_Obj.SetActive(bActive);
                        ShowNotice(bottomLeftCtrl.Button_Mail_Notice_Obj, bActive, true);
                    }
                    
                    break;
            }
        }
    }

    /// <summary>
    /// A count of zero or less hides both the mail alarm row and the top-left mail badge; any
    /// positive count shows both.
    /// </summary>
    public void ShowGetMailCount(int getMailCount)
    {
        bool bVisible = getMailCount <= 0 ? false : true;

        ShowAlarmButton(eAlarmType.MAIL_BOX, bVisible);
        topLeftCtrl.BtnMail_Notice_Obj.gameObject.SetActive(bVisible);
    }
    
    /// <summary>
    /// Compares each label's parsed number with the live value and rewrites the label only when
    /// they differ, so a label changed elsewhere is corrected within a frame. For example, "12,500"
    /// has its commas stripped to 12500; if Cash is 12600, the label becomes "12,600", because "n0"
    /// is the same format as N0.
    /// </summary>
    private void Update_UserPoint()
    {
        string strGold = topRightCtrl.Cash_Label_Cash.text.Replace(",", string.Empty);
        string strFood = topRightCtrl.Resource_Label_Resource.text.Replace(",", string.Empty);
        string strContribution = topRightCtrl.Score_Label_ExploitScore.text.Replace(",", string.Empty);

        int i32Gold = 0;
        int i32Food = 0;
        int i32Contribution = 0;

        // An empty label parses as 0, so when the live value is also 0 an empty label stays empty.
        if (string.Empty != strGold)
        {
            // The label was formatted with the current culture, so its group separators are
            // accepted here whatever character that culture uses.
            i32Gold = int.Parse(strGold, NumberStyles.Integer | NumberStyles.AllowThousands);
        }
        if (string.Empty != strFood)
        {
            i32Food = int.Parse(strFood, NumberStyles.Integer | NumberStyles.AllowThousands);
        }
        if (string.Empty != strContribution)
        {
            i32Contribution = int.Parse(strContribution, NumberStyles.Integer | NumberStyles.AllowThousands);
        }

        if (NrTSingleton<CUser>.Instance.Cash != i32Gold)
        {
            topRightCtrl.Cash_Label_Cash.text = NrTSingleton<CUser>.Instance.Cash.ToString("n0");
        }
        if (NrTSingleton<CTerritory>.Instance.GetRice() != i32Food)
        {
            topRightCtrl.Resource_Label_Resource.text = NrTSingleton<CTerritory>.Instance.GetRice().ToString("n0");
        }
        if (NrTSingleton<CUser>.Instance.Exploit != i32Contribution)
        {
            topRightCtrl.Score_Label_ExploitScore.text = NrTSingleton<CUser>.Instance.Exploit.ToString("n0");
        }
    }

    /// <summary>
    /// Earliest Time.time at which the memory readout may refresh again; each refresh sets it to
    /// the current time plus 10 seconds.
    /// </summary>
    float lastMemoryTime = 0f;
    /// <summary>
    /// Works only while HashLogWrite is on and then at most once every 10 seconds of Time.time. The
    /// wait restarts before the roulette check, so while the roulette form is active the refresh is
    /// skipped and the next try comes 10 seconds later. The labels change only while the Unity
    /// memory label is active.
    /// </summary>
    private void Update_CheckMemory()
    {
        if (NrTSingleton<CUser>.Instance.HashLogWrite == false)
        {
            return;
        }

        if (Time.time < lastMemoryTime)
        {
            return;
        }
        lastMemoryTime = Time.time + 10f;

        RouletteDlg rouletteDlg = UIFormManager.Instance.FindUIForm<RouletteDlg>(string.Empty);
        if (rouletteDlg != null)
        {
            if (rouletteDlg.gameObject.activeSelf == true)
            {
                return;
            }
        }
        
        if (topRightCtrl.label_MemoryUnity.gameObject.activeSelf == true)
        {
            long totalmemory = 0;
            long unitymemory = 0;

            totalmemory = NrTSingleton<NrUtilManager>.Instance.getNrUtil().GetAppMemory();
            unitymemory = MemoryByUnity.GetObjectTypeTotalMemory();

            string strPSSMemory = string.Format("PssMemory : {0}", totalmemory);
            topRightCtrl.label_MemoryPss.text = strPSSMemory;

            strPSSMemory = string.Format("UnityMemory : {0}", unitymemory);
            topRightCtrl.label_MemoryUnity.text = strPSSMemory;
        }
    }

    /// <summary>
    /// Last seen activeSelf of each bottom-left grid child, indexed the same way as BtnGridList and
    /// sized in Init.
    /// </summary>
    bool[] bottomLeftGridActive;
    /// <summary>
    /// Nothing happens while the bottom-left panel is inactive in the hierarchy. Any child whose
    /// activeSelf changed since the last check sets the flag, and a single Reposition then closes
    /// the gaps. For example, hiding the rune bag button flips one entry from true to false and
    /// repositions once.
    /// </summary>
    void Update_BottomLeftGridCheck()
    {
        if (bottomLeftCtrl.Obj.activeInHierarchy == false)
        {
            return;
        }

        bool isRepositon = false;

        for (int i = 0; i < bottomLeftGridActive.Length; i++)
        {
            bool active = bottomLeftCtrl.BtnGridList[i].activeSelf;
            if (bottomLeftGridActive[i] != active)
            {
                isRepositon = true;
                bottomLeftGridActive[i] = active;
            }
        }
        if (isRepositon == true)
        {
            bottomLeftCtrl.Grid_BtnGrid.Reposition();
        }
    }

    bool[] topLeftGridActive;
    /// <summary>
    /// Same check as the bottom-left grid. The top-left grid's children include the mission rows
    /// and the event, mail and roulette buttons, so showing or hiding any of them repositions the
    /// grid.
    /// </summary>
    void Update_TopLeftGridCheck()
    {
        if (topLeftCtrl.Obj.activeInHierarchy == false)
        {
            return;
        }

        bool isRepositon = false;

        for (int i = 0; i < topLeftGridActive.Length; i++)
        {
            bool active = topLeftCtrl.BtnGridList[i].activeSelf;
            if (topLeftGridActive[i] != active)
            {
                isRepositon = true;
                topLeftGridActive[i] = active;
            }
        }
        if (isRepositon == true)
        {
            topLeftCtrl.GridBtnGrid.Reposition();
        }
    }

    /// <summary>
    /// Blurs the lobby camera before closing, so the blur is already on when the next form covers
    /// the lobby.
    /// </summary>
    void UICallBackClose()
    {
        lobby.SetCameraBlur(true);
        Close();
    }

    /// <summary>
    /// Reverse of UICallBackClose: clears the blur, then reopens this form, which runs the full
    /// refresh in Open.
    /// </summary>
    void UICallBackBlurOpen()
    {
        lobby.SetCameraBlur(false);
        Open();
    }

    /// <summary>
    /// Wraps the TopLeft child: name labels, the button grid, the event, mail and roulette buttons,
    /// and the two mission rows, all found by child name. Every notice badge here starts hidden.
    /// </summary>
    public class TopLeftCtrl
    {
        public TopLeftCtrl(GameObject uiObject)
        {
            Transform form = NkUtil.GetChildNoRecursive(uiObject.transform, "TopLeft");
            this.Obj = form.gameObject;

            // 이름
            this.Name_Obj = NkUtil.GetChildNoRecursive(form, "Name").gameObject;
            Transform tsf = this.Name_Obj.transform;
            
            UIForm.BindControl<UILabel>(tsf, ref this.Name_Label_Name, "Label_Name");
            UIForm.BindControl<UILabel>(tsf, ref this.Name_Label_GuildName, "Label_GuildName");

            this.BtnGrid_Obj = NkUtil.GetChildNoRecursive(form, "BtnGrid").gameObject;
            Transform btnTf = this.BtnGrid_Obj.transform;
            UIForm.BindControl<UIGrid>(btnTf, ref this.GridBtnGrid, "BtnGrid");

            Transform btnEvent_Tf = NkUtil.GetChildNoRecursive(btnTf, "Btn_Event");
            this.BtnEvent_Obj = btnEvent_Tf.gameObject;
            UIForm.BindControl<UIButtonEx>(btnEvent_Tf, ref this.BtnEvent_Button, "Btn_Event");
            UIForm.BindControl<UILabel>(btnEvent_Tf, ref this.BtnEvent_Label_Title, "Label_Title");
            BtnEvent_Notice_Obj = NkUtil.GetChildNoRecursive(btnEvent_Tf, "Notice").gameObject;
            this.BtnEvent_Notice_Obj.SetActive(false);

            Transform btnMail_Tf = NkUtil.GetChildNoRecursive(btnTf, "Btn_Mail");
            this.BtnMail_Obj = btnMail_Tf.gameObject;
            UIForm.BindControl<UIButtonEx>(btnMail_Tf, ref this.BtnMail_Button, "Btn_Mail");
            UIForm.BindControl<UILabel>(btnMail_Tf, ref this.BtnMail_Label_Title, "Label_Title");
            this.BtnMail_Notice_Obj = NkUtil.GetChildNoRecursive(btnMail_Tf, "Notice").gameObject;
            this.BtnMail_Notice_Obj.SetActive(false);

            Transform buttonRoulette = NkUtil.GetChildNoRecursive(btnTf, "Btn_Roulette");
            UIForm.BindControl<UIButtonEx>(buttonRoulette, ref this.BtnRoulette, "Btn_Roulette");
            this.ObjRouletteNotice = NkUtil.GetChildNoRecursive(buttonRoulette, "Notice").gameObject;
            this.ObjRouletteNotice.SetActive(false);


            // 시장통 메인 퀘스트
            _transMainMission = NkUtil.GetChildNoRecursive(btnTf, "MainMission");
            // Bindings inside the mission rows are guarded by null checks, so an absent child
            // leaves only its own fields null.
            if (null != _transMainMission)
            {
                _transMainMissionButtonShow = NkUtil.GetChildNoRecursive(_transMainMission, "Button_Show");
                if (null != _transMainMission)
                {
                    UIForm.BindControl<UIButtonEx>(_transMainMissionButtonShow, ref _buttonMainMissionShow, "Sprite_Icon");
                }
                _transMainMissionButtonHide = NkUtil.GetChildNoRecursive(_transMainMission, "Button_Hide");
                if (null != _transMainMissionButtonHide)
                {
                    UIForm.BindControl<UIButtonEx>(_transMainMissionButtonHide, ref _buttonMainMissionHide, "Sprite_Icon");
                }

                _transMainMissionButtonText = NkUtil.GetChildNoRecursive(_transMainMission, "Button_Text");
                if (null != _transMainMissionButtonText)
                {
                    UIForm.BindControl<UIButtonEx>(_transMainMissionButtonText, ref _buttonMainMissionText, "Label_MissionTextBg");
                    UIForm.BindControl<UILabel>(_transMainMissionButtonText, ref _labelMainMissionText, "Label_MissionText");
                    UIForm.BindControl<UILabel>(_transMainMissionButtonText, ref _labelMainMissionTextNum, "Label_MissionTextNum");
                }

                _transMainMissionButtonGetReward = NkUtil.GetChildNoRecursive(_transMainMission, "Button_GetReward");
                if (null != _transMainMissionButtonGetReward)
                {
                    UIForm.BindControl<UIButtonEx>(_transMainMissionButtonGetReward, ref _buttonMainMissionGetReward, "Sprite_Reward");
                }

                _transMainMissionButtonGo = NkUtil.GetChildNoRecursive(_transMainMission, "Button_GoMission");
                if (null != _transMainMissionButtonGo)
                {
                    UIForm.BindControl<UIButtonEx>(_transMainMissionButtonGo, ref _buttonMainMissionGo, "Sprite_Go");
                }
            }

            // 시장통 랜덤 퀘스트
            _transSubMission = NkUtil.GetChildNoRecursive(btnTf, "SubMission");
            if (null != _transSubMission)
            {
                _transSubMissionButtonShow = NkUtil.GetChildNoRecursive(_transSubMission, "Button_Show");
                if (null != _transSubMissionButtonShow)
                {
                    UIForm.BindControl<UIButtonEx>(_transSubMissionButtonShow, ref _buttonSubMissionShow, "Sprite_Icon");
                }
                _transSubMissionButtonHide = NkUtil.GetChildNoRecursive(_transSubMission, "Button_Hide");
                if (null != _transSubMissionButtonHide)
                {
                    UIForm.BindControl<UIButtonEx>(_transSubMissionButtonHide, ref _buttonSubMissionHide, "Sprite_Icon");
                }

                _transSubMissionButtonText = NkUtil.GetChildNoRecursive(_transSubMission, "Button_Text");
                if (null != _transSubMissionButtonText)
                {
                    UIForm.BindControl<UIButtonEx>(_transSubMissionButtonText, ref _buttonSubMissionText, "Label_MissionTextBg");
                    UIForm.BindControl<UILabel>(_transSubMissionButtonText, ref _labelSubMissionText, "Label_MissionText");
                    UIForm.BindControl<UILabel>(_transSubMissionButtonText, ref _labelSubMissionTextNum, "Label_MissionTextNum");
                }

                _transSubMissionButtonGetReward = NkUtil.GetChildNoRecursive(_transSubMission, "Button_GetReward");
                if (null != _transSubMissionButtonGetReward)
                {
                    UIForm.BindControl<UIButtonEx>(_transSubMissionButtonGetReward, ref _buttonSubMissionGetReward, "Sprite_Reward");
                    // The random row's Get Reward and Go buttons start hidden. The main row's are
                    // left as authored until ShowMainMissionText sets them.
                    _transSubMissionButtonGetReward.gameObject.SetActive(false);
                }

                _transSubMissionButtonGo = NkUtil.GetChildNoRecursive(_transSubMission, "Button_GoMission");
                if (null != _transSubMissionButtonGo)
                {
                    UIForm.BindControl<UIButtonEx>(_transSubMissionButtonGo, ref _buttonSubMissionGo, "Sprite_Go");
                    _transSubMissionButtonGo.gameObject.SetActive(false);
                }
            }

            // Records every direct child of the grid in child order, mission rows included, for
            // Update_TopLeftGridCheck.
            this.BtnGridList = new GameObject[btnTf.childCount];
            for (int i = 0; i < this.BtnGridList.Length; i++)
            {
                this.BtnGridList[i] = btnTf.GetChild(i).gameObject;
            }
        }

        public void Initialize()
        {
            // Fills the character name from the user singleton; the guild name label is bound but
            // not set here.
            this.Name_Label_Name.text = NrTSingleton<CUser>.Instance.CharName;
        }

        public void Release()
        {
        }

        public GameObject Obj;

        public GameObject Name_Obj;
        public UILabel Name_Label_Name;
        public UILabel Name_Label_GuildName;

        public GameObject BtnGrid_Obj;

        public UIGrid GridBtnGrid;

        public GameObject BtnEvent_Obj;
        public UIButtonEx BtnEvent_Button;
        public GameObject BtnEvent_Notice_Obj;
        public UILabel BtnEvent_Label_Title;

        public GameObject BtnMail_Obj;
        public UIButtonEx BtnMail_Button;
        public GameObject BtnMail_Notice_Obj;
        public UILabel BtnMail_Label_Title;

        public UIButtonEx BtnRoulette;
        public GameObject ObjRouletteNotice;

        public GameObject[] BtnGridList;

        // 시장통 메인퀘스트
        public Transform        _transMainMission;
        public Transform        _transMainMissionButtonShow;
        public Transform        _transMainMissionButtonHide;
        public Transform        _transMainMissionButtonText;
        public Transform        _transMainMissionButtonGetReward;
        public Transform        _transMainMissionButtonGo;
        public UIButtonEx       _buttonMainMissionShow;
        public UIButtonEx       _buttonMainMissionHide;
        public UIButtonEx       _buttonMainMissionText;
        public UIButtonEx       _buttonMainMissionGetReward;
        public UIButtonEx       _buttonMainMissionGo;
        public UILabel          _labelMainMissionText;
        public UILabel          _labelMainMissionTextNum;

        // 시장통 랜덤퀘스트
        public Transform        _transSubMission;
        public Transform        _transSubMissionButtonShow;
        public Transform        _transSubMissionButtonHide;
        public Transform        _transSubMissionButtonText;
        public Transform        _transSubMissionButtonGetReward;
        public Transform        _transSubMissionButtonGo;
        public UIButtonEx       _buttonSubMissionShow;
        public UIButtonEx       _buttonSubMissionHide;
        public UIButtonEx       _buttonSubMissionText;
        public UIButtonEx       _buttonSubMissionGetReward;
        public UIButtonEx       _buttonSubMissionGo;
        public UILabel          _labelSubMissionText;
        public UILabel          _labelSubMissionTextNum;
    }

    /// <summary>
    /// Wraps the TopRight child: the cash, resource and score counters with their buy buttons, a
    /// memory readout, and an optional linkage button.
    /// </summary>
    public class TopRightCtrl
    {
        public TopRightCtrl(GameObject uiObject)
        {
            Transform form = NkUtil.GetChildNoRecursive(uiObject.transform, "TopRight");
            this.Obj = form.gameObject;

            Transform gold_Tf = NkUtil.GetChildNoRecursive(form, "Cash");
            this.Cash_Obj = gold_Tf.gameObject;
            UIForm.BindControl<UILabel>(gold_Tf, ref this.Cash_Label_Cash, "Label_Cash");
            UIForm.BindControl<UIButton>(gold_Tf, ref this.Cash_BuyButton, "BuyButton");

            Transform food_Tf = NkUtil.GetChildNoRecursive(form, "Resource");
            this.Resource_Obj = food_Tf.gameObject;
            UIForm.BindControl<UILabel>(food_Tf, ref this.Resource_Label_Resource, "Label_Resource");
            UIForm.BindControl<UIButton>(food_Tf, ref this.Resource_BuyButton, "BuyButton");
            UIForm.BindControl<UISlider>(food_Tf, ref this.Resource_Sld, "ProgressBar_Resource1");
            // The resource progress bar starts empty; nothing in this form moves it later.
            this.Resource_Sld.value = 0f;            

            Transform contribution_Tf = NkUtil.GetChildNoRecursive(form, "Score");
            this.Resource_Obj = contribution_Tf.gameObject;
            UIForm.BindControl<UILabel>(contribution_Tf, ref this.Score_Label_ExploitScore, "Label_ExploitScore");
            UIForm.BindControl<UIButton>(contribution_Tf, ref this.Score_BuyButton, "BuyButton");

            Transform memory_Tf = NkUtil.GetChildNoRecursive(form, "Check_Memory");
            UIForm.BindControl<UILabel>(memory_Tf, ref this.label_MemoryPss, "Label_MemoryPSS");
            UIForm.BindControl<UILabel>(memory_Tf, ref this.label_MemoryUnity, "Label_MemoryUnity");

            // This only turns the readout on when HashLogWrite is set; otherwise it keeps whatever
            // state it was authored with.
            if (NrTSingleton<CUser>.Instance.HashLogWrite)
            {
                memory_Tf.gameObject.SetActive(true);
            }            

            var temp = form.transform.Find("linkage");
            if (temp != null)
            {
                // The linkage button is shown only for guest logins. Its click is bound to the SDK
                // manager's certification call only in that case, and it is hidden otherwise.
                bool isActive = NrTSingleton<NPASDKManager>.Instance.GetNPLoginType() == NPA.NPLoginType.NPLoginTypeGuest ? true : false;
                if (isActive == true)
                {
                    UIButton button = form.transform.Find("linkage/BuyButton").GetComponent<UIButton>();
                    UIForm.BindEvent(button, new EventDelegate.Callback(NrTSingleton<NPASDKManager>.Instance.Certification));
                }
                temp.gameObject.SetActive(isActive);
            }
        }

        public void Initialize()
        {
            // Hidden on every Init, whatever its authored state.
            this.Resource_BuyButton.gameObject.SetActive(false);
        }

        public void Release()
        {
        }

        public GameObject Obj;

        public GameObject Cash_Obj;
        public UILabel Cash_Label_Cash;
        public UIButton Cash_BuyButton;

        public GameObject Resource_Obj;
        public UILabel Resource_Label_Resource;
        public UIButton Resource_BuyButton;
        public UISlider Resource_Sld;

        public GameObject Score_Obj;
        public UILabel Score_Label_ExploitScore;
        public UIButton Score_BuyButton;

        public UILabel label_MemoryPss;
        public UILabel label_MemoryUnity;
    }

    /// <summary>
    /// Wraps the BottomLeft child: the chat button, the Btn_Grid menu buttons with their badges,
    /// and the EtcGrid opened by the menu toggle.
    /// </summary>
    public class BottomLeftCtrl
    {
        public BottomLeftCtrl(GameObject uiObject)
        {
            Transform form = NkUtil.GetChildNoRecursive(uiObject.transform, "BottomLeft");
            this.Obj = form.gameObject;
            
            // 채팅 열기 버튼
            Transform btnOpenChat_Tf = NkUtil.GetChildNoRecursive(form, "Btn_OpenChat");
            this.Btn_OpenChat_Obj = btnOpenChat_Tf.gameObject;
            UIForm.BindControl<UIButtonEx>(btnOpenChat_Tf, ref this.Btn_OpenChat_Button, "Btn_OpenChat");
            this.Btn_OpenChat_Notice_Obj = NkUtil.GetChildNoRecursive(btnOpenChat_Tf, "Notice").gameObject;
            this.Btn_OpenChat_Notice_Obj.SetActive(false);

            // 메뉴 버튼
            Transform btnGrid_Tf = NkUtil.GetChildNoRecursive(form, "Btn_Grid");
            this.Btn_Grid_Obj = btnGrid_Tf.gameObject;
            UIForm.BindControl<UIGrid>(btnGrid_Tf, ref Grid_BtnGrid, "Btn_Grid");

            Transform button_Achievement_Tf = NkUtil.GetChildNoRecursive(btnGrid_Tf, "Button_Achievement");
            this.Button_Achievement_Obj = button_Achievement_Tf.gameObject;
            UIForm.BindControl<UIButtonEx>(btnGrid_Tf, ref this.Button_Achievement_Button, "Button_Achievement");
            UIForm.BindControl<UILabel>(btnGrid_Tf, ref this.Button_Achievement_Label_BtnTitle, "Label_BtnTitle");
            this.Buttom_Achievement_Notice_Obj = NkUtil.GetChildNoRecursive(button_Achievement_Tf, "Notice").gameObject;
            this.Buttom_Achievement_Notice_Obj.SetActive(false);

            Transform button_Ranking_Tf = NkUtil.GetChildNoRecursive(btnGrid_Tf, "Button_Ranking");
            this.Button_Ranking_Obj = button_Ranking_Tf.gameObject;
            UIForm.BindControl<UIButtonEx>(btnGrid_Tf, ref this.Button_Ranking_Button, "Button_Ranking");
            UIForm.BindControl<UILabel>(btnGrid_Tf, ref this.Button_Ranking_Label_BtnTitle, "Label_BtnTitle");
            this.Button_Ranking_Notice_Obj = NkUtil.GetChildNoRecursive(button_Ranking_Tf, "Notice").gameObject;
            this.Button_Ranking_Notice_Obj.SetActive(false);
            
            this.Trans_PvpContents = NkUtil.GetChildNoRecursive(btnGrid_Tf, "Button_PvpContents");
            UIForm.BindControl<UIButton>(btnGrid_Tf, ref this.Btn_PvpContents, "Button_PvpContents");

            Transform buttonRunesBag = NkUtil.GetChildNoRecursive(btnGrid_Tf, "Button_RunesBag");
            UIForm.BindControl<UIButton>(btnGrid_Tf, ref this.Btn_Runes_Bag, "Button_RunesBag");
            // The rune bag and general list buttons are forced active here, so they count as
            // active in the first grid check.
            buttonRunesBag.gameObject.SetActive( true );
            this.Button_Runes_Bag_Notice_Obj = NkUtil.GetChildNoRecursive(buttonRunesBag, "Notice").gameObject;
            this.Button_Runes_Bag_Notice_Obj.SetActive(false);

            Transform buttonGeneralList = NkUtil.GetChildNoRecursive(btnGrid_Tf, "Button_GeneralList");
            UIForm.BindControl<UIButtonEx>( btnGrid_Tf, ref this.Btn_General_list, "Button_GeneralList" );
            buttonGeneralList.gameObject.SetActive( true );
            this.Button_GeneralList_Notice_Obj = NkUtil.GetChildNoRecursive(buttonGeneralList, "Notice").gameObject;
            this.Button_GeneralList_Notice_Obj.SetActive(false);
            
            // 메뉴 확장 버튼
            UIForm.BindControl<UIButtonEx>(form, ref this.Button_Menu, "Button_Menu");

            // EtcGrid is found with a different lookup helper from the rest of this constructor.
            Transform button_Menu_Tf = NkUtil.GetChild(form, "EtcGrid");
            this.Etc_Grid_Obj = button_Menu_Tf.gameObject;

            Transform button_Friend_Tf = NkUtil.GetChildNoRecursive(button_Menu_Tf, "Button_Friend");
            this.Button_Friend_Obj = button_Friend_Tf.gameObject;
            UIForm.BindControl<UIButtonEx>(button_Friend_Tf, ref this.Button_Friend_Button, "Button_Friend");
            UIForm.BindControl<UILabel>(button_Friend_Tf, ref this.Button_Friend_Label_BtnTitle, "Label_BtnTitle");
            this.Button_Friend_Notice_Obj = NkUtil.GetChildNoRecursive(button_Friend_Tf, "Notice").gameObject;
            this.Button_Friend_Notice_Obj.SetActive(false);

            Transform button_Mail_Tf = NkUtil.GetChildNoRecursive(button_Menu_Tf, "Button_Mail");
            this.Button_Mail_Obj = button_Mail_Tf.gameObject;
            UIForm.BindControl<UIButtonEx>(button_Mail_Tf, ref this.Button_Mail_Button, "Button_Mail");
            UIForm.BindControl<UILabel>(button_Mail_Tf, ref this.Button_Mail_Label_BtnTitle, "Label_BtnTitle");
            this.Button_Mail_Notice_Obj = NkUtil.GetChildNoRecursive(button_Mail_Tf, "Notice").gameObject;
            this.Button_Mail_Notice_Obj.SetActive(false);

            Transform button_GameSetting_Tf = NkUtil.GetChildNoRecursive(button_Menu_Tf, "Button_GameSetting");
            this.Button_GameSetting_Obj = button_GameSetting_Tf.gameObject;
            UIForm.BindControl<UIButtonEx>(button_GameSetting_Tf, ref this.Button_GameSetting_Button, "Button_GameSetting");
            UIForm.BindControl<UILabel>(button_GameSetting_Tf, ref this.Button_GameSetting_Label_BtnTitle, "Label_BtnTitle");

            Transform button_CS_Tf = NkUtil.GetChildNoRecursive(button_Menu_Tf, "Button_CS");
            this.Button_CS_Obj = button_CS_Tf.gameObject;
            UIForm.BindControl<UIButtonEx>(button_CS_Tf, ref this.Button_CS_Button, "Button_CS");
            UIForm.BindControl<UILabel>(button_CS_Tf, ref this.Button_CS_Label_BtnTitle, "Label_BtnTitle");

            Transform button_Attendence_Tf = NkUtil.GetChildNoRecursive(button_Menu_Tf, "Button_attendence");
            this.Go_Attendance = button_Attendence_Tf.gameObject;
            UIForm.BindControl<UIButtonEx>(button_Attendence_Tf, ref this.Btn_Attendance, "Button_attendence");

            var button_Coupon_Tf = NkUtil.GetChildNoRecursive(button_Menu_Tf, "Button_Coupon");
            this.Button_Coupon_Obj = button_Coupon_Tf.gameObject;
            UIForm.BindControl<UIButton>(button_Coupon_Tf, ref this.Button_Coupon_Button, "Button_Coupon");
            UIForm.BindControl<UILabel>(button_Coupon_Tf, ref this.Button_Coupon_Label_BtnTitle, "Label_BtnTitle");

            // Only Btn_Grid's direct children are tracked for repositioning; the EtcGrid buttons
            // are not in this list.
            this.BtnGridList = new GameObject[btnGrid_Tf.childCount];
            for (int i = 0; i < this.BtnGridList.Length; i++)
            {
                this.BtnGridList[i] = btnGrid_Tf.GetChild(i).gameObject;
            }            
        }

        public void Initialize()
        {

        }

        public void Release()
        {
        }

        public GameObject Obj;

        public GameObject Btn_OpenChat_Obj;
        public UIButtonEx Btn_OpenChat_Button;
        public GameObject Btn_OpenChat_Notice_Obj;

        public GameObject Btn_Grid_Obj;
        public UIGrid Grid_BtnGrid;

        public GameObject Button_Ranking_Obj;
        public UIButtonEx Button_Ranking_Button;
        public UILabel Button_Ranking_Label_BtnTitle;
        public GameObject Button_Ranking_Notice_Obj;

        public GameObject Button_Runes_Bag_Notice_Obj;
        public GameObject Button_GeneralList_Notice_Obj;
        
        public GameObject Button_Achievement_Obj;
        public UIButtonEx Button_Achievement_Button;
        public UILabel Button_Achievement_Label_BtnTitle;
        public GameObject Buttom_Achievement_Notice_Obj;
        
        public Transform Trans_PvpContents;
        public UIButton Btn_PvpContents;

        public UIButton Btn_Runes_Bag;

        public UIButtonEx Btn_General_list;

        public UIButtonEx Button_Menu;

        public GameObject Etc_Grid_Obj;

        public GameObject Button_Friend_Obj;
        public UIButtonEx Button_Friend_Button;
        public UILabel Button_Friend_Label_BtnTitle;
        public GameObject Button_Friend_Notice_Obj;

        public GameObject Button_Mail_Obj;
        public UIButtonEx Button_Mail_Button;
        public GameObject Button_Mail_Notice_Obj;
        public UILabel Button_Mail_Label_BtnTitle;

        public GameObject Button_GameSetting_Obj;
        public UIButtonEx Button_GameSetting_Button;
        public UILabel Button_GameSetting_Label_BtnTitle;

        public GameObject Button_CS_Obj;
        public UIButtonEx Button_CS_Button;
        public UILabel Button_CS_Label_BtnTitle;

        public GameObject Go_Attendance;
        public UIButtonEx Btn_Attendance;

        public GameObject Button_Coupon_Obj;
        public UIButton Button_Coupon_Button;
        public UILabel Button_Coupon_Label_BtnTitle;

        public GameObject[] BtnGridList;
    }
    
    /// <summary>
    /// Wraps the BottomRight child: the market button with a hidden badge, a shop placement button
    /// that is always shown, and the social root with its main button and popup.
    /// </summary>
    public class BottomRightCtrl
    {
        public BottomRightCtrl( GameObject uiObject )
        {
            Transform form = NkUtil.GetChildNoRecursive(uiObject.transform, "BottomRight");
            this.Obj = form.gameObject;

            Transform btn_Market_Tf = NkUtil.GetChildNoRecursive(form, "Button_Market");
            this.Button_Market_Obj = btn_Market_Tf.gameObject;
            UIForm.BindControl<UIButton>(btn_Market_Tf, ref this.Button_Market_Button, "Button_Market");
            UIForm.BindControl<UILabel>(btn_Market_Tf, ref this.Button_Market_Label_BtnTitle, "Label_BtnTitle");
            this.Button_Market_Notice_Obj = NkUtil.GetChildNoRecursive(btn_Market_Tf, "Notice").gameObject;
            this.Button_Market_Notice_Obj.SetActive(false);

            var temp = form.transform.Find("Button_FiveRocks");
            UIButton BtnPvPfiveRocks_Tf = temp.GetComponent<UIButton>();
            // The placement button's click goes to OnClick5RocksPurchase on this wrapper, not to a
            // handler on the dialog.
            UIForm.BindEvent(BtnPvPfiveRocks_Tf, new EventDelegate.Callback(OnClick5RocksPurchase));
            temp.gameObject.SetActive(true);

            // G+
            Trans_GplayRoot = form.Find("Gplay");
            if (null != Trans_GplayRoot)
            {
                string strSpriteName = string.Empty;
                bool bVisible = false;

                strSpriteName = "gplay_main_icon";
                bVisible = NrTSingleton<NPASDKManager>.Instance.GetNPLoginType() == NPA.NPLoginType.NPLoginTypeGooglePlus;

                // The whole social root starts inactive, whatever the login type, while its main
                // button's sprite is set and the button itself is activated.
                Trans_GplayRoot.gameObject.SetActive(false);

                UIForm.BindControl<UIButton>(Trans_GplayRoot, ref Btn_GplayMain, "Gplay_Main_btn");
                if (null != Btn_GplayMain)
                {
                    UISlicedSprite sprite = Btn_GplayMain.gameObject.GetComponent<UISlicedSprite>();
                    if (null != sprite)
                    {
                        sprite.spriteName = strSpriteName;
                    }
                    Btn_GplayMain.gameObject.SetActive(true);
                }

                Trans_GplayPopupRoot = Trans_GplayRoot.Find("Gplay_popup");
                if (null != Trans_GplayPopupRoot)
                {
                    UIForm.BindControl<UIButton>(Trans_GplayPopupRoot, ref Btn_Ach, "Gplay_Ach_btn");
                    UIForm.BindControl<UIButton>(Trans_GplayPopupRoot, ref Btn_LB, "Gplay_LB_btn");
                    // The popup with the achievement and leaderboard buttons starts hidden;
                    // OnClickGplayRoot flips it.
                    Trans_GplayPopupRoot.gameObject.SetActive(false);
                }
            }
        }

        public void Initialize()
        {
        }

        public void Release()
        {
        }

        void OnClick5RocksPurchase()
        {
            // Sends a placement request with a fixed placement key and true as the second
            // argument.
            MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.Placement("Bundle_Shop", true);
        }

        public GameObject Obj;

        public GameObject Button_Market_Obj;
        public UIButton Button_Market_Button;
        public UILabel Button_Market_Label_BtnTitle;
        public GameObject Button_Market_Notice_Obj;

        public Transform Trans_GplayRoot;
        public UIButton Btn_GplayMain;

        public Transform Trans_GplayPopupRoot;
        public UIButton Btn_Ach;
        public UIButton Btn_LB;
    }

    /// <summary>
    /// Wraps the ChatDragPanel child, binding its chat text label and scroll bar by name.
    /// </summary>
    public class ChatDragPanelCtrl
    {
        public ChatDragPanelCtrl(GameObject uiObject)
        {
            Transform form = NkUtil.GetChildNoRecursive(uiObject.transform, "ChatDragPanel");
            this.Obj = form.gameObject;

            UIForm.BindControl<UILabel>(form, ref this.Label_ChatText, "Label_ChatText");
            UIForm.BindControl<UIProgressBar>(form, ref this.ScrollBar, "ScrollBar");
        }

        public void Initialize()
        {
        }

        public void Release()
        {
        }

        public GameObject Obj;

        public UILabel Label_ChatText;
        public UIProgressBar ScrollBar;
    }

    /// <summary>
    /// Keys for _alarmList, numbered from 0. The order in which SetAlarmControl adds them, not
    /// these values, decides the stacking order.
    /// </summary>
    public enum eAlarmType
    {
        SIEGE_MISSION = 0,
        SIEGE_RANDOM_MISSION,

        MAIL_BOX,
        EVENT,
    }
}
