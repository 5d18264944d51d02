/*
 * Shows a guild battle result list for one guild and base time. Open(MyGuildID, BaseTime) opens
 * the form, shows a centered loading spinner and sends a result list request packet.
 * OnComplete_Get_BattleResult_Data later hides the spinner and fills the scroll grid with the
 * received entries. OpenInitialize binds the grid to an empty list and the hidden row template
 * prepared in BindUIControls, so the grid fields must be bound before the form is first opened.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net.Mime;
using ScrollGrid;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;

public class PVP_GuildBattle_BattleResultDlg : UIForm
{
    UIButton Btn_Close;

    ScrollGrid.CustomGrid Grid_BattleResult;
    GameObject Grid_Root_BattleResult;
    
    public PVP_GuildBattle_BattleResultDlg()
	{
    }
    
    public override void BindUIControls()
    {       
        Transform Main = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        BindControl(Main, ref Btn_Close, "CloseButton");

        Transform DragPanel = NkUtil.GetChildNoRecursive(UIObject.transform, "GuildwarDetailDragPanel");
        Transform Grid = NkUtil.GetChildNoRecursive(DragPanel, "GuildwarDetail");
        Grid_BattleResult = Grid.GetComponent<CustomGrid>();
        // The BtnGuildwarDetail child serves as the row template handed to the grid. It gets the
        // CGF_PVP_GuildBattle_BattleResultDlg component and is hidden, so only rows the grid
        // creates are visible.
        Grid_Root_BattleResult = NkUtil.GetChildNoRecursive(Grid, "BtnGuildwarDetail").gameObject;
        Grid_Root_BattleResult.AddComponent<CGF_PVP_GuildBattle_BattleResultDlg>();
        Grid_Root_BattleResult.SetActive(false);
    }


    public override void BindUIEvents()
    {
        BindEvent(Btn_Close, OnClick_Close);
    }
    

    void OnClick_Close()
    {
        Close();
    }
    
    

    //----------------------------------------------------------------------
    // Function					: Open
    // Explain					: 상위 다이얼로그에서 호출하는 함수
    //----------------------------------------------------------------------
    public void Open( long MyGuildID, long BaseTime )
    {
        // The parameterless Open runs first; the request is sent only after it.
        Open();

        NDebug.LogError("MyGuildID : {0} BaseTime : {1}", MyGuildID, BaseTime);

        Request_Get_BattleResult_Data(MyGuildID, BaseTime);
    }


    public override void OpenInitialize()
    {
        base.OpenInitialize();

        List<object> List = new List<object>();

        Grid_BattleResult.Init(List, Grid_Root_BattleResult);
    }

    
    //----------------------------------------------------------------------
    // Function					: Request_Get_BattleResult_Data
    // Explain					: 서버에 데이터 요청
    //----------------------------------------------------------------------
    void Request_Get_BattleResult_Data(long MyGuildID, long BaseTime )
    {
        // The spinner is turned off only in OnComplete_Get_BattleResult_Data, so each request
        // relies on that callback to clear it.
        GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);

        GS_PVP_GUILDBATTLE_RESULT_BATTLE_LIST_GET_REQ packet = new GS_PVP_GUILDBATTLE_RESULT_BATTLE_LIST_GET_REQ();
        packet.i64GuildID = MyGuildID;
        packet.i64BaseTime = BaseTime;
        
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GUILDBATTLE_RESULT_BATTLE_LIST_GET_REQ, packet);
    }

    
    //----------------------------------------------------------------------
    // Function					: OnComplete_Get_BattleResult_Data
    // Explain					: 데이터 수신 후 UI 셋팅
    //----------------------------------------------------------------------
    public void OnComplete_Get_BattleResult_Data( List< PVP_GUILDBATTLE_RESULT_BATTLE > list_BattleResult_Data )
    {
        GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);

        // An empty list shows a system message and leaves the grid as it is; the spinner has
        // already been hidden above.
        if (list_BattleResult_Data.Count <= 0)
        {
            GlobalFunc.SetSystemMessageTextKey("notify", 199);

            return;
        }
        
        List<object> list = new List<object>();

        // The grid takes a List<object>, so each typed entry is copied into one.
        for (int i = 0; i < list_BattleResult_Data.Count; ++i)
        {
            list.Add(list_BattleResult_Data[i]);
        }

        // All current rows are removed first, and the insert position is the count read again
        // afterwards, so the old contents are replaced rather than appended to.
        Grid_BattleResult.RemoveRange(0, Grid_BattleResult._dataManager._TotalDataCount);
        Grid_BattleResult.InsertRange(Grid_BattleResult._dataManager._TotalDataCount, list);
    }
}
