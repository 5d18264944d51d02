/*
 * Lets the player edit a camp's percentage split across unit kinds, working on a copy of the
 * stored plan that is written back only on save. set_campdata must run after the controls are
 * bound. It copies the camp's CampUnitData into work_data, sorts it, and ties each entry to one
 * grid row, hiding the unused rows. Dragging a slider or pressing plus or minus all lead to
 * on_slider_change. That method clamps the moved row and passes the remainder to
 * CampUnitTool.arrange for the other rows, then UpdateGauge redraws every row.
 */
using UnityEngine;
using System.Collections.Generic;
using ValtaNix;

public class ControlSoldierDlg : UIForm
{
	/// <summary>
	/// One entry per child row under Grid_ControlSoldier, so the row count caps how many unit kinds
	/// can be shown.
	/// </summary>
	List<ControlSoldierUnitInfo> control_soldier_unitinfos = new List<ControlSoldierUnitInfo>();
	class ControlSoldierUnitInfo
	{
		public Transform trans;
		public UIButtonEx btn_plus;
		public UIButtonEx btn_minus;
		public UILabel lb_percentage;
		public UISlider sld_percentage;
		public UISprite spr_face;
		public UILabel lb_name;
		public UILabel Label_UsePopulationNum;

		/// <summary>
		/// Refers to the same object held in work_data, so rate edits made through a row change
		/// work_data directly. It is null when the row is hidden.
		/// </summary>
		public CampUnitData unitdata;
	}

	UIGrid grid_controlsoldier;
	UIButton btn_save;
	UIButton btn_close;

	long	work_campid = 0;
	/// <summary>
	/// Time.time of the last save click. Zero means no re-enable of the save button is pending.
	/// </summary>
	float	time_saved = 0f;
	bool	update_gauge = false;

	List<CampUnitData> work_data = new List<CampUnitData>();
	public List<CampUnitData> Work_Data{ get { return work_data; } }

	public override void Update()
	{
		// Turns the save button back on two seconds after OnClick_Save disabled it.
		if (time_saved > 0 && Time.time - time_saved > 2f) {
			btn_save.isEnabled = true;
			time_saved = 0f;
		}
	}
	
	public override void BindUIControls()
	{
		BindControl( UIObject.transform, ref btn_save, "Button_Save");
		Transform win = NkUtil.GetChildNoRecursive( UIObject.transform, "Win");
		BindControl( win, ref btn_close, "Button_Close" );

		Transform tr_test = NkUtil.GetChildNoRecursive( UIObject.transform, "Grid_ControlSoldier");
		grid_controlsoldier = tr_test.GetComponent<UIGrid>();

		for (int i=0; i<tr_test.childCount; ++i)
		{
			Transform tr = tr_test.GetChild(i);

			ControlSoldierUnitInfo info = new ControlSoldierUnitInfo();
			info.trans = tr;
			BindControl( tr, ref info.btn_plus, "Button_Plus");
			BindControl( tr, ref info.btn_minus, "Button_Minus");
			BindControl( tr, ref info.lb_percentage, "Label_Percentage");
			BindControl( tr, ref info.sld_percentage, "Percentage_Slider");
			BindControl( tr, ref info.spr_face, "Sprite_Face");
			BindControl( tr, ref info.lb_name, "Label_UnitName");
			BindControl( tr, ref info.Label_UsePopulationNum, "Label_UsePopulationNum");

			// Each plus and minus button carries its row's slider, so OnClick_Plus and
			// OnClick_Minus know which row to change.
			info.btn_plus.data = info.sld_percentage;
			info.btn_minus.data = info.sld_percentage;
			control_soldier_unitinfos.Add( info );
		}
	}

	public override void BindUIEvents()
	{
		BindEvent(btn_close,	new EventDelegate.Callback(OnClick_Close) );
		BindEvent(btn_save,		new EventDelegate.Callback(OnClick_Save));

		foreach( var it in control_soldier_unitinfos )
		{
			BindEvent( it.btn_plus,			new EventDelegate.Callback( OnClick_Plus ) );
			BindEvent( it.btn_minus,		new EventDelegate.Callback( OnClick_Minus ) );
			BindEvent( it.sld_percentage,	new EventDelegate.Callback( OnSliderChange ) ); 
		}
	}

	int _sort_unit_kind( CampUnitData data1, CampUnitData data2 )
	{
		BaseTable.NrUnitInfo info1 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(data1.kind);
		BaseTable.NrUnitInfo info2 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(data2.kind);

		// Sorts in ascending sortnum order from the unit table.
		return info1.sortnum - info2.sortnum;
	}

