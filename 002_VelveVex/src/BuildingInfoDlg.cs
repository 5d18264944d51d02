/*
 * Shows a detail dialog for one territory building: a header with name, level, description and
 * portrait, then a panel of stat rows, each with a label, a value text and a progress bar.
 * BindUIControls finds every prebuilt panel variant once, where variant N holds exactly N rows.
 * SetBuildingInfo builds the stat list for the building's kind, compares each stat with the same
 * kind at its top level, and shows the variant whose row count matches. Rows that carry a delegate
 * are kept in a list and redrawn on each Update while the dialog is active.
 */
using UnityEngine;
using ValtaNix;
using System.Collections.Generic;
using BaseTable;

/////////////////////////////////////////////////////
public class BuildingInfoDlg : UIForm
{
	private UITexture	spr_portrait;
	private UILabel		lb_description;
	private UILabel		lb_title;
	private UILabel		lb_level;
	private UIButton	btn_close;

	private CTerritoryBuilding territoryBuilding = null;

	/// <summary>
	/// Keyed by panel variant number N, starting at 1. info_objects uses the same keys and holds
	/// the N row bindings of that variant, in order.
	/// </summary>
	private Dictionary<int, Transform>				trans_info_types	= new Dictionary<int, Transform>();
	private Dictionary<int, List<InfoObject>>		info_objects		= new Dictionary<int, List<InfoObject>>();

	/// <summary>
	/// Only rows whose value comes from a delegate. SetBuildingInfo clears and refills this list,
	/// and Update reads it.
	/// </summary>
	private List<UpdatingInfoObject>				updating_info_objects = new List<UpdatingInfoObject>();

	/// <summary>
	/// File name of the last portrait that loaded, with no folder. It stays empty until a load
	/// succeeds.
	/// </summary>
	private string									loaded_portrait_png = string.Empty;

	public override void BindUIControls()
	{
		Transform trans_port = NkUtil.GetChildNoRecursive(UIObject.transform, "01.Info_Port");
		BindControl(trans_port, ref spr_portrait, "Sprite (Body_palace_14)");

		// Looks for "02.Info_Type1", "02.Info_Type2" and so on, and stops at the first missing
		// number. If the UI has Type1 to Type4, the keys are 1 to 4.
		for (int i=1 ;; ++i)
		{
			string sname = string.Format("02.Info_Type{0}", i);
			Transform trans_inftype = NkUtil.GetChildNoRecursive(UIObject.transform, sname);

			if (null == trans_inftype)
				break;

			trans_info_types.Add(i, trans_inftype);			
			info_objects.Add(i, new List<InfoObject>());

			Transform trans_grid = NkUtil.GetChildNoRecursive(trans_inftype, "Grid");
			// Variant i has i grid children named "1".."i", and each child's labels and bar carry
			// that same index in their names.
			for (int j = 0; j < i; ++j)
			{
				int n_idx = j+1;
				Transform trans_cur = NkUtil.GetChildNoRecursive(trans_grid, string.Format("{0}", n_idx));
				InfoObject obj_info = new InfoObject();

				BindControl(trans_cur, ref obj_info.lb_name, string.Format("Label_{0}", n_idx));
				BindControl(trans_cur, ref obj_info.lb_value, string.Format("Label_{0}_Number", n_idx));
				BindControl(trans_cur, ref obj_info.progress, string.Format("Sprite_{0}_bar", n_idx));

				info_objects[i].Add(obj_info);
			}
		}

		Transform trans_desc = NkUtil.GetChildNoRecursive(UIObject.transform, "03.Info_Text");
		BindControl(trans_desc, ref lb_description, "Label_info");
		
		Transform trans_title = NkUtil.GetChildNoRecursive(UIObject.transform, "00.Title");
		BindControl(trans_title, ref lb_level, "Label_level");
		BindControl(trans_title, ref lb_title, "Label_Title");

		Transform trans_win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl(trans_win, ref btn_close, "CloseButton");
	}

	public override void BindUIEvents()
	{
		BindEvent(btn_close, OnClickClose);
	}

