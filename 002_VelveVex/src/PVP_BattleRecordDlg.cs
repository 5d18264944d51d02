/*
 * Shows a player's PVP battle records in a paged scroll grid. The grid is initialised with a
 * hidden template object that carries CGF_PVP_BattleRecordDlg. Opening the dialog requests page 1
 * from PVP_BattleRecordManager, and its callback sets the page count and fills the grid; the
 * grid's limit-over callback calls OnClick_NextPage, which requests the next page and appends the
 * results. A loading spinner is shown for each request and hidden in its callback.
 */
using System;
using System.Collections.Generic;
using ValtaNix;
using PROTOCOL.COMMON;


public class PVP_BattleRecordDlg : UIForm
{
    private UIButton Btn_Close;

    private ScrollGrid.CustomGrid   Grid_BattleRecord_PVP;
    /// <summary>
    /// Records per page, used to work out last_page from the total count.
    /// </summary>
    public static int               PVP_PAGE_BATTLERECORD_NUM	= 10;

    private UnityEngine.GameObject  Grid_Root;

    public override void BindUIControls()
	{
		UnityEngine.Transform Win_Transform = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl<UIButton>(Win_Transform, ref Btn_Close, "CloseButton", UIForm.eBC_Option.Essential);


        UnityEngine.Transform Image_Logo = NkUtil.GetChildNoRecursive(UIObject.transform, "BattleRecordDragPanel");
        UnityEngine.Transform Button_PVP = NkUtil.GetChildNoRecursive(Image_Logo, "Button_PVP");
        Grid_BattleRecord_PVP = Button_PVP.GetComponent<ScrollGrid.CustomGrid>();

        UnityEngine.Transform Battle_record_button_pvp = Button_PVP.FindChild("BattleRecord_Button_PVP");
        Grid_Root = Battle_record_button_pvp.FindChild("BtnBattleHistory").gameObject;
        Grid_Root.AddComponent<CGF_PVP_BattleRecordDlg>();

        // The template stays hidden and is only handed to the grid's Init.
        Grid_Root.gameObject.SetActive(false);

        
	}

	public override void BindUIEvents()
	{
		BindEvent(Btn_Close, new EventDelegate.Callback(this.Close));
	}

	public void InitFirstPage()
	{
		OnClick_FirstPage();
	}

	public override void Open()
	{
		base.Open();
	}

	public override void OpenInitialize()
	{
		base.OpenInitialize();

		OnClick_FirstPage();

	}


	/// <summary>
	/// cur_page is the next page to request. It is set back to 1 when the first page is requested
	/// and advances after each request.
	/// </summary>
	private int cur_page = 1;
	public void OnClick_FirstPage()
	{
		cur_page = 1;
		// The post-increment passes 1 and leaves cur_page at 2 for the next request.
		RequestPageInit(cur_page++);
	}

	public void OnClick_NextPage()
	{
        // Stops once cur_page passes last_page, e.g. with last_page 3 pages 2 and 3 are requested
        // and then no more; before the first callback last_page is 0, so nothing is requested.
        if(last_page < cur_page)
			return;
		else
			RequestPage(cur_page++);
	}

	/// <summary>
	/// Stays 0 until Set_BattleRecordInit runs.
	/// </summary>
	private int last_page = 0;

	private void RequestPage(int page)
	{
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
		NrTSingleton<PVP_BattleRecordManager>.Instance.get_data(page, Set_BattleRecord);
	}

	private void RequestPageInit(int page)
	{
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
		NrTSingleton<PVP_BattleRecordManager>.Instance.get_data(page, Set_BattleRecordInit);
	}

	public void Set_BattleRecordInit(int total_battle_records_num, int page, List<PVP_BATTLE_RECORD_INFO> battle_records)
	{
		// Rounded up, e.g. 25 records / 10 gives 3, and pages 1 to 3 may be fetched; with 20
		// records, page 3 is not requested.
		this.last_page = (total_battle_records_num + PVP_PAGE_BATTLERECORD_NUM - 1) / PVP_PAGE_BATTLERECORD_NUM;
		
		List<System.Object> battle_records_list = new List<System.Object>();
		for(int n = 0; n < battle_records.Count; n++)
		{
			battle_records_list.Add(battle_records[n]);
		}

		// Init replaces the grid contents with page 1, and the next-page callback is registered
		// only here.
		this.Grid_BattleRecord_PVP.Init(battle_records_list, Grid_Root);
		this.Grid_BattleRecord_PVP.SetLimitOverCallback(null, OnClick_NextPage);
		

		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);
	}

	public void Set_BattleRecord(int total_battle_records_num, int page, List<PVP_BATTLE_RECORD_INFO> battle_records)
	{
		
        List<System.Object> battle_records_list = new List<System.Object>();
        for (int n = 0; n < battle_records.Count; n++)
        {
            battle_records_list.Add(battle_records[n]);
        }

		// New records are inserted at the grid's current total data count, so each page is
		// appended after the earlier ones.
		this.Grid_BattleRecord_PVP.InsertRange(this.Grid_BattleRecord_PVP._dataManager._TotalDataCount,battle_records_list);

		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);
	}
}
