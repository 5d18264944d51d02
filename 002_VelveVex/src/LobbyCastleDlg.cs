/*
 * Drives the castle page of the lobby. It binds three groups of UI controls, wires each button to
 * a handler, and keeps the labels for resources, protection and cooldown up to date. Every button
 * has two handlers: its own action, which first asks LobbyTutorial whether that button is enabled,
 * and OnHideSiegeMissionArrow, which hides the siege mission arrows. BindUIControls must run
 * before BindUIEvents and Init, because both use the control objects it creates. SetLobby must be
 * called before Next, Before or GoCastle is clicked, since those handlers use lobby directly. Open
 * and show_data set their widgets once, and Update refreshes the countdowns about every half
 * second while the page is visible.
 */
using System;
using UnityEngine;

public class LobbyCastleDlg : UIForm
{
    Lobby lobby;
    TopCtrl topCtrl;
    TopRightCtrl topRightCtrl;
    CenterCtrl centerCtrl;

    public static string UI_NAME = "Lobby_Castle";

    /// <summary>
    /// Time of the last update_data refresh. OpenInitialize seeds it, so the first refresh comes
    /// about 0.5 s after opening.
    /// </summary>
    float update_interval_time;

    /// <summary>
    /// Time of the last accepted gather click. It starts at 0, so any click within the first 3
    /// seconds of realtimeSinceStartup is ignored.
    /// </summary>
    float get_gold_check_term;

    public override void OpenInitialize()
    {
        base.OpenInitialize();
        // Fills in the attack cost and the protection widget once per open. update_data later
        // refreshes only the countdown text.
        show_data();

        update_interval_time = Time.realtimeSinceStartup;
    }

    public override void BindUIControls()
    {
        topCtrl = new TopCtrl(UIObject);
        topRightCtrl = new TopRightCtrl(UIObject);
        centerCtrl = new CenterCtrl(UIObject);
    }

    public override void BindUIEvents()
    {
        // OnHideSiegeMissionArrow is bound a second time to each of these buttons below, so any
        // click that reaches the handlers also hides the siege mission arrows, even when the
        // tutorial blocks the button's own action.
        UIForm.BindEvent(topRightCtrl.Button_Back, OnClickBack);
        UIForm.BindEvent(centerCtrl.Button_Btn_Next, OnClickNext);
        UIForm.BindEvent(centerCtrl.Button_Btn_Before, OnClickBefore);
        UIForm.BindEvent(centerCtrl.Conquest_Button, OnClickConquest);
        UIForm.BindEvent(centerCtrl.Story_Button, OnClickStory);
        UIForm.BindEvent(centerCtrl.UnitCondition_Button, OnClickUnitCondition);
        UIForm.BindEvent(centerCtrl.GetResource_Button, OnClickGetResource);
        UIForm.BindEvent(centerCtrl.GoCastle_Button, OnClickGoCastle);
        UIForm.BindEvent(centerCtrl.Attack_Button, OnClickAttack);

        UIForm.BindEvent(topRightCtrl.Button_Back, OnHideSiegeMissionArrow);
        UIForm.BindEvent(centerCtrl.Button_Btn_Next, OnHideSiegeMissionArrow);
        UIForm.BindEvent(centerCtrl.Button_Btn_Before, OnHideSiegeMissionArrow);
        UIForm.BindEvent(centerCtrl.Conquest_Button, OnHideSiegeMissionArrow);
        UIForm.BindEvent(centerCtrl.Story_Button, OnHideSiegeMissionArrow);
        UIForm.BindEvent(centerCtrl.UnitCondition_Button, OnHideSiegeMissionArrow);
        UIForm.BindEvent(centerCtrl.GetResource_Button, OnHideSiegeMissionArrow);
        UIForm.BindEvent(centerCtrl.GoCastle_Button, OnHideSiegeMissionArrow);
        UIForm.BindEvent(centerCtrl.Attack_Button, OnHideSiegeMissionArrow);
    }

    public override void Init()
    {
        topCtrl.Initialize();
        topRightCtrl.Initialize();
        centerCtrl.Initialize();
    }