	public override void Update()
	{
		// Skips the per-frame refresh while the dialog is hidden. The rows are not redrawn until
		// it is active again.
		if (false == UIObject.gameObject.activeInHierarchy)
			return;

		foreach(UpdatingInfoObject updating_obj in updating_info_objects)
		{
			// Pulls a fresh value from the delegate and stores it in the shared InfoObjectValue
			// before redrawing, so value_max and the other fields keep what SetBuildingInfo set.
			updating_obj.infoObjetValue.value = updating_obj.infoObjetValue.update_delegate();
			set_infoobject_value(updating_obj.infoObject, updating_obj.infoObjetValue);
		}
	}

	/////////////////////////////////////////////////////
	private List<InfoObjectValue> make_infoobject_values(BaseTable.NrBuildingInfo cur_buildinginfo, BaseTable.NrBuildingInfo max_buildinginfo)
	{
		List<InfoObjectValue> infoObjectValues = new List<InfoObjectValue>();

		// Unit table entries for the current and top level. Only some cases below read them.
		BaseTable.NrUnitInfo cur_unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(cur_buildinginfo.Kind, cur_buildinginfo.Level, NrUnitInfoType.M_LEVEL);
		BaseTable.NrUnitInfo max_unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(max_buildinginfo.Kind, max_buildinginfo.Level, NrUnitInfoType.M_LEVEL);
		// The reinforcement bonus is used only when a CTerritoryBuilding has been stored. It
		// appears after the HP value as "+N" and does not count toward the bar.
		int cur_addHp = 0;
		if(territoryBuilding != null)
			cur_addHp = territoryBuilding.IsReinforced ? cur_buildinginfo.ENCAHNT_HP : 0;

		// Each kind maps to a fixed list of stats, made of a text key, a unit template key ("0"
		// means none), the current value, the bonus and the top-level value. Any kind not listed
		// gives an empty list, and SetBuildingInfo then fills in only the header.
		switch(cur_buildinginfo.Kind)
		{
		case 17:
		case 21:
		case 22:
		case 48:
			{
				infoObjectValues.Add(new InfoObjectValue("235", "0", cur_buildinginfo.HP, cur_addHp, max_buildinginfo.HP));
				break;
			}
		case 7:
			{
				infoObjectValues.Add(new InfoObjectValue("237", "0", cur_buildinginfo.HP, cur_addHp, max_buildinginfo.HP));
				infoObjectValues.Add(new InfoObjectValue("254", "0", NrTSingleton<CTerritory>.Instance.GetMaxPrisonerCnt(), 0, NrTSingleton<CTerritory>.Instance.GetMaxLevel_MaxPrisonerCnt()));
				break;
			}
		case 19:
			{
				infoObjectValues.Add(new InfoObjectValue("236", "0", cur_buildinginfo.HP, cur_addHp, max_buildinginfo.HP));
				infoObjectValues.Add(new InfoObjectValue("257", "0", cur_buildinginfo.CapacitySoldier, 0, max_buildinginfo.CapacitySoldier));
				break;
			}
		case 10:
		case 12:
			{
				infoObjectValues.Add(new InfoObjectValue("238", "0", cur_buildinginfo.HP, cur_addHp, max_buildinginfo.HP));
				break;
			}
		case 40:
			{
				infoObjectValues.Add(new InfoObjectValue("238", "0", cur_buildinginfo.HP, cur_addHp, max_buildinginfo.HP));
				infoObjectValues.Add(new InfoObjectValue("2258", "0", cur_buildinginfo.horse_make_get, 0, max_buildinginfo.horse_make_get));
				break;
			}
		case 13:
			{
				infoObjectValues.Add(new InfoObjectValue("238", "0", cur_buildinginfo.HP, cur_addHp, max_buildinginfo.HP));
				int cur_maxdefensenum = NrTSingleton<TableCampCapacity>.Instance.GetCapacity(cur_buildinginfo.Kind, cur_buildinginfo.Level);
				int max_maxdefensenum = NrTSingleton<TableCampCapacity>.Instance.GetCapacity(max_buildinginfo.Kind, max_buildinginfo.Level);
				infoObjectValues.Add(new InfoObjectValue("1819", "0", cur_maxdefensenum, 0, max_maxdefensenum));
				break;
			}
		case 46:
			{
				infoObjectValues.Add(new InfoObjectValue("238", "0", cur_buildinginfo.HP, cur_addHp, max_buildinginfo.HP));
				infoObjectValues.Add(new InfoObjectValue("1511", "0", cur_buildinginfo.CapacityResource, 0, max_buildinginfo.CapacityResource));
				break;
			}
		case 2001:
			{
				// The stored area and range are shown plus one, so a stored 0 appears as 1, and
				// the top-level value is shifted the same way.
				infoObjectValues.Add(new InfoObjectValue("1810", "0", cur_unitInfo.AttackArea + 1, 0, max_unitInfo.AttackArea + 1));
				infoObjectValues.Add(new InfoObjectValue("244", "0", cur_unitInfo.AttackRangeMax + 1, 0, max_unitInfo.AttackRangeMax+1));
				break;
			}
		case 2002:
		case 2003:
			{
				infoObjectValues.Add(new InfoObjectValue("1808", "0", cur_unitInfo.AttackPower, 0, max_unitInfo.AttackPower));
				infoObjectValues.Add(new InfoObjectValue("1809", "0", cur_unitInfo.attack_EndTime, 0, max_unitInfo.attack_EndTime));
				infoObjectValues.Add(new InfoObjectValue("1810", "0", cur_unitInfo.AttackArea + 1, 0, max_unitInfo.AttackArea+1));
				infoObjectValues.Add(new InfoObjectValue("244", "0", cur_unitInfo.AttackRangeMax + 1, 0, max_unitInfo.AttackRangeMax+1));
				break;
			}
		case 998:
			{
				// This kind reads attack from the unit entry of kind 1023 at the building's own
				// level, not from its own kind, and shows that attack doubled.
				BaseTable.NrUnitInfo fadasa_curunitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(1023, cur_buildinginfo.Level, NrUnitInfoType.M_LEVEL);
				BaseTable.NrUnitInfo fadasa_maxunitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(1023, max_buildinginfo.Level, NrUnitInfoType.M_LEVEL);

				infoObjectValues.Add(new InfoObjectValue("242", "0", cur_buildinginfo.HP, cur_addHp, max_buildinginfo.HP));
				infoObjectValues.Add(new InfoObjectValue("233", "0", fadasa_curunitInfo.AttackPower*2, 0, fadasa_maxunitInfo.AttackPower*2));
				infoObjectValues.Add(new InfoObjectValue("246", "0", cur_unitInfo.AttackRangeMax, 0, max_unitInfo.AttackRangeMax));
				break;
			}
		case 997:
		case 999:
		case 1000:
		case 1001:
		case 1002:
			{
				infoObjectValues.Add(new InfoObjectValue("242", "0", cur_buildinginfo.HP, cur_addHp, max_buildinginfo.HP));
				infoObjectValues.Add(new InfoObjectValue("233", "0", cur_unitInfo.AttackPower, 0, max_unitInfo.AttackPower));
				infoObjectValues.Add(new InfoObjectValue("246", "0", cur_unitInfo.AttackRangeMax, 0, max_unitInfo.AttackRangeMax));
				break;
			}
		case 1003:
			{
				infoObjectValues.Add(new InfoObjectValue("242", "0", cur_buildinginfo.HP, cur_addHp, max_buildinginfo.HP));
				infoObjectValues.Add(new InfoObjectValue("233", "0", cur_unitInfo.AttackPower, 0, max_unitInfo.AttackPower));
				infoObjectValues.Add(new InfoObjectValue("246", "0", cur_unitInfo.AttackRangeMax, 0, max_unitInfo.AttackRangeMax));
				break;
			}
		case 4:
			{
				infoObjectValues.Add(new InfoObjectValue("234", "0", cur_buildinginfo.HP, cur_addHp, max_buildinginfo.HP));
				infoObjectValues.Add(new InfoObjectValue("255", "1112", cur_buildinginfo.CapacityResource, 0, max_buildinginfo.CapacityResource));
				int cur_resource = 0;
				if (territoryBuilding != null)
					cur_resource = (int)NrTSingleton<CTerritory>.Instance.GetResourceAmount(territoryBuilding);
				// The bar measures the stored resource against the current level's capacity, not
				// the top level's. With no CTerritoryBuilding stored, it shows 0.
				infoObjectValues.Add(new InfoObjectValue("1004", "1112", cur_resource, 0, cur_buildinginfo.CapacityResource));
				break;			
			}
		case 9:
		case 41:
			{
				int cur_maxcnt = NrTSingleton<TableCampCapacity>.Instance.GetCapacity(cur_buildinginfo.Kind, cur_buildinginfo.Level);
				int max_maxcnt = NrTSingleton<TableCampCapacity>.Instance.GetCapacity(max_buildinginfo.Kind, max_buildinginfo.Level);
				int cur_defensenum = NrTSingleton<TableCampCapacity>.Instance.GetDefenseNum(cur_buildinginfo.Kind, cur_buildinginfo.Level);
				int max_defensenum = NrTSingleton<TableCampCapacity>.Instance.GetDefenseNum(max_buildinginfo.Kind, max_buildinginfo.Level);
				float cur_rechargeTime = NrTSingleton<TableCampCapacity>.Instance.GetRechargeTime(cur_buildinginfo.Kind, cur_buildinginfo.Level);
				float max_rechargeTime = NrTSingleton<TableCampCapacity>.Instance.GetRechargeTime(max_buildinginfo.Kind, max_buildinginfo.Level);

				infoObjectValues.Add(new InfoObjectValue("241", "0", cur_buildinginfo.HP, cur_addHp, max_buildinginfo.HP));
				infoObjectValues.Add(new InfoObjectValue("243", "0", cur_maxcnt, 0, max_maxcnt));
				infoObjectValues.Add(new InfoObjectValue("253", "0", cur_defensenum, 0, max_defensenum));
				// Recharge time may be fractional, so it uses "{0:G}" instead of the default
				// "{0:N0}", which drops the fraction.
				InfoObjectValue	capacitySoldierValue = new InfoObjectValue("231", "1113", cur_rechargeTime, 0, max_rechargeTime);
				capacitySoldierValue.format = "{0:G}";
				infoObjectValues.Add(capacitySoldierValue);
				break;
			}
		case 15:
			{
				infoObjectValues.Add(new InfoObjectValue("239", "0", cur_buildinginfo.HP, cur_addHp, max_buildinginfo.HP));
				break;
			}
		case 0:
			{
				// The VIP rate is added to both levels before the ×60 step. For example, a rate of
				// 0.5 plus a VIP rate of 0.1 gives (0.5 + 0.1) × 60 = 36.
				float cur_prod = (cur_buildinginfo.ProductionRate + NrTSingleton<CUser>.Instance.GetVipFarmGoldRate()) * 60f;
				float max_prod = (max_buildinginfo.ProductionRate + NrTSingleton<CUser>.Instance.GetVipFarmGoldRate()) * 60f;
				infoObjectValues.Add(new InfoObjectValue("240", "0", cur_buildinginfo.HP, cur_addHp, max_buildinginfo.HP));
				infoObjectValues.Add(new InfoObjectValue("248", "1114", cur_prod, 0, max_prod));
				infoObjectValues.Add(new InfoObjectValue("255", "1112", cur_buildinginfo.CapacityResource, 0, max_buildinginfo.CapacityResource));
				// Starts at 0 and is filled in by updating_collect on each Update, measured
				// against the current capacity. It is the only row in the shown code that gets a
				// delegate.
				InfoObjectValue	lbResource = new InfoObjectValue("1006", "1112", 0f, 0f, (float)cur_buildinginfo.CapacityResource);
				lbResource.set_update_delegate(new UpdatingDelegate(this.updating_collect));
				infoObjectValues.Add(lbResource);
				break;
			}
		case 58:
			{
				// Attack and HP come from the unit entry of kind 1054 at the building's levels,
				// and the building's own HP row follows them.
				BaseTable.NrUnitInfo max_unitinfo = NrTSingleton<TableUnitInfo>.Instance.Get(1054, cur_buildinginfo.Level, NrUnitInfoType.M_LEVEL);
				BaseTable.NrUnitInfo max_unitinfo_max = NrTSingleton<TableUnitInfo>.Instance.Get(1054, max_buildinginfo.Level, NrUnitInfoType.M_LEVEL);
				infoObjectValues.Add(new InfoObjectValue("1899", "0", max_unitinfo.AttackPower, 0, max_unitinfo_max.AttackPower));
				infoObjectValues.Add(new InfoObjectValue("1900", "0", max_unitinfo.HP, 0, max_unitinfo_max.HP));
				infoObjectValues.Add(new InfoObjectValue("3", "0", cur_buildinginfo.HP, cur_addHp, max_buildinginfo.HP));
				break;
			}
		case 42:
		case 43:
		case 44:
		case 45:
			{
				infoObjectValues.Add(new InfoObjectValue("240", "0", cur_buildinginfo.HP, cur_addHp, max_buildinginfo.HP));
				break;
			}
		case 3:
			{
				int deposit = NrTSingleton<CTerritory>.Instance.get_deposit_resource();
				int maxcnt = cur_buildinginfo.CapacityResource;

				infoObjectValues.Add(new InfoObjectValue("1002", "1112", cur_buildinginfo.CapacityResource, 0, max_buildinginfo.CapacityResource));
				// The deposit bar is measured against the current level's capacity, stored in
				// maxcnt.
				infoObjectValues.Add(new InfoObjectValue("1005", "1112", deposit, 0, maxcnt));
				break;
			}
		case 49:
			{
				infoObjectValues.Add(new InfoObjectValue("1703", "0", cur_buildinginfo.HP, cur_addHp, max_buildinginfo.HP));
				break;
			}
		}

		return infoObjectValues;
	}


