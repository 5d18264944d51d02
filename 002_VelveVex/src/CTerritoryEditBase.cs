using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the territory editor (CTerritoryEdit) and the quest map editor (CQuestTerritoryEdit) do
/// alike in EditModeDlg: the edit and select-move flags, the picked inventory row, taking a
/// building's object off the map, placing a taken-off building on the first free cell and
/// selecting it, and sizing the dialog's inventory rows.
/// </summary>
public abstract class CTerritoryEditBase<T> : NrTSingleton<T> where T : class
{
	protected const string EDIT_DLG_NAME = "EditMode_New3";

	protected bool m_bEditMode = false;
	protected bool m_bSelectMoveOn = false;
	// "kind_level" of the row picked last, placed by a click that carries no row.
	protected string m_strReservedKey = string.Empty;

	public bool IsEditMode
	{
		get { return m_bEditMode; }
	}

	/// <summary>
	/// On: the one-move button takes the whole selected barricade line off, not only the
	/// selected building.
	/// </summary>
	public bool IsSelectMoveOn
	{
		get { return m_bSelectMoveOn; }
		set { m_bSelectMoveOn = value; }
	}

	/// <summary>
	/// The buildings the one-move button takes off: with select-move on, the whole selected line,
	/// else the selected building.
	/// </summary>
	protected List<TBuildingObj> GetRemoveTargets()
	{
		TSelectBuildingManager select = NrTSingleton<TSelectBuildingManager>.Instance;

		List<TBuildingObj> objs = new List<TBuildingObj>();
		if (m_bSelectMoveOn && select.SelectObjList.Count > 0)
		{
			objs.AddRange(select.SelectObjList);
		}
		else
		{
			TBuildingObj obj = select.SelectObj as TBuildingObj;
			if (obj != null)
				objs.Add(obj);
		}
		return objs;
	}

	/// <summary>
	/// Takes the building's scene object off the selection, its block off the map, and deletes it.
	/// </summary>
	protected static void DeleteObject(CTerritoryBuilding building)
	{
		if (building.buildingObj == null)
			return;

		TSelectBuildingManager select = NrTSingleton<TSelectBuildingManager>.Instance;
		if (select.SelectObj == building.buildingObj)
			select.SelectObj = null;
		select.SelectObjList.Remove(building.buildingObj);

		MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(building.buildingObj.Pos.x, building.buildingObj.Pos.z);
		NrTSingleton<TerritoryMap>.Instance.RemoveBlock(cell, building.buildingObj.sizeX, building.buildingObj.sizeY);
		TObjectManager.DeleteBuilding((TBaseObj)building.buildingObj);
	}

	/// <summary>
	/// Picks an inventory row; the next click without a row of its own places from it.
	/// </summary>
	public void OnSelectReserved(GameObject obj)
	{
		string key = GetRowKey(obj);
		if (!string.IsNullOrEmpty(key))
			m_strReservedKey = key;
	}

	/// <summary>
	/// Gives the taken-off building a new object on the first free cell from (x, y); null, with
	/// the "no room" message, when there is none.
	/// </summary>
	protected static TBuildingObj CreateOnEmptyCell(CTerritoryBuilding building, int x, int y)
	{
		BaseTable.NrBuildingInfo info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(building.kind, BaseTable.NrBuildingInfoType.Origin);
		if (info == null)
			return null;

		TerritoryMap map = NrTSingleton<TerritoryMap>.Instance;
		MapCell cell = map.FindEmptyCell(map.GetCell(x, y), info.SizeX, info.SizeY, building.kind, 30);
		if (cell == null)
		{
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "288"), GameDef.eSYSTEM_MESSAGE_TYPE.IMPORTANT_MSG, 0);
			return null;
		}

		TBuildingObj obj = TObjectManager.CreateBuilding(NrTSingleton<CUser>.Instance.UID, -1, building.IDX, cell.X, cell.Y, building.kind, building.subkind, building.level, true, true, 1);
		if (obj == null)
			return null;

		obj.kind = building.kind;
		building.cell = cell;
		building.SetObject(obj);
		return obj;
	}

	/// <summary>
	/// Selects a building just placed, with its grid shown for dragging.
	/// </summary>
	protected static void SelectPlaced(TBuildingObj obj)
	{
		NrTSingleton<TSelectBuildingManager>.Instance.SelectBuilding(obj);
		obj.Select(false);
		obj.ShowGrid(true);
	}

	protected virtual void EndEdit()
	{
		m_bEditMode = false;
		m_bSelectMoveOn = false;
		m_strReservedKey = string.Empty;

		NrTSingleton<TSelectBuildingManager>.Instance.SelectObj = null;
		NrTSingleton<TSelectBuildingManager>.Instance.SelectObjList.Clear();
	}

	protected static void GetCurrentCell(CTerritoryBuilding building, out int x, out int y)
	{
		if (building.buildingObj != null && building.buildingObj.baseGO != null)
		{
			x = (int)building.buildingObj.Pos.x;
			y = (int)building.buildingObj.Pos.z;
			return;
		}

		x = (building.cell != null) ? building.cell.X : 0;
		y = (building.cell != null) ? building.cell.Y : 0;
	}

	/// <summary>
	/// The "kind_level" a row carries on its select button (EditModeDlg.SetButtonTerritoryEdit,
	/// SetButtonQuestEdit).
	/// </summary>
	protected static string GetRowKey(GameObject obj)
	{
		if (obj == null)
			return string.Empty;

		UIButtonEx[] buttons = obj.GetComponents<UIButtonEx>();
		if (buttons == null || buttons.Length == 0)
			return string.Empty;

		return buttons[0].data as string;
	}

	/// <summary>
	/// Gives the dialog's inventory grid as many rows as it can up to count; returns the rows to fill.
	/// </summary>
	protected static int ResizeInvenRows(EditModeDlg dlg, int count)
	{
		while (dlg.GetGridCount() < count)
		{
			int before = dlg.GetGridCount();
			dlg.AddButton();
			if (dlg.GetGridCount() == before)
				break;
		}
		while (dlg.GetGridCount() > count)
			dlg.RemoveButton();

		return Math.Min(dlg.GetGridCount(), count);
	}
}
