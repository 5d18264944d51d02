/*
 * Builds and drives the action bar shown when a territory building or natural object is selected.
 * SetControl binds every action button under the grid once. SetButton, NaturalObjectSelectButton
 * or SetButtonVisit then hide all buttons and place the ones that fit the building's kind and
 * status into five fixed slots. Update runs a throttled refresh of cash prices and of the bank,
 * mill, horse and farm buttons, and keeps a tutorial arrow on whichever grid control the tutorial
 * names. Click handlers read the selection from the CTerritory singleton, check preconditions with
 * system messages, then open another form, show a MessageBox whose callback sends a request, or
 * hand work to TerritoryWorker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Teldetec.Framework.Stage;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using BaseTable;
using ValtaNix;

/// <summary>
/// Derives from UIForm, whose BindControl and BindEvent helpers wire child widgets and callbacks.
/// SetControl must run before Update or any layout method, because every root, button and label
/// field stays null until it has bound them.
/// </summary>
public class SelectBuildingDlg : UIForm
{
    /// <summary>
    /// Its panel gets clipping None, depth 3 and an adjusted clip region in SetControl, and the
    /// scroll view component itself is disabled at the end of that setup.
    /// </summary>
    UIScrollView _scrollView;       
    /// <summary>
    /// Parent of all action roots. Children are looked up by name among its direct children only,
    /// and Reposition is called on it after each layout change.
    /// </summary>
    UIGrid _grid;       

    GameObject _goUseCash;      // 캐쉬사용
    GameObject _goInfo;         // 정보
    GameObject _goExtend;       // 건설 업그레이드
    GameObject _goReinforceUnit;    // 병력근위대 강화
    GameObject _goReinforceWeapon;  // 병기근위대 강화
    GameObject _goProduceWeapon;    // 병기생산
    GameObject _goCollectCoin;    // 코인 회수
    GameObject _goGrow;    // 키우기
    GameObject _goHelp;    // 도움
    GameObject _goHarvest;    // 수확
    GameObject _goSupportUnitCondition;    // 지원군 상황
    GameObject _goGeneral;    // 장수조작
    GameObject _goProduceUnit;    // 병력 생산
    /// <summary>
    /// Root of the unit-divide action, shown by the camp layouts just before the general button.
    /// </summary>
    GameObject _goDivideUnit;
    GameObject _goProduceHorseUnit;     // 마필
    GameObject _goUseCashHorse;     // 캐쉬로 마필 구입
    GameObject _goExtendCaltrop;    // 키우기(대마방책)
    GameObject _goRechargePowder;   // 화약재장전
    GameObject _goRechargeAllPowder;   // 화약발사대 모두 재장전
    GameObject _goRepairTrap;   // 고급장애물 수리
    GameObject _goRepairAllTrap;   // 고급장애물 모두수리
    GameObject _goSave;  // 보관 하기
    GameObject _goTakeOut;  // 인출하기
    GameObject _goSaveing;  // 보관중
    GameObject _goExtendBuilding;   // 건물강화
    GameObject _goGeneralEnchant;   // 장수마법
    GameObject _goSiegeUpgrade; // 공성병기 업그레이드
    GameObject _goUseCashExtend;    // 캐쉬사용 건설, 업그레이드, 키우기, 생산
    GameObject _goStartMill; // 방아 시작
    GameObject _goCompleteMill; // 방아 시간 도착
    GameObject _goMarketTrade; // 시장 거래

	GameObject _goRemoveBuilding; // 건물 철거

    GameObject _goCashMakeHorse;    // 마필즉시완
    GameObject _goMakeHorse;    // 마필 만들기

	GameObject _goFarmAccelerate; // 농부 수확 연속 가속

	/// <summary>
	/// Each UIButtonEx is the Sprite_BtnFrame child of its action root and gets its click callback
	/// in SetControl. Several of them share one handler.
	/// </summary>
	UIButtonEx _buttonUseCash;
    UIButtonEx _buttonInfo;
    UIButtonEx _buttonExtend;
    UIButtonEx _buttonReinforceUnit;
    UIButtonEx _buttonReinforceWeapon;
    UIButtonEx _buttonProduceWeapon;
    UIButtonEx _buttonCollectCoin;
    UIButtonEx _buttonGrow;
    UIButtonEx _buttonHelp;
    UIButtonEx _buttonHarvest;
    UIButtonEx _buttonSupportUnitCondition;
    UIButtonEx _buttonGeneral;
    UIButtonEx _buttonProduceUnit;
    UIButtonEx _buttonDivideUnit;
    UIButtonEx _buttonProduceHorseUnit;     // 마필
    UIButtonEx _buttonUseCashHorse;         // 캐쉬로 마필 구입
    UIButtonEx _buttonExtendCaltrop;    // 일반장해물 키우기
    UIButtonEx _buttonRechargePowder;   // 화약재장전
    UIButtonEx _buttonAllRechargePowder;   // 화약재장전
    UIButtonEx _buttonRepairTrap;   // 고급장애물 수리
    UIButtonEx _buttonAllRepairTrap;   // 고급장애물 모두 수리
    UIButtonEx _buttonSave;
    UIButtonEx _buttonTakeOut;
    UIButtonEx _buttonSaveing;
    UIButtonEx _buttonExtendBuilding;
    UIButtonEx _buttonSiegeUpgrade;
    UIButtonEx _buttonUseCashExtend;
    UIButtonEx _buttonStartMill; // 방아 시작
    UIButtonEx _buttonCompleteMill; // 방아 시간 도착
    UIButtonEx _buttonMarketTrade; // 시장 거래
    UIButtonEx _buttonRemoveBuilding; // 건물 철거

    UIButtonEx _buttonCashMakeHorse;    // 마필즉시완
    UIButtonEx _buttonMakeHorse;  // 마필 만들기

	UIButtonEx _buttonFarmAccelerate; // 농부 수확 연속 가속

	UILabel _labelExtend;       //  업그레이드/건설중
    UILabel _labelExtendCost;   // 업그레이드/건설중 비용
    /// <summary>
    /// Written at layout time by SetUseCashCostLabel and SetButtonRemoveBuilding, and every 500 ms
    /// by UpdateSelectBuildingInfo, which formats it through text 1864. The periodic format
    /// therefore replaces the layout one within half a second.
    /// </summary>
    UILabel _labelUseCashCost;
    /// <summary>
    /// Written by SetUseCashCostLabel and by the periodic refresh with the same text 1864 template,
    /// so both writers agree.
    /// </summary>
    UILabel _labelUseCashHorse;
    UILabel _labelRepaireTrapCost;
    UILabel _labelAllRepaireTrapCost;
    UILabel _labelExtendCaltrop;
    UILabel _labelExtendCaltropCost;
    UILabel _labelRechargePowderCost;
    UILabel _labelAllRechargePowderCost;
    UILabel _labelSaveAvailable;
    UILabel _labelSave_ing_Available;
    UILabel _labelReinforceBuilding;    // 건물강화
    UILabel _labelReinforceBuilding_cost;   // 건물강화
    UILabel _labelUseCashExtend; // 캐쉬사용/건설,업, 키우기, 생산
    UILabel _labelUseCashExtendCost;
    UILabel _labelRemoveBuilding; // 건물철거

	UILabel _labelFarmAccelerate; // 농부 수확 연속 가속
	UILabel _labelFarmAccelerateAvailable; // 농부 수확 연속 가속 잔여 시간
	UILabel _labelFarmAccelerateText;

	/// <summary>
	/// Icon on the removal button. NaturalObjectSelectButton switches its sprite name according to
	/// the object type.
	/// </summary>
	UISprite m_RemoveSpriteIcon;
	UILabel _labelCompleteMillTime; // 방아 잔여시간
    UILabel _labelCompleteHorseMakeTime;    // 마필즉시완 남은 시간

	UILabel _labelName;
    UILabel _labelLevel;
    UIButtonEx _buttonClose;

    /// <summary>
    /// Tutorial arrow instance, parented under the targeted grid button. Only SetTutorialArrow
    /// creates or destroys it.
    /// </summary>
    GameObject _goArrow;

    /// <summary>
    /// Maps slot index 1 to 5 to a local x position in the grid, 120 units apart from -240 to 240.
    /// SetButton ignores any index that has no entry here.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, Vector3> _posList =
        new System.Collections.Generic.Dictionary<int, Vector3>();

    /// <summary>
    /// Time of the last UpdateSelectBuildingInfo pass. DateTime.MinValue has zero ticks, so the
    /// first Update always passes the 500 ms gate.
    /// </summary>
    System.DateTime _lastUpdateTime = DateTime.MinValue;

    /// <summary>
    /// Name of the grid control the arrow was last built for. While the tutorial still names the
    /// same control, SetTutorialArrow returns early and keeps the existing arrow.
    /// </summary>
    string _enableControl = string.Empty;

    /// <summary>
    /// Slot used by the make-horse and cash-make-horse buttons. SetButtonMakeCavalry sets it and
    /// the periodic refresh reuses it. It stays 4 until that layout runs for an idle building, and
    /// keeps its last value while the building is busy.
    /// </summary>
    int _horseMakeIndex = 4;

    /// <summary>
    /// One-time setup: binds every widget by child name, fixes panel depths and clipping, sizes a
    /// collider on each grid child, wires the click callbacks and fills the slot table. Most roots
    /// stay in their prefab state here, except market, removal and siege upgrade, which start
    /// hidden.
    /// </summary>
    public override void SetControl()
    {
        UIPanel myPanel = UIObject.GetComponent<UIPanel>();
        // The form panel sits at depth 2, the scroll panel at 3 and the tutorial arrow at 5, so
        // the arrow draws above the buttons.
        myPanel.depth = 2;

        BindControl<UIScrollView>(UIObject.transform, ref _scrollView, "DragPanel_SelectBuilding");
        if (null != _scrollView)
        {
            UIPanel panel = _scrollView.GetComponent<UIPanel>();
            if( null != panel )
            {
                // With clipping set to None, the scroll panel does not cut off buttons that fall
                // outside its region.
                panel.clipping = UIDrawCall.Clipping.None;
            }
        }
        // depth 설정
        UIPanel myScrollPanel = _scrollView.GetComponent<UIPanel>();
        myScrollPanel.depth = 3;

        // Moves the clip offset to y 40 and sets the base clip region's height component (w) to
        // 220.
        Vector2 clipOffset = myScrollPanel.clipOffset;
        clipOffset.y = 40.0f;
        myScrollPanel.clipOffset = clipOffset;
        Vector4 baseClipRegion = myScrollPanel.baseClipRegion;
        baseClipRegion.w = 220.0f;
        myScrollPanel.baseClipRegion = baseClipRegion;

        BindControl<UIGrid>(_scrollView.transform, ref _grid, "Grid");
        _grid.sorting = UIGrid.Sorting.Horizontal;

        Transform tr;
        // Each action root below is a direct child of the grid. Its Sprite_BtnFrame child is the
        // clickable button, and its Label, Label_Cash or Label_Available children show a caption,
        // a price or a countdown.
        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_UseCash");
        _goUseCash = tr.gameObject;

        // Cash price label for finishing the current job, filled by SetUseCashCostLabel and the
        // periodic refresh.
        BindControl(tr, ref _labelUseCashCost, "Label_Cash");
        BindControl(tr, ref _buttonUseCash, "Sprite_BtnFrame");
        
        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_Info");
        _goInfo = tr.gameObject;
        BindControl(tr, ref _buttonInfo, "Sprite_BtnFrame");

        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_Extend");
        _goExtend = tr.gameObject;

        BindControl<UILabel>(tr, ref _labelExtend, "Label");
        BindControl<UILabel>(tr, ref _labelExtendCost, "Label_Coin");    // 업그레이드/건설중 비용
        BindControl<UIButtonEx>(tr, ref _buttonExtend, "Sprite_BtnFrame");


        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_ReinforceUnit");
        _goReinforceUnit = tr.gameObject;
        BindControl(tr, ref _buttonReinforceUnit, "Sprite_BtnFrame");

        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_ReinforceWeapon");
        _goReinforceWeapon = tr.gameObject;
        BindControl(tr, ref _buttonReinforceWeapon, "Sprite_BtnFrame");

        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_ProduceWeapon");
        _goProduceWeapon = tr.gameObject;
        BindControl(tr, ref _buttonProduceWeapon, "Sprite_BtnFrame");

        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_CollectCoin");
        _goCollectCoin = tr.gameObject;
        BindControl(tr, ref _buttonCollectCoin, "Sprite_BtnFrame");

        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_Grow");
        _goGrow = tr.gameObject;
        BindControl(tr, ref _buttonGrow, "Sprite_BtnFrame");

        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_Help");
        _goHelp = tr.gameObject;
        BindControl(tr, ref _buttonHelp, "Sprite_BtnFrame");

        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_Harvest");
        _goHarvest = tr.gameObject;
        BindControl(tr, ref _buttonHarvest, "Sprite_BtnFrame");

        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_SupportUnitConditon");
        _goSupportUnitCondition = tr.gameObject;
        BindControl(tr, ref _buttonSupportUnitCondition, "Sprite_BtnFrame");

        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_General");
        _goGeneral = tr.gameObject;
        BindControl(tr, ref _buttonGeneral, "Sprite_BtnFrame");

        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_ProduceUnit");
        _goProduceUnit = tr.gameObject;
        BindControl(tr, ref _buttonProduceUnit, "Sprite_BtnFrame");

        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_DivideUnit");
        _goDivideUnit = tr.gameObject;
        BindControl(tr, ref _buttonDivideUnit, "Sprite_BtnFrame");

        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_ProduceHorseUnit");
        _goProduceHorseUnit = tr.gameObject;
        BindControl(tr, ref _buttonProduceHorseUnit, "Sprite_BtnFrame");

        // Horse purchase root. Its Label_Cash shows the price for filling the remaining horse
        // capacity.
        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_UseCash_Horse");
        _goUseCashHorse = tr.gameObject;
        BindControl(tr, ref _labelUseCashHorse, "Label_Cash");
        BindControl(tr, ref _buttonUseCashHorse, "Sprite_BtnFrame");

        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_ExtendCaltrop");
        _goExtendCaltrop = tr.gameObject;
        BindControl<UILabel>(tr, ref _labelExtendCaltrop, "Label");
        BindControl<UILabel>(tr, ref _labelExtendCaltropCost, "Label_Cash");
        BindControl<UIButtonEx>(tr, ref _buttonExtendCaltrop, "Sprite_BtnFrame");

        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_StartMill");
        _goStartMill = tr.gameObject;
        BindControl(tr, ref _buttonStartMill, "Sprite_BtnFrame");

        // The Label_Available child shows the mill countdown written by mill_start_set_button.
        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_CompleteMill");
        _goCompleteMill = tr.gameObject;
        BindControl(tr, ref _buttonCompleteMill, "Sprite_BtnFrame");
        BindControl(tr, ref _labelCompleteMillTime, "Label_Available");

        // The Label_Available child shows the remaining horse-making time written by
        // horse_make_set_button.
        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_MakeCash_Horse");
        _goCashMakeHorse = tr.gameObject;
        BindControl(tr, ref _buttonCashMakeHorse, "Sprite_BtnFrame");
        BindControl(tr, ref _labelCompleteHorseMakeTime, "Label_Available");

        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_Make_Horse");
        _goMakeHorse = tr.gameObject;
        BindControl(tr, ref _buttonMakeHorse, "Sprite_BtnFrame");

        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_Market");
        _goMarketTrade = tr.gameObject;
        BindControl(tr, ref _buttonMarketTrade, "Sprite_BtnFrame");
        // Starts hidden. SetButtonMarket makes it visible again by placing it with SetButton,
        // which always activates.
        _goMarketTrade.SetActive(false);

        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_Demolish");
        _goRemoveBuilding = tr.gameObject;
        BindControl(tr, ref _buttonRemoveBuilding, "Sprite_BtnFrame");
        // Starts hidden. NaturalObjectSelectButton and SetButtonRemoveBuilding show it in slot 1.
        _goRemoveBuilding.SetActive(false);
        BindControl(tr, ref _labelRemoveBuilding, "Label");
		BindControl(tr, ref m_RemoveSpriteIcon, "Sprite_Icon");

		tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_RechargePowder");
        _goRechargePowder = tr.gameObject;

        BindControl<UILabel>(tr, ref _labelRechargePowderCost, "Label_Cash");
        BindControl<UIButtonEx>(tr, ref _buttonRechargePowder, "Sprite_BtnFrame");

        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_RechargeAllPowder");
        _goRechargeAllPowder = tr.gameObject;

        BindControl<UILabel>(tr, ref _labelAllRechargePowderCost, "Label_Cash");
        BindControl<UIButtonEx>(tr, ref _buttonAllRechargePowder, "Sprite_BtnFrame");

        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_RepairTrap");
        _goRepairTrap = tr.gameObject;

        BindControl<UILabel>(tr, ref _labelRepaireTrapCost, "Label_Cash");
        BindControl<UIButtonEx>(tr, ref _buttonRepairTrap, "Sprite_BtnFrame");

        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_RepairAllTrap");
        _goRepairAllTrap = tr.gameObject;

        BindControl<UILabel>(tr, ref _labelAllRepaireTrapCost, "Label_Cash");
        BindControl<UIButtonEx>(tr, ref _buttonAllRepairTrap, "Sprite_BtnFrame");

		// The farm accelerate root has three labels: the cash cost, a countdown, and a caption
		// that switches between the two states in SetButtonFarmAccelerate.
		tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_Acceleration");
		_goFarmAccelerate = tr.gameObject;

		BindControl(tr, ref _labelFarmAccelerate, "Label_Cash");
		BindControl(tr, ref _labelFarmAccelerateAvailable, "Label_Available");
		BindControl(tr, ref _labelFarmAccelerateText, "Label");
		BindControl(tr, ref _buttonFarmAccelerate, "Sprite_BtnFrame");

		tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_Save");
        _goSave = tr.gameObject;

        BindControl(tr, ref _labelSaveAvailable, "Label_Available");
        BindControl(tr, ref _buttonSave, "Sprite_BtnFrame");
 
        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_TakeOut");
        _goTakeOut = tr.gameObject;

        BindControl(tr, ref _buttonTakeOut, "Sprite_BtnFrame");

        // The Saving root shares a slot with Save. Its Label_Available shows the deposit cooldown
        // as MM:SS.
        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_Save_ing");
        _goSaveing = tr.gameObject;

        BindControl(tr, ref _labelSave_ing_Available, "Label_Available");
        BindControl(tr, ref _buttonSaveing, "Sprite_BtnFrame");

        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_ExtendBuilding");     // 건물 강화
        _goExtendBuilding = tr.gameObject;

        BindControl(tr, ref _labelReinforceBuilding, "Label");
        BindControl(tr, ref _labelReinforceBuilding_cost, "Label_Cash");
        BindControl(tr, ref _buttonExtendBuilding, "Sprite_BtnFrame");

        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_General_Enchant");
        _goGeneralEnchant = tr.gameObject;   // 장수강화
        UILabel lb_general_enchant_cost = null;
        BindControl<UILabel>(tr, ref lb_general_enchant_cost, "Label_Cash");
        // The general enchant cost label is hidden at setup, and nothing in this class writes to
        // it.
        lb_general_enchant_cost.gameObject.SetActive(false);

        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_SiegeUpgrade");
        _goSiegeUpgrade = tr.gameObject;   
        // Hidden at setup. SetButtonPalace shows it again by placing it in the next free slot.
        _goSiegeUpgrade.SetActive(false);   // 숨김
        BindControl<UIButtonEx>(tr, ref _buttonSiegeUpgrade, "Sprite_BtnFrame");

        UILabel lb_SiegeUpgrade_cost = null;
        BindControl<UILabel>(tr, ref lb_SiegeUpgrade_cost, "Label_Cash");
        lb_SiegeUpgrade_cost.gameObject.SetActive(false);


        // Cash-priced upgrade root, used only by the gold turret layout in place of Extend.
        tr = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_UseCash_Extend");     // 캐쉬사용 건설, 업그레이드
        _goUseCashExtend = tr.gameObject;

        BindControl(tr, ref _labelUseCashExtend, "Label");
        BindControl(tr, ref _labelUseCashExtendCost, "Label_Cash");
        BindControl(tr, ref _buttonUseCashExtend, "Sprite_BtnFrame");
        
        // The title, level and close button live under the Win child of the form root, outside the
        // grid.
        Transform tr_win = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Win");
        BindControl(tr_win, ref _labelName, "Label_Title");
        BindControl(tr_win, ref _labelLevel, "Label_Lv");
        BindControl(tr_win, ref _buttonClose, "Btn_Close");

        UIForm.BindEvent(_buttonClose,new EventDelegate.Callback(OnClickClose));

        // Gives every grid child a BoxCollider sized 150 by 110 and centred at (20, 3), adding one
        // if it is missing, and then disables it. These root colliders therefore take no hits
        // while clicks go to the bound buttons.
        for (int i = 0; i < _grid.transform.childCount; i++)
        {
            Transform child = _grid.transform.GetChild(i);
            if (null == child) continue;
            BoxCollider box = child.GetComponent<BoxCollider>();
            if (null == box)
            {
                box = child.gameObject.AddComponent<BoxCollider>();
            }

            if (null != box)
            {
                Vector3 center = new Vector3(20.0f, 3.0f, 0.0f);
                Vector3 size = new Vector3(150.0f, 110.0f, 0.0f);

                box.center = center;
                box.size = size;
                box.enabled = false;
            }
        }


        // Several buttons share handlers. Extend, Grow and ExtendCaltrop all call OnClickExtend.
        // CollectCoin and Harvest both call OnClickCollect. The three produce buttons call
        // OnClickMakeSolider. The single powder and trap buttons share one recharge handler, and
        // the two all variants share another.
        UIForm.BindEvent(_buttonUseCash, new EventDelegate.Callback(OnClickUseCash));
        UIForm.BindEvent(_buttonInfo, new EventDelegate.Callback(OnClickInfo));
        UIForm.BindEvent(_buttonExtend, new EventDelegate.Callback(OnClickExtend));
        UIForm.BindEvent(_buttonReinforceUnit, new EventDelegate.Callback(OnClickUnitUpgrade));
        UIForm.BindEvent(_buttonReinforceWeapon, new EventDelegate.Callback(OnClickWeaponUpgrade));
        UIForm.BindEvent(_buttonProduceWeapon, new EventDelegate.Callback(OnClickMakeSolider));
        UIForm.BindEvent(_buttonCollectCoin, new EventDelegate.Callback(OnClickCollect));
        UIForm.BindEvent(_buttonGrow, new EventDelegate.Callback(OnClickExtend));
        UIForm.BindEvent(_buttonHelp, new EventDelegate.Callback(OnClickSupportRequest));
        UIForm.BindEvent(_buttonHarvest, new EventDelegate.Callback(OnClickCollect));
        UIForm.BindEvent(_buttonSupportUnitCondition, new EventDelegate.Callback(OnClickSupportUnitCondition));
        UIForm.BindEvent(_buttonGeneral, new EventDelegate.Callback(OnClickDeployGeneral));
        UIForm.BindEvent(_buttonProduceUnit, new EventDelegate.Callback(OnClickMakeSolider));
        UIForm.BindEvent(_buttonDivideUnit, new EventDelegate.Callback(OnClickDivideUnit));
        UIForm.BindEvent(_buttonProduceHorseUnit, new EventDelegate.Callback(OnClickMakeSolider));
        UIForm.BindEvent(_buttonUseCashHorse, new EventDelegate.Callback(OnClickBuyHorse));
        UIForm.BindEvent(_buttonExtendCaltrop, new EventDelegate.Callback(OnClickExtend));
        UIForm.BindEvent(_buttonRechargePowder, new EventDelegate.Callback(OnClickRechargeTrap));
        UIForm.BindEvent(_buttonAllRechargePowder, new EventDelegate.Callback(OnClickAllRechargeTrap));
        UIForm.BindEvent(_buttonRepairTrap, new EventDelegate.Callback(OnClickRechargeTrap));
        UIForm.BindEvent(_buttonAllRepairTrap, new EventDelegate.Callback(OnClickAllRechargeTrap));
        UIForm.BindEvent(_buttonSave, new EventDelegate.Callback(OnClickSave));
        UIForm.BindEvent(_buttonTakeOut, new EventDelegate.Callback(OnClickTakeOut));
        UIForm.BindEvent(_buttonSaveing, new EventDelegate.Callback(OnClickSave_ing));
        UIForm.BindEvent(_buttonExtendBuilding, new EventDelegate.Callback(OnClickReinforceBuilding));
        UIForm.BindEvent(_buttonSiegeUpgrade, new EventDelegate.Callback(OnClickSiegeUpgrade));
        UIForm.BindEvent(_buttonUseCashExtend, new EventDelegate.Callback(OnClickUseCashExtend));
        UIForm.BindEvent(_buttonStartMill, new EventDelegate.Callback(OnClickStartMill));
        UIForm.BindEvent(_buttonCompleteMill, new EventDelegate.Callback(OnClickCompleteMill));
        UIForm.BindEvent(_buttonMakeHorse, new EventDelegate.Callback(OnClickMakeHorse));
        UIForm.BindEvent(_buttonCashMakeHorse, new EventDelegate.Callback(OnClickCashMakeHorse));
        UIForm.BindEvent(_buttonMarketTrade, new EventDelegate.Callback(OnClickMarketTrade));
        UIForm.BindEvent(_buttonRemoveBuilding, new EventDelegate.Callback(OnClickRemoveBuilding));
		UIForm.BindEvent(_buttonFarmAccelerate, new EventDelegate.Callback(OnClickFarmAccelerate));

		// Cleared first so that a second SetControl call does not throw on duplicate keys, which
		// Dictionary.Add would do.
		_posList.Clear();

        _posList.Add(1, new Vector3(-240.0f, 0.0f, 0.0f));
        _posList.Add(2, new Vector3(-120.0f, 0.0f, 0.0f));
        _posList.Add(3, new Vector3(0.0f, 0.0f, 0.0f));
        _posList.Add(4, new Vector3(120.0f, 0.0f, 0.0f));
        _posList.Add(5, new Vector3(240.0f, 0.0f, 0.0f));

        // Both components are disabled once setup is done. Layout still ends with explicit
        // Reposition calls on the grid.
        _grid.enabled = false;

        _scrollView.enabled = false;
    }

    /// <summary>
    /// Runs every frame. The building refresh limits itself to one pass per 500 ms, while the
    /// tutorial check runs on every call.
    /// </summary>
    public override void Update()
    {
        UpdateSelectBuildingInfo();
        SetTutorialArrow();
    }

    /// <summary>
    /// Keeps the arrow and the form's enable state in step with QuestManager's tutorial info.
    /// Outside a tutorial it calls SetWidgetEnable with true. While the tutorial targets another
    /// form it calls it with false and forgets the last control. While it targets this form it
    /// calls it with false plus the tutorial's control name, and builds an arrow on that control
    /// once per control change.
    /// </summary>
    private void SetTutorialArrow()
    {
        if (false == NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
            PublicMethod.SetWidgetEnable(this.gameObject, true, string.Empty);
            return;
        }

        string ui_name = NrTSingleton<QuestManager>.Instance.TutorialInfo.UIName;
        string enable_control = NrTSingleton<QuestManager>.Instance.TutorialInfo.EnableControl;

        // When the tutorial turns the arrow off, the arrow is destroyed but _enableControl is
        // kept. The early return below then stops it from being rebuilt until the tutorial names a
        // different control, or leaves this form and comes back.
        if (false == NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnableArrow && null != _goArrow)
        {
            GameObject.DestroyImmediate(_goArrow);
        }

        // When the tutorial targets another form, this panel is disabled. The remembered control
        // is cleared so the arrow is rebuilt when focus comes back to this form.
        if (ui_name != this.gameObject.name)
        {
            _enableControl = string.Empty;
            PublicMethod.SetWidgetEnable(this.gameObject, false, string.Empty);
            return;
        }

        // Same control as the previous call: any arrow is already in place, so nothing is reloaded
        // and the enable call is not repeated.
        if (enable_control == _enableControl)
        {
            return;
        }

        // A new target control replaces the old arrow before the new one is built.
        if (null != _goArrow)
        {
            GameObject.DestroyImmediate(_goArrow);
        }

        // The control is searched only among direct grid children. A name not found there still
        // disables the widget, but no arrow is built.
        Transform trButton = NkUtil.GetChildNoRecursive(_grid.transform, enable_control);
        PublicMethod.SetWidgetEnable(this.gameObject, false, enable_control);

        if (null != trButton)
        {
            string path = "Interface/tuto_arrow";

            // The prefab is loaded without being instantiated and then cloned here, so each change
            // of target creates a fresh instance.
            UnityEngine.Object obj = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(path, "UI Root (2D)", TsLoadRequest.LoadType.None);
            if (null != obj)
            {
                _goArrow = UnityEngine.Object.Instantiate(obj) as GameObject;
                if (null != _goArrow)
                {
                    _goArrow.layer = LayerMask.NameToLayer("D05_GUI");
                    _goArrow.transform.parent = trButton;

                    Vector3 v3 = Vector3.zero;
                    v3.x = 1.0f;
                    v3.y = 1.0f;
                    v3.z = 1.0f;
                    _goArrow.transform.localScale = v3;

                    // Only the z of the button's local position survives. x and y become -20 and
                    // 80, and since the arrow is now the button's child, they are offsets from the
                    // button.
                    Vector3 v3_pos = Vector3.zero;
                    v3_pos = trButton.localPosition;
                    v3_pos.x = -20.0f;
                    v3_pos.y = 80.0f;
                    _goArrow.transform.localPosition = v3_pos;

                    Vector3 v3_rotation = Vector3.zero;
                    _goArrow.transform.localEulerAngles = v3_rotation;
                    // Depth 5 keeps the arrow above the form panel (2) and the scroll panel (3).
                    // GetComponent is dereferenced directly, so the prefab has to carry a UIPanel.
                    _goArrow.GetComponent<UIPanel>().depth = 5;
                    _goArrow.SetActive(true);
                }
            }
        }
        // Recorded even when the control was not found, so a missing control is not searched for
        // again on every frame.
        _enableControl = enable_control;
    }

    /// <summary>
    /// Layout for an owned building. It sets the title and level from the building table, moves the
    /// camera during a tutorial, hides every button, hands off to one layout method chosen by kind,
    /// and finally repositions the grid. Kinds that are not listed and are not removable natural
    /// objects fall through to SetButtonCommon.
    /// </summary>
    public void SetButton(CTerritoryBuilding territoryBuilding)
    {
        int nKind   = territoryBuilding.kind;
        int nLevel  = territoryBuilding.level;

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(nKind, nLevel, NrBuildingInfoType.NONE);
        if (null != buildingInfo)
        {
            _labelName.text = buildingInfo.Name;
            _labelLevel.text = string.Format("Lv.{0}", nLevel);
        }

        byte act = 0;
        byte step = 0;
        // IsTutorial is asked with act 0, step 0 and the current tutorial quest kind. Only when it
        // says yes is the camera moved onto the building.
        short tuto_quest_kind = NrTSingleton<QuestManager>.Instance.TutorialInfo.GetTutoQuestKind();

        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial(act, step, tuto_quest_kind))
        {
            SetCameraPos(territoryBuilding);
        }

        // Every layout method only activates the buttons it places. Hiding everything first is
        // what removes the buttons left from the previous selection.
        HideAllButton();
        
        // The listed kinds are tested before GameDef.IsCanRemoveNaturalObj, so a kind listed here
        // never reaches the removal layout even if that check would accept it.
        if (15 == territoryBuilding.kind) SetButtonPalace(territoryBuilding);
        // 식량생산
        else if (0 == territoryBuilding.kind) SetButtonCollect(territoryBuilding);
        // 식량, 철, 마차생산
        else if (24 == territoryBuilding.kind ||
                    territoryBuilding.kind == 25 ||
                    territoryBuilding.kind == 26) SetButtonHarvest(territoryBuilding);
        // 병력생산
        else if (10 == territoryBuilding.kind || 
                    territoryBuilding.kind == 12) SetButtonMakeUnit(territoryBuilding);
        // 병기생산
        else if (territoryBuilding.kind == 13) SetButtonMakeWeapon(territoryBuilding);
        // 기마생산
        else if (territoryBuilding.kind == 40) SetButtonMakeCavalry(territoryBuilding);
        // 병력강화
        else if (territoryBuilding.kind == 21) SetButtonReinforceUnit(territoryBuilding);
        // 병기강화
        else if (territoryBuilding.kind == 22) SetButtonReinforceWeapon(territoryBuilding);
        // 대기소
        else if (territoryBuilding.kind == 9) SetButtonCamp(territoryBuilding);
        // 기마대기소
        else if (territoryBuilding.kind == 41) SetButtonCavalryCamp(territoryBuilding);
        // 봉화대
        else if (territoryBuilding.kind == 19) SetButtonBeacon(territoryBuilding);
        // 장애물
        else if (territoryBuilding.kind == 2001 ||
                    territoryBuilding.kind == 2002 ||
                    territoryBuilding.kind == 2003) SetButtonTrap(territoryBuilding);
        // 은행
        else if (territoryBuilding.kind == 3) SetButtonBank(territoryBuilding);
        // 황금포탑
        else if (territoryBuilding.kind == 997) SetButtonGoldTurret(territoryBuilding);
        // 방아간
        else if (territoryBuilding.kind == 46) SetButtonMill(territoryBuilding);
        // 시장
        else if (territoryBuilding.kind == 48) SetButtonMarket(territoryBuilding);

        // 철거 가능한 자연물
        else if (GameDef.IsCanRemoveNaturalObj(territoryBuilding.kind)) SetButtonRemoveBuilding(territoryBuilding);
        else SetButtonCommon(territoryBuilding);

        // One Reposition after the whole layout. The bank, mill and horse helpers may already have
        // repositioned in between.
        _grid.Reposition();
    }
    
    /// <summary>
    /// Layout for a selected natural object. Type 2 takes its name from the building table and type
    /// 1 from the unit table, and each sets its own removal caption and icon. The only button shown
    /// is removal in slot 1. For any other type, the name, level, caption and icon keep whatever
    /// the previous selection left.
    /// </summary>
    public void NaturalObjectSelectButton(CNaturalObj obj)
    {
        HideAllButton();

        if (obj.GetInfo().i32Type == 2)
        {
            NrBuildingInfo CBInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(obj.GetInfo().i32Kind, obj.GetInfo().i32Level, NrBuildingInfoType.NONE);
            if (CBInfo != null)
            {
                _labelName.text = NTextManager.Instance.GetText(CBInfo.LangType, CBInfo.LangIDX, string.Empty);
                _labelLevel.text = string.Format("Lv.{0}", obj.GetInfo().i32Level);
            }

            _labelRemoveBuilding.text = NTextManager.Instance.GetText("Interface", 1718);	// 철거하기
			m_RemoveSpriteIcon.spriteName = "Btn_SB_Demolish";
		}
		else if ( obj.GetInfo().i32Type == 1 )
		{
			NrUnitInfo CBInfo = NrTSingleton<TableUnitInfo>.Instance.Get(obj.GetInfo().i32Kind, obj.GetInfo().i32Level, NrUnitInfoType.NONE );
			if ( CBInfo != null )
			{
				_labelName.text = NTextManager.Instance.GetText( CBInfo.NameLangType, CBInfo.NameLangIDX, string.Empty );
				_labelLevel.text = string.Format("Lv.{0}", obj.GetInfo().i32Level );
			}

			_labelRemoveBuilding.text = NTextManager.Instance.GetText("Interface", 2058);   // 수뢰제거
			m_RemoveSpriteIcon.spriteName = "Btn_SB_hunt";
		}

        int idx = 0;
        SetButton(++idx, _goRemoveBuilding);

        _grid.Reposition();
    }

    /// <summary>
    /// Layout for a building in a visited territory: only the info button in slot 1. Kinds that
    /// count as removable natural objects get no button at all.
    /// </summary>
    public void SetButtonVisit(CTerritoryBuilding territoryBuilding)
    {
        int kind    = territoryBuilding.kind;
        int level   = territoryBuilding.level;

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(kind, level, NrBuildingInfoType.NONE);
        if (null != buildingInfo)
        {
            _labelName.text     = buildingInfo.Name;
            _labelLevel.text    = string.Format("Lv.{0}", level);
        }

        HideAllButton();
        if (!GameDef.IsCanRemoveNaturalObj(kind))
            SetButton(1, _goInfo);

        _grid.Reposition();
    }

    /// <summary>
    /// Throttled refresh called from Update. Ticks / 10000 gives milliseconds: with the last pass
    /// at 10 000 ms, a call at 10 400 ms returns early, while one at 10 500 ms runs and stores the
    /// new time. It rewrites both cash labels, hides the palace duplicates, then refreshes the
    /// bank, mill, horse and farm buttons for the selected building.
    /// </summary>
    private void UpdateSelectBuildingInfo()
    {
        long CurrentTick = System.DateTime.Now.Ticks / 10000;
        long LastTick = _lastUpdateTime.Ticks / 10000;

        if (CurrentTick < LastTick + 500) return;

        _lastUpdateTime = System.DateTime.Now;

        CTerritoryBuilding NowLevel_building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (NowLevel_building != null)
        {
            // 캐쉬로 완료까지 남은 시간
            long _remainTime = NowLevel_building.GetCompleteTime() - PublicMethod.GetServerCurTime();

            // 캐쉬가격
            int _cost = GlobalFunc.GetCostZemFromBuild(_remainTime, true);

            // _remainTime is the job's completion time minus server time, and GetCostZemFromBuild
            // turns it into a cash price. A zero price shows text 2271. Any other price fills the
            // param of the text 1864 template.
            string _text = string.Empty;
            if (_cost == 0)
            {
                _text = NTextManager.Instance.GetText("Interface", "2271");
            }
            else
            {
                string strText = NTextManager.Instance.GetText("Interface", "1864");    // 표시형식
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _text, strText, "param", _cost);
            }

            // 캐쉬로 구입 라벨 업데이트
            _labelUseCashCost.text = _text;
        }

        // 캐쉬로 마필 구입
        {
            // Horses still buyable are capacity minus owned; for example, capacity 30 with 24
            // owned prices 6. This label is refreshed whether or not a building is selected.
            int horse_capacity = NrTSingleton<CTerritory>.Instance.GetMaxHorseCapacity();
            int buy_horse_num = 0;
            buy_horse_num = horse_capacity - NrTSingleton<CTerritory>.Instance.get_horse_num();
            int cash_cost = GlobalFunc.GetCostZemFromHorse(buy_horse_num);
            string strText = NTextManager.Instance.GetText("Interface", "1864");    // 표시형식
            string _text = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _text, strText, "param", cash_cost);
            _labelUseCashHorse.text = _text;
        }

        // 캐쉬사용 수량 표시
        if (NowLevel_building != null && 15 == NowLevel_building.kind)
        {   // 왕궁인 경우
            if (NowLevel_building.buildingObj != null)
            {
                // While the palace model's own upgrade button is active, the bar's Extend and
                // UseCash roots are hidden. The check needs UseCash still active, so it acts once
                // per layout rather than on every pass.
                if (null != NowLevel_building.buildingObj.Btn_PalaceUpagrade &&
                    _goUseCash.activeInHierarchy &&
                    NowLevel_building.buildingObj.Btn_PalaceUpagrade.gameObject.activeInHierarchy)
                {
                    _goExtend.SetActive(false);
                    _goUseCash.SetActive(false);
                    _grid.Reposition();
                }
            }
        }


        // Everything below needs a selection. Each helper checks the building kind itself, and the
        // bank refresh is entered only for kind 3.
        if (null == NowLevel_building) return;
        if (NowLevel_building.kind == 3)
        {
            bank_update(NowLevel_building);
        }

        mill_btn_update(NowLevel_building);
        horse_make_btn_update(NowLevel_building);

		farm_btn_update(NowLevel_building);
	}

    /// <summary>
    /// Re-evaluates the deposit cooldown and toggles Save and Saving. While waiting, the remainder
    /// shows as MM:SS: 125 s becomes 02:05, and 6000 s becomes 100:00 because minutes are not
    /// capped.
    /// </summary>
    void bank_update(CTerritoryBuilding building)
    {
        long minute = 0;
        long second = 0;

        bool is_waiting = false;
        bool is_fulled = false;

        bank_can_deposit(building, ref is_waiting, ref is_fulled, ref minute, ref second);
        bank_set_save_button(building, is_waiting, is_fulled);

        if (is_waiting == true)
        {
            // Only the waiting state writes the countdown. Otherwise the label keeps its old text,
            // but it is hidden together with the Saving root.
            _labelSave_ing_Available.text = string.Format("[ECE723]{0:D2}:{1:D2}[-]", minute, second);
        }
    }

    // 방아간
    void mill_btn_update(CTerritoryBuilding building)
    {
        // Only kind 46 has mill buttons. The status and resource checks are in
        // mill_start_set_button.
        if (building.kind != 46)
            return;

        mill_start_set_button(building);
    }

    // 기마 생산
    void horse_make_btn_update(CTerritoryBuilding building)
    {
        if (building.kind != 40)
            return;

        // The periodic refresh reuses the slot chosen by the last layout.
        horse_make_set_button(_horseMakeIndex, building);
    }

	// 농부
	void farm_btn_update(CTerritoryBuilding building)
	{
		// Only kind 0 has the accelerate button. Its labels are refreshed on every pass so the
		// countdown keeps moving, even while a busy layout leaves the button hidden.
		if (building.kind != 0)
			return;

		SetButtonFarmAccelerate();
	}

	/// <summary>
	/// Deactivates every action root bound in SetControl. The layout methods depend on this,
	/// because SetButton only ever activates.
	/// </summary>
	private void HideAllButton()
    {
        _goInfo.SetActive(false);
        _goExtend.SetActive(false);
        _goGrow.SetActive(false);
        _goUseCash.SetActive(false);
        _goCollectCoin.SetActive(false);
        _goHarvest.SetActive(false);
        _goUseCashHorse.SetActive(false);
        _goProduceUnit.SetActive(false);
        _goProduceWeapon.SetActive(false);
        _goProduceHorseUnit.SetActive(false);
        _goReinforceUnit.SetActive(false);
        _goReinforceWeapon.SetActive(false);
        _goDivideUnit.SetActive(false);
        _goGeneral.SetActive(false);
        _goSupportUnitCondition.SetActive(false);
        _goHelp.SetActive(false);
        _goRepairTrap.SetActive(false);
        _goExtendCaltrop.SetActive(false);
        _goRechargePowder.SetActive(false);
        _goSave.SetActive(false);
        _goTakeOut.SetActive(false);
        _goSaveing.SetActive(false);
        _goExtendBuilding.SetActive(false);
        _goGeneralEnchant.SetActive(false);   // 장수강화
        _goSiegeUpgrade.SetActive(false);
        _goUseCashExtend.SetActive(false);
        _goRechargeAllPowder.SetActive(false);
        _goRepairAllTrap.SetActive(false);
        _goStartMill.SetActive(false);
        _goCompleteMill.SetActive(false);
        _goMarketTrade.SetActive(false);
        _goRemoveBuilding.SetActive(false);
        _goCashMakeHorse.SetActive(false);
        _goMakeHorse.SetActive(false);
		_goFarmAccelerate.SetActive(false);
	}

    /// <summary>
    /// Moves the camera target toward the building. The building's centre, with y forced to 1, is
    /// projected to the screen and shifted up by one eighth of the screen height (135 px on a
    /// 1080-high screen). That point is cast back as a ray against the D00_TERRAIN layer up to 180
    /// units, and the CamTarget object is tweened to the hit point over 1 second.
    /// </summary>
    private void SetCameraPos(CTerritoryBuilding territoryBuilding) 
    {
        Vector3 v3_world = Vector3.zero;
        v3_world.x = territoryBuilding.buildingObj.CenterPos.x;
        v3_world.z = territoryBuilding.buildingObj.CenterPos.z;
        v3_world.y = 1.0f;

        float height = Screen.height;

        Vector3 scale = Vector3.zero;
        scale.y = height * 0.125f;

        Vector3 v3_screen = MainCameraController.CamMain.WorldToScreenPoint(v3_world);

        Vector3 v3_mousePos = v3_screen + scale;

        Ray _ray = MainCameraController.CamMain.ScreenPointToRay(v3_mousePos);

        int QW_TERRAIN = 1 << LayerMask.NameToLayer("D00_TERRAIN");

        RaycastHit hit;
        Physics.Raycast(_ray, out hit, 180.0f, QW_TERRAIN);

        GameObject obj = GameObject.Find("CamTarget");
        if (null != obj)
        {
            iTween.MoveTo(obj, hit.point, 1.0f);
        }
    }

    /// <summary>
    /// Places a root at a slot, keeping the root's own z, and activates it. An index without a
    /// _posList entry, that is outside 1 to 5, does nothing, so a sixth button stays hidden from
    /// HideAllButton. Two roots given the same index overlap until the caller hides one of them, as
    /// the bank, mill and horse helpers do.
    /// </summary>
    private void SetButton(int index, GameObject go)
    {
        if (!_posList.ContainsKey(index)) return;

        Vector3 vPos = _posList[index];
        vPos.z = go.transform.localPosition.z;
        go.transform.localPosition = vPos;

        go.SetActive(true);
    }

    /// <summary>
    /// Writes the next-level upgrade cost into lb_cost, with the FF4545 tag when CanUpgrade returns
    /// false and ECE723 when it returns true. The cost starts at 0, takes CostTree, and is
    /// overridden by CostRice when that is positive. CostTree 500 with CostRice 800 shows 800;
    /// CostTree 500 with CostRice 0 shows 500. With no next-level row it shows 0.
    /// </summary>
    void setbuttonextend_common(UILabel lb_cost)
    {
        CTerritoryBuilding selected_building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (null == selected_building) return;

        bool is_rice_more_enough = false;
        bool is_time_enough = false;
        bool is_correct_level = false;
        bool is_correct_palace_level = false;
        bool is_enough_rice = false;

        is_rice_more_enough = selected_building.CanUpgrade(ref is_enough_rice, ref is_time_enough, ref is_correct_level,
            ref is_correct_palace_level, false);
        long _cost_gold = 0;
        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(selected_building.kind, selected_building.level + 1, NrBuildingInfoType.NONE);
        if (null != buildingInfo)
        {
            if (0 < buildingInfo.CostTree)
            {
                _cost_gold = buildingInfo.CostTree;
            }
            if (0 < buildingInfo.CostRice)
            {
                _cost_gold = buildingInfo.CostRice;
            }
        }

        if (false == is_rice_more_enough)
        {
            lb_cost.text = string.Format("[FF4545]{0:N0}[-]", _cost_gold);
        }
        else
        {
            lb_cost.text = string.Format("[ECE723]{0:N0}[-]", _cost_gold);
        }
    }

    /// <summary>
    /// 대마방책 키우기 버튼 설정
    /// </summary>
    private void SetButtonExtend_Trap(int kind, CTerritoryBuilding.Status status)
    {
        // When IsWork is true, the caption becomes text 1011 and the cost is hidden. Otherwise the
        // caption is System 212 and the cost follows setbuttonextend_common.
        if (IsWork(status))
        {
            _labelExtendCaltrop.text = NTextManager.Instance.GetText("Interface", "1011");    // 작업중
            _labelExtendCaltropCost.gameObject.SetActive(false);
        }
        else
        {
            _labelExtendCaltrop.text = NTextManager.Instance.GetText("System", "212");    //  생산
            _labelExtendCaltropCost.gameObject.SetActive(true);
            setbuttonextend_common(_labelExtendCaltropCost);
        }
    }

    /// <summary>
    /// 업그레이드, 건설 버튼 설정
    /// </summary>
    private void SetButtonExtend(bool isProduceItem, int kind, CTerritoryBuilding.Status status)
    {
        // Same status rule as the trap variant. Otherwise the caption is text 1018 when the next
        // level produces an item and 1013 when it does not, and the cost is computed by the same
        // tree-then-rice rule as setbuttonextend_common.
        if (IsWork(status))
        {
            _labelExtend.text = NTextManager.Instance.GetText("Interface", "1011");    // 작업중
            _labelExtendCost.gameObject.SetActive(false);
        }
        else
        {
            string strText = NTextManager.Instance.GetText("Interface", "1013");    // Lv.점프
            _labelExtend.text = isProduceItem ?
                NTextManager.Instance.GetText("Interface", "1018")     // 생산증원
                : strText;
            _labelExtendCost.gameObject.SetActive(true);

            // 업그레이드 예상 가격 표시(식량으로만)
            CTerritoryBuilding selected_building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
            if (null != selected_building)
            {
                bool is_rice_more_enough = false;
                bool is_time_enough = false;
                bool is_correct_level = false;
                bool is_correct_palace_level = false;
                bool is_enough_rice = false;

                is_rice_more_enough = selected_building.CanUpgrade(ref is_enough_rice, ref is_time_enough, ref is_correct_level,
                    ref is_correct_palace_level, false);
                long _cost_gold = 0;
                NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(selected_building.kind, selected_building.level + 1, NrBuildingInfoType.NONE);
                if (null != buildingInfo)
                {
                    if (0 < buildingInfo.CostTree)
                    {
                        _cost_gold = buildingInfo.CostTree;
                    }
                    if (0 < buildingInfo.CostRice)
                    {
                        _cost_gold = buildingInfo.CostRice;
                    }
                }

                if (false == is_rice_more_enough)
                {
                    _labelExtendCost.text = string.Format("[FF4545]{0:N0}[-]", _cost_gold);
                }
                else
                {
                    _labelExtendCost.text = string.Format("[ECE723]{0:N0}[-]", _cost_gold);
                }
            }
        }
    }

    /// <summary>
    /// Cash version of SetButtonExtend. The caption is 1351 or 1018, and the price is the next
    /// level's CostCash, or 0 when the row is absent or the value is not positive. The affordable
    /// tag is 00FF8B, and the choice of tag still follows CanUpgrade rather than the player's cash.
    /// </summary>
    private void SetButtonUseCashExtend(bool isProduceItem, int kind, CTerritoryBuilding.Status status)
    {
        if (IsWork(status))
        {
            _labelUseCashExtend.text = NTextManager.Instance.GetText("Interface", "1011");    // 작업중
            _labelUseCashExtendCost.gameObject.SetActive(false);
        }
        else
        {
            string strText = NTextManager.Instance.GetText("Interface", "1351");    // 레벨업/키우기
            _labelUseCashExtend.text = isProduceItem ?
                NTextManager.Instance.GetText("Interface", "1018")     // 생산증원
                : strText;
            _labelUseCashExtendCost.gameObject.SetActive(true);

            // 업그레이드 예상 캐쉬 가격 표시
            CTerritoryBuilding selected_building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
            if (null != selected_building)
            {
                bool is_rice_more_enough = false;
                bool is_time_enough = false;
                bool is_correct_level = false;
                bool is_correct_palace_level = false;
                bool is_enough_rice = false;

                is_rice_more_enough = selected_building.CanUpgrade(ref is_enough_rice, ref is_time_enough, ref is_correct_level,
                    ref is_correct_palace_level, false);
                long _cost_cash = 0;
                NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(selected_building.kind, selected_building.level + 1, NrBuildingInfoType.NONE);
                if (null != buildingInfo)
                {
                    if (0 < buildingInfo.CostCash)
                    {
                        _cost_cash = buildingInfo.CostCash;
                    }
                }

                if (false == is_rice_more_enough)
                {
                    _labelUseCashExtendCost.text = string.Format("[FF4545]{0:N0}[-]", _cost_cash);
                }
                else
                {
                    _labelUseCashExtendCost.text = string.Format("[00FF8B]{0:N0}[-]", _cost_cash);
                }
            }
        }
    }

    /// <summary>
    /// Caption and enchant cost for the current level. The cost is tagged ECE723 when rice covers
    /// ENCAHNT_GOLD (1200 rice for a 1000 cost) and FF4545 otherwise. The row is dereferenced
    /// without a check, and every caller reaches here only after finding a positive ENCAHNT_GOLD on
    /// that same row.
    /// </summary>
    private void SetButtonReinforceBuilding()
    {
        CTerritoryBuilding selected_building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (null == selected_building) return;

        if (IsWork(selected_building.GetStatus()))
        {
            _labelReinforceBuilding.text = NTextManager.Instance.GetText("Interface", "1011");    // 작업중
            _labelReinforceBuilding_cost.gameObject.SetActive(false);
        }
        else
        {
            _labelReinforceBuilding.text = NTextManager.Instance.GetText("Interface", "1027");    // 강화
            _labelReinforceBuilding_cost.gameObject.SetActive(true);

            NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(selected_building.kind, selected_building.level, NrBuildingInfoType.NONE);
            int cost = buildingInfo.ENCAHNT_GOLD;

            if (cost <= NrTSingleton<CTerritory>.Instance.GetRice())
            {
                _labelReinforceBuilding_cost.text = string.Format("[ECE723]{0:N0}[-]", cost);
            }
            else
            {
                _labelReinforceBuilding_cost.text = string.Format("[FF4545]{0:N0}[-]", cost);
            }            
        }
    }

    /// <summary>
    /// Returns false for BAD, REINFORCED and UPGRADING, and true for every other status. The
    /// layouts treat true as busy: they add UseCash and leave out the building's own actions, and
    /// the captions switch to text 1011.
    /// </summary>
    private bool IsWork(CTerritoryBuilding.Status status)
    {
        if (CTerritoryBuilding.Status.BAD == status ||
            CTerritoryBuilding.Status.REINFORCED == status ||
            CTerritoryBuilding.Status.UPGRADING == status)
        {
            return (false);
        }

        return (true);
    }

    /// <summary>
    /// Layout-time fill of both cash labels. The build price is formatted as '{0:N0}[-]', with
    /// group separators, or shows text 2271 when it is zero. The horse price fills the param of the
    /// text 1864 template. The horse label is written even when territoryBuilding is null.
    /// </summary>
    private void SetUseCashCostLabel(CTerritoryBuilding territoryBuilding)
    {
        if (null != territoryBuilding)
        {
            // 캐쉬로 완료까지 남은 시간
            long _remainTime = territoryBuilding.GetCompleteTime() - PublicMethod.GetServerCurTime();

            // 캐쉬가격
            int _cost = GlobalFunc.GetCostZemFromBuild(_remainTime, true);

            _labelUseCashCost.text = _cost == 0 ? NTextManager.Instance.GetText("Interface", "2271") : string.Format("{0:N0}[-]", _cost);
        }

        // 캐쉬로 마필 구입
        int horse_capacity = NrTSingleton<CTerritory>.Instance.GetMaxHorseCapacity();
        int buy_horse_num = 0;
        buy_horse_num = horse_capacity - NrTSingleton<CTerritory>.Instance.get_horse_num();
        int cash_cost = GlobalFunc.GetCostZemFromHorse(buy_horse_num);
        string strText = NTextManager.Instance.GetText("Interface", "1864");    // 표시형식
        string _text = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _text, strText, "param", cash_cost);
        _labelUseCashHorse.text = _text;
    }

	/// <summary>
	/// Default layout, and the pattern the kind-specific layouts repeat. Info comes first, UseCash
	/// when busy, Extend when a next-level row exists, and ExtendBuilding when the current row has
	/// enchant gold and the building is not yet reinforced; each takes the next slot. Busy with
	/// both rows gives Info 1, UseCash 2, Extend 3, ExtendBuilding 4. Idle gives Info 1, Extend 2,
	/// ExtendBuilding 3.
	/// </summary>
	private void SetButtonCommon( CTerritoryBuilding territoryBuilding )
    {
        bool bIsWorking = IsWork(territoryBuilding.GetStatus());

        int nCount = 0;
        SetButton(++nCount, _goInfo);

        if (bIsWorking)
            SetButton(++nCount, _goUseCash);

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NONE);
        if (null != buildingInfo)
        {
            // 건설/업그레이드
            SetButton(++nCount, _goExtend);

            // A positive PRODUCE_ITEM_KIND on the next level switches the Extend caption to text
            // 1018.
            bool isProduceItem = (0 < buildingInfo.PRODUCE_ITEM_KIND) ? true : false;
            SetButtonExtend(isProduceItem, territoryBuilding.kind, territoryBuilding.GetStatus());
        }

        // The current-level row is dereferenced directly. nCount advances only for the buttons
        // actually placed, so slots stay contiguous.
        NrBuildingInfo buildingInfo2 = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NONE);
        if (0 < buildingInfo2.ENCAHNT_GOLD && !territoryBuilding.IsReinforced)
        {
            // 건물강화
            SetButton(++nCount, _goExtendBuilding);
            SetButtonReinforceBuilding();
        }

        // Called last so that the cash labels match the building just laid out.
        SetUseCashCostLabel(territoryBuilding);
    }

    /// <summary>
    /// Decides the deposit state for kind 3 and returns whether a deposit is possible now. remain
    /// is production start plus SAFEMONEY_INSERTTIME minus server time. At 0 or below, the bank is
    /// not waiting and is full when deposited plus SAFEMONEY_CAPACITY exceeds CapacityResource:
    /// 9000 + 2000 against 10000 is full, 8000 + 2000 is not. Above 0, it is waiting and remain is
    /// split into minutes and seconds (125 gives 2 and 5). Other kinds return false and leave the
    /// refs unchanged.
    /// </summary>
    private bool bank_can_deposit(CTerritoryBuilding building, ref bool is_waiting, ref bool is_fulled, ref long minute, ref long second)
    {
        if (building.kind != 3)
            return (false);

        NrBuildingInfo buildingInfo = building.buildinginfo;
        long remain_second = building.get_production_start_time() + buildingInfo.SAFEMONEY_INSERTTIME - PublicMethod.GetServerCurTime();

        if (remain_second <= 0)
        {
            is_waiting = false;
            is_fulled = NrTSingleton<CTerritory>.Instance.get_deposit_resource() + buildingInfo.SAFEMONEY_CAPACITY > buildingInfo.CapacityResource;
            return (!is_fulled);
        }
        else
        {
            is_waiting = true;
            is_fulled = false;

            minute = remain_second / 60;
            second = remain_second % 60;

            return (false);
        }
    }

    /// <summary>
    /// Toggles the Saving and Save roots, which share one slot. During build, reinforce or upgrade
    /// both are hidden. While waiting, Saving shows. Otherwise Save shows text 200, with param1 set
    /// to the FF4545 tag when full and the ECE723 tag when not, and param2 set to the deposit
    /// amount.
    /// </summary>
    private void bank_set_save_button(CTerritoryBuilding territoryBuilding, bool is_waiting, bool is_fulled)
    {
        if (territoryBuilding.IsBuilding() || territoryBuilding.IsReinforcing() || territoryBuilding.IsUpgrading())
        {
            _goSaveing.gameObject.SetActive(false);
            _goSave.gameObject.SetActive(false);
            _grid.Reposition();
            return;
        }

        if (is_waiting == true)
        {
            _goSaveing.gameObject.SetActive(true);
            _goSave.gameObject.SetActive(false);
        }
        else
        {
            _goSaveing.gameObject.SetActive(false);
            _goSave.gameObject.SetActive(true);

            string strText = NTextManager.Instance.GetText("System", "200");	// 예금가능
            string _text = string.Empty;
            string _param2 = string.Format("{0:N0}", territoryBuilding.buildinginfo.SAFEMONEY_CAPACITY);
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _text, strText, "param1", (is_fulled == true) ? "[FF4545]" : "[ECE723]"
                , "param2", _param2);
            _labelSaveAvailable.text = _text;
        }

        _grid.Reposition();
    }

    /// <summary>
    /// Shows Start or Complete in slot 3 for the mill. The resource comes from the building kind
    /// and the battle room type, which is NONE outside a battle room. Both roots are hidden unless
    /// the status is BAD or REINFORCED and that resource is not full. Otherwise remain is start
    /// plus SAFEMONEY_INSERTTIME minus server time: above 0 shows Complete with the countdown and
    /// also hides Extend, and at 0 or below shows Start.
    /// </summary>
    void mill_start_set_button(CTerritoryBuilding building)
    {
        BaseTable.NrBuildingInfoType Type = NrBuildingInfoType.NONE;
        if (null != SimBattleStage.battleRoom)
            Type = NrTSingleton<TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);

        bool _isFull = NrTSingleton<CTerritory>.Instance.IsResourceFull(BaseTable.TableBuildingInfo.GetResourceFromKind(building.kind, Type));

        if ((building.GetStatus() != CTerritoryBuilding.Status.BAD &&
            building.GetStatus() != CTerritoryBuilding.Status.REINFORCED) || _isFull)
        {
            _goStartMill.SetActive(false);
            _goCompleteMill.SetActive(false);
            return;
        }

        // Both roots go to slot 3 and one is hidden just below. Slot 3 follows Info and Extend,
        // which take slots 1 and 2 in an idle SetButtonMill layout that has a next-level row.
        SetButton(3, _goStartMill);
        SetButton(3, _goCompleteMill);
        long _production_start_time = building.get_production_start_time();
        NrBuildingInfo buildingInfo = building.buildinginfo;
        long remain_second = _production_start_time + buildingInfo.SAFEMONEY_INSERTTIME - PublicMethod.GetServerCurTime();

        if (remain_second > 0)
        {
            _goExtend.SetActive(false);
            _goStartMill.SetActive(false);
            _goCompleteMill.SetActive(true);

            _labelCompleteMillTime.text = PublicMethod.ConvertTimeDigitString(remain_second);
        }
        else
        {
            _goStartMill.SetActive(true);
            _goCompleteMill.SetActive(false);
        }
        _grid.Reposition();
    }
    
    /// <summary>
    /// Common layout plus the siege upgrade root in the next slot, which re-activates the root
    /// SetControl hid. Idle with both rows gives Info 1, Extend 2, ExtendBuilding 3, SiegeUpgrade
    /// 4.
    /// </summary>
    private void SetButtonPalace(CTerritoryBuilding territoryBuilding)
    {
        bool bIsWorking = IsWork(territoryBuilding.GetStatus());

        int nCount = 0;
        SetButton(++nCount, _goInfo);

        if (bIsWorking)
            SetButton(++nCount, _goUseCash);

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NONE);
        if (null != buildingInfo)
        {
            // 건설/업그레이드
            SetButton(++nCount, _goExtend);

            bool isProduceItem = (0 < buildingInfo.PRODUCE_ITEM_KIND) ? true : false;
            SetButtonExtend(isProduceItem, territoryBuilding.kind, territoryBuilding.GetStatus());
        }

        NrBuildingInfo buildingInfo2 = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NONE);
        if (0 < buildingInfo2.ENCAHNT_GOLD && !territoryBuilding.IsReinforced)
        {
            // 건물강화
            SetButton(++nCount, _goExtendBuilding);
            SetButtonReinforceBuilding();
        }

        SetButton(++nCount, _goSiegeUpgrade);

        SetUseCashCostLabel(territoryBuilding);

        // Same rule as the periodic refresh: while the palace model's own upgrade button is
        // active, Extend and UseCash leave the bar and the grid is repositioned.
        if (null != territoryBuilding &&
            15 == territoryBuilding.kind &&
            _goUseCash.activeInHierarchy &&
            territoryBuilding.buildingObj.Btn_PalaceUpagrade.gameObject.activeInHierarchy)
        {   // 왕궁인 경우
            _goExtend.SetActive(false);
            _goUseCash.SetActive(false);
            _grid.Reposition();
        }
    }

	/// <summary>
	/// Two-state labels for the accelerate button. accel_end is the acceleration end time minus
	/// server time. Above 0, the caption is text 2260 and the countdown shows; for example, an end
	/// of 1000 with now at 940 shows 60 seconds. Otherwise the caption is text 2254 and BOOST_CASH
	/// shows as the price.
	/// </summary>
	private void SetButtonFarmAccelerate()
	{
		CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
		if (building == null)
			return;

		long accel_end = building.GetAccelerateEnd() - PublicMethod.GetServerCurTime();
		if (accel_end > 0)	// 가속중
		{
			_labelFarmAccelerate.gameObject.SetActive(false);
			_labelFarmAccelerateAvailable.gameObject.SetActive(true);

			_labelFarmAccelerateText.text = NTextManager.Instance.GetText("Interface", "2260");		// 남은시간
			_labelFarmAccelerateAvailable.text = PublicMethod.ConvertTimeDigitString((int)accel_end);
		}
		else
		{
			_labelFarmAccelerate.gameObject.SetActive(true);
			_labelFarmAccelerateAvailable.gameObject.SetActive(false);

			_labelFarmAccelerateText.text = NTextManager.Instance.GetText("Interface", "2254");	// 즉시 완료
			_labelFarmAccelerate.text = string.Format("{0:N0}", building.buildinginfo.BOOST_CASH);
		}
	}

	/// <summary>
	/// Food-producing layout. When idle, CollectCoin and FarmAccelerate follow Extend. Idle with
	/// both rows gives Info 1, Extend 2, CollectCoin 3, FarmAccelerate 4, ExtendBuilding 5, which
	/// fills all five slots.
	/// </summary>
	private void SetButtonCollect(CTerritoryBuilding territoryBuilding)
    {
        bool bIsWorking = IsWork(territoryBuilding.GetStatus());

        int nCount = 0;
        SetButton(++nCount, _goInfo);

        if (bIsWorking)
            SetButton(++nCount, _goUseCash);

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NONE);
        if (null != buildingInfo)
        {
            // 건설/업그레이드
            SetButton(++nCount, _goExtend);

            bool isProduceItem = (0 < buildingInfo.PRODUCE_ITEM_KIND) ? true : false;
            SetButtonExtend(isProduceItem, territoryBuilding.kind, territoryBuilding.GetStatus());
        }

        if (!bIsWorking)
        {
            SetButton(++nCount, _goCollectCoin);
			SetButton(++nCount, _goFarmAccelerate);

			SetButtonFarmAccelerate();
        }

        NrBuildingInfo buildingInfo2 = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NONE);
        if (0 < buildingInfo2.ENCAHNT_GOLD && !territoryBuilding.IsReinforced)
        {
            // 건물강화
            SetButton(++nCount, _goExtendBuilding);
            SetButtonReinforceBuilding();
        }

        SetUseCashCostLabel(territoryBuilding);
    }

    /// <summary>
    /// Common layout with Harvest added when idle, between Extend and ExtendBuilding. It serves
    /// kinds 24, 25 and 26.
    /// </summary>
    private void SetButtonHarvest(CTerritoryBuilding territoryBuilding)
    {
        bool bIsWorking = IsWork(territoryBuilding.GetStatus());

        int nCount = 0;
        SetButton(++nCount, _goInfo);

        if (bIsWorking)
            SetButton(++nCount, _goUseCash);

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NONE);
        if (null != buildingInfo)
        {
            // 건설/업그레이드
            SetButton(++nCount, _goExtend);

            bool isProduceItem = (0 < buildingInfo.PRODUCE_ITEM_KIND) ? true : false;
            SetButtonExtend(isProduceItem, territoryBuilding.kind, territoryBuilding.GetStatus());
        }

        if (!bIsWorking)
        {
            SetButton(++nCount, _goHarvest);
        }

        NrBuildingInfo buildingInfo2 = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NONE);
        if (0 < buildingInfo2.ENCAHNT_GOLD && !territoryBuilding.IsReinforced)
        {
            // 건물강화
            SetButton(++nCount, _goExtendBuilding);
            SetButtonReinforceBuilding();
        }

        SetUseCashCostLabel(territoryBuilding);
    }

    /// <summary>
    /// Common layout with ProduceUnit added when idle. Kinds 10 and 12 both use it.
    /// </summary>
    private void SetButtonMakeUnit(CTerritoryBuilding territoryBuilding)
    {
        bool bIsWorking = IsWork(territoryBuilding.GetStatus());

        int nCount = 0;
        SetButton(++nCount, _goInfo);

        if (bIsWorking)
            SetButton(++nCount, _goUseCash);

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NONE);
        if (null != buildingInfo)
        {
            // 건설/업그레이드
            SetButton(++nCount, _goExtend);

            bool isProduceItem = (0 < buildingInfo.PRODUCE_ITEM_KIND) ? true : false;
            SetButtonExtend(isProduceItem, territoryBuilding.kind, territoryBuilding.GetStatus());
        }

        if (!bIsWorking)
        {
            SetButton(++nCount, _goProduceUnit);
        }

        NrBuildingInfo buildingInfo2 = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NONE);
        if (0 < buildingInfo2.ENCAHNT_GOLD && !territoryBuilding.IsReinforced)
        {
            // 건물강화
            SetButton(++nCount, _goExtendBuilding);
            SetButtonReinforceBuilding();
        }

        SetUseCashCostLabel(territoryBuilding);
    }

    /// <summary>
    /// Common layout with ProduceWeapon added when idle, for kind 13.
    /// </summary>
    private void SetButtonMakeWeapon(CTerritoryBuilding territoryBuilding)
    {
        bool bIsWorking = IsWork(territoryBuilding.GetStatus());

        int nCount = 0;
        SetButton(++nCount, _goInfo);

        if (bIsWorking)
            SetButton(++nCount, _goUseCash);

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NONE);
        if (null != buildingInfo)
        {
            // 건설/업그레이드
            SetButton(++nCount, _goExtend);

            bool isProduceItem = (0 < buildingInfo.PRODUCE_ITEM_KIND) ? true : false;
            SetButtonExtend(isProduceItem, territoryBuilding.kind, territoryBuilding.GetStatus());
        }

        if (!bIsWorking)
        {
            SetButton(++nCount, _goProduceWeapon);
        }

        NrBuildingInfo buildingInfo2 = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NONE);
        if (0 < buildingInfo2.ENCAHNT_GOLD && !territoryBuilding.IsReinforced)
        {
            // 건물강화
            SetButton(++nCount, _goExtendBuilding);
            SetButtonReinforceBuilding();
        }

        SetUseCashCostLabel(territoryBuilding);
    }

    /// <summary>
    /// Unlike the other layouts, ExtendBuilding comes before the idle-only ProduceHorseUnit, and
    /// the horse pair takes the slot after it, which is stored in _horseMakeIndex. Idle with both
    /// rows gives Info 1, Extend 2, ExtendBuilding 3, ProduceHorseUnit 4, pair 5. With neither row
    /// it gives ProduceHorseUnit 2, pair 3.
    /// </summary>
    private void SetButtonMakeCavalry(CTerritoryBuilding territoryBuilding)
    {
        bool bIsWorking = IsWork(territoryBuilding.GetStatus());

        int nCount = 0;
        SetButton(++nCount, _goInfo);

        if (bIsWorking)
            SetButton(++nCount, _goUseCash);

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NONE);
        if (null != buildingInfo)
        {
            // 건설/업그레이드
            SetButton(++nCount, _goExtend);

            bool isProduceItem = (0 < buildingInfo.PRODUCE_ITEM_KIND) ? true : false;
            SetButtonExtend(isProduceItem, territoryBuilding.kind, territoryBuilding.GetStatus());
        }

        NrBuildingInfo buildingInfo2 = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NONE);
        if (0 < buildingInfo2.ENCAHNT_GOLD && !territoryBuilding.IsReinforced)
        {
            // 건물강화
            SetButton(++nCount, _goExtendBuilding);
            SetButtonReinforceBuilding();
        }

        if (!bIsWorking)
        {
            SetButton(++nCount, _goProduceHorseUnit);
            _horseMakeIndex = ++nCount;
            horse_make_set_button(_horseMakeIndex, territoryBuilding);
        }

        SetUseCashCostLabel(territoryBuilding);
    }

    /// <summary>
    /// Same pattern as the mill. Both horse roots are hidden unless the status is BAD or
    /// REINFORCED. Otherwise remain is start plus horse_make_time minus server time: above 0 shows
    /// the cash-complete root with the countdown and hides Extend, and at 0 or below shows Make.
    /// The capacity check is in OnClickMakeHorse.
    /// </summary>
    void horse_make_set_button(int index, CTerritoryBuilding building)
    {
        if ((building.GetStatus() != CTerritoryBuilding.Status.BAD &&
            building.GetStatus() != CTerritoryBuilding.Status.REINFORCED))
        {
            _goMakeHorse.SetActive(false);
            _goCashMakeHorse.SetActive(false);
            return;
        }

        SetButton(index, _goMakeHorse);
        SetButton(index, _goCashMakeHorse);
        long _production_start_time = building.get_production_start_time();
        NrBuildingInfo buildingInfo = building.buildinginfo;
        long remain_second = _production_start_time + buildingInfo.horse_make_time - PublicMethod.GetServerCurTime();

        if (remain_second > 0)
        {
            _goExtend.SetActive(false);
            _goMakeHorse.SetActive(false);
            _goCashMakeHorse.SetActive(true);

            _labelCompleteHorseMakeTime.text = PublicMethod.ConvertTimeDigitString(remain_second);
        }
        else
        {
            _goMakeHorse.SetActive(true);
            _goCashMakeHorse.SetActive(false);
        }
        _grid.Reposition();
    }

    /// <summary>
    /// Common layout with ReinforceUnit added when idle, for kind 21.
    /// </summary>
    private void SetButtonReinforceUnit(CTerritoryBuilding territoryBuilding)
    {
        bool bIsWorking = IsWork(territoryBuilding.GetStatus());

        int nCount = 0;
        SetButton(++nCount, _goInfo);

        if (bIsWorking)
            SetButton(++nCount, _goUseCash);

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NONE);
        if (null != buildingInfo)
        {
            // 건설/업그레이드
            SetButton(++nCount, _goExtend);

            bool isProduceItem = (0 < buildingInfo.PRODUCE_ITEM_KIND) ? true : false;
            SetButtonExtend(isProduceItem, territoryBuilding.kind, territoryBuilding.GetStatus());
        }

        if (!bIsWorking)
        {
            SetButton(++nCount, _goReinforceUnit);
        }

        NrBuildingInfo buildingInfo2 = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NONE);
        if (0 < buildingInfo2.ENCAHNT_GOLD && !territoryBuilding.IsReinforced)
        {
            // 건물강화
            SetButton(++nCount, _goExtendBuilding);
            SetButtonReinforceBuilding();
        }

        SetUseCashCostLabel(territoryBuilding);
    }

    /// <summary>
    /// Common layout with ReinforceWeapon added when idle, for kind 22.
    /// </summary>
    private void SetButtonReinforceWeapon(CTerritoryBuilding territoryBuilding)
    {
        bool bIsWorking = IsWork(territoryBuilding.GetStatus());

        int nCount = 0;
        SetButton(++nCount, _goInfo);

        if (bIsWorking)
            SetButton(++nCount, _goUseCash);

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NONE);
        if (null != buildingInfo)
        {
            // 건설/업그레이드
            SetButton(++nCount, _goExtend);

            bool isProduceItem = (0 < buildingInfo.PRODUCE_ITEM_KIND) ? true : false;
            SetButtonExtend(isProduceItem, territoryBuilding.kind, territoryBuilding.GetStatus());
        }

        if (!bIsWorking)
        {
            SetButton(++nCount, _goReinforceWeapon);
        }

        NrBuildingInfo buildingInfo2 = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NONE);
        if (0 < buildingInfo2.ENCAHNT_GOLD && !territoryBuilding.IsReinforced)
        {
            // 건물강화
            SetButton(++nCount, _goExtendBuilding);
            SetButtonReinforceBuilding();
        }

        SetUseCashCostLabel(territoryBuilding);
    }

	/// <summary>
	/// When idle, adds DivideUnit, plus General only if the territory has at least one general.
	/// </summary>
	private void SetButtonCamp(CTerritoryBuilding territoryBuilding)
    {
        bool bIsWorking = IsWork(territoryBuilding.GetStatus());

        int nCount = 0;
        SetButton(++nCount, _goInfo);

        if (bIsWorking)
            SetButton(++nCount, _goUseCash);

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NONE);
        if (null != buildingInfo)
        {
            // 건설/업그레이드
            SetButton(++nCount, _goExtend);

            bool isProduceItem = (0 < buildingInfo.PRODUCE_ITEM_KIND) ? true : false;
            SetButtonExtend(isProduceItem, territoryBuilding.kind, territoryBuilding.GetStatus());
        }

        if (!bIsWorking)
        {
            SetButton(++nCount, _goDivideUnit);

            if (0 < NrTSingleton<CTerritory>.Instance.GetGeneralCount())
            {
                SetButton(++nCount, _goGeneral);
            }
        }

        NrBuildingInfo buildingInfo2 = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NONE);
        if (0 < buildingInfo2.ENCAHNT_GOLD && !territoryBuilding.IsReinforced)
        {
            // 건물강화
            SetButton(++nCount, _goExtendBuilding);
            SetButtonReinforceBuilding();
        }

        SetUseCashCostLabel(territoryBuilding);
    }

    /// <summary>
    /// Like SetButtonCamp, but General is added whenever the building is idle, with no general
    /// count check.
    /// </summary>
    private void SetButtonCavalryCamp(CTerritoryBuilding territoryBuilding)
    {
        bool bIsWorking = IsWork(territoryBuilding.GetStatus());

        int nCount = 0;
        SetButton(++nCount, _goInfo);

        if (bIsWorking)
            SetButton(++nCount, _goUseCash);

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NONE);
        if (null != buildingInfo)
        {
            // 건설/업그레이드
            SetButton(++nCount, _goExtend);

            bool isProduceItem = (0 < buildingInfo.PRODUCE_ITEM_KIND) ? true : false;
            SetButtonExtend(isProduceItem, territoryBuilding.kind, territoryBuilding.GetStatus());
        }

        if (!bIsWorking)
        {
            SetButton(++nCount, _goDivideUnit);
            SetButton(++nCount, _goGeneral);
        }

        NrBuildingInfo buildingInfo2 = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NONE);
        if (0 < buildingInfo2.ENCAHNT_GOLD && !territoryBuilding.IsReinforced)
        {
            // 건물강화
            SetButton(++nCount, _goExtendBuilding);
            SetButtonReinforceBuilding();
        }

        SetUseCashCostLabel(territoryBuilding);
    }

    /// <summary>
    /// When idle, adds SupportUnitCondition and Help, plus General if any general exists. Idle with
    /// both rows and a general fills slots 1 to 5 with Info, Extend, SupportUnitCondition, Help and
    /// General. ExtendBuilding then gets index 6, which has no slot, so it stays hidden while its
    /// labels are still filled.
    /// </summary>
    private void SetButtonBeacon(CTerritoryBuilding territoryBuilding)
    {
        bool bIsWorking = IsWork(territoryBuilding.GetStatus());

        int nCount = 0;
        SetButton(++nCount, _goInfo);

        if (bIsWorking)
            SetButton(++nCount, _goUseCash);

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NONE);
        if (null != buildingInfo)
        {
            // 건설/업그레이드
            SetButton(++nCount, _goExtend);

            bool isProduceItem = (0 < buildingInfo.PRODUCE_ITEM_KIND) ? true : false;
            SetButtonExtend(isProduceItem, territoryBuilding.kind, territoryBuilding.GetStatus());
        }

        if (!bIsWorking)
        {
            SetButton(++nCount, _goSupportUnitCondition);
            SetButton(++nCount, _goHelp);

            if (0 < NrTSingleton<CTerritory>.Instance.GetGeneralCount())
            {
                SetButton(++nCount, _goGeneral);
            }
        }

        NrBuildingInfo buildingInfo2 = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NONE);
        if (0 < buildingInfo2.ENCAHNT_GOLD && !territoryBuilding.IsReinforced)
        {
            // 건물강화
            SetButton(++nCount, _goExtendBuilding);
            SetButtonReinforceBuilding();
        }

        SetUseCashCostLabel(territoryBuilding);
    }

    /// <summary>
    /// The mill roots come from mill_start_set_button at the fixed slot 3. The helper is only
    /// called when idle here, but the periodic refresh calls it regardless.
    /// </summary>
    private void SetButtonMill(CTerritoryBuilding territoryBuilding)
    {
        bool bIsWorking = IsWork(territoryBuilding.GetStatus());

        int nCount = 0;
        SetButton(++nCount, _goInfo);

        if (bIsWorking)
            SetButton(++nCount, _goUseCash);

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NONE);
        if (null != buildingInfo)
        {
            // 건설/업그레이드
            SetButton(++nCount, _goExtend);

            bool isProduceItem = (0 < buildingInfo.PRODUCE_ITEM_KIND) ? true : false;
            SetButtonExtend(isProduceItem, territoryBuilding.kind, territoryBuilding.GetStatus());
        }

        if (!bIsWorking)
        {
            mill_start_set_button(territoryBuilding);
        }

        NrBuildingInfo buildingInfo2 = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NONE);
        if (0 < buildingInfo2.ENCAHNT_GOLD && !territoryBuilding.IsReinforced)
        {
            // 건물강화
            SetButton(4, _goExtendBuilding);
            SetButtonReinforceBuilding();
        }

        SetUseCashCostLabel(territoryBuilding);
    }

    /// <summary>
    /// Common layout with MarketTrade added when idle. Placing it re-activates the root that
    /// SetControl hid.
    /// </summary>
    private void SetButtonMarket(CTerritoryBuilding territoryBuilding)
    {
        bool bIsWorking = IsWork(territoryBuilding.GetStatus());

        int nCount = 0;
        SetButton(++nCount, _goInfo);

        if (bIsWorking)
            SetButton(++nCount, _goUseCash);

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NONE);
        if (null != buildingInfo)
        {
            // 건설/업그레이드
            SetButton(++nCount, _goExtend);

            bool isProduceItem = (0 < buildingInfo.PRODUCE_ITEM_KIND) ? true : false;
            SetButtonExtend(isProduceItem, territoryBuilding.kind, territoryBuilding.GetStatus());
        }

        if (!bIsWorking)
        {
            SetButton(++nCount, _goMarketTrade);
        }

        NrBuildingInfo buildingInfo2 = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NONE);
        if (0 < buildingInfo2.ENCAHNT_GOLD && !territoryBuilding.IsReinforced)
        {
            // 건물강화
            SetButton(++nCount, _goExtendBuilding);
            SetButtonReinforceBuilding();
        }

        SetUseCashCostLabel(territoryBuilding);
    }

    /// <summary>
    /// Layout for removable kinds: removal in slot 1. When busy, UseCash goes in slot 2 with its
    /// price computed inline, and the removal caption becomes text 1011. Otherwise the caption is
    /// 1718. The caller repositions the grid afterwards.
    /// </summary>
    private void SetButtonRemoveBuilding(CTerritoryBuilding territoryBuilding)
    {
        int nCount = 0;
        SetButton(++nCount, _goRemoveBuilding);

        if (IsWork(territoryBuilding.GetStatus()))
        {
            SetButton(++nCount, _goUseCash);

            int costCash	= GlobalFunc.GetCostZemFromBuild( territoryBuilding.GetCompleteTime() - PublicMethod.GetServerCurTime(), true );
			_labelUseCashCost.text	= costCash == 0 ? NTextManager.Instance.GetText("Interface", "2271") : string.Format("{0:N0}[-]", costCash);
			_labelRemoveBuilding.text = NTextManager.Instance.GetText("Interface", "1011");	// 작업중
		}
        else
        {
            _labelRemoveBuilding.text = NTextManager.Instance.GetText("Interface", "1718");	// 철거하기
        }
    }

    /// <summary>
    /// Recharge price for one trap from the unit table. A trap with subkind above 0 leaves the
    /// label unchanged. The FF4545 tag is used when rice is below the price.
    /// </summary>
    private void set_trap_recharge_button(UILabel lb_cost, CTerritoryBuilding building)
    {
        if (0 < building.subkind) return;

        NrUnitInfo unitinfo = NrTSingleton<TableUnitInfo>.Instance.Get(building.kind, building.level, NrUnitInfoType.NONE);
        int recharge_cost = unitinfo.RECHARGE_PRICE;


        if (NrTSingleton<CTerritory>.Instance.GetRice() < recharge_cost)
        {
            lb_cost.text = string.Format("[FF4545]{0:N0}[-]", (int)recharge_cost);
        }
        else
        {
            lb_cost.text = string.Format("[ECE723]{0:N0}[-]", (int)recharge_cost);
        }
    }

    /// <summary>
    /// Sums RECHARGE_PRICE over the listed traps with subkind 0 and skips the rest. Prices 100 and
    /// 150 at subkind 0, plus one trap at subkind 2, total 250. The tag compares that total with
    /// rice.
    /// </summary>
    private void set_trap_Allrecharge_button(UILabel lb_cost, List<CTerritoryBuilding> buildingList)
    {
        int sum_recharge_cost = 0;

        for (int index = 0; index < buildingList.Count; ++index)
        {
            if (0 < buildingList[index].subkind) continue;
            NrUnitInfo unitinfo = NrTSingleton<TableUnitInfo>.Instance.Get(buildingList[index].kind, buildingList[index].level, NrUnitInfoType.NONE);
            sum_recharge_cost += unitinfo.RECHARGE_PRICE;
        }

        if (NrTSingleton<CTerritory>.Instance.GetRice() < sum_recharge_cost)
        {
            lb_cost.text = string.Format("[FF4545]{0:N0}[-]", sum_recharge_cost);
        }
        else
        {
            lb_cost.text = string.Format("[ECE723]{0:N0}[-]", sum_recharge_cost);
        }
    }

    /// <summary>
    /// Trap layout. ExtendCaltrop replaces Extend. A trap at subkind 0 also gets single and all
    /// repair for kind 2001, or single and all powder recharge for kinds 2002 and 2003, whether or
    /// not it is busy. Idle with all rows on kind 2001 gives Info 1, ExtendCaltrop 2, RepairTrap 3,
    /// RepairAllTrap 4, ExtendBuilding 5.
    /// </summary>
    private void SetButtonTrap(CTerritoryBuilding territoryBuilding)
    {
        bool bIsWorking = IsWork(territoryBuilding.GetStatus());

        int nCount = 0;
        SetButton(++nCount, _goInfo);

        if (bIsWorking)
            SetButton(++nCount, _goUseCash);

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NONE);
        if (null != buildingInfo)
        {
            // 키우기
            SetButton(++nCount, _goExtendCaltrop);
            SetButtonExtend_Trap(territoryBuilding.kind, territoryBuilding.GetStatus());
        }

        if (0 == territoryBuilding.subkind)
        {   // 보유 개수가 0인 경우만
            switch (territoryBuilding.kind)
            {
                case 2001: set_trap_recharge_button(_labelRepaireTrapCost, territoryBuilding); SetButton(++nCount, _goRepairTrap);
                    if (0 < territoryBuilding.subkind) break;
                    set_trap_Allrecharge_button(_labelAllRepaireTrapCost, GetTrapList()); SetButton(++nCount, _goRepairAllTrap);
                    break;
                case 2002:
                case 2003: set_trap_recharge_button(_labelRechargePowderCost, territoryBuilding); SetButton(++nCount, _goRechargePowder);
                    if (0 < territoryBuilding.subkind) break;
                    set_trap_Allrecharge_button(_labelAllRechargePowderCost, GetTrapList()); SetButton(++nCount, _goRechargeAllPowder);
                    break;
            }

        }

        NrBuildingInfo buildingInfo2 = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NONE);
        if (0 < buildingInfo2.ENCAHNT_GOLD && !territoryBuilding.IsReinforced)
        {
            // 건물강화
            SetButton(++nCount, _goExtendBuilding);
            SetButtonReinforceBuilding();
        }
        SetUseCashCostLabel(territoryBuilding);
    }
    /// <summary>
    /// When idle, Saving and Save share one slot and TakeOut takes the next. bank_set_save_button
    /// then hides one of the pair, and may hide both while a job runs.
    /// </summary>
    private void SetButtonBank(CTerritoryBuilding territoryBuilding)
    {
        bool bIsWorking = IsWork(territoryBuilding.GetStatus());

        int nCount = 0;
        SetButton(++nCount, _goInfo);

        if (bIsWorking)
            SetButton(++nCount, _goUseCash);

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NONE);
        if (null != buildingInfo)
        {
            // 건설/업그레이드
            SetButton(++nCount, _goExtend);

            bool isProduceItem = (0 < buildingInfo.PRODUCE_ITEM_KIND) ? true : false;
            SetButtonExtend(isProduceItem, territoryBuilding.kind, territoryBuilding.GetStatus());
        }

        if (!bIsWorking)
        {
            SetButton(++nCount, _goSaveing);
            SetButton(nCount, _goSave);
            SetButton(++nCount, _goTakeOut);

            long minute = 0;
            long second = 0;

            bool is_waiting = false;
            bool is_fulled = false;

            bank_can_deposit(territoryBuilding, ref is_waiting, ref is_fulled, ref minute, ref second);

            bank_set_save_button(territoryBuilding, is_waiting, is_fulled);
        }

        NrBuildingInfo buildingInfo2 = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NONE);
        if (0 < buildingInfo2.ENCAHNT_GOLD && !territoryBuilding.IsReinforced)
        {
            // 건물강화
            SetButton(++nCount, _goExtendBuilding);
            SetButtonReinforceBuilding();
        }

        SetUseCashCostLabel(territoryBuilding);
    }

    /// <summary>
    /// Uses the cash upgrade root instead of Extend, and only while idle. Idle with both rows gives
    /// Info 1, UseCashExtend 2, ExtendBuilding 3.
    /// </summary>
    private void SetButtonGoldTurret(CTerritoryBuilding territoryBuilding)
    {
        bool bIsWorking = IsWork(territoryBuilding.GetStatus());

        int nCount = 0;
        SetButton(++nCount, _goInfo);

        if (bIsWorking)
            SetButton(++nCount, _goUseCash);

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NONE);
        if (null != buildingInfo && !bIsWorking)
        {
            // 캐쉬사용 건설/업그레이드
            SetButton(++nCount, _goUseCashExtend);

            bool isProduceItem = (0 < buildingInfo.PRODUCE_ITEM_KIND) ? true : false;
            SetButtonUseCashExtend(isProduceItem, territoryBuilding.kind, territoryBuilding.GetStatus());
        }

        NrBuildingInfo buildingInfo2 = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NONE);
        if (0 < buildingInfo2.ENCAHNT_GOLD && !territoryBuilding.IsReinforced)
        {
            // 건물강화
            SetButton(++nCount, _goExtendBuilding);
            SetButtonReinforceBuilding();
        }
        SetUseCashCostLabel(territoryBuilding);
    }

    /// <summary>
    /// Starts cash completion for the building held by TSelectBuildingManager, not the CTerritory
    /// selection the other handlers read.
    /// </summary>
    public void OnClickUseCash()
    {
        NrTSingleton<TerritoryWorker>.Instance.UseCashProgress(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX);
    }

    /// <summary>
    /// Picks the selection source by scene, visited or own territory. For kind 19 it refreshes the
    /// beacon unit list first. It then opens the info form through the matching helper, which reads
    /// the selection again.
    /// </summary>
    public void OnClickInfo()
    {
        CTerritoryBuilding NowLevel_building;
        if (Scene.CurScene == Scene.Type.VISIT)
        {
            NowLevel_building = NrTSingleton<CVisitTerritory>.Instance.GetSelectedBuilding();
        }
        else
        {
            NowLevel_building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        }

        if (NowLevel_building == null) return;

        // 봉화대이면 지원군 목록 갱신
        if (NowLevel_building.kind == 19)
        {
            NrTSingleton<CTerritory>.Instance.UpdateBeaconUnitList();
        }

        if (Scene.CurScene == Scene.Type.VISIT)
        {
            _onclick_info_visitterritory();
        }
        else
        {
            _onclick_info_myterritory();
        }
    }

    /// <summary>
    /// Opens the info form and hands it the building. Both helpers set _territoryType before
    /// calling this.
    /// </summary>
    void SetBuildingInfo(CTerritoryBuilding NowLevel_building)
    {
        BuildingInfoDlg dlg =
            UIFormManager.Instance.OpenUIForm<BuildingInfoDlg>("BuildingInfo3_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        dlg.SetTerritoryBulding(NowLevel_building);
    }

    /// <summary>
    /// Marks the visited-territory selection as Visit before the info form receives it.
    /// </summary>
    void _onclick_info_visitterritory()
    {
        CTerritoryBuilding NowLevel_building = NrTSingleton<CVisitTerritory>.Instance.GetSelectedBuilding();
        if (null == NowLevel_building) return;
        NowLevel_building._territoryType = CTerritoryBuilding.TerritoryType.Visit;
        SetBuildingInfo(NowLevel_building);

        GameObject FrameObj = GameObject.Find("@MainFrameWork");
        MainFramework framework = FrameObj.GetComponent<MainFramework>();
        if (null != framework && 1 == framework.NewBuildingInfo)
        {
            return;
        }
    }

    /// <summary>
    /// Marks the own-territory selection as Mine before the info form receives it.
    /// </summary>
    void _onclick_info_myterritory()
    {
        CTerritoryBuilding NowLevel_building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (null == NowLevel_building) return;
        NowLevel_building._territoryType = CTerritoryBuilding.TerritoryType.Mine;
        SetBuildingInfo(NowLevel_building);

        GameObject FrameObj = GameObject.Find("@MainFrameWork");
        MainFramework framework = FrameObj.GetComponent<MainFramework>();
        if (null != framework && 1 == framework.NewBuildingInfo)
        {
            return;
        }
    }

    /// <summary>
    /// Extend and Grow handler. It refuses with a message when the building runs a hunting,
    /// huckster or package command (1301 for a general, otherwise System 456). It also refuses
    /// while units train, with 1155 for kinds 10, 12 and 40 and 1156 for kind 13. A trap at subkind
    /// 0 gets System 273, and kind 40 with horse time left while available gets Notify 355.
    /// Otherwise an idle building opens the upgrade form and a busy one is asked to cancel.
    /// </summary>
    public void OnClickExtend()
    {
        CTerritoryBuilding NowLevel_building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();

        if (NowLevel_building == null) return;
        if (NowLevel_building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.eHUNTING_PRODUCE ||
            NowLevel_building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.eHUCKSTER ||
            NowLevel_building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.ePACKAGE_PRODUCE)
        {
            if (GameDef.IsGeneral(NowLevel_building.GetWorkKind()))
            {
                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Interface", "1301"), GameDef.eSYSTEM_MESSAGE_TYPE.RED_ERROR_ANGEL, 0);
            }

            else GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "456"), GameDef.eSYSTEM_MESSAGE_TYPE.RED_ERROR_ANGEL, 0);
            return;
        }

        TerritoryUnitTrainingWorker unitTrainingWorker = NowLevel_building.getUnitTrainingWorker();
        if (null != unitTrainingWorker && unitTrainingWorker.getTrainingUnitKindNum() > 0)
        {
            if (NowLevel_building.kind == 10 ||
                NowLevel_building.kind == 40 ||
                NowLevel_building.kind == 12 )
            {
                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Interface", "1155"), GameDef.eSYSTEM_MESSAGE_TYPE.RED_ERROR_ANGEL, 0);     // 훈련중인 병력을 업그레이드 할 수 없습니다
            }

            if (NowLevel_building.kind == 13)
            {
                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Interface", "1156"), GameDef.eSYSTEM_MESSAGE_TYPE.RED_ERROR_ANGEL, 0);     // 생산중인 병기를 업그레이드 할 수 없습니다
            }
            return;
        }

        // istrap from the unit table marks trap kinds. A trap whose subkind is 0 is refused before
        // any upgrade is attempted.
        NrUnitInfo trapinfo = NrTSingleton<TableUnitInfo>.Instance.Get(NowLevel_building.kind, NowLevel_building.level, NrUnitInfoType.NONE);

        if (0 < trapinfo.istrap && 0 == NowLevel_building.subkind)
        {
            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "273"), GameDef.eSYSTEM_MESSAGE_TYPE.RED_ERROR_ANGEL, 0);     // 준비된 장애물이 없습니다    
            return;
        }

        if (NowLevel_building.kind == 40)
        {
            long mill_end = NowLevel_building.get_production_start_time() + NowLevel_building.buildinginfo.horse_make_time - PublicMethod.GetServerCurTime();
            if (0 < mill_end && NowLevel_building.IsAvailable())
            {
                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Notify", "355"), GameDef.eSYSTEM_MESSAGE_TYPE.RED_ERROR_ANGEL, 0);     // 마방이 사용중 입니다
                return;
            }
        }

        // Idle means not upgrading, building or reinforcing. Tutorial progress advances only on
        // this path, and only while the arrow is enabled.
        if (false == NowLevel_building.IsUpgrading() &&
            false == NowLevel_building.IsBuilding() &&
            false == NowLevel_building.IsReinforcing())
        {
            Upgrade(NowLevel_building);

            if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnableArrow)
            {
                string strtext = string.Empty;
                NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(strtext);
            }
        }
        else
        {
            // The selection is released before the confirm box appears, so DeleUpgradeCancel
            // receives the building IDX as userdata and looks the building up again.
            NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();

            string strTitle = string.Empty;
            string strMessage = string.Empty;
            // Item-producing buildings use word 1018 in the cancel texts. Others get a word chosen
            // by state (build, upgrade, reinforce), and the literal 'error' when no state matches.
            if (NowLevel_building.buildinginfo.PRODUCE_ITEM_KIND > 0)
            {
                string strWord = NTextManager.Instance.GetText("Interface", "1018");   // 생산증원 
                string strTitleTemp = NTextManager.Instance.GetText("System", "201");   // [param]을 취소하시겠습니까?
                string _Title = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _Title, strTitleTemp, "param", strWord);
                strTitle = _Title;

                string strMessageTemp = NTextManager.Instance.GetText("System", "202");   //진행중인 [param]이(가) 취소되고 사용한 자원은 환불되지 않습니다. 계속하시겠습니까?
                string _message = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _message, strMessageTemp, "param", strWord);
                strMessage = _message;
            }
            else
            {
                string strWordFirst = "error";
                if (NowLevel_building.IsBuilding())
                {
                    strWordFirst = NTextManager.Instance.GetText("System", "203");        // 진행중인 건설 명령                    
                }
                else if (NowLevel_building.IsUpgrading())
                {
                    strWordFirst = NTextManager.Instance.GetText("Interface", "1013");    // Lv.점프
                }
                else if (NowLevel_building.IsReinforcing())
                {
                    strWordFirst = NTextManager.Instance.GetText("Interface", "1270");    // 강화
                }

                string strTitleTemp = NTextManager.Instance.GetText("System", "201");
                string _Title = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _Title, strTitleTemp, "param", strWordFirst);
                strTitle = _Title;

                string strMessageTemp = NTextManager.Instance.GetText("System", "204");   //지금 진행중인 [param]이(가) 취소되고 사용한 자원은 환불되지 않습니다. 계속하시겠습니까?
                string _message = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _message, strMessageTemp, "param", strWordFirst);
                strMessage = _message;
            }

            NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(DeleUpgradeCancel),
                null, strTitle, strMessage, NowLevel_building.IDX.ToString());
        }

        // Reached after both the idle and busy paths, but not after the early refusals. An open
        // MakeUnitDlg is refreshed too, if GetUIForm returns one.
        NrTSingleton<NpcGuide>.Instance.OnNpcGuide(NpcGuide.eEventType.ClickUpgradeButton);

		MakeUnitDlg dlg = UIFormManager.Instance.GetUIForm<MakeUnitDlg>("MakeUnit_New4", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if ( null != dlg)
		{
			dlg.UpdateData();
		}
	}
    /// <summary>
    /// Confirm callback for cancelling. It parses the IDX, re-fetches the building and maps its
    /// state to a command in this order: building gives eCHANGE_TERRITORY, upgrading gives
    /// eCHANGE_TERRITORY2, reinforcing gives eCHANGE_TERRITORY3. If the job ended before the
    /// answer, no state matches and nothing is sent. Convert.ToInt64 throws on non-numeric text,
    /// but the callers pass IDX.ToString().
    /// </summary>
    void DeleUpgradeCancel(string userdata)
    {
        if (null == userdata)
        {
            NDebug.Log("null == userdata");
            return;
        }

        long IDX = System.Convert.ToInt64(userdata);
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(IDX);
        if (building == null)
        {
            NDebug.Log("building is null.");
            return;
        }

        GameDef.eCOMMAND_TYPE cmd = GameDef.eCOMMAND_TYPE.NONE;
        bool isBuild = building.IsBuilding();
        bool isUpgrade = building.IsUpgrading();
        bool isReinforce = building.IsReinforcing();
        if (isBuild)
            cmd = GameDef.eCOMMAND_TYPE.eCHANGE_TERRITORY;
        else if (isUpgrade)
            cmd = GameDef.eCOMMAND_TYPE.eCHANGE_TERRITORY2;
        else if (isReinforce)
            cmd = GameDef.eCOMMAND_TYPE.eCHANGE_TERRITORY3;
        else
        {
            NDebug.Log("else DeleUpgradeCancel");
            return;
        }

        GS_COMMAND_CANCEL_REQ packet = new GS_COMMAND_CANCEL_REQ();
        packet.BIDX = building.IDX;
        packet.CommandType = cmd;
        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_COMMAND_CANCEL_REQ, packet);
    }

    /// <summary>
    /// Opens the upgrade form and passes the building first to its selection setter, then to its
    /// info setter.
    /// </summary>
    void Upgrade(CTerritoryBuilding NowLevel_building)
    {
        if (NowLevel_building == null)
        {
            NDebug.LogWarning("_building is null");
            return;
        }

        BuildingUpgradeInfoDlg dlg =
            UIFormManager.Instance.OpenUIForm<BuildingUpgradeInfoDlg>("BuildingUpgradeInfo3_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        dlg.SelectBuilding(NowLevel_building);
        dlg.SetBuildingUpgradeInfo(NowLevel_building);
    }

    /// <summary>
    /// Same form as OnClickWeaponUpgrade. Only the eType differs: SCHOOL here, WORKSHOP there.
    /// </summary>
    public void OnClickUnitUpgrade()
    {
        UnitUpgradeDlg dlg = UIFormManager.Instance.OpenUIForm<UnitUpgradeDlg>("UnitUpgrade_New",
            TsLoadRequest.LoadType.None, "UI Root (2D)");

        if (null != dlg)
        {
            dlg.UpdateData(UnitUpgradeDlg.eType.SCHOOL);
            dlg.PanelPositionSetting_AccordingTo_SelectedItem();
        }
    }

    public void OnClickWeaponUpgrade()
    {
        UnitUpgradeDlg dlg = UIFormManager.Instance.OpenUIForm<UnitUpgradeDlg>("UnitUpgrade_New",
            TsLoadRequest.LoadType.None, "UI Root (2D)");

        if (null != dlg)
        {
            dlg.UpdateData(UnitUpgradeDlg.eType.WORKSHOP);
            dlg.PanelPositionSetting_AccordingTo_SelectedItem();
        }
    }

    /// <summary>
    /// Shared by the unit, weapon and horse-unit produce buttons. The form is opened without any
    /// building argument. Tutorial progress advances when IsCheckUnit is set.
    /// </summary>
    public void OnClickMakeSolider()
    {
		MakeUnitDlg dlg = UIFormManager.Instance.OpenUIForm<MakeUnitDlg>("MakeUnit_New4", TsLoadRequest.LoadType.None, "UI Root (2D)");

		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsCheckUnit)
        {
            string strtext = string.Empty;
            NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(strtext);
        }
        NrTSingleton<NpcGuide>.Instance.OnNpcGuide(NpcGuide.eEventType.ClickMakeUnitButton);
    }

    /// <summary>
    /// Shared by CollectCoin and Harvest. It sends a collect request only when IsCollect allows,
    /// and releases the selection either way.
    /// </summary>
    public void OnClickCollect()
    {
        CTerritoryBuilding NowLevel_building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (NowLevel_building == null) return;
        if (NowLevel_building.IsCollect())
        {
            NowLevel_building.CollectRequest();
        }
        NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
    }

    /// <summary>
    /// Ignored in the visit scene. Otherwise it opens the beacon settings form.
    /// </summary>
    public void OnClickSupportRequest()
    {
        if (Scene.CurScene == Scene.Type.VISIT)
        {
            return;
        }

        BeaconSettingDlg dlg = UIFormManager.Instance.OpenUIForm<BeaconSettingDlg>("Beacon_Setting_New3",
            TsLoadRequest.LoadType.None, "UI Root (2D)");
    }

    /// <summary>
    /// Ignored in the visit scene. Otherwise it opens the beacon record form.
    /// </summary>
    public void OnClickSupportUnitCondition()
    {
        if (Scene.CurScene == Scene.Type.VISIT)
        {
            return;
        }

        BeaconRecordDlg dlg = UIFormManager.Instance.OpenUIForm<BeaconRecordDlg>("Beacon_Record_New4",
            TsLoadRequest.LoadType.None, "UI Root (2D)");
    }

    /// <summary>
    /// Opens the general control form bound to the selected building's IDX.
    /// </summary>
    public void OnClickDeployGeneral()
    {
        CTerritoryBuilding NowLevel_building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        ControlGeneralNewDlg dlg = UIFormManager.Instance.OpenUIForm<ControlGeneralNewDlg>("ControlGeneral_New",
            TsLoadRequest.LoadType.None, "UI Root (2D)");
        dlg.set_campdata(NowLevel_building.IDX);
    }

    /// <summary>
    /// Opens the soldier control form bound to the selected building's IDX.
    /// </summary>
    public void OnClickDivideUnit()
    {
        CTerritoryBuilding NowLevel_building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        ControlSoldierDlg dlg = UIFormManager.Instance.OpenUIForm<ControlSoldierDlg>("ControlSoldier_New",
            TsLoadRequest.LoadType.None, "UI Root (2D)");
        dlg.set_campdata(NowLevel_building.IDX);
    }

    /// <summary>
    /// Buys enough horses to reach capacity: capacity 20 with 14 owned prices 6 horses. A price of
    /// 0 or less shows System 274 and stops. Otherwise the price and count are packed as
    /// 'cost,count', and on_buy_horse_yes is called directly, without a confirm box.
    /// </summary>
    public void OnClickBuyHorse()
    {
        int maxHorseCapacity = NrTSingleton<CTerritory>.Instance.GetMaxHorseCapacity();
        int buyHorseNum = 0;
        buyHorseNum = maxHorseCapacity - NrTSingleton<CTerritory>.Instance.get_horse_num();
        int cost = GlobalFunc.GetCostZemFromHorse(buyHorseNum);
        if (0 >= cost)
        {
            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "274"), GameDef.eSYSTEM_MESSAGE_TYPE.RED_ERROR_ANGEL, 0);     // 보유 마필이 최대치입니다
            return;
        }

        string strTemp = NTextManager.Instance.GetText("System", "207");      // 마필 [param]마리를 구입하시겠습니까?
        string _text = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _text, strTemp, "param", buyHorseNum);

        string _userData = string.Format("{0},{1}", cost, buyHorseNum);
        on_buy_horse_yes(_userData);
    }

    /// <summary>
    /// Splits 'cost,count' and passes both values to TerritoryWorker. int.Parse throws if either
    /// part is not an integer.
    /// </summary>
    void on_buy_horse_yes(string userdata)
    {
        string[] data = userdata.Split(new char[]{','});
        int cost = int.Parse(data[0]);
        int buyHorseNum = int.Parse(data[1]);
        NrTSingleton<TerritoryWorker>.Instance.tryToBuyHorse(buyHorseNum, cost);
    }

    /// <summary>
    /// Shared by single repair and single powder recharge. Only a unit-table trap at subkind 0 is
    /// sent, wrapped in a one-item list.
    /// </summary>
    public void OnClickRechargeTrap()
    {
        CTerritoryBuilding _selected_Building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();

        NrUnitInfo unitinfo = NrTSingleton<TableUnitInfo>.Instance.Get(_selected_Building.kind, _selected_Building.level, NrUnitInfoType.NONE);
        if (null == unitinfo) return;
        if (0 == unitinfo.istrap) return;
        if (0 < _selected_Building.subkind) return;

        List<CTerritoryBuilding> building_list = new List<CTerritoryBuilding>();
        building_list.Add(_selected_Building);
        NrTSingleton<TerritoryWorker>.Instance.tryToRechargeTrap(building_list);
    }

    /// <summary>
    /// Collects kinds 2002, 2003 and 2001 in that order, by appending the other two lists to the
    /// list returned for 2002.
    /// </summary>
    List<CTerritoryBuilding> GetTrapList()
    {
        List<CTerritoryBuilding> _returnList = NrTSingleton<CTerritory>.Instance.GetBuildings(2002);
        List<CTerritoryBuilding> _tmpList2 = NrTSingleton<CTerritory>.Instance.GetBuildings(2003);
        List<CTerritoryBuilding> _tmpList3 = NrTSingleton<CTerritory>.Instance.GetBuildings(2001);

        for (int index = 0; index < _tmpList2.Count; ++index)
        {
            _returnList.Add(_tmpList2[index]);
        }
        for (int index = 0; index < _tmpList3.Count; ++index)
        {
            _returnList.Add(_tmpList3[index]);
        }

        return _returnList;
    }

    /// <summary>
    /// Keeps the entries of GetTrapList that are unit-table traps at subkind 0 and sends them in
    /// one call. An empty list is still passed on.
    /// </summary>
    public void OnClickAllRechargeTrap()
    {
        List<CTerritoryBuilding> _trap_building_list = GetTrapList();
        List<CTerritoryBuilding> _finallist = new List<CTerritoryBuilding>();

        for (int index = 0; index < _trap_building_list.Count; ++index)
        {
            NrUnitInfo unitinfo = NrTSingleton<TableUnitInfo>.Instance.Get(_trap_building_list[index].kind, _trap_building_list[index].level, NrUnitInfoType.NONE);
            if (null == unitinfo) continue;
            if (0 == unitinfo.istrap) continue;
            if (0 < _trap_building_list[index].subkind) continue;

            _finallist.Add(_trap_building_list[index]);
        }

        NrTSingleton<TerritoryWorker>.Instance.tryToRechargeTrap(_finallist);
    }

    /// <summary>
    /// A deposit is always the fixed SAFEMONEY_CAPACITY amount. It is refused when rice is below
    /// that amount, for example 1500 against 2000 (System 330), or when the deposited amount plus
    /// it would exceed CapacityResource (System 280). Otherwise a confirm box shows the amount, and
    /// on_deposit_resource sends the request.
    /// </summary>
    public void OnClickSave()
    {

        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (null == building) return;

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, building.level, NrBuildingInfoType.NONE);

        int myrice = NrTSingleton<CTerritory>.Instance.GetRice();
        int deposit_rice = NrTSingleton<CTerritory>.Instance.get_deposit_resource();

        if (myrice < buildingInfo.SAFEMONEY_CAPACITY)
        {
            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "330"), GameDef.eSYSTEM_MESSAGE_TYPE.RED_ERROR_ANGEL, 0);     // 예금할 자원이 부족합니다.    
            return;
        }

        if (deposit_rice + buildingInfo.SAFEMONEY_CAPACITY > buildingInfo.CapacityResource)
        {
            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "280"), GameDef.eSYSTEM_MESSAGE_TYPE.RED_ERROR_ANGEL, 0);     // 더 이상 예금 할 수 없습니다.

            return;
        }

        string strTemp = NTextManager.Instance.GetText("System", "210");  // [param]을 예금하시겠습니까?
        string _text = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _text, strTemp, "param", string.Format("{0:N0}", buildingInfo.SAFEMONEY_CAPACITY));

        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(on_deposit_resource), null,
            NTextManager.Instance.GetText("System", "38"),
            _text);
    }

    /// <summary>
    /// Reads the selection when the answer comes. If it was cleared in the meantime, nothing is
    /// sent.
    /// </summary>
    void on_deposit_resource(string userdata)
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (null == building) return;

        GS_DEPOSIT_RESOURCE_REQ request = new GS_DEPOSIT_RESOURCE_REQ();
        request.buildid = building.IDX;
        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_DEPOSIT_RESOURCE_REQ, request);
    }

    /// <summary>
    /// Withdraws the whole deposited amount. It is refused when nothing is deposited (System 275)
    /// or when rice plus the deposit exceeds rice capacity, for example 8000 + 3000 against 10000
    /// (System 276). Otherwise a confirm box shows the deposit amount.
    /// </summary>
    public void OnClickTakeOut()
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (null == building) return;

        int myrice = NrTSingleton<CTerritory>.Instance.GetRice();
        int resourcecapacity = NrTSingleton<CTerritory>.Instance.GetMaxResource(GameDef.eResourceType.eRESOURCE_TYPE_RICE);
        int deposit_rice = NrTSingleton<CTerritory>.Instance.get_deposit_resource();

        if (deposit_rice <= 0)
        {
            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "275"), GameDef.eSYSTEM_MESSAGE_TYPE.RED_ERROR_ANGEL, 0);     // 인출할 자원이 없습니다.
            return;
        }

        if (myrice + deposit_rice > resourcecapacity)
        {
            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "276"), GameDef.eSYSTEM_MESSAGE_TYPE.RED_ERROR_ANGEL, 0);     // 인출할 공간이 부족합니다.
            return;
        }

        string strTemp = NTextManager.Instance.GetText("System", "279");	// [param]을 인출하시겠습니까?
        string _text = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _text, strTemp, "param", string.Format("{0:N0}", deposit_rice));
        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(on_withdraw_resource), null,
            NTextManager.Instance.GetText("System", "39"),
            _text);
    }

    /// <summary>
    /// Needs a selected building, but sends the request without setting any field on it here.
    /// </summary>
    void on_withdraw_resource(string userdata)
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (null == building) return;

        GS_WITHDRAW_RESOURCE_REQ request = new GS_WITHDRAW_RESOURCE_REQ();
        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_WITHDRAW_RESOURCE_REQ, request);
    }

    /// <summary>
    /// Handler of the Saving root, which shows only during the deposit cooldown. It shows System
    /// 209 as an error message.
    /// </summary>
    public void OnClickSave_ing()
    {
        string strTempMessage = string.Format(NTextManager.Instance.GetText("System", "209")); 
        GlobalFunc.SetSystemMessage(strTempMessage, GameDef.eSYSTEM_MESSAGE_TYPE.RED_ERROR_ANGEL, 0);     // [param][param][param]분[param][param]초 후 예금 가능합니다.
    }

    /// <summary>
    /// Uses the same command guard as OnClickExtend, with messages 1302 and System 272. It does
    /// nothing without a table row or when ENCAHNT_GOLD is 0 or less. An idle building gets the
    /// reinforce confirm. A busy one releases the selection and is asked to cancel, with the IDX as
    /// userdata.
    /// </summary>
    public void OnClickReinforceBuilding()
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (null == building) return;

        if (building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.eHUNTING_PRODUCE ||
            building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.eHUCKSTER ||
            building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.ePACKAGE_PRODUCE)
        {
            if (GameDef.IsGeneral(building.GetWorkKind()))
            {
                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Interface", "1302"), GameDef.eSYSTEM_MESSAGE_TYPE.RED_ERROR_ANGEL, 0);       // 행동가능한 장수가 활동중입니다.
            }

            else GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "272"), GameDef.eSYSTEM_MESSAGE_TYPE.RED_ERROR_ANGEL, 0);                // 행동 가능한 병사가 활동중입니다.
            return;
        }

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, building.level, NrBuildingInfoType.NONE);
        if (null == buildingInfo) return;
        if (0 >= buildingInfo.ENCAHNT_GOLD) return;

        if (false == building.IsUpgrading() &&
            false == building.IsBuilding() &&
            false == building.IsReinforcing())
        {
            ReinforceBuilding(building);
        }
        else
        {
            string strF = NTextManager.Instance.GetText("System", "277"); //강화를 취소하시겠습니까?
            string strM = NTextManager.Instance.GetText("System", "278"); //진행중인 강화가 취소되고 사용한 자원은 환불되지 않습니다. 계속하시겠습니까?
            NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
            NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(DeleReinforceBuildingCancel),
                null, strF, strM, (building.IDX).ToString());
        }
    }

    /// <summary>
    /// Sends eCHANGE_TERRITORY3_CANCEL for the re-fetched building, whatever job it runs by then.
    /// </summary>
    void DeleReinforceBuildingCancel(string userdata)
    {
        if (null == userdata) return;
        long IDX = System.Convert.ToInt64(userdata);
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(IDX);
        if (building == null) return;

        GS_COMMAND_CANCEL_REQ packet = new GS_COMMAND_CANCEL_REQ();
        packet.BIDX = building.IDX;
        packet.CommandType = GameDef.eCOMMAND_TYPE.eCHANGE_TERRITORY3_CANCEL;
        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_COMMAND_CANCEL_REQ, packet);
    }

    /// <summary>
    /// Busy (IsWork true) asks to cancel the removal, using text 204 with word 1719. Otherwise it
    /// shows text 1720 with param1 set to the destroy cost and param2 to the destroy time divided
    /// by 60; for example, 600 s gives 10.
    /// </summary>
    void RemoveBuilding(CTerritoryBuilding building)
    {
        if (IsWork(building.GetStatus()))
        {
            string strF = NTextManager.Instance.GetText("Interface", "229"); //철거를 취소하시겠습니까?
            string strTemp = NTextManager.Instance.GetText("System", "204");	//지금 진행중인 [param]이(가) 취소되고 사용한 자원은 환불되지 않습니다. 계속하시겠습니까?
            string strM = string.Empty;
            string param = NTextManager.Instance.GetText("Interface", "1719");
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strM, strTemp, "param", param);

            NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(RemoveBuildingCancel),
                null, strF, strM, building.IDX.ToString());
        }
        else
        {
            string strF = NTextManager.Instance.GetText("Interface", "1719"); // 철거하기
            string strMessageTemp = NTextManager.Instance.GetText("Interface", "1720");
            string strM = string.Empty;
            NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, building.level, NrBuildingInfoType.NONE);
            string strParam1 = string.Format("{0:N0}", buildingInfo.i32DestroyCost);
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strM, strMessageTemp, "param1", strParam1, "param2", buildingInfo.i32DestroyTime / 60);	// [param1] 골드, [param2]분

            NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(RemoveBuildingOK),
                null, strF, strM, building.IDX.ToString());

        }
    }

    /// <summary>
    /// Re-fetches the building by IDX. It refuses with Notify 240 when the palace level is below
    /// RequirePalaceLevel. Otherwise it asks TerritoryWorker to remove at the building's cell, cast
    /// to short, releases the selection and sets the removal caption to 1011.
    /// </summary>
    void RemoveBuildingOK(string userdata)
    {
        if (null == userdata) return;

        long IDX = System.Convert.ToInt64(userdata);
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(IDX);
        if (null == building) return;

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, building.level, NrBuildingInfoType.NONE);

        if (null == buildingInfo) return;

        if (NrTSingleton<CTerritory>.Instance.GetPalaceLevel() < buildingInfo.RequirePalaceLevel)
        {
            string strTemp = NTextManager.Instance.GetText("Notify", "240");  // 거점 레벨이 [param] 에 이르러야 합니다.
            string _text = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _text, strTemp, "param", buildingInfo.RequirePalaceLevel);

            GlobalFunc.SetSystemMessage(_text, GameDef.eSYSTEM_MESSAGE_TYPE.RED_ERROR_ANGEL, 0);
            return;
        }

        NrTSingleton<TerritoryWorker>.Instance.tryToRemove((short)building.cell.X, (short)building.cell.Y, building.kind, building.level, null, null);
        NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
        _labelRemoveBuilding.text = NTextManager.Instance.GetText("Interface", "1011");	// 작업중
    }

    /// <summary>
    /// Sends NATURAL_REMOVE_CANCEL and puts caption 1718 back immediately, without waiting for any
    /// reply.
    /// </summary>
    void RemoveBuildingCancel(string userdata)
    {
        if (null == userdata) return;
        long IDX = System.Convert.ToInt64(userdata);
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(IDX);
        if (null == building) return;

        GS_COMMAND_CANCEL_REQ packet = new GS_COMMAND_CANCEL_REQ();
        packet.BIDX = building.IDX;
        packet.CommandType = GameDef.eCOMMAND_TYPE.NATURAL_REMOVE_CANCEL;
        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_COMMAND_CANCEL_REQ, packet);
        _labelRemoveBuilding.text = NTextManager.Instance.GetText("Interface", "1718");	// 철거하기
    }

    /// <summary>
    /// The confirm text gets enchant gold in param1, ENCAHNT_TIME divided by 60 in param2 and
    /// enchant HP in param3. The IDX travels as userdata.
    /// </summary>
    void ReinforceBuilding(CTerritoryBuilding building)
    {

        string strFirst = NTextManager.Instance.GetText("Interface", "1279");	//강화시키겠어요? 
        string strTemp = NTextManager.Instance.GetText("Interface", "79");    // 건물을 강화하겠어요? [param1] 식량, [param2] 분, [param3] 체력

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, building.level, NrBuildingInfoType.NONE);
        string strM = string.Empty;
        string strParam1 = string.Format("{0:N0}", buildingInfo.ENCAHNT_GOLD);
        string strParam3 = string.Format("{0:N0}", buildingInfo.ENCAHNT_HP);
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strM, strTemp, "param1", strParam1, "param2",
            buildingInfo.ENCAHNT_TIME / 60, "param3", strParam3);

        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(DeleReinforceBuilding),
            null, strFirst, strM, (building.IDX).ToString());
    }

    /// <summary>
    /// Re-fetches the building by IDX, asks TerritoryWorker to reinforce at its cell with the last
    /// flag false, then releases the selection.
    /// </summary>
    void DeleReinforceBuilding(string userdata)
    {
        if (null == userdata) return;

        long IDX = System.Convert.ToInt64(userdata);
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(IDX);
        if (null == building) return;

        NrTSingleton<TerritoryWorker>.Instance.tryToReinforce((short)building.cell.X, (short)building.cell.Y, building.kind, building.level, null, null, false);
        NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
    }
    /// <summary>
    /// Looks up building 15 through GetBuilding and refuses with notify 340 while it runs
    /// eHUNTING_PRODUCE. Otherwise it opens the siege upgrade form and releases the selection.
    /// </summary>
    void OnClickSiegeUpgrade()
    {
        CTerritoryBuilding palace = NrTSingleton<CTerritory>.Instance.GetBuilding(15);   // 거점
        if (palace.GetWorkCommand() == GameDef.eCOMMAND_TYPE.eHUNTING_PRODUCE)
        {
            GlobalFunc.SetSystemMessageTextKey("notify", 340);
            return;
        }

        SiegeUpgradeInfoDlg dlg = UIFormManager.Instance.GetUIForm<SiegeUpgradeInfoDlg>(SiegeUpgradeInfoDlg.UI_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
        dlg.Open();


        NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();


    }

    /// <summary>
    /// Sends the mill start request for the selected building. Status and resource checks decide
    /// only whether the Start button is visible; none is repeated here.
    /// </summary>
    void OnClickStartMill()
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (null == building) return;

        GS_START_MILL_REQ packet = new GS_START_MILL_REQ();
        packet.buildid = building.IDX;
        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_START_MILL_REQ, packet);
    }

    void OnClickCompleteMill()
    {

    }

    /// <summary>
    /// Refuses with Notify 354 when owned horses already reach capacity. Otherwise it sends the
    /// make-horse request.
    /// </summary>
    void OnClickMakeHorse()
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (null == building) return;

        int horse_capacity = NrTSingleton<CTerritory>.Instance.GetMaxHorseCapacity();
        int horse_num = NrTSingleton<CTerritory>.Instance.get_horse_num();
        if (horse_capacity <= horse_num)
        {
            string strMessage = NTextManager.Instance.GetText("Notify", 354);	// 보유 마필이 최대치입니다.
            GlobalFunc.SetSystemMessage(strMessage, GameDef.eSYSTEM_MESSAGE_TYPE.RED_ERROR_ANGEL, 0);
            return;
        }

        GS_MAKE_HORSE_REQ packet = new GS_MAKE_HORSE_REQ();
        packet.buildid = building.IDX;
        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_MAKE_HORSE_REQ, packet);
    }

    /// <summary>
    /// Prices the remaining horse time with GetCostZemFromBuild, passing false as its second
    /// argument where the build prices pass true. It then shows a cash confirm that uses text 2257
    /// as the price template and 2256 as the body.
    /// </summary>
    void OnClickCashMakeHorse()
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (null == building) return;

        long _production_start_time = building.get_production_start_time();
        NrBuildingInfo buildingInfo = building.buildinginfo;
        long remain_second = _production_start_time + buildingInfo.horse_make_time - PublicMethod.GetServerCurTime();
        long _cost = GlobalFunc.GetCostZemFromBuild(remain_second, false);

        string strTemp = NTextManager.Instance.GetText("Interface", 2257);// 마방을 즉시 완료하시겠습니까? (비용 : [cash])
        string _text = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _text, strTemp, "param", _cost);

        string message = NTextManager.Instance.GetText("Interface", 2256);    // 예(Y) 를 누르면 캐쉬가 차감되고 즉시 완료됩니다.
        string _userdata = string.Format("{0}", building.IDX);
        NrTSingleton<MessageBox>.Instance.SetCashMessage(new ButtnEventDelegate(onclickYes_make_cash_horse), null, message, 
            _text,
            _cost,
            _userdata);
    }

    /// <summary>
    /// Sends the complete request for whichever building is selected when the player answers.
    /// </summary>
    public void onclickYes_make_cash_horse(string userdata)
    {

        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (null == building) return;

        GS_MAKE_HORSE_COMPLETE_REQ packet = new GS_MAKE_HORSE_COMPLETE_REQ();
        packet.buildid = building.IDX;
        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_MAKE_HORSE_COMPLETE_REQ, packet);
    }

    /// <summary>
    /// Fetches the market form through GetUIForm and calls its own Open.
    /// </summary>
    void OnClickMarketTrade()
    {
        MarketDlg InfoDlg = UIFormManager.Instance.GetUIForm<MarketDlg>(MarketDlg.PREFNAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
        InfoDlg.Open();
    }

    /// <summary>
    /// Handles both kinds of selection. A selected building goes through RemoveBuilding, and a
    /// selected natural object gets its own OnClickRemove; if both are set, both run.
    /// </summary>
    void OnClickRemoveBuilding()
    {
		CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
		if (building != null)
		{
			RemoveBuilding(building);
		}

		CNaturalObj objNaturalObject = NrTSingleton<CTerritory>.Instance.GetSelectNaturalObject();
		if (objNaturalObject != null)
		{
			objNaturalObject.GetComponent().OnClickRemove();
		}
	}

	/// <summary>
	/// Acts only for a kind 0 building that is not already accelerating. It shows a cash confirm
	/// priced at BOOST_CASH and packs 'IDX,BOOST_CASH' as userdata.
	/// </summary>
	void OnClickFarmAccelerate()
	{
		CTerritoryBuilding territory_building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
		if (territory_building == null)
			return;

		if (territory_building.kind != 0)
			return;

		if (territory_building.isAccelerate(PublicMethod.GetServerCurTime()) == true)
			return;

		string message = NTextManager.Instance.GetText("Interface", 2260);    // 남은 시간
		string title = NTextManager.Instance.GetText("Interface", 2259);      // 식량 생산 가속 도움처
		string userdata = string.Format("{0},{1}", territory_building.IDX, territory_building.buildinginfo.BOOST_CASH);
		NrTSingleton<MessageBox>.Instance.SetCashMessage(new ButtnEventDelegate(on_farm_accelerate_yes),
			null,
			message,
			title,
			territory_building.buildinginfo.BOOST_CASH,
			userdata);
	}

	/// <summary>
	/// Parses the IDX and price, re-fetches the building by IDX so a later selection change has no
	/// effect, then asks TerritoryWorker to accelerate at that price.
	/// </summary>
	void on_farm_accelerate_yes(string userData)
	{
		string[] data = userData.Split(',');

		long building_index = long.Parse(data[0]);
		int cash = int.Parse(data[1]);

		CTerritoryBuilding territory_building = NrTSingleton<CTerritory>.Instance.GetBuilding(building_index);
		if (territory_building == null)
			return;

		NrTSingleton<TerritoryWorker>.Instance.tryToFarmAccelerate(territory_building, cash);
	}

	/// <summary>
	/// Cash upgrade handler that follows OnClickExtend without its training and horse checks; its
	/// non-general message is System 272. On the busy path, both cancel branches use System 202 for
	/// the message.
	/// </summary>
	void OnClickUseCashExtend()
    {
        CTerritoryBuilding NowLevel_building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();

        if (NowLevel_building == null) return;
        if (NowLevel_building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.eHUNTING_PRODUCE ||
            NowLevel_building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.eHUCKSTER ||
            NowLevel_building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.ePACKAGE_PRODUCE)
        {
            if (GameDef.IsGeneral(NowLevel_building.GetWorkKind()))
                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Interface", "1301"), GameDef.eSYSTEM_MESSAGE_TYPE.RED_ERROR_ANGEL, 0);
            else GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "272"), GameDef.eSYSTEM_MESSAGE_TYPE.RED_ERROR_ANGEL, 0);
            return;
        }

        NrUnitInfo trapinfo = NrTSingleton<TableUnitInfo>.Instance.Get(NowLevel_building.kind, NowLevel_building.level, NrUnitInfoType.NONE);

        if (0 < trapinfo.istrap && 0 == NowLevel_building.subkind)
        { // 대마방책, 화약발사대, 장애물 사용자가 설치한 것 중 보유한게 하나도 없는 장애물
            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "273"), GameDef.eSYSTEM_MESSAGE_TYPE.RED_ERROR_ANGEL, 0);     // 준비된 장애물이 없습니다    
            return;
        }

        if (false == NowLevel_building.IsUpgrading() &&
            false == NowLevel_building.IsBuilding() &&
            false == NowLevel_building.IsReinforcing())
        {
            Upgrade(NowLevel_building);
            if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnableArrow)
            {
                string strtext = string.Empty;
                NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(strtext);
            }
        }
        else
        {
            NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();

            string strTitle = string.Empty;
            string strMessage = string.Empty;
            if (NowLevel_building.buildinginfo.PRODUCE_ITEM_KIND > 0)
            {
                string strWord = NTextManager.Instance.GetText("Interface", "1018");   // 생산증원 
                string strTitleTemp = NTextManager.Instance.GetText("System", "201");   // [param]을 취소하시겠습니까?
                string _Title = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _Title, strTitleTemp, "param", strWord);
                strTitle = _Title;

                string strMessageTemp = NTextManager.Instance.GetText("System", "202");   //진행중인 [param]이(가) 취소되고 사용한 자원은 환불되지 않습니다. 계속하시겠습니까?
                string _message = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _message, strMessageTemp, "param", strWord);
                strMessage = _message;
            }
            else
            {
                string strWordFirst = "error";
                if (NowLevel_building.IsBuilding())
                {
                    strWordFirst = NTextManager.Instance.GetText("System", "203");        // 진행중인 건설 명령                    
                }
                else if (NowLevel_building.IsUpgrading())
                {
                    strWordFirst = NTextManager.Instance.GetText("Interface", "1013");    // Lv.점프
                }
                else if (NowLevel_building.IsReinforcing())
                {
                    strWordFirst = NTextManager.Instance.GetText("Interface", "1270");    // 강화
                }

                string strTitleTemp = NTextManager.Instance.GetText("System", "201");
                string _Title = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _Title, strTitleTemp, "param", strWordFirst);
                strTitle = _Title;

                string strMessageTemp = NTextManager.Instance.GetText("System", "202");   //진행중인 [param]이(가) 취소되고 사용한 자원은 환불되지 않습니다. 계속하시겠습니까?
                string _message = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _message, strMessageTemp, "param", strWordFirst);
                strMessage = _message;
            }

            NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(DeleUpgradeCancel),
                null, strTitle, strMessage, NowLevel_building.IDX.ToString());
        }

        NrTSingleton<NpcGuide>.Instance.OnNpcGuide(NpcGuide.eEventType.ClickUpgradeButton);

		MakeUnitDlg dlg = UIFormManager.Instance.GetUIForm<MakeUnitDlg>("MakeUnit_New4", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if ( null != dlg)
		{
			dlg.UpdateData();
		}
	}
    /// <summary>
    /// Clears the manager's selection and the selection effects before closing this form by its
    /// name.
    /// </summary>
    void OnClickClose()
    {
        NrTSingleton<TSelectBuildingManager>.Instance.ReleaseSelectBuilding();
        NrTSingleton<CTerritory>.Instance.NO_ReleaseAllSelectEffect();
        UIFormManager.Instance.CloseUIForm<SelectBuildingDlg>("SelectBuilding");
    }
}
