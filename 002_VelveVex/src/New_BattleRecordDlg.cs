/*
 * Shows a paged battle history with two tabs, siege records and PVP records, each backed by its
 * own CustomGrid under one scroll view. Opening the dialog or switching tab clears that tab's
 * grid, resets the page counter and asks the matching record manager for page 1. Each reply
 * recomputes last_page from the total count and appends its rows to the grid. Scrolling past the
 * end of a grid requests the next page until cur_page reaches last_page. Both tabs share cur_page,
 * last_page and the no-data marker, so only the visible tab's paging is tracked at any time.
 */
using UnityEngine;
using PROTOCOL;
using PROTOCOL.COMMON;
using System.Collections.Generic;
using ScrollGrid;

/// <summary>
/// 전투 이력
/// </summary>
public class New_BattleRecordDlg : UIForm
{
	public static string UI_NAME = "battlerecord_new2";

    public static int PAGE_BATTLERECORD_NUM = 30;
    /// <summary>
    /// Divisors for last_page in the receive handlers: siege uses 30 records per page and PVP uses
    /// 10.
    /// </summary>
    public static int SIEGE_PAGE_BATTLERECORD_NUM = 30;
    public static int PVP_PAGE_BATTLERECORD_NUM = 10;

	/// <summary>
	/// Highest page for the current tab, recomputed in each receive handler from the server's
	/// total. It stays 0 until the first reply, so a scroll callback fired before then sees 1 &gt;=
	/// 0 and sends no request.
	/// </summary>
	private int last_page;
	/// <summary>
	/// Last page requested for the current tab. It is reset to 1 on every tab change and advanced
	/// by the scroll callbacks.
	/// </summary>
	private int cur_page = 1;

	private UIButton	Btn_Close;
	public UIScrollViewEx ScrollView_Dragpanel;
	private Transform	Trans_NoData;

    public CallBackClose callBackCloseEvent;
    
    #region Category
    public enum eTAB_CATEGORY
    { 
        NONE = 0, 
        E_TAP_SIEZE = 1,
        E_TAP_PVP = 2,
    
    }

    /// <summary>
    /// Per-tab bundle of widgets: the tab button and toggle, the grid and its row template, and a
    /// count badge that is bound but kept hidden.
    /// </summary>
    private class UICategoryInfo
    {
        public UIButtonEx   Btn_Tab;
        public UIToggle     Toggle_Tab;
        public CustomGrid   Grid_Custom;
        public GameObject   Go_GridRoot;
        public Transform    Trans_Num;
    
    }

    /// <summary>
    /// Holds one entry per tab. Every later method indexes it directly, so a tab with no entry here
    /// would throw.
    /// </summary>
    private Dictionary<eTAB_CATEGORY, UICategoryInfo> dic_UiCategoryInfo = new Dictionary<eTAB_CATEGORY, UICategoryInfo>();


    #endregion Category