    public override void Open()
    {
        base.Open();
        gameObject.transform.localScale = Vector3.one;

        // The coin effect is created at most once, under UIObject at the gather button's position,
        // and it is kept across later opens.
        if (centerCtrl.go_coin_eff == null)
        {
            centerCtrl.go_coin_eff = InstantObjectManager.Make("Prefabs/Effects/eff_ui_lobbycoin_reflect", GameobjGetResource().transform.position, -1.0f, UIObject);
        }

        int max_rice = NrTSingleton<CTerritory>.Instance.GetMaxResource(GameDef.eResourceType.RICE);
        int cur_rice = NrTSingleton<CTerritory>.Instance.GetRice();
        // Exact equality decides "full". For example, max 5000 and current 5000 hides the gather
        // title and shows the full sprite. This is checked only on open and is not refreshed in
        // Update.
        bool is_full_rice = (max_rice == cur_rice);
        centerCtrl.GetResource_Label_Title.gameObject.SetActive(!is_full_rice);
        centerCtrl.go_coin_full.SetActive(is_full_rice);
    }

    public override void Close()
    {
        base.Close();
    }

    public override void CloseProcess()
    {
        // The Release methods of all three control groups have empty bodies, so these calls do no
        // work.
        topCtrl.Release();
        topRightCtrl.Release();
        topCtrl.Release();

        // Other lobby dialogs are closed unless the lobby state is OpenStrategy, which Next and
        // Before request through OpenNextDlg just before they call Close. When lobby is null, this
        // step is skipped.
        if (lobby != null && lobby.GetLobbyState() != Lobby.eLobbyState.OpenStrategy)
        {
            lobby.CloseOtherDlg();
        }
    }

    public override void Update()
    {
        base.Update();

        // No refresh happens while the form or any of its parents is inactive.
        if (false == UIObject.activeInHierarchy)
            return;

        update_data();
    }

    public void SetLobby(Lobby _lobby)
    {
        lobby = _lobby;
    }

    void OnClickBack()
    {
        if (false == NrTSingleton<LobbyTutorial>.Instance.IsEnableObj(LobbyObj.eStrObj.Btn_CastleBack))
        {
            return;
        }

        Close();
    }

    void OnClickNext()
    {
        if (false == NrTSingleton<LobbyTutorial>.Instance.IsEnableObj(LobbyObj.eStrObj.Btn_CastleNext))
        {
            return;
        }

        // Next and Before both request the same OpenStrategy state before closing this page.
        lobby.OpenNextDlg(Lobby.eLobbyState.OpenStrategy);
        Close();
    }

    void OnClickBefore()
    {
        if (false == NrTSingleton<LobbyTutorial>.Instance.IsEnableObj(LobbyObj.eStrObj.Btn_CastleBefore))
        {
            return;
        }

        lobby.OpenNextDlg(Lobby.eLobbyState.OpenStrategy);
        Close();
    }

    void OnClickConquest()
    {
        if (false == NrTSingleton<LobbyTutorial>.Instance.IsEnableObj(LobbyObj.eStrObj.Btn_CastleConquest))
        {
            return;
        }

        long time = 0;
        NrTSingleton<ConquestWorker>.Instance.GetRemainTimeToStart(ref time);
        // A cooldown still running sends the click to the cash start. When the cooldown has run
        // out, the regular start is used, and only that path plays the conquest sound.
        if (time > 0)
        {
            NrTSingleton<ConquestWorker>.Instance.onclick_conquest_cash_start();
        }
        else
        {
			NrTSingleton<ConquestWorker>.Instance.onclick_conquest_start();
			AudioManager.Instance.PlayUI(this.UIObject.gameObject, "ETC/UI_SFX_CONQUEST_BUTTON", AudioManager.ePlayType.OVERLAP);
        }
    }

    void OnClickStory()
    {
        if (false == NrTSingleton<LobbyTutorial>.Instance.IsEnableObj(LobbyObj.eStrObj.Btn_CastleStory))
        {
            return;
        }

        NrTSingleton<QuestManager>.Instance.onclick_story_map(QuestManager.eQuestType.QT_SIEGE);
    }