	// 건물 정보 갱신 요청
	public void SetTerritoryBulding(CTerritoryBuilding _territoryBuilding)
	{
		// This must be stored before SetBuildingInfo runs, because make_infoobject_values and
		// updating_collect read it for the bonus HP, the resource amount and the collect count.
		territoryBuilding = _territoryBuilding;
		SetBuildingInfo(territoryBuilding.buildinginfo);
	}

	/// <summary>
	/// Can also be called directly with table data. In that case it uses whatever
	/// CTerritoryBuilding was stored last, or none.
	/// </summary>
	public void SetBuildingInfo(BaseTable.NrBuildingInfo buildinginfo)
	{
		lb_title.text = string.Format("{0}", buildinginfo.Name);
		lb_level.text = string.Format("Lv.{0}", buildinginfo.Level);
		BaseTable.NrUnitInfo unitinfo = NrTSingleton<TableUnitInfo>.Instance.Get(buildinginfo.Kind, buildinginfo.Level, NrUnitInfoType.M_LEVEL);
		lb_description.text = NTextManager.Instance.GetText(unitinfo.ExplainLangType, unitinfo.ExplainLangIDX);
		// The image number is padded to two digits, so IMG_NUM 3 becomes "_03" in the file name.
		spr_portrait.mainTexture = this.load_portrait_png(string.Format("body_{0}_{1:D2}.png", buildinginfo.Code, buildinginfo.IMG_NUM));

		// The NORMAL-type entry at this kind's top level supplies the right-hand end of every bar.
		BaseTable.NrBuildingInfo max_buildinginfo = NrTSingleton<TableBuildingInfo>
				.Instance.Getmaxlevel(buildinginfo.Kind, NrBuildingInfoType.NORMAL);

		List<InfoObjectValue> infos = make_infoobject_values(buildinginfo, max_buildinginfo);

		int info_count = infos.Count;
		// If no panel variant has exactly this many rows, including the case of zero stats, the
		// header is already updated but the panels and the live-row list keep their previous
		// state.
		if (false == info_objects.ContainsKey(info_count))
			return;
		//////////////////////////
		foreach (KeyValuePair<int, Transform> info_type in trans_info_types)
		{
			if (info_type.Key == info_count)
			{
				info_type.Value.gameObject.SetActive(true);
			}
			else
			{
				info_type.Value.gameObject.SetActive(false);
			}
		}

		// Cleared only after a matching panel is found, so rows from an earlier building stop
		// refreshing only then.
		updating_info_objects.Clear();

		List<InfoObject> cur_infoobjects = info_objects[info_count];

		for (int i=0; i<info_count; ++i)
		{
			cur_infoobjects[i].lb_name.text = NTextManager.Instance.GetText("Interface", infos[i].textkey);

			// Draws the first value at once. Delegate rows then refresh from the next active
			// Update.
			set_infoobject_value(cur_infoobjects[i], infos[i]);

			if (infos[i].update_delegate != null)
			{
				updating_info_objects.Add(new UpdatingInfoObject(cur_infoobjects[i], infos[i]));
			}
		}
	}

