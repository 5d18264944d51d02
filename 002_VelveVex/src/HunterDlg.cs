/*
 * Runs a hunt screen in two phases: the player sets up a fight against a group of up to three
 * monster slots, then watches the result play back one kill at a time. In setup, Open(CHuntUnit)
 * fills the monster slots and the available hunter buttons. OnClickTerritoryUnit and OnClickMinus
 * move units between the available list (territory_unit_list) and the selected hunters
 * (select_hunters), and the start button sends both sides to the server. hunt_start then receives
 * a list of kill records. Update plays one record about every second through a tween, an effect
 * callback and an *_end callback, and each callback updates counts and the log text. Once every
 * record has played, check_record_end reports the result, and only then can Close dismiss the
 * dialog.
 */
using System.Collections;
using System.Collections.Generic;
using BaseTable;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;

public class HunterDlg : UIForm
{
    /// <summary>
    /// Screen sections, each shown or hidden as a whole; area_init shows all but Relay, and
    /// hunt_start hides all but Relay.
    /// </summary>
    private enum Area
    {
        UnitControl = 0,
        BattleStart,
        Relay,
        Explain
    }

    /// <summary>
    /// Keys into Grids for the four layout grids bound in BindUIControls.
    /// </summary>
    private enum Grid
    {
        Monster,
        Hunter,
        HunterBackground,
        TerritoryUnit,
    }

    private Dictionary<Area, GameObject> Areas = new Dictionary<Area, GameObject>();
    private Dictionary<Grid, UIGrid> Grids = new Dictionary<Grid, UIGrid>();
    private List<GameObject> Monsters = new List<GameObject>();
    private List<GameObject> Hunters = new List<GameObject>();
    
    /// <summary>
    /// Selected hunters as kind to chosen count. Enumeration order decides which hunter slot shows
    /// each kind, and Update and send_hunt_start walk it in the same order to find the same slot.
    /// </summary>
    private Dictionary<int, int> select_hunters = new Dictionary<int, int>();
    /// <summary>
    /// Count labels of the visible hunter slots, keyed by kind; rebuilt on each update_hunter so
    /// the count can change without rebinding the whole slot.
    /// </summary>
    private Dictionary<int, UILabel> labels_select_hunter_count = new Dictionary<int, UILabel>();
    private Dictionary<int, UILabel> labels_territory_unit_count = new Dictionary<int, UILabel>();
    private Dictionary<int, UILabel> labels_monster_count = new Dictionary<int, UILabel>();
    /// <summary>
    /// Hunter kinds the player can still pick, as kind to the count held when the dialog opened. A
    /// kind is removed once none of it is left unselected and is re-added by OnClickMinus.
    /// </summary>
    private Dictionary<int, int> territory_unit_list = new Dictionary<int, int>();
    /// <summary>
    /// Kill records from hunt_start, played in order. A non-empty list also marks the playback
    /// phase, which blocks OnClickMinus.
    /// </summary>
    private List<Simulator.HuntRecord> recordlist = new List<Simulator.HuntRecord>();
    /// <summary>
    /// Minus buttons of the three hunter slots, shown during setup and hidden once playback starts.
    /// </summary>
    private List<GameObject> gameobj_minus_sprite = new List<GameObject>();
    /// <summary>
    /// Monster group being fought. Its MonsterNum and MonsterKind arrays are changed in place as
    /// monsters die during playback.
    /// </summary>
    private CHuntUnit select_monster;
    
    private UILabel label_relaybattle;
    private float record_time;
    public static string PrefabName = "hunter3";
    /// <summary>
    /// Index of the next record to play. Close and check_record_end test it against
    /// recordlist.Count to tell whether playback is done.
    /// </summary>
    private int record_index;
    /// <summary>
    /// Result used by check_record_end. Nothing in this class assigns it, so it must be set before
    /// the last record finishes.
    /// </summary>
    public bool isWin;
    /// <summary>
    /// Battle log shown in label_relaybattle. Each entry is inserted at index 0, so the newest line
    /// is on top.
    /// </summary>
    private System.Text.StringBuilder record = new System.Text.StringBuilder();

    private Transform trans_monster_area;
    private Transform trans_hunter_area;
    /// <summary>
    /// Killer and dead unit of the record being played, copied from recordlist in Update and read
    /// by the callbacks that follow.
    /// </summary>
    private int killer_unit_kind;
    private int killer_unit_level;
    private int dead_unit_kind;
    private int dead_unit_level;
    /// <summary>
    /// The attacking slot, moved by the tween and put back at pre_go_start_pos when the record
    /// finishes.
    /// </summary>
    private GameObject go_start;
    /// <summary>
    /// The slot that takes the hit; effects are parented to it and it is shaken.
    /// </summary>
    private GameObject go_target;
    /// <summary>
    /// Count left in the target slot before this kill. A value of 1 means the kill empties the
    /// slot, so the die effect and sound are used.
    /// </summary>
    private int target_num;
    private Vector3 pre_go_start_pos;

