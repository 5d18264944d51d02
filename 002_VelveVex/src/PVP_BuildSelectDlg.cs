/*
 * Builds the PvP shop window, whose tabs sell generals, cash treasures, exploit boosts, packages,
 * recommended items, runes and roulette tickets. BindUIControls finds the fixed top and bottom
 * controls. For most tabs it then clones a hidden template child once per table row that passes
 * its filters, wraps each clone in a holder object and stores it in a per-tab dictionary. Init,
 * Open and UpdateWindow walk those dictionaries to fill in text, costs, sprites, cooldowns and the
 * top currency and VIP display, so they depend on BindUIControls having filled them first. Each
 * clone's buttons carry its row key in their data. Click handlers read that key from
 * UIButton.current, run local checks, and then call BillingManager or send a request packet.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

public class PVP_BuildSelectDlg : UIForm
{
	/// <summary>
	/// Passed with "Button_General" to TablePrefabControl.GetList in SettingGeneralTab and
	/// UpdateGeneralTab, so this value selects which prefab control rows build and refresh the
	/// general tab.
	/// </summary>
	public static string UI_NAME = "PVP_BuildSelect_New4";      // 이건 바뀌면 안됨

	/// <summary>
	/// Values index m_tTabInfo and m_Trans_DragPanel, and TT_MAX is their length. TT_ROOT (0) has
	/// no tab of its own. Its panel slot holds the shared drag panel root that carries the
	/// UIScrollView.
	/// </summary>
	public enum eTabType { TT_ROOT=0, TT_GENERAL, TT_TREASURE, TT_EXPLOITBOOST, TT_PACKAGE, TT_RECOMMEND, TT_RUNES, TT_ROULETTE, TT_MAX, };

	private tWinInfo m_tWinInfo;
	/// <summary>
	/// Tab shown by Open. SetDefaultTap overwrites it, and the tab-switch handlers do not.
	/// </summary>
	private eTabType m_eTapType = eTabType.TT_RECOMMEND;
    /// <summary>
    /// Slot TT_ROOT is never bound, so its Toggle_Tab stays null and SetCurrTab skips that index.
    /// </summary>
    private tTabInfo[] m_tTabInfo = new tTabInfo[(int)eTabType.TT_MAX];
    /// <summary>
    /// Slot 0 is the BuildSelectDragPanel itself, which ResetDragpanel and Co_ResetDragpanel use
    /// for UIScrollView.ResetPosition. The other slots are the per-tab button containers whose
    /// UIGrid gets repositioned.
    /// </summary>
    private Transform[] m_Trans_DragPanel = new Transform[(int)eTabType.TT_MAX];

	/// <summary>
	/// Keyed by the prefab control TargetName. AddGeneralInfo keeps the first entry for a repeated
	/// name, and UpdateGeneralTab looks the same names up again.
	/// </summary>
	private Dictionary<string, tGeneralInfo> m_GeneralInfoList = new Dictionary<string, tGeneralInfo>();

	/// <summary>
	/// Keyed by billing key. Filled only with rows that SetCtrl_TresureInfo accepted, so missing or
	/// hidden rows never appear here.
	/// </summary>
	private Dictionary<int, cTreasureInfo> m_dicTresureInfoList = new Dictionary<int, cTreasureInfo>();
	/// <summary>
	/// Keyed by exploit boost table key, for rows with is_show_shop other than 0.
	/// </summary>
	private Dictionary<int, cExploitBoostInfo> m_dicExploitBoostInfoList = new Dictionary<int, cExploitBoostInfo>();
	/// <summary>
	/// Keyed by shop package key, for rows with is_show_shop other than 0.
	/// </summary>
	private Dictionary<int, cPackageInfo> m_dicPackageInfoList = new Dictionary<int, cPackageInfo>();
	/// <summary>
	/// Keyed by recommend table key. Values can be cTreasureInfo, cExploitBoostInfo or
	/// cPackageInfo, and SettingRecommend tells them apart through Get_ItemType.
	/// </summary>
	private Dictionary<int, cCommonInfo> m_dicRecommendInfoList = new Dictionary<int, cCommonInfo>();
	/// <summary>
	/// Keyed by rune store key. Every row the rune table returns gets a clone here, because there
	/// is no show filter.
	/// </summary>
	private Dictionary<int, cRuneInfo> RuneInfoList = new Dictionary<int, cRuneInfo>();
	/// <summary>
	/// Keyed by roulette table key.
	/// </summary>
	private Dictionary<int, cRouletteInfo> RouletteInfoList = new Dictionary<int, cRouletteInfo>();

	/// <summary>
	/// Scratch buffer for UpdateVipInfo. It is cleared with Length = 0 before each AppendFormat so
	/// that earlier text does not leak into a label.
	/// </summary>
	private StringBuilder _sbTemp = new StringBuilder();

    private UIButtonEx _buttonCashInfo = null;
    private UILabel _labelCashInfo = null;

	/// <summary>
	/// One-shot hook. When set, CloseProcess calls it and clears it, and the lobby return path is
	/// skipped.
	/// </summary>
	public UIForm.CallBackClose callBackCloseEvent;

	public override void BindUIControls()
	{
		// The base binding runs first, then the shop looks up its own children by name under
		// UIObject.
		base.BindUIControls();

        //Top
        m_tWinInfo.Trans_TopRight = NkUtil.GetChildNoRecursive(UIObject.transform, "TopRight");
        // The close button sits under the TopRight child, not under Top.
        BindControl<UIButtonEx>(m_tWinInfo.Trans_TopRight ,ref m_tWinInfo.Button_Close,"CloseButton");

		Transform Trans_Top = NkUtil.GetChildNoRecursive(UIObject.transform, "Top");

		Transform Trans_Sub_Exploit = NkUtil.GetChildNoRecursive(Trans_Top, "Exploit");
        BindControl<UILabel>(Trans_Sub_Exploit,ref m_tWinInfo.Label_Exploit,"Label_ExploitScore");
        BindControl<UIButton>(Trans_Sub_Exploit,ref m_tWinInfo.Button_Exploit,"BuyButton");

		Transform Trans_Sub_Cash = NkUtil.GetChildNoRecursive(Trans_Top, "Cash");
        BindControl<UILabel>(Trans_Sub_Cash,ref m_tWinInfo.Label_Cash,"Label_Cash");
        // The cash label is forced visible whatever its state in the prefab.
        m_tWinInfo.Label_Cash.gameObject.SetActive(true);
        BindControl<UIButton> (Trans_Sub_Cash,ref m_tWinInfo.Button_Cash,"BuyButton");
		
		Transform Trans_Sub_Resource = NkUtil.GetChildNoRecursive(Trans_Top, "Resource");
		Transform Trans_ResourceBuyButton = NkUtil.GetChildNoRecursive(Trans_Sub_Resource, "BuyButton");
		// The resource section keeps its amount label, but its buy button is turned off.
		Trans_ResourceBuyButton.gameObject.SetActive(false);
        BindControl<UILabel>(Trans_Sub_Resource,ref m_tWinInfo.Label_Gold,"Label_Resource");

		// 쓰지말 UI는 따로 빼둔다
		BindControl<UILabel>(UIObject.transform,ref m_tWinInfo.Label_BuyCash,"Label_BuyCash");           m_tWinInfo.Label_BuyCash.gameObject.SetActive(false);
		BindControl<UILabel>(UIObject.transform,ref m_tWinInfo.Label_BuyMoney,"Label_BuyMoney");         m_tWinInfo.Label_BuyMoney.gameObject.SetActive(false);
		BindControl<UILabel>(UIObject.transform,ref m_tWinInfo.Label_BuyLimitMoney,"Label_BuyMoney2"); m_tWinInfo.Label_BuyLimitMoney.gameObject.SetActive(false);

		BindControl<UILabel>(UIObject.transform,ref m_tWinInfo.Label_VipLevel,"Label_VipLv");
		BindControl<UISlider>(UIObject.transform,ref m_tWinInfo.Slider_VipExp,"XpBar");
        BindControl<UIButton>(UIObject.transform,ref m_tWinInfo.Button_VipInfo,"HelpBtn");

		BindControl<UILabel>(UIObject.transform,ref m_tWinInfo.Label_VipExp,"Label_VipExp");
		BindControl<UILabel>(UIObject.transform,ref m_tWinInfo.Label_VipExpMax,"Label_VipExpMax");

		// Bottom
		Transform Trans_Bottom = NkUtil.GetChildNoRecursive(UIObject.transform, "Bottom");

		Transform Trans_CheckBox = NkUtil.GetChildNoRecursive(Trans_Bottom, "Grid_CheckBox");
        // Each tab's checkbox is bound as a UIToggle here and again as a UIButtonEx below.
        // SetCurrTab drives the toggle state, and BindUIEvents hooks clicks on the button.
        BindControl<UIToggle>(Trans_CheckBox,ref m_tTabInfo[(int)eTabType.TT_GENERAL].Toggle_Tab,"Checkbox_General");
        BindControl<UIToggle>(Trans_CheckBox,ref m_tTabInfo[(int)eTabType.TT_TREASURE].Toggle_Tab,"Checkbox_Treasure");
        BindControl<UIToggle>(Trans_CheckBox,ref m_tTabInfo[(int)eTabType.TT_EXPLOITBOOST].Toggle_Tab,"Checkbox_Boost");
        BindControl<UIToggle>(Trans_CheckBox,ref m_tTabInfo[(int)eTabType.TT_PACKAGE].Toggle_Tab,"Checkbox_Package");
        BindControl<UIToggle>(Trans_CheckBox,ref m_tTabInfo[(int)eTabType.TT_RECOMMEND].Toggle_Tab,"Checkbox_Recommend");
        BindControl<UIToggle>(Trans_CheckBox,ref m_tTabInfo[(int)eTabType.TT_RUNES].Toggle_Tab,"Checkbox_Runes");
        BindControl<UIToggle>(Trans_CheckBox,ref m_tTabInfo[(int)eTabType.TT_ROULETTE].Toggle_Tab,"Checkbox_Ticket");
        // Treasure, runes and roulette checkboxes are forced active whatever their state in the
        // prefab.
        m_tTabInfo[(int)eTabType.TT_TREASURE].Toggle_Tab.transform.gameObject.SetActive(true);
        m_tTabInfo[(int)eTabType.TT_RUNES].Toggle_Tab.transform.gameObject.SetActive(true);
        m_tTabInfo[(int)eTabType.TT_ROULETTE].Toggle_Tab.transform.gameObject.SetActive(true);

        BindControl<UIButtonEx>(Trans_CheckBox,ref m_tTabInfo[(int)eTabType.TT_GENERAL].Button_Tab,"Checkbox_General");
        BindControl<UIButtonEx>(Trans_CheckBox,ref m_tTabInfo[(int)eTabType.TT_TREASURE].Button_Tab,"Checkbox_Treasure");
        BindControl<UIButtonEx>(Trans_CheckBox,ref m_tTabInfo[(int)eTabType.TT_EXPLOITBOOST].Button_Tab,"Checkbox_Boost");
        BindControl<UIButtonEx>(Trans_CheckBox,ref m_tTabInfo[(int)eTabType.TT_PACKAGE].Button_Tab,"Checkbox_Package");
        BindControl<UIButtonEx>(Trans_CheckBox,ref m_tTabInfo[(int)eTabType.TT_RECOMMEND].Button_Tab,"Checkbox_Recommend");
        BindControl<UIButtonEx>(Trans_CheckBox,ref m_tTabInfo[(int)eTabType.TT_RUNES].Button_Tab,"Checkbox_Runes");
        BindControl<UIButtonEx>(Trans_CheckBox,ref m_tTabInfo[(int)eTabType.TT_ROULETTE].Button_Tab,"Checkbox_Ticket");
        // The recommend tab button is hidden, even though TT_RECOMMEND is the default value of
        // m_eTapType. That panel can still be shown through SetCurrTab.
        m_tTabInfo[(int)eTabType.TT_RECOMMEND].Button_Tab.gameObject.SetActive(false);


        //DragPanel
        Transform Trans_DragPanel = NkUtil.GetChildNoRecursive(Trans_Bottom, "BuildSelectDragPanel");
        // Slot 0 must hold the drag panel root, because both reset methods read the UIScrollView
        // from m_Trans_DragPanel[0] and not from the tab container.
        BindControl<Transform>(Trans_Bottom, ref m_Trans_DragPanel[0], "BuildSelectDragPanel");

        // Each tab's container is a direct child of the drag panel. The name-to-slot mapping here
        // is what SetCurrTab toggles, so a renamed child leaves that tab null and skipped.
        BindControl<Transform>(Trans_DragPanel, ref m_Trans_DragPanel[(int)eTabType.TT_GENERAL], "Button_General");
        BindControl<Transform>(Trans_DragPanel, ref m_Trans_DragPanel[(int)eTabType.TT_TREASURE], "Button_Treasure");
        BindControl<Transform>(Trans_DragPanel, ref m_Trans_DragPanel[(int)eTabType.TT_EXPLOITBOOST], "Button_Boost");
        BindControl<Transform>(Trans_DragPanel, ref m_Trans_DragPanel[(int)eTabType.TT_PACKAGE], "Button_Package");
        BindControl<Transform>(Trans_DragPanel, ref m_Trans_DragPanel[(int)eTabType.TT_RECOMMEND], "Button_Recommend");
        BindControl<Transform>(Trans_DragPanel, ref m_Trans_DragPanel[(int)eTabType.TT_RUNES], "Button_Runes");
        BindControl<Transform>(Trans_DragPanel, ref m_Trans_DragPanel[(int)eTabType.TT_ROULETTE], "Button_SpinTicket");

		// Clone building for these six tabs happens at bind time. The general tab is built later,
		// in Init, by SettingGeneralTab from the prefab control table.
		SetCtrl_TresureTab( m_Trans_DragPanel[(int)eTabType.TT_TREASURE] );
		SetCtrl_ExploitBoostTab( m_Trans_DragPanel[(int)eTabType.TT_EXPLOITBOOST] );
		SetCtrl_PackageTab( m_Trans_DragPanel[(int)eTabType.TT_PACKAGE] );
		SetCtrl_RecommendTab( m_Trans_DragPanel[(int)eTabType.TT_RECOMMEND] );
		SetCtrl_RunesTab( m_Trans_DragPanel[(int)eTabType.TT_RUNES] );
		SetCtrl_RouletteTab( m_Trans_DragPanel[(int)eTabType.TT_ROULETTE] );

        BindControl<UIButtonEx>(UIObject.transform, ref _buttonCashInfo, "CashInfoBtn");
        // The info label is a child of the cash info button. SetCurrTab hides the button and
        // resets this label's text on every tab change.
        BindControl<UILabel>(_buttonCashInfo.transform, ref _labelCashInfo, "Label_CashInfo");
        _labelCashInfo.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Builds recommend entries by borrowing the treasure, boost and package builders, but with
    /// templates found under the recommend container. Each clone is named after the row's sort
    /// value so the Alphabetic grid sort follows it. The sort values compare as text:
    /// "10_RecommendItem" sorts before "2_RecommendItem".
    /// </summary>
    private void SetCtrl_RecommendTab(Transform Trans_Root)
	{
		Transform Trans_CopyTargetTresure = NkUtil.GetChildNoRecursive(Trans_Root, "Tresure_Cash_New4");
		Transform Trans_CopyTargetPackage = NkUtil.GetChildNoRecursive(Trans_Root, "Tresure_Cash_Package3");
		Transform Trans_CopyTargetBoostDate = NkUtil.GetChildNoRecursive(Trans_Root, "BuyBoost_Date3");
		Transform Trans_CopyTargetBoostWin = NkUtil.GetChildNoRecursive(Trans_Root, "BuyBoost_Win3");
		Transform Trans_CopyTargetPackageWin = NkUtil.GetChildNoRecursive(Trans_Root, "BuyPackage_Win3");

		//추천 순서대로 컨트롤 생성
		foreach(KeyValuePair<int, BaseTable.NrShopRecommendInfo> kRecommendItem in NrTSingleton<BaseTable.TableShopRecommend>.Instance.GetList())
		{
			// Example: a row with sort 3 yields a clone named "3_RecommendItem", which replaces
			// the key-based name the builders would otherwise choose.
			string Str_copyName = string.Format("{0}_RecommendItem", kRecommendItem.Value.sort );
			// Rows whose item type is not cash, exploit boost or package get no clone and no
			// dictionary entry.
			switch( (BillingManager.eITEM_TYPE)kRecommendItem.Value.itemtype )
			{
				case BillingManager.eITEM_TYPE.IT_CASH:
					{
						// The builder returns null when the billing, event-limit or buy-cash
						// filters reject the kind, and such rows are simply left out.
						cTreasureInfo commonInfo = SetCtrl_TresureInfo(Trans_Root, Trans_CopyTargetTresure, kRecommendItem.Value.kind, Str_copyName);
						if( commonInfo != null )
						{
							m_dicRecommendInfoList.Add( kRecommendItem.Key, commonInfo );
						}
						break;
					}
				case BillingManager.eITEM_TYPE.IT_EXPLOITBOOST:
					{
						// There is no template argument here. SetCtrl_ExploitBoostInfo picks the
						// Date or Win template under Trans_Root by the row's boosttype.
						cExploitBoostInfo commonInfo = SetCtrl_ExploitBoostInfo(Trans_Root, kRecommendItem.Value.kind, Str_copyName);
						if( commonInfo != null )
						{
							m_dicRecommendInfoList.Add( kRecommendItem.Key, commonInfo );
						}
						break;
					}
				case BillingManager.eITEM_TYPE.IT_PACKAGE:
					{
						// Package recommend entries clone BuyPackage_Win3 from the recommend
						// container, not the package tab's own template.
						cPackageInfo commonInfo = SetCtrl_PackageInfo( Trans_Root, Trans_CopyTargetPackageWin, kRecommendItem.Value.kind, Str_copyName );
						if( commonInfo != null )
						{
							m_dicRecommendInfoList.Add( kRecommendItem.Key, commonInfo );
						}
						break;
					}
			}
		}

		// 드래그 패널 초기화
		ResetDragpanel(eTabType.TT_RECOMMEND);

		// 원본 삭제
		Object.Destroy( Trans_CopyTargetTresure.gameObject );
		Object.Destroy( Trans_CopyTargetPackage.gameObject );
		Object.Destroy( Trans_CopyTargetBoostDate.gameObject );
		Object.Destroy( Trans_CopyTargetBoostWin.gameObject );
		Object.Destroy( Trans_CopyTargetPackageWin.gameObject );
	}

	/// <summary>
	/// Walks every billing key and keeps those SetCtrl_TresureInfo accepts. With an empty copy
	/// name, clones are named "Cash" plus the table Order plus one, as four digits, so the
	/// Alphabetic grid sort follows Order.
	/// </summary>
	private void SetCtrl_TresureTab( Transform Trans_Root )
	{
		Transform Trans_CopyTargetTresure = NkUtil.GetChildNoRecursive(Trans_Root, "Tresure_Cash_New4");
		Transform Trans_CopyTargetPackage = NkUtil.GetChildNoRecursive(Trans_Root, "Tresure_Cash_Package3");
		Transform Trans_CopyTargetResource = NkUtil.GetChildNoRecursive(Trans_Root, "Tresure_Resource_New4");

		foreach( int nKey in NrTSingleton<BillingInfoManager>.Instance.GetKeyList() )
		{
			// A null result means the kind failed one of the filters, so nothing is stored for it.
			cTreasureInfo commonInfo = SetCtrl_TresureInfo(Trans_Root, Trans_CopyTargetTresure, nKey, string.Empty );
			if( commonInfo != null )
			{
				m_dicTresureInfoList.Add( nKey, commonInfo );
			}
		}

		// 원본 삭제
		Object.Destroy( Trans_CopyTargetTresure.gameObject );
		Object.Destroy( Trans_CopyTargetPackage.gameObject );
		Object.Destroy( Trans_CopyTargetResource.gameObject );
	}

	private void SetCtrl_PackageTab( Transform Trans_Root )
	{
		// A single template is used for every package row. Names become "{key}_BuyPackage_Win3"
		// inside SetCtrl_PackageInfo.
		Transform Trans_CopyTarget = NkUtil.GetChildNoRecursive( Trans_Root, "BuyPackage_Win3" );

		foreach( int nKey in NrTSingleton<BaseTable.TableShopPackage>.Instance.GetKeyList() )
		{
			cPackageInfo commonInfo = SetCtrl_PackageInfo( Trans_Root, Trans_CopyTarget, nKey, string.Empty );
			if( commonInfo != null )
			{
				m_dicPackageInfoList.Add( nKey, commonInfo );
			}
		}

		// 원본 삭제
		Object.Destroy( Trans_CopyTarget.gameObject );
	}

	/// <summary>
	/// The two templates are fetched here only so they can be destroyed. SetCtrl_ExploitBoostInfo
	/// finds them again by name under Trans_Root for each row.
	/// </summary>
	private void SetCtrl_ExploitBoostTab( Transform Trans_Root )
	{
		Transform Trans_CopyTargetBoostDate = NkUtil.GetChildNoRecursive( Trans_Root, "BuyBoost_Date3" );
		Transform Trans_CopyTargetBoostWin = NkUtil.GetChildNoRecursive( Trans_Root, "BuyBoost_Win3" );

		foreach( KeyValuePair<int, BaseTable.NrExploitBoostInfo> item in NrTSingleton<BaseTable.TableExploitBoost>.Instance.GetList() )
		{
			// Iterates the boost table's list and passes each row key to the builder, which
			// re-reads the row and applies the is_show_shop filter.
			cExploitBoostInfo commonInfo = SetCtrl_ExploitBoostInfo( Trans_Root, item.Key, string.Empty );
			if( commonInfo != null )
			{
				m_dicExploitBoostInfoList.Add( item.Key, commonInfo );
			}
		}

		// 드래그 패널 초기화
		ResetDragpanel(eTabType.TT_EXPLOITBOOST);

		// 원본 삭제
		Object.Destroy( Trans_CopyTargetBoostDate.gameObject );
		Object.Destroy( Trans_CopyTargetBoostWin.gameObject );
	}

	private void SetCtrl_RunesTab(Transform Trans_Root)
	{
		// Unlike the cash builders, the rune and roulette builders receive the template directly,
		// and their clones land under the template's parent.
		Transform Trans_CopyTarget = NkUtil.GetChildNoRecursive(Trans_Root, "BuyRunesButton");

		foreach (int nKey in NrTSingleton<BaseTable.TableRuneStore>.Instance.GetKeyList())
		{
			cRuneInfo info = SetCtrl_RuneInfo(Trans_CopyTarget, nKey, string.Empty);
			if (info != null)
			{
				RuneInfoList.Add(nKey, info);
			}
		}

		// 원본 삭제
		Object.Destroy(Trans_CopyTarget.gameObject);
	}

	private void SetCtrl_RouletteTab(Transform Trans_Root)
	{
		Transform Trans_CopyTarget = NkUtil.GetChildNoRecursive(Trans_Root, "BuySpinTicketButton");

		// Each roulette row with a table entry is cloned. A missing row is logged by
		// SetCtrl_RouletteInfo and skipped.
		foreach (int nKey in NrTSingleton<BaseTable.TableMarketRoulette>.Instance.GetKeyList())
		{
			cRouletteInfo info = SetCtrl_RouletteInfo(Trans_CopyTarget, nKey, string.Empty);
			if (info != null)
			{
				RouletteInfoList.Add(nKey, info);
			}
		}

		// 원본 삭제
		Object.Destroy(Trans_CopyTarget.gameObject);
	}

	/// <summary>
	/// Filter order matters. The kind must have billing info and be a cash item. It must not
	/// combine an event package goods entry with an account buy limit of 1 or more. It must also
	/// have a buy-cash row whose Type is exactly "CASH" and whose IsShow is not 0. Only then is a
	/// clone made.
	/// </summary>
	private cTreasureInfo SetCtrl_TresureInfo( Transform Trans_Root, Transform Trans_CopyTarget, int Key, string CopyName )
	{		
		PROTOCOL.COMMON.BILLING_INFO billingInfo = NrTSingleton<BillingInfoManager>.Instance.GetInfo(Key);
		if( billingInfo == null )
			return null;

		if( billingInfo.ITEMTYPE != (int)BillingManager.eITEM_TYPE.IT_CASH )
			return null;

		// 일일 구매 제한이 걸린경우 숨김
		PROTOCOL.COMMON.EVENT_PACKAGE_GOODS_INFO eventPackageGoodsInfo = NrTSingleton<EventPackageGoodsInfoManager>.Instance.GetInfo(Key);
		// The event goods lookup uses the billing key itself. UpdateTreasureTab later repeats this
		// check using CASHKIND and hides the main button instead.
		if( eventPackageGoodsInfo != null && billingInfo.ACCOUNT_BUY_LIMIT >= 1)
			return null;

		NrBuyCashInfo info = NrTSingleton<TableBuyCash>.Instance.Get(Key);
		// String.Equals is case-sensitive, so a Type of "cash" is rejected as well.
		if(info == null || !info.Type.Equals("CASH") || info.IsShow == 0)
			return null;

		string kStrCopyName = CopyName;
		if( string.IsNullOrEmpty(kStrCopyName) )
			kStrCopyName = string.Format( "Cash{0:D4}", (info.Order + 1) );

		Transform Trans = CopyObject( Trans_CopyTarget, kStrCopyName );

		cTreasureInfo kInfo = new cTreasureInfo(Trans);

		// SetBtnData stores the key on both buttons for the click handlers to read back. Set_Kind
		// stores it for Get_Key, which SettingRecommend uses to refill the entry.
		kInfo.SetBtnData( Key );
		kInfo.Set_Kind( Key );

		// Main and help clicks go to separate handlers, but both read the kind from the pressed
		// button's data.
		BindEvent(kInfo.Btn_Main	, OnClick_BuyTresure );
		BindEvent(kInfo.Btn_Help	, OnClick_BuyTresure_Help );

		return kInfo;
	}
	
	/// <summary>
	/// Skips rows that are missing or have is_show_shop 0. Example: key 501 with the default name
	/// gives "501_BuyPackage_Win3".
	/// </summary>
	private cPackageInfo SetCtrl_PackageInfo( Transform Trans_Root, Transform Trans_CopyTarget, int Key, string CopyName )
	{
		BaseTable.NrShopPackageInfo info = NrTSingleton<BaseTable.TableShopPackage>.Instance.Get(Key);
		if(null == info )
			return null;

		if( 0 == info.is_show_shop )
			return null;

		string kStrCopyName = CopyName;
		if( string.IsNullOrEmpty(kStrCopyName) )
			kStrCopyName = string.Format( "{0}_{1}", Key, Trans_CopyTarget.name );

		Transform Trans = CopyObject( Trans_CopyTarget, kStrCopyName );

		cPackageInfo kInfo = new cPackageInfo(Trans);

		kInfo.SetBtnData( Key );
		kInfo.Set_Kind( Key );

		BindEvent(kInfo.Btn_Main	, OnClick_BuyPackage );
		BindEvent(kInfo.Btn_Help	, OnClick_BuyPackage_Help );

		return kInfo;
	}

	/// <summary>
	/// Template choice follows boosttype: 2 selects BuyBoost_Date3 and 1 selects BuyBoost_Win3. The
	/// default clone name uses boostindex rather than the key. Example: boostindex 4 on a win boost
	/// gives "4_BuyBoost_Win3".
	/// </summary>
	private cExploitBoostInfo SetCtrl_ExploitBoostInfo( Transform Trans_Root, int Key, string CopyName )
	{
		BaseTable.NrExploitBoostInfo info = NrTSingleton<BaseTable.TableExploitBoost>.Instance.Get(Key);
		if( null == info )
			return null;

		if( 0 == info.is_show_shop )
			return null;

		Transform Trans_CopyTarget = null;
		// Only boosttype values 1 and 2 have a template. Any other value leaves Trans_CopyTarget
		// null.
		if( 2 == info.boosttype )
			Trans_CopyTarget = NkUtil.GetChildNoRecursive(Trans_Root, "BuyBoost_Date3");
		else if( 1 == info.boosttype )
			Trans_CopyTarget = NkUtil.GetChildNoRecursive(Trans_Root, "BuyBoost_Win3");

		string kStrCopyName = CopyName;
		if( string.IsNullOrEmpty(kStrCopyName) )
			kStrCopyName = string.Format( "{0}_{1}", info.boostindex, Trans_CopyTarget.name );

		Transform Trans = CopyObject( Trans_CopyTarget, kStrCopyName );

		cExploitBoostInfo kInfo = new cExploitBoostInfo(Trans);

		kInfo.SetBtnData( Key );
		kInfo.Set_Kind( Key );

		BindEvent(kInfo.Btn_Main	, OnClick_BuyExploitBoost );
		BindEvent(kInfo.Btn_Help	, OnClick_BuyExploitBoost_Help );

		return kInfo;
	}

	/// <summary>
	/// Rune rows have no show flag, so any row the store table returns is cloned. The default name
	/// is "{key}_BuyRunesButton".
	/// </summary>
	private cRuneInfo SetCtrl_RuneInfo(Transform Trans_CopyTarget, int Key, string CopyName)
	{
		BaseTable.NrRuneStore info = NrTSingleton<BaseTable.TableRuneStore>.Instance.Get(Key);
		if (null == info)
			return null;

		string kStrCopyName = CopyName;
		if (string.IsNullOrEmpty(kStrCopyName))
			kStrCopyName = string.Format("{0}_{1}", Key, Trans_CopyTarget.name);

		Transform Trans = CopyObject(Trans_CopyTarget, kStrCopyName);

		cRuneInfo kInfo = new cRuneInfo(Trans);

		// Only the button data is set here. cRuneInfo has no kind field, so refreshes walk
		// RuneInfoList by key.
		kInfo.SetBtnData(Key);

		BindEvent(kInfo.Btn_Main, OnClick_BuyRune);
		BindEvent(kInfo.Btn_Help, OnClick_BuyRune_Help);

		// Both rune buttons also get OnHideSiegeMissionArrow, so either press also calls HideArrow
		// on the two siege mission singletons.
		BindEvent(kInfo.Btn_Main, OnHideSiegeMissionArrow);
		BindEvent(kInfo.Btn_Help, OnHideSiegeMissionArrow);


		return kInfo;
	}

	/// <summary>
	/// Logs and returns null for a missing row. Only the main button gets a click handler, so the
	/// help button carries data but does nothing here.
	/// </summary>
	private cRouletteInfo SetCtrl_RouletteInfo(Transform Trans_CopyTarget, int Key, string CopyName)
	{
		BaseTable.NrMarketRoulette info = NrTSingleton<BaseTable.TableMarketRoulette>.Instance.Get(Key);
		if (null == info)
		{
			NDebug.LogError("MarketRoulette kind:{0} is null", Key);
			return null;
		}

		string kStrCopyName = CopyName;
		if (string.IsNullOrEmpty(kStrCopyName))
			kStrCopyName = string.Format("{0}_{1}", Key, Trans_CopyTarget.name);

		Transform Trans = CopyObject(Trans_CopyTarget, kStrCopyName);

		cRouletteInfo kInfo = new cRouletteInfo(Trans);

		kInfo.SetBtnData(Key);

		BindEvent(kInfo.Btn_Main, OnClick_BuyRoulette);

		return kInfo;
	}

	/// <summary>
	/// Instantiate puts the copy at the scene root. Assigning transform.parent keeps world scale,
	/// so the template's local scale is copied back afterwards. Position is not set here, and
	/// UIGrid.Reposition lays out the sibling.
	/// </summary>
	private Transform CopyObject( Transform Trans_Target, string a_strName)
	{
		GameObject kObj = Object.Instantiate( Trans_Target.gameObject ) as GameObject;
		kObj.transform.parent = Trans_Target.parent;
		kObj.transform.localScale = Trans_Target.localScale;
		// The name matters: holder constructors bind Btn_Main by the root's own name, and grid
		// Alphabetic sorting orders by it.
		kObj.name = a_strName;

		return kObj.transform;
	}

	public override void BindUIEvents()
	{
		// Every top button and tab button gets two handlers: its own action, plus
		// OnHideSiegeMissionArrow below.
		base.BindUIEvents();

		// Close is the override below, so the exit placement event fires after the base close.
		BindEvent(m_tWinInfo.Button_Close,			new EventDelegate.Callback(Close));

		BindEvent(m_tWinInfo.Button_Exploit,		new EventDelegate.Callback(OnClick_Exploit));
		BindEvent(m_tWinInfo.Button_Cash,			new EventDelegate.Callback(OnClickWin_Cash));
        BindEvent(m_tWinInfo.Button_VipInfo,		new EventDelegate.Callback(OnClickVipInfo));

		// Each tab handler calls SetCurrTab and then ResetDragpanel for that tab. The rune handler
		// sorts with None.
		BindEvent(m_tTabInfo[(int)eTabType.TT_EXPLOITBOOST].Button_Tab,	new EventDelegate.Callback(OnClickTab_ExploitBoost));
		BindEvent(m_tTabInfo[(int)eTabType.TT_GENERAL].Button_Tab,		new EventDelegate.Callback(OnClickTab_General));
		BindEvent(m_tTabInfo[(int)eTabType.TT_TREASURE].Button_Tab,		new EventDelegate.Callback(OnClickTab_Treasure));
		BindEvent(m_tTabInfo[(int)eTabType.TT_PACKAGE].Button_Tab,		new EventDelegate.Callback(OnClickTab_Package));
		BindEvent(m_tTabInfo[(int)eTabType.TT_RECOMMEND].Button_Tab,	new EventDelegate.Callback(OnClickTab_Recommend));
		BindEvent(m_tTabInfo[(int)eTabType.TT_RUNES].Button_Tab,		new EventDelegate.Callback(OnClickTab_Runes));
		BindEvent(m_tTabInfo[(int)eTabType.TT_ROULETTE].Button_Tab,		new EventDelegate.Callback(OnClickTab_Roulette));

        // Opens WebNotice terms through OnClickCashInfo. SetCurrTab hides this button on every tab
        // change.
        BindEvent(_buttonCashInfo,              new EventDelegate.Callback(OnClickCashInfo));

		BindEvent(m_tWinInfo.Button_Close,			new EventDelegate.Callback(OnHideSiegeMissionArrow));
		BindEvent(m_tWinInfo.Button_Exploit,		new EventDelegate.Callback(OnHideSiegeMissionArrow));
		BindEvent(m_tWinInfo.Button_Cash,			new EventDelegate.Callback(OnHideSiegeMissionArrow));
		BindEvent(m_tWinInfo.Button_VipInfo,		new EventDelegate.Callback(OnHideSiegeMissionArrow));

		BindEvent(m_tTabInfo[(int)eTabType.TT_GENERAL].Button_Tab,		new EventDelegate.Callback(OnHideSiegeMissionArrow));
		BindEvent(m_tTabInfo[(int)eTabType.TT_TREASURE].Button_Tab,		new EventDelegate.Callback(OnHideSiegeMissionArrow));
		BindEvent(m_tTabInfo[(int)eTabType.TT_EXPLOITBOOST].Button_Tab,	new EventDelegate.Callback(OnHideSiegeMissionArrow));
		BindEvent(m_tTabInfo[(int)eTabType.TT_PACKAGE].Button_Tab,		new EventDelegate.Callback(OnHideSiegeMissionArrow));
		BindEvent(m_tTabInfo[(int)eTabType.TT_RECOMMEND].Button_Tab,	new EventDelegate.Callback(OnHideSiegeMissionArrow));
		BindEvent(m_tTabInfo[(int)eTabType.TT_RUNES].Button_Tab,		new EventDelegate.Callback(OnHideSiegeMissionArrow));
		BindEvent(m_tTabInfo[(int)eTabType.TT_ROULETTE].Button_Tab,		new EventDelegate.Callback(OnHideSiegeMissionArrow));

        BindEvent(_buttonCashInfo,                  new EventDelegate.Callback(OnHideSiegeMissionArrow));
	}

	public override void Close()
	{
		// base.Close runs first, then the "ExitShop" placement is reported to the event manager
		// singleton.
		base.Close();

		MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.Placement("ExitShop", false);
	}

	public override void CloseProcess()
	{
		// Undoes the Enable_MultiTouch(false) done in Open.
		GlobalFunc.Enable_MultiTouch(true);

		// A caller-supplied callback replaces the default path. It is cleared after the call so a
		// later close falls back to the blur-off and lobby reopen.
		if( callBackCloseEvent != null )
		{
			callBackCloseEvent();
			callBackCloseEvent = null;
		}
		else
		{
			// The default return: clear the camera blur set in Open and reopen the lobby main
			// form.
			GlobalFunc.Lobby_SetCameraBlur(false);
			UIFormManager.Instance.OpenUIForm<LobbyMainDlg>();
		}
	}

	public override void Init()
	{
		// Fill order: the general tab first builds its own clones, and then the other tabs fill
		// clones made in BindUIControls. Recommend runs after treasure, boost and package because
		// it reuses their detail methods.
		base.Init();

		SettingGeneralTab();
		SettingTreasureTab();
		SettingExploitBoostTab();
		SettingPackageTab();
		SettingRecommend();
		SettingRuneTab();
		SettingRouletteTab();
	}

	public override void Open()
	{
		base.Open();
		// Multi-touch stays off while the shop is open. CloseProcess turns it back on.
		GlobalFunc.Enable_MultiTouch(false);

		// Removes any AudioSource component from each general's main button as the window opens.
		// DestroyImmediate takes it off at once, rather than at the end of the frame.
		foreach( tGeneralInfo info in m_GeneralInfoList.Values )
		{
			AudioSource audioSource = info.Button_Main.gameObject.GetComponent< AudioSource >();
			if( null != audioSource )
				Object.DestroyImmediate( audioSource );
		}

		// Shows only the stored tab's panel. Repositioning waits for the coroutine, which runs
		// after the frame ends.
		SetCurrTab(m_eTapType);

		StartCoroutine( Co_ResetDragpanel( m_eTapType ) );

		// UpdateWindow refreshes currencies and most tabs. The general tab's owned and limit state
		// and the VIP bar are refreshed explicitly after it.
		UpdateWindow();
		UpdateGeneralTab();
        UpdateVipInfo();

		GlobalFunc.Lobby_SetCameraBlur(true);

		MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.Placement("EnterShop", false);
	}

	public override void Update()
	{
		// Rune cooldown labels tick only while the window is active in the hierarchy. The inner
		// method further requires the rune panel to be visible.
		base.Update();

		if(!UIObject.activeInHierarchy)
			return;

		UpdateRuneCoolTime();
	}

    private void OnClickCashInfo()
    {
        WebNotice webNotice = new WebNotice();
        webNotice.OnOpenTerms6();
    }

	/// <summary>
	/// Calls the arrow hiders on two separate mission singletons. The spellings HIdeArrow and
	/// HideArrow are the names those classes expose.
	/// </summary>
	private void OnHideSiegeMissionArrow()
	{
		NrTSingleton<CSiegeMission>.Instance.HIdeArrow();
		NrTSingleton<CSiegeRandomMission>.Instance.HideArrow();
	}

	/// <summary>
	/// Only records the tab. Nothing changes on screen until the next Open calls SetCurrTab with
	/// it.
	/// </summary>
	public void SetDefaultTap(eTabType eType)
	{
		m_eTapType = eType;
	}

	/// <summary>
	/// Exactly one valid tab ends up active. Example: TT_PACKAGE (4) turns on panel 4, sets toggle
	/// 4's value and startsActive to true, and clears the rest. TT_ROOT and any slot with a null
	/// toggle or panel are skipped.
	/// </summary>
	public void SetCurrTab(eTabType eType)
	{
		for( int i=0;i<(int)eTabType.TT_MAX;++i )
		{
			if( null == m_tTabInfo[i].Toggle_Tab
				|| null == m_Trans_DragPanel[i] )
				continue;

			m_Trans_DragPanel[i].gameObject.SetActive( i==(int)eType );
			m_tTabInfo[i].Toggle_Tab.startsActive = (i==(int)eType);	// 초기 시작시 켜질것 인지
			m_tTabInfo[i].Toggle_Tab.value = (i == (int)eType);			// 다시 켜질것인지 
		}

        // Runs on every tab change: the cash info button is hidden and its label text is reset
        // from the Interface text table.
        _buttonCashInfo.gameObject.SetActive(false);
        _labelCashInfo.text = NTextManager.Instance.GetText("Interface", "1676");
    }


	/// <summary>
	/// Waits for end of frame so the grid sees children made active by SetCurrTab before
	/// Reposition. The rune tab uses None, which keeps sibling order; the others sort Alphabetic by
	/// object name.
	/// </summary>
	IEnumerator Co_ResetDragpanel( eTabType eType )
	{
		yield return new WaitForEndOfFrame();

        UIGrid.Sorting SortType = UIGrid.Sorting.Alphabetic;
        if (eType == eTabType.TT_RUNES)
            SortType = UIGrid.Sorting.None;

		UIGrid grid = m_Trans_DragPanel[(int)eType].GetComponent<UIGrid>();
		if( null != grid )
		{
			grid.sorting = SortType;
			grid.Reposition();
		}

		// The scroll view on panel slot 0 is shared by all tabs. Resetting it returns the view to
		// its start after the content changes.
		UIScrollView ScrollView = m_Trans_DragPanel[0].GetComponent<UIScrollView>();
		if(ScrollView)
		{
			ScrollView.ResetPosition();
		}
	}

    /// <summary>
    /// Same work as Co_ResetDragpanel but synchronous, with Alphabetic as the default. Callers pass
    /// None for runes so their sibling order survives.
    /// </summary>
    private void ResetDragpanel( eTabType eType, UIGrid.Sorting SortType = UIGrid.Sorting.Alphabetic )
	{
		UIGrid grid = m_Trans_DragPanel[(int)eType].GetComponent<UIGrid>();
		if( null != grid )
		{
			grid.sorting = SortType;
			grid.Reposition();
		}

		UIScrollView ScrollView = m_Trans_DragPanel[0].GetComponent<UIScrollView>();
		if(ScrollView)
		{
			ScrollView.ResetPosition();
		}
	}

	/// <summary>
	/// Recommend is rebuilt after treasure and package, and runes are refilled via SettingRuneTab.
	/// The general tab and exploit boost tab are not refreshed here.
	/// </summary>
	public void UpdateWindow()
	{
		UpdateUserPoint();
		UpdateTreasureTab();
        UpdateVipInfo();
		UpdatePackageTab();
		UpdateRecommendTab();
		SettingRuneTab();
	}

	public void UpdateUserPoint()
	{
		// N0 adds group separators and no decimals. For example, 1234567 shows as "1,234,567"
		// under an English culture.
		m_tWinInfo.Label_Exploit.text	= string.Format("{0:N0}", NrTSingleton<CUser>.Instance.Exploit);
		m_tWinInfo.Label_Cash.text		= string.Format("{0:N0}", NrTSingleton<CUser>.Instance.Cash		);
		// The resource label shows the territory rice amount, not a user field.
		m_tWinInfo.Label_Gold.text		= string.Format("{0:N0}", NrTSingleton<CTerritory>.Instance.GetRice());
	}

	public void UpdateRecommendTab()
	{
		SettingRecommend();
	}

	public void UpdatePackageTab()
	{
		SettingPackageTab();
	}

	/// <summary>
	/// Re-checks each stored treasure and hides its main button once an event package goods entry
	/// exists for its CASHKIND and the account buy limit is 1 or more. Keys with no billing info
	/// are skipped.
	/// </summary>
	public void UpdateTreasureTab()
	{
		foreach(KeyValuePair<int, cTreasureInfo> treasureInfo in m_dicTresureInfoList)
		{
			PROTOCOL.COMMON.BILLING_INFO info = NrTSingleton<BillingInfoManager>.Instance.GetInfo(treasureInfo.Key);
			if(null == info)
				continue;

			// 일일 구매 제한 걸렸는지 체크
			PROTOCOL.COMMON.EVENT_PACKAGE_GOODS_INFO eventPackageGoodsInfo = NrTSingleton<EventPackageGoodsInfoManager>.Instance.GetInfo(info.CASHKIND);
			if(null != eventPackageGoodsInfo && info.ACCOUNT_BUY_LIMIT >= 1)
			{
				treasureInfo.Value.Btn_Main.gameObject.SetActive(false);
				continue;
			}
		}

		ResetDragpanel(eTabType.TT_TREASURE);
	}

	public void UpdateGeneralTab()
	{
		SortedDictionary<int, NrPrefabControlInfo> PreFabContrlList;
		// Uses the same prefab control rows as SettingGeneralTab, so every TargetName here should
		// have been stored by AddGeneralInfo.
		PreFabContrlList = NrTSingleton<TablePrefabControl>.Instance.GetList( UI_NAME, "Button_General" );

		tGeneralInfo serchInfo;
		serchInfo = new tGeneralInfo();

		foreach( NrPrefabControlInfo PrefabControlInfo in PreFabContrlList.Values)
		{
			serchInfo = GetGeneralInfo(PrefabControlInfo.TargetName);
			// A name with no stored entry comes back as an empty struct whose fields are all null,
			// and this check skips it.
			if(null == serchInfo.Trans_Scouted)
				continue;

			// The Scouted marker mirrors ownership from the territory, so a general bought while
			// the shop is open shows once this runs again.
			serchInfo.Trans_Scouted.gameObject.SetActive(IsHaveGeneral(PrefabControlInfo.TargetKind));

			if(GameDef.IsDisposableGeneral(PrefabControlInfo.TargetKind))
			{
				string Name = string.Empty;
				string Desc = string.Empty;

				// For single-use generals, the condition text puts the current count into param1
				// and the LIMIT_CONQUEST_KING constant's first PARAM into param2. If that constant
				// is missing, Desc stays empty and the label is cleared.
				Name = NTextManager.Instance.GetText("Interface", 2290);
				BaseTable.NrSiegeConstant Info = NrTSingleton<BaseTable.TableSiegeConstant>.Instance.Get("LIMIT_CONQUEST_KING");
				if( null != Info )
				{
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref Desc, Name
						, "param1", NrTSingleton<CTerritory>.Instance.GetDisposableGeneralCount(PrefabControlInfo.TargetKind)
						, "param2", Info.PARAM[0]);
				}

				serchInfo.Label_QuestCondition.text = Desc;
			}
		}
	}

	/// <summary>
	/// For each prefab control row, finds the template named PrefabName under the general panel and
	/// clones it under the same parent as ObjectName. It binds the clone's controls, fills in name,
	/// portrait, costs and condition text, stores the result by TargetName, and then removes the
	/// template.
	/// </summary>
	private void SettingGeneralTab()
	{
		SortedDictionary<int, NrPrefabControlInfo> PreFabContrlList;
		PreFabContrlList = NrTSingleton<TablePrefabControl>.Instance.GetList( UI_NAME, "Button_General" );

		Transform TransformInfoReference = null;
		Transform TransformInfoCheck = null;
		Transform TransformCheckReource = null;

		BaseTable.NrUnitInfo UnitInfo = null;

		foreach( NrPrefabControlInfo PrefabControlInfo in PreFabContrlList.Values)
		{
			// A row whose PrefabName has no child under the general panel is skipped without a
			// clone.
			TransformInfoReference = m_Trans_DragPanel[(int)eTabType.TT_GENERAL].FindChild( PrefabControlInfo.PrefabName ); // 레퍼런스 가져옴!
			if(null == TransformInfoReference )
				continue;

			// The clone keeps the template's parent and local scale, the same as CopyObject does
			// for the other tabs.
			TransformInfoCheck = Instantiate( TransformInfoReference ) as Transform;
			TransformInfoCheck.name = PrefabControlInfo.ObjectName;
			TransformInfoCheck.parent = TransformInfoReference.parent;
			TransformInfoCheck.localScale = TransformInfoReference.localScale;

			// The name is read from the level-1 PvP unit info for the target kind.
			UnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get( PrefabControlInfo.TargetKind, 1, BaseTable.NrUnitInfoType.PVP );

			tGeneralInfo serchInfo;
			serchInfo = new tGeneralInfo();

            BindControl<UILabel>(TransformInfoCheck, ref serchInfo.Label_Name, "Label_Name");
            BindControl<UISprite>(TransformInfoCheck, ref serchInfo.Sprite_Face, "Sprite_body");
            BindControl<UISprite>(TransformInfoCheck, ref serchInfo.Sprite_body2, "Sprite_body2");
			BindControl<UILabel>(TransformInfoCheck, ref serchInfo.Label_QuestCondition, "Label_QuestConditon");
            BindControl<Transform>(TransformInfoCheck, ref serchInfo.Trans_Scouted, "Scouted");
			TransformCheckReource = TransformInfoCheck.FindChild( "Resource" );
            BindControl<UILabel>(TransformCheckReource, ref serchInfo.Label_Cost, "Label_Cost");
            BindControl<UIButtonEx>(TransformInfoCheck, ref serchInfo.Button_Help, "Button_Help");
            // The main button is bound by the clone's own name, which was just set to ObjectName,
            // so the two must agree in the prefab.
            BindControl<UIButtonEx>(TransformInfoCheck, ref serchInfo.Button_Main, TransformInfoCheck.name);
            // Resource_Exploit holds its own Label_Cost, separate from the cash cost under
            // Resource.
            BindControl<UILabel>(TransformInfoCheck.Find("Resource_Exploit"), ref serchInfo.Label_ExploitCost, "Label_Cost");
            BindControl<UILabel>(TransformInfoCheck, ref serchInfo.Label_Bonus, "Label_Bonus");

			// button Event
			BindEvent(serchInfo.Button_Main, OnClick_GeneralBuy );

            serchInfo.Trans_ExploitCost = TransformInfoCheck.Find("Resource_Exploit");

			// 내용 세팅
			serchInfo.Label_Name.text = NTextManager.Instance.GetText(UnitInfo.NameLangType, UnitInfo.NameLangIDX);

			// 초상화 이미지
			BaseTable.NrPvpUnitBasicInfo PvPUnitBasicInfo = NrTSingleton<BaseTable.TablePvpUnitBasicInfo>.Instance.Get( PrefabControlInfo.TargetKind );
			if( null == PvPUnitBasicInfo )
			{
				Debug.LogError( string.Format( "UnitBasicInfo Not Find : {0}", PrefabControlInfo.TargetKind ) );
				// This return ends the whole build, not just this row. Later rows are not created,
				// and the template removal and panel reset after the loop are skipped. The same
				// happens at the store lookup below.
				return;
			}

			// 병종에따라서 서버에 보내는 char type 다름
			string atlasAddress = string.Format( "ArtResources/UI/{0}", PvPUnitBasicInfo.m_strPot_Image );
			GameObject originalAtlasRes = TsLoaderManager.Instance.Load_Object( atlasAddress, TsLoadRequest.LoadType.None );

			if( null != originalAtlasRes )
			{
				UIAtlas kAtlas = originalAtlasRes.GetComponent<UIAtlas>();
				if( null != kAtlas )
				{
					serchInfo.Sprite_Face.atlas = kAtlas;
					serchInfo.Sprite_body2.atlas = kAtlas;

					// The atlas is loaded from ArtResources/UI plus the image path, and the sprite
					// name is only the file part of it. For example, "Portrait/Gen01" loads
					// "ArtResources/UI/Portrait/Gen01" and uses sprite "Gen01".
					atlasAddress = string.Format( "{0}", System.IO.Path.GetFileName(PvPUnitBasicInfo.m_strPot_Image) );
					serchInfo.Sprite_Face.spriteName = atlasAddress;
					serchInfo.Sprite_body2.spriteName = atlasAddress;
				}
			}

			// 비용
			NrStoreGeneral info = NrTSingleton<TableStoreGeneral>.Instance.Get(PrefabControlInfo.TargetKind);
			if( null == info )
			{
				Debug.LogError(string.Format("NrStoreGeneral Not Find : {0}", PrefabControlInfo.TargetKind));
				return;
			}
			// The cash price comes from the store table's NEED_CASH, formatted with group
			// separators.
			serchInfo.Label_Cost.text = string.Format("{0:N0}", info.NEED_CASH);

			// 일회성 장군은 퀘스트 타입이 없기 때문에 보여줄 필요 없음

			serchInfo.Label_QuestCondition.gameObject.SetActive( !GameDef.IsDisposableGeneral(PrefabControlInfo.TargetKind) );
			// The exploit cost block appears only when NEED_EXPLOIT is above 0. Its label is
			// filled either way.
			serchInfo.Trans_ExploitCost.gameObject.SetActive( info.NEED_EXPLOIT > 0 );
			serchInfo.Label_ExploitCost.text	= info.NEED_EXPLOIT.ToString("n0");

			// 신규 장군 구매시 추가되는 공적치
			serchInfo.Label_Bonus.gameObject.SetActive( info.BONUS_EXPLOIT > 0 && !IsHaveGeneral(PrefabControlInfo.TargetKind));
			serchInfo.Label_Bonus.text			= info.BONUS_EXPLOIT.ToString("n0");

			// 보정치가 적혀 있을경우
			string sName = string.Empty;
			string sDesc = string.Empty;

			if(GameDef.IsDisposableGeneral(PrefabControlInfo.TargetKind))
			{
				sName = NTextManager.Instance.GetText("Interface", 2290);
				BaseTable.NrSiegeConstant Info = NrTSingleton<BaseTable.TableSiegeConstant>.Instance.Get("LIMIT_CONQUEST_KING");
				if( null != Info )
				{
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sDesc, sName
						, "param1", NrTSingleton<CTerritory>.Instance.GetDisposableGeneralCount(PrefabControlInfo.TargetKind)
						, "param2", Info.PARAM[0]);
				}
				serchInfo.Label_QuestCondition.text = sDesc;
			}
			else
			{
				// 부대 미션
				int nMissionIndex, nMissionTargetCnt;
				// Normal generals show a unit-mission condition: param1 is the nation text keyed
				// by m_i32Text_Nation, and param2 is the mission target count from the quest
				// manager.
				NrTSingleton<QuestManager>.Instance.GetQuestRewardGeneralInfo( PrefabControlInfo.TargetKind, out nMissionIndex, out nMissionTargetCnt, BaseTable.NrUnitInfoType.PVP );

				sName = NTextManager.Instance.GetText("Interface", 1421);
				string sConditionName = NTextManager.Instance.GetText("Pvp", PvPUnitBasicInfo.m_i32Text_Nation.ToString());
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sDesc, sName
					, "param1", sConditionName
					, "param2", nMissionTargetCnt);

				serchInfo.Label_QuestCondition.text = sDesc;
			}

			// 도움말 버튼
			BindEvent( serchInfo.Button_Help, OnClickHelpInfo);
			// Both buttons carry TargetKind, which OnClickHelpInfo and OnClick_GeneralBuy cast
			// back to int.
			serchInfo.Button_Help.data = PrefabControlInfo.TargetKind;
			serchInfo.Button_Main.data = PrefabControlInfo.TargetKind;

			// 초기화 끝나면 dictionary에 넣어둠
			AddGeneralInfo( PrefabControlInfo.TargetName, serchInfo );
		}

		// Only the template assigned in the final loop pass is removed. DestroyImmediate takes it
		// out before the grid reposition below.
		if(TransformInfoReference)
			DestroyImmediate( TransformInfoReference.gameObject );

		ResetDragpanel(eTabType.TT_GENERAL);
	}

	private void SettingTreasureTab()
	{
		foreach(KeyValuePair<int, cTreasureInfo> treasureInfo in m_dicTresureInfoList)
			SettingTreasureTab_Detail(treasureInfo.Key, treasureInfo.Value);
	}
	
	/// <summary>
	/// Fills one cash entry from the billing row and the buy-cash row for its CASHKIND. Both amount
	/// texts use the same System text template. Example: Mount 1000 and Mount2 100 put "1,000" in
	/// the explain label and "+" plus the templated "100" in MakeLimit2.
	/// </summary>
	private void SettingTreasureTab_Detail( int Key, cTreasureInfo uidata )
	{
		PROTOCOL.COMMON.BILLING_INFO info = NrTSingleton<BillingInfoManager>.Instance.GetInfo(Key);
		if(null == info)
			return;

		string SpriteName = string.Empty;
		string Name	 = string.Empty;

		NrBuyCashInfo BuyCashInfo = NrTSingleton<TableBuyCash>.Instance.Get(info.CASHKIND);
		if(BuyCashInfo != null)
			SpriteName = BuyCashInfo.Img;

		string GivenText = NTextManager.Instance.GetText("System", "83");
		string sOutputText = string.Empty;

		string mount	= string.Format( "{0:N0}", BuyCashInfo.Mount );
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sOutputText, GivenText, "param", mount);

		// The second label is shown only when a bonus amount exists. Otherwise only the main
		// amount is written.
		if(0 < BuyCashInfo.Mount2)
		{
			string sBonusAmount = string.Empty;

			// 보정치가 있을 경우 표시
			string sBonusText	= NTextManager.Instance.GetText("System", "83");
			string sBonusMount	= string.Format( "{0:N0}", BuyCashInfo.Mount2 );
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sBonusAmount, sBonusText, "param", sBonusMount);

			uidata.Label_Explain.text = sOutputText;
			uidata.Label_MakeLimit2.text = string.Format("+{0}", sBonusAmount);
			uidata.Label_Explain.gameObject.SetActive(true);
			uidata.Label_MakeLimit2.gameObject.SetActive(true);
		}
		else
		{
			uidata.Label_Explain.text = sOutputText;
			uidata.Label_MakeLimit2.gameObject.SetActive(true);
			uidata.Label_MakeLimit2.gameObject.SetActive(false);
		}

		// TITLE_TYPE is converted with TKString.NEWString before being used as the text table
		// name.
		string strTitleType = TKString.NEWString( info.TITLE_TYPE );
		Name = NTextManager.Instance.GetText(strTitleType, info.TITLE_IDX);

		uidata.Label_Name.text = Name;

		// N2 keeps two decimals, and the trailing "[-]" is the NGUI tag that ends a colour span.
		// Example: 4.99 shows as "4.99[-]".
		uidata.Label_Cost.text			= string.Format("{0:N2}[-]", info.AND_COST);
		// The currency icon is fixed by name, replacing whatever the Resource icon sprite held.
		uidata.Sprite_Icon.spriteName	= "Icon_Won";
		uidata.Sprite_body.spriteName	= SpriteName;
		uidata.Sprite_body2.spriteName	= SpriteName;

		NrHelpInfoCash HelpInfoCash = NrTSingleton<TableHelpInfoCash>.Instance.Get(info.CASHKIND);
		// The help button appears only when a cash help row exists for the CASHKIND, matching what
		// OnClick_BuyTresure_Help opens.
		bool bGetHelpInfo = (HelpInfoCash != null) ? true : false;
		uidata.Btn_Help.gameObject.SetActive( bGetHelpInfo );

		// Zero VIP experience hides the VIP block, and any positive value shows it with the
		// amount.
		uidata.Set_Label_VipExp( info.VIP_EXP );
	}

	private void SettingExploitBoostTab()
	{
		foreach(KeyValuePair<int, cExploitBoostInfo> exploitBoostInfo in m_dicExploitBoostInfoList)
			SettingExploitBoostTab_Datail(exploitBoostInfo.Key, exploitBoostInfo.Value);

		ResetDragpanel(eTabType.TT_EXPLOITBOOST);
	}

	/// <summary>
	/// Win boosts (type 1) show "+{winexploit}pt" with wincount as the explain parameter. Day
	/// boosts (type 2) show "+{dayexploitrate}%" with daycount. Example: winexploit 50 and wincount
	/// 10 give "+50pt" and "10". Other types leave both texts empty.
	/// </summary>
	private void SettingExploitBoostTab_Datail( int Key, cExploitBoostInfo uidata )
	{
		BaseTable.NrExploitBoostInfo info = NrTSingleton<BaseTable.TableExploitBoost>.Instance.Get(Key);

		string sCost	= string.Empty;
		string sBonus	= string.Empty;
		string sCount	= string.Empty;

		sCost = string.Format("{0:N2}[-]", info.cashvalue_and);
		if( 1 == info.boosttype )
		{
			sBonus	= string.Format("+{0}pt", info.winexploit);
			sCount	= string.Format("{0}", info.wincount);
		}
		else if( 2 == info.boosttype )
		{
			sBonus	= string.Format("+{0}%", info.dayexploitrate);
			sCount	= string.Format("{0}", info.daycount);
		}

		// The title and explain texts come from the text types and keys stored in the boost row.
		uidata.Label_Name.text = NTextManager.Instance.GetText(info.titletype, info.titlekey);

		uidata.Label_Explain.text			= GlobalFunc.Get_TextMsg(info.explaintype, info.explainkey, "param", sCount);
		uidata.Label_RewardExplain.text		= sBonus;
		uidata.Label_Cost.text				= sCost;

		int nVipExp = 0;
		// VIP experience is read from billing info under the same key. With no billing row it
		// stays 0 and the VIP block is hidden.
		PROTOCOL.COMMON.BILLING_INFO info2 = NrTSingleton<BillingInfoManager>.Instance.GetInfo(Key);
		if( null != info2 )
		{
			nVipExp = info2.VIP_EXP;
		}

		uidata.Set_Label_VipExp( nVipExp );
	}

	/// <summary>
	/// Public because UpdateWindow calls it after purchases too. Rows are refilled in dictionary
	/// order, and the grid keeps sibling order.
	/// </summary>
	public void SettingRuneTab()
	{
		foreach (KeyValuePair<int, cRuneInfo> RuneInfo in RuneInfoList)
			SettingRuneTab_Detail(RuneInfo.Key, RuneInfo.Value);
		ResetDragpanel(eTabType.TT_RUNES, UIGrid.Sorting.None);
	}

	private void SettingRuneTab_Detail(int kind, cRuneInfo data)
	{
		// The root is reactivated on each refill before any early return, so a row with missing
		// data still shows with its older text.
		data.SetActiveRoot(true);

		BaseTable.NrItemBasicInfo sprite_info = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(kind);
		if (null == sprite_info)
		{
			NDebug.LogError("NrRuneBasicInfo is Null! kind : " + kind);
			return;
		}

		BaseTable.NrItemBoxInfo box_info = NrTSingleton<BaseTable.TableItemBoxInfo>.Instance.Get(kind);
		if (null == box_info)
		{
			NDebug.LogError("box_info is Null! kind : " + kind);
			return;
		}

		// The box type selects which price block shows: cash boxes show Resource and exploit boxes
		// show Resource_Exploit. Other types leave both blocks as they were.
		if (box_info._type == GameDef.eITEM_BOX.CASH_BOX)
		{
			data.Trans_Resource_Cash.gameObject.SetActive(true);
			data.Trans_Resource_Exploit.gameObject.SetActive(false);
		}
		else if (box_info._type == GameDef.eITEM_BOX.EXPLOIT_BOX)
		{
			data.Trans_Resource_Cash.gameObject.SetActive(false);
			data.Trans_Resource_Exploit.gameObject.SetActive(true);
		}

		BaseTable.NrRuneStore store_info = NrTSingleton<BaseTable.TableRuneStore>.Instance.Get(kind);
		if (null == store_info)
		{
			NDebug.LogError("store_info is Null! kind : " + kind);
			return;
		}

		// Rows without a cooldown hide the free section. Example: buyTime 1000, coolTime 3600 and
		// server time 2000 give leftTime 2600, so the free marker is swapped for the time bar and
		// free text.
		data.Gameobj_Free.SetActive(store_info.coolTime > 0);
		data.Gameobj_TimeBar.SetActive(false);
		data.Label_Free_Content.gameObject.SetActive(false);
		if (store_info.coolTime > 0)
		{
			long buyTime = NrTSingleton<MyInfoManager>.Instance.GetRuneBoxBuyTime(kind);
			long leftTime = buyTime + store_info.coolTime - PublicMethod.GetServerCurTime();
			if (leftTime > 0)
			{
				data.Gameobj_Free.SetActive(false);
				data.Gameobj_TimeBar.SetActive(true);
				data.Label_Free_Content.gameObject.SetActive(true);
			}
		}

		// 보너스 활동 등급이 있을 경우 표시
		data.Label_Bonus.gameObject.SetActive(store_info.bonus_tier > 0);
		// The bonus text is always built from the Interface template with bonus_tier as param, but
		// it is shown only when the tier is above 0.
		string sbonus = NTextManager.Instance.GetText("Interface", 3030);	// 활동 등급 상+
		string sbonusKind = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sbonusKind, sbonus, "param", store_info.bonus_tier);
		data.Label_Bonus.text = sbonusKind;

		// Writes the cooldown label and bar once now, so they are correct before the throttled
		// Update refresh next runs.
		UpdateRuneCoolTime(kind, data);

		data.Label_Name.text = NTextManager.Instance.GetText(sprite_info.text_type_name, sprite_info.text_key_name);
		data.Label_Content.text = NTextManager.Instance.GetText(sprite_info.text_type_explain, sprite_info.text_key_explain);
		data.Label_Free_Content.text = NTextManager.Instance.GetText(sprite_info.text_type_explain, sprite_info.text_key_explain);

		// Both prices are written regardless of box type, and the price block chosen above decides
		// which one is seen.
		data.Label_Cash.text = string.Format("{0:N0}", store_info.cash);
		data.Label_Exploit.text = string.Format("{0:N0}", store_info.exploit);
		data.Sprite_Body.spriteName = sprite_info.icon_sprite;
		data.Sprite_Body_2.spriteName = sprite_info.icon_sprite;
	}

	/// <summary>
	/// realtimeSinceStartup value, in seconds, of the last cooldown refresh. It starts at 0, so the
	/// first visible frame after half a second of run time refreshes.
	/// </summary>
	float check_rune_coolTime = 0;

	private void UpdateRuneCoolTime()
	{
		// No work happens while the rune panel is hidden, even though the window itself is active.
		if (!m_Trans_DragPanel[(int)eTabType.TT_RUNES].gameObject.activeInHierarchy)
			return;

		//핸드폰 시간 조정해도 0.5초보다 시간차이가 많이 날 경우는 다시 계산해ㅐ준다.
		if (System.Math.Abs(check_rune_coolTime - Time.realtimeSinceStartup) < 0.5f)
			return;

		check_rune_coolTime = Time.realtimeSinceStartup;

		foreach (KeyValuePair<int, cRuneInfo> RuneInfo in RuneInfoList)
			UpdateRuneCoolTime(RuneInfo.Key, RuneInfo.Value);
	}

	/// <summary>
	/// Updates one row's cooldown text and bar only while time is left. Example: leftTime 2600 of
	/// coolTime 3600 sets the bar to about 0.72. After the time runs out, the label and bar keep
	/// their last values until SettingRuneTab swaps the time bar back to the free marker.
	/// </summary>
	private void UpdateRuneCoolTime(int kind, cRuneInfo data)
	{
		BaseTable.NrRuneStore store_info = NrTSingleton<BaseTable.TableRuneStore>.Instance.Get(kind);
		if (null == store_info)
		{
			NDebug.LogError("store_info is Null! kind : " + kind);
			return;
		}

		if (store_info.coolTime > 0)
		{
			long buyTime = NrTSingleton<MyInfoManager>.Instance.GetRuneBoxBuyTime(kind);
			long leftTime = buyTime + store_info.coolTime - PublicMethod.GetServerCurTime();
			if (leftTime > 0)
			{
				string sTime = PublicMethod.ConvertTimeShortString((int)leftTime, true);
				data.Label_CoolTime.text = sTime;
				data.Slider_CoolTime.value = (float)leftTime / (float)store_info.coolTime;
			}
		}
	}

	/// <summary>
	/// Runs only from Init. The grid then sorts Alphabetic by the renamed clones.
	/// </summary>
	private void SettingRouletteTab()
	{
		foreach (KeyValuePair<int, cRouletteInfo> RouletteInfo in RouletteInfoList)
			SettingRouletteTab_Detail(RouletteInfo.Key, RouletteInfo.Value);
		ResetDragpanel(eTabType.TT_ROULETTE);
	}

	/// <summary>
	/// Prefixes the clone name with the table sort value so the Alphabetic grid follows it.
	/// Example: sort 2 on "7_BuySpinTicketButton" gives "2_7_BuySpinTicketButton". Each call adds
	/// another prefix.
	/// </summary>
	private void SettingRouletteTab_Detail(int kind, cRouletteInfo data)
	{
		data.SetActiveRoot(true);

		BaseTable.NrMarketRoulette markey_info = NrTSingleton<BaseTable.TableMarketRoulette>.Instance.Get(kind);
		if (null == markey_info)
		{
			NDebug.LogError("TableMarketRoulette is Null! kind:{0} ", kind);
			return;
		}

		// The icon comes from the item basic info of the ticket item the roulette row points to.
		BaseTable.NrItemBasicInfo item_info = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(markey_info.itemKind);
		if (null == item_info)
		{
			NDebug.LogError("TableItemBasicInfo is Null! kind:{0} ", markey_info.itemKind);
			return;
		}

		string name = string.Empty;
		string desc = string.Empty;
		GameObject go = data.Trans_Root.gameObject;
		go.name = string.Format("{0}_{1}", markey_info.sort, go.name);

		data.Label_Name.text = NTextManager.Instance.GetText(markey_info.titleType, markey_info.titleKey);

		name = NTextManager.Instance.GetText(markey_info.explainType, markey_info.explainKey);
		// The ticket count goes into the explain template's "param" slot.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref desc, name, "param", markey_info.count);

		data.Label_Num.text = desc;

		// The cost is written without grouping or decimals.
		data.Label_Cost.text = markey_info.costCash.ToString();

		StringBuilder atlasAddress = new StringBuilder(string.Format("ArtResources/UI/{0}", item_info.icon_atlas));
		GameObject originalAtlasRes = TsLoaderManager.Instance.Load_Object(atlasAddress.ToString(), TsLoadRequest.LoadType.None);
		// A missing atlas clears the body sprite and returns, leaving the bonus label in whatever
		// state it already had.
		if (null == originalAtlasRes)
		{
			NDebug.LogError(string.Format("[PvP_BuildSelecctDlg SettingRouletteTab_Detail] 해당 아틀라스가 없습니다. atlas:{0}", atlasAddress.ToString()));
			data.Spr_body.spriteName = string.Empty;
			return;
		}

		UIAtlas kAtlas = originalAtlasRes.GetComponent<UIAtlas>();
		if (null == kAtlas)
		{
			NDebug.LogError(string.Format("[PvP_BuildSelecctDlg SettingRouletteTab_Detail] 해당 아틀라스가 없습니다. atlas:{0}", atlasAddress.ToString()));
			data.Spr_body.spriteName = string.Empty;
			return;
		}

		data.Spr_body.atlas = kAtlas;
		data.Spr_body.spriteName = item_info.icon_sprite;

		// The bonus icon reuses the body's atlas and sprite, and its label reads like "+ 2" for a
		// bonus_count of 2.
		if (markey_info.bonus_count > 0)
		{
			data.Spr_Bonus.atlas = kAtlas;
			data.Spr_Bonus.spriteName = item_info.icon_sprite;
			data.Label_Bonus.text = string.Format("+ {0}", markey_info.bonus_count);
			data.Label_Bonus.gameObject.SetActive(true);
		}
		else
		{
			data.Label_Bonus.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Refills every package clone and then re-lays out the grid, so clones hidden as unique
	/// collapse out of the layout.
	/// </summary>
	private void SettingPackageTab()
	{
		foreach(KeyValuePair<int, cPackageInfo> packageInfo in m_dicPackageInfoList)
			SettingPackageTab_Detail(packageInfo.Key, packageInfo.Value);

		ResetDragpanel(eTabType.TT_PACKAGE);
	}

	private void SettingPackageTab_Detail( int Key, cPackageInfo uidata )
	{
		// Packages reported by Check_Unique are hidden entirely. The check repeats on each refill,
		// so a hidden package shows again once the check returns false.
		if(NrTSingleton<StorePackageManager>.Instance.Check_Unique(Key))
		{
			uidata.SetActiveRoot(false);
			return;
		}

		uidata.SetActiveRoot(true);

		BaseTable.NrShopPackageInfo packageInfo = NrTSingleton<BaseTable.TableShopPackage>.Instance.Get(Key);
		if(null == packageInfo)
		{
			NDebug.LogError("NrShopPackageInfo is null");
			return;
		}

		string Cost		= string.Empty;
		// Same price format as treasures: two decimals followed by the NGUI colour-end tag.
		Cost = string.Format("{0:N2}[-]",packageInfo.cashvalue_and);

		uidata.Sprite_body.spriteName	= packageInfo.sprite_name;
		uidata.Label_Name.text			= NTextManager.Instance.GetText(packageInfo.title_type, packageInfo.title_key);
		uidata.Label_Explain.text		= NTextManager.Instance.GetText(packageInfo.explain_type, packageInfo.explain_key);
		uidata.Label_Cost.text			= Cost;

		int nVipExp = 0;
		PROTOCOL.COMMON.BILLING_INFO info2 = NrTSingleton<BillingInfoManager>.Instance.GetInfo(Key);
		if( null != info2 )
		{
			nVipExp = info2.VIP_EXP;
		}

		uidata.Set_Label_VipExp( nVipExp );
	}

	/// <summary>
	/// Dispatches each recommend entry by the item type its holder constructor stored. The cast
	/// always matches the switch case for that reason. Get_Key returns the item kind passed to
	/// Set_Kind, not the recommend table key.
	/// </summary>
	public void SettingRecommend()
	{
		foreach(KeyValuePair<int, cCommonInfo> kRecommendInfo in m_dicRecommendInfoList )
		{
			switch( (BillingManager.eITEM_TYPE)kRecommendInfo.Value.Get_ItemType() )
			{
				case BillingManager.eITEM_TYPE.IT_CASH:
					SettingTreasureTab_Detail( kRecommendInfo.Value.Get_Key(), (cTreasureInfo)kRecommendInfo.Value );
					break;
				case BillingManager.eITEM_TYPE.IT_EXPLOITBOOST:
					SettingExploitBoostTab_Datail( kRecommendInfo.Value.Get_Key(), (cExploitBoostInfo)kRecommendInfo.Value );
					break;
				case BillingManager.eITEM_TYPE.IT_PACKAGE:
					SettingPackageTab_Detail( kRecommendInfo.Value.Get_Key(), (cPackageInfo)kRecommendInfo.Value );
					break;
			}
		}

		ResetDragpanel(eTabType.TT_RECOMMEND);
	}

	public void OnClick_BuyRune()
	{
		// The kind comes from the pressed button's data, as set by SetBtnData.
		UIButtonEx uiButton = (UIButtonEx)UIButton.current;
		int kind = (int)uiButton.data;
		BaseTable.NrItemBoxInfo box_info = NrTSingleton<BaseTable.TableItemBoxInfo>.Instance.Get(kind);
		if (null == box_info)
			return;

		BaseTable.NrRuneStore store_info = NrTSingleton<BaseTable.TableRuneStore>.Instance.Get(kind);
		if (null == store_info)
			return;

		long buyTime = NrTSingleton<MyInfoManager>.Instance.GetRuneBoxBuyTime(kind);
		// buyTime plus coolTime minus server time is the remaining cooldown. A value of 0 or less
		// means it has elapsed.
		long leftTime = buyTime + store_info.coolTime - PublicMethod.GetServerCurTime();
		// 쿨타임이 있지만 아직 쿨타임이 남은 경우에만 적용함. 혹은 쿨타임이 없는 경우
		if (store_info.coolTime > 0)
		{
			// With a cooldown set and already elapsed, no currency check runs and the request goes
			// straight on. Example: coolTime 3600 and leftTime -5 skip to the duplicate-click
			// guard.
			if (leftTime > 0)
			{
				// 현금 구매인 경우
				if (box_info._type == GameDef.eITEM_BOX.CASH_BOX)
				{
					// Cash boxes compare the user's Cash with the store price. Exploit boxes
					// compare Exploit with the exploit price.
					if (NrTSingleton<CUser>.Instance.Cash < store_info.cash)
					{
						GlobalFunc.SetSystemMessage(73);
						return;
					}
				}
				// 공적치 구매인 경우
				else if (box_info._type == GameDef.eITEM_BOX.EXPLOIT_BOX)
				{
					if (NrTSingleton<CUser>.Instance.Exploit < store_info.exploit)
					{
						GlobalFunc.SetSystemMessage(74);
						return;
					}
				}
			}
		}
		else
		{
			// 현금 구매인 경우
			if (box_info._type == GameDef.eITEM_BOX.CASH_BOX)
			{
				if (NrTSingleton<CUser>.Instance.Cash < store_info.cash)
				{
					GlobalFunc.SetSystemMessage(73);
					return;
				}
			}
			// 공적치 구매인 경우
			else if (box_info._type == GameDef.eITEM_BOX.EXPLOIT_BOX)
			{
				if (NrTSingleton<CUser>.Instance.Exploit < store_info.exploit)
				{
					GlobalFunc.SetSystemMessage(74);
					return;
				}
			}
		}

		// The duplicate-click guard runs only after the local checks pass, so a rejected click is
		// never counted here.
		if(NrTSingleton<PVP_ButtonManager>.Instance.Is_AlreadyClick(9))
			return;

		PROTOCOL.GAME.GS_RUNE_BUY_REQ req = new PROTOCOL.GAME.GS_RUNE_BUY_REQ();
		req.kind = kind;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_RUNE_BUY_REQ, req);
	}

	/// <summary>
	/// Sends a roulette ticket purchase. The request also carries cash and ticket counts before and
	/// after, computed locally. Example: cash 500, cost 100, tickets 3, count 5 and bonus 1 give
	/// afterCash 400 and afterTicketNum 9.
	/// </summary>
	public void OnClick_BuyRoulette()
	{
		UIButtonEx uiButton = (UIButtonEx)UIButton.current;
		int rouletteKind = (int)uiButton.data;
		BaseTable.NrMarketRoulette markey_info = NrTSingleton<BaseTable.TableMarketRoulette>.Instance.Get(rouletteKind);
		if (null == markey_info)
		{
			NDebug.LogError("TableMarketRoulette kind:{0} is null", rouletteKind);
			return;
		}

		if (NrTSingleton<PVP_ButtonManager>.Instance.Is_AlreadyClick(10))
			return;

		// The current ticket count is read from the user's roulette slot matching the row's type.
		CUser.ROULETTE_DATA rouletteData = NrTSingleton<CUser>.Instance.GetRoulette((NrRoulette.eSlotType)markey_info.type);

		PROTOCOL.GAME.GS_ROULETTE_TICKET_BUY_REQ req = new PROTOCOL.GAME.GS_ROULETTE_TICKET_BUY_REQ();
		req.uid = NrTSingleton<CUser>.Instance.UID;
		req.beforeCash = NrTSingleton<CUser>.Instance.Cash;
		req.beforeTicketNum = rouletteData.TicketNum;
		req.afterCash = NrTSingleton<CUser>.Instance.Cash - markey_info.costCash;
		req.afterTicketNum = rouletteData.TicketNum + markey_info.count + markey_info.bonus_count;
		req.itemKind = markey_info.ticketKind;

		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ROULETTE_TICKET_BUY_REQ, req);
	}

	/// <summary>
	/// Runs the package checks in order: the table row, Check_Unique, the boost purchase cap when
	/// the package includes a boost, the daily goods check, and the worker cap. Then comes the
	/// duplicate-click guard, and only then the billing purchase. Any failed step returns without
	/// buying.
	/// </summary>
	public void OnClick_BuyPackage()
	{
		UIButtonEx uiButton = (UIButtonEx)UIButton.current;

		int Key = (int)uiButton.data;

		NDebug.LogError("OnClick_BuyPackage kind : {0}", Key);

		BaseTable.NrShopPackageInfo packageInfo = NrTSingleton<BaseTable.TableShopPackage>.Instance.Get(Key);
		if(null == packageInfo)
		{
			NDebug.LogError("NrShopPackageInfo is null");
			return;
		}

		if(NrTSingleton<StorePackageManager>.Instance.Check_Unique(Key))
		{
			NDebug.LogError("this package is Unique");
			return;
		}

		// 공적치 획득량 증가 추가
		if( packageInfo.boost_kind != 0 )
		{
			BaseTable.NrExploitBoostInfo exploitBoostInfo = NrTSingleton<BaseTable.TableExploitBoost>.Instance.Get( packageInfo.boost_kind );
			if(null == exploitBoostInfo)
			{
				NDebug.LogError(string.Format("NrExploitBoostInfo is null kind : {0}", packageInfo.boost_kind));
				return;
			}

			// The cap passed on is the row's wincount for win boosts (type 1) and daycount for any
			// other type.
			int max = exploitBoostInfo.boosttype == 1 ? exploitBoostInfo.wincount : exploitBoostInfo.daycount;
			if(!NrTSingleton<ExploitBoostManager>.Instance.Can_BuyExploitBoost(exploitBoostInfo.boosttype, max))
			{
				string strMsg = string.Format("Failed! is Limit Over!");
				NDebug.LogError(string.Format("{0} : {1}", strMsg, packageInfo.boost_kind));
				GlobalFunc.SetSystemMessage(strMsg, GameDef.eSYSTEM_MESSAGE_TYPE.ERROR);
				return;
			}
		}

		// 일일 구매제한
		if(packageInfo.dailycashkind > 0 &&
			!NrTSingleton<EventPackageGoodsInfoManager>.Instance.Check_BuyPackageGood(packageInfo.dailycashkind))
		{
			return;
		}

		// 추가 일용직 고용 제한
		if(packageInfo.add_worker_count > 0)
		{
			BaseTable.NrSiegeConstant siegeInfo = NrTSingleton<BaseTable.TableSiegeConstant>.Instance.Get("PERMANENT_WORKER_MAX");
			if(null == siegeInfo)
			{
				NDebug.LogError("NrSiegeConstant is null");
				return;
			}

			// The current extra worker count is compared with the first PARAM of
			// PERMANENT_WORKER_MAX, cast to byte. Example: PARAM 3 with 3 workers already hired is
			// rejected.
			if(NrTSingleton<CTerritory>.Instance.GetAddWorkerCount() >= (byte)siegeInfo.PARAM[0])
			{
				string strMsg = string.Format("Failed! is Limit Over!");
				GlobalFunc.SetSystemMessage(strMsg, GameDef.eSYSTEM_MESSAGE_TYPE.ERROR);
				return;
			}
		}

		if( NrTSingleton<PVP_ButtonManager>.Instance.Is_AlreadyClick(8) )
			return;

		Send_BUY_PURCHASE(Key);
	}

	/// <summary>
	/// Reads the boost kind from the button, checks the buy cap the same way OnClick_BuyPackage
	/// does, and then starts the billing purchase for that kind.
	/// </summary>
	public void OnClick_BuyExploitBoost()
	{
		UIButtonEx uiButton = (UIButtonEx)UIButton.current;

		int nKind = (int)uiButton.data;

		BaseTable.NrExploitBoostInfo exploitBoostInfo = NrTSingleton<BaseTable.TableExploitBoost>.Instance.Get(nKind);
		if(null == exploitBoostInfo)
		{
			NDebug.LogError(string.Format("NrExploitBoostInfo is null kind : {0}", nKind));
			return;
		}

		int max = exploitBoostInfo.boosttype == 1 ? exploitBoostInfo.wincount : exploitBoostInfo.daycount;
		if(!NrTSingleton<ExploitBoostManager>.Instance.Can_BuyExploitBoost(exploitBoostInfo.boosttype, max))
		{
			string strMsg = string.Format("Failed! is Limit Over! {0}", nKind);
			GlobalFunc.SetSystemMessage(strMsg, GameDef.eSYSTEM_MESSAGE_TYPE.ERROR);
			return;
		}

		Send_BUY_PURCHASE(nKind);
	}

	/// <summary>
	/// Cash items go straight to billing. Items typed as packages must also pass the event goods
	/// check for the same kind.
	/// </summary>
	private void OnClick_BuyTresure()
	{
		UIButtonEx uiButton = (UIButtonEx)UIButton.current;

		int nKind = (int)uiButton.data;

		PROTOCOL.COMMON.BILLING_INFO info = NrTSingleton<BillingInfoManager>.Instance.GetInfo(nKind);
		if(null == info)
			return;

		if( info.ITEMTYPE == (int)BillingManager.eITEM_TYPE.IT_PACKAGE
			&& !NrTSingleton<EventPackageGoodsInfoManager>.Instance.Check_BuyPackageGood(nKind) )
		{
			return;
		}

		Send_BUY_PURCHASE(nKind);
	}

	public void OnClick_BuyRune_Help()
	{
	}

	public void OnClick_BuyPackage_Help()
	{
		// Shows the package title and help text in a TYPE2 message box, with its close button
		// turned off.
		UIButtonEx uiButton = (UIButtonEx)UIButton.current;
		int nKind = (int)uiButton.data;

		BaseTable.NrShopPackageInfo BillingInfo = NrTSingleton<BaseTable.TableShopPackage>.Instance.Get(nKind);
		if(null == BillingInfo)
		{
			NDebug.LogError("NrShopPackageInfo is null");
			return;
		}

		string desc = NTextManager.Instance.GetText(BillingInfo.title_type, BillingInfo.title_key);
		string temp = NTextManager.Instance.GetText(BillingInfo.help_type, BillingInfo.help_key);
		NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, null, null, desc, temp);
		NrTSingleton<MessageBox>.Instance.ActiveCloseButton(MessageBox.Type.MESSAGEBOX_TYPE2, false);
	}

	public void OnClick_BuyExploitBoost_Help()
	{
		UIButtonEx uiButton = (UIButtonEx)UIButton.current;
		int nKind = (int)uiButton.data;

		BaseTable.NrExploitBoostInfo exploitBoostInfo = NrTSingleton<BaseTable.TableExploitBoost>.Instance.Get(nKind);
		if(null == exploitBoostInfo)
		{
			NDebug.LogError(string.Format("NrExploitBoostInfo is null kind : {0}", nKind));
			return;
		}

		string desc = NTextManager.Instance.GetText(exploitBoostInfo.titletype, exploitBoostInfo.titlekey);
		string temp = NTextManager.Instance.GetText(exploitBoostInfo.helptype, exploitBoostInfo.helpkey);
		NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, null, null, desc, temp);
		NrTSingleton<MessageBox>.Instance.ActiveCloseButton(MessageBox.Type.MESSAGEBOX_TYPE2, false);
	}

	private void Send_BUY_PURCHASE(int cashkind)
	{
		// Every shop purchase path here uses BT_SELF.
		BillingManager.Instance.PurchaseItem(cashkind, BillingManager.eBillingType.BT_SELF);
	}

	private void OnClick_BuyTresure_Help()
	{
		// A help button with no data assigned is ignored instead of being cast.
		if(((UIButtonEx)UIButton.current).data == null)
			return;

		int nKind = (int)((UIButtonEx)UIButton.current).data;

		HelpInfoCashDlg kHelpInfoCashDlg = UIFormManager.Instance.GetUIForm<HelpInfoCashDlg>("Help_Unit", "UI Root (2D)");
		kHelpInfoCashDlg.Initialize(nKind);
		kHelpInfoCashDlg.Open();
	}

	// 병과별 보유여부
	private bool IsHaveGeneral(int iKind)
	{
		return NrTSingleton<CTerritory>.Instance.existGeneral(iKind);
	}

	// Dictionary
	private void AddGeneralInfo(string strKey, tGeneralInfo info)
	{
		// First insert wins. A later duplicate name is dropped, and that clone gets no refresh
		// from UpdateGeneralTab.
		if (!m_GeneralInfoList.ContainsKey(strKey))
		{
			m_GeneralInfoList.Add(strKey, info);
		}
	}

	private tGeneralInfo GetGeneralInfo(string strKey)
	{
		// Returns a default struct with every field null on a miss. Callers must test a field, as
		// UpdateGeneralTab does with Trans_Scouted.
		tGeneralInfo info;
		info = new tGeneralInfo();
		if (m_GeneralInfoList.ContainsKey(strKey))
		{
			info = m_GeneralInfoList[strKey];
		}

		return info;
	}

	private void OnClick_Exploit()
	{
		// Switches tabs without calling ResetDragpanel, unlike the tab button handlers.
		SetCurrTab( eTabType.TT_EXPLOITBOOST );
	}

	private void OnClickHelpInfo()
	{
		UIButtonEx uiButton = (UIButtonEx)UIButton.current;
		int nKind = (int)uiButton.data;

		NrTSingleton<HelpUnitUIManager>.Instance.ShowUI(nKind, BaseTable.NrUnitInfoType.PVP);
	}

	private void OnClickWin_Cash()
	{
		SetCurrTab( eTabType.TT_TREASURE );
	}

	private void OnClick_GeneralBuy()
	{
		// Plays the general's voice on the button first, so the clip sounds even when the purchase
		// is then refused. Example: code "abc" plays "CHAR/abc_vox_choice_01".
		UIButtonEx uiButton = (UIButtonEx)UIButton.current;
		int nKind = (int)uiButton.data;

		BaseTable.NrPvpUnitBasicInfo PvPUnitBasicInfo = NrTSingleton<BaseTable.TablePvpUnitBasicInfo>.Instance.Get( nKind );
		if( null == PvPUnitBasicInfo )
		{
			return;
		}

		AudioManager.Instance.PlayUI( uiButton.gameObject, string.Format("CHAR/{0}_vox_choice_01", PvPUnitBasicInfo.m_strCode), AudioManager.ePlayType.FORCE );

		// 보유하고 있는 장군이면 패스~
		if( IsHaveGeneral( nKind ) )
		{
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("PVP", "515"), GameDef.eSYSTEM_MESSAGE_TYPE.ERROR );
			return;
		}

		NrStoreGeneral info = NrTSingleton<TableStoreGeneral>.Instance.Get(nKind);
		if( null == info )
		{
			Debug.LogError(string.Format("NrStoreGeneral Not Find : {0}", nKind));
			return;
		}

		int nCost = info.NEED_CASH;

		string sData = string.Format("{0}", nKind);
		string sCaption = NTextManager.Instance.GetText("Interface", "178");

		string sName = string.Empty;
		string sConditionName = string.Empty;
		// Single-use generals get a cash confirmation box whose user data is the kind as text. Any
		// other general opens StoreSelectedGeneralDlg for that kind.
		if(GameDef.IsDisposableGeneral(nKind))
		{
			sName = NTextManager.Instance.GetText("Interface", 2291);
			BaseTable.NrSiegeConstant Info = NrTSingleton<BaseTable.TableSiegeConstant>.Instance.Get("LIMIT_CONQUEST_KING");
			if( null != Info )
			{
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sConditionName, sName
					, "param1", NrTSingleton<CTerritory>.Instance.GetDisposableGeneralCount(nKind)
					, "param2", Info.PARAM[0]);
			}
			// The OK button calls OnClick_GeneralBuy_OK, which parses sData back into the kind.
			NrTSingleton<MessageBox>.Instance.SetCashMessage(new ButtnEventDelegate(OnClick_GeneralBuy_OK), null, sCaption, sConditionName, nCost, sData);
		}
		else
		{
			StoreSelectedGeneralDlg kDlg = UIFormManager.Instance.GetUIForm<StoreSelectedGeneralDlg>(StoreSelectedGeneralDlg.FORM_NAME);

			if (kDlg != null)
			{
				kDlg.SetKind(nKind);
				kDlg.Open();
			}
		}
	}

	/// <summary>
	/// Confirms a single-use general purchase. The kind is parsed from the message box data with
	/// int.Parse, so the data must be numeric text. Cash is checked against NEED_CASH before the
	/// request is sent.
	/// </summary>
	private void OnClick_GeneralBuy_OK(string strUserData)
	{
		int nKind = int.Parse(strUserData);

		NrStoreGeneral info = NrTSingleton<TableStoreGeneral>.Instance.Get(nKind);
		if( null == info )
		{
			Debug.LogError(string.Format("NrStoreGeneral Not Find : {0}", nKind));
			return;
		}

		if(NrTSingleton<CUser>.Instance.Cash < info.NEED_CASH)
		{
			// When cash is short, master level 100 and above gets a message box whose button moves
			// to the treasure tab. Lower levels get a PVP text system message.
			if(NrTSingleton<CUser>.Instance.MasterLevel >= 100)
			{
				string sDesc	= NTextManager.Instance.GetText("System", "357");
				string sCaption	= NTextManager.Instance.GetText("System", "18");
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, OnClickMoveCashShap, null, sDesc, sCaption);
			}
			else
			{
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("PVP", 624));
			}

			return;
		}
		
		PROTOCOL.GAME.GS_DISPOSABLE_GENERAL_BUY_REQ req = new PROTOCOL.GAME.GS_DISPOSABLE_GENERAL_BUY_REQ();
		req.kind = nKind;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_DISPOSABLE_GENERAL_BUY_REQ, req);
	}

	private void OnClickTab_General()
	{
		// Shows the tab and repositions it at once, without the end-of-frame wait that Open uses.
		SetCurrTab(eTabType.TT_GENERAL);

		ResetDragpanel(eTabType.TT_GENERAL);
	}


	private void OnClickTab_Treasure()
	{
		SetCurrTab(eTabType.TT_TREASURE);

		ResetDragpanel(eTabType.TT_TREASURE);
	}

	private void OnClickTab_ExploitBoost()
	{
		SetCurrTab(eTabType.TT_EXPLOITBOOST);

		ResetDragpanel(eTabType.TT_EXPLOITBOOST);
	}

	private void OnClickTab_Package()
	{
		SetCurrTab(eTabType.TT_PACKAGE);

		ResetDragpanel(eTabType.TT_PACKAGE);
	}

	private void OnClickTab_Recommend()
	{
		SetCurrTab(eTabType.TT_RECOMMEND);

		ResetDragpanel(eTabType.TT_RECOMMEND);
	}

	private void OnClickTab_Runes()
	{
		SetCurrTab(eTabType.TT_RUNES);

		// Runes keep sibling order, so None is passed here just as in SettingRuneTab.
		ResetDragpanel(eTabType.TT_RUNES, UIGrid.Sorting.None);
	}

	private void OnClickTab_Roulette()
	{
		SetCurrTab(eTabType.TT_ROULETTE);

		ResetDragpanel(eTabType.TT_ROULETTE);
	}

	private void OnClickMoveCashShap(string strUserData)
	{
		// The user data from the message box is ignored, and only the tab switch happens.
		SetCurrTab(eTabType.TT_TREASURE);
	}

	/// <summary>
	/// Progress is measured within the current level. Example: level 3 needs 1000, level 4 needs
	/// 2500 and VipExp is 1600. That gives need 1500, gain 600, a bar at 0.4 and the label
	/// "600/1,500". With no next-level row, need is 0 or below, the bar stays 1 and the MAX label
	/// replaces the counter.
	/// </summary>
	public void UpdateVipInfo()
	{
		int nVipLevel = NrTSingleton<CUser>.Instance.GetVipLevel();

		_sbTemp.Length = 0;
		_sbTemp.AppendFormat("Lv.{0:N0}", nVipLevel);
		m_tWinInfo.Label_VipLevel.text = _sbTemp.ToString();

		int nVipExp = NrTSingleton<CUser>.Instance.VipExp;
		int nCurLevelExp = 0;
		int nNextLevelExp = 0;

		NrVipExp curInfo = NrTSingleton<TableVipExp>.Instance.GetInfoByLevel(nVipLevel);
		if( null != curInfo )
			nCurLevelExp = curInfo.NEED_EXP;

		NrVipExp nextInfo = NrTSingleton<TableVipExp>.Instance.GetInfoByLevel(nVipLevel + 1);
		if( null != nextInfo )
			nNextLevelExp = nextInfo.NEED_EXP;

		int nNeedExp = nNextLevelExp - nCurLevelExp;
		int nGainExp = nVipExp - nCurLevelExp;

		float fRate = 1f;
		if( 0 < nNeedExp )
			fRate = (float)nGainExp / (float)nNeedExp;

		m_tWinInfo.Slider_VipExp.value = fRate;

		_sbTemp.Length = 0;
		_sbTemp.AppendFormat("{0:N0}/{1:N0}", nGainExp, nNeedExp);
		m_tWinInfo.Label_VipExp.text = _sbTemp.ToString();

		// 최대 레벨이면 MAX 표시
		bool bHasNextLevel = 0 < nNeedExp;
		m_tWinInfo.Label_VipExp.gameObject.SetActive( bHasNextLevel );
		m_tWinInfo.Label_VipExpMax.gameObject.SetActive( !bHasNextLevel );
	}

	private void OnClickVipInfo()
	{
		UIFormManager.Instance.OpenUIForm<VipInfoDlg>("VipInfo", TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

	/// <summary>
	/// Fixed top-of-window controls, filled once by BindUIControls and read by UpdateUserPoint and
	/// UpdateVipInfo.
	/// </summary>
	struct tWinInfo
	{
		// ------
		// Top
		// ----
		public Transform Trans_TopRight;
		public UIButtonEx Button_Close;
		
		// Exploit
		public UILabel Label_Exploit;
		public UIButton Button_Exploit;
		
		// Cash
		public UILabel Label_Cash;
		public UIButton Button_Cash;

		// Resource
		public UILabel Label_Gold;

		public UILabel Label_BuyCash;
		public UILabel Label_BuyMoney;
		public UILabel Label_BuyLimitMoney;

		// Vip
		public UILabel Label_VipLevel;
		public UISlider Slider_VipExp;
		public UIButton Button_VipInfo;

		public UILabel Label_VipExp;
		public UILabel Label_VipExpMax;
	}

	/// <summary>
	/// Both fields point at the same checkbox child: the toggle carries on/off state for
	/// SetCurrTab, and the button carries the click event.
	/// </summary>
	struct tTabInfo
	{
		public UIToggle Toggle_Tab;
		public UIButtonEx Button_Tab;
	}

	/// <summary>
	/// Controls of one general clone. It is a struct, so GetGeneralInfo returns copies, and
	/// changing a copy's fields does not touch the stored entry.
	/// </summary>
	struct tGeneralInfo
	{
		public UILabel		Label_Name;
		public UILabel		Label_Cost;
		public UILabel		Label_QuestCondition;
		public UISprite		Sprite_Face;
		public UISprite		Sprite_body2;
		public Transform	Trans_Scouted;
		public UIButtonEx	Button_Main;
		public UIButtonEx	Button_Help;
        public Transform    Trans_ExploitCost;
		public UILabel		Label_ExploitCost;
		public UILabel		Label_Bonus;
	}

	struct tTreasureInfo
	{

		public UILabel		Lable_MakeLimit1;
		public UILabel		Lable_MakeLimit2;
		public UILabel		Label_Cost;
		public UILabel		Label_Name;

		public UISprite		Sprite_Icon;
		public UISprite		Sprite_body;
		public UISprite		Sprite_body2;

		public UIButtonEx	Button_Main;
		public UIButtonEx	Button_Help;
	}

	struct tBtnRecommandData
	{
		public int i32RecommandKind;
		public int i32ItemType;
		public int i32Kind;
	}

	/// <summary>
	/// Shared holder for treasure, boost and package clones. The constructor binds controls by
	/// fixed child names under the clone root. Btn_Main is bound by the root's own name, so clone
	/// names must match a child name.
	/// </summary>
	class cCommonInfo
	{
		public int Item_Type;
		public int Key;

		public Transform	Trans_Root;

		public UILabel		Label_Name;
		public UILabel		Label_Explain;
		public UILabel		Label_Cost;

		public UIButtonEx Btn_Main;
		public UIButtonEx Btn_Help;

		public Transform	Trans_Vip;
		public UILabel		Label_VipExp;

		public cCommonInfo( Transform a_TransRoot )
		{
			Trans_Root = a_TransRoot;

            BindControl<UIButtonEx>(a_TransRoot, ref Btn_Main, a_TransRoot.name);
            BindControl<UIButtonEx>(a_TransRoot, ref Btn_Help, "Button_Help");
			BindControl<UILabel>(a_TransRoot, ref Label_Name, "Label_Name");
			BindControl<UILabel>(a_TransRoot, ref Label_Explain, "Label_MakeLimit");

			Transform Trans_Resource = NkUtil.GetChildNoRecursive( a_TransRoot, "Resource" );
			BindControl<UILabel>(Trans_Resource,ref Label_Cost,"Label_Cost");

			// The VIP_Only child is required. Set_Label_VipExp toggles it and writes its
			// Label_VipLv.
			Trans_Vip = NkUtil.GetChildNoRecursive( a_TransRoot, "VIP_Only" );
			BindControl<UILabel>(Trans_Vip,ref Label_VipExp,"Label_VipLv");
		}

		public void SetActiveRoot( bool a_bIsActive )
		{
			Trans_Root.gameObject.SetActive( a_bIsActive );
		}

		public void Set_Kind( int a_nKind )
		{
			Key = a_nKind;
		}

		public void Set_ItemType( int a_nItemType )
		{
			Item_Type = a_nItemType;
		}

		public int Get_ItemType()
		{
			return Item_Type;
		}

		public int Get_Key()
		{
			return Key;
		}

		/// <summary>
		/// Zero or negative experience hides the VIP block, but its text is still written. Example:
		/// 150 shows the block with "150" in the Interface text's param.
		/// </summary>
		public void Set_Label_VipExp( int a_nVipExp )
		{
			bool bValue = a_nVipExp > 0? true: false;
			Trans_Vip.gameObject.SetActive( bValue );
			Label_VipExp.text = GlobalFunc.Get_TextMsg( "interface", 2995, "param", a_nVipExp.ToString() );
		}

		/// <summary>
		/// The base does nothing. Each derived holder copies the value to the main button and, when
		/// present, the help button.
		/// </summary>
		public virtual void SetBtnData( object obj_data )
		{
		}
	}

	class cExploitBoostInfo : cCommonInfo
	{
		public UILabel Label_RewardExplain;

		public cExploitBoostInfo( Transform TransRoot ) : base( TransRoot )
		{
			// The item type set here is what SettingRecommend switches on to pick the detail
			// filler and cast.
			Set_ItemType( (int)BillingManager.eITEM_TYPE.IT_EXPLOITBOOST );

			BindControl<UILabel>(TransRoot, ref Label_RewardExplain, "Label_Limit2");
			// Boost entries always show their help button, which opens
			// OnClick_BuyExploitBoost_Help.
			Btn_Help.gameObject.SetActive( true );
		}

		public override void SetBtnData( object obj_data )
		{
			// With no main button, the help button's data is not set either.
			if( null == Btn_Main )
				return;

			Btn_Main.data = obj_data;

			if( null == Btn_Help )
				return;

			Btn_Help.data = obj_data;
		}
	}

	class cTreasureInfo : cCommonInfo
	{
		public UISprite Sprite_Icon;
		public UISprite Sprite_body;
		public UISprite Sprite_body2;
		public UILabel Label_MakeLimit2;

		public cTreasureInfo( Transform TransRoot ) : base( TransRoot )
		{
			// Marked as a cash item so SettingRecommend routes it to SettingTreasureTab_Detail.
			Set_ItemType( (int)BillingManager.eITEM_TYPE.IT_CASH );

            BindControl<UISprite>(TransRoot, ref Sprite_body, "Sprite_body");
            BindControl<UISprite>(TransRoot, ref Sprite_body2, "Sprite_body2");
            BindControl<UILabel>(TransRoot, ref Label_MakeLimit2, "Label_MakeLimit2");
			Transform Trans_Resource = NkUtil.GetChildNoRecursive( TransRoot, "Resource" );
            // The icon sits under Resource. SettingTreasureTab_Detail replaces its sprite name
            // with "Icon_Won".
            BindControl<UISprite>(Trans_Resource, ref Sprite_Icon, "Sprite (Icon_Wood)");
		}

		public override void SetBtnData( object obj_data )
		{
			if( null == Btn_Main )
				return;

			Btn_Main.data = obj_data;

			if( null == Btn_Help )
				return;

			Btn_Help.data = obj_data;
		}
	}

	class cPackageInfo : cCommonInfo
	{
		public UILabel		Label_RewardExplain;
		public UISprite		Sprite_body;

		public cPackageInfo( Transform TransRoot ) : base( TransRoot )
		{
			Set_ItemType( (int)BillingManager.eITEM_TYPE.IT_PACKAGE );

            BindControl<UISprite>(TransRoot, ref Sprite_body, "Sprite_body");
            BindControl<UILabel>(TransRoot, ref Label_RewardExplain, "Label_Limit2");
			// The package reward label is hidden at construction, and nothing in this class shows
			// it again.
			Label_RewardExplain.gameObject.SetActive(false);
		}

		public override void SetBtnData( object obj_data )
		{
			if( null == Btn_Main )
				return;

			Btn_Main.data = obj_data;

			if( null == Btn_Help )
				return;

			Btn_Help.data = obj_data;
		}
	}

	/// <summary>
	/// Rune holder, separate from cCommonInfo, so recommend entries never hold runes. It keeps the
	/// price blocks, the free and time-bar cooldown parts and the bonus label for one rune clone.
	/// </summary>
	class cRuneInfo
	{
		public Transform Trans_Root;

		public UILabel Label_Name;

		public UIButtonEx Btn_Main;
		public UIButtonEx Btn_Help;

		public UILabel Label_Cash;
		public UILabel Label_Exploit;
		public UILabel Label_Content;

		public UISprite Sprite_Body;
		public UISprite Sprite_Body_2;

		public Transform Trans_Resource_Cash;
		public Transform Trans_Resource_Exploit;

		public GameObject Gameobj_Free;
		public GameObject Gameobj_TimeBar;
		public UILabel Label_CoolTime;
		public UISlider Slider_CoolTime;

		public UILabel Label_Free_Content;

		public UILabel Label_Bonus;


		public cRuneInfo(Transform TransRoot)
		{
			Trans_Root = TransRoot;

			BindControl<UIButtonEx>(TransRoot, ref Btn_Main, TransRoot.name);
            BindControl<UIButtonEx>(TransRoot, ref Btn_Help, "Button_Help");
            BindControl<UILabel>(TransRoot, ref Label_Name, "Label_Name");

			// GetChild is used here rather than GetChildNoRecursive. It is called without the
			// NoRecursive form that every other lookup in this class uses.
			Trans_Resource_Cash = NkUtil.GetChild(TransRoot, "Resource");
            BindControl<UILabel>(Trans_Resource_Cash, ref Label_Cash, "Label_Cost");
			Trans_Resource_Exploit = NkUtil.GetChild(TransRoot, "Resource_Exploit");
            BindControl<UILabel>(Trans_Resource_Exploit, ref Label_Exploit, "Label_Cost");

			Transform freeTransform = NkUtil.GetChild(TransRoot, "Resource_Free");
			// Resource_Free is turned on so the Free and TimeBar children's own active flags alone
			// decide what shows.
			freeTransform.gameObject.SetActive(true);
            BindControl<UILabel>(freeTransform, ref Label_Free_Content, "Label_Content2");
			Gameobj_Free = NkUtil.GetChildNoRecursive(freeTransform, "Free").gameObject;
			Gameobj_TimeBar = NkUtil.GetChildNoRecursive(freeTransform, "TimeBar").gameObject;
            BindControl<UILabel>(Gameobj_TimeBar.transform, ref Label_CoolTime, "Label_Time");
            BindControl<UISlider>(Gameobj_TimeBar.transform, ref Slider_CoolTime, "Sprite_Bar");

            BindControl<UILabel>(TransRoot, ref Label_Content, "Label_Content");

            BindControl<UISprite>(TransRoot, ref Sprite_Body, "Sprite_body");
            BindControl<UISprite>(TransRoot, ref Sprite_Body_2, "Sprite_body2");

            BindControl<UILabel>(TransRoot, ref Label_Bonus, "Label_Bonus");
		}

        public void SetBtnData(object obj_data)
		{
			if( null == Btn_Main )
				return;

			Btn_Main.data = obj_data;

			if( null == Btn_Help )
				return;

			Btn_Help.data = obj_data;
		}

		public void SetActiveRoot(bool active)
		{
			Trans_Root.gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// Roulette holder. Spr_Bonus is bound under Label_Bonus, so hiding that label also hides the
	/// bonus icon.
	/// </summary>
	class cRouletteInfo
	{
		public Transform Trans_Root;

		public UILabel Label_Name;

		public UIButtonEx Btn_Main;
		public UIButtonEx Btn_Help;

		public UILabel Label_Cost;
		public UILabel Label_Num;
		public UISprite	Spr_body;

		public UILabel Label_Bonus;
		public UISprite Spr_Bonus;

		public cRouletteInfo(Transform TransRoot)
		{
			Trans_Root = TransRoot;

			BindControl<UIButtonEx>(TransRoot, ref Btn_Main, TransRoot.name);
			BindControl<UIButtonEx>(TransRoot, ref Btn_Help, "Button_Help");
			BindControl<UILabel>(TransRoot, ref Label_Name, "Label_Name");
			BindControl<UILabel>(TransRoot, ref Label_Cost, "Label_Cost");
			BindControl<UILabel>(TransRoot, ref Label_Num, "Label_TicketNum");
			BindControl<UISprite>(TransRoot, ref Spr_body, "Sprite_body");

			BindControl<UILabel>(TransRoot, ref Label_Bonus, "Label_Bonus");

			BindControl<UISprite>(Label_Bonus.transform, ref Spr_Bonus, "Sprite_icon");
		}

		public void SetBtnData(object obj_data)
		{
			// The help button gets data only when a main button exists, the same as in the other
			// holders.
			if (null == Btn_Main) return;
			Btn_Main.data = obj_data;

			if (null == Btn_Help) return;
			Btn_Help.data = obj_data;
		}

		public void SetActiveRoot(bool active)
		{
			Trans_Root.gameObject.SetActive(active);
		}
	}
}
