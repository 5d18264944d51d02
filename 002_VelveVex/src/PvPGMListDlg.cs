/*
 * Builds a debug panel of twenty toggle rows plus a map switch, an FPS button, a close button and
 * two command buttons. BindUIControls must run first: it fills the parallel arrays Label_Name,
 * Button_On, Label_btn and IsClick by index, and every handler reads and writes those same slots.
 * Most handlers call a debug method on the battle viewer or another singleton and then show the
 * row's flag as an On/Off label. Rows 16 and 17 and Btn_Rice instead send a GS_PVP_GM_COMMAND_REQ
 * for the current room with command index 1, 2 or 3, only when MasterLevel is at least 100, and
 * then close the panel.
 */
using UnityEngine;
using System.Security.Cryptography;
using ValtaNix;
using Teldetec.Framework.Stage;
using PROTOCOL;
using Simulator;

public class PvPGMListDlg : UIForm
{
    private const string UI_NAME = "GMList_attack_debug";

    /// <summary>
    /// Slots 0 to 19 are the grid rows. Button_On, Label_btn and IsClick have an extra slot 20 for
    /// the separate Btn_MapOnOff control, which has no name label, so Label_Name holds only 20.
    /// </summary>
    UILabel[] Label_Name = new UILabel[20];
    UIButton[] Button_On = new UIButton[21];
	UILabel[] Label_btn = new UILabel[21];
    /// <summary>
    /// IsClick is the panel's own record of each toggle; no shown code reads it back from the
    /// systems being toggled, so it matches them only if both start in the assumed state.
    /// </summary>
    bool[] IsClick = new bool[21];

    public PvPGMListDlg()
    {
    }

