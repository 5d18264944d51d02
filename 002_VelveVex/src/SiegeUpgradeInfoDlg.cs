/*
 * Lists every siege kind from TableSiegeUpgradeInfo as a grid row and shows the selected kind's
 * upgrade details, cost and timing. Init creates the rows. Open then finds the palace building and
 * picks the kind it is working on, after which update_siege fills each row by index and calls
 * onclick_select to fill the detail panel. palace and select_kind are shared by all handlers: the
 * cost button either starts an upgrade through UpgradeNoticeDlg or offers to finish the palace's
 * current work for cash, and the cash button finishes it directly. Update refreshes the
 * remaining-time and cash-cost labels every 100 milliseconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

// 성 강화
public class SiegeUpgradeInfoDlg : UIForm
{
	// Unity Editior에 등록된 UI NAME, Resources/Interface/의 Prefab 이름
	public static string UI_NAME = "siegeupgradeinfo_new";
	
	/// <summary>
	/// Rows are matched to KindList by child index, so child i shows kind i.
	/// </summary>
	private UIGrid	grid_siegelist;
	/// <summary>
	/// The kind shown in the detail panel; onclick_select replaces values of 0 or below with the
	/// first table kind.
	/// </summary>
	private	int select_kind = 0;
	private CTerritoryBuilding palace = null;
	
	private	UILabel label_select_cost;
	private UILabel label_select_cash;
	private	UIButtonEx	btn_cost;
	private UIButtonEx	btn_cash;
	private UILabel label_make_time;
	private UILabel label_time;
	private UILabel label_time_next;
	private UILabel label_text;
	private UILabel label_text_1;
	private UISprite sprite_face;
	
	/// <summary>
	/// Time of the last UpdateUpgradeTime call, seeded by SetControl.
	/// </summary>
	private DateTime	lastUpdated;
	
	//========================================================
	//
	//========================================================
	public override void BindUIControls()
	{
		Transform t = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		
		UIButton btn_close = null;
		BindControl(t, ref btn_close, "Button_Close");
		
		BindEvent(btn_close, this.Close);
		
		
		Transform t2 = NkUtil.GetChildNoRecursive(UIObject.transform, "DragPanel");
		BindControl(t2, ref grid_siegelist, "Grid_SiegeList");
		
		
		Transform t3 = NkUtil.GetChildNoRecursive(UIObject.transform, "EnchantMode");
		// Button_Cost and Button_Cash each contain a child named Label_UpgradeCost, so each label
		// is bound from its own button's transform to get the right one.
		Transform t4 = NkUtil.GetChildNoRecursive(t3, "Button_Cost");
		
		BindControl(t3, ref btn_cost, "Button_Cost");
		BindControl(t4, ref label_select_cost, "Label_UpgradeCost");
		BindEvent(btn_cost, this.onclick_cost);
		
		Transform t5 = NkUtil.GetChildNoRecursive(t3, "Button_Cash");
		
		BindControl(t3, ref btn_cash, "Button_Cash");
		BindControl(t5, ref label_select_cash, "Label_UpgradeCost");
		BindEvent(btn_cash, this.onclick_cash);
		
		Transform t6 = NkUtil.GetChildNoRecursive(t3, "Stat");
		BindControl(t6, ref label_time, "Label_HPNum");
		BindControl(t6, ref label_time_next, "Label_HPNum2");
		BindControl(t6, ref label_text_1, "Label_HPText");
		
		Transform t7 = NkUtil.GetChildNoRecursive(t3, "Time");
		BindControl(t7, ref label_make_time, "Label_MakeTime");
		
		BindControl(t3, ref sprite_face, "Sprite_Port");
		
		Transform t8 = NkUtil.GetChildNoRecursive(UIObject.transform, "Selectedsiege");
		BindControl(t8, ref label_text, "Label_Name");
	}
	
	public override void Open()
	{
		base.Open();
		
		palace = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind((int)GameDef.eBUILDINGKIND.PALACE);
		// Starts on the kind the palace is working on; if the table has no entry for that kind at
		// its current siege level, the first kind of KindList is used instead.
		select_kind = palace.GetWorkKind();
		// 기존 선택값이 잘못되었을 경우 다시 지정
		
		int level = NrTSingleton<CTerritory>.Instance.GetSiegeLevel(select_kind);
		NrSiegeUpgradeInfo siege_upinfo = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(select_kind, level);
		
		if (siege_upinfo == null) {
			select_kind = NrTSingleton<TableSiegeUpgradeInfo>.Instance.KindList[0];
		}
		
		// open 할때는 전체 갱신
		this.update_siege();
	}
	
	public override void Init()
	{
		this.InitSiege();
	}
	
	public override void SetControl()
	{
		lastUpdated = System.DateTime.Now;
	}
	
	public override void Update()
	{
		// DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds, and the refresh
		// below runs at most every 100 ms.
		Int64 nowtick = System.DateTime.Now.Ticks/10000;
		Int64 lasttick = lastUpdated.Ticks/10000;
		
		if (nowtick < lasttick + 100)
			return;
		
		lastUpdated = System.DateTime.Now;
		
		this.UpdateUpgradeTime();
	}
	
	public void InitSiege()
	{
		List<int> kind = NrTSingleton<TableSiegeUpgradeInfo>.Instance.KindList;
		UnityEngine.Object tr = this.Load_Non_Instantiate("Interface/SiegeList", "UI Root (2D)");
		GameObject siege_gameobj = tr as GameObject;

		// Adds only the missing rows: with 2 existing children and 5 kinds, 3 prefab copies are
		// added; surplus children are never removed.
		int count = grid_siegelist.gameObject.transform.childCount;
		for (int i = count; i < kind.Count; ++i) {
			NGUITools.AddChild(grid_siegelist.gameObject, siege_gameobj);
		}
	}
	
	
	// 업그레이드 시간 갱신
	private void	UpdateUpgradeTime( )
	{
		if (palace == null) {
			return;
		}
		
		// Only the kind the palace's work unit is upgrading gets live values; for other selections
		// these labels keep what onclick_select wrote.
		if (palace.GetWorkUnitKind() == select_kind) {
			label_make_time.text = PublicMethod.ConvertTimeShortString((int)palace.GetWorkRemainTime());
			
			long remaintime = palace.GetCompleteTime() - PublicMethod.GetServerCurTime();
			
			// The cash price comes from the time left until completion; a price of 0 shows a fixed
			// text instead of a number.
			long zem = GlobalFunc.GetCostZemFromBuild(remaintime, true);
			if (zem == 0) {
				label_select_cash.text = NrTSingleton<ValtaNix.NTextManager>.Instance.GetText("Interface", "2271");
			}
			else
				label_select_cash.text = string.Format("{0:N0}[-]", zem);
			
		}
	}
	
	public void update_siege()
	{
		List<int> kind = NrTSingleton<TableSiegeUpgradeInfo>.Instance.KindList;
		Transform child;
		
		for (int i=0; i<kind.Count; ++i) {
			int siege_kind = kind[i];
			int level = NrTSingleton<CTerritory>.Instance.GetSiegeLevel(siege_kind);
			// Needs at least kind.Count children from InitSiege; a row whose current level has no
			// table entry is logged and skipped, so it keeps its previous content.
			child = grid_siegelist.gameObject.transform.GetChild(i);
			
			NrSiegeUpgradeInfo siege_upinfo = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(siege_kind, level);
			NrSiegeUpgradeInfo siege_upinfo_next = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(siege_kind, level+1);
			
			
			if (siege_upinfo == null) {
				Debug.LogError("Wrong Info kind: " + siege_kind + " _level: " + level);
				continue;
			}
			
			UILabel siege_name = null;
			BindControl(child, ref siege_name, "Label_Name");
			siege_name.text = NrTSingleton<ValtaNix.NTextManager>.Instance.GetText(siege_upinfo.TITLE_LANG_TYPE, siege_upinfo.TITLE_LANG_IDX);
			
			UISprite siege_face = null;
			BindControl(child, ref siege_face, "Sprite_Face");
			siege_face.spriteName = string.Format("Pot_{0}", siege_upinfo.upgrade_img);
			
			UILabel labelLevel = null;
			BindControl(child, ref labelLevel, "Label_Lv");
			labelLevel.text = string.Format("Lv.{0}", level);
			
			int upgradingkind = get_upgrading_siege();
			bool isupgrading = (upgradingkind == siege_kind) ? true : false;
			
			UILabel label_upgrading = null;
			BindControl(child, ref label_upgrading, "Label_UpgradingText");
			label_upgrading.gameObject.SetActive(isupgrading);
				
			UIButtonEx btn = child.GetComponent<UIButtonEx>();
			BindEvent(btn, this.onclick_select);
			// The kind is stored on the button so that onclick_select can tell which row was
			// clicked.
			btn.data = siege_kind;
			
			int remainCnt;
			bool	isCenter, IsMaxLevel, IsLack, isLimitHero;
			bool candoit = NrTSingleton<CTerritory>.Instance.CanSiegeUpgrade(palace, siege_kind, out remainCnt, out IsMaxLevel, out IsLack, out isCenter, out isLimitHero, true);
			
			Transform black_back = NkUtil.GetChildNoRecursive(child, "Sprite (BlackBack)");
			// Rows that cannot be upgraded right now are covered by the black back sprite.
			black_back.gameObject.SetActive(!candoit);
			
			UILabel label_require_level = null;
			BindControl(child, ref label_require_level, "Label_RequireLevel");
			label_require_level.gameObject.SetActive(IsLack);
			
			UILabel label_max_level = null;
			BindControl(child, ref label_max_level, "Label_MaxLevel");
			
			// If a next level exists, the requirement text names its required building level and
			// the max-level label is hidden; otherwise the row shows the max-level label instead.
			if (siege_upinfo_next != null) {
				string msg_level_1 = NrTSingleton<ValtaNix.NTextManager>.Instance.GetText("System", (int)SystemMsgTableIndex.REQUIRE_BUILDING_LEVEL /*"65"*/);
				string msg = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref msg, msg_level_1, "param",
				                                                siege_upinfo_next.require_building_level);
				label_require_level.text = msg;
				
				label_max_level.gameObject.SetActive(false);
			} else {
				label_require_level.gameObject.SetActive(false);
				label_max_level.gameObject.SetActive(true);
			}
			
			NrContentlimit limit = NrTSingleton<TableContentlimit>.Instance.Get("PALACE_LEVEL");
			// A PALACE_LEVEL content limit whose PARAM_1 equals the current level also makes the
			// row show as maxed.
			if (limit != null && limit.PARAM_1 == level) {
				label_require_level.gameObject.SetActive(false);
				label_max_level.gameObject.SetActive(true);
			}
		}
		
		// Unless the current UIButton is a grid row, this keeps select_kind and only redraws the
		// detail panel.
		onclick_select();
	}
	
	// 강화중인 siege를 가져옴 없으면 0
	private	int	get_upgrading_siege( )
	{
		if (palace == null) {
			return 0;
		}
		
		return palace.GetWorkKind();
	}
	
	private	void	onclick_select( )
	{
		GameObject go = null;
		// Only a click from a grid row changes the selection, using the kind stored in that
		// button's data.
		if (UIButton.current != null && UIButton.current.transform.parent == grid_siegelist.transform) {
			go	=	UIButton.current.gameObject;
			UIButtonEx btn_ex = go.GetComponent<UIButtonEx>();
			if (btn_ex.data != null) {
				select_kind = (int)btn_ex.data;
			}
		}
		
		// 기존 선택값이 잘못되었을 경우 다시 지정
		if (select_kind <= 0) {
			select_kind = NrTSingleton<TableSiegeUpgradeInfo>.Instance.KindList[0];
		}
		
		int level = NrTSingleton<CTerritory>.Instance.GetSiegeLevel(select_kind);
		NrSiegeUpgradeInfo siege_upinfo = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(select_kind, level);
		NrSiegeUpgradeInfo siege_next_upinfo = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(select_kind, level+1);
		
		// 읽어들인 데이터로 UI에 흡수하기
		label_text.text = NrTSingleton<NTextManager>.Instance.GetText(siege_upinfo.EXPLAIN_LANG_TYPE1, siege_upinfo.EXPLAIN_LANG_IDX1);
		label_text_1.text = NrTSingleton<NTextManager>.Instance.GetText(siege_upinfo.EXPLAIN_LANG_TYPE2, siege_upinfo.EXPLAIN_LANG_IDX2);
		
		// At max level there is no next row, so both time labels show the current param and the
		// make-time text is not rewritten.
		if (siege_next_upinfo != null) {
			label_time.text = PublicMethod.ConvertTimeShortString((int)siege_upinfo.param);
			label_time_next.text = PublicMethod.ConvertTimeShortString((int)siege_next_upinfo.param);
			
			label_make_time.text = PublicMethod.ConvertTimeShortString(siege_next_upinfo.upgrade_time);
		} else {
			label_time.text = PublicMethod.ConvertTimeShortString((int)siege_upinfo.param);
		
			label_time_next.text = PublicMethod.ConvertTimeShortString((int)siege_upinfo.param);
		}
		
		int remainCnt;
		bool	IsMaxLevel, IsLack, isCenter, isLimitHero;
		bool candoit = NrTSingleton<CTerritory>.Instance.CanSiegeUpgrade(palace, select_kind, out remainCnt, out IsMaxLevel, out IsLack, out isCenter, out isLimitHero);
		
		bool is_max_level = (null == siege_next_upinfo) ? true : false;
		// Cost is the next level's upgrade_cost, or 0 at max level; the NGUI colour tag depends on
		// whether CanSiegeUpgrade allows the upgrade, and [-] closes the tag.
		long zem = (siege_next_upinfo == null) ? 0 : siege_next_upinfo.upgrade_cost;
		
		string setcost = string.Empty;
		
		if (candoit) {
			setcost = string.Format("[FFEFDA]{0:N0}[-]", zem);
		} else {
			setcost = string.Format("[FF4545]{0:N0}[-]", zem);
		}
		
		label_select_cost.text = setcost;
		
		
		// Normally the cost button is shown only below max level; if the selected kind is the one
		// being upgraded, the cash button replaces it.
		btn_cash.gameObject.SetActive(false);
		btn_cost.gameObject.SetActive(!is_max_level);
		btn_cost.isEnabled = !is_max_level;
		label_make_time.gameObject.SetActive(!is_max_level);
		
		// 업그레이드 중일때
		if (select_kind == get_upgrading_siege()) {
			btn_cash.gameObject.SetActive(true);
			btn_cost.gameObject.SetActive(false);
		}
		
		// The portrait atlas is loaded by image name; if the object or its UIAtlas is missing,
		// sprite_face keeps its previous atlas and sprite.
		string str = "ArtResources/UI/Atlas/Img_" + siege_upinfo.upgrade_img;
		GameObject gao = TsLoaderManager.Instance.Load_Object(str.ToString(), TsLoadRequest.LoadType.None);     
		if (null != gao) {
			UIAtlas atlas = gao.GetComponent<UIAtlas>();
			if (null != atlas) {
				this.sprite_face.atlas = atlas;
				this.sprite_face.spriteName = string.Format("Img_{0}", siege_upinfo.upgrade_img);
			}
		}
	}
	
	private	void	onclick_cost( )
	{
		if (palace == null) {
			return;
		}
		
		int remainCnt;
		bool	IsMaxLevel, IsLack, isCenter, isLimitHero;
		bool candoit = NrTSingleton<CTerritory>.Instance.CanSiegeUpgrade(palace, select_kind, out remainCnt, out IsMaxLevel, out IsLack, out isCenter, out isLimitHero, true);
		
		// The branches are tried in order and the first match wins; if none matches, the click
		// does nothing.
		if (candoit) {
			// 업그레이드 진행
			string userdata = string.Format("siege,{0}", select_kind);
			string Title           		= NrTSingleton<ValtaNix.NTextManager>.Instance.GetText("System", "458");	//System//458//성문강화
			
			UpgradeNoticeDlg dlg = UIFormManager.Instance.GetUIForm<UpgradeNoticeDlg>(GlobalFunc.GetClassName(UpgradeNoticeDlg.UI_NAME), 
			                                                                          "UI Root (2D)", TsLoadRequest.LoadType.None);
			if (null != dlg) {
				dlg.SetMessageSiege(palace, select_kind, userdata, Title);
				dlg.Open();
			}
		} else if (remainCnt > 0) {
			long remaintime = palace.GetCompleteTime() - PublicMethod.GetServerCurTime();
		
			int zem = GlobalFunc.GetCostZemFromBuild(remaintime, true);
			string rtcmd_data = string.Format("{0},{1}", palace.IDX, zem);
			
			string Title = NrTSingleton<ValtaNix.NTextManager>.Instance.GetText("Interface", "1529"); // 명령 추가
			string Message = NrTSingleton<ValtaNix.NTextManager>.Instance.GetText("System", "457"); // 건설 시간을 즉시 완료하시겠습니까?
			
			NrTSingleton<MessageBox>.Instance.SetCashMessage(on_siege_upgrade_complete_yes, null, Title, Message, zem, rtcmd_data);
		} else if (isCenter) {
			string sz_message = NrTSingleton<ValtaNix.NTextManager>.Instance.GetText("System", (int)SystemMsgTableIndex.COMMAND_CENTER_COMMAND /* "221" */);
			string Message         = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref Message, sz_message, "param", palace.buildinginfo.Name);
			GlobalFunc.SetSystemMessage(Message, GameDef.eSYSTEM_MESSAGE_TYPE.CENTER_MESSAGE);
		} else if (palace.GetWorkCommand() == GameDef.eCOMMAND_TYPE.BUILD_UP || palace.GetWorkCommand() == GameDef.eCOMMAND_TYPE.BUILD_NEW || palace.GetWorkCommand() == GameDef.eCOMMAND_TYPE.BUILD_CHANGE) {
			string CurWorkMessage = NrTSingleton<ValtaNix.NTextManager>.Instance.GetText("Interface", "1303"); // 현재 건물 건설중이므로 작업을 추가할 수 없습니다.
			GlobalFunc.SetSystemMessage(CurWorkMessage, GameDef.eSYSTEM_MESSAGE_TYPE.CENTER_MESSAGE);
		}
	}
	
	private void	on_siege_upgrade_complete_yes( string userdata)
	{
		// Expects "<building index>,<zem>": for example, "1203,45" gives building 1203 and cost
		// 45; a missing part or non-numeric text makes the parse throw.
		string[]	arr_str = userdata.Split(new char[] {','});
		
		long buildidx = int.Parse(arr_str[0]);
		var costzem = int.Parse(arr_str[1]);
		// dele_goto_cashshop is passed as the callback, and it closes this dialog.
		NrTSingleton<TerritoryWorker>.Instance.tryToFinshSiegeUpgrade (NrTSingleton<CTerritory>.Instance.GetBuilding(buildidx), costzem, dele_goto_cashshop);
		
		// On a free completion (cost 0), the building's free-resource head-up marker is removed.
		if (costzem == 0) {
			CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(buildidx);
			if (null != building)
				MonoBehaviourSingleTon<HeadUpManager>.Instance.DeleteHeadUp(building.buildingObj.baseGO, "Building/get_resource_free");
		}
	}
	
	private void dele_goto_cashshop()
    {   
		this.Close();
    }

	private	void	onclick_cash( )
	{
		// Skips the confirmation step and sends the same "<IDX>,<zem>" payload straight to the
		// completion handler.
		long remaintime = palace.GetCompleteTime() - PublicMethod.GetServerCurTime();
		
		int zem = GlobalFunc.GetCostZemFromBuild(remaintime, true);
		string rtcmd_data = string.Format("{0},{1}", palace.IDX, zem);
		
		on_siege_upgrade_complete_yes(rtcmd_data);
	}
}