    /// <summary>
    /// Finds the child objects by fixed names under UIObject and stores them in the Areas and Grids
    /// dictionaries. Every later method indexes these dictionaries directly, so this must run
    /// before any Open call.
    /// </summary>
    public override void BindUIControls()
    {
        var MatchArea = NkUtil.GetChildNoRecursive(UIObject.transform, "MatchArea");

        //몬스터
        trans_monster_area = NkUtil.GetChildNoRecursive(MatchArea, "MonsterArea");
        UIGrid monster_grid = null;
        BindControl(MatchArea, ref monster_grid, "MonsterGrid");
        Grids.Add(Grid.Monster, monster_grid);
        var monster1 = NkUtil.GetChildNoRecursive(Grids[Grid.Monster].transform, "Hunter_MonsterUnit1");
        Monsters.Add(monster1.gameObject);
        var monster2 = NkUtil.GetChildNoRecursive(Grids[Grid.Monster].transform, "Hunter_MonsterUnit2");
        Monsters.Add(monster2.gameObject);
        var monster3 = NkUtil.GetChildNoRecursive(Grids[Grid.Monster].transform, "Hunter_MonsterUnit3");
        Monsters.Add(monster3.gameObject);

        //사냥꾼
        trans_hunter_area = NkUtil.GetChildNoRecursive(MatchArea, "MyUnitArea");
        UIGrid hunter_grid = null;
        BindControl(MatchArea, ref hunter_grid, "MyUnitGrid");
        Grids.Add(Grid.Hunter, hunter_grid);
        var hunter1 = NkUtil.GetChildNoRecursive(Grids[Grid.Hunter].transform, "Hunter_MyUnit1");
        gameobj_minus_sprite.Add(NkUtil.GetChildNoRecursive(hunter1, "Btn_Minus").gameObject);
        // Hunter slots start hidden; update_hunter shows one for each selected kind.
        hunter1.gameObject.SetActive(false);
        Hunters.Add(hunter1.gameObject);
        var hunter2 = NkUtil.GetChildNoRecursive(Grids[Grid.Hunter].transform, "Hunter_MyUnit2");
        gameobj_minus_sprite.Add(NkUtil.GetChildNoRecursive(hunter2, "Btn_Minus").gameObject);
        hunter2.gameObject.SetActive(false);
        Hunters.Add(hunter2.gameObject);
        var hunter3 = NkUtil.GetChildNoRecursive(Grids[Grid.Hunter].transform, "Hunter_MyUnit3");
        gameobj_minus_sprite.Add(NkUtil.GetChildNoRecursive(hunter3, "Btn_Minus").gameObject);
        hunter3.gameObject.SetActive(false);
        Hunters.Add(hunter3.gameObject);

        UIGrid hunter_bg_grid = null;
        BindControl(MatchArea, ref hunter_bg_grid, "MyUnitBgGrid");
        Grids.Add(Grid.HunterBackground, hunter_bg_grid);

        //유닛
        var UnitControlArea = NkUtil.GetChildNoRecursive(UIObject.transform, "UnitControlArea");
        Areas.Add(Area.UnitControl, UnitControlArea.gameObject);
        UIGrid territory_unit_grid = null;
        BindControl(UnitControlArea, ref territory_unit_grid, "UnitControlGrid");
        Grids.Add(Grid.TerritoryUnit, territory_unit_grid);

        //사냥시작
        var BattleStartArea = NkUtil.GetChildNoRecursive(UIObject.transform, "BattleStartArea");
        Areas.Add(Area.BattleStart, BattleStartArea.gameObject);

        //릴레이
        var RelayBattleArea = NkUtil.GetChildNoRecursive(UIObject.transform, "RelayBattleArea");
        Areas.Add(Area.Relay, RelayBattleArea.gameObject);
       
        //Explain
        var Explain = NkUtil.GetChildNoRecursive(UIObject.transform, "Label_BeforeStart");
        // The explain label is hidden once here and never shown by this class.
        Explain.gameObject.SetActive(false);
        
        label_relaybattle = null;
        BindControl(Areas[Area.Relay].transform, ref label_relaybattle, "Label_RelayBattle");

        UIButton button_close = null;
        BindControl(UIObject.transform, ref button_close, "CloseButton");
        // Close refuses to close while records are still playing.
        BindEvent(button_close, Close);


        UIButtonEx button_start = null;
        BindControl(BattleStartArea, ref button_start, "Button_Start");
        BindEvent(button_start, OnclickHuntStart);
    }
    public override void BindUIEvents() { }

    public override void Init() { }

    /// <summary>
    /// Resetting the index to 0 together with clearing the list makes record_index ==
    /// recordlist.Count, which enables Close and OnClickMinus again.
    /// </summary>
    private void init_record_data()
    {
        recordlist.Clear();
        record_index = 0;
    }

    /// <summary>
    /// Shows or hides every slot's minus button at once; Open shows them and hunt_start hides them.
    /// </summary>
    private void set_gameobj_minus_sprite(bool active)
    {
        for (int i = 0; i < gameobj_minus_sprite.Count; ++i)
        {
            gameobj_minus_sprite[i].gameObject.SetActive(active);
        }
    }


    /// <summary>
    /// Prepends a white-tagged line to the log and redraws it, the same way the kill entries are
    /// added.
    /// </summary>
    public void set_record_reward(string msg)
    {
        msg = "[ffffff]" + msg;
        record.Insert(0, msg);
        label_relaybattle.text = record.ToString();
    }

    /// <summary>
    /// Shows or hides every child of one grid, used around Reposition so layout counts all slots.
    /// </summary>
    private void set_grid_active(Grid grid, bool active)
    {
        for (int i = 0; i < Grids[grid].transform.childCount; ++i)
        {
            var child = Grids[grid].transform.GetChild(i);
            child.gameObject.SetActive(active);
        }
    }


    public override void Open()
    {
        base.Open();
    }

