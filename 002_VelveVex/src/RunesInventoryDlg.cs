/*
 * Runs a rune bag dialog with three parts: a scrolling grid of the inventory's runes, a detail
 * panel for one picked rune with sell and jump actions, and a six-slot compose panel.
 * update_runes_list copies NrTSingleton<Inventory>.Runes, sorts the copy by sort_type and rebuilds
 * the grid. Row clicks reach onclick_select_rune, which either fills the detail panel or, while
 * the compose panel is open, adds or removes runes in compose_runes. Whether gameobj_compose is
 * active in the hierarchy decides which mode several handlers take. Selling and composing both
 * send GS_RUNE_DELETE_SET_REQ, and bag enlargement sends a slot-count request after a message box
 * confirms it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using ValtaNix;
using BaseTable;

public class RunesInventoryDlg : UIForm {
    public static string UI_NAME = "runes_bag";

    public static string PREFABNAME_RUNE = "Interface/RunesSelect";
    /// <summary>
    /// Loaded through Load_Non_Instantiate in update_select_rune_info and used as the template for
    /// each stat row that NGUITools.AddChild clones into grid_runes_stats.
    /// </summary>
    public static string PREFABNAME_RUNE_STATS = "Interface/RunesStats";

    // property runes bag
    UISprite sprite_select_rune;
    UISprite sprite_select_rune_atb;
    UILabel label_select_rune_name;
    UILabel label_select_rune_atb;
    UILabel label_select_rune_grade;
    UILabel label_select_rune_roma_grade;
    UILabel label_rune_slot_count;
    UIGrid grid_runes_stats;

    // runes list
    ScrollGrid.CustomGrid grid_runes_list;
    UIScrollViewEx scroll_runes_list;
    GameObject m_RuneListContents;

    // property runes info
    GameObject gameobj_rune_sell;
    UISprite sprite_rune_sell;
    UISprite sprite_rune_atb_sell;
    UILabel label_sell_rune_name;
    UILabel label_sell_rune_atb;
    UILabel label_sell_rune_grade;
    UILabel label_sell_rune_cost;
    UILabel label_sell_rune_content;

    GameObject gameobj_exploit_get;
    UILabel label_exploit_get;

    GameObject gameobj_selected_rune_info;

    // compose
    GameObject gameobj_compose;
    GameObject gameobj_compose_block;
    GameObject gameobj_btn_compose_start;
    GameObject gameobj_btn_auto_add;

    GameObject gameobj_go_general;
    GameObject gameobj_go_soldier;
    GameObject gameobj_go_building;

    /// <summary>
    /// Six compose slots, where null marks an empty slot. Slot i matches the UI transform Slot{i+1}
    /// in trans_ui_compose_runes and index i of rune_id in the compose request. add_compose_rune
    /// fills the first null slot, and remove_compose_rune clears the first slot holding the given
    /// rune.
    /// </summary>
    Simulator.RUNE_INFO[] compose_runes = new Simulator.RUNE_INFO[6] { null, null, null, null, null, null };
    Transform[] trans_ui_compose_runes = new Transform[6];

    UILabel label_compose_exploit;
    UILabel label_compose_rate;
    UILabel label_compose_next_grade;

    /// <summary>
    /// Grade shared by the runes placed in compose_runes. It is 0 while no rune is placed.
    /// update_compose_runes uses it to look up the rate, cost and next-grade rows in
    /// TableRuneCompose, and onclick_compose_start uses it to look up the cost.
    /// </summary>
    int compose_rune_grade = 0;

    UIButtonEx btn_close;
    UIButtonEx btn_enlarge;

    // sort
    UIButtonEx btn_sort_grade;
    UIButtonEx btn_sort_atb;

    UIButtonEx btn_gostore;

    UIButtonEx btn_sell;
    UIButtonEx btn_runeinfo_close;
    UIButtonEx btn_combine;

    UIToggle Toggle_sort_grade;
    UIToggle Toggle_sort_atb;

    private UILabel Label_SpeechBubble = null;
    private UILabel Label_SpeechBubble2 = null;

    /// <summary>
    /// Rune last clicked in the list, taken from the row button's data. When it is null,
    /// update_select_rune_info hides the detail panel, and the sell handlers do nothing.
    /// </summary>
    Simulator.RUNE_INFO select_rune;

    enum SORT_TYPE { GRADE, ATB };
    /// <summary>
    /// No initializer is given, so this starts at the enum's first member, GRADE. Grade order is
    /// therefore the default until a sort tab is clicked.
    /// </summary>
    SORT_TYPE sort_type;

    private Transform Trans_IfNoRune = null;
    private Transform Trans_Deco = null;

    private GameObject Go_Effect = null;
    private Transform Trans_Effect_Parent = null;

    /// <summary>
    /// Blocks a second enlarge request after one has been sent. onclick_enlarge resets it each time
    /// it shows a new confirmation box, so each confirmed box sends at most one packet.
    /// </summary>
    private bool check_send_enlarge_packet = false;

    public override void BindUIControls()
    {
        // property runes bag
        BindControl(UIObject.transform, ref btn_close, "Button_Close");
        BindControl(UIObject.transform, ref btn_enlarge, "Btn_Enlarge");
        // The label on the enlarge button shows "count / max", which update_rune_slotcount writes.
        BindControl(btn_enlarge.gameObject.transform, ref label_rune_slot_count, "Label");

        // property runes info
        gameobj_rune_sell = NkUtil.GetChildNoRecursive(UIObject.transform, "Runes_Sell").gameObject;
        BindControl(gameobj_rune_sell.transform, ref sprite_rune_sell, "Sprite_Runes");
        BindControl(gameobj_rune_sell.transform, ref sprite_rune_atb_sell, "Sprite_ATB");
        BindControl(gameobj_rune_sell.transform, ref label_sell_rune_name, "Label_RunesName");
        BindControl(gameobj_rune_sell.transform, ref label_sell_rune_atb, "Label_ATB");
        BindControl(gameobj_rune_sell.transform, ref label_sell_rune_grade, "Label_Grade");
        BindControl(gameobj_rune_sell.transform, ref label_sell_rune_cost, "Label_Cost");
        BindControl(gameobj_rune_sell.transform, ref label_sell_rune_content, "Label_Contents");

        // This popup holds the sell reward label that play_exploit_get animates after a sale.
        gameobj_exploit_get = NkUtil.GetChildNoRecursive(UIObject.transform, "Expliot_Get").gameObject;
        BindControl(gameobj_exploit_get.transform, ref label_exploit_get, "Label_Get");

        {
            // The confirm buttons of the sell popup only need click handlers, so they are kept as
            // locals rather than fields.
            UIButtonEx button_yes = null;
            BindControl(gameobj_rune_sell.transform, ref button_yes, "Button_Yes");
            BindEvent(button_yes, onclick_sell_rune_yes);

            UIButtonEx button_no = null;
            BindControl(gameobj_rune_sell.transform, ref button_no, "Button_No");
            BindEvent(button_no, onclick_sell_rune_no);
        }

        // compose
        gameobj_compose = NkUtil.GetChildNoRecursive(UIObject.transform, "Compose").gameObject;

        gameobj_compose_block = NkUtil.GetChildNoRecursive(gameobj_compose.transform, "Sprite_BlockPlug").gameObject;
        // Starts hidden. ActiveComposeBlock(true) shows it after a compose request is sent, and
        // UnActiveComposeBlock hides it again.
        gameobj_compose_block.SetActive(false);

        {
            UIButtonEx close_button = null;
            BindControl(gameobj_compose.transform, ref close_button, "Button_RunesInfoClose");
            BindEvent(close_button, onlcick_close_compose);

            UIButtonEx compose_start_btn = null;
            BindControl(gameobj_compose.transform, ref compose_start_btn, "Btn_ComposeStart");
            BindEvent(compose_start_btn, onclick_compose_start);
            // Start and auto-add are kept as GameObjects so that control_compose_start_btn can
            // show exactly one of them at a time.
            gameobj_btn_compose_start = compose_start_btn.gameObject;

            UIButtonEx auto_add_btn = null;
            BindControl(gameobj_compose.transform, ref auto_add_btn, "Btn_AutoAdd");
            BindEvent(auto_add_btn, onclick_auto_add);
            gameobj_btn_auto_add = auto_add_btn.gameObject;
        }

        {
            Transform trans_label = NkUtil.GetChildNoRecursive(gameobj_compose.transform, "Label");
            BindControl(trans_label, ref label_compose_exploit, "Label_Exploit");
            BindControl(trans_label, ref label_compose_rate, "Label_Rate");
            BindControl(trans_label, ref label_compose_next_grade, "Label_NextGrade");
        }

        // The loop relies on the compose panel naming its children Slot1 through Slot6, one for
        // each entry of compose_runes.
        for (int i = 0; i < 6; i++)
        {
            trans_ui_compose_runes[i] = NkUtil.GetChild(gameobj_compose.transform, string.Format("Slot{0}", i + 1));
        }

        Transform trans_Selected = NkUtil.GetChildNoRecursive(UIObject.transform, "SelectedRunesInfo");
        gameobj_selected_rune_info = trans_Selected.gameObject;

        BindControl(trans_Selected, ref btn_sell, "Btn_Sell");
        BindControl(trans_Selected, ref btn_runeinfo_close, "Button_RunesInfoClose");

        {
            UIButtonEx jump_button = null;
            BindControl(trans_Selected, ref jump_button, "Btn_Go");
            BindEvent(jump_button, onclick_unit_go);
            // Its three type children are switched on or off in update_select_rune_info to match
            // the picked rune's attributes. onclick_unit_go then reads which of them is active.
            jump_button.gameObject.SetActive(true);

            gameobj_go_general = NkUtil.GetChildNoRecursive(jump_button.gameObject.transform, "Type_General").gameObject;
            gameobj_go_soldier = NkUtil.GetChildNoRecursive(jump_button.gameObject.transform, "Type_Soldier").gameObject;
            gameobj_go_building = NkUtil.GetChildNoRecursive(jump_button.gameObject.transform, "Type_Building").gameObject;
        }

        Transform trans_RunseInfo = NkUtil.GetChildNoRecursive(trans_Selected, "RunseInfo");
        BindControl(trans_RunseInfo, ref sprite_select_rune, "Sprite_Runes");
        BindControl(trans_RunseInfo, ref sprite_select_rune_atb, "Sprite_ATB");
        BindControl(trans_RunseInfo, ref label_select_rune_name, "Label_RunesName");
        BindControl(trans_RunseInfo, ref label_select_rune_atb, "Label_ATB");
        BindControl(trans_RunseInfo, ref label_select_rune_roma_grade, "Label_Text");
        BindControl(trans_RunseInfo, ref label_select_rune_grade, "Label_Grade");
        BindControl(trans_Selected, ref grid_runes_stats, "Grid_RunesStats");

        // runes list
        Transform trans_runews_list = NkUtil.GetChildNoRecursive(UIObject.transform, "RunesList");
        BindControl(trans_runews_list, ref grid_runes_list, "Grid_GeneralList");
        // The grid's template row is found here and receives a CGF_RuneBagList component.
        // OpenInitialize then hands it to the grid and hides it.
        m_RuneListContents = grid_runes_list.transform.Find("RunesSelect").gameObject;
        m_RuneListContents.AddComponent<CGF_RuneBagList>();
        BindControl(trans_runews_list, ref scroll_runes_list, "DragPanel");
        Trans_IfNoRune = NkUtil.GetChildNoRecursive(trans_runews_list, "ifNoRune");
        BindControl(Trans_IfNoRune, ref btn_gostore, "Btn_GoStore");

        {
            Transform trans_sort = NkUtil.GetChildNoRecursive(trans_runews_list, "Tab");
            // Each checkbox is bound twice, once as a button for its click handler and once as a
            // toggle for its checked state.
            BindControl(trans_sort, ref btn_sort_grade, "Checkbox_Grade");
            BindControl(trans_sort, ref btn_sort_atb, "Checkbox_ATB");
            BindControl(trans_sort, ref Toggle_sort_grade, "Checkbox_Grade");
            BindControl(trans_sort, ref Toggle_sort_atb, "Checkbox_ATB");
        }

        Trans_Deco = NkUtil.GetChildNoRecursive(UIObject.transform, "Deco");
        BindControl(Trans_Deco, ref btn_combine, "Btn_Compose");

        Transform trans_DecoInfo = NkUtil.GetChildNoRecursive(Trans_Deco, "DecoInfo");
        Transform trans_Sprite_guide = NkUtil.GetChildNoRecursive(trans_DecoInfo, "Sprite_guide");
        // Parent transform for the effect that UseEffect creates; the effect is placed at this
        // transform's position.
        Trans_Effect_Parent = NkUtil.GetChildNoRecursive(trans_Sprite_guide, "Sprite_guide_eff");

        Transform trans_SpeechBubble = NkUtil.GetChildNoRecursive(Trans_Deco, "SpeechBubble");
        BindControl(trans_SpeechBubble, ref Label_SpeechBubble, "Label_SpeechBubble");
        // The second bubble label sits under the first one, and Set_LabelSpeechBubble writes the
        // same text to both.
        BindControl(Label_SpeechBubble.transform, ref Label_SpeechBubble2, "Label_SpeechBubble2");
    }

    /// <summary>
    /// Every button used here is stored by BindUIControls, so the controls must be bound before
    /// these events.
    /// </summary>
    public override void BindUIEvents()
    {
        BindEvent(btn_close, Close);
        BindEvent(btn_sort_grade, onclick_sort_grade);
        BindEvent(btn_sort_atb, onclick_sort_atb);
        BindEvent(btn_enlarge, onclick_enlarge);
        BindEvent(btn_gostore, onclick_gostore);
        BindEvent(btn_sell, onclick_sell);
        BindEvent(btn_runeinfo_close, onclick_runeinfo_close);
        BindEvent(btn_combine, onclick_open_compose);
    }

    public override void Init()
    {
        base.Init();

        // Creates the speech-bubble guide effect once the base initialization has run.
        UseEffect();
    }

    /// <summary>
    /// Closing empties the compose slots and the selection through clear_compose_rune, and it
    /// clears the inventory's NewRunes collection. It also turns off the rune bag notice on the
    /// lobby form, but only when a form named "Lobby3" is found.
    /// </summary>
    public override void Close()
    {
        base.Close();

        clear_compose_rune();

        NrTSingleton<Inventory>.Instance.NewRunes.Clear();

        LobbyMainDlg lobby_main = UIFormManager.Instance.FindUIForm<LobbyMainDlg>("Lobby3");

        if (lobby_main != null)
        {
            lobby_main.SetRuneBagNotice(false);
        }
    }

    public override void OpenInitialize()
    {
        base.OpenInitialize();

        // The grid starts with no data. The template row is only passed in so that the grid can
        // build its items from it, and it is hidden right after.
        grid_runes_list.Init(new List<object>(), m_RuneListContents);

        m_RuneListContents.SetActive(false);
    }

    /// <summary>
    /// Each opening resets the dialog to browse mode: no detail panel, compose panel closed,
    /// compose grade 0 and the block overlay hidden. It then refreshes the help text and rebuilds
    /// the list with its scroll reset.
    /// </summary>
    public override void Open()
    {
        base.Open();

        control_select_info(false);

        gameobj_compose.SetActive(false);
        compose_rune_grade = 0;

        ActiveComposeBlock(false);

        Update_HelpMsg();

        control_select_info(false);

        update_runes_list();
    }

    public void UseEffect()
    {
        // The effect prefab name is read from the quest-talk effect field of row 1021 of
        // TablePvpUnitBasicInfo. If that row is missing, an error is logged and no effect is
        // created.
        BaseTable.NrPvpUnitBasicInfo pub = NrTSingleton<BaseTable.TablePvpUnitBasicInfo>.Instance.Get(1021);

        if (pub == null)
        {
            NDebug.LogError("NrPvpUnitBasicInfo is null");
            return;
        }

        string strEffectPath = string.Format("Prefabs/Effects/{0}", pub.m_strQuestTalkEffect);
        Vector3 EffectVt3 = Vector3.zero;

        // Any effect made earlier is removed before a new one is made, so calling this again
        // leaves only one effect under the parent.
        if (Go_Effect != null)
        {
            InstantObjectManager.Remove(strEffectPath, Go_Effect);
            Go_Effect = null;
        }

        Go_Effect = InstantObjectManager.Make(strEffectPath, Trans_Effect_Parent.position, -1.0f, Trans_Effect_Parent.gameObject);

        // Make may return null. Only when it succeeds is the effect centred on its parent and
        // given a fixed scale.
        if (Go_Effect != null)
        {
            Go_Effect.transform.localPosition = EffectVt3;
            Go_Effect.transform.localScale = new Vector3(336.0f, 336.0f, 336.0f);           
        }
    }

    public void Update_HelpMsg()
    {
        // Chooses one of two interface texts depending on whether the inventory holds any rune.
        // For example, a count of 0 selects the second text.
        bool HaveRune = NrTSingleton<Inventory>.Instance.GetRuneCount() > 0 ? true : false;
        string strLoadedText = string.Empty;

        if (HaveRune == true)
        {
            strLoadedText = ValtaNix.NTextManager.Instance.GetText("interface", 2880);
        }
        else
        {
            strLoadedText = ValtaNix.NTextManager.Instance.GetText("interface", 2882);
        }

        Set_LabelSpeechBubble(strLoadedText);
    }

    public void Set_LabelSpeechBubble(string a_strText)
    {
        Label_SpeechBubble.text = a_strText;
        Label_SpeechBubble2.text = a_strText;
    }

    /// <summary>
    /// Runs the parameterless overload by name through MonoBehaviour.Invoke after delay_time
    /// seconds. That overload refreshes with reposition on.
    /// </summary>
    public void update_runes_list(float delay_time)
    {
        this.Invoke("update_runes_list", delay_time);
    }

    public void update_runes_list()
    {
        update_runes_list(true);
    }

    /// <summary>
    /// Rebuilds the whole grid from the inventory. The empty-state panel is shown only when the
    /// count is 0. The dictionary values are copied into a list, so sorting does not touch
    /// Inventory.Runes. All grid data is removed, then the sorted runes are inserted from index 0.
    /// Pass false to keep the current scroll position, as the selection and compose handlers do.
    /// Pass true to jump back to the top-left.
    /// </summary>
    public void update_runes_list(bool reposition)
    {
        int count_rune = NrTSingleton<Inventory>.Instance.GetRuneCount();
        bool isExistRune = (count_rune > 0) ? true : false;
        NDebug.Log("IsExistRune : {0}", isExistRune);
        Trans_IfNoRune.gameObject.SetActive(!isExistRune);

        List<Simulator.RUNE_INFO> runes = new List<Simulator.RUNE_INFO>(NrTSingleton<Inventory>.Instance.Runes.Values);

        switch (sort_type)
        {
            case SORT_TYPE.GRADE:
                runes.Sort(descending_order_sort_rune_grade);
                break;
            case SORT_TYPE.ATB:
                runes.Sort(sort_rune_atb);
                break;
        }

        // _TotalDataCount is read before removal, so the range covers every item the grid holds at
        // this moment.
        grid_runes_list.RemoveRange(0, grid_runes_list._dataManager._TotalDataCount);

        List<object> runes_inst = new List<object>();

        for (int i = 0; i < runes.Count; i++)
        {
            runes_inst.Add(runes[i]);
        }

        // The grid takes a List<object>, so each rune is copied over unchanged, and the sorted
        // order is kept.
        grid_runes_list.InsertRange(0, runes_inst);

        if (reposition)
        {
            // The pivot is set before ResetPosition so that the reset moves the list to its
            // top-left start.
            scroll_runes_list.contentPivot = UIWidget.Pivot.TopLeft;
            scroll_runes_list.ResetPosition();
        }

        // The slot label is updated on every rebuild, so sales, compose results and enlargement
        // all show in the "count / max" label.
        update_rune_slotcount();
    }

    /// <summary>
    /// Sorts by table grade with the highest first. For example, if rune_1 has grade 5 and rune_2
    /// has grade 3, it returns 3 - 5 = -2, so rune_1 comes first. List.Sort is not stable, so runes
    /// with the same grade can come out in any order.
    /// </summary>
    int descending_order_sort_rune_grade(Simulator.RUNE_INFO rune_1, Simulator.RUNE_INFO rune_2)
    {
        NrRuneDetailInfo detail_1 = NrTSingleton<TableRuneDetailInfo>.Instance.Get(rune_1.kind, rune_1.level);
        NrRuneDetailInfo detail_2 = NrTSingleton<TableRuneDetailInfo>.Instance.Get(rune_2.kind, rune_2.level);
        return detail_2.grade - detail_1.grade;
    }

    /// <summary>
    /// Sorts by grade with the lowest first. onclick_auto_add relies on this order so that equal
    /// grades sit next to each other, starting with the lowest.
    /// </summary>
    int ascending_order_sort_rune_grade(Simulator.RUNE_INFO rune_1, Simulator.RUNE_INFO rune_2)
    {
        NrRuneDetailInfo detail_1 = NrTSingleton<TableRuneDetailInfo>.Instance.Get(rune_1.kind, rune_1.level);
        NrRuneDetailInfo detail_2 = NrTSingleton<TableRuneDetailInfo>.Instance.Get(rune_2.kind, rune_2.level);
        return detail_1.grade - detail_2.grade;
    }

    /// <summary>
    /// Sorts by the numeric atb value from the detail table, with the highest first. For example,
    /// atb 4 against atb 1 returns 1 - 4 = -3, so the atb 4 rune comes first.
    /// </summary>
    int sort_rune_atb(Simulator.RUNE_INFO rune_1, Simulator.RUNE_INFO rune_2)
    {
        NrRuneDetailInfo detail_1 = NrTSingleton<TableRuneDetailInfo>.Instance.Get(rune_1.kind, rune_1.level);
        NrRuneDetailInfo detail_2 = NrTSingleton<TableRuneDetailInfo>.Instance.Get(rune_2.kind, rune_2.level);
        return detail_2.atb - detail_1.atb;
    }

    /// <summary>
    /// The start button and the auto-add button are never shown together. Start appears once six
    /// runes are placed, and auto-add appears otherwise.
    /// </summary>
    void control_compose_start_btn(bool open)
    {
        gameobj_btn_compose_start.SetActive(open);
        gameobj_btn_auto_add.SetActive(!open);
    }

    /// <summary>
    /// The detail panel and the decoration panel with the speech bubble take turns: opening one
    /// hides the other.
    /// </summary>
    void control_select_info(bool open)
    {
        gameobj_selected_rune_info.SetActive(open);
        Trans_Deco.gameObject.SetActive(!open);
    }

    /// <summary>
    /// Fills the detail panel from select_rune. When select_rune is null, it only hides the start
    /// button (compose open) or the detail panel (compose closed). If either table row is missing,
    /// it logs an error and stops, and the panel keeps its old contents. While compose is open, the
    /// panel stays hidden even though its fields are still filled.
    /// </summary>
    void update_select_rune_info()
    {
        bool open = (select_rune != null) ? true : false;

        if (open == false)
        {
            if (gameobj_compose.activeInHierarchy)
            {
                control_compose_start_btn(false);
            }
            else
            {
                control_select_info(false);
            }

            return;
        }

        NrItemBasicInfo rune_basic_info = NrTSingleton<TableItemBasicInfo>.Instance.Get(select_rune.kind, select_rune.level);

        if (rune_basic_info == null)
        {
            Debug.LogError("rune_basic_info is null! kind : " + select_rune.kind + " level : " + select_rune.level);
            return;
        }

        NrRuneDetailInfo rune_detail_info = NrTSingleton<TableRuneDetailInfo>.Instance.Get(select_rune.kind, select_rune.level);

        if (rune_detail_info == null)
        {
            Debug.LogError("rune_detail_info is null! kind : " + select_rune.kind + " level : " + select_rune.level);
            return;
        }

        // In compose mode, row clicks are used for choosing slots, so the detail panel must not
        // cover the compose panel.
        if (gameobj_compose.activeInHierarchy)
        {
            open = false;
        }

        control_select_info(open);

        sprite_select_rune.spriteName = rune_basic_info.icon_sprite;

        sprite_select_rune_atb.spriteName = NrTSingleton<TableRuneDetailInfo>.Instance.GetSpriteATB(select_rune.kind, select_rune.level);

        label_select_rune_name.text = NTextManager.Instance.GetText(rune_basic_info.text_type_name, rune_basic_info.text_key_name);

        NrRuneComposeInfo rune_compose_info = NrTSingleton<TableRuneCompose>.Instance.Get(rune_detail_info.grade);
        label_select_rune_roma_grade.text = NTextManager.Instance.GetText("item", rune_compose_info.grade_text_key);

        string grade_str = NTextManager.Instance.GetText("Interface", 2872);
        string result = string.Empty;

        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref result, grade_str, "param", rune_detail_info.grade);

        label_select_rune_grade.text = result;

        string s_atb = NrTSingleton<TableRuneDetailInfo>.Instance.GetTextATB(select_rune.kind, select_rune.level);
        label_select_rune_atb.text = s_atb;

        // All three jump markers are cleared first, then each attribute the rune has switches its
        // marker back on. More than one marker can end up active, and onclick_unit_go checks them
        // in the order general, soldier, building.
        gameobj_go_general.SetActive(false);
        gameobj_go_soldier.SetActive(false);
        gameobj_go_building.SetActive(false);

        bool need_set_general = NrTSingleton<TableRuneDetailInfo>.Instance.IsATB(select_rune.kind, select_rune.level, GameDef.eRUNEATB.GENERAL);
        if (need_set_general == true)
        {
            gameobj_go_general.SetActive(true);
        }

        bool need_set_soldier = NrTSingleton<TableRuneDetailInfo>.Instance.IsATB(select_rune.kind, select_rune.level, GameDef.eRUNEATB.SOLDIER);
        if (need_set_soldier == true)
        {
            gameobj_go_soldier.SetActive(true);
        }

        bool need_set_building = NrTSingleton<TableRuneDetailInfo>.Instance.IsATB(select_rune.kind, select_rune.level, GameDef.eRUNEATB.BUILDING);
        if (need_set_building == true)
        {
            gameobj_go_building.SetActive(true);
        }

        // The stats prefab is only loaded here. Instances are made later, and only when the grid
        // has fewer rows than needed.
        UnityEngine.Object obj = Load_Non_Instantiate(PREFABNAME_RUNE_STATS, "UI Root (2D)", TsLoadRequest.LoadType.None);
        GameObject prefab = obj as GameObject;

        // Counts the stat slots, out of five, that have a positive value. Empty strings are
        // skipped before parsing. Parsing uses the invariant culture, so a value such as "2.5"
        // reads the same on any device locale.
        int count_stat = 0;
        for (int i = 0; i < 5; i++)
        {
            if (rune_detail_info.param_value[i] == string.Empty)
                continue;
            if (float.Parse(rune_detail_info.param_value[i], System.Globalization.CultureInfo.InvariantCulture) <= 0)
                continue;

            count_stat++;
        }

        int count_grid_child = grid_runes_stats.gameObject.transform.childCount;
        // Grows the row pool up to count_stat. Rows that already exist are reused, and no row is
        // ever destroyed.
        for (int i = count_grid_child; i < count_stat; i++)
        {
            NGUITools.AddChild(grid_runes_stats.gameObject, prefab);
        }

        // Fills the first count_stat pooled rows with the positive stat slots, in slot order.
        int row = 0;
        for (int i = 0; i < 5; i++)
        {
            if (rune_detail_info.param_value[i] == string.Empty)
                continue;
            float value = float.Parse(rune_detail_info.param_value[i], System.Globalization.CultureInfo.InvariantCulture);
            if (value <= 0)
                continue;

            // This uses the same filters as the counting loop, so row never goes past count_stat -
            // 1, and that row exists after the pool was grown.
            Transform trans = grid_runes_stats.gameObject.transform.GetChild(row++);
            trans.gameObject.SetActive(true);

            string type = rune_detail_info.param_type_str[i];

            UILabel label_type = null;
            BindControl(trans, ref label_type, "Label_Type");
            label_type.text = NrTSingleton<TableRuneOptionInfo>.Instance.Text_Option(type);
            UILabel label_val = null;
            BindControl(trans, ref label_val, "Label_Value");
            label_val.text = value.ToString();
        }

        // Rows left over from a rune with more stats are hidden rather than removed, so they can
        // be reused on the next selection.
        for (int i = count_stat; i < grid_runes_stats.gameObject.transform.childCount; i++)
        {
            grid_runes_stats.gameObject.transform.GetChild(i).gameObject.SetActive(false);
        }

        // Repositioning after the rows are switched on or off lets the grid lay out only the
        // active rows.
        grid_runes_stats.Reposition();
    }

    public void update_rune_slotcount()
    {
        // The label reads "count / max". For example, 37 runes in a bag with 50 slots shows "37 /
        // 50".
        label_rune_slot_count.text = string.Format("{0} / {1}", NrTSingleton<Inventory>.Instance.GetRuneCount(), NrTSingleton<Inventory>.Instance.RuneSlotMaxCount);
    }

    /// <summary>
    /// Places the rune in the first empty slot. If all six slots are filled, the call changes
    /// nothing.
    /// </summary>
    void add_compose_rune(Simulator.RUNE_INFO rune)
    {
        for (int i = 0; i < compose_runes.Length; i++)
        {
            if (compose_runes[i] == null)
            {
                compose_runes[i] = rune;
                break;
            }
        }
    }

    /// <summary>
    /// Compares with == and clears only the first matching slot. The other slots keep their
    /// positions, so a gap can stay in the middle.
    /// </summary>
    void remove_compose_rune(Simulator.RUNE_INFO rune)
    {
        for (int i = 0; i < compose_runes.Length; i++)
        {
            if (compose_runes[i] == rune)
            {
                compose_runes[i] = null;
                break;
            }
        }
    }

    /// <summary>
    /// Resets every slot, the compose grade and the selection. select_rune is set to null before
    /// update_select_rune_info, so that call takes its null path and hides the detail panel, or the
    /// start button while compose is open.
    /// </summary>
    public void clear_compose_rune()
    {
        for (int i = 0; i < compose_runes.Length; i++)
        {
            compose_runes[i] = null;
        }

        compose_rune_grade = 0;
        select_rune = null;
        update_select_rune_info();

        update_compose_runes();
        control_compose_start_btn(false);
    }

    /// <summary>
    /// Runs the parameterless clear by name through Invoke after delay_time seconds.
    /// </summary>
    public void clear_compose_rune(float delay_time)
    {
        this.Invoke("clear_compose_rune", delay_time);
    }

    /// <summary>
    /// Counts the filled slots. Gaps do not matter, so slots {A, null, B, null, null, null} give 2.
    /// </summary>
    int getcnt_compose_rune()
    {
        int cnt = 0;
        for (int i = 0; i < compose_runes.Length; i++)
        {
            if (compose_runes[i] != null)
            {
                cnt++;
            }
        }
        return cnt;
    }

    /// <summary>
    /// Redraws all six slots and the summary labels. An empty slot shows its plus sign, and its
    /// frame click handler is unbound. A filled slot shows the rune's icon, attribute sprite and
    /// grade text, and its frame button carries the rune so that a click removes it through
    /// onclick_compose_rune_sub.
    /// </summary>
    public void update_compose_runes()
    {
        for (int i = 0; i < compose_runes.Length; i++)
        {
            Transform trans_compose_rune = trans_ui_compose_runes[i];
            UISprite sprite_rune = null;
            BindControl(trans_compose_rune, ref sprite_rune, "Sprite_Runes");
            UISprite sprite_atb = null;
            BindControl(trans_compose_rune, ref sprite_atb, "Sprite_ATB");
            UILabel label_text = null;
            BindControl(trans_compose_rune, ref label_text, "Label_Text");
            UISprite sprite_plus = null;
            BindControl(trans_compose_rune, ref sprite_plus, "Sprite_Plus");
            UIButtonEx bnt_rune_frame = null;
            BindControl(trans_compose_rune, ref bnt_rune_frame, "Sprite_Frame");

            bool assigned = compose_runes[i] != null;
            sprite_rune.gameObject.SetActive(assigned);
            sprite_plus.gameObject.SetActive(!assigned);

            if (assigned == false)
            {
                BindEvent(bnt_rune_frame, null);
                continue;
            }

            Simulator.RUNE_INFO rune_info = compose_runes[i];

            NrItemBasicInfo rune_basic_info = NrTSingleton<TableItemBasicInfo>.Instance.Get(rune_info.kind, rune_info.level);

            if (rune_basic_info == null)
            {
                continue;
            }

            sprite_rune.spriteName = rune_basic_info.icon_sprite;

            sprite_atb.spriteName = NrTSingleton<TableRuneDetailInfo>.Instance.GetSpriteATB(rune_info.kind, rune_info.level);

            BindEvent(bnt_rune_frame, onclick_compose_rune_sub);
            bnt_rune_frame.data = rune_info;

            NrRuneDetailInfo rune_detail_info = NrTSingleton<TableRuneDetailInfo>.Instance.Get(rune_info.kind, rune_info.level);

            NrRuneComposeInfo rune_compose_info = NrTSingleton<TableRuneCompose>.Instance.Get(rune_detail_info.grade);

            label_text.text = NTextManager.Instance.GetText("item", rune_compose_info.grade_text_key);
        }

        // The summary uses the current grade's row for the rate and the cost, and the row for
        // grade + 1 for the next-grade text. When no row exists for the current grade, the labels
        // show "0%", "0" and no next grade.
        NrRuneComposeInfo rune_compose_info_current = NrTSingleton<TableRuneCompose>.Instance.Get(compose_rune_grade);
        NrRuneComposeInfo rune_compose_info_next = NrTSingleton<TableRuneCompose>.Instance.Get(compose_rune_grade + 1);

        if (rune_compose_info_current != null)
        {
            // Integer division drops the remainder. For example, a probability of 755 gives 75,
            // shown as "75%".
            label_compose_rate.text = string.Format("{0}%", rune_compose_info_current.probability / 10);
            label_compose_exploit.text = rune_compose_info_current.compose_cost.ToString();

            if (rune_compose_info_next != null)
            {
                label_compose_next_grade.text = NTextManager.Instance.GetText("item", rune_compose_info_next.grade_text_key);
            }
            else
            {
                label_compose_next_grade.text = string.Empty;
            }
        }
        else
        {
            label_compose_rate.text = "0%";
            label_compose_exploit.text = "0";

            label_compose_next_grade.text = string.Empty;
        }
    }

    /// <summary>
    /// Switches to compose mode. The selection is cleared so that the next row click goes to the
    /// slots, and the list keeps its scroll position.
    /// </summary>
    public void onclick_open_compose()
    {
        Trans_Deco.gameObject.SetActive(false);
        gameobj_compose.SetActive(true);

        select_rune = null;

        update_runes_list(false);
        update_compose_runes();
    }

    /// <summary>
    /// Goes back to browse mode. The slots are emptied, and the list is rebuilt with its scroll
    /// reset.
    /// </summary>
    public void onlcick_close_compose()
    {
        Trans_Deco.gameObject.SetActive(true);
        gameobj_compose.SetActive(false);

        clear_compose_rune();
        update_runes_list();
    }

    /// <summary>
    /// Sends a compose request only when a cost row exists for compose_rune_grade and the user's
    /// Exploit covers its compose_cost. Otherwise a system message is shown. The request uses
    /// delete_type 1 and carries all six rune ids in slot order. If any slot is empty, the method
    /// returns before anything is sent.
    /// </summary>
    void onclick_compose_start()
    {
        NrRuneComposeInfo rune_compose_info = NrTSingleton<TableRuneCompose>.Instance.Get(compose_rune_grade);

        if (rune_compose_info == null)
        {
            return;
        }

        if (NrTSingleton<CUser>.Instance.Exploit < rune_compose_info.compose_cost)
        {
            GlobalFunc.SetSystemMessage(74, string.Empty, string.Empty);
            return;
        }

        PROTOCOL.GAME.GS_RUNE_DELETE_SET_REQ send_request = new PROTOCOL.GAME.GS_RUNE_DELETE_SET_REQ();
        send_request.delete_type = 1;

        for (int i = 0; i < compose_runes.Length; i++)
        {
            Simulator.RUNE_INFO rune_info = compose_runes[i];

            if (rune_info == null)
            {
                return;
            }

            send_request.rune_id[i] = rune_info.idx;
        }

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_RUNE_DELETE_SET_REQ, send_request);

        // The blocking overlay stays on after sending. It is hidden only by
        // ActiveComposeBlock(false) or UnActiveComposeBlock.
        ActiveComposeBlock(true);
    }

    /// <summary>
    /// Fills the slots automatically with the lowest grade that has at least six composable runes.
    /// Grades whose compose row has a negative probability are skipped. The slots are emptied
    /// first, and nothing more happens when the bag holds fewer than six runes.
    /// </summary>
    void onclick_auto_add()
    {
        clear_compose_rune();

        List<Simulator.RUNE_INFO> list = new List<Simulator.RUNE_INFO>(NrTSingleton<Inventory>.Instance.Runes.Values);

        list.Sort(ascending_order_sort_rune_grade);

        if (list.Count < 6)
        {
            return;
        }

        // The lowest grade is used as the starting point, and it is also the fallback when no
        // grade reaches six.
        NrRuneDetailInfo detail = NrTSingleton<TableRuneDetailInfo>.Instance.Get(list[0].kind, list[0].level);

        compose_rune_grade = detail.grade;

        int count = 0;
        // Scans the ascending list for runs of equal grade. When the grade changes, the scan stops
        // if the previous run reached six, and otherwise the count starts again. For example,
        // grades [1,1,2,2,2,2,2,2,3] give 2 for grade 1. Then grade 2 counts to 6, and at grade 3
        // the scan stops with compose_rune_grade still 2.
        for (int i = 0; i < list.Count; i++)
        {
            Simulator.RUNE_INFO rune = list[i];
            NrRuneDetailInfo rune_detail = NrTSingleton<TableRuneDetailInfo>.Instance.Get(rune.kind, rune.level);

            NrRuneComposeInfo rune_compose_info = NrTSingleton<TableRuneCompose>.Instance.Get(rune_detail.grade);

            if (rune_compose_info.probability < 0)
            {
                continue;
            }

            if (rune_detail.grade != compose_rune_grade)
            {
                if (count >= 6)
                {
                    break;
                }

                count = 0;
            }

            count++;

            // This is set after counting, so at a break it still holds the grade of the run that
            // reached six.
            compose_rune_grade = rune_detail.grade;
        }

        // If no run reached six, the grade returns to the lowest one. For example, with grades
        // [1,1,1,2,2,3], three runes of grade 1 are placed, and the start button stays hidden.
        if (count < 6)
        {
            compose_rune_grade = detail.grade;
        }

        int next_add = 0;
        // Places runes of the chosen grade in list order. add_compose_rune only fills free slots,
        // so at most six runes are placed. next_add counts the attempts, and the start button is
        // shown once that count reaches six.
        for (int i = 0; i < list.Count; i++)
        {
            Simulator.RUNE_INFO rune = list[i];
            NrRuneDetailInfo rune_detail = NrTSingleton<TableRuneDetailInfo>.Instance.Get(rune.kind, rune.level);
            if (rune_detail.grade != compose_rune_grade)
            {
                continue;
            }

            if (next_add > 6)
            {
                break;
            }

            add_compose_rune(rune);
            next_add++;
        }

        if (next_add >= 6)
        {
            control_compose_start_btn(true);
        }

        update_compose_runes();
        update_runes_list();
    }

    /// <summary>
    /// Opens the screen that matches the first active jump marker. For soldier and building, the
    /// tutorial must allow the strategy info button; if it does not, the method returns without
    /// closing this dialog. Otherwise the dialog closes after the target screen opens.
    /// </summary>
    void onclick_unit_go()
    {
        if (gameobj_go_general.activeInHierarchy)
        {
            UIFormManager.Instance.OpenUIForm<LobbyGeneralListDlg>(string.Empty, TsLoadRequest.LoadType.None, "UI Root (2D)");
        }
        else if (gameobj_go_soldier.activeInHierarchy)
        {
            if (!NrTSingleton<LobbyTutorial>.Instance.IsEnableObj(LobbyObj.eStrObj.Btn_StrategyMyInfo))
            {
                return;
            }

            PVP_MyUnitListInfoDlg pvp_myunit = UIFormManager.Instance.GetUIForm<PVP_MyUnitListInfoDlg>(PVP_MyUnitListInfoDlg.UI_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
            pvp_myunit.OpenSoldierTab();
        }
        else if (gameobj_go_building.activeInHierarchy)
        {
            if (!NrTSingleton<LobbyTutorial>.Instance.IsEnableObj(LobbyObj.eStrObj.Btn_StrategyMyInfo))
            {
                return;
            }

            PVP_MyUnitListInfoDlg pvp_myunit = UIFormManager.Instance.GetUIForm<PVP_MyUnitListInfoDlg>(PVP_MyUnitListInfoDlg.UI_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
            pvp_myunit.OpenBuildingTab();
        }

        Close();
    }

    void onclick_compose_rune_sub()
    {
        // The rune comes from the frame button that was pressed, whose data update_compose_runes
        // sets.
        Simulator.RUNE_INFO rune_info = (Simulator.RUNE_INFO)((UIButtonEx)UIButton.current).data;
        deselect_compose_rune(rune_info);
    }

    /// <summary>
    /// Removes a rune from its slot. When no slot stays filled, the grade drops back to 0, so the
    /// next pick can start a new grade. The start button is hidden because fewer than six runes are
    /// now placed.
    /// </summary>
    void deselect_compose_rune(Simulator.RUNE_INFO rune)
    {
        remove_compose_rune(rune);

        if (getcnt_compose_rune() <= 0)
        {
            compose_rune_grade = 0;
        }

        control_compose_start_btn(false);

        update_compose_runes();
        update_runes_list();
    }

    /// <summary>
    /// Hides the compose block overlay after delay_time seconds by calling the parameterless
    /// overload by name through Invoke.
    /// </summary>
    public void UnActiveComposeBlock(float delay_time)
    {
        this.Invoke("UnActiveComposeBlock", delay_time);
    }

    void UnActiveComposeBlock()
    {
        ActiveComposeBlock(false);
    }

    public void ActiveComposeBlock(bool active)
    {
        gameobj_compose_block.SetActive(active);
    }

    public bool GetComposeGameObjectActive()
    {
        return gameobj_compose.activeInHierarchy;
    }

    /// <summary>
    /// An index of 6 or more returns a new, empty RUNE_INFO rather than throwing. An empty slot
    /// returns null, and a negative index throws IndexOutOfRangeException.
    /// </summary>
    public Simulator.RUNE_INFO GetComposeRuneInfo(int iIDX)
    {
        if (6 <= iIDX)
            return new Simulator.RUNE_INFO();

        return compose_runes[iIDX];
    }

    /// <summary>
    /// Takes the rune from the clicked row button's data. While compose is open, a rune whose
    /// compose probability is negative is rejected with a message. A rune whose grade differs from
    /// any placed rune is also rejected. Clicking a rune that is already placed removes it again. A
    /// seventh rune is refused, with the start button shown. Otherwise the rune is placed, and the
    /// start button appears when exactly six are placed.
    /// </summary>
    public void onclick_select_rune()
    {
        select_rune = (Simulator.RUNE_INFO)((UIButtonEx)UIButton.current).data;

        if (gameobj_compose.activeInHierarchy)
        {
            NrRuneDetailInfo select_rune_detail_info = NrTSingleton<TableRuneDetailInfo>.Instance.Get(select_rune.kind, select_rune.level);
            NrRuneComposeInfo rune_compose_info = NrTSingleton<TableRuneCompose>.Instance.Get(select_rune_detail_info.grade);
            if (rune_compose_info.probability < 0)
            {
                GlobalFunc.SetSystemMessage(79, string.Empty, string.Empty);
                return;
            }

            for (int i = 0; i < compose_runes.Length; i++)
            {
                if (compose_runes[i] == null)
                {
                    continue;
                }

                NrRuneDetailInfo compose_rune_detail_info = NrTSingleton<TableRuneDetailInfo>.Instance.Get(compose_runes[i].kind, compose_runes[i].level);
                
                if (select_rune_detail_info.grade != compose_rune_detail_info.grade)
                {
                    GlobalFunc.SetSystemMessage(76, string.Empty, string.Empty);
                    return;
                }

                // The grade check comes first but cannot block this case, because the same rune
                // always has the same grade as itself.
                if (select_rune == compose_runes[i])
                {
                    deselect_compose_rune(select_rune);
                    return;
                }
            }

            if (getcnt_compose_rune() >= 6)
            {
                control_compose_start_btn(true);
                GlobalFunc.SetSystemMessage(77, string.Empty, string.Empty);

                return;
            }

            // Setting the grade from the picked rune means the first rune placed decides which
            // grade the later picks must match.
            compose_rune_grade = select_rune_detail_info.grade;
            add_compose_rune(select_rune);
            control_compose_start_btn(getcnt_compose_rune() == 6);

            update_compose_runes();
            update_runes_list(false);
            return;
        }
        else
        {
            // In browse mode, a click only fills and shows the detail panel for the rune.
            update_select_rune_info();
        }
    }

    /// <summary>
    /// Drops the selection and goes back to the decoration panel, keeping the list's scroll
    /// position.
    /// </summary>
    void onclick_runeinfo_close()
    {
        select_rune = null;
        control_select_info(false);
        update_runes_list(false);
    }

    /// <summary>
    /// Shows the sell popup for the selected rune and fills its icon, name, attribute and grade.
    /// The price comes from the sell_price of the rune's grade in TableRuneCompose. The same price
    /// is written to the reward label that play_exploit_get animates later. If a table row is
    /// missing, the popup stays open with the fields filled so far.
    /// </summary>
    void onclick_sell()
    {
        if (select_rune == null)
        {
            return;
        }

        gameobj_rune_sell.SetActive(true);

        int kind = select_rune.kind;
        int level = select_rune.level;

        NrItemBasicInfo rune_basic_info = NrTSingleton<TableItemBasicInfo>.Instance.Get(kind, level);

        if (rune_basic_info == null)
        {
            Debug.LogError("rune_basic_info is null! kind : " + kind + " level : " + level);
            return;
        }

        NrRuneDetailInfo rune_detail_info = NrTSingleton<TableRuneDetailInfo>.Instance.Get(kind, level);

        if (rune_detail_info == null)
        {
            Debug.LogError("rune_detail_info is null! kind : " + kind + " level : " + level);
            return;
        }

        sprite_rune_sell.spriteName = rune_basic_info.icon_sprite;
        sprite_rune_atb_sell.spriteName = NrTSingleton<TableRuneDetailInfo>.Instance.GetSpriteATB(kind, level);
        label_sell_rune_name.text = NTextManager.Instance.GetText(rune_basic_info.text_type_name, rune_basic_info.text_key_name);
        label_sell_rune_atb.text = NrTSingleton<TableRuneDetailInfo>.Instance.GetTextATB(kind, level);

        string grade_str = NTextManager.Instance.GetText("Interface", 2872);
        string result = string.Empty;

        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref result, grade_str, "param", rune_detail_info.grade);

        label_sell_rune_grade.text = result;

        NrRuneComposeInfo rune_compose_info = NrTSingleton<TableRuneCompose>.Instance.Get(rune_detail_info.grade);

        if (rune_compose_info == null)
        {
            return;
        }

        label_sell_rune_cost.text = rune_compose_info.sell_price.ToString();
        label_exploit_get.text = rune_compose_info.sell_price.ToString();
    }

    void onclick_sell_rune_yes()
    {
        if (select_rune == null)
        {
            return;
        }

        PROTOCOL.GAME.GS_RUNE_DELETE_SET_REQ send_request = new PROTOCOL.GAME.GS_RUNE_DELETE_SET_REQ();

        // Selling uses delete_type 0 with a single id at index 0, while compose uses delete_type 1
        // with six ids.
        send_request.delete_type = 0;
        send_request.rune_id[0] = select_rune.idx;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_RUNE_DELETE_SET_REQ, send_request);

        // The selection is cleared right after sending, so a second click on yes does nothing. The
        // popup itself stays open until play_exploit_get or the no button hides it.
        select_rune = null;
        update_runes_list(false);
    }

    /// <summary>
    /// Closes the sell popup and shows the reward label. Each of its three tweens is reset to the
    /// beginning before playing, so the animation replays in full on every sale.
    /// </summary>
    public void play_exploit_get()
    {
        gameobj_rune_sell.SetActive(false);

        gameobj_exploit_get.SetActive(true);
        TweenPosition pos = label_exploit_get.gameObject.GetComponent<TweenPosition>();
        pos.ResetToBeginning();
        pos.PlayForward();
        TweenScale scale = label_exploit_get.gameObject.GetComponent<TweenScale>();
        scale.ResetToBeginning();
        scale.PlayForward();
        TweenAlpha alpha = label_exploit_get.gameObject.GetComponent<TweenAlpha>();
        alpha.ResetToBeginning();
        alpha.PlayForward();
    }

    void onclick_sell_rune_no()
    {
        gameobj_rune_sell.SetActive(false);
    }

    /// <summary>
    /// Closes this dialog, then opens the build selection dialog on its runes tab. The lobby form
    /// is closed only when the build dialog was obtained.
    /// </summary>
    void onclick_gostore()
    {
        Close();

        PVP_BuildSelectDlg pvp_build_select = UIFormManager.Instance.GetUIForm<PVP_BuildSelectDlg>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (null != pvp_build_select)
        {
            pvp_build_select.SetDefaultTap(PVP_BuildSelectDlg.eTabType.TT_RUNES);
            pvp_build_select.Open();

            LobbyMainDlg Lobby = UIFormManager.Instance.FindUIForm<LobbyMainDlg>("Lobby3");
            Lobby.Close();
        }
    }

    /// <summary>
    /// The detail panel is hidden only in browse mode; in compose mode the compose panel stays as
    /// it is. The list is then rebuilt in grade order with its scroll reset.
    /// </summary>
    void onclick_sort_grade()
    {
        if (!gameobj_compose.activeInHierarchy)
        {
            control_select_info(false);
        }

        sort_type = SORT_TYPE.GRADE;
        update_runes_list();
    }

    /// <summary>
    /// Works like the grade sort but orders by attribute value, highest first.
    /// </summary>
    void onclick_sort_atb()
    {
        if (!gameobj_compose.activeInHierarchy)
        {
            control_select_info(false);
        }

        sort_type = SORT_TYPE.ATB;
        update_runes_list();
    }

    /// <summary>
    /// Asks the user to confirm a bag enlargement. Nothing is asked when RuneSlotMaxCount has
    /// already reached RUNES_BAG_MAX_SLOTCOUNT; a message with that maximum is shown instead. The
    /// cost and slot gain come from the battle constant table and fill param1 and param2 of the
    /// prompt.
    /// </summary>
    void onclick_enlarge()
    {
        string title = ValtaNix.NTextManager.Instance.GetText("interface", "2816");
        string pretext = ValtaNix.NTextManager.Instance.GetText("interface", "2886");
        string text = string.Empty;

        BaseTable.NrBattleConstant cost_table = NrTSingleton<BaseTable.TableBattleConstant>.Instance.Get("RUNES_BAG_ENLARGE_CASH");
        int cost = (int)cost_table.Value;
        BaseTable.NrBattleConstant count_table = NrTSingleton<BaseTable.TableBattleConstant>.Instance.Get("RUNES_BAG_ENLARGE_SLOTCOUNT");
        int count = (int)count_table.Value;

        BaseTable.NrBattleConstant max_knowledge_slot = NrTSingleton<BaseTable.TableBattleConstant>.Instance.Get("RUNES_BAG_MAX_SLOTCOUNT");
        if (NrTSingleton<Inventory>.Instance.RuneSlotMaxCount >= (int)max_knowledge_slot.Value)
        {
            GlobalFunc.SetSystemMessage_exp(80, string.Empty, string.Empty, max_knowledge_slot.Value.ToString(), string.Empty);
            return;
        }

        check_send_enlarge_packet = false;
        // The cost is passed as the message box's user data, and send_enlarge_bag reads it back.
        // For example, a cost of 100 is passed as "100".
        string s_cost = string.Format("{0}", cost);

        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text, pretext, "param1", cost, "param2", count);

        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, send_enlarge_bag, null, title, text, s_cost);
    }

    /// <summary>
    /// Parses the cost from the first comma-separated field of the user data and refuses the
    /// request when it exceeds the user's Cash. Otherwise it sends the slot-count request once,
    /// using check_send_enlarge_packet. int.Parse throws if the field is not a number.
    /// </summary>
    void send_enlarge_bag(string userdata)
    {
        string[] split = userdata.Split(',');

        int cost = int.Parse(split[0]);

        if (cost > NrTSingleton<CUser>.Instance.Cash)
        {
            GlobalFunc.SetSystemMessage(73, string.Empty, string.Empty);
            return;
        }

        if (check_send_enlarge_packet)
            return;

        check_send_enlarge_packet = true;
        PROTOCOL.GAME.GS_RUNE_INVENTORY_SLOTCOUNT_ADD_REQ send_req = new PROTOCOL.GAME.GS_RUNE_INVENTORY_SLOTCOUNT_ADD_REQ();
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_RUNE_INVENTORY_SLOTCOUNT_ADD_REQ, send_req);
    }
}