	public override void BindUIControls ()
	{
        #region Category

        // The entries must exist before the BindControl calls below, which write into their fields
        // through ref. UICategoryInfo is a class, so the indexer yields the stored object and
        // those writes persist.
        dic_UiCategoryInfo.Add(eTAB_CATEGORY.E_TAP_SIEZE    , new UICategoryInfo());
        dic_UiCategoryInfo.Add(eTAB_CATEGORY.E_TAP_PVP      , new UICategoryInfo());


        Transform tPopupWindow = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl(tPopupWindow, ref Btn_Close			,"CloseButton", 0);
		


		Trans_NoData = NkUtil.GetChildNoRecursive(UIObject.transform, "IfNoData");

        Transform tTab = NkUtil.GetChildNoRecursive(UIObject.transform, "Tab");
        Transform tGrid = NkUtil.GetChildNoRecursive(tTab, "Grid");

        Transform tBtnCastle = NkUtil.GetChildNoRecursive(tGrid, "Castle");
        BindControl(tBtnCastle, ref dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_SIEZE].Btn_Tab, "Castle",0);
        BindControl(tBtnCastle, ref dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_SIEZE].Toggle_Tab, "Castle",0);
        BindControl(tBtnCastle, ref dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_SIEZE].Trans_Num, "Available",0);
        dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_SIEZE].Trans_Num.gameObject.SetActive(false);


        Transform tBtnPVP_Attack = NkUtil.GetChildNoRecursive(tGrid, "Strategy");
        BindControl(tBtnPVP_Attack, ref dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_PVP].Btn_Tab, "Strategy",0);
        BindControl(tBtnPVP_Attack, ref dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_PVP].Toggle_Tab, "Strategy",0);
        BindControl(tBtnPVP_Attack, ref dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_PVP].Trans_Num, "Available",0);
        dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_PVP].Trans_Num.gameObject.SetActive(false);

        #endregion Category

        // 드래그패널
        Transform tDragPanel = NkUtil.GetChildNoRecursive(UIObject.transform, "BattleRecordDragPanel");
        BindControl(tDragPanel, ref ScrollView_Dragpanel, "BattleRecordDragPanel", 0);


        // 탭별 그리드
        Transform tGrid_Castle = NkUtil.GetChildNoRecursive(tDragPanel, "CastleGrid");
        BindControl(tGrid_Castle, ref dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_SIEZE].Grid_Custom, "CastleGrid", 0);

        Transform tItemBattleHistory_Castle = NkUtil.GetChildNoRecursive(tGrid_Castle, "BtnBattleHistory_Castle");
        // The grid's row template gets the siege row component and is hidden so it never shows as
        // a row itself. It is passed to Grid_Custom.Init in OpenInitialize.
        dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_SIEZE].Go_GridRoot = tItemBattleHistory_Castle.gameObject;
        dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_SIEZE].Go_GridRoot.AddComponent<CGF_BattleRecordDlg>();

        dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_SIEZE].Go_GridRoot.SetActive(false);

        Transform tGrid_PVP_Attack = NkUtil.GetChildNoRecursive(tDragPanel, "StrategyGrid");
        BindControl(tDragPanel, ref dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_PVP].Grid_Custom, "StrategyGrid", 0);

        Transform tBtnBattleHistory_Strategy = NkUtil.GetChildNoRecursive(tGrid_PVP_Attack, "BtnBattleHistory_Strategy");
        dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_PVP].Go_GridRoot = tBtnBattleHistory_Strategy.gameObject;
        dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_PVP].Go_GridRoot.AddComponent<CGF_PVP_BattleRecordDlg>();
        dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_PVP].Go_GridRoot.SetActive(false);
    }

	public override void BindUIEvents ()
    {
        // --------------
        // Event Bind
        // --------------
        BindEvent(Btn_Close			,new EventDelegate.Callback(OnClickClose));


        BindEvent(dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_SIEZE].Btn_Tab, new EventDelegate.Callback(OnClick_TabSiege));
        BindEvent(dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_PVP    ].Btn_Tab, new EventDelegate.Callback(OnClick_TabPVP));
	}	
    public override void Open()
    {
        base.Open();
        // Every open lands on the siege tab and reloads its first page, whatever tab was shown
        // last.
        Set_Category(eTAB_CATEGORY.E_TAP_SIEZE);
    }


    
    public override void OpenInitialize()
	{
        base.OpenInitialize();

        List<object> list_ = new List<object>();
        // Both grids start empty. The second argument of SetLimitOverCallback is the page-loading
        // callback for that grid, which drives the paging.
        dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_SIEZE].Grid_Custom.Init(list_, dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_SIEZE].Go_GridRoot);
        dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_SIEZE].Grid_Custom.SetLimitOverCallback(null, CallBack_ScrollOver_Siege);

        dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_PVP].Grid_Custom.Init(list_, dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_PVP].Go_GridRoot);
        dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_PVP].Grid_Custom.SetLimitOverCallback(null, CallBack_ScrollOver_PVP);
	}

	public override void CloseProcess ()
	{
        // The close callback fires once and is then cleared, so a caller must set it again before
        // each open to be notified.
        if (callBackCloseEvent != null)
        {
            // 닫아주기
            callBackCloseEvent();

            // 초기화
            callBackCloseEvent = null;
        }
	}

    public void CallBack_ScrollOver_PVP()
    {
        if (cur_page >= last_page)
        {
            return;
        }
        // Pre-increment advances first and then sends. Because page 1 was already requested on
        // tab switch, the first scroll asks for page 2.
        NrTSingleton<PVP_BattleRecordManager>.Instance.get_data(++cur_page, new on_received_pvp_battlerecord_delegate(OnRecv_PVPRecord));
    }

    /// <summary>
    /// Same guard and pre-increment as the PVP version, but sent to the siege manager, using the
    /// shared cur_page that Set_Category reset for this tab.
    /// </summary>
    private void CallBack_ScrollOver_Siege()
    {
		if(cur_page >= last_page)
		    return;
		NrTSingleton<BattleRecordManager>.Instance.get_data(++cur_page, new on_received_battlerecord_delegate(OnRecv_SiegeRecord));}

    #region Category
    /// <summary>
    /// Order matters: the grids are switched first and the chosen grid is emptied. Only then is
    /// page 1 requested, so the reply appends to an empty grid.
    /// </summary>
    public void Set_Category(eTAB_CATEGORY e_type)
    {
        Active_Category(e_type);
        Init_GridData(e_type);
        Init_PageData(e_type);

    }


    private void Active_Category(eTAB_CATEGORY e_type)
    {
        foreach (KeyValuePair<eTAB_CATEGORY, UICategoryInfo> pair in dic_UiCategoryInfo)
        {
            bool b = (pair.Key == e_type) ? true : false;
            // Only the chosen tab's grid stays active, and that tab's toggle is then forced on.
            pair.Value.Grid_Custom.gameObject.SetActive(b);
        }
        dic_UiCategoryInfo[e_type].Toggle_Tab.value = true;
    }

    private void Init_GridData(eTAB_CATEGORY e_type)
    {
        CustomGrid grid = dic_UiCategoryInfo[e_type].Grid_Custom;
        // Removes all rows from index 0 up to the current count, leaving the grid empty for the
        // new page 1.
        grid.RemoveRange(0, grid._dataManager._TotalDataCount);
    }

    private void Init_PageData(eTAB_CATEGORY e_type)
    {
        cur_page = 1;
        if (e_type == eTAB_CATEGORY.E_TAP_SIEZE)
        {
		    NrTSingleton<BattleRecordManager>.Instance.get_data(cur_page, new on_received_battlerecord_delegate(OnRecv_SiegeRecord));
        }
        else if (e_type == eTAB_CATEGORY.E_TAP_PVP)
        {
            NrTSingleton<PVP_BattleRecordManager>.Instance.get_data(cur_page, new on_received_pvp_battlerecord_delegate(OnRecv_PVPRecord));
        }
    }





    #endregion Category

    // --------------
    // callback
    // --------------
    void OnClickClose()
    {
        Close();
    }




    #region Category


    public void OnClick_TabSiege()
    {
        // Clicking the already selected tab does nothing, so its loaded pages are kept and no
        // request is repeated.
        if (dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_SIEZE].Toggle_Tab.value == true)
        {
            return;
        }
        Set_Category(eTAB_CATEGORY.E_TAP_SIEZE);
    }
    public void OnClick_TabPVP()
    {
        if (dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_PVP].Toggle_Tab.value == true)
        {
            return;
        }
        Set_Category(eTAB_CATEGORY.E_TAP_PVP);
    }
    #endregion Category




    #region 도메이션전
    /// <summary>
    /// 도메이션전
    /// </summary>
    /// <param name="battle_records"></param>
	public void OnRecv_SiegeRecord (int total_battle_records_num, int page, List<PLUNDER_RESULT_INFO2> battle_records)
	{
        // An empty page shows the no-data marker and returns early, leaving last_page and the grid
        // untouched.
        if (battle_records.Count <= 0)
        {
			Trans_NoData.gameObject.SetActive(true);
            return;
        }

        Trans_NoData.gameObject.SetActive(false);		

		// Ceiling division: 65 records gives 65/30 = 2 with remainder 5, so last_page = 3. Exactly
		// 60 records gives 2.
		last_page = total_battle_records_num/SIEGE_PAGE_BATTLERECORD_NUM;
		if(total_battle_records_num%SIEGE_PAGE_BATTLERECORD_NUM != 0)
			last_page += 1;

		
		// The grid takes plain objects, so each record is copied into a List<object>.
		List<object> recv_battle_records = new List<object>();
		for(int i = 0 ; i < battle_records.Count; ++ i)
		{
            recv_battle_records.Add(battle_records[i]);
		}

        CustomGrid grid = dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_SIEZE].Grid_Custom;
		// Inserting at the current count appends, so page 2 rows follow page 1 rows.
		grid.InsertRange(grid._dataManager._TotalDataCount, recv_battle_records);
	}
	#endregion




    #region PVP

	public void OnRecv_PVPRecord (int total_battle_records_num, int page, List<PVP_BATTLE_RECORD_INFO> battle_records)
	{
        if (battle_records.Count <= 0)
        {
			Trans_NoData.gameObject.SetActive(true);
            return;
        }

        Trans_NoData.gameObject.SetActive(false);
		// Same ceiling with 10 per page: 25 records gives 2, plus 1 for the remainder of 5, so
		// last_page = 3.
		last_page = total_battle_records_num/PVP_PAGE_BATTLERECORD_NUM;
		if(total_battle_records_num % PVP_PAGE_BATTLERECORD_NUM != 0)
			last_page += 1;

		
		List<object> recv_battle_records = new List<object>();
		for(int i = 0 ; i < battle_records.Count; ++ i)
		{
            recv_battle_records.Add(battle_records[i]);
		}

        CustomGrid grid = dic_UiCategoryInfo[eTAB_CATEGORY.E_TAP_PVP].Grid_Custom;
        grid.InsertRange(grid._dataManager._TotalDataCount, recv_battle_records);
	}
	#endregion

}