    /// <summary>
    /// Opens the dialog for one monster group, or drops the group if it can't be fought. It resets
    /// all setup and playback state, because the same dialog instance is reused for each hunt.
    /// </summary>
    public void Open(CHuntUnit monster)
    {
        int hunter_cnt = 0;
        int dead_cnt = 0;
        for (int n = 0; n < 3; ++n)
        {
            int kind = monster.GroupInfo.MonsterKind[n];
            int level = monster.GroupInfo.MonsterLevel[n];
            int num = monster.GroupInfo.MonsterNum[n];

            NrUnitInfo unit = NrTSingleton<TableUnitInfo>.Instance.Get(kind, level);
            // A slot counts here when its kind and level aren't in the unit table or its unit Type
            // isn't 7; a slot with a count of 0 or less counts as dead. Each slot can add to both
            // counters.
            if (unit == null || unit.Type != 7) hunter_cnt++;
            if (num <= 0) dead_cnt++;
        }
        // If all three slots fall in either group, the group is removed locally and the server is
        // asked to destroy it. For example, three slots with MonsterNum 0 give dead_cnt 3. The
        // dialog then isn't opened.
        if (hunter_cnt >= 3 ||
            dead_cnt >= 3)
        {
            NrTSingleton<CTerritory>.Instance.RemoveHuntUnit(monster.GroupIDX);
            var packet = new GS_HUNT_DESTROY_GROUP_REQ();
            packet.GROUP_IDX = monster.GroupIDX;
            SendPacket.GetInstance().SendObject(ePACKET_ID.GS_HUNT_DESTROY_GROUP_REQ, packet);
            return;
        }

        // Calls the parameterless Open, which only calls base.Open.
        Open();

        Grids[Grid.HunterBackground].gameObject.SetActive(true);

        // Turning the area off and on in a row re-runs its activation.
        Areas[Area.UnitControl].SetActive(false);
        Areas[Area.UnitControl].SetActive(true);

        select_monster = monster;
        // Any selection left over from an earlier hunt is dropped before the buttons are rebuilt
        // from territory counts.
        select_hunters.Clear();

        init_territory_unit();
        update_monster();

        set_gameobj_minus_sprite(true);
        Grids[Grid.Monster].Reposition();
        // All hunter slots are activated so Reposition lays out the full three positions, then
        // hidden again until update_hunter shows the selected ones.
        set_grid_active(Grid.Hunter, true);
        Grids[Grid.Hunter].Reposition();
        set_grid_active(Grid.Hunter, false);

        // Setting Length to 0 empties the log kept from the last hunt.
        record.Length = 0;

        area_init();

        init_record_data();
        // Undoes the ±30 offsets applied by hunt_start.
        trans_hunter_area.localPosition = new Vector3(0, 0, 0);
        trans_monster_area.localPosition = new Vector3(0, 0, 0);

        AudioManager.Instance.PlayUI(UIObject, "ETC/vox_battle_start_v01(1)", AudioManager.ePlayType.NONE);
        AudioManager.Instance.PlayBGMSet("siege_battle");

    }

    /// <summary>
    /// Closes only when no playback is pending: either no records yet (both 0) or the last record
    /// has played. A click during playback is ignored.
    /// </summary>
    public override void Close()
    {
        // Before a hunt starts, both values are 0, so the dialog can be closed during setup.
        if (record_index == recordlist.Count)
        {
            base.Close();
            AudioManager.Instance.PlayBGMSet("territory", false);
        }
    }

