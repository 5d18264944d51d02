using System;
using System.Collections.Generic;
using UnityEngine;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

/// <summary>
/// The territory's edit mode: the player takes buildings off the map into an inventory, shown as
/// one row per kind and level in EditModeDlg, and puts them back where he likes. Saving sends the
/// new cells to the server; leaving without saving asks the server for the old ones. Extend mode
/// (TerritoryExtendStage) is the same editor after a castle extension, with its own save and
/// cancel requests.
/// </summary>
public class CTerritoryEdit : CTerritoryEditBase<CTerritoryEdit>
{
	// Slots of the position arrays of the save requests.
	private const int MAX_EDIT_BUILDING = 250;

	/// <summary>
	/// One inventory row: the taken-off buildings of one kind and level.
	/// </summary>
	private class InvenSlot
	{
		public int kind;
		public int level;
		public List<CTerritoryBuilding> buildings = new List<CTerritoryBuilding>();
	}

	private class OrgPos
	{
		public int x;
		public int y;
		public int subkind;
	}

	private bool m_bExtendMode = false;

	private List<InvenSlot> m_kInven = new List<InvenSlot>();
	// Removable natural objects taken off in extend mode; they are not deployable and the
	// extension removes them.
	private List<CTerritoryBuilding> m_kRemovedNatural = new List<CTerritoryBuilding>();
	// Cells and directions of the buildings when the edit began, to tell whether anything moved.
	private Dictionary<long, OrgPos> m_kOrgPos = new Dictionary<long, OrgPos>();

	private CTerritoryEdit()
	{
	}

	/// <summary>
	/// Extend mode and edit mode exclude each other: turning extend mode on ends edit mode.
	/// </summary>
	public bool IsExtendMode
	{
		get { return m_bExtendMode; }
		set
		{
			m_bExtendMode = value;
			if (value)
				m_bEditMode = false;
		}
	}

