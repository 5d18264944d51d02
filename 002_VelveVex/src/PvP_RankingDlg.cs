/*
 * Shows a paged PvP ranking dialog with three tabs: the player's own ranking, the top grade and
 * the top ranking. BindUIControls builds one UICategoryInfo per tab, holding ten reusable row
 * widgets, and BindUIEvents wires the tabs, the paging buttons, help and the links to another
 * ranking dialog. Choosing a tab runs SetCategory, which asks PVP_RankingManager for page 1. Each
 * response lands in OnUpdate_Ranking_Data, which fills the rows and the page label. The paging
 * methods request other pages through _setpage, and cur_page, last_page and catergory are shared
 * state between requests and responses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BaseTable;
using ValtaNix;
using UnityEngine;

public class PvP_RankingDlg : UIForm
{
	/// <summary>
	/// Tab whose data _setpage requests and whose rows UpdateUserPortrait searches; it stays NONE
	/// until SetCategory first runs, and _setpage has no case for NONE.
	/// </summary>
	private PvP_RankingDlg.ePVP_CATEGORY catergory;

	/// <summary>
	/// One-based page number currently shown. It is rewritten from each response in
	/// OnUpdate_Ranking_Data.
	/// </summary>
	private int cur_page;

	/// <summary>
	/// One-based count of pages, derived from the size of the last response's list; it is never
	/// below 1.
	/// </summary>
	private int last_page;

	/// <summary>
	/// One-shot request, set by SetCategory, to jump to the page holding the local user on the next
	/// response; MoveMyRankingPage clears it.
	/// </summary>
	private bool move_myranking;

	/// <summary>
	/// One entry per real category (NONE has none), filled at the start of BindUIControls before
	/// any control is bound through its indexer.
	/// </summary>
	private Dictionary<PvP_RankingDlg.ePVP_CATEGORY, PvP_RankingDlg.UICategoryInfo> dic_UiCategoryInfo = new Dictionary<PvP_RankingDlg.ePVP_CATEGORY, PvP_RankingDlg.UICategoryInfo>();

	private UIButton Btn_Close;

	private UILabel Label_page;

	private UIButton Btn_Page_Firstpage;

	private UIButton Btn_Page_Lastpage;

	private UIButton Btn_Page_Nextpage;

	private UIButton Btn_Page_Prevpage;

	private UILabel Label_MyBattleField;

	private UISprite Sprite_MyBattleField;

	private UILabel Label_ResetTime;

	private UILabel Label_NoData;

	private UIButton m_Btn_Help;

	private UIButtonEx m_Btn_Before;

	private UIButtonEx m_Btn_Next;

	/// <summary>
	/// Rows per page. It drives the page math and the size of each category's row array, so the
	/// prefab must hold that many numbered rows per grid.
	/// </summary>
	public static short RANKING_NUM_PER_PAGE = 10;

	/// <summary>
	/// Order matters here: the dictionary entries must exist before toggles bind through the
	/// indexer, and each grid must be bound before SetControl_RankingInfo walks its rows.
	/// </summary>
	public override void BindUIControls()
	{
		// Each grid's prefab control is unloaded and then loaded again for a fresh copy; DragGrid
		// is only unloaded.
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad("PvP_Ranking2", "CommonGrid");
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad("PvP_Ranking2", "TopGrid");
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad("PvP_Ranking2", "DragGrid");
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad("PvP_Ranking2", "Top200Grid");
		NrTSingleton<PrefabControlSettings>.Instance.Load("PvP_Ranking2", "CommonGrid", null, true);
		NrTSingleton<PrefabControlSettings>.Instance.Load("PvP_Ranking2", "TopGrid", null, true);
		NrTSingleton<PrefabControlSettings>.Instance.Load("PvP_Ranking2", "Top200Grid", null, true);
		this.dic_UiCategoryInfo.Add(PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING, new PvP_RankingDlg.UICategoryInfo());
		this.dic_UiCategoryInfo.Add(PvP_RankingDlg.ePVP_CATEGORY.TOP_GRADE, new PvP_RankingDlg.UICategoryInfo());
		this.dic_UiCategoryInfo.Add(PvP_RankingDlg.ePVP_CATEGORY.TOP_RANKING, new PvP_RankingDlg.UICategoryInfo());
		Transform transform = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Win");
		UIForm.BindControl<UIButton>(transform, ref this.Btn_Close, "Button_Close");
		Transform transform2 = NkUtil.GetChildNoRecursive(this.UIObject.transform, "ResetTime");
		UIForm.BindControl<UILabel>(transform2, ref this.Label_ResetTime, "Label_ResetTime3");
		// The ResetTime group stays visible, but its label is hidden until SetCategory picks a top
		// category.
		transform2.gameObject.SetActive(true);
		this.Label_ResetTime.gameObject.SetActive(false);
		Transform transform3 = NkUtil.GetChildNoRecursive(this.UIObject.transform, "IfNoData");
		UIForm.BindControl<UILabel>(transform3, ref this.Label_NoData, "Label_NoData");
		this.Label_NoData.gameObject.SetActive(false);
		Transform transform4 = NkUtil.GetChildNoRecursive(this.UIObject.transform, "CheckBox");
		UIForm.BindControl<UIToggle>(transform4, ref this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING].Toggle_battlefield, "Checkbox_MyBattleField");
		UIForm.BindControl<UIToggle>(transform4, ref this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.TOP_GRADE].Toggle_battlefield, "Checkbox_TopRanking");
		UIForm.BindControl<UIToggle>(transform4, ref this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.TOP_RANKING].Toggle_battlefield, "Checkbox_Top200");
		// Only My Ranking starts checked, so the dialog opens on that tab.
		this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING].Toggle_battlefield.startsActive = true;
		this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.TOP_GRADE].Toggle_battlefield.startsActive = false;
		this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.TOP_RANKING].Toggle_battlefield.startsActive = false;
		// The My Ranking toggle also carries the player's grade label and icon, which
		// Set_CheckBoxUI fills.
		UIForm.BindControl<UILabel>(this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING].Toggle_battlefield.transform, ref this.Label_MyBattleField, "Label");
		UIForm.BindControl<UISprite>(this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING].Toggle_battlefield.transform, ref this.Sprite_MyBattleField, "Sprite_MyBattleField");
		Transform transform5 = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Page");
		UIForm.BindControl<UILabel>(transform5, ref this.Label_page, "Label_Page");
		UIForm.BindControl<UIButton>(transform5, ref this.Btn_Page_Firstpage, "Button_FirstPage");
		UIForm.BindControl<UIButton>(transform5, ref this.Btn_Page_Lastpage, "Button_LastPage");
		UIForm.BindControl<UIButton>(transform5, ref this.Btn_Page_Nextpage, "Button_NextPage");
		UIForm.BindControl<UIButton>(transform5, ref this.Btn_Page_Prevpage, "Button_PreviousPage");
		this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING].Trans_DragPanel = NkUtil.GetChildNoRecursive(this.UIObject.transform, "DragPanel_Common");
		this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING].ScrollView_Dragpanel = this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING].Trans_DragPanel.GetComponent<UIScrollView>();
		UIForm.BindControl<UIGrid>(this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING].Trans_DragPanel, ref this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING].Grid_Rankinginfo, "CommonGrid");
		this.SetControl_RankingInfo(PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING);
		this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.TOP_GRADE].Trans_DragPanel = NkUtil.GetChildNoRecursive(this.UIObject.transform, "DragPanel_TopRank");
		this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.TOP_GRADE].ScrollView_Dragpanel = this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.TOP_GRADE].Trans_DragPanel.GetComponent<UIScrollView>();
		UIForm.BindControl<UIGrid>(this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.TOP_GRADE].Trans_DragPanel, ref this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.TOP_GRADE].Grid_Rankinginfo, "TopGrid");
		this.SetControl_RankingInfo(PvP_RankingDlg.ePVP_CATEGORY.TOP_GRADE);
		this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.TOP_RANKING].Trans_DragPanel = NkUtil.GetChildNoRecursive(this.UIObject.transform, "DragPanel_Top200");
		this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.TOP_RANKING].ScrollView_Dragpanel = this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.TOP_RANKING].Trans_DragPanel.GetComponent<UIScrollView>();
		UIForm.BindControl<UIGrid>(this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.TOP_RANKING].Trans_DragPanel, ref this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.TOP_RANKING].Grid_Rankinginfo, "Top200Grid");
		this.SetControl_RankingInfo(PvP_RankingDlg.ePVP_CATEGORY.TOP_RANKING);
		// The help button is found by path, not through BindControl.
		this.m_Btn_Help = this.UIObject.transform.Find("Btn_Help/Sprite_Btn").GetComponent<UIButtonEx>();
		Transform transform6 = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Btn_Before");
		UIForm.BindControl<UIButtonEx>(transform6, ref this.m_Btn_Before, "Btn_Before");
		Transform transform7 = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Btn_Next");
		UIForm.BindControl<UIButtonEx>(transform7, ref this.m_Btn_Next, "Btn_Next");
	}

	/// <summary>
	/// Binds the row objects of one category's grid into its UI_Rankinginfo array. Rows are looked
	/// up by a prefix plus a two-digit index: for My Ranking, i = 0 finds "PvP_Ranking_List_One201"
	/// and i = 9 finds "PvP_Ranking_List_One210". Both top categories share the "Top2" prefix but
	/// look in their own grid. The array length, RANKING_NUM_PER_PAGE, sets how many rows are
	/// bound.
	/// </summary>
	private void SetControl_RankingInfo(PvP_RankingDlg.ePVP_CATEGORY eCategoryType)
	{
		string text = string.Empty;
		switch (eCategoryType)
		{
		case PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING:
			text = "PvP_Ranking_List_One2";
			break;
		case PvP_RankingDlg.ePVP_CATEGORY.TOP_GRADE:
		case PvP_RankingDlg.ePVP_CATEGORY.TOP_RANKING:
			text = "PvP_Ranking_List_Top2";
			break;
		}
		int num = this.dic_UiCategoryInfo[eCategoryType].UI_Rankinginfo.Length;
		Transform grid_Rankinginfo = this.dic_UiCategoryInfo[eCategoryType].Grid_Rankinginfo.transform;
		for (int i = 0; i < num; i++)
		{
			string name = string.Format("{0}{1:D2}", text, i + 1);
			Transform childNoRecursive = NkUtil.GetChildNoRecursive(grid_Rankinginfo, name);
			PvP_RankingDlg.UIRankingInfo uIRankingInfo = new PvP_RankingDlg.UIRankingInfo();
			uIRankingInfo.Trans_Root = childNoRecursive;
			// Each row gets both a my-info and an other-info layout; OnUpdate_Ranking_Data shows
			// one of them per row.
			uIRankingInfo.myinfo = this.SetControl_MyInfo(childNoRecursive);
			uIRankingInfo.otherinfo = this.SetControl_OtherInfo(childNoRecursive);
			this.dic_UiCategoryInfo[eCategoryType].UI_Rankinginfo[i] = uIRankingInfo;
		}
	}

	/// <summary>
	/// Binds the widgets under a row's MyInfo child and hides that child until a response uses it.
	/// There are three star slots, Sprite_Star1 to Sprite_Star3, which set_common_userinfo lights
	/// up by elevate win count.
	/// </summary>
	private PvP_RankingDlg.UIRankingInfo_MyInfo SetControl_MyInfo(Transform trans_child)
	{
		PvP_RankingDlg.UIRankingInfo_MyInfo uIRankingInfo_MyInfo = new PvP_RankingDlg.UIRankingInfo_MyInfo();
		uIRankingInfo_MyInfo.Trans_Root = NkUtil.GetChildNoRecursive(trans_child, "MyInfo");
		uIRankingInfo_MyInfo.Trans_Ranking = NkUtil.GetChildNoRecursive(uIRankingInfo_MyInfo.Trans_Root, "Ranking");
		UIForm.BindControl<UILabel>(uIRankingInfo_MyInfo.Trans_Ranking, ref uIRankingInfo_MyInfo.Label_Ranking, "Label_Ranking");
		UIForm.BindControl<UISprite>(uIRankingInfo_MyInfo.Trans_Ranking, ref uIRankingInfo_MyInfo.Sprite_RankingIcon, "Sprite_MyBattleField");
		Transform transform = NkUtil.GetChildNoRecursive(uIRankingInfo_MyInfo.Trans_Root, "VictoryCountInfo");
		UIForm.BindControl<UILabel>(transform, ref uIRankingInfo_MyInfo.Label_TotalWinPoint, "Label_VictoryCountInfo");
		uIRankingInfo_MyInfo.Trans_LeaguePoint = NkUtil.GetChildNoRecursive(uIRankingInfo_MyInfo.Trans_Root, "ScoreInfo");
		UIForm.BindControl<UILabel>(uIRankingInfo_MyInfo.Trans_LeaguePoint, ref uIRankingInfo_MyInfo.Label_LeaguePoint, "Label_Score");
		uIRankingInfo_MyInfo.Trans_Elevate = NkUtil.GetChildNoRecursive(uIRankingInfo_MyInfo.Trans_Root, "ElevateInfo");
		UIForm.BindControl<UILabel>(uIRankingInfo_MyInfo.Trans_Elevate, ref uIRankingInfo_MyInfo.Label_ElevateInfo, "Label_ElevateInfoText");
		uIRankingInfo_MyInfo.Trans_Star = new Transform[3];
		for (int i = 0; i < uIRankingInfo_MyInfo.Trans_Star.Length; i++)
		{
			string name = string.Format("Sprite_Star{0}", i + 1);
			Transform childNoRecursive = NkUtil.GetChildNoRecursive(uIRankingInfo_MyInfo.Trans_Elevate, name);
			uIRankingInfo_MyInfo.Trans_Star[i] = childNoRecursive;
		}
		Transform transform2 = NkUtil.GetChildNoRecursive(uIRankingInfo_MyInfo.Trans_Root, "UserInfo");
		UIForm.BindControl<UILabel>(transform2, ref uIRankingInfo_MyInfo.Label_UserName, "Label_Name");
		UIForm.BindControl<UISprite>(transform2, ref uIRankingInfo_MyInfo.Sprite_UserFace, "Sprite_Face");
		// A UITexture is placed on the face sprite's object, reusing one if present, and copies
		// the sprite's pivot, depth and size so that a downloaded portrait covers the same area.
		if (null != uIRankingInfo_MyInfo.Sprite_UserFace)
		{
			uIRankingInfo_MyInfo.Texture_UserFace = uIRankingInfo_MyInfo.Sprite_UserFace.gameObject.GetComponent<UITexture>();
			if (null == uIRankingInfo_MyInfo.Texture_UserFace)
			{
				uIRankingInfo_MyInfo.Texture_UserFace = uIRankingInfo_MyInfo.Sprite_UserFace.gameObject.AddComponent<UITexture>();
			}
			uIRankingInfo_MyInfo.Texture_UserFace.pivot = uIRankingInfo_MyInfo.Sprite_UserFace.pivot;
			uIRankingInfo_MyInfo.Texture_UserFace.depth = uIRankingInfo_MyInfo.Sprite_UserFace.depth;
			uIRankingInfo_MyInfo.Texture_UserFace.SetDimensions(uIRankingInfo_MyInfo.Sprite_UserFace.width, uIRankingInfo_MyInfo.Sprite_UserFace.height);
		}
		uIRankingInfo_MyInfo.Trans_Root.gameObject.SetActive(false);
		return uIRankingInfo_MyInfo;
	}

	/// <summary>
	/// Same binding as SetControl_MyInfo, applied to the row's OtherInfo child.
	/// </summary>
	private PvP_RankingDlg.UIRankingInfo_OtherInfo SetControl_OtherInfo(Transform trans_list)
	{
		PvP_RankingDlg.UIRankingInfo_OtherInfo uIRankingInfo_OtherInfo = new PvP_RankingDlg.UIRankingInfo_OtherInfo();
		uIRankingInfo_OtherInfo.Trans_Root = NkUtil.GetChildNoRecursive(trans_list, "OtherInfo");
		uIRankingInfo_OtherInfo.Trans_Ranking = NkUtil.GetChildNoRecursive(uIRankingInfo_OtherInfo.Trans_Root, "Ranking");
		UIForm.BindControl<UILabel>(uIRankingInfo_OtherInfo.Trans_Ranking, ref uIRankingInfo_OtherInfo.Label_Ranking, "Label_Ranking");
		UIForm.BindControl<UISprite>(uIRankingInfo_OtherInfo.Trans_Ranking, ref uIRankingInfo_OtherInfo.Sprite_RankingIcon, "Sprite_MyBattleField");
		Transform transform = NkUtil.GetChildNoRecursive(uIRankingInfo_OtherInfo.Trans_Root, "VictoryCountInfo");
		UIForm.BindControl<UILabel>(transform, ref uIRankingInfo_OtherInfo.Label_TotalWinPoint, "Label_VictoryCountInfo");
		uIRankingInfo_OtherInfo.Trans_LeaguePoint = NkUtil.GetChildNoRecursive(uIRankingInfo_OtherInfo.Trans_Root, "ScoreInfo");
		UIForm.BindControl<UILabel>(uIRankingInfo_OtherInfo.Trans_LeaguePoint, ref uIRankingInfo_OtherInfo.Label_LeaguePoint, "Label_Score");
		uIRankingInfo_OtherInfo.Trans_Elevate = NkUtil.GetChildNoRecursive(uIRankingInfo_OtherInfo.Trans_Root, "ElevateInfo");
		UIForm.BindControl<UILabel>(uIRankingInfo_OtherInfo.Trans_Elevate, ref uIRankingInfo_OtherInfo.Label_ElevateInfo, "Label_ElevateInfoText");
		uIRankingInfo_OtherInfo.Trans_Star = new Transform[3];
		for (int i = 0; i < uIRankingInfo_OtherInfo.Trans_Star.Length; i++)
		{
			string name = string.Format("Sprite_Star{0}", i + 1);
			Transform childNoRecursive = NkUtil.GetChildNoRecursive(uIRankingInfo_OtherInfo.Trans_Elevate, name);
			uIRankingInfo_OtherInfo.Trans_Star[i] = childNoRecursive;
		}
		Transform transform2 = NkUtil.GetChildNoRecursive(uIRankingInfo_OtherInfo.Trans_Root, "UserInfo");
		UIForm.BindControl<UILabel>(transform2, ref uIRankingInfo_OtherInfo.Label_UserName, "Label_Name");
		UIForm.BindControl<UISprite>(transform2, ref uIRankingInfo_OtherInfo.Sprite_UserFace, "Sprite_Face");
		if (null != uIRankingInfo_OtherInfo.Sprite_UserFace)
		{
			uIRankingInfo_OtherInfo.Texture_UserFace = uIRankingInfo_OtherInfo.Sprite_UserFace.gameObject.GetComponent<UITexture>();
			if (null == uIRankingInfo_OtherInfo.Texture_UserFace)
			{
				uIRankingInfo_OtherInfo.Texture_UserFace = uIRankingInfo_OtherInfo.Sprite_UserFace.gameObject.AddComponent<UITexture>();
			}
			uIRankingInfo_OtherInfo.Texture_UserFace.pivot = uIRankingInfo_OtherInfo.Sprite_UserFace.pivot;
			uIRankingInfo_OtherInfo.Texture_UserFace.depth = uIRankingInfo_OtherInfo.Sprite_UserFace.depth;
			uIRankingInfo_OtherInfo.Texture_UserFace.SetDimensions(uIRankingInfo_OtherInfo.Sprite_UserFace.width, uIRankingInfo_OtherInfo.Sprite_UserFace.height);
		}
		uIRankingInfo_OtherInfo.Trans_Root.gameObject.SetActive(false);
		return uIRankingInfo_OtherInfo;
	}

	/// <summary>
	/// Both the Before and Next buttons open the same other ranking dialog.
	/// </summary>
	public override void BindUIEvents()
	{
		UIForm.BindEvent(this.Btn_Close, new EventDelegate.Callback(this.OnClick_Close));
		UIForm.BindEvent(this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.TOP_GRADE].Toggle_battlefield, new EventDelegate.Callback(this.OnClick_TopGrade));
		UIForm.BindEvent(this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING].Toggle_battlefield, new EventDelegate.Callback(this.OnClick_MyRanking));
		UIForm.BindEvent(this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.TOP_RANKING].Toggle_battlefield, new EventDelegate.Callback(this.OnClick_TopRanking));
		UIForm.BindEvent(this.Btn_Page_Firstpage, new EventDelegate.Callback(this.OnClick_FirstPage));
		UIForm.BindEvent(this.Btn_Page_Lastpage, new EventDelegate.Callback(this.OnClick_LastPage));
		UIForm.BindEvent(this.Btn_Page_Nextpage, new EventDelegate.Callback(this.OnClick_NextPage));
		UIForm.BindEvent(this.Btn_Page_Prevpage, new EventDelegate.Callback(this.OnClick_PrevPage));
		UIForm.BindEvent(this.m_Btn_Help, new EventDelegate.Callback(this.OnClickHelp));
		UIForm.BindEvent(this.m_Btn_Next, new EventDelegate.Callback(this.OnClick_OpenSiegeRanking));
		UIForm.BindEvent(this.m_Btn_Before, new EventDelegate.Callback(this.OnClick_OpenSiegeRanking));
	}

	public override void SetControl()
	{
	}

	/// <summary>
	/// Refreshes the player's grade display, then checks the My Ranking toggle; its handler
	/// OnClick_MyRanking is what calls SetCategory when the toggle raises its event.
	/// </summary>
	public override void Open()
	{
		base.Open();
		this.Set_CheckBoxUI();
		this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING].Toggle_battlefield.value = true;
	}

	/// <summary>
	/// Shows the local user's grade name and icon. If the grade has no table entry, it logs and
	/// leaves both unchanged.
	/// </summary>
	private void Set_CheckBoxUI()
	{
		NrPvPMMR nrPvPMMR = NrTSingleton<TablePvPMMRInfo>.Instance.Get(NrTSingleton<CUser>.Instance.Grade);
		if (nrPvPMMR == null)
		{
			Debug.Log("Init() null == mmr_info");
			return;
		}
		this.Label_MyBattleField.text = GlobalFunc.GetPVPGradeText(NrTSingleton<CUser>.Instance.Grade);
		this.Sprite_MyBattleField.spriteName = nrPvPMMR.spritename;
	}

	/// <summary>
	/// The three wrappers below adapt the manager's callback signature to OnUpdate_Ranking_Data by
	/// fixing the category.
	/// </summary>
	private void OnUpdate_MyRanking_Data(int page, List<CPVP_RankingInfo> user_ranking_info)
	{
		this.OnUpdate_Ranking_Data(page, user_ranking_info, PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING);
	}

	private void OnUpdate_TopGrade_Data(int page, List<CPVP_RankingInfo> user_ranking_info)
	{
		this.OnUpdate_Ranking_Data(page, user_ranking_info, PvP_RankingDlg.ePVP_CATEGORY.TOP_GRADE);
	}

	private void OnUpdate_TopRanking_Data(int page, List<CPVP_RankingInfo> user_ranking_info)
	{
		this.OnUpdate_Ranking_Data(page, user_ranking_info, PvP_RankingDlg.ePVP_CATEGORY.TOP_RANKING);
	}

	/// <summary>
	/// Pages needed for Count entries at RANKING_NUM_PER_PAGE each, rounded up, with a minimum of
	/// 1. For example, 25 gives 3, 20 gives 2, and 0 to 10 give 1.
	/// </summary>
	private int _Get_Last_Page(int Count)
	{
		int result = 1;
		int num = Count / (int)PvP_RankingDlg.RANKING_NUM_PER_PAGE;
		if (0 < num)
		{
			result = num;
			if (Count % (int)PvP_RankingDlg.RANKING_NUM_PER_PAGE > 0)
			{
				result++;
			}
		}
		return result;
	}

	/// <summary>
	/// Zero-based list index of a page's first entry, clamped at 0: page 3 gives 20, and page 1 or
	/// below gives 0.
	/// </summary>
	private int _Get_Start_Index(int page)
	{
		int num = (page - 1) * (int)PvP_RankingDlg.RANKING_NUM_PER_PAGE;
		if (0 >= num)
		{
			return 0;
		}
		return num;
	}

	/// <summary>
	/// Receives the whole list for a category and shows one page of it. last_page comes from the
	/// list size, and cur_page is either the requested page or, after a tab switch, the page
	/// holding the local user. Rows past the end of the list are hidden. Each filled row shows the
	/// my-info layout when its uid matches the local user and the other-info layout otherwise, and
	/// records the uid so portrait callbacks can find it.
	/// </summary>
	private void OnUpdate_Ranking_Data(int page, List<CPVP_RankingInfo> user_ranking_info, PvP_RankingDlg.ePVP_CATEGORY a_eCategoryType)
	{
		this.last_page = this._Get_Last_Page(user_ranking_info.Count);
		this.cur_page = this.MoveMyRankingPage(page, user_ranking_info);
		int num = this._Get_Start_Index(this.cur_page);
		// The page label reads as current/last, for example "3/5".
		this.Label_page.text = string.Format("{0}/{1}", this.cur_page, this.last_page);
		for (int i = 0; i < (int)PvP_RankingDlg.RANKING_NUM_PER_PAGE; i++)
		{
			PvP_RankingDlg.UIRankingInfo uIRankingInfo = this.dic_UiCategoryInfo[a_eCategoryType].UI_Rankinginfo[i];
			if (num >= user_ranking_info.Count)
			{
				uIRankingInfo.Trans_Root.gameObject.SetActive(false);
			}
			else
			{
				uIRankingInfo.Trans_Root.gameObject.SetActive(true);
				PvP_RankingDlg.ui_common_userinfo ui_common_userinfo = null;
				if (user_ranking_info[num].uid == NrTSingleton<CUser>.Instance.UID)
				{
					uIRankingInfo.myinfo.Trans_Root.gameObject.SetActive(true);
					uIRankingInfo.otherinfo.Trans_Root.gameObject.SetActive(false);
					ui_common_userinfo = uIRankingInfo.myinfo;
				}
				else
				{
					uIRankingInfo.myinfo.Trans_Root.gameObject.SetActive(false);
					uIRankingInfo.otherinfo.Trans_Root.gameObject.SetActive(true);
					ui_common_userinfo = uIRankingInfo.otherinfo;
				}
				// The shown rank is computed from position, not from the entry's rank field: on
				// page 3, row i = 4 gives 5 + 20 = 25, and entry 24 is used.
				int ranking = i + 1 + (this.cur_page - 1) * 10;
				uIRankingInfo.userID = user_ranking_info[ranking - 1].uid;
				this.set_common_userinfo(ui_common_userinfo, ranking, user_ranking_info[ranking - 1]);
				// Portraits are only requested outside the editor. The manager reports either
				// through DownloadUserPortrait, for a download, or directly through
				// UpdateUserPortrait.
				if (!TsPlatform.IsEditor)
				{
					NrTSingleton<PortraitManager>.Instance.SetUserPortrait(user_ranking_info[ranking - 1].uid, new RPU.WWWDownloadCallback(this.DownloadUserPortrait), new PortraitManager.PortraitCallback(this.UpdateUserPortrait));
				}
				num++;
			}
		}
		this.Set_Label_NoData(a_eCategoryType, user_ranking_info.Count);
		// The grid and scroll view are reset after rows are shown or hidden, so the layout closes
		// gaps and scrolls back to the top.
		this.dic_UiCategoryInfo[a_eCategoryType].Grid_Rankinginfo.Reposition();
		this.dic_UiCategoryInfo[a_eCategoryType].ScrollView_Dragpanel.ResetPosition();
		// For My Ranking, every entry with the local user's uid passes its rank, with a fixed
		// label, to the FiveRocks cohort call.
		if (a_eCategoryType == PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING)
		{
			for (int j = 0; j < user_ranking_info.Count; j++)
			{
				if (user_ranking_info[j].uid == NrTSingleton<CUser>.Instance.UID)
				{
					MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.Cohort(user_ranking_info[j].rank, "Strategy 순위");
				}
			}
		}
	}

	/// <summary>
	/// Shows the empty-list message for My Ranking or Top Grade when there are no entries. Top
	/// Ranking never shows it, and any non-empty list hides it.
	/// </summary>
	private void Set_Label_NoData(PvP_RankingDlg.ePVP_CATEGORY a_eCategoryType, int a_nDataCount)
	{
		if (a_nDataCount > 0 || a_eCategoryType == PvP_RankingDlg.ePVP_CATEGORY.TOP_RANKING)
		{
			this.Label_NoData.gameObject.SetActive(false);
			return;
		}
		this.Label_NoData.gameObject.SetActive(true);
		if (a_eCategoryType == PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING)
		{
			this.Label_NoData.text = NTextManager.Instance.GetText("interface", 1837);
		}
		else if (a_eCategoryType == PvP_RankingDlg.ePVP_CATEGORY.TOP_GRADE)
		{
			this.Label_NoData.text = NTextManager.Instance.GetText("interface", 182);
		}
	}

	/// <summary>
	/// Used once per tab switch: the first response after SetCategory jumps to the local user's
	/// page. For example, the user at index 23 gives 23 / 10 + 1 = 3. The flag is cleared even when
	/// the user is absent, and in that case the requested page is kept.
	/// </summary>
	private int MoveMyRankingPage(int page, List<CPVP_RankingInfo> user_ranking_info)
	{
		if (this.move_myranking)
		{
			this.move_myranking = false;
			for (int i = 0; i < user_ranking_info.Count; i++)
			{
				if (user_ranking_info[i].uid == NrTSingleton<CUser>.Instance.UID)
				{
					int result = i / (int)PvP_RankingDlg.RANKING_NUM_PER_PAGE + 1;
					return result;
				}
			}
		}
		return page;
	}

	/// <summary>
	/// Requests a page of the current category; the data returns through the matching OnUpdate
	/// wrapper.
	/// </summary>
	private void _setpage(int page)
	{
		switch (this.catergory)
		{
		case PvP_RankingDlg.ePVP_CATEGORY.TOP_GRADE:
			NrTSingleton<PVP_RankingManager>.Instance.PVP_TopGrade_Get(page, new CallBack_Ranking_Info(this.OnUpdate_TopGrade_Data));
			break;
		case PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING:
			NrTSingleton<PVP_RankingManager>.Instance.PVP_MyRanking_Get(page, new CallBack_Ranking_Info(this.OnUpdate_MyRanking_Data));
			break;
		case PvP_RankingDlg.ePVP_CATEGORY.TOP_RANKING:
			NrTSingleton<PVP_RankingManager>.Instance.PVP_TopRanking_Get(page, new CallBack_Ranking_Info(this.OnUpdate_TopRanking_Data));
			break;
		}
	}

	/// <summary>
	/// cur_page is advanced before the request, and the response sets it again from its page
	/// argument.
	/// </summary>
	public void NextPage()
	{
		if (this.cur_page >= this.last_page)
		{
			return;
		}
		this._setpage(++this.cur_page);
	}

	public void PrevPage()
	{
		if (this.cur_page <= 1)
		{
			return;
		}
		this._setpage(--this.cur_page);
	}

	/// <summary>
	/// FirstPage and LastPage leave cur_page alone; the response updates it.
	/// </summary>
	public void FirstPage()
	{
		if (this.cur_page <= 1)
		{
			return;
		}
		this._setpage(1);
	}

	public void LastPage()
	{
		if (this.cur_page >= this.last_page)
		{
			return;
		}
		this._setpage(this.last_page);
	}

	/// <summary>
	/// Switches tabs. It arms the jump to the player's page, clears the manager, requests page 1 of
	/// the chosen category and shows only that category's drag panel. A player with grade 0 or
	/// below gets no My Ranking request; the empty message shows and both page counters are set to
	/// 1.
	/// </summary>
	public void SetCategory(PvP_RankingDlg.ePVP_CATEGORY _category)
	{
		this.move_myranking = true;
		this.catergory = _category;
		NrTSingleton<PVP_RankingManager>.Instance.Clear();
		switch (this.catergory)
		{
		case PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING:
			if (NrTSingleton<CUser>.Instance.Grade <= 0)
			{
				this.Set_Label_NoData(PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING, 0);
				this.last_page = 1;
				this.cur_page = 1;
			}
			else
			{
				NrTSingleton<PVP_RankingManager>.Instance.PVP_MyRanking_Get(1, new CallBack_Ranking_Info(this.OnUpdate_MyRanking_Data));
			}
			this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING].Trans_DragPanel.gameObject.SetActive(true);
			this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.TOP_GRADE].Trans_DragPanel.gameObject.SetActive(false);
			this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.TOP_RANKING].Trans_DragPanel.gameObject.SetActive(false);
			this.Label_ResetTime.gameObject.SetActive(false);
			break;
		case PvP_RankingDlg.ePVP_CATEGORY.TOP_GRADE:
			NrTSingleton<PVP_RankingManager>.Instance.PVP_TopGrade_Get(1, new CallBack_Ranking_Info(this.OnUpdate_TopGrade_Data));
			this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING].Trans_DragPanel.gameObject.SetActive(false);
			this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.TOP_GRADE].Trans_DragPanel.gameObject.SetActive(true);
			this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.TOP_RANKING].Trans_DragPanel.gameObject.SetActive(false);
			this.Label_ResetTime.gameObject.SetActive(true);
			this.Label_ResetTime.text = NTextManager.Instance.GetText("PvP", 211);
			break;
		case PvP_RankingDlg.ePVP_CATEGORY.TOP_RANKING:
			NrTSingleton<PVP_RankingManager>.Instance.PVP_TopRanking_Get(1, new CallBack_Ranking_Info(this.OnUpdate_TopRanking_Data));
			this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING].Trans_DragPanel.gameObject.SetActive(false);
			this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.TOP_GRADE].Trans_DragPanel.gameObject.SetActive(false);
			this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.TOP_RANKING].Trans_DragPanel.gameObject.SetActive(true);
			this.Label_ResetTime.gameObject.SetActive(true);
			this.Label_ResetTime.text = NTextManager.Instance.GetText("PvP", 212);
			break;
		}
		// All three grids are repositioned, whichever tab is now active.
		this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING].Grid_Rankinginfo.Reposition();
		this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.TOP_GRADE].Grid_Rankinginfo.Reposition();
		this.dic_UiCategoryInfo[PvP_RankingDlg.ePVP_CATEGORY.TOP_RANKING].Grid_Rankinginfo.Reposition();
	}

	/// <summary>
	/// Acts only while the manager reports BLOCK for this category and only for the toggle being
	/// switched on, so the event from a toggle being unchecked is ignored. The other two tab
	/// handlers follow the same rule.
	/// </summary>
	public void OnClick_TopGrade()
	{
		if (NrTSingleton<PVP_RankingManager>.Instance.Get_State_TopGrade() != PVP_RankingManager.STATE_TYPE.BLOCK)
		{
			return;
		}
		if (!UIToggle.current.value)
		{
			return;
		}
		this.SetCategory(PvP_RankingDlg.ePVP_CATEGORY.TOP_GRADE);
	}

	public void OnClick_MyRanking()
	{
		if (NrTSingleton<PVP_RankingManager>.Instance.Get_State_MyRanking() != PVP_RankingManager.STATE_TYPE.BLOCK)
		{
			return;
		}
		if (!UIToggle.current.value)
		{
			return;
		}
		this.SetCategory(PvP_RankingDlg.ePVP_CATEGORY.MY_RANKING);
	}

	public void OnClick_TopRanking()
	{
		if (NrTSingleton<PVP_RankingManager>.Instance.Get_State_TopRanking() != PVP_RankingManager.STATE_TYPE.BLOCK)
		{
			return;
		}
		if (!UIToggle.current.value)
		{
			return;
		}
		this.SetCategory(PvP_RankingDlg.ePVP_CATEGORY.TOP_RANKING);
	}

	public void OnClick_Close()
	{
		UIFormManager.Instance.CloseUIForm<PvP_RankingDlg>(string.Empty);
	}

	public void OnClick_FirstPage()
	{
		this.FirstPage();
	}

	public void OnClick_LastPage()
	{
		this.LastPage();
	}

	public void OnClick_NextPage()
	{
		this.NextPage();
	}

	public void OnClick_PrevPage()
	{
		this.PrevPage();
	}

	private void OnClickHelp()
	{
		ContentsHelpDlg uIForm = UIFormManager.Instance.GetUIForm<ContentsHelpDlg>(ContentsHelpDlg.FORM_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (uIForm != null)
		{
			uIForm.SetInfo(ContentsHelpDlg.eContentsKind.CK_PVP_GRADE);
		}
	}

	/// <summary>
	/// Closes this dialog before opening the other ranking form.
	/// </summary>
	private void OnClick_OpenSiegeRanking()
	{
		base.Close();
		UIFormManager.Instance.OpenUIForm<RankingDlg>("Ranking_New_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

	/// <summary>
	/// Fills one row layout from a ranking entry. Rank and win count are shown with group
	/// separators, and the grade icon comes from the PvP MMR table. An entry with grade below 26
	/// and any elevate games shows the elevate panel in place of league points, with one star lit
	/// per elevate win: 2 wins light stars 1 and 2 and leave star 3 off. The elevate text depends
	/// on whether the table entry's grade is 1.
	/// </summary>
	private void set_common_userinfo(PvP_RankingDlg.ui_common_userinfo ui, int ranking, CPVP_RankingInfo info)
	{
		if (ui == null)
		{
			NDebug.LogError("ui is null.", new object[0]);
			return;
		}
		ui.Label_Ranking.text = string.Format("{0:N0}", ranking);
		ui.Label_UserName.text = info.name;
		NrPvPMMR nrPvPMMR = NrTSingleton<TablePvPMMRInfo>.Instance.Get(info.grade);
		ui.Sprite_RankingIcon.spriteName = nrPvPMMR.spritename;
		ui.Label_TotalWinPoint.text = string.Format("{0:N0}", info.win_count);
		if (info.grade < 26 && info.elevate_total_count > 0)
		{
			ui.Trans_LeaguePoint.gameObject.SetActive(false);
			ui.Trans_Elevate.gameObject.SetActive(true);
			if (nrPvPMMR.grade == 1)
			{
				ui.Label_ElevateInfo.text = NTextManager.Instance.GetText("PvP", "632", string.Empty);
			}
			else
			{
				ui.Label_ElevateInfo.text = NTextManager.Instance.GetText("PvP", "633", string.Empty);
			}
			for (int i = 0; i < ui.Trans_Star.Length; i++)
			{
				if (i < info.elevate_win_count)
				{
					ui.Trans_Star[i].gameObject.SetActive(true);
				}
				else
				{
					ui.Trans_Star[i].gameObject.SetActive(false);
				}
			}
		}
		else
		{
			ui.Trans_Elevate.gameObject.SetActive(false);
			ui.Trans_LeaguePoint.gameObject.SetActive(true);
			ui.Label_LeaguePoint.text = string.Format("{0:N0}", info.leaguepoint);
		}
	}

	/// <summary>
	/// Coroutine-shaped callback that finishes at once. It reads the user ID back from the download
	/// URL, updates the matching row, and caches the texture in the manager only on success.
	/// </summary>
	private IEnumerator DownloadUserPortrait(WWW www, bool error)
	{
		long @userIDFromURL = GlobalFunc.GetUserIDFromURL(www.url);
		Texture texture = (!error) ? www.texture : null;
		this.UpdateUserPortrait(@userIDFromURL, texture, error);
		if (!error)
		{
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait(@userIDFromURL, texture);
		}
		yield break;
	}

	/// <summary>
	/// Applies a portrait to whichever row on the current tab holds userID, and does nothing if no
	/// row matches or the dialog's object is inactive. On error the face sprite shows and the
	/// texture hides. On success the texture shows and the sprite hides, and the texture is
	/// assigned only for a positive ID and a non-null texture.
	/// </summary>
	private void UpdateUserPortrait(long userID, Texture texture, bool error)
	{
		bool flag = true;
		if (null == this)
		{
			return;
		}
		if (!this.UIObject.activeInHierarchy)
		{
			return;
		}
		PvP_RankingDlg.UIRankingInfo uIRankingInfo = null;
		for (int i = 0; i < (int)PvP_RankingDlg.RANKING_NUM_PER_PAGE; i++)
		{
			PvP_RankingDlg.UIRankingInfo candidate = this.dic_UiCategoryInfo[this.catergory].UI_Rankinginfo[i];
			if (candidate != null && userID == candidate.userID)
			{
				uIRankingInfo = candidate;
				break;
			}
		}
		if (uIRankingInfo == null)
		{
			return;
		}
		UITexture uITexture = null;
		UISprite uISprite = null;
		// The local user's rows use the my-info layout, so the face widgets are taken from the
		// layout that OnUpdate_Ranking_Data made visible.
		if (userID == NrTSingleton<CUser>.Instance.UID)
		{
			uITexture = uIRankingInfo.myinfo.Texture_UserFace;
			uISprite = uIRankingInfo.myinfo.Sprite_UserFace;
		}
		else
		{
			uITexture = uIRankingInfo.otherinfo.Texture_UserFace;
			uISprite = uIRankingInfo.otherinfo.Sprite_UserFace;
		}
		uITexture.enabled = !error;
		// With flag always true, the sprite is enabled exactly when error is true, the opposite of
		// the texture.
		uISprite.enabled = (flag == error);
		if (error)
		{
			return;
		}
		if (0L >= userID)
		{
			return;
		}
		if (null == texture)
		{
			return;
		}
		uITexture.mainTexture = texture;
	}

	/// <summary>
	/// NONE is the field default and has no dictionary entry; the other three each have a tab, a
	/// grid and a row array.
	/// </summary>
	public enum ePVP_CATEGORY
	{
		NONE,
		MY_RANKING,
		TOP_GRADE,
		TOP_RANKING
	}

	/// <summary>
	/// Widgets shared by both row layouts, so set_common_userinfo can fill either one.
	/// </summary>
	private class ui_common_userinfo
	{
		public Transform Trans_Ranking;

		public UILabel Label_Ranking;

		public UISprite Sprite_RankingIcon;

		public UILabel Label_TotalWinPoint;

		public Transform Trans_LeaguePoint;

		public UILabel Label_LeaguePoint;

		public Transform Trans_Elevate;

		public Transform[] Trans_Star;

		public UILabel Label_ElevateInfo;

		public UILabel Label_UserName;

		public UISprite Sprite_UserFace;

		public UITexture Texture_UserFace;
	}

	/// <summary>
	/// One reusable grid row. Only one of myinfo and otherinfo is visible at a time, and userID is
	/// the uid last written into the row, used to match portrait callbacks.
	/// </summary>
	private class UIRankingInfo
	{
		public Transform Trans_Root;

		public PvP_RankingDlg.UIRankingInfo_MyInfo myinfo;

		public PvP_RankingDlg.UIRankingInfo_OtherInfo otherinfo;

		public long userID;
	}

	private class UIRankingInfo_MyInfo : PvP_RankingDlg.ui_common_userinfo
	{
		public Transform Trans_Root;
	}

	private class UIRankingInfo_OtherInfo : PvP_RankingDlg.ui_common_userinfo
	{
		public Transform Trans_Root;
	}

	/// <summary>
	/// Per-tab controls. The row array is sized from RANKING_NUM_PER_PAGE when the object is
	/// created and filled by SetControl_RankingInfo.
	/// </summary>
	private class UICategoryInfo
	{
		public UIToggle Toggle_battlefield;

		public Transform Trans_DragPanel;

		public UIScrollView ScrollView_Dragpanel;

		public UIGrid Grid_Rankinginfo;

		public PvP_RankingDlg.UIRankingInfo[] UI_Rankinginfo = new PvP_RankingDlg.UIRankingInfo[(int)PvP_RankingDlg.RANKING_NUM_PER_PAGE];
	}
}
