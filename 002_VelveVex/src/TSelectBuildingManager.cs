using UnityEngine;
using System;
using System.Collections.Generic;

public class TSelectBuildingManager : NrTSingleton<TSelectBuildingManager>
{
	private TBaseObj selectObj;								// 선택한 건물(진화할 건물)
	private Vector3 selectObjOrgPos = Vector3.zero;			// 선택한 건물 원래 위치
	
	public bool dragEnable = true;
	
	// 1차로 선택된 리스트 선택한 건물기준으로 Barricade를 다 받아온다(상하좌우)
	private List <TBuildingObj> selectobjlist = new List<TBuildingObj>();
	
	// 현재 배리케이드 캔슬모드인지..
	public bool isBarricaderelineReleasecancle = false;
	
	public int BarricadelineReleaseCount;							// 한번에 완료된 배리케이드 개수
	
	// 드래그 여부
	public bool isDrag = false;
	
	// 건물이 움직인 시간
	public float BuildingMovetime = 0;
	
	private TBaseObj focusObj;								// 마우스 포커싱 객체

	/// <summary>
	/// The constructor is private, so code outside this class cannot create new instances with new.
	/// </summary>
	private TSelectBuildingManager()
	{
	}
	#region Properties
	public Vector3 SelectObjOrgPos
	{
		get { return selectObjOrgPos; }
	}
	
	public TBaseObj SelectObj
	{
		get	{ return selectObj;	}
		// The original position is recorded only for a non-null value, so clearing the selection
		// keeps the last recorded position in SelectObjOrgPos.
		set	{
			selectObj = value;
			if( value != null )
			   selectObjOrgPos = value.Pos;
			}
	}
	
	public TBaseObj FocusObj
	{
		get	{ return focusObj; }
		set	{ focusObj = value; }
	}
	
	public List <TBuildingObj> SelectObjList
	{
		get	{ return selectobjlist; }
	}
	#endregion

	/// <summary>
	/// Returns true only when a barricade line holds more than one building, not when a single
	/// building was picked.
	/// </summary>
	public bool isBarricadeLineSelect()
	{
		if(selectobjlist.Count <= 1)
			return false;
		
		return true;
	}


	/// <summary>
	/// The building is appended without clearing or checking for duplicates; the list is emptied
	/// only by the release and cancel methods.
	/// </summary>
	public void SelectBuilding(TBuildingObj Obj)
	{
		if(Obj == null)
		   return;

		SelectObj = Obj;
		selectobjlist.Add(Obj);
	}
	
	public void SelectBarricadeLine()
	{
		if(SelectObj == null || GameDef.IsBarricadeBuilding( SelectObj.kind ) == false)
		   return;
		
		TBuildingObj tempObj = (TBuildingObj)SelectObj;
		tempObj.ShowBuildContinueButton( false );
		
		// The grid cell comes from the selected building's original position, with x and z
		// truncated to ints.
		int row = (int)selectObjOrgPos.x;
		int col = (int)selectObjOrgPos.z;
		
		// 먼저 X축 리스트를 만든다
		List <TBuildingObj> temp1stlist = new List<TBuildingObj>();
		List <TBuildingObj> temp2ndlist = new List<TBuildingObj>();
		// 우로 간다 X++
		for(int i=row; i<NrTSingleton<TerritoryMap>.Instance.CELL_Num; i++)
		{
			Barricade tempobj = NrTSingleton<BarricadeManager>.Instance.GetBarricade(i, col);
			if(tempobj == null)
				break;
			
			temp1stlist.Add(tempobj.buildingobj);
		}
		
		for(int i=row-1; i>=0; i--)
		{
			Barricade tempobj = NrTSingleton<BarricadeManager>.Instance.GetBarricade(i, col);
			if(tempobj == null)
				break;
			temp1stlist.Add(tempobj.buildingobj);
		}
		
		// The column scan also starts at the selected cell, so that cell is counted in both lists.
		for(int i=col; i<NrTSingleton<TerritoryMap>.Instance.CELL_Num; i++)
		{
			Barricade tempobj = NrTSingleton<BarricadeManager>.Instance.GetBarricade(row, i);
			if(tempobj == null)
				break;
			temp2ndlist.Add(tempobj.buildingobj);
		}
		
		for(int i=col-1; i>=0; i--)
		{
			Barricade tempobj = NrTSingleton<BarricadeManager>.Instance.GetBarricade(row, i);
			if(tempobj == null)
				break;
			
			temp2ndlist.Add(tempobj.buildingobj);
		}
		
		// 담에 둘중 긴 놈을 선택한다..
		selectobjlist = (temp1stlist.Count > temp2ndlist.Count) ? temp1stlist : temp2ndlist;
		
		// The previous list is replaced, not merged, and on a tie the column list wins; each
		// chosen building is then put into line-selection state.
		foreach (TBuildingObj obj in selectobjlist)
		{
			obj.SelectBarricadeLine();
		}

	}
	
