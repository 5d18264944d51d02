/*
 * Runs the unit production screen. It shows six grids of unit, item and disposable cells, with
 * header totals of current against maximum soldiers. SetControl reloads the grid prefabs and
 * rebuilds per-category dictionaries of cell widgets, keyed by each cell button's data value. Open
 * returns to the normal view and refreshes every cell. The auto-make button switches to a setting
 * mode where the player picks a kind and raises or lowers its planned count in
 * AutoUnitMakeManager, then saves it. Update refreshes the instant-finish cost once per second and
 * repeats Plus or Minus while either button is held.
 */
using UnityEngine;
using System.Collections.Generic;
using BaseTable;

/// <summary>
/// 유닛 생산 화면
/// </summary>
public class UnitConditionDlg : UIForm
{
	/// <summary>
	/// Each category owns one entry in _grid and one in _unitCtrlList. ITEM and DISPOSABLE cells
	/// get no click handler and no setting-count label.
	/// </summary>
	public enum eUnitConditionType
	{
		COMMON,
		SPECIAL,
		WEAPON,
		HORSE,
		ITEM,
		DISPOSABLE,
	}

	private const string UI_CONTENT = "UnitConditionList_New";

	/// <summary>
	/// Prefab set name that SetControl passes to PrefabControlSettings when it unloads and reloads
	/// each grid.
	/// </summary>
	public static string UI_NAME = "UnitCondition_New3";

	private UILabel _labelCommonUnitCount = null;
	private UILabel _labelHorseUnitCount = null;
	private UILabel _labelWeaponUnitCount = null;
	private UILabel _labelCommonUnitSettingCount = null;
	private UILabel _labelHorseUnitSettingCount = null;
	private UILabel _labelWeaponUnitSettingCount = null;
	private UIButton _buttonClose = null;
	private UIButton _buttonAutoMake = null;
	private Transform _transUnitSetting = null;
	private Transform _transUnitSelect = null;
	private UISprite _spriteSelectFace = null;
	private UILabel _labelSelectPopulation = null;
	private UIButton _buttonPlus = null;
	private UIButton _buttonMinus = null;
	private UIButton _buttonSaveReset = null;
	private UIButton _buttonMakeSave = null;
	private UIButton _buttonCash = null;
	private UILabel _labelAutoMake = null;
	private UILabel _labelCash = null;
	/// <summary>
	/// Summed instant-finish cost, recomputed by UpdateCashButton and spent by OnClick_Cash; zero
	/// means there is nothing to pay for.
	/// </summary>
	int m_cash_trainAllUnit = 0;

	/// <summary>
	/// Filled by SetControlUnit through Dictionary.Add, so it must be cleared before any rebind or
	/// a duplicate category key throws.
	/// </summary>
	private Dictionary<eUnitConditionType, UIGrid> _grid = new Dictionary<eUnitConditionType, UIGrid>();
	
	/// <summary>
	/// Widgets bound for one grid cell. Any field stays null when the cell lacks that child, so
	/// most update code checks each one first.
	/// </summary>
	public class UnitCtrl
	{
		public GameObject _go = null;
		public UIButtonEx _button = null;
		public UISprite _spriteFace = null;
		public UILabel _labelCount = null;
		public UILabel _labelSettingCount = null;
		public UISprite _spriteRock = null;
		public UISprite _spriteLockImg = null;
		public UISprite _spriteLockBg = null;
		public UILabel _labelMakeUnitLv = null;
		public UILabel Label_UsePopulationNum = null;
	}
	/// <summary>
	/// Category, then kind (the cell button's data), then cell. One unit kind can sit in several
	/// grids, so a refresh of a kind runs once for each unit category.
	/// </summary>
	private Dictionary<eUnitConditionType, Dictionary<int, UnitCtrl>> _unitCtrlList = new Dictionary<eUnitConditionType, Dictionary<int, UnitCtrl>>();

	/// <summary>
	/// Buffer handed to GetNowTrainingBuildings on each cash refresh, preallocated with room for
	/// 100 entries.
	/// </summary>
	private List<CTerritoryBuilding> localNowTrainingBuildings = new List<CTerritoryBuilding>(100);
	/// <summary>
	/// Gates the held-button repeat in Update and picks whether cells and headers show owned counts
	/// or planned counts.
	/// </summary>
	private bool _isUnitSettingMode = false;
	/// <summary>
	/// Kind that Plus and Minus change. Clicks set it only to kinds IsCreateUnit accepts, and Open
	/// and OnClick_Automake set it to 1004.
	/// </summary>
	private int _selectedKind = 0;
	/// <summary>
	/// Time of the last repeat check for each button and the wait until the next one, either 0.1 s
	/// while pressed or 1 s otherwise.
	/// </summary>
	private float m_tUpdatePlusUnit = 0;
	private float m_tUpdatePlusUnit_period = 0;
	private float m_tUpdateMinusUnit = 0;
	private float m_tUpdateMinusUnit_period = 0;
	/// <summary>
	/// Time of the last cash refresh, used to throttle UpdateCashButton to one pass per second.
	/// </summary>
	private float tUpdateCashButton = 0;

	public override void BindUIControls()
	{

	}