    #region Bind / Init
    public override void BindUIControls()
    {
		
        Transform trans_grid = NkUtil.GetChildNoRecursive(UIObject.transform, "Grid");
        Transform trans_btn = null;

        // The first grid holds indices 0 to 9. Child names are 1-based, so index 0 binds Btn1 and
        // Label1, and each row's button and ON_Label sit under its Checkbox_ON child.
        for(int i = 0; i < 10; i++)
        {
            string btn_num = string.Format("Btn{0}", i+1);
            trans_btn = NkUtil.GetChildNoRecursive(trans_grid, btn_num);
            string label_Name= string.Format("Label{0}", i+1);
            BindControl<UILabel>(trans_btn, ref Label_Name[i], label_Name);
            BindControl<UIButton>(trans_btn, ref Button_On[i], "Checkbox_ON");
            BindControl<UILabel>(Button_On[i].transform, ref Label_btn[i], "ON_Label");
			Label_btn[i].text = "Off";
            IsClick[i] = false;
        }

        // The second grid keeps the same 1-based numbering, so index 10 binds Btn11 and Label11
        // rather than restarting at 1.
        trans_grid = NkUtil.GetChildNoRecursive(UIObject.transform, "Grid2");
        for(int i = 10; i < 20; i++)
        {
            string btn_num = string.Format("Btn{0}", i+1);
            trans_btn = NkUtil.GetChildNoRecursive(trans_grid, btn_num);
            string label_Name= string.Format("Label{0}", i+1);
            BindControl<UILabel>(trans_btn, ref Label_Name[i], label_Name);
            BindControl<UIButton>(trans_btn, ref Button_On[i], "Checkbox_ON");
            BindControl<UILabel>(Button_On[i].transform, ref Label_btn[i], "ON_Label");
			Label_btn[i].text = "Off";
            IsClick[i] = false;
        }

        // Names and handlers are tied by fixed index: OnclickOn_N serves index N-1. Moving a row
        // means changing the label, the BindEvent and the index used inside the handler together.
        Label_Name[0].text = "유닛 보이기";
        BindEvent(Button_On[0], OnclickOn_1);

        Label_Name[1].text = "건물 보이기";
        BindEvent(Button_On[1], OnclickOn_2);

        Label_Name[2].text = "지형 보이기";
        BindEvent(Button_On[2], OnclickOn_3);

        Label_Name[3].text = "이펙트 On/Off";
        BindEvent(Button_On[3], OnclickOn_4);

        Label_Name[4].text = "유닛 AI";
        BindEvent(Button_On[4], OnclickOn_5);

        Label_Name[5].text = "유닛 보조 AI";
        BindEvent(Button_On[5], OnclickOn_6);

        Label_Name[6].text = "길찾기";
        BindEvent(Button_On[6], OnclickOn_7);
		
		Label_Name[7].text = "유닛 배치";
		// Row 8 starts labelled On while its flag is false, matching its handler's inverted
		// mapping where false shows On and true shows Off.
		Label_btn[7].text = "On";
        BindEvent(Button_On[7], OnclickOn_8);

		Label_Name[8].text = "CPU 모드";
        BindEvent(Button_On[8], OnclickOn_9);

		Label_Name[9].text = "CPU 강제전투";
        BindEvent(Button_On[9], OnclickOn_10);

		Label_Name[10].text = "미니맵 UI On/Off";
        BindEvent(Button_On[10], OnclickOn_11);

		Label_Name[11].text = "CPU AI On/Off";
        BindEvent(Button_On[11], OnclickOn_12);

		Label_Name[12].text = "빠른생산 On/Off";
        BindEvent(Button_On[12], OnclickOn_13);

		Label_Name[13].text = "모든 UI On/Off";
        BindEvent(Button_On[13], OnclickOn_14);

		Label_Name[14].text = "사운드 On/Off";
        BindEvent(Button_On[14], OnclickOn_15);

		Label_Name[15].text = "1팀 자살";
		// Rows 16 and 17 start with their own caption instead of Off because their handlers send a
		// one-shot server command rather than flip a local toggle.
		Label_btn[15].text = "적용전";
        BindEvent(Button_On[15], OnclickOn_16);

		Label_Name[16].text = "4배속";
		Label_btn[16].text = "적용전";
        BindEvent(Button_On[16], OnclickOn_17);

		Label_Name[17].text = "결과디버그";
        BindEvent(Button_On[17], OnclickOn_18);

		Label_Name[18].text = "메모리핵테스트";
        BindEvent(Button_On[18], OnclickOn_19);

		Label_Name[19].text = "맵핵테스트";
        BindEvent(Button_On[19], OnclickOn_20);

        // The map switch sits outside both grids and uses slot 20. Its flag starts true with label
        // Off, the inverted mapping its handler also uses.
        Transform trans_On = NkUtil.GetChildNoRecursive(UIObject.transform, "Btn_MapOnOff");
        BindControl<UIButton>(trans_On, ref Button_On[20], "Checkbox_ON");
        BindControl<UILabel>(Button_On[20].transform, ref Label_btn[20], "ON_Label");
		Label_btn[20].text = "Off";
        IsClick[20] = true;
        BindEvent(Button_On[20], OnclickOn_21);

        UIButton btn_Speed = null;
        UIButton btn_Rice = null;

        BindControl<UIButton>(UIObject.transform, ref btn_Speed, "Btn_Speed");
        BindEvent(btn_Speed, OnclickSpeed);

        BindControl<UIButton>(UIObject.transform, ref btn_Rice, "Btn_Rice");
        BindEvent(btn_Rice, OnclickRice);
		
		Transform trans_Win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        UIButton btn_close = null;

        BindControl<UIButton>(trans_Win, ref btn_close, "Button_Close");
        BindEvent(btn_close, OnclickClose); 

        // btn_Rice serves only as a temporary here. BindEvent received the earlier reference by
        // value, so the Btn_Rice handler stays attached while the variable now binds
        // Button_Effect1.
        BindControl<UIButton>(UIObject.transform, ref btn_Rice, "Button_Effect1");
        BindEvent(btn_Rice, OnClickFPS);
    }

    public override void BindUIEvents()
    {
    }
    #endregion

    public override void Init()
    {
    }

    public override void SetControl()
    {
    }

    #region Open / Close / Hide / Show
    public override void Open()
    {
		
        base.Open();
    }