	private void set_infoobject_value(InfoObject infoObject, InfoObjectValue infoObjectValue)
	{
		string val = string.Empty;
		string str_value = string.Empty;
		string str_value_add = string.Empty;
		string format = string.Empty;

		// An empty format falls back to "{0:N0}", a whole number with group separators. For
		// example, 12345 becomes "12,345" under a culture that uses commas.
		format = ( infoObjectValue.format == string.Empty ? "{0:N0}" : infoObjectValue.format );
		str_value = string.Format(format, infoObjectValue.value);

		// When the bonus is positive, it is appended with a "+" prefix. For example, HP 1200 and
		// bonus 300 give "1,200+300".
		if (infoObjectValue.value_add != 0)
		{
			string signStr = infoObjectValue.value_add > 0f ? "+" : "-";
			str_value_add = signStr + string.Format(format, infoObjectValue.value_add);
		}

		if (infoObjectValue.value_textkey != "0")
		{
			string param_value = NTextManager.Instance.GetText("Interface", infoObjectValue.value_textkey);

			// Fetches the template for the unit key and puts the combined value text into its
			// "num" parameter, writing the result into val.
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref val, param_value, "num", str_value + str_value_add);
		}
		else
		{
			val = str_value + str_value_add;
		}

		// set value with progress
		infoObject.lb_value.text = val;
		// The bar fill is value / value_max and ignores the bonus. For example, 1200 / 4800 gives
		// 0.25.
		infoObject.progress.value = infoObjectValue.value / infoObjectValue.value_max;
	}

	private void OnClickClose()
	{
		// Closes this form first, then asks the territory to select a building again.
		UIFormManager.Instance.CloseUIForm<BuildingInfoDlg>();
		NrTSingleton<CTerritory>.Instance.ReSelectBuilding();
	}

	private float updating_collect()
	{
		// Returns 0 when the dialog was filled through SetBuildingInfo with no building stored.
		if(territoryBuilding == null)
			return 0f;
		
		return territoryBuilding.CollectCount;
	}

	private void free_potrait_png()
	{
		// Does nothing when no portrait is recorded. Otherwise it unloads the recorded name and
		// clears it, so a second call does nothing.
		if (loaded_portrait_png == string.Empty)
			return;

		string path = loaded_portrait_png;
		TsLoaderManager.Instance.Unload(path);

		loaded_portrait_png = string.Empty;
	}

	private Texture load_portrait_png(string filename)
	{
		string path = string.Format("artresources/ui/BodyPortraits/{0}", filename);
		Object resource = TsLoaderManager.Instance.Load_Resouce(path);
		// A failed load returns null and leaves the previously recorded portrait name unchanged.
		if (null == resource)
		{
			return null;
		}

		loaded_portrait_png = filename;

		return resource as Texture;
	}

	/// <summary>
	/// One stat row's data. Every number is held as a float, which is why the int constructor
	/// exists: int table fields can be passed without casts.
	/// </summary>
	private class InfoObjectValue
	{
		public string	textkey;
		public string	value_textkey;
		public float	value;
		public float	value_add;
		public float	value_max;

		public UpdatingDelegate update_delegate = null;
		public string format = string.Empty;

		public InfoObjectValue(string _textkey, string _value_textkey, float _value, float _value_add, float _value_max)
		{
			textkey			= _textkey;
			value_textkey	= _value_textkey;
			value			= _value;
			value_add		= _value_add;
			value_max		= _value_max;
		}

		public InfoObjectValue(string _textkey, string _value_textkey, int _value, int _value_add, int _value_max)
		{
			textkey = _textkey;
			value_textkey = _value_textkey;
			value = _value;
			value_add = _value_add;
			value_max = _value_max;
		}

		public void set_update_delegate(UpdatingDelegate _update_delegate)
		{
			update_delegate = _update_delegate;
		}
	}

	/// <summary>
	/// The three widgets of one grid row, found by BindUIControls.
	/// </summary>
	private class InfoObject
	{
		public UILabel			lb_name;
		public UILabel			lb_value;
		public UIProgressBar	progress;
	}

	/// <summary>
	/// Pairs a bound row with the value object it shows. Update writes new values into that shared
	/// object.
	/// </summary>
	private class UpdatingInfoObject
	{
		public	InfoObject		infoObject;
		public	InfoObjectValue	infoObjetValue;

		public UpdatingInfoObject(InfoObject _infoObject, InfoObjectValue _infoObjetValue)
		{
			infoObject = _infoObject;
			infoObjetValue = _infoObjetValue;
		}
	}

	/// <summary>
	/// Returns the current value of a live row. Update calls it once per active frame.
	/// </summary>
	public delegate float UpdatingDelegate();
}
