/*
 * Runs the beacon screen, which lists the unit kinds that can be requested, the units already
 * received and a paged history of received units. SetControl binds the fixed request buttons from
 * the prefab and the control table, and fills the kind keys that every later per-kind loop walks.
 * Open then refreshes the level, request buttons, received units and history from the territory
 * singleton, sends a history request to the server, and sets a default requested kind before
 * drawing the selection lines. Clicking an unlocked request button gives that kind its support
 * count, sets the other listed kinds to zero and sends the choice to the server. Received-unit and
 * record rows are cloned from prefabs on first use, kept in dictionaries by slot number, and
 * hidden or shown on each refresh.
 */
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class BeaconRecordDlg : UIForm
{
	/// <summary>
	/// One request button per unit kind, stored in _requestCtrlList by kind. The require-name
	/// fields are set only when the button has a Label_RequireName child.
	/// </summary>
	public class BeaconRequestCtrl
	{
		public GameObject _go;

		public UIButtonEx _button;

		public UILabel _labelName;

		public UISprite _spriteFace;

		public UISprite _spriteSelectedLine;

		public GameObject _goRequireName;

		public UILabel _labelRequireName;

		public UILabel _labelRequireLevel;

		public UILabel Label_UsePopulationNum;
	}

	/// <summary>
	/// A received-unit row, created by AddContentUnit and keyed by slot number starting at 1.
	/// </summary>
	public class BeaconUnitCtrl
	{
		public GameObject _go;

		public UILabel _labelName;

		public UISprite _spriteFace;

		public UILabel _labelCount;

		public UILabel _labelPopulationNum;
	}

	/// <summary>
	/// A history row, created by AddContentRecord and keyed by slot numbers 1 to 10.
	/// </summary>
	public class BeaconRecordCtrl
	{
		public GameObject _go;

		public UILabel _labelName;

		public UILabel _labelTime;

		public UILabel _labelCnt;
	}

	public const string FORM_NAME = "Beacon_Record_New4";

	private const string UI_CONTENT = "BeaconRecord_New3";

	private const string UI_CONTENT_UNIT = "StationedUnitButton_New2";

	private const string UI_CONTENT_REQUEST = "RequestUnitButton";

	private const int MAX_STATIONED_UNIT = 3;

	private const int MAX_RECORD_PER_PAGE = 10;

	private UILabel _labelStationLimitNum;

	private UIScrollView _scrollViewUnit;

	private UIGrid _gridUnit;

	private UIScrollView _scrollViewRecord;

	private UIGrid _gridRecord;

	private UIButtonEx _buttonPrevPage;

	private UIButtonEx _buttonNextPage;

	private UILabel _labelPage;

	private UILabel _labelLevel;

	private UIButton _buttonClose;

	private GameObject _goIfEmptyRecord;

	private int _maxPageNum;

	/// <summary>
	/// Page numbers start at 1. Open resets this to 1, and UpdateBeaconRecord recomputes
	/// _maxPageNum.
	/// </summary>
	private int _curPageNum = 1;

	/// <summary>
	/// One builder is shared by every label update. Each use sets Length to 0 first so earlier text
	/// does not carry over.
	/// </summary>
	private StringBuilder _sbUIString = new StringBuilder();

	private Dictionary<int, BeaconRecordDlg.BeaconRequestCtrl> _requestCtrlList = new Dictionary<int, BeaconRecordDlg.BeaconRequestCtrl>();

	private Dictionary<int, BeaconRecordDlg.BeaconUnitCtrl> _unitCtrlList = new Dictionary<int, BeaconRecordDlg.BeaconUnitCtrl>();

	private Dictionary<int, BeaconRecordDlg.BeaconRecordCtrl> _recordCtrlList = new Dictionary<int, BeaconRecordDlg.BeaconRecordCtrl>();

	/// <summary>
	/// Its keys are the unit kinds from the control table, and they drive every per-kind loop in
	/// this class. SetControl gives each kind the value 20.
	/// </summary>
	private Dictionary<int, int> _requestUnitInfo = new Dictionary<int, int>();

	public override void BindUIControls()
	{
	}

	public override void BindUIEvents()
	{
	}

	public override void SetControl()
	{
		// Clearing first lets SetControl run again without Dictionary.Add throwing on duplicate
		// keys.
		this._requestCtrlList.Clear();
		this._unitCtrlList.Clear();
		this._recordCtrlList.Clear();
		this._requestUnitInfo.Clear();
		NrTSingleton<PrefabControlSettings>.Instance.Load("Beacon_Record_New4", "RequestUnitGrid", string.Empty, true);
		Transform transform = base.UIObject.transform.FindChild("RequestUnitDragpanel").FindChild("RequestUnitGrid");
		SortedDictionary<int, NrPrefabControlInfo> list = NrTSingleton<TablePrefabControl>.Instance.GetList("Beacon_Record_New4", "RequestUnitGrid");
		if (list == null)
		{
			return;
		}
		// Child 0 is the template button and is hidden. Each child i from 1 up is paired with the
		// table entry whose key is i, so the table keys must match the child positions.
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (i == 0)
			{
				child.gameObject.SetActive(false);
			}
			else
			{
				BeaconRecordDlg.BeaconRequestCtrl beaconRequestCtrl = new BeaconRecordDlg.BeaconRequestCtrl();
				beaconRequestCtrl._go = child.gameObject;
				UIForm.BindControl<UIButtonEx>(child, ref beaconRequestCtrl._button, child.name, 0);
				// The kind is stored on the button so that OnClickRequestUnit can tell which kind
				// was clicked.
				beaconRequestCtrl._button.data = list[i].TargetKind;
				UIForm.BindEvent(beaconRequestCtrl._button, new EventDelegate.Callback(this.OnClickRequestUnit));
				UIForm.BindControl<UILabel>(child, ref beaconRequestCtrl._labelName, "Label_Name", 0);
				UIForm.BindControl<UISprite>(child, ref beaconRequestCtrl._spriteFace, "Sprite_body", 0);
				UIForm.BindControl<UILabel>(child, ref beaconRequestCtrl.Label_UsePopulationNum, "Label_UsePopulationNum", 0);
				UIForm.BindControl<UISprite>(child, ref beaconRequestCtrl._spriteSelectedLine, "Sprite_SelectedLine", 0);
				// Only buttons with a Label_RequireName child get the lock label, and the level
				// label is bound beneath it.
				Transform child2 = NkUtil.GetChildNoRecursive(child, "Label_RequireName");
				if (null != child2)
				{
					beaconRequestCtrl._goRequireName = child2.gameObject;
					UIForm.BindControl<UILabel>(child2, ref beaconRequestCtrl._labelRequireName, "Label_RequireName", 0);
					UIForm.BindControl<UILabel>(beaconRequestCtrl._labelRequireName.transform, ref beaconRequestCtrl._labelRequireLevel, "Label_RequireLv", 0);
				}
				this._requestCtrlList.Add(list[i].TargetKind, beaconRequestCtrl);
				this._requestUnitInfo.Add(list[i].TargetKind, 20);
			}
		}
		// Fills the buttons right after binding them. Open calls it again so the lock states
		// follow the current territory.
		this.SetRequestUnit();
		Transform child3 = NkUtil.GetChildNoRecursive(base.UIObject.transform, "StationLimit");
		if (null != child3)
		{
			UIForm.BindControl<UILabel>(child3, ref this._labelStationLimitNum, "Label_StationLimitNum", 0);
		}
		Transform child4 = NkUtil.GetChildNoRecursive(base.UIObject.transform, "StationedUnit");
		if (null != child4)
		{
			UIForm.BindControl<UIScrollView>(child4, ref this._scrollViewUnit, "StationedUnitDragPanel", 0);
			UIForm.BindControl<UIGrid>(this._scrollViewUnit.transform, ref this._gridUnit, "Grid_StationedUnit", 0);
			// With hideInactive set, Reposition skips hidden slots, so rows left inactive by
			// UpdateSupportUnit leave no gaps.
			this._gridUnit.hideInactive = true;
			Transform child5 = NkUtil.GetChildNoRecursive(this._gridUnit.transform, "StationedUnitButton_New2");
			if (null != child5)
			{
				// The template row in the grid is hidden so that only rows created by
				// AddContentUnit show.
				child5.gameObject.SetActive(false);
			}
		}
		UIForm.BindControl<UIScrollView>(base.UIObject.transform, ref this._scrollViewRecord, "RecordPanel", 0);
		UIForm.BindControl<UIGrid>(this._scrollViewRecord.transform, ref this._gridRecord, "Grid_RecordPanel", 0);
		if (null != this._gridRecord)
		{
			Transform child6 = NkUtil.GetChildNoRecursive(this._gridRecord.transform, "BeaconRecord_New3");
			if (null != child6)
			{
				child6.gameObject.SetActive(false);
			}
			// A maxPerLine of 0 lays all rows in one line with no wrapping.
			this._gridRecord.maxPerLine = 0;
		}
		Transform child7 = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Page");
		if (null != child7)
		{
			UIForm.BindControl<UIButtonEx>(child7, ref this._buttonPrevPage, "Button_PreviousPage", 0);
			UIForm.BindControl<UIButtonEx>(child7, ref this._buttonNextPage, "Button_NextPage", 0);
			UIForm.BindControl<UILabel>(child7, ref this._labelPage, "Label_Page", 0);
			UIForm.BindEvent(this._buttonPrevPage, new EventDelegate.Callback(this.OnClickPrevPage));
			UIForm.BindEvent(this._buttonNextPage, new EventDelegate.Callback(this.OnClickNextPage));
		}
		Transform child8 = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Win");
		if (null != child8)
		{
			Transform child9 = NkUtil.GetChildNoRecursive(child8, "Title");
			if (null != child9)
			{
				UIForm.BindControl<UILabel>(child9, ref this._labelLevel, "Label_level", 0);
			}
			UIForm.BindControl<UIButton>(child8, ref this._buttonClose, "Button_Close", 0);
			UIForm.BindEvent(this._buttonClose, new EventDelegate.Callback(this.OnClickClose));
		}
		Transform child10 = NkUtil.GetChildNoRecursive(base.UIObject.transform, "IfEmptyRecord");
		if (null != child10)
		{
			this._goIfEmptyRecord = child10.gameObject;
		}
	}

	public override void Open()
	{
		base.Open();
		// Resetting the page before UpdateBeaconRecord makes each open start at page 1;
		// _maxPageNum is recomputed there.
		this._curPageNum = 1;
		this._maxPageNum = 0;
		this.SetBeaconLevel();
		this.SetRequestUnit();
		this.UpdateSupportUnit();
		this.UpdateBeaconRecord();
		this.UpdatePageNum();
		// The history is drawn from the data CTerritory already holds before this request is sent.
		this.RequestBeaconHistory();
		// This must run before InitSelectedLine so that a default kind it picks is already
		// highlighted.
		this.FirstSetBeaconLimitInfo();
		this.InitSelectedLine();
	}

	private void OnClickRequestUnit()
	{
		UIButtonEx currentButton = UIButton.current as UIButtonEx;
		if (currentButton == null || currentButton.data == null)
		{
			return;
		}
		int num = (int)currentButton.data;
		bool flag = false;
		BeaconRecordDlg.BeaconRequestCtrl beaconRequestCtrl = this._requestCtrlList[num];
		// A visible requirement label marks the kind as locked, so the click is ignored.
		if (beaconRequestCtrl != null && null != beaconRequestCtrl._goRequireName && beaconRequestCtrl._goRequireName.activeInHierarchy)
		{
			flag = true;
		}
		if (flag)
		{
			return;
		}
		// Only the clicked kind keeps its selection line.
		foreach (int current in this._requestCtrlList.Keys)
		{
			BeaconRecordDlg.BeaconRequestCtrl beaconRequestCtrl2 = this._requestCtrlList[current];
			if (beaconRequestCtrl2 != null)
			{
				bool isShow = num == current;
				this.SetSelectedLine(current, isShow);
			}
		}
		this.SetBeaconLimitInfo(num);
	}

	private void OnClickPrevPage()
	{
		// Clamped at page 1. The record list is redrawn even when the page did not change.
		this._curPageNum--;
		if (this._curPageNum < 1)
		{
			this._curPageNum = 1;
		}
		this.UpdateBeaconRecord();
	}

	private void OnClickNextPage()
	{
		// Clamped at _maxPageNum, which UpdateBeaconRecord keeps at 1 or more.
		this._curPageNum++;
		if (this._curPageNum > this._maxPageNum)
		{
			this._curPageNum = this._maxPageNum;
		}
		this.UpdateBeaconRecord();
	}

	private void OnClickClose()
	{
		UIFormManager.Instance.CloseUIForm<BeaconRecordDlg>(string.Empty);
	}

	/// <summary>
	/// Creates the slot on its first request and returns the cached one after that.
	/// </summary>
	private BeaconRecordDlg.BeaconUnitCtrl GetUnitContent(int index)
	{
		if (!this._unitCtrlList.ContainsKey(index))
		{
			this.AddContentUnit(index);
		}
		return this._unitCtrlList[index];
	}

	private void AddContentUnit(int index)
	{
		string strPath = string.Format("Interface/{0}", "StationedUnitButton_New2");
		// Loads the prefab asset without instantiating it, then clones it under the stationed-unit
		// grid.
		UnityEngine.Object @object = this.Load_Non_Instantiate(strPath, "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null == @object)
		{
			return;
		}
		GameObject gameObject = UnityEngine.Object.Instantiate(@object) as GameObject;
		if (null == gameObject)
		{
			return;
		}
		gameObject.transform.parent = this._gridUnit.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		// The slot number is zero-padded, so slot 3 becomes StationedUnitButton_New2_03.
		gameObject.name = string.Format("{0}_{1:D2}", "StationedUnitButton_New2", index);
		gameObject.SetActive(true);
		BeaconRecordDlg.BeaconUnitCtrl beaconUnitCtrl = new BeaconRecordDlg.BeaconUnitCtrl();
		beaconUnitCtrl._go = gameObject;
		UIForm.BindControl<UILabel>(gameObject.transform, ref beaconUnitCtrl._labelName, "Label_Name", 0);
		UIForm.BindControl<UISprite>(gameObject.transform, ref beaconUnitCtrl._spriteFace, "Sprite_body", 0);
		UIForm.BindControl<UILabel>(gameObject.transform, ref beaconUnitCtrl._labelCount, "Label_EA", 0);
		UIForm.BindControl<UILabel>(gameObject.transform, ref beaconUnitCtrl._labelPopulationNum, "Label_UsePopulationNum", 0);
		this._unitCtrlList.Add(index, beaconUnitCtrl);
	}

	private BeaconRecordDlg.BeaconRecordCtrl GetRecordContent(int index)
	{
		if (!this._recordCtrlList.ContainsKey(index))
		{
			this.AddContentRecord(index);
		}
		return this._recordCtrlList[index];
	}

	private void AddContentRecord(int index)
	{
		string strPath = string.Format("Interface/{0}", "BeaconRecord_New3");
		UnityEngine.Object @object = this.Load_Non_Instantiate(strPath, "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null == @object)
		{
			return;
		}
		GameObject gameObject = UnityEngine.Object.Instantiate(@object) as GameObject;
		if (null == gameObject)
		{
			return;
		}
		Vector3 localPosition = Vector3.zero;
		// The starting height is the index times the cell height; index 2 with a cellHeight of 40
		// gives y = 80. UpdateBeaconRecord later calls Reposition on the grid.
		localPosition.y = (float)index * this._gridRecord.cellHeight;
		gameObject.transform.parent = this._gridRecord.transform;
		gameObject.transform.localScale = this._gridRecord.transform.localScale;
		gameObject.transform.localPosition = localPosition;
		gameObject.name = string.Format("{0}_{1:D2}", "BeaconRecord_New3", index);
		gameObject.SetActive(true);
		BeaconRecordDlg.BeaconRecordCtrl beaconRecordCtrl = new BeaconRecordDlg.BeaconRecordCtrl();
		beaconRecordCtrl._go = gameObject;
		UIForm.BindControl<UILabel>(gameObject.transform, ref beaconRecordCtrl._labelName, "Label_Char", 0);
		UIForm.BindControl<UILabel>(gameObject.transform, ref beaconRecordCtrl._labelCnt, "Label_Soldier", 0);
		this._recordCtrlList.Add(index, beaconRecordCtrl);
	}

	public void SetBeaconLevel()
	{
		CTerritoryBuilding selectedBuilding = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
		if (selectedBuilding == null)
		{
			return;
		}
		// The level shows as Lv. followed by the building level with N0 grouping, and [-] closes
		// an NGUI color tag.
		this._sbUIString.Length = 0;
		this._sbUIString.AppendFormat("Lv.{0:N0}[-]", selectedBuilding.level);
		this._labelLevel.text = this._sbUIString.ToString();
	}

	public void SetRequestUnit()
	{
		foreach (int current in this._requestUnitInfo.Keys)
		{
			BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(current, BaseTable.NrUnitInfoType.UNIT);
			if (nrUnitInfo != null)
			{
				if (!this._requestCtrlList.ContainsKey(current))
				{
					continue;
				}
				BeaconRecordDlg.BeaconRequestCtrl beaconRequestCtrl = this._requestCtrlList[current];
				this._sbUIString.Length = 0;
				// The sprite name comes from the lowercased unit code, so a code of Archer gives
				// Pot_archer_attackMain.
				this._sbUIString.AppendFormat("Pot_{0}_attackMain", nrUnitInfo.Code.ToLower());
				beaconRequestCtrl._spriteFace.spriteName = this._sbUIString.ToString();
				beaconRequestCtrl.Label_UsePopulationNum.text = nrUnitInfo.Space.ToString();
				beaconRequestCtrl._labelName.text = nrUnitInfo.Name;
				if (null != beaconRequestCtrl._goRequireName)
				{
					// When IsCreateUnit is true the lock label is hidden. Otherwise it shows the
					// first nonzero requirement in the order soldier, temple, special, horse
					// house, with empty text if all four are zero.
					bool flag = NrTSingleton<CTerritory>.Instance.IsCreateUnit(current);
					string text = string.Empty;
					string text2 = string.Empty;
					if (nrUnitInfo.RequireSoldierMakeLevel != 0 && !flag)
					{
						text = ValtaNix.NTextManager.Instance.GetText("Interface", "856", string.Empty);
						text2 = string.Format("Lv.{0:N0}[-]", nrUnitInfo.RequireSoldierMakeLevel);
					}
					else if (nrUnitInfo.RequireTempleLevel != 0 && !flag)
					{
						text = ValtaNix.NTextManager.Instance.GetText("Interface", "857", string.Empty);
						text2 = string.Format("Lv.{0:N0}[-]", nrUnitInfo.RequireTempleLevel);
					}
					else if (nrUnitInfo.RequireSpecialMakeLevel != 0 && !flag)
					{
						text = ValtaNix.NTextManager.Instance.GetText("Interface", "858", string.Empty);
						text2 = string.Format("Lv.{0:N0}[-]", nrUnitInfo.RequireSpecialMakeLevel);
					}
					else if (nrUnitInfo.RequireHorseHouseMakeLevel != 0 && !flag)
					{
						text = ValtaNix.NTextManager.Instance.GetText("Interface", "878", string.Empty);
						text2 = string.Format("Lv.{0:N0}[-]", nrUnitInfo.RequireHorseHouseMakeLevel);
					}
					beaconRequestCtrl._labelRequireName.text = text;
					beaconRequestCtrl._labelRequireLevel.text = text2;
					beaconRequestCtrl._goRequireName.SetActive(!flag);
				}
			}
		}
	}

	public void UpdateSupportUnit()
	{
		this._sbUIString.Length = 0;
		// Shows the total beacon capacity over the maximum, for example 12[-]/30[-].
		this._sbUIString.AppendFormat("{0:N0}[-]/{1:N0}[-]", NrTSingleton<CTerritory>.Instance.GetTotalBeaconCapacity(), NrTSingleton<CTerritory>.Instance.GetMaxBeaconCapacity());
		this._labelStationLimitNum.text = this._sbUIString.ToString();
		// Slots are numbered from 1 and only kinds with received units take one. Slots left from
		// an earlier call with more kinds are hidden first.
		foreach (BeaconRecordDlg.BeaconUnitCtrl slot in this._unitCtrlList.Values)
		{
			slot._go.SetActive(false);
		}
		int num = 1;
		foreach (int current in this._requestUnitInfo.Keys)
		{
			BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(current, BaseTable.NrUnitInfoType.UNIT);
			if (nrUnitInfo != null)
			{
				// Kinds with no received units get no slot, so the slot numbers stay contiguous
				// from 1.
				if (0 >= NrTSingleton<CTerritory>.Instance.GetReceiveBeaconUnitCount(current))
				{
					continue;
				}
				BeaconRecordDlg.BeaconUnitCtrl unitContent = this.GetUnitContent(num);
				if (unitContent == null)
				{
					continue;
				}
				num++;
				this._sbUIString.Length = 0;
				this._sbUIString.AppendFormat("Pot_{0}_attackMain", nrUnitInfo.Code.ToLower());
				unitContent._spriteFace.spriteName = this._sbUIString.ToString();
				unitContent._labelName.text = nrUnitInfo.Name;
				this._sbUIString.Length = 0;
				this._sbUIString.AppendFormat("{0:N0}[-]", NrTSingleton<CTerritory>.Instance.GetReceiveBeaconUnitCount(current));
				unitContent._labelCount.text = this._sbUIString.ToString();
				this._sbUIString.Length = 0;
				this._sbUIString.AppendFormat("{0:N0}[-]", nrUnitInfo.Space);
				unitContent._labelPopulationNum.text = this._sbUIString.ToString();
				unitContent._go.SetActive(true);
			}
		}
		// Reposition runs before ResetPosition so the scroll view measures the rows in their new
		// places.
		this._gridUnit.Reposition();
		this._scrollViewUnit.ResetPosition();
	}

	public void UpdateBeaconRecord()
	{
		int beaconUnitHistoryCnt = NrTSingleton<CTerritory>.Instance.GetBeaconUnitHistoryCnt();
		if (0 >= beaconUnitHistoryCnt)
		{
			// With no history, only the empty marker is switched on.
			this._goIfEmptyRecord.SetActive(true);
		}
		else
		{
			this._goIfEmptyRecord.SetActive(false);
			// All ten slots are created if needed and hidden before the current page is filled.
			for (int i = 1; i <= 10; i++)
			{
				BeaconRecordDlg.BeaconRecordCtrl recordContent = this.GetRecordContent(i);
				recordContent._go.SetActive(false);
			}
			// The index of the first record on the page: page 1 starts at 0, page 2 at 10 and page
			// 3 at 20.
			int num = (this._curPageNum - 1) * 10;
			int num2 = 0;
			int num3 = 1;
			List<BEACON_UNIT_HISTORY_INFO> beaconUnitHistory = NrTSingleton<CTerritory>.Instance.GetBeaconUnitHistory();
			// Sorts the list that CTerritory returns in place, newest first.
			beaconUnitHistory.Sort(new Comparison<BEACON_UNIT_HISTORY_INFO>(this.SortBySendTime));
			foreach (BEACON_UNIT_HISTORY_INFO current in beaconUnitHistory)
			{
				// Records from the page start onward are written into slots 1 to 10 in order. num3
				// stops further filling once the tenth slot is used.
				if (num3 <= 10 && num2 >= num && num2 <= num + 10)
				{
					BeaconRecordDlg.BeaconRecordCtrl recordContent2 = this.GetRecordContent(num3);
					if (recordContent2 == null)
					{
						continue;
					}
					string text = TKString.NEWString(current.szNickName);
					recordContent2._labelName.text = text;
					// Only the first unit kind and count of each record are shown.
					BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(current.UnitKind[0], BaseTable.NrUnitInfoType.UNIT);
					if (nrUnitInfo == null)
					{
						continue;
					}
					this._sbUIString.Length = 0;
					this._sbUIString.AppendFormat("{0} {1:N0}", nrUnitInfo.Name, current.UnitCnt[0]);
					recordContent2._labelCnt.text = this._sbUIString.ToString();
					recordContent2._go.SetActive(true);
					num3++;
				}
				num2++;
			}
		}
		this._scrollViewRecord.ResetPosition();
		this._gridRecord.Reposition();
		int beaconUnitHistoryCnt2 = NrTSingleton<CTerritory>.Instance.GetBeaconUnitHistoryCnt();
		// The page count rounds up. 23 records give floor(2.3) = 2 plus 1 for the remainder 3, so
		// 3 pages; 20 records give 2; 0 records give 0, which is raised to 1.
		float num4 = (float)beaconUnitHistoryCnt2 / 10f;
		int num5 = (int)Mathf.Floor(num4);
		this._maxPageNum = ((0 >= beaconUnitHistoryCnt2 % 10) ? num5 : (num5 + 1));
		if (this._maxPageNum < 1)
		{
			this._maxPageNum = 1;
		}
		this.UpdatePageNum();
	}

	/// <summary>
	/// Orders by SendTime, largest first: a record sent at 300 sorts before one sent at 200, and
	/// equal times compare as 0.
	/// </summary>
	private int SortBySendTime(BEACON_UNIT_HISTORY_INFO info1, BEACON_UNIT_HISTORY_INFO info2)
	{
		if (info1.SendTime > info2.SendTime)
		{
			return -1;
		}
		if (info1.SendTime == info2.SendTime)
		{
			return 0;
		}
		return 1;
	}

	private void UpdatePageNum()
	{
		this._sbUIString.Length = 0;
		// Shows the current page over the last page, for example 2[-]/3.
		this._sbUIString.AppendFormat("{0:N0}[-]/{1:N0}", this._curPageNum, this._maxPageNum);
		this._labelPage.text = this._sbUIString.ToString();
	}

	private void RequestBeaconHistory()
	{
		GS_BEACONUNIT_HISTORY_GET_REQ gS_BEACONUNIT_HISTORY_GET_REQ = new GS_BEACONUNIT_HISTORY_GET_REQ();
		gS_BEACONUNIT_HISTORY_GET_REQ.UID = NrTSingleton<CUser>.Instance.UID;
		// Asks the server for this user's beacon history by its UID.
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BEACONUNIT_HISTORY_GET_REQ, gS_BEACONUNIT_HISTORY_GET_REQ);
	}

	private void SetBeaconLimitInfo(int kind)
	{
		// A kind that already has a positive support count is left alone, so clicking the current
		// selection sends nothing.
		if (0 < NrTSingleton<CTerritory>.Instance.GetBeaconSupportUnitCount(kind))
		{
			return;
		}
		BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, BaseTable.NrUnitInfoType.UNIT);
		if (nrUnitInfo == null)
		{
			return;
		}
		// Clears the limit list, then gives the chosen kind its i32BeaconUnitNum from the unit
		// table and every other listed kind 0.
		NrTSingleton<CTerritory>.Instance.ClearBeaconUnitLimitList();
		foreach (int current in this._requestUnitInfo.Keys)
		{
			int num = 0;
			if (current == kind)
			{
				num = nrUnitInfo.i32BeaconUnitNum;
			}
			NrTSingleton<CTerritory>.Instance.SetBeaconSupportUnitCount(current, num);
		}
		GS_BEACON_LIMITINFO_SET_REQ gS_BEACON_LIMITINFO_SET_REQ = new GS_BEACON_LIMITINFO_SET_REQ();
		gS_BEACON_LIMITINFO_SET_REQ.UnitKind = kind;
		// The count sent is read back from CTerritory after it has been set.
		gS_BEACON_LIMITINFO_SET_REQ.Count = NrTSingleton<CTerritory>.Instance.GetBeaconSupportUnitCount(kind);
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BEACON_LIMITINFO_SET_REQ, gS_BEACON_LIMITINFO_SET_REQ);
	}

	/// <summary>
	/// Picks the fixed kind 1005 as the default, but only when no listed kind has a positive
	/// support count.
	/// </summary>
	private void FirstSetBeaconLimitInfo()
	{
		bool flag = false;
		foreach (int current in this._requestUnitInfo.Keys)
		{
			int beaconSupportUnitCount = NrTSingleton<CTerritory>.Instance.GetBeaconSupportUnitCount(current);
			if (0 < beaconSupportUnitCount)
			{
				flag = true;
				break;
			}
		}
		if (!flag)
		{
			this.SetBeaconLimitInfo(1005);
		}
	}

	/// <summary>
	/// Does nothing for kinds that have no request button.
	/// </summary>
	private void SetSelectedLine(int kind, bool isShow)
	{
		if (!this._requestCtrlList.ContainsKey(kind))
		{
			return;
		}
		this._requestCtrlList[kind]._spriteSelectedLine.gameObject.SetActive(isShow);
	}

	private void InitSelectedLine()
	{
		foreach (int current in this._requestUnitInfo.Keys)
		{
			// A kind is highlighted when its support count is positive.
			bool isShow = 0 < NrTSingleton<CTerritory>.Instance.GetBeaconSupportUnitCount(current);
			this.SetSelectedLine(current, isShow);
		}
	}
}