	#region 바깥에서 쓰는 함수들
	public void set_campdata( long campid )
	{
		btn_save.isEnabled = true;
		time_saved = 0;

		// 부대가 바꿨다
		work_campid = campid;

		// 알맹이 초기화
		var data = NrTSingleton<CampUnitPlan>.Instance.GetCampUnitData( campid );
		work_data.Clear();
		foreach( var it in data )
		{
			// Fresh copies keep the stored plan untouched until save(), which is what lets
			// is_modified compare the two.
			work_data.Add( new CampUnitData(it.kind, it.rate) );
		}
		// 정렬
		work_data.Sort(_sort_unit_kind);

		// 할당하고 남은거 줄인다
		int indx = 0;
		foreach( var it in work_data)
		{
			// Kinds beyond the number of rows stay in work_data but get no row.
			if (indx >= control_soldier_unitinfos.Count)
				break;

			control_soldier_unitinfos[indx].trans.gameObject.SetActive(true);
			var ui = control_soldier_unitinfos[indx];

			// 유닛 정보 변경
			BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(it.kind);
			ui.unitdata = it;
			ui.lb_name.text = info.Name;
			ui.spr_face.spriteName = string.Format("Pot_{0}_attackMain",info.Code);
			ui.Label_UsePopulationNum.text = info.Space.ToString();

			indx++;
		}

		// Hides the leftover rows and clears their unitdata so on_slider_change skips them.
		for( ; indx < control_soldier_unitinfos.Count; ++indx )
		{
			control_soldier_unitinfos[indx].trans.gameObject.SetActive(false);
			control_soldier_unitinfos[indx].unitdata = null;
		}

		grid_controlsoldier.Reposition();

		// 게이지 바뀌었다
		UpdateGauge();
	}

	// 수치 변경!
	public void UpdateGauge()
	{
		// Guards against re-entry while slider values are being set.
		if (update_gauge)
			return;
		update_gauge = true;

		int indx = 0;

		foreach( var it in work_data )
		{
			if (indx >= control_soldier_unitinfos.Count)
				break;

			var ci = control_soldier_unitinfos[indx];
			// 수치 반영
			ci.lb_percentage.text = string.Format("{0}%", it.rate);
			// For example, a rate of 35 shows the label "35%" and sets the slider to 0.35.
			ci.sld_percentage.value = it.rate / 100f;

			indx++;
		}

		update_gauge = false;
	}

	public void save()
	{
		NrTSingleton<CampUnitPlan>.Instance.ChangeCampUnitData( work_campid, work_data );
	}

	void dele_ask_save_yes(string userdata)
	{
		save();
		closepanel();
	}
	void dele_ask_save_no(string userdata)
	{
		closepanel();
	}

	void closepanel()
	{
		UIFormManager.Instance.CloseUIForm<ControlSoldierDlg>( "" );
		NrTSingleton<CTerritory>.Instance.ReSelectBuilding();
	}
	#endregion

	#region 이벤트 처리
	public void OnSliderChange()
	{
		on_slider_change( (UISlider)UISlider.current, UISlider.current.value );
	}

	void on_slider_change(UISlider slider, float val)
	{
		if (update_gauge)
			return;

		// 최소값을 뽑아낸다
		int min_percentage = work_data.Count == 1 ? 100 : 1;
		int max_percentage = 100 - (work_data.Count - 1);

		var per = System.Convert.ToInt32(val * 100f);

		// 최소 이상.
		int remain = 0;

		per = System.Math.Min( per, max_percentage );
		per = System.Math.Max( per, min_percentage);

		// 업데이트 대상 리스트 하나 만들자
		List<CampUnitData> to_var = new List<CampUnitData>();

		foreach( var it in control_soldier_unitinfos )
		{
			if (it.unitdata == null)
				continue;

			if (it.sld_percentage == slider)
			{
				it.unitdata.rate = per;
				it.unitdata.rate_float = per;

				// 저거 바꾼 후 남은 KIND니께
				remain = 100 - it.unitdata.rate;
			}
			else	// 업데이트 대상
				to_var.Add( it.unitdata );
		}

		// 리스트 재배치
		if (to_var.Count >= 1)
			CampUnitTool.arrange( to_var, remain );

		// Redraws all rows, which also snaps the moved slider to its clamped whole percentage.
		UpdateGauge();
	}

	/// <summary>
	/// Matches entries by kind. A kind present in only one of the two lists is never compared.
	/// </summary>
	bool is_modified()
	{
		var data = NrTSingleton<CampUnitPlan>.Instance.GetCampUnitData( work_campid );

		foreach( var it in data )
		{
			foreach( var it2 in work_data )
			{
				if (it.kind != it2.kind)
					continue;

				if (it.rate != it2.rate)
					return true;
			}
		}

		return false;
	}

	void OnClick_Save()
	{
		save();
		btn_save.isEnabled = false;
		// Update re-enables the button once two seconds have passed.
		time_saved = Time.time;
	}

	void OnClick_Close()
	{
		// When any rate differs from the stored plan, asks first. Yes saves and closes, and no
		// closes without saving.
		if (is_modified())
			NrTSingleton<MessageBox>.Instance.SetMessage( MessageBox.Type.MESSAGEBOX_TYPE1, dele_ask_save_yes, dele_ask_save_no, ValtaNix.NTextManager.Instance.GetText("Interface", "1543"), ValtaNix.NTextManager.Instance.GetText("Interface", "1544") );
		else
			closepanel();
	}

	void OnClick_Plus()
	{
		var tar = ((UIButtonEx)UIButton.current).data as UISlider;
		// Each press moves the slider by one percent and goes through the same clamping and
		// rebalancing as a drag.
		on_slider_change( tar, tar.value + 0.01f );
	}

	void OnClick_Minus()
	{
		var tar = ((UIButtonEx)UIButton.current).data as UISlider;
		on_slider_change( tar, tar.value - 0.01f );
	}
	#endregion
}