	public override void BindUIEvents()
	{

	}

	public override void Init()
	{
	}

	/// <summary>
	/// The grids must be loaded before SetControlUnit looks them up by name, which is why the
	/// unload/load pairs come first. Setting-panel widgets are optional and bound under null
	/// checks. The auto-make and cash buttons are used without checks.
	/// </summary>
	public override void SetControl()
	{
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UnitConditionDlg.UI_NAME, "1_commonUnitGrid");
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UnitConditionDlg.UI_NAME, "2_specialUnitGrid");
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UnitConditionDlg.UI_NAME, "3_weaponUnitGrid");
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UnitConditionDlg.UI_NAME, "6_horseUnitGrid");
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UnitConditionDlg.UI_NAME, "5_itemUnitGrid");
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UnitConditionDlg.UI_NAME, "7_SuppoterUnitGrid");

		NrTSingleton<PrefabControlSettings>.Instance.Load(UnitConditionDlg.UI_NAME, "1_commonUnitGrid", string.Empty, true);
		NrTSingleton<PrefabControlSettings>.Instance.Load(UnitConditionDlg.UI_NAME, "2_specialUnitGrid", string.Empty, true);
		NrTSingleton<PrefabControlSettings>.Instance.Load(UnitConditionDlg.UI_NAME, "3_weaponUnitGrid", string.Empty, true);
		NrTSingleton<PrefabControlSettings>.Instance.Load(UnitConditionDlg.UI_NAME, "6_horseUnitGrid", string.Empty, true);
		NrTSingleton<PrefabControlSettings>.Instance.Load(UnitConditionDlg.UI_NAME, "5_itemUnitGrid", string.Empty, true);
		NrTSingleton<PrefabControlSettings>.Instance.Load(UnitConditionDlg.UI_NAME, "7_SuppoterUnitGrid", string.Empty, true);

		// SetControlUnit uses Dictionary.Add, so without these clears a second SetControl call
		// would throw on the first category.
		_unitCtrlList.Clear();
		_grid.Clear();
		SetControlUnit(eUnitConditionType.COMMON, "1_commonUnitGrid", "Unit");
		SetControlUnit(eUnitConditionType.SPECIAL, "2_specialUnitGrid", "Unit");
		SetControlUnit(eUnitConditionType.WEAPON, "3_weaponUnitGrid", "Unit");
		SetControlUnit(eUnitConditionType.HORSE, "6_horseUnitGrid", "Unit");
		// Item cells are named Item01, Item02 and so on; every other grid uses the Unit prefix.
		SetControlUnit(eUnitConditionType.ITEM, "5_itemUnitGrid", "Item");
		SetControlUnit(eUnitConditionType.DISPOSABLE, "7_SuppoterUnitGrid", "Unit");

		SetControlUnitCount();
		SetControlWin();


		UIForm.BindControl(this.UIObject.transform, ref _buttonAutoMake, "Auto_Make");
		 _transUnitSetting = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Unit_Setting");
		if (null != _transUnitSetting)
		{
			Transform _transUnitAdjust = NkUtil.GetChildNoRecursive(_transUnitSetting, "Unit_Adjust");
			if (null != _transUnitAdjust)
			{
				UIForm.BindControl(_transUnitAdjust, ref _buttonPlus, "Btn_Plus");
				UIForm.BindControl(_transUnitAdjust, ref _buttonMinus, "Btn_Minus");
			}


			_transUnitSelect = NkUtil.GetChildNoRecursive(_transUnitSetting, "Unit_Select");
			if (null != _transUnitSelect)
			{
				UIForm.BindControl(_transUnitSelect, ref _spriteSelectFace, "Sprite_face");
				UIForm.BindControl(_transUnitSelect, ref _labelSelectPopulation, "Label_UsePopulationNum");
			}

			UIForm.BindControl(_transUnitSetting, ref _buttonSaveReset, "Save_Reset");
			UIForm.BindControl(_transUnitSetting, ref _buttonMakeSave, "Make_Save");
		}

		// These binds dereference _buttonAutoMake and _buttonCash directly, so the prefab must
		// contain Auto_Make and Button_Cash.
		UIForm.BindControl(this._buttonAutoMake.transform, ref _labelAutoMake, "Label");
		UIForm.BindControl(UIObject.transform, ref _buttonCash, "Button_Cash");
		UIForm.BindControl(_buttonCash.transform, ref _labelCash, "Label_Cost");




		//기본 화면으로 셋팅
		if (null != _buttonAutoMake)
			_buttonAutoMake.gameObject.SetActive( true );
		if (null != _transUnitSetting)
			_transUnitSetting.gameObject.SetActive( false );

		// Handlers are attached only to widgets that were found, so a missing setting panel leaves
		// its buttons unbound instead of throwing.
		if (null != _buttonAutoMake)
			UIForm.BindEvent(_buttonAutoMake, OnClick_Automake);
		if (null != _buttonPlus)
			UIForm.BindEvent(_buttonPlus, OnClick_Plus);
		if (null != _buttonMinus)
			UIForm.BindEvent(_buttonMinus, OnClick_Minus);
		if (null != _buttonSaveReset)
			UIForm.BindEvent(_buttonSaveReset, OnClick_SaveReset);
		if (null != _buttonMakeSave)
			UIForm.BindEvent(_buttonMakeSave, OnClick_MakeSave);
		if (null != _buttonCash)
			UIForm.BindEvent(_buttonCash, OnClick_Cash);
	}

	/// <summary>
	/// The cash refresh runs whenever the dialog is visible. The press-and-hold repeat runs only in
	/// setting mode.
	/// </summary>
	public override void Update()
	{
		if (false == Visible) return;

		UpdateCashButton();

		if (_isUnitSettingMode == false) return;
		// When the wait has elapsed and the button is still pressed, this fires one more step and
		// shortens the wait to 0.1 s; otherwise it resets the wait to 1 s. A held button therefore
		// starts repeating within a second, then steps about ten times a second, for example at
		// 5.0, 5.1 and 5.2 s.
		if (m_tUpdatePlusUnit + m_tUpdatePlusUnit_period <= Time.time)
		{
			if (UIButtonColor.State.Pressed == this._buttonPlus.state)
			{
				OnClick_Plus();
				m_tUpdatePlusUnit_period = 0.1f;
			}
			else
			{
				m_tUpdatePlusUnit_period = 1f;
			}
			m_tUpdatePlusUnit = Time.time;
		}
		if (m_tUpdateMinusUnit + m_tUpdateMinusUnit_period <= Time.time)
		{
			if (UIButtonColor.State.Pressed == this._buttonMinus.state)
			{
				OnClick_Minus();
				m_tUpdateMinusUnit_period = 0.1f;
			}
			else
			{
				m_tUpdateMinusUnit_period = 1f;
			}
			m_tUpdateMinusUnit = Time.time;
		}
	}

	/// <summary>
	/// Always comes back in the normal view, with the manager's unit objects reset and kind 1004
	/// selected. UpdateUnit runs last and does nothing while UIObject is inactive in the hierarchy.
	/// </summary>
	public override void Open()
	{
		base.Open();

		//기본 화면으로 셋팅
		_buttonAutoMake.gameObject.SetActive( true );
		_transUnitSetting.gameObject.SetActive( false );
		this.UpdateUnitSettingMode(false);

		NrTSingleton<AutoUnitMakeManager>.Instance.init_unit_objects();
		_selectedKind = 1004;
		this.UpdateUnit();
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


	/// <summary>
	/// Binds the grid and then looks for children named Prefix01 up to PrefixN, where N is the
	/// grid's child count. A grid with three children and prefix "Unit" is searched for Unit01,
	/// Unit02 and Unit03. A missing child or button is skipped. The dictionary key is the button's
	/// data, not the name, so two cells with the same data make Add throw.
	/// </summary>
	private void SetControlUnit(eUnitConditionType type, string strGridName, string strCtrlPrefix)
	{
		_unitCtrlList.Add(type, new Dictionary<int, UnitCtrl>());
		UIGrid grid = null;
		UIForm.BindControl(this.UIObject.transform, ref grid, strGridName);
		_grid.Add(type, grid);

		// The grid is dereferenced without a check, so every named grid must exist after
		// SetControl loads it.
		Transform transGrid = grid.transform;
		int count = transGrid.childCount;
		for (int i = 1; i <= count; ++i)
		{
			// D2 pads to two digits, so i = 7 gives "Unit07".
			string strCtrlName = string.Format("{0}{1:D2}", strCtrlPrefix, i);
			Transform child = NkUtil.GetChildNoRecursive(transGrid, strCtrlName);
			if (null == child) continue;
			UnitCtrl qit = new UnitCtrl();
			qit._go = child.gameObject;
			UIForm.BindControl(child, ref qit._button, strCtrlName);
			if (null == qit._button) continue;
			// This kind value is the key that UpdateUnit, UpdateItem and OnClick_Unit later use to
			// find the cell.
			int index = (int)qit._button.data;
			UIForm.BindControl(child, ref qit._spriteFace, "Sprite_face");
			UIForm.BindControl(child, ref qit._spriteRock, "Sprite_rock");
			UIForm.BindControl(child, ref qit._spriteLockImg, "Sprite_LockImg");
			UIForm.BindControl(child, ref qit._spriteLockBg, "Sprite_LockBg");
			UIForm.BindControl(child, ref qit._labelMakeUnitLv, "Label_MakeUnitLv");
			// Item cells bind no population label.
			if (type != eUnitConditionType.ITEM)
				UIForm.BindControl(child, ref qit.Label_UsePopulationNum, "Label_UsePopulationNum");
			string strLabelCountName = string.Empty;
			string strLabelSettingCountName = string.Empty;
			// Label names inside the cell depend on the category. HORSE cells bind the same names
			// as COMMON, and ITEM and DISPOSABLE get no setting-count name.
			if (type == eUnitConditionType.COMMON)
			{
				strLabelCountName = "Label_commonCount";
				strLabelSettingCountName = "Label_commonSettingCount";
			}
			else if (type == eUnitConditionType.SPECIAL)
			{
				strLabelCountName = "Label_specialCount";
				strLabelSettingCountName = "Label_specialSettingCount";
			}
			else if (type == eUnitConditionType.WEAPON)
			{
				strLabelCountName = "Label_weaponCount";
				strLabelSettingCountName = "Label_weaponSettingCount";
			}
			else if (type == eUnitConditionType.HORSE)
			{
				strLabelCountName = "Label_commonCount";
				strLabelSettingCountName = "Label_commonSettingCount";

			}
			else if (type == eUnitConditionType.ITEM)
			{
				strLabelCountName = "Label_itemCount";
				strLabelSettingCountName = string.Empty;
			}
			else if (type == eUnitConditionType.DISPOSABLE)
			{
				strLabelCountName = "Label_SupporterCount";
				strLabelSettingCountName = string.Empty;
			}
			UIForm.BindControl(child, ref qit._labelCount, strLabelCountName);
			if (type != eUnitConditionType.ITEM && type != eUnitConditionType.DISPOSABLE)
				UIForm.BindControl(child, ref qit._labelSettingCount, strLabelSettingCountName);


			// Only the four unit categories respond to clicks by changing the selected kind.
			if (type != eUnitConditionType.ITEM && type != eUnitConditionType.DISPOSABLE)
				UIForm.BindEvent( qit._button, OnClick_Unit );

			_unitCtrlList[type].Add(index, qit);
		}
	}

	/// <summary>
	/// Binds the header pairs under Grid_Text children "11", "13" and "16" to the common, weapon
	/// and horse labels. Each pair is an owned count and a planned count. A missing child leaves
	/// its pair null, and UpdatePopulation then fails when it writes them.
	/// </summary>
	private void SetControlUnitCount()
	{
		Transform transParentGridText = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Grid_Text");
		if (null != transParentGridText)
		{
			Transform transGridText = null;
			transGridText = NkUtil.GetChildNoRecursive(transParentGridText, "11");
			if (null != transGridText)
			{
				UIForm.BindControl(transGridText, ref _labelCommonUnitCount, "Label_unitCategory11_count");
				UIForm.BindControl(transGridText, ref this._labelCommonUnitSettingCount, "Label_unitCategory11_Settingcount");
			}
			transGridText = NkUtil.GetChildNoRecursive(transParentGridText, "13");
			if (null != transGridText)
			{
				UIForm.BindControl(transGridText, ref this._labelWeaponUnitCount, "Label_unitCategory13_count");
				UIForm.BindControl(transGridText, ref this._labelWeaponUnitSettingCount, "Label_unitCategory13_Settingcount");
			}
			transGridText = NkUtil.GetChildNoRecursive(transParentGridText, "16");
			if (null != transGridText)
			{
				UIForm.BindControl(transGridText, ref this._labelHorseUnitCount, "Label_unitCategory16_count");
				UIForm.BindControl(transGridText, ref this._labelHorseUnitSettingCount, "Label_unitCategory16_Settingcount");
			}
		}
	}

	/// <summary>
	/// The close button calls OnClickClose by name, through an NGUI EventDelegate, on the first
	/// MonoBehaviour of the scene object UIEventUnitCondition. If GameObject.Find returns null, the
	/// next line throws.
	/// </summary>
	private void SetControlWin()
	{
		GameObject goEventHandle = GameObject.Find( "UIEventUnitCondition" );
		MonoBehaviour monoEventHandle = goEventHandle.GetComponent< MonoBehaviour >();
		Transform transWin = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Win");
		UIForm.BindControl(transWin, ref _buttonClose, "Button_Close");
		_buttonClose.onClick.Add( new EventDelegate(monoEventHandle, "OnClickClose") );
	}

	/// <summary>
	/// Unit kinds are routed by table Type: Type 1 goes to the common, special and horse grids, and
	/// Type 4 goes to the weapon grid. Kinds not placed in a grid are dropped inside UpdateUnit by
	/// its ContainsKey check. Items and the disposable cell follow.
	/// </summary>
	public void UpdateUnit()
	{
		if (this.IsShow() == false) return;

		UpdatePopulation();

		foreach (int n in NrTSingleton<BaseTable.TableUnitInfo>.Instance.KindList(BaseTable.NrUnitInfoType.NONE))
		{
			NrUnitInfo r = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(n, BaseTable.NrUnitInfoType.NONE);
			if (null == r) continue;
			if (r.Type == 1)
			{
				this.UpdateUnit(eUnitConditionType.COMMON, n);
				this.UpdateUnit(eUnitConditionType.SPECIAL, n);
				this.UpdateUnit(eUnitConditionType.HORSE, n);
			}
			else if (r.Type == 4)
			{
				this.UpdateUnit(eUnitConditionType.WEAPON, n);
			}
		}

		foreach (int n in NrTSingleton<BaseTable.TableItem>.Instance.GetItemKinds())
		{
			NrItemInfo r = NrTSingleton<BaseTable.TableItem>.Instance.Get(n);
			if (null == r) continue;

			this.UpdateItem(n);
		}

		UpdateDisposableUnit();
	}

	public void UpdatePopulation()
	{
		int buildingUnitCapacity = 0;

		foreach (CTerritoryBuilding building in NrTSingleton<CTerritory>.Instance.GetBuildingList())
		{
			buildingUnitCapacity += building.GetTrainigUnitCapacity();
		}
		// Headers read "current/max" with group separators and the NGUI "[-]" colour-reset tag.
		// The common total adds capacity types 10 and 12, so 1200 plus 300 against a maximum of
		// 2000 reads "1,500[-]/2,000[-]" in a culture that uses commas.
		_labelCommonUnitCount.text = string.Format("{0:N0}[-]/{1:N0}[-]",
			(NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(10)
			+ NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(12)),
			NrTSingleton<CTerritory>.Instance.GetMaxSoldier(GameDef.eSOLIDER_TYPE.NORMAL)
			);

		_labelWeaponUnitCount.text = string.Format("{0:N0}[-]/{1:N0}[-]",
			NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(GameDef.eSOLIDER_TYPE.SPECIAL_WEAPON),
			NrTSingleton<CTerritory>.Instance.GetMaxSoldier(GameDef.eSOLIDER_TYPE.SPECIAL_WEAPON));
		_labelHorseUnitCount.text = string.Format("{0:N0}[-]/{1:N0}[-]",
			NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(GameDef.eSOLIDER_TYPE.SPECIAL_HORSE),
			NrTSingleton<CTerritory>.Instance.GetMaxSoldier(GameDef.eSOLIDER_TYPE.SPECIAL_HORSE));
		
		// Planned-count headers use the manager's capacity for each soldier type against the same
		// maximums as the owned headers.
		_labelCommonUnitSettingCount.text = string.Format("{0:N0}[-]/{1:N0}[-]", NrTSingleton<AutoUnitMakeManager>.Instance.get_unit_object_capacity( GameDef.eSOLIDER_TYPE.NORMAL ), NrTSingleton<CTerritory>.Instance.GetMaxSoldier(GameDef.eSOLIDER_TYPE.NORMAL) );
		_labelWeaponUnitSettingCount.text = string.Format("{0:N0}[-]/{1:N0}[-]", NrTSingleton<AutoUnitMakeManager>.Instance.get_unit_object_capacity( GameDef.eSOLIDER_TYPE.SPECIAL_WEAPON ), NrTSingleton<CTerritory>.Instance.GetMaxSoldier(GameDef.eSOLIDER_TYPE.SPECIAL_WEAPON) );
		_labelHorseUnitSettingCount.text = string.Format("{0:N0}[-]/{1:N0}[-]", NrTSingleton<AutoUnitMakeManager>.Instance.get_unit_object_capacity( GameDef.eSOLIDER_TYPE.SPECIAL_HORSE ), NrTSingleton<CTerritory>.Instance.GetMaxSoldier(GameDef.eSOLIDER_TYPE.SPECIAL_HORSE) );
	}

	/// <summary>
	/// Refreshes one cell and also recomputes the headers, so Plus and Minus update the totals. It
	/// returns silently when the dialog is hidden, the territory has no group for the kind, the
	/// table has no row, or the grid has no cell for it.
	/// </summary>
	public void UpdateUnit(eUnitConditionType type, int unitKind)
	{
		// Always true, so the visibility test below reduces to requiring setting mode.
		bool isUnitSetting = true;
		if (this.IsShow() == false) return;

		UpdatePopulation();

		CTerritoryUnitGroup qiug = NrTSingleton<CTerritory>.Instance.GetUnitGroup(unitKind);
		if (null == qiug) return;
		NrUnitInfo qiu = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitKind, BaseTable.NrUnitInfoType.NONE);
		if (null == qiu) return;
		if (false == _unitCtrlList[type].ContainsKey(unitKind)) return;
		
		// Lock overlays show while the kind cannot be created yet.
		bool isCreateUnit = NrTSingleton<CTerritory>.Instance.IsCreateUnit(unitKind);
		if (null != _unitCtrlList[type][unitKind]._spriteRock)
		{
			_unitCtrlList[type][unitKind]._spriteRock.gameObject.SetActive(!isCreateUnit);
		}
		if (null != _unitCtrlList[type][unitKind]._spriteLockImg)
		{
			_unitCtrlList[type][unitKind]._spriteLockImg.gameObject.SetActive(!isCreateUnit);
		}
		if (null != _unitCtrlList[type][unitKind]._spriteLockBg)
		{
			_unitCtrlList[type][unitKind]._spriteLockBg.gameObject.SetActive(!isCreateUnit);
		}
		// The level text comes from the building level each category requires, but the label is
		// deactivated right after. Only its text stays current.
		if (null != _unitCtrlList[type][unitKind]._labelMakeUnitLv)
		{
			int lv = 1;
			string txt0 = string.Empty;
			string txt1 = string.Empty;
			
			switch (type)
			{
			case eUnitConditionType.COMMON:
				lv = qiu.RequireSoldierMakeLevel;
				txt0 = ValtaNix.NTextManager.Instance.GetText("Interface", "856");
				break;
			case eUnitConditionType.SPECIAL:
				lv = qiu.RequireTempleLevel;
				txt0 = ValtaNix.NTextManager.Instance.GetText("Interface", "857");
				break;
			case eUnitConditionType.WEAPON:
				lv = qiu.RequireSpecialMakeLevel;
				txt0 = ValtaNix.NTextManager.Instance.GetText("Interface", "858");
				break;
			case eUnitConditionType.HORSE:
				lv = qiu.RequireHorseHouseMakeLevel;
				txt0 = ValtaNix.NTextManager.Instance.GetText("Interface", "878");
				break;
			}
			txt1 = string.Format("Lv.{0:N0}[-]", lv);
			_unitCtrlList[type][unitKind]._labelMakeUnitLv.text = string.Format("[FFFFFF]{0}\r\n{1}", txt0, txt1);
			_unitCtrlList[type][unitKind]._labelMakeUnitLv.gameObject.SetActive( false );
		}

		// The owned count shows only in normal mode and the planned count only in setting mode.
		// UpdateUnitSettingMode does not touch cells, so any mode switch must be followed by an
		// UpdateUnit.
		if (null != _unitCtrlList[type][unitKind]._labelCount)
		{
			_unitCtrlList[type][unitKind]._labelCount.gameObject.SetActive(isCreateUnit && !this._isUnitSettingMode);
			_unitCtrlList[type][unitKind]._labelCount.text = string.Format("{0:N0}[-]", qiug.Count);
		}
		if (null != _unitCtrlList[type][unitKind]._labelSettingCount)
		{
			_unitCtrlList[type][unitKind]._labelSettingCount.gameObject.SetActive(isCreateUnit && isUnitSetting == this._isUnitSettingMode);

			int num = 	NrTSingleton<AutoUnitMakeManager>.Instance.get_unit_object_num( unitKind );
			_unitCtrlList[type][unitKind]._labelSettingCount.text = string.Format("{0:N0}[-]", num);
		}
		if (null != _unitCtrlList[type][unitKind]._spriteFace)
		{
			// The portrait name comes from the lowercased table code, so code "Archer" becomes
			// "Pot_archer_attackMain". The population label is written without a null check
			// whenever a face sprite exists.
			string strFace = string.Format("Pot_{0}_attackMain", qiu.Code.ToLower());
			_unitCtrlList[type][unitKind]._spriteFace.spriteName = strFace;
			_unitCtrlList[type][unitKind].Label_UsePopulationNum.text = qiu.Space.ToString();
		}

		// Cells are placed by their object name, not their key. "Unit03" becomes "03", then 3 − 1
		// = 2, then x = 2 × cellWidth. The cell is shown only when IsCreateNextUnit allows it, and
		// repositionNow has the NGUI grid lay out again. int.Parse throws on a name that is not
		// "Unit" followed by digits.
		bool isCreateNextUnit = NrTSingleton<CTerritory>.Instance.IsCreateNextUnit(unitKind);
		if (null != _unitCtrlList[type][unitKind]._go)
		{
			string tempName = _unitCtrlList[type][unitKind]._go.name;
			string tempName2 = tempName.Replace("Unit", string.Empty);
			int index = int.Parse(tempName2) - 1;
			Vector3 vecPos = Vector3.zero;
			vecPos.x = index * this._grid[type].cellWidth;
			_unitCtrlList[type][unitKind]._go.transform.localPosition = vecPos;

			_unitCtrlList[type][unitKind]._go.SetActive( isCreateNextUnit );
		}
		this._grid[type].repositionNow = true;
	}

	/// <summary>
	/// Item cells never show locks or level text. A cell shows only while the inventory holds at
	/// least one item of that kind.
	/// </summary>
	public void UpdateItem(int itemKind)
	{
		if (this.IsShow() == false) return;

		NrItemInfo r = NrTSingleton<BaseTable.TableItem>.Instance.Get(itemKind);
		if (null == r) return;
		if (false == _unitCtrlList[eUnitConditionType.ITEM].ContainsKey(itemKind)) return;
		
		if (null != _unitCtrlList[eUnitConditionType.ITEM][itemKind]._spriteRock)
		{
			_unitCtrlList[eUnitConditionType.ITEM][itemKind]._spriteRock.gameObject.SetActive(false);
		}
		if (null != _unitCtrlList[eUnitConditionType.ITEM][itemKind]._spriteLockImg)
		{
			_unitCtrlList[eUnitConditionType.ITEM][itemKind]._spriteLockImg.gameObject.SetActive(false);
		}
		if (null != _unitCtrlList[eUnitConditionType.ITEM][itemKind]._spriteLockBg)
		{
			_unitCtrlList[eUnitConditionType.ITEM][itemKind]._spriteLockBg.gameObject.SetActive(false);
		}
		if (null != _unitCtrlList[eUnitConditionType.ITEM][itemKind]._labelMakeUnitLv)
		{
			_unitCtrlList[eUnitConditionType.ITEM][itemKind]._labelMakeUnitLv.gameObject.SetActive(false);
		}

		if (null != _unitCtrlList[eUnitConditionType.ITEM][itemKind]._labelCount)
		{
			int itemCount = NrTSingleton<Inventory>.Instance.GetItemKindNum(itemKind);
			// Cell visibility is set only inside this check, so an item cell without a count label
			// keeps its previous active state.
			_unitCtrlList[eUnitConditionType.ITEM][itemKind]._go.SetActive(itemCount > 0);

			_unitCtrlList[eUnitConditionType.ITEM][itemKind]._labelCount.gameObject.SetActive(true );
			_unitCtrlList[eUnitConditionType.ITEM][itemKind]._labelCount.text = string.Format("{0:N0}[-]", itemCount);
		}

		if (null != _unitCtrlList[eUnitConditionType.ITEM][itemKind]._spriteFace)
		{
			string strFace = r.ITEM_IMAGE;
			_unitCtrlList[eUnitConditionType.ITEM][itemKind]._spriteFace.spriteName = strFace;
		}
		this._grid[eUnitConditionType.ITEM].repositionNow = true;
	}

	/// <summary>
	/// 소모성 유닛 업데이트
	/// </summary>
	public void UpdateDisposableUnit()
	{
		// The disposable grid must contain a cell keyed 1030, or the dictionary indexers below
		// throw KeyNotFoundException. The limit is the first PARAM of the siege constant row and
		// stays 0 if the row is missing. The count comes only from the first list entry, so a
		// first entry count of 2 with a limit of 3 shows "2/3".
		int unitKind = 1030;
		int count = 0;

		int limitCount = 0;
		BaseTable.NrSiegeConstant siegeData = NrTSingleton<BaseTable.TableSiegeConstant>.Instance.Get("LIMIT_CONQUEST_KING");		//공성 데이터에서 안전국왕 최대 생성 수량 참조
		if (siegeData != null)
			limitCount = (int)siegeData.PARAM[0];

		List<CDisposableUnit> invenList = NrTSingleton<CTerritory>.Instance.GetDisposableUnitList();

		if (invenList.Count > 0)
		{
			count = invenList[0].m_count;
		}

		_unitCtrlList[eUnitConditionType.DISPOSABLE][unitKind]._go.SetActive(true);

		_unitCtrlList[eUnitConditionType.DISPOSABLE][unitKind]._labelCount.text = string.Format("{0}/{1}", count, limitCount);
	}

	/// <summary>
	/// activeInHierarchy is false when any parent is inactive. Every refresh method returns early
	/// on it.
	/// </summary>
	public bool IsShow()
	{
		return this.UIObject.activeInHierarchy;
	}

	/// <summary>
	/// UIButton.current is the NGUI button raising this click. A locked kind leaves the selection
	/// unchanged, and UpdateSelectUnitImage then redraws the previous kind.
	/// </summary>
	private void OnClick_Unit()
	{
		UIButtonEx controlButton = UIButton.current as UIButtonEx;
		if (null != controlButton && NrTSingleton<CTerritory>.Instance.IsCreateUnit((int)controlButton.data))
		{
			_selectedKind = (int)controlButton.data;
		}
		this.UpdateSelectUnitImage();
	}

	/// <summary>
	/// Returns without hiding the panel when the kind is unknown or locked, so the last drawn
	/// selection stays on screen.
	/// </summary>
	private void UpdateSelectUnitImage()
	{
		NrUnitInfo r = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_selectedKind, BaseTable.NrUnitInfoType.NONE);
		if (null == r) return;

		bool isCreateUnit = NrTSingleton<CTerritory>.Instance.IsCreateUnit(_selectedKind);
		if (isCreateUnit == false)
		{
			return;
		}

		_transUnitSelect.gameObject.SetActive( true );
		string strFace = string.Format("Pot_{0}_attackMain", r.Code.ToLower() );
		_spriteSelectFace.spriteName = strFace;
		_labelSelectPopulation.text = r.Space.ToString();
	}

	// Click handler
	private void OnClick_Automake()
	{
		_buttonAutoMake.gameObject.SetActive(false);
		_transUnitSetting.gameObject.SetActive(true);

		UpdateUnitSettingMode(true);
		this._selectedKind = 0;
		_transUnitSelect.gameObject.SetActive( false );
		NrTSingleton<AutoUnitMakeManager>.Instance.init_unit_objects();
		this.UpdateUnit();
		_selectedKind = 1004;
		this.UpdateSelectUnitImage();
	}
	/// <summary>
	/// Unknown kinds are ignored. After the manager increments the planned count, all four unit
	/// grids refresh this kind, because it may appear in more than one; grids without it return
	/// early.
	/// </summary>
	private void OnClick_Plus()
	{
		NrUnitInfo r = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_selectedKind, BaseTable.NrUnitInfoType.NONE);
		if (null == r) return;

		NrTSingleton<AutoUnitMakeManager>.Instance.set_unit_object_num_plus(_selectedKind);
		UpdateUnit(eUnitConditionType.COMMON, _selectedKind);
		UpdateUnit(eUnitConditionType.SPECIAL, _selectedKind);
		UpdateUnit(eUnitConditionType.HORSE, _selectedKind);
		UpdateUnit(eUnitConditionType.WEAPON, _selectedKind);
	}
	private void OnClick_Minus()
	{
		NrUnitInfo r = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_selectedKind, BaseTable.NrUnitInfoType.NONE);
		if (null == r) return;
		NrTSingleton<AutoUnitMakeManager>.Instance.set_unit_object_num_minus(_selectedKind);
		UpdateUnit(eUnitConditionType.COMMON, _selectedKind);
		UpdateUnit(eUnitConditionType.SPECIAL, _selectedKind);
		UpdateUnit(eUnitConditionType.HORSE, _selectedKind);
		UpdateUnit(eUnitConditionType.WEAPON, _selectedKind);
	}
	/// <summary>
	/// Zeroes every planned count in the manager and redraws all cells and headers.
	/// </summary>
	private void OnClick_SaveReset()
	{
		NrTSingleton<AutoUnitMakeManager>.Instance.set_unit_object_zero();
		UpdateUnit();
	}
	/// <summary>
	/// Nothing is sent when the current total already exceeds the maximum (Notify text 233) or when
	/// the plan's capacity is zero or less (Notify text 374). For example, a maximum of 500 and a
	/// total of 520 shows the message and keeps the panel open. Only a successful send returns to
	/// the normal view.
	/// </summary>
	private void OnClick_MakeSave()
	{
		long maxUnitCount = NrTSingleton<CTerritory>.Instance.GetMaxSoldier(GameDef.eSOLIDER_TYPE.ALL);
		int totalUnitCapacity = NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(GameDef.eSOLIDER_TYPE.ALL);
		if (totalUnitCapacity > maxUnitCount )
		{
			string strMessage0 = ValtaNix.NTextManager.Instance.GetText("Notify", "233");
			GlobalFunc.SetSystemMessage(strMessage0, GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0);
			return;
		}


		if (NrTSingleton<AutoUnitMakeManager>.Instance.get_unit_object_capacity(GameDef.eSOLIDER_TYPE.ALL) <= 0)
		{
			string strMessage0 = ValtaNix.NTextManager.Instance.GetText("Notify", "374");
			GlobalFunc.SetSystemMessage(strMessage0, GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0);
			return;
		}

		NrTSingleton<AutoUnitMakeManager>.Instance.send_packet_auto_make_unit_info_set();

		this._buttonAutoMake.gameObject.SetActive(true);
		this._transUnitSetting.gameObject.SetActive(false);
		UpdateUnitSettingMode(false);
		this.UpdateUnit();
	}

	/// <summary>
	/// Does nothing when the last computed cost is zero or less.
	/// </summary>
	private void OnClick_Cash()
	{
		if (m_cash_trainAllUnit <= 0)
			return;

		NrTSingleton<TerritoryWorker>.Instance.tryToFinishAllUnitCreate( m_cash_trainAllUnit );
	}

	/// <summary>
	/// Sums the cost of the remaining training time over all buildings now training. Remaining time
	/// is clamped at zero, so remaining times of 90 and −5 are priced as 90 and 0.
	/// </summary>
	public void UpdateCashButton()
	{
		if (tUpdateCashButton + 1.0f > Time.time) return;
		tUpdateCashButton = Time.time;

		NrTSingleton<CTerritory>.Instance.GetNowTrainingBuildings(localNowTrainingBuildings);

		this.m_cash_trainAllUnit = 0;
		for (int index = 0 ; index < localNowTrainingBuildings.Count ; index++)
		{
			TerritoryUnitTrainingWorker trainingWorker = localNowTrainingBuildings[index].getUnitTrainingWorker();
			long _finishTrainingTimeRemaining = System.Math.Max( trainingWorker.finishTrainingTime() - PublicMethod.GetServerCurTime(), (long)0 );
			m_cash_trainAllUnit += GlobalFunc.GetCostZemFromUnitTraining(_finishTrainingTimeRemaining);
		}

		// The cash button shows only when there is something to pay. While it shows, the setting
		// panel and auto-make button are hidden and setting mode is left.
		bool bShow = ( m_cash_trainAllUnit > 0 );
		this._buttonCash.gameObject.SetActive(bShow);
		if (bShow)
		{
			this._labelCash.text = string.Format("{0:N0}[-]", m_cash_trainAllUnit);

			// 즉시완료 버튼 활성화는 완료되기 직전까지만 활성화 되며, 이때는 유닛 세팅창 비활성화
			this._transUnitSetting.gameObject.SetActive(false);
			this._buttonAutoMake.gameObject.SetActive(false);
			UpdateUnitSettingMode(false);
		}
		else if (this._transUnitSetting.gameObject.activeInHierarchy == false)
		{
			this._buttonAutoMake.gameObject.SetActive(true);
		}
	}


	/// <summary>
	/// Sets the mode flag and swaps the owned and planned header labels. Cells are not redrawn
	/// here, so callers run UpdateUnit afterwards.
	/// </summary>
	private void UpdateUnitSettingMode(bool isUnitSettingMode)
	{
		_isUnitSettingMode = isUnitSettingMode;

		this._labelCommonUnitCount.gameObject.SetActive(!isUnitSettingMode);
		this._labelWeaponUnitCount.gameObject.SetActive(!isUnitSettingMode);
		this._labelHorseUnitCount.gameObject.SetActive(!isUnitSettingMode);

		this._labelCommonUnitSettingCount.gameObject.SetActive(isUnitSettingMode);
		this._labelWeaponUnitSettingCount.gameObject.SetActive(isUnitSettingMode);
		this._labelHorseUnitSettingCount.gameObject.SetActive(isUnitSettingMode);
	}
}