	public void Drag(Vector3 hitpoint)
	{
		// Every building gets the same hit point plus its own stored offset, so the line moves as
		// one rigid shape.
		for(int i = 0; i < SelectObjList.Count; i++)
		{
			TBuildingObj obj = SelectObjList[i];
			obj.Drag( hitpoint, obj.dragBuildingFixPos );
		}
	}
	
	public void SetdragBuildingFixPos( TBuildingObj tobj, Vector3 point )
	{
		if( tobj != null )
			tobj.dragBuildingFixPos = tobj.CenterPos - point;
	}
	
	public void SetdragBuildingFixPos(RaycastHit hit, ref MainCameraController.eDragMode dragMode)
	{
		// 전체적으로 자신이 바라보고 있는 배리케이드가 리스트에 있는지 체크해본다(첫번째가 자신인 셀 전체)
		bool findobj = false;
		// If the ray hit none of the selected buildings, dragMode and the offsets are left
		// unchanged.
		foreach(TBuildingObj obj in SelectObjList)
		if(hit.collider.gameObject == obj.baseGO)
		{
			findobj = true;
			break;
		}
		
		if(findobj)
		foreach (TBuildingObj t_obj in SelectObjList) 
		{
			dragMode = MainCameraController.eDragMode.PickBuilding;
			t_obj.dragBuildingFixPos = t_obj.CenterPos - hit.point;
		}
	}
	
	// 회전이 가능하도록 유도
	public void RotateSelectBarricadeLine()
	{
		foreach(TBuildingObj obj in selectobjlist)
		{
			if((obj) == SelectObj )
				continue;
			
			bool isxline = true;
			// Each member is turned a quarter turn around the selected building. For example, an
			// offset of +2 on x becomes +2 on z, and an offset of +2 on z becomes -2 on x.
			float distx = obj.Pos.x - selectObj.Pos.x;
			if(distx == 0)
			{
				distx = obj.Pos.z - selectObj.Pos.z;
				isxline = false;
			}
			
			if(isxline)
				obj.SetPosition(selectObj.Pos.x, obj.Pos.y, obj.Pos.z + distx);
			else
				obj.SetPosition(obj.Pos.x - distx, obj.Pos.y, selectObj.Pos.z);
			
			obj.SetColorFromMovable();
		}
	}
	
	public bool isXline()
	{
		bool isxline = true;
		foreach(TBuildingObj obj in selectobjlist)
		{
			if((obj) == SelectObj )
				continue;
			
			// The result is false if any other member shares the selected building's x; an empty
			// or single-item list gives true.
			float distx = obj.Pos.x - selectObj.Pos.x;
			if(distx == 0)
				isxline = false;
		}
		
		return isxline;
	}
	
	public void ReleaseCancelSelectBuilding()
	{
		dragEnable = true;
			
		foreach (TBuildingObj obj in selectobjlist)
		{
			// Buildings whose Release returns false are cancelled instead, and then the list is
			// cleared either way.
			if(!obj.Release())
				obj.CancelSelect();
		}
		selectobjlist.Clear();
		NrTSingleton<CTerritory>.Instance.NO_ReleaseAllSelectEffect();
	}
	
	// 선택된 건물들 공사완료
	public void ReleaseSelectBuilding()
	{
		bool allreleaseendflag = true;
		foreach (TBuildingObj obj in selectobjlist) 
		{
			if(!obj.Release() || obj.tempObject == true)
				allreleaseendflag = false;
		}
		
		// The list is kept unless every member released and none is temporary, so a later call can
		// retry.
		if(allreleaseendflag)
			selectobjlist.Clear();
	}
	
	// 선택된 건물들 선택 취소
	public void CancleSelectBuilding()
	{
		dragEnable = true;
		
		foreach (TBuildingObj obj in selectobjlist)
		{
			obj.CancelSelect();
		}
		selectobjlist.Clear();
	}
}