	/// <summary>
	/// True when a building is in the inventory or stands elsewhere than when the edit began.
	/// </summary>
	public bool IsMovedBuilding
	{
		get
		{
			if (0 < GetInvenBuildingCount())
				return true;

			foreach (CTerritoryBuilding building in NrTSingleton<CTerritory>.Instance.buildingList)
			{
				OrgPos org;
				if (!m_kOrgPos.TryGetValue(building.IDX, out org))
					continue;

				int x, y;
				GetCurrentCell(building, out x, out y);
				if (org.x != x || org.y != y || org.subkind != building.subkind)
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Starts an edit of the territory as it stands. Edit mode begins unless extend mode is
	/// already on (a territory change entered through SelectModeDlg edits in extend mode).
	/// </summary>
	public void InitEditMode()
	{
		m_kInven.Clear();
		m_kRemovedNatural.Clear();
		m_kOrgPos.Clear();
		m_strReservedKey = string.Empty;
		m_bSelectMoveOn = false;
		m_bEditMode = !m_bExtendMode;

		foreach (CTerritoryBuilding building in NrTSingleton<CTerritory>.Instance.buildingList)
		{
			OrgPos org = new OrgPos();
			org.x = (building.cell != null) ? building.cell.X : 0;
			org.y = (building.cell != null) ? building.cell.Y : 0;
			org.subkind = building.subkind;
			m_kOrgPos[building.IDX] = org;
		}

		NrTSingleton<TSelectBuildingManager>.Instance.SelectObj = null;
		NrTSingleton<TSelectBuildingManager>.Instance.SelectObjList.Clear();

		EditModeDlg dlg = UIFormManager.Instance.FindUIForm<EditModeDlg>(EDIT_DLG_NAME);
		if (dlg != null)
			dlg.SetSelectMoveCheckBox(false);

		UpdateInvenList();
	}

	public int GetInvenBuildingCount()
	{
		int count = 0;
		for (int i = 0; i < m_kInven.Count; ++i)
			count += m_kInven[i].buildings.Count;
		return count;
	}

	#region take off
	/// <summary>
	/// Takes the selected building off the map; with select-move on, the whole selected line.
	/// </summary>
	public void OnRemove()
	{
		List<TBuildingObj> objs = GetRemoveTargets();
		for (int i = 0; i < objs.Count; ++i)
			OnRemove(objs[i].IDX, true);
	}

	/// <summary>
	/// Takes a building off the map into the inventory. hasObject: the building has its scene
	/// object and map block, which go with it.
	/// </summary>
	public void OnRemove(long idx, bool hasObject)
	{
		CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(idx);
		if (building == null || IsInInven(building))
			return;

		if (hasObject)
			DeleteObject(building);

		if (GameDef.IsCanRemoveNaturalObj(building.kind))
		{
			m_kRemovedNatural.Add(building);
			return;
		}

		InvenSlot slot = GetSlot(building.kind, building.level, true);
		slot.buildings.Add(building);

		UpdateInvenList();
	}

	/// <summary>
	/// Takes every deployable building off the map (castle gates and natural objects stay).
	/// </summary>
	public void OnRemoveAll()
	{
		List<CTerritoryBuilding> buildings = new List<CTerritoryBuilding>(NrTSingleton<CTerritory>.Instance.buildingList);
		for (int i = 0; i < buildings.Count; ++i)
		{
			if (buildings[i].kind == 17 || GameDef.IsCanRemoveNaturalObj(buildings[i].kind))
				continue;

			OnRemove(buildings[i].IDX, true);
		}
	}
	#endregion

	#region put back
	/// <summary>
	/// Puts one building of the clicked (or else the picked) row back on the map, on the first
	/// free cell from the middle of the map, and selects it for dragging.
	/// </summary>
	public void OnClick(GameObject obj)
	{
		string key = GetRowKey(obj);
		if (string.IsNullOrEmpty(key))
			key = m_strReservedKey;

		int kind, level;
		if (!ParseKey(key, out kind, out level))
			return;

		int center = NrTSingleton<TerritoryMap>.Instance.CELL_Num / 2;
		TBuildingObj placed = PlaceFromInven(kind, level, center, center);
		if (placed == null)
			return;

		m_strReservedKey = key;
		SelectPlacedBarricade(placed);
	}

	/// <summary>
	/// Barricade laying: the next barricade of the same kind and level goes one cell further in
	/// the direction, as CTerritory.CreateBuildingFromTemp continues a build.
	/// </summary>
	public void ClickBarricadeContinueButton(TBuildingObj tBuildingObj, int kind, int level, GameDef.eDIRECTION _direction)
	{
		TSelectBuildingManager select = NrTSingleton<TSelectBuildingManager>.Instance;
		tBuildingObj.ShowBuildContinueButton(false);
		tBuildingObj.Release();
		select.SelectObjList.Clear();
		select.SelectObj = null;
		NrTSingleton<CTerritory>.Instance.direction_build = _direction;

		int x = (int)tBuildingObj.Pos.x;
		int y = (int)tBuildingObj.Pos.z;
		switch (_direction)
		{
			case GameDef.eDIRECTION.RIGHT:
				++x;
				break;
			case GameDef.eDIRECTION.UP:
				--y;
				break;
			case GameDef.eDIRECTION.LEFT:
				--x;
				break;
			case GameDef.eDIRECTION.DOWN:
				++y;
				break;
		}

		TBuildingObj placed = PlaceFromInven(kind, level, x, y);
		if (placed != null)
			SelectPlacedBarricade(placed);
	}

	private TBuildingObj PlaceFromInven(int kind, int level, int x, int y)
	{
		InvenSlot slot = GetSlot(kind, level, false);
		if (slot == null || slot.buildings.Count == 0)
			return null;

		TBuildingObj obj = CreateOnEmptyCell(slot.buildings[0], x, y);
		if (obj == null)
			return null;

		slot.buildings.RemoveAt(0);
		if (slot.buildings.Count == 0)
			m_kInven.Remove(slot);

		UpdateInvenList();
		return obj;
	}

	private void SelectPlacedBarricade(TBuildingObj obj)
	{
		SelectPlaced(obj);
		if (GameDef.IsBarricade(obj.kind))
			obj.ShowBuildContinueButton(true);
	}
	#endregion

	#region save, leave
	public void OnSaveOk()
	{
		GS_BUILD_POS_EDIT_OK_REQ req = new GS_BUILD_POS_EDIT_OK_REQ();
		req.BuildCnt = FillPositions(req.BIDX, req.CellX, req.CellY, req.SubKind);
		PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_BUILD_POS_EDIT_OK_REQ, req);

		EndEdit();
	}

	/// <summary>
	/// Leaves without saving: the server answers with the cells the buildings had
	/// (GS_BUILD_POS_EDIT_CANCEL_ACK).
	/// </summary>
	public void OnExit()
	{
		GS_BUILD_POS_EDIT_CANCEL_REQ req = new GS_BUILD_POS_EDIT_CANCEL_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_BUILD_POS_EDIT_CANCEL_REQ, req);

		EndEdit();
	}

	public void OnExtendSaveOk()
	{
		GS_CASTLE_EXTEND_OK_REQ req = new GS_CASTLE_EXTEND_OK_REQ();
		req.BuildCnt = FillPositions(req.BIDX, req.CellX, req.CellY, null);
		PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_CASTLE_EXTEND_OK_REQ, req);

		EndEdit();
	}

