/*
 * Implements a debug dialog whose buttons send GM requests to the server, switch stages, or toggle
 * client-side debug flags. BindUIControls finds every button and label under UIObject, and
 * BindUIEvents then wires each button to its OnClick handler. Most handlers read a text field
 * under their own button via GetInputContol, build a packet and send it through SendPacket, then
 * often close the dialog. Destructive actions first open a MessageBox whose confirm callback
 * (on_restart_yes, send_gm_push, rts_initialize, quest_initialize) does the real work, with the
 * user data string passed through it. Update runs every frame to allow clipboard pasting into one
 * field and to refresh a server/local time label.
 */
using static GameDef;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using Simulator;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GMListDlg : UIForm
{
    /// <summary>
    /// Optional label; UpdateServerTime does nothing while it is null, so a layout without
    /// "Label_ServerTime" still works.
    /// </summary>
    private UILabel Label_ServerTime;

    /// <summary>
    /// Realtime of the last label refresh. It starts at 0, so the first refresh happens once the
    /// app has run half a second.
    /// </summary>
    private float fLastServerUpdateTime;

    /// <summary>
    /// Help panel and its text, both found under the Event38 button rather than at the dialog root.
    /// </summary>
    private UIButtonEx BtnHelpEvent38;
    private UILabel LbHelpEvent38;

    /// <summary>
    /// Each value is an index into Button. Because BE_Buttone_Effect1 is 0, the value of
    /// BE_Button_EventN is N, which UIButton_Ex_BindControl relies on to build the child names
    /// "Button_EventN".
    /// </summary>
    private enum eButton_Ex
    {
        BE_Buttone_Effect1 = 0,
        BE_Button_Event1,
        BE_Button_Event2,
        BE_Button_Event3, // 수도 바로 레벨업 하기

        BE_Button_Event4,
        BE_Button_Event5,
        BE_Button_Event6,
        BE_Button_Event7,

        BE_Button_Event8,
        BE_Button_Event9,
        BE_Button_Event10,
        BE_Button_Event11,

        BE_Button_Event12,
        BE_Button_Event13,
        BE_Button_Event14,
        BE_Button_Event15,

        BE_Button_Event16,
        BE_Button_Event17,
        BE_Button_Event18,
        BE_Button_Event19,

        BE_Button_Event20,
        BE_Button_Event21,
        BE_Button_Event22,
        BE_Button_Event23,

        BE_Button_Event24,
        BE_Button_Event25,
        BE_Button_Event26,
        BE_Button_Event27,

        BE_Button_Event28,
        BE_Button_Event29,
        BE_Button_Event30,
        BE_Button_Event31,

        BE_Button_Event32,
        BE_Button_Event33,
        BE_Button_Event34,
        BE_Button_Event35,

        BE_Button_Event36,
        BE_Button_Event37,
        BE_Button_Event38,
        BE_Button_Event39,

        /// <summary>
        /// Upper bound for the event-binding loop. Entries after it are bound one by one by name.
        /// </summary>
        BE_Button_MAX,

        /// <summary>
        /// Sits after BE_Button_MAX, so the loop over event buttons never tries to bind it as
        /// "Button_Event…".
        /// </summary>
        BE_Button_Close,
        BE_MAX
    }



    /// <summary>
    /// Sized by BE_MAX, so every enum value, including Close, has a slot.
    /// </summary>
    private UIButtonEx[] Button = new UIButtonEx[(int)eButton_Ex.BE_MAX];


    /// <summary>
    /// Runs each frame. The paste check runs every frame, while the time label throttles itself to
    /// twice a second.
    /// </summary>
    public override void Update()
    {
        UpdateEventButton8();

        UpdateServerTime();
    }
    // ---------------------------------------------------
    // @Name : BindUIControls
    // ---------------------------------------------------
    public override void BindUIControls()
    {
        // Must run first, because the help controls below are looked up under
        // Button[BE_Button_Event38] and need that button already bound.
        UIButton_Ex_BindControl();

        // Both help controls are children of the Event38 button, so they hide and show together
        // with that part of the layout.
        BindControl(Button[(int)eButton_Ex.BE_Button_Event38].transform, ref BtnHelpEvent38, "Bg_Help");
        BindControl(Button[(int)eButton_Ex.BE_Button_Event38].transform, ref LbHelpEvent38, "Label_Help");
    }

    // ---------------------------------------------------
    // @Name : BindUIEvents
    // ---------------------------------------------------
    public override void BindUIEvents()
    {
        // Handlers are attached by enum index, so a button missing from the layout leaves its slot
        // unbound here as well.
        BindEvent(Button[(int)eButton_Ex.BE_Buttone_Effect1], OnClick_Button_Effect1);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event1], OnClick_Button_Event1);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event2], OnClick_Button_Event2);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event3], OnClick_Button_Event3);

        BindEvent(Button[(int)eButton_Ex.BE_Button_Event4], OnClick_Button_Event4);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event5], OnClick_Button_Event5);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event6], OnClick_Button_Event6);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event7], OnClick_Button_Event7);

        BindEvent(Button[(int)eButton_Ex.BE_Button_Event8], OnClick_Button_Event8);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event9], OnClick_Button_Event9);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event10], OnClick_Button_Event10);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event11], OnClick_Button_Event11);

        BindEvent(Button[(int)eButton_Ex.BE_Button_Event12], OnClick_Button_Event12);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event13], OnClick_Button_Event13);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event14], OnClick_Button_Event14);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event15], OnClick_Button_Event15);

        BindEvent(Button[(int)eButton_Ex.BE_Button_Event16], OnClick_Button_Event16);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event17], OnClick_Button_Event17);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event18], OnClick_Button_Event18);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event19], OnClick_Button_Event19);

        BindEvent(Button[(int)eButton_Ex.BE_Button_Event20], OnClick_Button_Event20);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event21], OnClick_Button_Event21);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event22], OnClick_Button_Event22);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event23], OnClick_Button_Event23);

        BindEvent(Button[(int)eButton_Ex.BE_Button_Event24], OnClick_Button_Event24);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event25], OnClick_Button_Event25);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event26], OnClick_Button_Event26);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event27], OnClick_Button_Event27);

        BindEvent(Button[(int)eButton_Ex.BE_Button_Event28], OnClick_Button_Event28);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event29], OnClick_Button_Event29);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event30], OnClick_Button_Event30);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event31], OnClick_Button_Event31);

        BindEvent(Button[(int)eButton_Ex.BE_Button_Event32], OnClick_Button_Event32);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event33], OnClick_Button_Event33);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event34], OnClick_Button_Event34);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event35], OnClick_Button_Event35);

        BindEvent(Button[(int)eButton_Ex.BE_Button_Event36], OnClick_Button_Event36);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event37], OnClick_Button_Event37);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event38], OnClick_Button_Event38);
        BindEvent(Button[(int)eButton_Ex.BE_Button_Event39], OnClick_Button_Event39);

        // Close is bound directly, so the close button runs the same override as the handlers that
        // call Close().
        BindEvent(Button[(int)eButton_Ex.BE_Button_Close], Close);
        // Hides the help panel when the panel itself is clicked. OnClick_Button_Event38Sub is the
        // only handler that turns it off.
        BindEvent(BtnHelpEvent38, OnClick_Button_Event38Sub);
    }

    // ---------------------------------------------------
    // @Name : Init
    // ---------------------------------------------------
    public override void Init()
    {

    }

    public override void Open()
    {
        base.Open();
    }

    public override void Close()
    {
        base.Close();
    }

    //--------------------------------------------------------------------------------------------------
    private UIInput GetInputContol(string FindObject, string InputName)
    {
        // First finds the named child of the dialog root (usually a button), then the input inside
        // it. Each failing step logs both names and returns null.
        Transform tr_parent = UIObject.transform.FindChild(FindObject);
        if (tr_parent == null)
        {
            Debug.LogError(string.Format("Not Find FindObject __{0}__{1}", FindObject, InputName));
            return null;
        }

        Transform tr_child = tr_parent.FindChild(InputName);
        if (tr_child == null)
        {
            Debug.LogError(string.Format("Not Find FindObject __{0}__{1}", FindObject, InputName));
            return null;
        }

        // Returns null if the found child carries no UIInput component.
        return tr_child.GetComponent<UIInput>();
    }

    private void UIButton_Ex_BindControl()
    {
        // Binds the single effect button, then, in the loop, Button_Event1 through Button_Event39,
        // using the enum value as the number in the name.
        BindControl(UIObject.transform, ref Button[(int)eButton_Ex.BE_Buttone_Effect1], "Button_Effect1");
        for (int i = (int)eButton_Ex.BE_Button_Event1; i < (int)eButton_Ex.BE_Button_MAX; ++i)
        {
            BindControl(UIObject.transform, ref Button[i], string.Format("Button_Event{0}", i.ToString()));
        }

        // Close and the time label use fixed names outside the numbered scheme.
        BindControl(UIObject.transform, ref Button[(int)eButton_Ex.BE_Button_Close], "Button_Close");
        BindControl(UIObject.transform, ref Label_ServerTime, "Label_ServerTime");
    }

    private void OnClick_Button_Effect1()
    {
        // ViewFPSInit is set on every toggle, whether FPS display is switching on or off.
        GlobalFunc.ViewFPS = !GlobalFunc.ViewFPS;
        GlobalFunc.ViewFPSInit = true;


        GlobalFunc.SetSystemMessage("FpsView = " + GlobalFunc.ViewFPS, GameDef.eSYSTEM_MESSAGE_TYPE.INFO_MSG, 0);


        // The MemoryCheck form follows ViewFPS: it is opened when the flag becomes true and closed
        // when it becomes false.
        MemoryCheckDlg form = UIFormManager.Instance.GetUIForm<MemoryCheckDlg>("MemoryCheck", "UI Root (2D)");

        if (!GlobalFunc.ViewFPS)
        {
            form.Close();
        }
        else
        {
            form.Open();
        }
        // LatencyCounter flips on its own state rather than following ViewFPS, so the two can end
        // up out of step.
        if (LatencyCounter.Instance.enabled)
        {
            LatencyCounter.Instance.enabled = false;
        }
        else
        {
            LatencyCounter.Instance.enabled = true;
        }
    }

    private void OnClick_Button_Effect2()
    {
        // Builds one hunt-item request with a fixed kind and a count of one. No button in
        // BindUIEvents points here.
        GS_HUNT_ITEM_ADD_REQ res = new GS_HUNT_ITEM_ADD_REQ();
        res.itemkind = 300;         // 보급품
        res.itemcount = 1;          // 1개

        SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_HUNT_ITEM_ADD_REQ, res);
    }

    // 임시
    private void OnClick_Button_Event1()
    {
    }

    // 임시
    private void OnClick_Button_Event2()
    {
        // TKString.StringChar writes the fixed string into the packet's PW field by reference
        // before the packet is sent.
        GS_QUICKMAKECASH_REQ PacketInfo = new GS_QUICKMAKECASH_REQ();
        TKString.StringChar("<GM_PW_CASH>", ref PacketInfo.PW);
        SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_QUICKMAKECASH_REQ, PacketInfo);
        Close();
    }

    // 수도 바로 레벨업 하기
    private void OnClick_Button_Event3()
    {
        // Silently ignored below master level 100, and the dialog then stays open.
        if (NrTSingleton<CUser>.Instance.MasterLevel < 100)
            return;
        // The scene decides the request: in BATTLE it sends one level request, elsewhere it sends
        // one reinforcement request per matching simulator unit.
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.BATTLE)
        {
            GS_QUICKMAKE_REQ PacketInfo = new GS_QUICKMAKE_REQ();
            TKString.StringChar("<GM_PW_LEVEL>", ref PacketInfo.PW);
            // An empty field falls back to level 1. Any other text goes through int.Parse.
            UIInput PalaceNum = GetInputContol("Button_Event3", "Input_PalaceNum");
            int Num = 1;
            if (PalaceNum.value != string.Empty)
                Num = int.Parse(PalaceNum.value);
            PacketInfo.level = Num;

            SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_QUICKMAKE_REQ, PacketInfo);
        }
        else
        {
            // Walks the SIMULATOR unit list and keeps only units whose requireBuildingKind is 15.
            // With no match, nothing is sent.
            foreach (BaseTable.NrPvPMakeUnitInfo Info in NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.GetUnitList(eBattleType.SIMULATOR).Values)
            {
                if (Info.requireBuildingKind != 15)
                    continue;

                GS_PVP_REINFORCEMENT_SET_REQ ReqInfo = new GS_PVP_REINFORCEMENT_SET_REQ();

                ReqInfo.Kind = Info.unitKind;
                ReqInfo.Type = 0;
                // Each unit is sent as a separate packet with Type 0 and MasterOrder set.
                ReqInfo.MasterOrder = true;
                SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_PVP_REINFORCEMENT_SET_REQ, ReqInfo);
            }
        }
        // Reached from both branches, so the dialog closes whichever request was sent.
        Close();
    }

    /// <summary>
    /// MessageBox confirm callback for Event4. The user data is unused, and the packet carries no
    /// fields.
    /// </summary>
    void on_restart_yes(string userdata)
    {
        GS_USER_RESTART_REQ res = new GS_USER_RESTART_REQ();

        SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_USER_RESTART_REQ, res);
    }
    private void OnClick_Button_Event4()
    {
        // 길드
        if (NrTSingleton<NewGuildManager>.Instance.GetGuildID() > 0)
        {
            // A player with a guild ID above 0 gets only a message; no restart prompt is shown.
            GlobalFunc.SetSystemMessage("동맹 후 탈퇴 후 재시작 할 수 있습니다.", GameDef.eSYSTEM_MESSAGE_TYPE.INFO_MSG, 0);
            return;
        }

        string sTitle = ValtaNix.NTextManager.Instance.GetText("System", "391");	//게임 재시작
		string sContent = ValtaNix.NTextManager.Instance.GetText("System", "392");	//게임을 재시작 하시겠습니까 ? 
        // The restart request is sent only from on_restart_yes, after confirmation. The dialog
        // closes right away, without waiting for the answer.
        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, on_restart_yes, null, sTitle, sContent);

        Close();
    }

    private void OnClick_Button_Event5()
    {
        // Sends four separate pass requests, for QuestKind 1, 2, 3 and 4, each with package and
        // group kind 0.
        for (short id = 1; id <= 4; id++)
        {
            GS_GM_QUEST_PASS_REQ res = new GS_GM_QUEST_PASS_REQ();
            res.QuestPackageKind = 0;
            res.QuestGroupKind = 0;
            res.QuestKind = id;

            SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_GM_QUEST_PASS_REQ, res);
        }

        Close();
    }


    private void OnClick_Button_Event6()
    {
        // One text field is parsed three times by QuestManager into package, group and quest kind.
        UIInput QuestInput = GetInputContol("Button_Event6", "Input_quest");

        byte QuestPackageKind = QuestManager.ParseQuestPackageKind(QuestInput.value);
        byte QuestGroupKind = QuestManager.ParseQuestGroupKind(QuestInput.value);
        short QuestKind = QuestManager.ParseQuestKind(QuestInput.value);

        GS_GM_QUEST_PASS_REQ res = new GS_GM_QUEST_PASS_REQ();
        res.QuestPackageKind = QuestPackageKind;
        res.QuestGroupKind = QuestGroupKind;
        res.QuestKind = QuestKind;

        SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_GM_QUEST_PASS_REQ, res);

        Close();
    }

    private void OnClick_Button_Event7()
    {
        SimReplayStage newStage = null;
        UIInput QuestInput = GetInputContol("Button_Event7", "Input_Num");

        // The text is split on '_'. For example "abc_123" gives a replay URL built from "abc" and
        // 123, and parts after the second are ignored.
        string[] remotePath = QuestInput.value.Split('_');

        // Fewer than two parts, including an empty field, falls back to the parameterless
        // SimReplayStage.
        if(remotePath.Length < 2)
            newStage = new SimReplayStage();
        else
            newStage = new SimReplayStage(GlobalFunc.GetReplayURL(true, remotePath[0], Convert.ToInt64(remotePath[1])));

        // The stage change is only reserved here; StageSystem carries it out later.
        Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(newStage);

        Close();
    }

    private void OnClick_Button_Event8()
    {
        // Needs both a quest id and a scene name. If either is empty, nothing is sent.
        string QuestInput = GetInputContol("Button_Event8", "Input_EditNum").value;
        string SceneInput = GetInputContol("Button_Event8", "Input_Scene").value;

        if (QuestInput == null || QuestInput == string.Empty)
            return;
        if (SceneInput == null || SceneInput == string.Empty)
            return;

        byte QuestPackageKind = QuestManager.ParseQuestPackageKind(QuestInput);
        byte QuestGroupKind = QuestManager.ParseQuestGroupKind(QuestInput);
        short QuestKind = QuestManager.ParseQuestKind(QuestInput);
        int HomeMapUniq = 0;
        // Takes the first ground entry whose SCENE_NAME exactly equals the input, and skips null
        // entries.
        foreach (var item in NrTSingleton<TableGroundInfo>.Instance.GroundTable)
        {
            NrGroundInfo tempInfo = item.Value;
            if (tempInfo == null)
                continue;
            if (tempInfo.SCENE_NAME == SceneInput)
            {
                HomeMapUniq = tempInfo.GROUNDKIND;
                break;
            }
        }

        // Fallbacks used only when the table had no match: "monster"-prefixed names become a
        // number, and names starting with "home" in any case map to 1.
        if (0 >= HomeMapUniq)
        {
            if (SceneInput.StartsWith("monster"))
            {
                // Strips the 7-character "monster" prefix and adds 9999. For example "monster12"
                // gives 12 + 9999 = 10011. The prefix check is case-sensitive, unlike the "home"
                // check.
                string SceneCut = SceneInput.Substring(7);
                HomeMapUniq = Convert.ToInt32(SceneCut) + 9999;
            }
            if(SceneInput.ToLower().StartsWith("home"))
            {
                HomeMapUniq = 1;
            }
        }
        // No usable map id means no packet is sent.
        if (0 >= HomeMapUniq)
            return;

        GS_QUEST_BUILD_POS_INFO_REQ PacketInfo = new GS_QUEST_BUILD_POS_INFO_REQ();

        PacketInfo.QuestPackageKind = QuestPackageKind;
        PacketInfo.QuestGroupKind = QuestGroupKind;
        PacketInfo.QuestKind = QuestKind;
        // The map id is narrowed to short for the packet.
        PacketInfo.MapUniq = (short)HomeMapUniq;

        SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_QUEST_BUILD_POS_INFO_REQ, PacketInfo);
    }

    private void OnClick_Button_Event9()
    {
        // The whole handler sits in try/catch, so bad input is logged instead of thrown.
        UIInput PalaceNum = GetInputContol("Button_Event9", "Input_PalaceNum");
        try
        {
            // Levels below the current palace level are rejected with system text 261. The current
            // level itself passes.
            if (int.Parse(PalaceNum.value) < NrTSingleton<CTerritory>.Instance.GetPalaceLevel())
            {
                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 261), GameDef.eSYSTEM_MESSAGE_TYPE.INFO_MSG, 0);
                return;
            }
            // The level must also exist as a row for building kind 15. A missing row shows text
            // 262 and sends nothing.
            BaseTable.NrBuildingInfo data = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(15, int.Parse(PalaceNum.value), BaseTable.NrBuildingInfoType.NONE);
            if (data == null)
            {
                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 262), GameDef.eSYSTEM_MESSAGE_TYPE.INFO_MSG, 0);
                return;
            }

            GS_PLACELEVEL_GM_SET_REQ res = new GS_PLACELEVEL_GM_SET_REQ();
            res.PALACE_LEVEL = int.Parse(PalaceNum.value);
            SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_PLACELEVEL_GM_SET_REQ, res);
            Close();
        }
        catch (Exception err)
        {
            // A Parse failure, such as empty or non-numeric text, ends up here. The dialog stays
            // open and nothing is sent.
            Debug.LogError(err.Message);
        }
    }

    private void OnClick_Button_Event10()
    {
        // The button is still bound, but now only shows a fixed message.
        string strMsg = string.Format("Function Removed!");
        GlobalFunc.SetSystemMessage(strMsg, GameDef.eSYSTEM_MESSAGE_TYPE.INFO_MSG, 0);
    }

    private void OnClick_Button_Event11()
    {
        UIInput QuestInput = GetInputContol("Button_Event11", "Input_quest");

        string temp = QuestInput.value;

        byte QuestPackageKind = QuestManager.ParseQuestPackageKind(temp);
        byte QuestGroupKind = QuestManager.ParseQuestGroupKind(temp);
        short QuestKind = QuestManager.ParseQuestKind(temp);
        // A parsed QuestKind of 0 or below cancels the start request. The reset handler below has
        // no such check.
        if (QuestKind <= 0)
            return;

        GS_GM_QUEST_START_REQ res = new GS_GM_QUEST_START_REQ();
        res.QuestPackageKind = QuestPackageKind;
        res.QuestGroupKind = QuestGroupKind;
        res.QuestKind = QuestKind;

        SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_GM_QUEST_START_REQ, res);

        Close();
    }

    private void OnClick_Button_Event12()
    {
        UIInput QuestInput = GetInputContol("Button_Event12", "Input_quest");

        string temp = QuestInput.value;

        byte QuestPackageKind = QuestManager.ParseQuestPackageKind(temp);
        byte QuestGroupKind = QuestManager.ParseQuestGroupKind(temp);
        short QuestKind = QuestManager.ParseQuestKind(temp);

        GS_GM_QUEST_RESET_REQ res = new GS_GM_QUEST_RESET_REQ();
        res.QuestPackageKind = QuestPackageKind;
        res.QuestGroupKind = QuestGroupKind;
        res.QuestKind = QuestKind;

        // Unlike the start handler, the dialog stays open after sending.
        SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_GM_QUEST_RESET_REQ, res);
    }

    private void OnClick_Button_Event13()
    {
        // Writes only to the Unity log; nothing is shown in game.
        string strMsg = string.Format("SyncLog is deprecated. Use FrameHashLog");
        Debug.Log(strMsg);
    }

    private void OnClick_Button_Event14()
    {
        // Does nothing outside a battle room. Inside one it applies command type 1 to the current
        // user with value 0.
        if (SimBattleStage.battleRoom != null)
        {
            GS_SIEGE_GM_COMMAND_REQ req = new GS_SIEGE_GM_COMMAND_REQ();
            req.i32commandType = 1;
            // The command is scheduled two frames past the current simulation frame.
            req.i32frame = SimBattleStage.battleRoom.SimFrame + 2;
            req.i32roomID = SimBattleStage.battleRoom.RoomID;
            req.i64targetUid = NrTSingleton<CUser>.Instance.UID;
            req.i32value = 0;

            SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_SIEGE_GM_COMMAND_REQ, req);

            // The same frame, target, type and value are queued in the local simulator as well as
            // sent, so both sides carry the same command data.
            SimBattleStage.simulator.EnqueSyncMessage(new SimMsgSiegeGMCommand(req.i32frame, req.i64targetUid, req.i32commandType, req.i32value));

            string strMsg = string.Format("GM - 건물 전부 파괴");
            GlobalFunc.SetSystemMessage(strMsg, GameDef.eSYSTEM_MESSAGE_TYPE.INFO_MSG, 0);
            Close();
        }
    }

    private void OnClick_Button_Event15()
    {
        // Sets global test settings before the stage move, since the new SimBattleStage is built
        // afterwards. The dialog is not closed here.
        GlobalFunc.battle_mode = "pvp_test";
        GlobalFunc.battleTest_time = 180;

        Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new SimBattleStage(false));
    }

    private void OnClick_Button_Event16()
    {
        // Reads the "Input" direct child of whichever button raised the click, so this does not go
        // through GetInputContol.
        Transform tr = NkUtil.GetChildNoRecursive(UIButton.current.transform, "Input");
        if (null == tr)
        {
            return;
        }

        UIInput textinput = tr.GetComponent<UIInput>();
        if (null == textinput)
        {
            return;
        }

        // Empty text shows system text 387 and opens no confirm box.
        if (String.IsNullOrEmpty(textinput.value))
        {
            string strMessage = ValtaNix.NTextManager.Instance.GetText("System", "387");	// 메시지를 입력해 주십시요
            GlobalFunc.SetSystemMessage(strMessage, GameDef.eSYSTEM_MESSAGE_TYPE.INFO_MSG, 0);
            return;
        }

        string sTitle = NTextManager.Instance.GetText("System", "393");	//발신 테스트입니다.
        string sContent = NTextManager.Instance.GetText("System", "394");	//보내시겠습니까 ? 
        // The entered text is the MessageBox user data, so the callback receives it as its string
        // argument.
        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, send_gm_push, null, sTitle, sContent, textinput.value);
    }

    void send_gm_push(string userdata)
    {
        GS_GM_PUSH_SET_REQ req = new GS_GM_PUSH_SET_REQ();
        // Converts the confirmed text with TKString.StringChar into the packet's msg field.
        req.msg = TKString.StringChar(userdata);
        SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_GM_PUSH_SET_REQ, req);
    }

    private void OnClick_Button_Event17()
    {
    }

    private void OnClick_Button_Event18()
    {
        // Opens the attack-selection form and marks the territory for a simulator battle before
        // closing this dialog.
        UIForm form = UIFormManager.Instance.GetUIForm<AttackSelect_NewDlg>("AttackSelect_New", "UI Root (2D)");
        form.Open();

        NrTSingleton<CTerritory>.Instance.IsSimulatorBattle = true;

        Close();
    }

    private void OnClick_Button_Event19()
    {
        // Below master level 100 this shows system text 390. It is one of the level-gated handlers
        // that tells the user why it refused.
        if (NrTSingleton<CUser>.Instance.MasterLevel < 100)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "390"), GameDef.eSYSTEM_MESSAGE_TYPE.INFO_MSG, 0);
            return;
        }
		
        DebugMSG.Instance.Set_Show();

        Close();
    }



    private void OnClick_Button_Event20()
    {
        // Gated like Event3, and silent on failure. A different PW string selects this quick-make
        // request.
        if (NrTSingleton<CUser>.Instance.MasterLevel < 100)
            return;

        GS_QUICKMAKE_REQ PacketInfo = new GS_QUICKMAKE_REQ();
        TKString.StringChar("<GM_PW_MAKE>", ref PacketInfo.PW);

        SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_QUICKMAKE_REQ, PacketInfo);

        Close();
    }

    private void OnClick_Button_Event21()
    {
        // Toggles the flag in place, so each click flips it and the message shows the new value.
        NrTSingleton<CUser>.Instance.IsObserveMode = !NrTSingleton<CUser>.Instance.IsObserveMode;

        string strMsg = string.Format("Observe Mode : {0}", NrTSingleton<CUser>.Instance.IsObserveMode);
        GlobalFunc.SetSystemMessage(strMsg, GameDef.eSYSTEM_MESSAGE_TYPE.INFO_MSG, 0);
    }

    private void OnClick_Button_Event22()
    {
        // Sends one free, non-secret make request per MATERIAL item. An empty list sends nothing.
        List<BaseTable.NrItemInfo> itemList = NrTSingleton<BaseTable.TableItem>.Instance.GetItemsbyType("MATERIAL");

        for (int i = 0; i < itemList.Count; ++i)
        {
            GS_GM_ITEM_MAKE_REQ res = new GS_GM_ITEM_MAKE_REQ();
            res.Make_ItemKind = itemList[i].ITEM_KIND;
            res.Make_ItemLevel = itemList[i].ITEM_LV;
            // Every request uses the same group number, 500000.
            res.Make_ItemGroupNum = 500000;
            res.isSecret = false;
            res.isFree = true;
            SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_GM_ITEM_MAKE_REQ, res);
        }
    }

    /// <summary>
    /// Gives Input_Scene a Ctrl+V paste by polling keys each frame while the field is selected.
    /// </summary>
    private void UpdateEventButton8()
    {
        // The lookup runs every frame, and GetInputContol logs an error each time if the field is
        // missing.
        UIInput Map = GetInputContol("Button_Event8", "Input_Scene");
        if (true == Map.isSelected)
        {
            // Either Control key works. While V is held, the clipboard is written on every frame.
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                if (Input.GetKey(KeyCode.V))
                {
                    // Sets both the visible label and the stored value.
                    Map.label.text = NGUITools.clipboard;
                    Map.value = NGUITools.clipboard;
                }
            }
        }
    }

    // Route Table Initialize (Normal)
    private void OnClick_Button_Event23()
    {
        NDebug.LogWarning("OnClick_Button_Event23");

        string sTitle = ValtaNix.NTextManager.Instance.GetText("System", "383");	//경로 초기화
        string sContent = ValtaNix.NTextManager.Instance.GetText("System", "257");	//초기화하시겠습니까 ? 
        // Passes "1" to rts_initialize. Event24 passes "2" and Event26 passes "3", so all three
        // share one callback and differ only in the byte sent.
        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, rts_initialize, null, sTitle, sContent, "1");
    }

    // Route Table Initialize (Random)
    private void OnClick_Button_Event24()
    {
        NDebug.LogWarning("OnClick_Button_Event24");

        string sTitle = ValtaNix.NTextManager.Instance.GetText("System", "383");	//경로 초기화
        string sContent = ValtaNix.NTextManager.Instance.GetText("System", "257");	//초기화하시겠습니까 ? 
        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, rts_initialize, null, sTitle, sContent, "2");
    }

    // Quest Table Initialize
    private void OnClick_Button_Event25()
    {
        NDebug.LogWarning("OnClick_Button_Event25");

        UIInput DelTypeInput = GetInputContol("Button_Event25", "Input_DelType");
        UIInput QuestPackageKindInput = GetInputContol("Button_Event25", "Input_QuestPackageKind");

        string DelTypeInput_val = DelTypeInput.value;
        string QuestPackageKindInput_val = QuestPackageKindInput.value;

        // Joins the two fields with '|'. For example "2" and "5" give "2|5", which
        // quest_initialize splits back apart.
        string userdata = String.Format("{0}|{1}", DelTypeInput_val, QuestPackageKindInput_val);

        string sTitle = ValtaNix.NTextManager.Instance.GetText("System", "383");	//경로 초기화
        string sContent = ValtaNix.NTextManager.Instance.GetText("System", "257");	//초기화하시겠습니까 ? 
        // Uses the same confirm texts as the route resets, but routes to quest_initialize.
        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, quest_initialize, null, sTitle, sContent, userdata);
    }

    // Route Table Initialize (Siege)
    private void OnClick_Button_Event26()
    {
        NDebug.LogWarning("OnClick_Button_Event26");

        string sTitle = ValtaNix.NTextManager.Instance.GetText("System", "383");	//경로 초기화
        string sContent = ValtaNix.NTextManager.Instance.GetText("System", "257");	//초기화하시겠습니까 ? 
        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, rts_initialize, null, sTitle, sContent, "3");
    }

    private void OnClick_Button_Event27()
    {
        GS_SIEGEGUILDBATTLE_STATE_INCREASE_NFY PacketInfo = new GS_SIEGEGUILDBATTLE_STATE_INCREASE_NFY();
        UIInput Input = GetInputContol("Button_Event27", "Input");
        // The parsed int is cast to byte without a range check. In the default unchecked context
        // "300" becomes 44.
        PacketInfo.byState = (byte)int.Parse(Input.value);

        SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_SIEGEGUILDBATTLE_STATE_INCREASE_NFY, PacketInfo);
    }

    // beacon_defend update 대응하여 원정 매칭시 GM요청 패킷 + GM입력 ui 생성
    private void OnClick_Button_Event28()
    {
        GS_GM_DISPOSABLE_UNIT_SET_REQ pkInfo = new GS_GM_DISPOSABLE_UNIT_SET_REQ();
        UIInput pkInput = GetInputContol("Button_Event28", "Input_PalaceNum");
        if (null == pkInput)
            return;

        const int UNIT_EXPEDITION            = 1030;    // 원정군 인덱스
        // The upper bound comes from the unit table's max level for unit kind 1030.
        int       nMaxLevel                  = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetTargetMaxLevel(UNIT_EXPEDITION, BaseTable.NrUnitInfoType.NONE);

        int nLevel = int.Parse(pkInput.value);
        // Accepts 1 to nMaxLevel inclusive. Anything else shows the range and sends nothing.
        if (nLevel <= 0 || nLevel > nMaxLevel)
        {
            GlobalFunc.SetSystemMessage(string.Format("레벨 범위 오류 min:{0} max:{1}", 1, nMaxLevel), GameDef.eSYSTEM_MESSAGE_TYPE.INFO_MSG, 0);
            return;
        }

        pkInfo.unitKind = UNIT_EXPEDITION;
        pkInfo.unitLevel = nLevel;

        SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_GM_DISPOSABLE_UNIT_SET_REQ, pkInfo);
    }

    private void OnClick_Button_Event29()
    {
        String fileName = String.Empty;
        // Editor and dev builds load the replay under its plain name, while other builds use the
        // name returned by NDataReader.GetMD5.
        if (TsPlatform.IsEditor || GlobalFunc.IsDev())
        {
            fileName = "performance_siege.json";
        }
        else
        {
            fileName = ValtaNix.NDataReader.GetMD5("performance_siege.json");
        }

		// The resolved name is placed under "ndt/replay/" before TsLoader resolves the full data
		// path.
		String itemPath = TsLoader.GetDataFilePath(String.Format("ndt/replay/{0}", fileName), true, "");

        // Sets the global test mode and 180 time value before the replay stage is built and
        // reserved.
        GlobalFunc.battle_mode = "siege_test";
        GlobalFunc.battleTest_time = 180;

		SimReplayStage stage = new SimReplayStage(itemPath, true);

		Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(stage);

        Close();
    }

    /// <summary>
    /// Same flow as Event29 with a second replay file.
    /// </summary>
    private void OnClick_Button_Event39()
    {
        String fileName = String.Empty;
        if (TsPlatform.IsEditor || GlobalFunc.IsDev())
        {
            fileName = "performance_siege2.json";
        }
        else
        {
            fileName = ValtaNix.NDataReader.GetMD5("performance_siege2.json");
        }

		String itemPath = TsLoader.GetDataFilePath (String.Format("ndt/replay/{0}", fileName), true, "");

        GlobalFunc.battle_mode = "siege_test";
        GlobalFunc.battleTest_time = 180;

		SimReplayStage stage = new SimReplayStage(itemPath, true);

		Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(stage);

        Close();
    }

    private void OnClick_Button_Event30()
    {
        // The two flags are each flipped on their own. If they ever differ they stay different,
        // and the message shows only the HP-bar flag.
        GlobalFunc.SetMonitorShakeOff(!GlobalFunc.GetMonitorShakeOff());
        GlobalFunc.SetBlindHpBar(!GlobalFunc.GetBlindHpBar());

        string strMsg = string.Format("BlindHpBar&ShakeMonitorOff = {0}", GlobalFunc.GetBlindHpBar());
        GlobalFunc.SetSystemMessage(strMsg, GameDef.eSYSTEM_MESSAGE_TYPE.INFO_MSG, 0);
    }

    /// <summary>
    /// Confirm callback for the route resets. The user data must be a byte string ("1", "2" or
    /// "3"), and Convert.ToByte turns it into the packet Type.
    /// </summary>
    void rts_initialize(string userdata)
    {
        GS_GM_CHOGI_DEL_SET_NFY res = new GS_GM_CHOGI_DEL_SET_NFY();
        res.Type = System.Convert.ToByte(userdata);

        SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_GM_CHOGI_DEL_SET_NFY, res);

        // After sending, the client always logs out to a fresh LoginStage so the reset data is
        // reloaded from login.
        NrTSingleton<LoginStageWorker>.Instance.LogoutProgress(new LoginStage(), true);
    }

    void quest_initialize(string userdata)
    {
        // Expects "Type|PackageKind". Each part goes through Convert.ToByte, then the client logs
        // out just as rts_initialize does.
        string[] split_str = userdata.Split('|');
        GS_GM_QUEST_DEL_SET_NFY res = new GS_GM_QUEST_DEL_SET_NFY();
        res.Type = System.Convert.ToByte(split_str[0]);
        res.QuestPackageKind = System.Convert.ToByte(split_str[1]);

        SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_GM_QUEST_DEL_SET_NFY, res);

        NrTSingleton<LoginStageWorker>.Instance.LogoutProgress(new LoginStage(), true);
    }

    void OnClick_Button_Event31()
    {
        // Toggles by shifting TutoStatus by 100000000. From 5 it drops to -99999995, which is not
        // above -10000000, so the next click adds the amount back to 5.
        if (NrTSingleton<LobbyTutorial>.Instance.TutoStatus > -10000000)
        {
            NrTSingleton<LobbyTutorial>.Instance.TutoStatus -= 100000000;
            GlobalFunc.SetSystemMessage(string.Format("Ignore Tutorial = True [Plz Reboot Game]"), GameDef.eSYSTEM_MESSAGE_TYPE.INFO_MSG, 0);
        }
        else
        {
            NrTSingleton<LobbyTutorial>.Instance.TutoStatus += 100000000;
            GlobalFunc.SetSystemMessage(string.Format("Ignore Tutorial = False [Plz Reboot Game]"), GameDef.eSYSTEM_MESSAGE_TYPE.INFO_MSG, 0);
        }
    }

    // 건물 사정거리 원 표시 GM On/Off
    private void OnClick_Button_Event32()
    {
        // Flips the range-display flag and reports the new value of GetShowRange.
        GlobalFunc.SetShowRange(!GlobalFunc.GetShowRange());
        GlobalFunc.SetSystemMessage(string.Format("Disable Show Range = {0}", GlobalFunc.GetShowRange()), GameDef.eSYSTEM_MESSAGE_TYPE.INFO_MSG, 0);
    }

    private void OnClick_Button_Event33()
    {
        UIInput RunesKind = GetInputContol("Button_Event33", "Input_RunesKind");
        int Num = 1;
        // An empty field defaults to rune kind 1. The request fills only the first slot of each
        // array, at level 1.
        if (RunesKind.value != string.Empty)
            Num = int.Parse(RunesKind.value);

        GS_RUNE_MAKE_REQ req = new GS_RUNE_MAKE_REQ();
        req.rune_kind[0] = Num;
        req.rune_level[0] = 1;

        SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_RUNE_MAKE_REQ, req);
    }

    /// <summary>
    /// Refreshes at most every 0.5 seconds of real time, so the work is skipped on most frames.
    /// </summary>
    private void UpdateServerTime()
    {
        if (Label_ServerTime == null) return;

        if (Time.realtimeSinceStartup - fLastServerUpdateTime >= 0.5f)
        {
            // Server time comes from GetServerCurTime and local time from PublicMethod.time(),
            // each turned into a DateTime by its own helper.
            DateTime serverTime = PublicMethod.GetDueDateServerTime(PublicMethod.GetServerCurTime());
            DateTime localTime = PublicMethod.GetDueDate(PublicMethod.time());

            // Produces two lines of zero-padded year.month.day.hour:minute:second for server and
            // local time, then a third line of screen size such as "1920X1080".
            Label_ServerTime.text = string.Format("ServerTime : {0}.{1}.{2}.{3}:{4}:{5}\r\nLocalTime : {6}.{7}.{8}.{9}:{10}:{11}\r\n{12}X{13}",
                serverTime.Year.ToString("0000"), serverTime.Month.ToString("00"), serverTime.Day.ToString("00"), serverTime.Hour.ToString("00"), serverTime.Minute.ToString("00"), serverTime.Second.ToString("00"),
                localTime.Year.ToString("0000"), localTime.Month.ToString("00"), localTime.Day.ToString("00"), localTime.Hour.ToString("00"), localTime.Minute.ToString("00"), localTime.Second.ToString("00"),
                Screen.width, Screen.height);

            // The stamp is taken after the text is set, so the next refresh is measured from this
            // one.
            fLastServerUpdateTime = Time.realtimeSinceStartup;
        }
    }

    private void OnClick_Button_Event34()
    {
        if (NrTSingleton<CUser>.Instance.MasterLevel < 100)
            return;

        UIInput MissionType = GetInputContol("Button_Event34", "Input_MissionType");
        UIInput QusetUnique = GetInputContol("Button_Event34", "Input_QusetUnique");

        // Both fields go through int.Parse with no guard.
        int type = int.Parse(MissionType.value);
        int unique = int.Parse(QusetUnique.value);

        // Type 1 changes the siege mission, and type 2 changes the random mission. Any other type
        // sends nothing.
        if (type == 1)
        {
            GS_GM_SIEGE_MISSION_CHANGE_REQ PacketInfo = new GS_GM_SIEGE_MISSION_CHANGE_REQ();
            PacketInfo.i32Kind = unique;
            SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_GM_SIEGE_MISSION_CHANGE_REQ, PacketInfo);
        }

        if (type == 2)
        {
            GS_GM_SIEGE_RANDOM_MISSION_CHANGE_REQ PacketInfo = new GS_GM_SIEGE_RANDOM_MISSION_CHANGE_REQ();
            PacketInfo.i32Kind = unique;
            SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_GM_SIEGE_RANDOM_MISSION_CHANGE_REQ, PacketInfo);
        }
    }

    private void OnClick_Button_Event35()
    {
        if (NrTSingleton<CUser>.Instance.MasterLevel < 100)
            return;

        UIInput MissionType = GetInputContol("Button_Event35", "Input_MissionType");

        int type = int.Parse(MissionType.value);

        // Sends the kind of the currently enabled or selected mission rather than any typed id.
        // Without one, nothing is sent.
        if (type == 1)
        {
            NrSiegeMission Mission = NrTSingleton<CSiegeMission>.Instance.GetEnableSiegeMission();
            if (Mission == null)
                return;

            GS_GM_SIEGE_MISSION_INFO_UPDATE_REQ PacketInfo = new GS_GM_SIEGE_MISSION_INFO_UPDATE_REQ();
            PacketInfo.i32Kind = Mission.Kind;

            SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_GM_SIEGE_MISSION_INFO_UPDATE_REQ, PacketInfo);
        }

        if (type == 2)
        {
            // Type 2 takes the mission selected in CSiegeRandomMission rather than an enabled one.
            NrSiegeRandomMission Mission = NrTSingleton<CSiegeRandomMission>.Instance.GetSelectedMission();
            if (Mission == null)
                return;

            GS_GM_SIEGE_RANDOM_MISSION_INFO_UPDATE_REQ PacketInfo = new GS_GM_SIEGE_RANDOM_MISSION_INFO_UPDATE_REQ();
            PacketInfo.i32Kind = Mission.Kind;

            SendPacket.GetInstance().SendObject((int)ePACKET_ID.GS_GM_SIEGE_RANDOM_MISSION_INFO_UPDATE_REQ, PacketInfo);
        }
    }

    private void OnClick_Button_Event36()
    {
        // Reuses a field named Input_PalaceNum and hands its raw text over as the client nation.
        UIInput NationInput = GetInputContol("Button_Event36", "Input_PalaceNum");
        if (NationInput != null)
        {
           
             NrTSingleton<LoginStageWorker>.Instance.SetClientNation(NationInput.value);
        }

    }

    private void OnClick_Button_Event37()
    {
        UIInput edit = GetInputContol("Button_Event37", "Input_Num");

        // Passes the raw text to GMListCommand, which handles the short commands listed in the
        // Event38 help text.
        GMListCommand.GMCommand(edit.value);
    }

    // 임시
    private void OnClick_Button_Event38()
    {
        // The help text is filled on the first click only, while the label is still empty. Later
        // clicks just show the panel.
        if (LbHelpEvent38.text == string.Empty)
        {
            LbHelpEvent38.text = 
                "rt n 10: RouletteTicket Normal 10 \n" +
                "rt p 10: RouletteTicket Premium 10 \n" + 
                "rr : RouletteReset \n" +
				"rr -86400 : RouletteReset LastCheckTime (-86400:1day ago) \n" +
				"rr all : RouletteReset All user \n" + 
				"qua : QualitySetting Reset \n" + 
                "gt 0 0 0 0 0 0 : set generalTable \n";

        }
        // Shows the panel. Only OnClick_Button_Event38Sub hides it again.
        BtnHelpEvent38.gameObject.SetActive(true);  
    }

    // 임시 닫기
    private void OnClick_Button_Event38Sub()
    {
        // Hides the panel but keeps the text, so reopening it skips the fill step.
        BtnHelpEvent38.gameObject.SetActive(false);
    }
}