    void OnClickUnitCondition()
    {
        if (false == NrTSingleton<LobbyTutorial>.Instance.IsEnableObj(LobbyObj.eStrObj.Btn_CastleUnitCondition))
        {
            return;
        }

        UIFormManager.Instance.OpenUIForm<UnitConditionDlg>("UnitCondition_New3", TsLoadRequest.LoadType.None, "UI Root (2D)");
        // Opening the unit condition form also closes SubMainDlg.
        UIFormManager.Instance.CloseUIForm<SubMainDlg>(string.Empty);
    }

    void OnClickGetResource()
    {
        if (false == NrTSingleton<LobbyTutorial>.Instance.IsEnableObj(LobbyObj.eStrObj.Btn_CastleGetResource))
        {
            return;
        }

        // This is a 3 second throttle, checked after the tutorial gate. For example, a click at
        // 100.0 is accepted, one at 101.5 is ignored, and one at 103.2 is accepted.
        if (Math.Abs(get_gold_check_term - Time.realtimeSinceStartup) < 3.0f)
            return;

        // The timestamp is stored before the full-rice check, so a click that only shows the
        // "full" notice also starts the 3 second wait.
        get_gold_check_term = Time.realtimeSinceStartup;

        int max_rice = NrTSingleton<CTerritory>.Instance.GetMaxResource(GameDef.eResourceType.RICE);
        int cur_rice = NrTSingleton<CTerritory>.Instance.GetRice();
        if (max_rice == cur_rice)
        {
            // When rice is at its maximum, a notice is shown and no request is sent.
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Notify", 358), GameDef.eSYSTEM_MESSAGE_TYPE.MSG_NORMAL);
        }
        else
        {
            // Otherwise a single empty request asks the server to collect all production.
            PROTOCOL.GAME.GS_PRODUCTION_ALL_REQ req = new PROTOCOL.GAME.GS_PRODUCTION_ALL_REQ();
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PRODUCTION_ALL_REQ, req);
        }
    }

    void OnClickGoCastle()
    {
        if (false == NrTSingleton<LobbyTutorial>.Instance.IsEnableObj(LobbyObj.eStrObj.Btn_CastleGoCastle))
        {
            return;
        }

        lobby.MoveCastle();
    }

    void OnClickAttack()
    {
        if (false == NrTSingleton<LobbyTutorial>.Instance.IsEnableObj(LobbyObj.eStrObj.Btn_CastleAttack))
        {
            return;
        }

        NrTSingleton<CTerritory>.Instance.onclick_deployme();
    }

    void OnHideSiegeMissionArrow()
    {
        NrTSingleton<CSiegeMission>.Instance.HIdeArrow();
        NrTSingleton<CSiegeRandomMission>.Instance.HideArrow();
    }

    void show_data()
    {
        // The cost record is looked up by palace level. If there is no record, the error is logged
        // and both the cost label and the protection widget keep their earlier state.
        NrSearchCostInfo rec = NrTSingleton<TableSearchCostInfo>.Instance.Get(NrTSingleton<CTerritory>.Instance.GetPalaceLevel());
        if (null == rec)
        {
            Debug.LogError("[show_data] NrSearchCostInfo is null = " + NrTSingleton<CTerritory>.Instance.GetPalaceLevel());
            return;
        }

        // N0 adds group separators and no decimals, so 12000 shows as "12,000" with the current
        // culture's separator.
        centerCtrl.Attack_Label_ResourceNum.text = string.Format("{0:N0}", rec.REQUIRERICE);

        // The protection widget shows only while GuardTime, a server clock time, lies ahead. It is
        // set once on open, so it stays up after the countdown passes zero until shown again.
        bool is_protect_time = PublicMethod.GetServerCurTime() < NrTSingleton<CTerritory>.Instance.GuardTime;
        centerCtrl.Attack_GameObj_ProtectTime.SetActive(is_protect_time);
    }

    void update_data()
    {
        // Math.Abs makes this a half-second throttle around the last refresh time.
        if (Math.Abs(update_interval_time - Time.realtimeSinceStartup) < 0.5f)
            return;

        update_interval_time = Time.realtimeSinceStartup;

        // The remaining protection is GuardTime minus the server time, cast to int seconds. This
        // label updates every refresh, while the widget that holds it was shown or hidden only in
        // show_data.
        centerCtrl.Attack_Label_ProtectTime.text = PublicMethod.BattleConvertTimeShortString((int)(NrTSingleton<CTerritory>.Instance.GuardTime - PublicMethod.GetServerCurTime()), true);

        int max_worker_num = NrTSingleton<CTerritory>.Instance.GetMaxWorkCount();
        int usage_worker_num = NrTSingleton<CTerritory>.Instance.GetUsageWorkerNum();
       
        // Shows free workers over the maximum. For example, a maximum of 5 with 2 in use gives
        // "3[-]/5[-]", where [-] is NGUI's closing color tag.
        centerCtrl.GoCastle_Label_WorkerInfo.text = string.Format("{0:N0}[-]/{1:N0}[-]", max_worker_num - usage_worker_num, max_worker_num);

        long remain_time = 0;
        NrTSingleton<ConquestWorker>.Instance.GetRemainTimeToStart(ref remain_time);
        // The cooldown widget shows only while time remains, but its label text is written on
        // every refresh.
        centerCtrl.Conquest_GameObj_CoolTime.SetActive((0 < remain_time));
        centerCtrl.Conquest_Label_CoolTime.text = PublicMethod.ConvertTimeDigitString(remain_time);
    }

    /// <summary>
    /// Returns the gather button object, which Open uses as the spawn position of the coin effect.
    /// </summary>
    public GameObject GameobjGetResource()
    {
        return centerCtrl.GameobjGetResource();
    }

    #region - _TopCtrl
    /// <summary>
    /// Holds the title label found under the "Top" child of the form.
    /// </summary>
    public class TopCtrl
    {
        public UILabel Label_Castle;

        public TopCtrl(GameObject uiObject)
        {
            // The search is non-recursive, so "Top" must be a direct child of the form root.
            Transform Top = NkUtil.GetChildNoRecursive(uiObject.transform, "Top");
            UIForm.BindControl<UILabel>(Top, ref Label_Castle, "Label_Castle");
        }

        public void Initialize()
        {
        }

        public void Release()
        {

        }

    }
    #endregion

    #region - _TopRightCtrl
    /// <summary>
    /// Holds the back button and its label, both under the direct child "TopRight".
    /// </summary>
    public class TopRightCtrl
    {
        public UIButtonEx Button_Back;
        public UILabel Label_Back;

        public TopRightCtrl(GameObject uiObject)
        {
            Transform TopRight = NkUtil.GetChildNoRecursive(uiObject.transform, "TopRight");
            UIForm.BindControl<UIButtonEx>(TopRight, ref Button_Back, "Back");
            // Label_Back is bound to the child named "Label_Title", not to a child named after the
            // field.
            UIForm.BindControl<UILabel>(TopRight, ref Label_Back, "Label_Title");
        }

        public void Initialize()
        {
        }

        public void Release()
        {

        }

    }
    #endregion

    #region - _CenterCtrl
    /// <summary>
    /// Holds the center buttons and the labels and widgets nested in each of them. Open and
    /// update_data read and write these directly.
    /// </summary>
    public class CenterCtrl
    {
        public UIButtonEx Button_Btn_Next;
        public UIButtonEx Button_Btn_Before;
        public UIButtonEx Conquest_Button;

        public GameObject Conquest_GameObj_CoolTime;
        public UILabel Conquest_Label_CoolTime;

        public UILabel Conquest_Label_Title;
        public UIButtonEx Story_Button;

        public UILabel Story_Label_Title;
        public UIButtonEx UnitCondition_Button;

        public UILabel UnitCondition_Label_Title;
        public UIButtonEx GetResource_Button;

        public UILabel GetResource_Label_Title;
        public UIButtonEx GoCastle_Button;

        public GameObject GoCastle_GameObj_WorkerInfo;
        public UILabel GoCastle_Label_WorkerInfo;

        public UILabel GoCastle_Label_Title;
        public UIButtonEx Attack_Button;

        public UILabel Attack_Label_Title;
        public UILabel Attack_Label_ResourceNum;

        public GameObject Attack_GameObj_ProtectTime;
        public UILabel Attack_Label_ProtectTime;

        /// <summary>
        /// This is not set by the constructor. Open creates it the first time the form opens.
        /// </summary>
        public GameObject go_coin_eff;
        public GameObject go_coin_full;

        /// <summary>
        /// Each button is bound before its children, because those children are searched for under
        /// that button's own transform.
        /// </summary>
        public CenterCtrl(GameObject uiObject)
        {
            Transform center = NkUtil.GetChildNoRecursive(uiObject.transform, "Center");
            UIForm.BindControl<UIButtonEx>(center, ref Button_Btn_Next, "Btn_Next");
            UIForm.BindControl<UIButtonEx>(center, ref Button_Btn_Before, "Btn_Before");
            UIForm.BindControl<UIButtonEx>(center, ref Conquest_Button, "Conquest");
            UIForm.BindControl<UILabel>(Conquest_Button.transform, ref Conquest_Label_Title, "Label_Title");
            // CoolTimeInfo must be a direct child of the Conquest button, because its label is
            // then looked up inside it.
            Conquest_GameObj_CoolTime = NkUtil.GetChildNoRecursive(Conquest_Button.transform, "CoolTimeInfo").gameObject;
            UIForm.BindControl<UILabel>(Conquest_GameObj_CoolTime.transform, ref Conquest_Label_CoolTime, "Label_NextTime");

            UIForm.BindControl<UIButtonEx>(center, ref Story_Button, "Story");
            UIForm.BindControl<UILabel>(Story_Button.transform, ref Story_Label_Title, "Label_Title");
            UIForm.BindControl<UIButtonEx>(center, ref UnitCondition_Button, "UnitCondition");
            UIForm.BindControl<UILabel>(UnitCondition_Button.transform, ref UnitCondition_Label_Title, "Label_Title");

            UIForm.BindControl<UIButtonEx>(center, ref GetResource_Button, "GetResource");
            UIForm.BindControl<UILabel>(GetResource_Button.transform, ref GetResource_Label_Title, "Label_Title");
            go_coin_full = NkUtil.GetChildNoRecursive(GetResource_Button.transform, "Sprite_Full").gameObject;

            UIForm.BindControl<UIButtonEx>(center, ref GoCastle_Button, "GoCastle");
            GoCastle_GameObj_WorkerInfo = NkUtil.GetChildNoRecursive(GoCastle_Button.transform, "WorkerInfo").gameObject;
            // GoCastle has two children named "Label_Title": one inside WorkerInfo and one
            // directly under the button. The non-recursive searches keep the worker count and the
            // title bound to different labels.
            UIForm.BindControl<UILabel>(GoCastle_GameObj_WorkerInfo.transform, ref GoCastle_Label_WorkerInfo, "Label_Title");
            UIForm.BindControl<UILabel>(GoCastle_Button.transform, ref GoCastle_Label_Title, "Label_Title");

            UIForm.BindControl<UIButtonEx>(center, ref Attack_Button, "Attack");
            UIForm.BindControl<UILabel>(Attack_Button.transform, ref Attack_Label_Title, "Label_Title");
            UIForm.BindControl<UILabel>(Attack_Button.transform, ref Attack_Label_ResourceNum, "Label_ResourceNum");
            // The ProtectTime widget is shown or hidden as a whole by show_data, and its inner
            // label carries the countdown text.
            Attack_GameObj_ProtectTime = NkUtil.GetChildNoRecursive(Attack_Button.transform, "ProtectTime").gameObject;
            UIForm.BindControl<UILabel>(Attack_GameObj_ProtectTime.transform, ref Attack_Label_ProtectTime, "Label_Title");
        }

        public void Initialize()
        {
        }

        public void Release()
        {

        }

        /// <summary>
        /// Gives the outer dialog the gather button's object, used for placing the coin effect.
        /// </summary>
        public GameObject GameobjGetResource()
        {
            return GetResource_Button.gameObject;
        }
    }
    #endregion
}