	/// <summary>
	/// Gives the extension up: the server answers with the old castle and cells
	/// (GS_CASTLE_EXTEND_CANCEL_ACK).
	/// </summary>
	public void OnExtendExit()
	{
		GS_CASTLE_EXTEND_CANCEL_REQ req = new GS_CASTLE_EXTEND_CANCEL_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_CASTLE_EXTEND_CANCEL_REQ, req);

		EndEdit();
	}

	/// <summary>
	/// Writes each deployable building's cell; a building still in the inventory keeps the cell
	/// it had when the edit began, and is drawn there after the save. Returns the count written.
	/// </summary>
	private int FillPositions(long[] bidx, short[] cellX, short[] cellY, int[] subKind)
	{
		int count = 0;
		foreach (CTerritoryBuilding building in NrTSingleton<CTerritory>.Instance.buildingList)
		{
			if (count >= MAX_EDIT_BUILDING)
				break;

			if (GameDef.IsCanRemoveNaturalObj(building.kind))
				continue;

			int x, y;
			if (IsInInven(building))
			{
				OrgPos org;
				if (!m_kOrgPos.TryGetValue(building.IDX, out org))
					continue;
				x = org.x;
				y = org.y;
				building.SetCell((short)x, (short)y);
			}
			else
			{
				GetCurrentCell(building, out x, out y);
			}

			bidx[count] = building.IDX;
			cellX[count] = (short)x;
			cellY[count] = (short)y;
			if (subKind != null)
				subKind[count] = building.subkind;
			++count;
		}
		return count;
	}

	protected override void EndEdit()
	{
		m_bExtendMode = false;
		m_kInven.Clear();
		m_kRemovedNatural.Clear();
		base.EndEdit();
	}
	#endregion

	#region helpers
	private bool IsInInven(CTerritoryBuilding building)
	{
		if (m_kRemovedNatural.Contains(building))
			return true;

		for (int i = 0; i < m_kInven.Count; ++i)
		{
			if (m_kInven[i].buildings.Contains(building))
				return true;
		}
		return false;
	}

	private InvenSlot GetSlot(int kind, int level, bool create)
	{
		for (int i = 0; i < m_kInven.Count; ++i)
		{
			if (m_kInven[i].kind == kind && m_kInven[i].level == level)
				return m_kInven[i];
		}

		if (!create)
			return null;

		InvenSlot slot = new InvenSlot();
		slot.kind = kind;
		slot.level = level;
		m_kInven.Add(slot);
		return slot;
	}

	private static bool ParseKey(string key, out int kind, out int level)
	{
		kind = 0;
		level = 0;
		if (string.IsNullOrEmpty(key))
			return false;

		string[] parts = key.Split('_');
		if (parts.Length != 2)
			return false;

		return int.TryParse(parts[0], out kind) && int.TryParse(parts[1], out level);
	}

	/// <summary>
	/// One row per inventory slot, in the order the slots were filled.
	/// </summary>
	private void UpdateInvenList()
	{
		EditModeDlg dlg = UIFormManager.Instance.FindUIForm<EditModeDlg>(EDIT_DLG_NAME);
		if (dlg == null)
			return;

		int rows = ResizeInvenRows(dlg, m_kInven.Count);
		for (int i = 0; i < rows; ++i)
			dlg.SetButtonTerritoryEdit(i, m_kInven[i].kind, m_kInven[i].level, m_kInven[i].buildings.Count);

		dlg.ScrollViewResetPosition();
	}
	#endregion
}
