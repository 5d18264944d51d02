/*
 * Shows the outcome of a guild battle. Set_Data picks the winning guild from a two-entry result
 * array and turns on the Victory or the Defeat panel depending on whether the winner is the
 * player's guild. It then replaces the grid rows with the per-user results. Open only opens the
 * form, so all content comes through Set_Data. OpenInitialize binds the grid to an empty list and
 * the hidden row template prepared in BindUIControls.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net.Mime;
using ScrollGrid;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;

public class PVP_GuildBattle_ResultDlg : UIForm
{
    //-----------------------------------
    // Class : PVP_GuildBattle_ResultDlg
    // Summary : 길드 연습전 > 전장 화면 > 결과보기 버튼 클릭 후 나타나는 UI
    //-----------------------------------

    UIButton Btn_OK;
    Transform Trans_WinUI;
    Transform Trans_LoseUI;

    ScrollGrid.CustomGrid Grid_BattleResult;
    GameObject Grid_Root_BattleResult;
    
    public PVP_GuildBattle_ResultDlg()
	{
    }
    
    public override void BindUIControls()
    {
        Transform _Trans_SubWin = NkUtil.GetChildNoRecursive(UIObject.transform, "BattleResult");
        Trans_WinUI = NkUtil.GetChildNoRecursive(_Trans_SubWin, "Victory");
        Trans_LoseUI = NkUtil.GetChildNoRecursive(_Trans_SubWin, "Defeat");

        Transform _Trans_OKButton = NkUtil.GetChildNoRecursive(UIObject.transform, "Button_OK");
        BindControl(_Trans_OKButton, ref Btn_OK, "Sprite_BtnBg");

        Transform _Trans_DragPanel = NkUtil.GetChildNoRecursive(UIObject.transform, "DragPanel");
        Transform _Trans_Grid = NkUtil.GetChildNoRecursive(_Trans_DragPanel, "GWBattleResultGrid");
        Grid_BattleResult = _Trans_Grid.gameObject.GetComponent<CustomGrid>();
        // The GWBattleResultMember child is the grid's row template. It gets the
        // CGF_PVP_GuildBattle_ResultDlg component and is hidden.
        Grid_Root_BattleResult = NkUtil.GetChildNoRecursive(_Trans_Grid, "GWBattleResultMember").gameObject;
        Grid_Root_BattleResult.AddComponent<CGF_PVP_GuildBattle_ResultDlg>();
        Grid_Root_BattleResult.SetActive(false);
    }


    public override void OpenInitialize()
    {
        base.OpenInitialize();

        List<object> List = new List<object>();

        Grid_BattleResult.Init(List, Grid_Root_BattleResult);
    }


    public override void BindUIEvents()
    {
        BindEvent(Btn_OK, OnClick_Close);
    }

    public override void Open()
    {
        base.Open();

    }
    
    public void OnClick_Close()
    {
        Close();
    }

    //----------------------------------------------------------------------
    // Function					: Set_Data
    // Explain					: 길드전 결과 보기 데이터 셋팅
    //----------------------------------------------------------------------
    public void Set_Data( PVP_GUILDBATTLE_RESULT_INFO[] a_ResultInfo, List<PVP_GUILDBATTLE_RESULT_USER_INFO> a_listData )
    {
        // 승리 길드를 알아낸다.
        int Index = Get_WinGuild_Index(a_ResultInfo);
        // When no winner can be decided, a red blinking system message is shown. Neither panel is
        // switched and the grid is not filled.
        if (Index < 0)
        {
            // 승부 판별 오류 빌생(승부 판별이 없음)
            string text = ValtaNix.NTextManager.Instance.GetText("system", 482);

            GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.RED_BLINK_TP, 0);
            return;
        }
        // 길드 ID를 비교하여 승리/패배 UI를 틀어준다.
        bool bWin = (NrTSingleton<NewGuildManager>.Instance.GetGuildID() == a_ResultInfo[Index].i64GuildID) ? true : false;
        // bWin is true only when the player's guild ID matches the winning entry. This includes a
        // winner chosen by the own-guild rule in Get_WinGuild_Index.
        Set_Active_Win(bWin);

        // The grid takes objects, so each user result is copied into a List<object>.
        List<object> list = new List<object>();

        for (int i = 0; i < a_listData.Count; ++i)
        {
            list.Add(a_listData[i]);
        }

        // All existing rows are removed before inserting at the recounted end, so earlier results
        // are replaced rather than kept.
        Grid_BattleResult.RemoveRange(0, Grid_BattleResult._dataManager._TotalDataCount);
        Grid_BattleResult.InsertRange(Grid_BattleResult._dataManager._TotalDataCount, list);
    }

    //----------------------------------------------------------------------
    // Function					: Set_Active_Win
    // Explain					: 승리/패배 UI 셋팅
    // Parameter				: [IN]IsWin : 승리 여부
    //----------------------------------------------------------------------
    void Set_Active_Win( bool IsWin )
    {
        // Exactly one of the two panels is active after this call.
        Trans_WinUI.gameObject.SetActive(IsWin);
        Trans_LoseUI.gameObject.SetActive(!IsWin);
    }


    //----------------------------------------------------------------------
    // Function					: Get_WinGuild_Index
    // Explain					: 승리길드의 인덱스를 가져온다.
    // return					: int : 승리/패배 길드의 인덱스
    //----------------------------------------------------------------------
    int Get_WinGuild_Index(PVP_GUILDBATTLE_RESULT_INFO[] a_ResultInfo)
    {
        // Only entries 0 and 1 are read, so the array must hold at least two results. Total win
        // count decides first. For example, 3 wins against 3 falls through, and 40 against 25 in
        // i32TotalUpdateGuildLP then returns 0.
        if (a_ResultInfo[0].i32TotalWinCount > a_ResultInfo[1].i32TotalWinCount)
            return 0;

        if (a_ResultInfo[0].i32TotalWinCount < a_ResultInfo[1].i32TotalWinCount)
            return 1;

        if (a_ResultInfo[0].i32TotalUpdateGuildLP > a_ResultInfo[1].i32TotalUpdateGuildLP)
            return 0;

        if (a_ResultInfo[0].i32TotalUpdateGuildLP < a_ResultInfo[1].i32TotalUpdateGuildLP)
            return 1;

        // 자신의 길드를 구한다.
        long MyGuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
        // 위의 조건으로 판별할 수 없을 때 자신의 길드 승리로 체크

        // 그래도 판별 불가일 경우(일어나지 않겠지만) -1을 리턴한다.
        if (MyGuildID > 0)
        {
            // With both totals tied, whichever entry is the player's own guild is returned as the
            // winner.
            if (MyGuildID == a_ResultInfo[0].i64GuildID)
                return 0;
            else if (MyGuildID == a_ResultInfo[1].i64GuildID)
                return 1;
        }
        // -1 is returned when the totals are tied and the player has no guild ID above zero or
        // belongs to neither guild.
        return -1;
    }
}