    public override void Close()
    {
        base.Close();
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Show()
    {
        base.Show();
    }
    #endregion

	/// <summary>
	/// The viewer call takes no argument and comes before the flip, so the label only counts clicks
	/// from the assumed starting state.
	/// </summary>
	private void OnclickOn_1()
    {
        //Unit보이기
        BattleRoomViewer.viewer.Dbg_StopShowUnit();
        IsClick[0] = !IsClick[0];
        Label_btn[0].text =  IsClick[0] ? "On" : "Off";
    }

    private void OnclickOn_2()
    {
        //Building보이기
        BattleRoomViewer.viewer.Dbg_StopShowBuilding();
        IsClick[1] = !IsClick[1];
        Label_btn[1].text =  IsClick[1] ? "On" : "Off";
    }

    private void OnclickOn_3()
    {
        //Terrain 보이기
        BattleRoomViewer.viewer.Dbg_StopShowTerrain();
        IsClick[2] = !IsClick[2];
        Label_btn[2].text =  IsClick[2] ? "On" : "Off";
    }

    private void OnclickOn_4()
    {
        //Effect On/Off
        IsClick[3] = !IsClick[3];
        // The flag is flipped before use, so true disables instant objects. First click gives
        // IsClick true, disable true, label On.
        InstantObjectManager.disable = IsClick[3];
        Label_btn[3].text =  IsClick[3] ? "On" : "Off";
    }

    private void OnclickOn_5()
    {
        //유닛 AI
        BattleRoomViewer.viewer.Dbg_StopAiAIbehavior();
        IsClick[4] = !IsClick[4];
        Label_btn[4].text =  IsClick[4] ? "On" : "Off";
    }

    private void OnclickOn_6()
    {
        //유닛 보조 AI
        BattleRoomViewer.viewer.Dbg_StopAiBattleUnit();
        IsClick[5] = !IsClick[5];
        Label_btn[5].text =  IsClick[5] ? "On" : "Off";
    }

    private void OnclickOn_7()
    {
        //길찾기
        BattleRoomViewer.viewer.Dbg_StopAiMoveTo();
        IsClick[6] = !IsClick[6];
        Label_btn[6].text =  IsClick[6] ? "On" : "Off";
    }

    private void OnclickOn_8()
    {
        //유닛 배치
        BattleRoomViewer.viewer.Dbg_UnitCreate();
        IsClick[7] = !IsClick[7];
        // The label mapping is inverted here: first click sets IsClick true and shows Off.
        Label_btn[7].text = IsClick[7] ? "Off" : "On";
    }
   
    private void OnclickOn_9()
    {
        BattleRoomViewer.viewer.Dbg_CpuMode();
        IsClick[8] = !IsClick[8];
        Label_btn[8].text = IsClick[8] ? "On" : "Off";
    }

    private void OnclickOn_10()
    {
        BattleRoomViewer.viewer.Dbg_CpuAttack();
        IsClick[9] = !IsClick[9];
        Label_btn[9].text = IsClick[9] ? "On" : "Off";
    }

    private void OnclickOn_11()
    {
        AttackMainPvPDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)");
        // The flag is passed before it is flipped. First click calls ShowMiniMap(false), then sets
        // the flag true and shows On, so On appears while the minimap is hidden.
        dlg.ShowMiniMap(IsClick[10]);
        IsClick[10] = !IsClick[10];
        Label_btn[10].text = IsClick[10] ? "On" : "Off";
    }

    private void OnclickOn_12()
    {
        BattleRoomViewer.viewer.Dbg_StopAiCpuAi();
        IsClick[11] = !IsClick[11];
        Label_btn[11].text = IsClick[11] ? "On" : "Off";
    }

    private void OnclickOn_13()
    {
        BattleRoomViewer.viewer.Dbg_FastMake();
        IsClick[12] = !IsClick[12];
        Label_btn[12].text = IsClick[12] ? "On" : "Off";
    }

    private void OnclickOn_14()
    {
        AttackMainPvPDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)");