    /// <summary>
    /// Runs after each record. It does nothing until the last one, then prepends the win or loss
    /// line and sends the result packet once.
    /// </summary>
    private void check_record_end()
    {
        // 기록 끝
        if (record_index != recordlist.Count)
            return;

        // A win picks one of two system texts at random (Random.Range upper bound is exclusive, so
        // index 0 or 1) and tags it green; a loss uses one text tagged red.
        if (isWin == true)
        {
            int[] idxs = { 434, 436 };
            string desc = NTextManager.Instance.GetText("System", idxs[Random.Range(0, 2)]);
            desc = "[11bb22]" + desc;
            record.Insert(0, desc);
        }
        else
        {
            string desc = NTextManager.Instance.GetText("System", "435");
            desc = "[bb2211]" + desc;
            record.Insert(0, desc);
        }

        label_relaybattle.text = record.ToString();

        // Sent once, when record_index first reaches the list length, since each record increments
        // the index exactly once.
        var packet = new GS_MESSAGE_KEEPER_TAKEOUT_REQ();
        packet.type = 0;
        packet.isWin = isWin;
        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_MESSAGE_KEEPER_TAKEOUT_REQ, packet);
    }

    /// <summary>
    /// Called by iTween on UIObject when the monster's lunge ends. It plays the hit on the hunter
    /// slot and, after 0.5 s, hands off to hunterdie_end.
    /// </summary>
    private void hunterdie_description_end()
    {

        // 피튀기는 효과
        string path = "Prefabs/Effects/eff_ui_hunter_hit";
        var res = TsLoaderManager.Instance.Load_Object(path);
        var obj = Instantiate(res) as GameObject;
        // The effect is parented to the target and destroyed after 1 s, so it doesn't need
        // cleanup.
        if (obj != null)
        {
            obj.transform.parent = go_target.transform;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            DestroyObject(obj, 1.0f);
        }

        // target_num holds the slot's count before this kill, so 1 means the last unit of that
        // kind dies.
        if (target_num == 1)
        {

            string path2 = "Prefabs/Effects/eff_ui_hunter_die";
            var res2 = TsLoaderManager.Instance.Load_Object(path2);
            var obj2 = Instantiate(res2) as GameObject;
            if (obj2 != null)
            {
                obj2.transform.parent = go_target.transform;
                obj2.transform.localPosition = new Vector3(0, 0, 0);
                DestroyObject(obj2, 1.0f);
            }

            AudioManager.Instance.PlayUI(obj, "ETC/ui_sfx_hunter_die");
        }
        else
        {
            AudioManager.Instance.PlayUI(obj, "ETC/ui_sfx_hunter_hit");
        }

        // Shakes the target sideways by 0.1 for 0.3 s; the 0.5 s delay below lets the shake finish
        // first.
        iTween.ShakePosition(go_target, new Vector3(0.1f, 0.0f, 0.0f), 0.3f);

        // Invoke calls by method name, so renaming hunterdie_end breaks this chain without a
        // compile error.
        Invoke("hunterdie_end", 0.5f);
    }

    /// <summary>
    /// Monster-side mirror of hunterdie_description_end. It adds a kind-specific death sound for
    /// three monster kinds, then calls monsterdie_end after 0.5 s.
    /// </summary>
    private void monsterdie_description_end()
    {

        string path = "Prefabs/Effects/eff_ui_hunter_hit";
        var res = TsLoaderManager.Instance.Load_Object(path);
        var obj = Instantiate(res) as GameObject;
        if (obj != null)
        {
            obj.transform.parent = go_target.transform;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            DestroyObject(obj, 1.0f);
        }

        if (target_num == 1)
        {
            string path2 = "Prefabs/Effects/eff_ui_hunter_die";
            var res2 = TsLoaderManager.Instance.Load_Object(path2);
            var obj2 = Instantiate(res2) as GameObject;
            if (obj2 != null)
            {
                obj2.transform.parent = go_target.transform;
                obj2.transform.localPosition = new Vector3(0, 0, 0);
                DestroyObject(obj2, 1.0f);
            }

            AudioManager.Instance.PlayUI(obj, "ETC/ui_sfx_hunter_die");

            // Only kinds 6003, 6004 and 6010 get an extra death sound; any other kind plays only
            // the general die sound.
            if (dead_unit_kind == 6003)
            {
                string tmp = string.Format("ETC/sfx_hunter_pig_die_01");
                AudioManager.Instance.PlayUI(UIObject, tmp);
            }
            else if (dead_unit_kind == 6004)
            {
                string tmp = string.Format("ETC/sfx_hunter_wolf_die_01");
                AudioManager.Instance.PlayUI(UIObject, tmp);
            }
            else if (dead_unit_kind == 6010)
            {
                string tmp = string.Format("ETC/sfx_hunter_eagle_die_01");
                AudioManager.Instance.PlayUI(UIObject, tmp);
            }

        }
        else
        {
            AudioManager.Instance.PlayUI(obj, "ETC/ui_sfx_hunter_hit");
        }

        iTween.ShakePosition(go_target, new Vector3(0.1f, 0.0f, 0.0f), 0.3f);

        Invoke("monsterdie_end", 0.5f);
    }

    /// <summary>
    /// Finishes a record in which a hunter died. It logs the kill with the killer and victim names
    /// in red, takes one off the hunter slot, restores the attacker, then checks for the end.
    /// </summary>
    private void hunterdie_end()
    {
        NrUnitInfo killer = NrTSingleton<TableUnitInfo>.Instance.Get(killer_unit_kind, killer_unit_level);
        NrUnitInfo deader = NrTSingleton<TableUnitInfo>.Instance.Get(dead_unit_kind, dead_unit_level);
        int[] idxs = { 432, 433, 437 };
        string text = NTextManager.Instance.GetText("System", idxs[Random.Range(0, 3)]);
        string desc = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref desc, text, "name1", killer.Name, "name2", deader.Name);
        desc = "[bb2211]" + desc;
        record.Insert(0, desc);

        // Reduces the selected count of that kind in place. For example, 2 becomes 1, and the slot
        // label is updated. When it reaches 0, remove_hunter drops the kind and rebuilds the
        // slots.
        int curr = --select_hunters[dead_unit_kind];
        remove_hunter(dead_unit_kind, curr);

        Grids[Grid.Hunter].Reposition();
        label_relaybattle.text = record.ToString();
        // Moving on to the next record lets Update play it once a second has passed since the
        // previous one started.
        record_index++;

        // The spring tween left the attacker at the lunge target; it is put back where it was
        // before Update moved it.
        go_start.transform.localPosition = pre_go_start_pos;   //이동한 위치 복원

        check_record_end();
    }

    /// <summary>
    /// 몬스터가 애니메이션 끝날때
    /// </summary>
    private void monsterdie_end()
    {
        // Finishes a record in which a monster died: it updates the group's counts, logs the kill
        // in green, restores the attacker and checks for the end. The names are looked up by kind
        // only, not by level.
        NrUnitInfo killer = NrTSingleton<TableUnitInfo>.Instance.Get(killer_unit_kind);
        NrUnitInfo deader = NrTSingleton<TableUnitInfo>.Instance.Get(dead_unit_kind);
        // Only the first slot with the same kind and level is reduced; break stops further
        // matches.
        for (int i = 0; i < 3; ++i)
        {
            int kind = select_monster.GroupInfo.MonsterKind[i];
            int level = select_monster.GroupInfo.MonsterLevel[i];
            if (kind == dead_unit_kind &&
                level == dead_unit_level)
            {
                int curr = --select_monster.GroupInfo.MonsterNum[i];
                // An emptied slot gets kind 0, which update_monster treats as empty and hides.
                // Otherwise only its number label changes.
                if (curr <= 0)
                {
                    select_monster.GroupInfo.MonsterKind[i] = 0;
                    update_monster();
                }
                else
                {
                    update_monster_count(i, curr);
                }
                break;
            }
        }

        int[] idxs = { 432, 433, 437 };
        string text = NTextManager.Instance.GetText("System", idxs[Random.Range(0, 3)]);
        string desc = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref desc, text, "name1", killer.Name, "name2", deader.Name);
        desc = "[11bb22]" + desc;
        record.Insert(0, desc);
        label_relaybattle.text = record.ToString();
        record_index += 1;
        go_start.transform.localPosition = pre_go_start_pos;   //이동한 위치 복원

        check_record_end();
    }


    /// <summary>
    /// Playback driver: each time it runs with records pending, it checks whether over one second
    /// of real time has passed. If so, it starts the next record's animation and sets which
    /// callbacks follow.
    /// </summary>
    public override void Update()
    {
        base.Update();

        // Nothing to do before hunt_start or after the last record.
        if (recordlist.Count <= 0 || recordlist.Count <= record_index) return;

        // realtimeSinceStartup ignores time scale. record_time is set before the tween starts, so
        // records start about one second apart unless the callback chain takes longer.
        if (Mathf.Abs(record_time - Time.realtimeSinceStartup) > 1.0f)  //1초후)
        {
            record_time = Time.realtimeSinceStartup;   //타임 업데이트

            killer_unit_kind = recordlist[record_index].killer_unit_kind;
            killer_unit_level = recordlist[record_index].killer_unit_level;
            dead_unit_kind = recordlist[record_index].dead_unit_kind;
            dead_unit_level = recordlist[record_index].dead_unit_level;

            Vector3 move_position = new Vector3();

            // A record whose dead unit UID is the player's own UID is a hunter death; any other
            // UID is taken as a monster death.
            if (recordlist[record_index].dead_unit_uid == NrTSingleton<CUser>.Instance.UID)     //들어온 uid가 사냥꾼 uid이면
            {
                int c = 0;
                // The hunter slot index is the position of the kind in select_hunters, matching
                // how update_hunter assigned the slots.
                foreach (var unit in select_hunters)
                {
                    var obj = Grids[Grid.Hunter].transform.GetChild(c);
                    var local_pos = obj.localPosition;
                    if (unit.Key == dead_unit_kind)
                    {
                        go_target = obj.gameObject;
                        // 화면 밖으로 나감
                        move_position = new Vector3(600, local_pos.y, local_pos.z);
                        target_num = unit.Value;
                        break;
                    }
                    ++c;
                }

                // 사냥꾼의 때린 몬스터
                for (int i = 0; i < 3; ++i)
                {
                    // The killer monster is the first slot matching both kind and level. If none
                    // matches, go_start stays at its previous value.
                    var monster = Grids[Grid.Monster].transform.GetChild(i);
                    int kind = select_monster.GroupInfo.MonsterKind[i];
                    int level = select_monster.GroupInfo.MonsterLevel[i];
                    if (kind == killer_unit_kind &&
                        level == killer_unit_level)
                    {
                        go_start = monster.gameObject;
                        break;
                    }
                }

                // A copy of the attacker's position is kept so the *_end callback can undo the
                // lunge.
                Vector3 cpos = go_start.transform.localPosition;
                pre_go_start_pos = new Vector3(cpos.x, cpos.y, cpos.z);
                Hashtable hash = new Hashtable();
                hash.Add("position", move_position);
                hash.Add("islocal", true);
                hash.Add("easetype", iTween.EaseType.spring);
                hash.Add("time", 0.1f);
                // When the 0.1 s move ends, iTween calls this method by name on UIObject.
                hash.Add("oncomplete", "hunterdie_description_end");
                hash.Add("oncompletetarget", UIObject);

                iTween.MoveTo(go_start, hash);
            }
            else
            {
                // Hunter-kills-monster path: the attacker is the hunter slot of killer_unit_kind,
                // found the same positional way as above.
                int c = 0;
                foreach (var unit in select_hunters)
                {
                    var obj = Grids[Grid.Hunter].transform.GetChild(c);
                    if (unit.Key == killer_unit_kind)
                    {
                        go_start = obj.gameObject;
                        break;
                    }
                    ++c;
                }

                // The dead monster is the first slot matching kind and level. target_num takes its
                // current count, before monsterdie_end reduces it.
                for (int i = 0; i < 3; ++i)
                {
                    var monster = Grids[Grid.Monster].transform.GetChild(i);
                    var local_pos = monster.localPosition;
                    int kind = select_monster.GroupInfo.MonsterKind[i];
                    int level = select_monster.GroupInfo.MonsterLevel[i];

                    if (kind == dead_unit_kind &&
                        level == dead_unit_level)
                    {
                        go_target = monster.gameObject;
                        // The hunter lunges toward negative x and the monster toward +600, each
                        // keeping the target's local y and z.
                        move_position = new Vector3(-600, local_pos.y, local_pos.z);
                        target_num = select_monster.GroupInfo.MonsterNum[i];
                        break;
                    }
                }

                Vector3 cpos = go_start.transform.localPosition;
                pre_go_start_pos = new Vector3(cpos.x, cpos.y, cpos.z);
                Hashtable hash = new Hashtable();
                hash.Add("position", move_position);
                hash.Add("islocal", true);
                hash.Add("easetype", iTween.EaseType.spring);
                hash.Add("time", 0.1f);
                hash.Add("oncomplete", "monsterdie_description_end");
                hash.Add("oncompletetarget", UIObject);

                iTween.MoveTo(go_start, hash);
            }
        }
    }

    /// <summary>
    /// Rebuilds all three monster slots from select_monster. It hides slots whose kind is 0 or
    /// below and refills the level, count and face of the rest.
    /// </summary>
    public void update_monster()
    {
        labels_monster_count.Clear();

        for (int i = 0; i < 3; ++i)
        {
            var monster = Grids[Grid.Monster].transform.GetChild(i);
            int kind = select_monster.GroupInfo.MonsterKind[i];
            // Kind 0 is how monsterdie_end marks a slot that has been wiped out.
            if (kind <= 0)
            {
                monster.gameObject.SetActive(false);
                continue;
            }

            monster.gameObject.SetActive(true);
            NrUnitInfo unit = NrTSingleton<TableUnitInfo>.Instance.Get(kind);

            UILabel level_label = null;
            BindControl(monster, ref level_label, "Label_Level");
            level_label.text = string.Format("Lv.{0}", select_monster.GroupInfo.MonsterLevel[i]);

            UILabel num_label = null;
            BindControl(monster, ref num_label, "Label_Num");
            num_label.text = string.Format("{0}", select_monster.GroupInfo.MonsterNum[i]);
            // Stored by slot index so update_monster_count can change a count without a full
            // rebuild.
            if (labels_monster_count.ContainsKey(i) == false) labels_monster_count.Add(i, num_label);

            // The step animation on the count label is turned off so set values show at once.
            UILabelStepByStepAni ani_label = null;
            BindControl(monster, ref ani_label, "Label_Num");
            ani_label.enabled = false;

            UISprite face = null;
            BindControl(monster, ref face, "Sprite_Face");
            face.spriteName = string.Format("Port_{0}", unit.Code);
        }
    }

    // 해당 인덱스의 수량만 갱신
    private void update_monster_count(int index, int count)
    {
        // A hidden or not-yet-built slot has no label, so the update is skipped.
        if (labels_monster_count.ContainsKey(index) == false) return;
        labels_monster_count[index].text = count.ToString();
    }

    /// <summary>
    /// Assigns each selected kind to the next hunter slot in select_hunters order, fills its labels
    /// and minus button, and hides the rest of the slots.
    /// </summary>
    public void update_hunter()
    {
        labels_select_hunter_count.Clear();

        Grids[Grid.Hunter].gameObject.SetActive(true);

        // Slot index c grows with each kind. OnClickTerritoryUnit caps select_hunters at the
        // number of slots, so GetChild stays in range.
        int c = 0;
        foreach (var unit in select_hunters)
        {
            var hunter = Grids[Grid.Hunter].transform.GetChild(c);
            hunter.gameObject.SetActive(true);
            int kind = unit.Key;
            int level = NrTSingleton<CTerritory>.Instance.GetUnitLevel(kind);
            NrUnitInfo unit_info = NrTSingleton<TableUnitInfo>.Instance.Get(unit.Key);

            UILabel num_label = null;
            BindControl(hunter, ref num_label, "Label_Num");
            num_label.text = string.Format("{0}", unit.Value);
            labels_select_hunter_count.Add(kind, num_label);

            UILabel level_label = null;
            BindControl(hunter, ref level_label, "Label_Level");
            level_label.text = string.Format("Lv.{0}", level);

            UILabelStepByStepAni ani_label = null;
            BindControl(hunter, ref ani_label, "Label_Num");
            ani_label.enabled = false;

            UISprite face = null;
            BindControl(hunter, ref face, "Sprite_Face");
            face.spriteName = string.Format("Pot_{0}_attackMain", unit_info.Code);

            UILabel use_population = null;
            BindControl(hunter, ref use_population, "Label_UsePopulationNum");
            use_population.text = unit_info.Space.ToString();

            UIButtonEx minus = null;
            BindControl(hunter, ref minus, "Btn_Minus");
            BindEvent(minus, OnClickMinus);
            // The minus button carries its kind in data, which OnClickMinus reads back.
            minus.data = kind;

            ++c;
        }

        // Slots left over after the last selected kind are hidden, for example slot 3 when two
        // kinds are selected.
        for (int i = c; i < Grids[Grid.Hunter].transform.childCount; ++i)
        {
            var hunter = Grids[Grid.Hunter].transform.GetChild(i);
            hunter.gameObject.SetActive(false);
        }
    }
    // 해당 종류의 수량만 갱신
    private void update_select_hunter_count(int _kind, int count)
    {
        // Skips kinds whose slot isn't currently built.
        if (labels_select_hunter_count.ContainsKey(_kind) == false) return;
        labels_select_hunter_count[_kind].text = count.ToString();
    }

    /// <summary>
    /// Comparison for List.Sort that orders units by ascending sortnum from the unit table. For
    /// example, sortnum 5 before 12 gives -7.
    /// </summary>
    private int sort_unit(CTerritoryUnitGroup unit1, CTerritoryUnitGroup unit2)
    {
        BaseTable.NrUnitInfo bu_info1 = NrTSingleton<TableUnitInfo>.Instance.Get(unit1.kind);
        BaseTable.NrUnitInfo bu_info2 = NrTSingleton<TableUnitInfo>.Instance.Get(unit2.kind);
        return bu_info1.sortnum - bu_info2.sortnum;
    }

    /// <summary>
    /// Builds territory_unit_list from the territory's hunter kinds with a positive count, ordered
    /// by sortnum, then makes sure the grid has enough buttons.
    /// </summary>
    private void init_territory_unit()
    {
        int child_cnt = Grids[Grid.TerritoryUnit].transform.childCount;  //자식 수

        territory_unit_list.Clear();
        Dictionary<int, CTerritoryUnitGroup> new_territory_unit_list = new Dictionary<int, CTerritoryUnitGroup>();
        // Each kind is a dictionary key, so it can appear only once; Dictionary.Add throws on a
        // repeated key.
        foreach (CTerritoryUnitGroup unit in NrTSingleton<CTerritory>.Instance.GetUnitList())
        {
            if (unit.Count <= 0) continue;
            if (GameDef.IsHunter(unit.kind) == false) continue;
            new_territory_unit_list.Add(unit.kind, unit);
        }
        // The values are copied into a list because a Dictionary can't be sorted in place.
        List<CTerritoryUnitGroup> territory_unit_list2 = new List<CTerritoryUnitGroup>(new_territory_unit_list.Values);
        territory_unit_list2.Sort(sort_unit);

        for (int i = 0; i < territory_unit_list2.Count; ++i)
        {
            CTerritoryUnitGroup unit_group = territory_unit_list2[i];
            if (unit_group.Count <= 0) continue;
            territory_unit_list.Add(unit_group.kind, unit_group.Count);
        }

        //현재 부대수 부족하면 생성
        for (int i = child_cnt; i < territory_unit_list.Count; ++i)
        {
            // Each missing button is instantiated from the prefab. For example, 2 existing
            // children and 4 kinds add 2. Extra children are never destroyed, only hidden in
            // update_territory_unit.
            UnityEngine.Object squad_prefab = Load_Non_Instantiate("Interface/Hunter_MyControlUnit");
            GameObject squad_obj = squad_prefab as GameObject;

            NGUITools.AddChild(Grids[Grid.TerritoryUnit].gameObject, squad_obj);
        }

        update_territory_unit(territory_unit_list);
    }
    /// <summary>
    /// Fills one grid button for each entry of the given map, in its enumeration order, and hides
    /// the buttons beyond that. The parameter hides the field of the same name, although the
    /// callers pass that field.
    /// </summary>
    public void update_territory_unit(Dictionary<int, int> territory_unit_list)
    {
        labels_territory_unit_count.Clear();

        int child_cnt = territory_unit_list.Count;
        int c = 0;
        foreach (var unit in territory_unit_list)
        {
            // Button c shows the c-th kind. The button order can differ from the earlier sort
            // after a kind has been removed and re-added.
            Transform squad_obj = Grids[Grid.TerritoryUnit].transform.GetChild(c);  //자식가져옴
            if (squad_obj == null) continue;
            squad_obj.gameObject.SetActive(true);

            int kind = unit.Key;
            int level = NrTSingleton<CTerritory>.Instance.GetUnitLevel(kind);
            int count = unit.Value;
            NrUnitInfo unit_info = NrTSingleton<TableUnitInfo>.Instance.Get(kind);
            int space = unit_info.Space;
            string unit_code = unit_info.Code;

            //설정
            UISprite squad_img = null;
            BindControl(squad_obj, ref squad_img, "Sprite_Port");
            squad_img.spriteName = string.Format("Pot_{0}_attackMain", unit_code);
            UILabel squad_cnt = null;
            BindControl(squad_obj, ref squad_cnt, "Label_count");
            squad_cnt.text = count.ToString();
            labels_territory_unit_count.Add(kind, squad_cnt);
            UILabel squad_lv = null;
            BindControl(squad_obj, ref squad_lv, "Label_Level");
            squad_lv.text = string.Format("Lv.{0}", level);
            UILabel use_population = null;
            BindControl(squad_obj, ref use_population, "Label_UsePopulationNum");
            use_population.text = space.ToString();
            // The population label is hidden for general kinds and shown for the rest.
            use_population.gameObject.SetActive(!GameDef.IsGeneral(kind));
            UIButtonEx button_mob = squad_obj.GetComponent<UIButtonEx>();
            BindEvent(button_mob, OnClickTerritoryUnit);
            button_mob.data = kind;

            ++c;
        }

        // 유닛수가 부족할때 추가됬던것을 초기화 즉 false 
        for (int i = child_cnt; i < Grids[Grid.TerritoryUnit].transform.childCount; ++i)
        {
            // Buttons beyond the current kind count, including those made earlier for a longer
            // list, are hidden rather than removed.
            var hunter = Grids[Grid.TerritoryUnit].transform.GetChild(i);
            hunter.gameObject.SetActive(false);
        }

        // Reposition closes the gaps left by hidden buttons.
        Grids[Grid.TerritoryUnit].Reposition();
    }

    // 해당 종류의 수량만 갱신
    private void update_territory_count(int _kind, int count)
    {
        // Skips kinds with no button, such as kinds already removed from the list.
        if (labels_territory_unit_count.ContainsKey(_kind) == false) return;
        labels_territory_unit_count[_kind].text = count.ToString();
    }

    /// <summary>
    /// Switches from setup to playback with the records for this hunt. Setting recordlist makes
    /// OnClickMinus ignore clicks, and starting the timer now makes the first record play after one
    /// second.
    /// </summary>
    public void hunt_start(List<Simulator.HuntRecord> _recordlist)
    {
        recordlist = _recordlist;
        // Starting the timer here delays the first record by more than one second in Update.
        record_time = Time.realtimeSinceStartup;

        Grids[Grid.HunterBackground].gameObject.SetActive(false);

        set_gameobj_minus_sprite(false);
        Grids[Grid.Hunter].Reposition();
       
        // Moves the two sides 30 units further apart for playback; Open sets them back to 0.
        trans_hunter_area.localPosition = new Vector3(-30, 0, 0);
        trans_monster_area.localPosition = new Vector3(30, 0, 0);

        // Only the Relay area with the log stays visible during playback.
        foreach (var area in Areas)
        {
            if (area.Key != Area.Relay)
                area.Value.SetActive(false);
        }
    }

    /// <summary>
    /// Setup layout: every area is visible except the Relay log.
    /// </summary>
    private void area_init()
    {
        foreach (var area in Areas)
        {
            if (area.Key == Area.Relay)
                area.Value.SetActive(false);
            else
                area.Value.SetActive(true);
        }
    }
    /// <summary>
    /// Adds one unit of the clicked kind to the selection. It then updates the available count on
    /// the button, or removes the button when none are left.
    /// </summary>
    private void OnClickTerritoryUnit()
    {
        var button = UIButton.current.gameObject;
        var buttonEx = button.GetComponent<UIButtonEx>();
        int kind = (int)buttonEx.data;
        int curr = NrTSingleton<CTerritory>.Instance.GetUnitCount(kind);

        // For a kind already selected, the available count is the territory total minus the new
        // selected total. For example, a total of 3 with 2 selected leaves 1.
        if (select_hunters.ContainsKey(kind))
        {
            update_select_hunter_count(kind, ++select_hunters[kind]);
            curr -= select_hunters[kind];
        }
        else
        {
            // The first click on a new kind is refused when every hunter slot is taken. With three
            // slots, a fourth kind gives 3 > 2, and the message is shown.
            if (select_hunters.Count > Grids[Grid.Hunter].transform.childCount - 1)
            {
                var desc = NTextManager.Instance.GetText("System", "430");
                GlobalFunc.SetSystemMessage(desc, GameDef.eSYSTEM_MESSAGE_TYPE.SET_TYPE01);
                return;
            }
            select_hunters.Add(kind, 1);
            update_hunter();
            curr -= 1;
        }

        // When nothing is left to select, the kind leaves territory_unit_list and the buttons are
        // rebuilt, so it can't be picked again.
        if (curr <= 0)
        {
            int delete_kind = 0;
            foreach (var unit in territory_unit_list)
            {
                if (kind == unit.Key)
                {
                    delete_kind = kind;
                    break;
                }
            }
            territory_unit_list.Remove(delete_kind);
            update_territory_unit(territory_unit_list);
        }
        else
        {
            update_territory_count(kind, curr);
        }
    }
    /// <summary>
    /// Returns true when any selected kind is a general.
    /// </summary>
    private bool general_select_check()
    {
        bool general = false;
        foreach (var unit in select_hunters)
        {
            if (GameDef.IsGeneral(unit.Key))
            {
                general = true;
            }
        }
        return general;
    }
    /// <summary>
    /// Start handler: with no kinds selected it shows a notice and sends nothing; otherwise it
    /// plays the start sound and sends the request.
    /// </summary>
    private void OnclickHuntStart()
    {
        if (select_hunters.Count <= 0)
        {
            var desc = NTextManager.Instance.GetText("Notify", "241");
            GlobalFunc.SetSystemMessage(desc, GameDef.eSYSTEM_MESSAGE_TYPE.SET_TYPE01);
            return;
        }

        AudioManager.Instance.PlayUI(UIObject, "ETC/ui_sfx_longbattle_start");
        
        send_hunt_start();
    }

    /// <summary>
    /// Takes one unit of a kind back out of the selection. Ignored once records exist, so the
    /// selection can't change during playback.
    /// </summary>
    private void OnClickMinus()
    {
        if (recordlist.Count > 0)
            return;

        var button = UIButton.current.gameObject;
        var buttonEx = button.GetComponent<UIButtonEx>();
        int kind = (int)buttonEx.data;

        if (select_hunters.ContainsKey(kind) == false)
            return;

        // The kind's count is known to be at least 1 here, because remove_hunter drops any kind
        // that reaches 0.
        --select_hunters[kind];
        int curr = NrTSingleton<CTerritory>.Instance.GetUnitCount(kind);
        curr -= select_hunters[kind];
        // An available count of 1 means the kind had been at 0 and its button removed, so it is
        // added back with a count of 1 and the buttons are rebuilt.
        if (curr == 1)
        {
            territory_unit_list.Add(kind, 1);
            update_territory_unit(territory_unit_list);
        }
        else
        {
            update_territory_count(kind, curr);
        }

        // A selected count of 0 removes the hunter slot; otherwise only its label changes.
        remove_hunter(kind, select_hunters[kind]);
    }
    /// <summary>
    /// Shared by OnClickMinus and hunterdie_end to reflect a lower selected count, rebuilding every
    /// hunter slot only when the kind is gone.
    /// </summary>
    private void remove_hunter(int _kind, int _count)
    {
        if (_count <= 0)
        {
            select_hunters.Remove(_kind);
            update_hunter();
        }
        else
        {
            update_select_hunter_count(_kind, _count);
        }
    }

    /// <summary>
    /// Sends the three monster slots and the selected hunters to the server, then removes the group
    /// from the local territory. The records later arrive through hunt_start.
    /// </summary>
    private void send_hunt_start()
    {
        GS_HUNT_START_REQ data = new GS_HUNT_START_REQ();
        data.groupidx = select_monster.GroupIDX;

        for (int i = 0; i < 3; ++i)
        {
            data.MONSTER_KIND[i] = select_monster.GroupInfo.MonsterKind[i];
            data.MONSTER_LEVEL[i] = select_monster.GroupInfo.MonsterLevel[i];
            data.MONSTER_NUM[i] = select_monster.GroupInfo.MonsterNum[i];
        }

        // Hunters fill the packet in select_hunters order, the same order as the on-screen slots,
        // with the level taken from the territory.
        int c = 0;
        foreach (var unit in select_hunters)
        {
            data.HUNTER_KIND[c] = unit.Key;
            data.HUNTER_LEVEL[c] = NrTSingleton<CTerritory>.Instance.GetUnitLevel(unit.Key);
            data.HUNTER_NUM[c] = unit.Value;
            ++c;
        }

        // Unused hunter entries are zeroed. For example, one selected kind leaves entries 1 and 2
        // at 0.
        for (int i = c; i < 3; ++i)
        {
            data.HUNTER_KIND[i] = 0;
            data.HUNTER_LEVEL[i] = 0;
            data.HUNTER_NUM[i] = 0;
        }

        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_HUNT_START_REQ, data);

        // The group is removed locally right after sending, without waiting for a reply.
        NrTSingleton<CTerritory>.Instance.RemoveHuntUnit(select_monster.GroupIDX);
    }
}
