using UnityEngine;
using System.Collections.Generic;
using ValtaNix;

/// <summary>
/// Posts a general at the head of a camp (the deploy general button of the selected camp). The
/// owned generals are listed, the one the camp plan posts at this camp checked. Choosing a general
/// posts it here; a general posted at another camp changes places with this camp's own, as the
/// server's answer to a move does with its two camps (GS_CAMPUNITPLAN_GENERAL_SET_ACK). Choosing
/// the posted general again takes it off the camp.
/// </summary>
public class ControlGeneralNewDlg : UIForm
{
	List<ControlGeneralInfo> control_general_infos = new List<ControlGeneralInfo>();
	class ControlGeneralInfo
	{
		public Transform trans;
		public UIButtonEx btn_select;
		public UISprite spr_face;
		public UILabel lb_name;
		public UILabel lb_level;
		public UISprite spr_check;
	}

	UIGrid grid_controlgeneral;
	UIButton btn_close;

	long work_campid = 0;

	public override void BindUIControls()
	{
		Transform win = NkUtil.GetChildNoRecursive( UIObject.transform, "Win");
		BindControl( win, ref btn_close, "Button_Close" );

		Transform tr_grid = NkUtil.GetChildNoRecursive( UIObject.transform, "Grid_ControlGeneral");
		grid_controlgeneral = tr_grid.GetComponent<UIGrid>();

		for (int i=0; i<tr_grid.childCount; ++i)
		{
			Transform tr = tr_grid.GetChild(i);

			ControlGeneralInfo info = new ControlGeneralInfo();
			info.trans = tr;
			BindControl( tr, ref info.btn_select, "Button_Select");
			BindControl( tr, ref info.spr_face, "Sprite_Face");
			BindControl( tr, ref info.lb_name, "Label_UnitName");
			BindControl( tr, ref info.lb_level, "Label_Level");
			BindControl( tr, ref info.spr_check, "Sprite_Check");
			control_general_infos.Add( info );
		}
	}

	public override void BindUIEvents()
	{
		BindEvent(btn_close, new EventDelegate.Callback(OnClick_Close) );

		foreach( var it in control_general_infos )
		{
			BindEvent( it.btn_select, new EventDelegate.Callback( OnClick_Select ) );
		}
	}

	public void set_campdata( long campid )
	{
		work_campid = campid;
		UpdateUI();
	}

	/// <summary>
	/// One row per owned general, in the order the territory holds them; rows past the generals
	/// are hidden, and generals past the rows are not shown.
	/// </summary>
	public void UpdateUI()
	{
		int posted_kind = get_posted_kind( work_campid );

		int indx = 0;
		foreach( CTerritoryUnitGroup general in NrTSingleton<CTerritory>.Instance.GetGeneralList() )
		{
			if (indx >= control_general_infos.Count)
				break;

			BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(general.kind, general.level, BaseTable.NrUnitInfoType.Origin);
			if (info == null)
				continue;

			var ui = control_general_infos[indx];
			ui.trans.gameObject.SetActive(true);
			ui.btn_select.data = general.kind;
			ui.lb_name.text = info.Name;
			ui.lb_level.text = string.Format("Lv.{0}", general.level);
			ui.spr_face.spriteName = string.Format("Pot_{0}_attackMain", info.Code);
			ui.spr_check.gameObject.SetActive(general.kind == posted_kind);

			indx++;
		}

		for( ; indx < control_general_infos.Count; ++indx )
		{
			control_general_infos[indx].trans.gameObject.SetActive(false);
			control_general_infos[indx].btn_select.data = null;
		}

		grid_controlgeneral.Reposition();
	}

	int get_posted_kind( long campid )
	{
		CampGeneralData general;
		if (NrTSingleton<CampUnitPlan>.Instance.GetCampGeneralInfo().TryGetValue( campid, out general ))
			return general.generalkind;

		return 0;
	}

	long find_posted_camp( int generalkind )
	{
		foreach( var it in NrTSingleton<CampUnitPlan>.Instance.GetCampGeneralInfo() )
		{
			if (it.Value.generalkind == generalkind)
				return it.Key;
		}

		return 0;
	}

	void OnClick_Select()
	{
		object data = ((UIButtonEx)UIButton.current).data;
		if (data == null)
			return;

		int kind = (int)data;
		int posted_kind = get_posted_kind( work_campid );

		if (kind == posted_kind)
		{
			NrTSingleton<CampUnitPlan>.Instance.SetCampGeneralInfo( (int)work_campid, 0, 0, 0 );
		}
		else
		{
			long other_campid = find_posted_camp( kind );
			NrTSingleton<CampUnitPlan>.Instance.SetCampGeneralInfo( (int)work_campid, kind, (int)other_campid, posted_kind );
		}

		UpdateUI();
		NrTSingleton<CTerritory>.Instance.RepositionCampUnit();
	}

	void OnClick_Close()
	{
		// After closing, the building is reselected in the territory view.
		UIFormManager.Instance.CloseUIForm<ControlGeneralNewDlg>( "" );
		NrTSingleton<CTerritory>.Instance.ReSelectBuilding();
	}
}