        // As with the minimap row, the pre-flip flag becomes the active state, so the first click
        // deactivates the whole PvP main UI object.
        dlg.UIObject.SetActive(IsClick[13]);
        IsClick[13] = !IsClick[13];
        Label_btn[13].text = IsClick[13] ? "On" : "Off";
    }

    private void OnclickOn_15()
    {
        IsClick[14] = !IsClick[14];
        // The flag is flipped first, so true means audio is disabled.
        AudioManager.Instance.disable = IsClick[14];
        Label_btn[14].text = IsClick[14] ? "On" : "Off";
    }

    private void OnclickOn_16()
    {
        // With MasterLevel below 100, it shows the text-table error message and returns without
        // changing any state or sending anything.
        if (NrTSingleton<CUser>.Instance.MasterLevel < 100)
        {
            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("PvP", "642"), GameDef.eSYSTEM_MESSAGE_TYPE.ERROR_MSG, 0);
            return;
        }

        IsClick[15] = false;
        Label_btn[15].text = IsClick[17] ? NTextManager.Instance.GetText("PvP", "643") : NTextManager.Instance.GetText("PvP", "644");
        // The command goes out for the current battle room, and the panel closes right after
        // sending without waiting for a reply.
        PROTOCOL.GAME.GS_PVP_GM_COMMAND_REQ pAction = new PROTOCOL.GAME.GS_PVP_GM_COMMAND_REQ();
        pAction.i32RoomID = SimBattleStage.battleRoom.RoomID;
        pAction.CommandIDX = 1;
        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GM_COMMAND_REQ, pAction);

        Close();
    }

    private void OnclickOn_17()
    {
        // This follows the same level gate and flow as row 16 but sends command index 2.
        if (NrTSingleton<CUser>.Instance.MasterLevel < 100)
        {
            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("PvP", "642"), GameDef.eSYSTEM_MESSAGE_TYPE.ERROR_MSG, 0);
            return;
        }

        IsClick[16] = false;
        Label_btn[16].text = IsClick[16] ? "On" : "Off";
        PROTOCOL.GAME.GS_PVP_GM_COMMAND_REQ pAction = new PROTOCOL.GAME.GS_PVP_GM_COMMAND_REQ();
        pAction.i32RoomID = SimBattleStage.battleRoom.RoomID;
        pAction.CommandIDX = 2;
        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GM_COMMAND_REQ, pAction);

        Close();
    }

    private void OnclickOn_18()
    {
        IsClick[17] = !IsClick[17];
        DebugMSG.Instance.Set_Show();
        Label_btn[17].text = IsClick[17] ? "On" : "Off";
    }

    private void OnclickOn_19()
    {
        IsClick[18] = !IsClick[18];
        // The player whose test method runs is looked up in the battle room by the current user's
        // UID.
        SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID).ACTESTMH();
        Label_btn[18].text = IsClick[18] ? "On" : "Off";
    }

    private void OnclickOn_20()
    {
        IsClick[19] = !IsClick[19];
        // Every click writes 0 to the fog-of-war flag; only the label alternates, and a second
        // click does not restore the earlier value.
        FOWSystem.instance.FlagFOW = 0;
        Label_btn[19].text = IsClick[19] ? "On" : "Off";
    }

    private void OnclickOn_21()
    {
		BattleRoomViewer.viewer.Dbg_BlackSheepWall();
		IsClick[20] = !IsClick[20];
        Label_btn[20].text = IsClick[20] ? "Off" : "On";
    }

    /// <summary>
    /// This is bound to Btn_Speed but has an empty body, so that button does nothing.
    /// </summary>
    private void OnclickSpeed()
    {
    }

    private void OnclickRice()
    {
        // This uses the same level gate as rows 16 and 17, then sends command index 3 and closes.
        if (NrTSingleton<CUser>.Instance.MasterLevel < 100)
        {
            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("PvP", "642"), GameDef.eSYSTEM_MESSAGE_TYPE.ERROR_MSG, 0);
            return;
        }

        PROTOCOL.GAME.GS_PVP_GM_COMMAND_REQ pAction = new PROTOCOL.GAME.GS_PVP_GM_COMMAND_REQ();
        pAction.i32RoomID = SimBattleStage.battleRoom.RoomID;
        pAction.CommandIDX = 3;
        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GM_COMMAND_REQ, pAction);

        Close();
    }
    private void OnClickFPS()
    {
        // FPS display is flipped, ViewFPSInit is set on every click, and the new bool is appended
        // to the message text.
        GlobalFunc.ViewFPS = !GlobalFunc.ViewFPS;
		GlobalFunc.ViewFPSInit = true;
        GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("PvP", "645") + GlobalFunc.ViewFPS, GameDef.eSYSTEM_MESSAGE_TYPE.ERROR_MSG, 0);

		// The memory-check dialog follows ViewFPS: it closes when the value turns off and opens
		// when it turns on.
		MemoryCheckDlg dlg = UIFormManager.Instance.GetUIForm<MemoryCheckDlg>("MemoryCheck", "UI Root (2D)");
        if (!GlobalFunc.ViewFPS)
            dlg.Close();
        else
            dlg.Open();
			
		// The latency counter is flipped on its own, apart from ViewFPS, so it follows the FPS
		// state only if both began in step.
		if (LatencyCounter.Instance.enabled)
			LatencyCounter.Instance.enabled = false;
		else
			LatencyCounter.Instance.enabled = true;

    }
    private void OnclickClose()
    {
        Close();
    }
}
