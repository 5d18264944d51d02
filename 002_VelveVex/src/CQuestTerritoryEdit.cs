using System;
using System.Collections.Generic;
using UnityEngine;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using PROTOCOL.COMMON;

/// <summary>
/// The quest map editor (QuestTerritoryEditStage): GS_QUEST_BUILD_POS_INFO_ACK brings a quest
/// map's buildings, the editor moves them, takes them off into an inventory and back, and sets the
/// selected one's team (colour in the quest layout, ally number in the PvP layout), level, HP
/// level and status. Saving sends them back as they stand.
/// </summary>
public class CQuestTerritoryEdit : CTerritoryEditBase<CQuestTerritoryEdit>
{
	private const int MAX_QUEST_BUILDING = 250;

	/// <summary>
	/// What a quest building carries beside its CTerritoryBuilding, and its values when it came.
	/// </summary>
	private class QuestBuilding
	{
		public CTerritoryBuilding building;
		public int teamNumber;
		public int hpLevel;
		public byte buildStatus;
		public int collectCnt;

		public int orgX;
		public int orgY;
		public int orgSubKind;
		public int orgLevel;
		public int orgTeamNumber;
		public int orgHpLevel;
		public byte orgBuildStatus;
	}

	private bool m_bAllDataReceived = false;
	private short m_i16MapUniq = 0;
	private string m_strQuestKind = string.Empty;

	// All of the map's buildings by IDX, on the map or not.
	private Dictionary<long, QuestBuilding> m_kAll = new Dictionary<long, QuestBuilding>();
	// The buildings on the map (what the overlap tests of CTerritory walk).
	private Dictionary<long, CTerritoryBuilding> m_kBuildings = new Dictionary<long, CTerritoryBuilding>();
	// Taken-off buildings in the order they were taken off.
	private List<QuestBuilding> m_kInven = new List<QuestBuilding>();

	private CQuestTerritoryEdit()
	{
	}

	public bool AllDataReceived
	{
		get { return m_bAllDataReceived; }
		set { m_bAllDataReceived = value; }
	}

	/// <summary>
	/// "package.group.kind" of the quest whose map is edited, e.g. "007.03.012".
	/// </summary>
	public string QuestKind
	{
		get { return m_strQuestKind; }
		set { m_strQuestKind = value; }
	}

	public bool IsMovedBuilding
	{
		get
		{
			if (m_kInven.Count > 0)
				return true;

			foreach (QuestBuilding qb in m_kAll.Values)
			{
				int x, y;
				GetCurrentCell(qb.building, out x, out y);
				if (qb.orgX != x || qb.orgY != y || qb.orgSubKind != qb.building.subkind
					|| qb.orgLevel != qb.building.level || qb.orgTeamNumber != qb.teamNumber
					|| qb.orgHpLevel != qb.hpLevel || qb.orgBuildStatus != qb.buildStatus)
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Starts a new edit; the buildings follow with AddBuilding.
	/// </summary>
	public void Initialize()
	{
		m_kAll.Clear();
		m_kBuildings.Clear();
		m_kInven.Clear();
		m_strQuestKind = string.Empty;
		m_strReservedKey = string.Empty;
		m_i16MapUniq = 0;
		m_bSelectMoveOn = false;
		m_bAllDataReceived = false;
		m_bEditMode = true;
	}

	public void SetMapUniq(int mapUniq)
	{
		m_i16MapUniq = (short)mapUniq;
	}

	public short GetMapUniq()
	{
		return m_i16MapUniq;
	}

	public void AddBuilding(long idx, TARGET_QUEST_BUILD_INFO info)
	{
		CTerritoryBuilding building = new CTerritoryBuilding();
		MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(info.i16Cell_X, info.i16Cell_Y);
		building.Set(idx, info.i32BuildKind, info.i32SubKind, info.i32Level, cell, (CTerritoryBuilding.Status)info.i8BuildStatus, 0, 0, 0);

		QuestBuilding qb = new QuestBuilding();
		qb.building = building;
		qb.teamNumber = info.TeamNumber;
		qb.hpLevel = info.i32HpLevel;
		qb.buildStatus = info.i8BuildStatus;
		qb.collectCnt = info.i32CollectCnt;
		qb.orgX = info.i16Cell_X;
		qb.orgY = info.i16Cell_Y;
		qb.orgSubKind = info.i32SubKind;
		qb.orgLevel = info.i32Level;
		qb.orgTeamNumber = info.TeamNumber;
		qb.orgHpLevel = info.i32HpLevel;
		qb.orgBuildStatus = info.i8BuildStatus;

		m_kAll[idx] = qb;
		m_kBuildings[idx] = building;
	}

	public CTerritoryBuilding GetBuilding(long idx)
	{
		CTerritoryBuilding building;
		if (!m_kBuildings.TryGetValue(idx, out building))
			return null;
		return building;
	}

	public Dictionary<long, CTerritoryBuilding> GetBuildingList()
	{
		return m_kBuildings;
	}

	#region take off, put back
	public void OnRemove()
	{
		List<TBuildingObj> objs = GetRemoveTargets();
		for (int i = 0; i < objs.Count; ++i)
			Remove(objs[i].IDX);

		UpdateInvenList();
	}

	public void OnRemoveAll()
	{
		List<long> idxs = new List<long>(m_kBuildings.Keys);
		for (int i = 0; i < idxs.Count; ++i)
			Remove(idxs[i]);

		UpdateInvenList();
	}

	private void Remove(long idx)
	{
		QuestBuilding qb;
		if (!m_kAll.TryGetValue(idx, out qb) || !m_kBuildings.ContainsKey(idx))
			return;

		DeleteObject(qb.building);

		m_kBuildings.Remove(idx);
		m_kInven.Add(qb);
	}

	/// <summary>
	/// Puts the first taken-off building of the clicked (or else the picked) row back on the map,
	/// on the first free cell from the middle of the map, and selects it.
	/// </summary>
	public void OnClick(GameObject obj)
	{
		string key = GetRowKey(obj);
		if (string.IsNullOrEmpty(key))
			key = m_strReservedKey;
		if (string.IsNullOrEmpty(key))
			return;

		QuestBuilding qb = null;
		for (int i = 0; i < m_kInven.Count; ++i)
		{
			if (RowKey(m_kInven[i].building.kind, m_kInven[i].building.level) == key)
			{
				qb = m_kInven[i];
				break;
			}
		}
		if (qb == null)
			return;

		int center = NrTSingleton<TerritoryMap>.Instance.CELL_Num / 2;
		TBuildingObj buildingObj = CreateOnEmptyCell(qb.building, center, center);
		if (buildingObj == null)
			return;

		ShowTeamColor(qb);

		m_kInven.Remove(qb);
		m_kBuildings[qb.building.IDX] = qb.building;
		m_strReservedKey = key;

		SelectPlaced(buildingObj);

		UpdateInvenList();
		UpdateSelectedLabels();
	}
	#endregion

	#region the selected building's values
	public void OnClickBuildingColorNext()
	{
		ChangeTeam(+1, (int)BaseTable.TableColorInfo.eColorName.CN_MAX);
	}

	public void OnClickBuildingColorPrev()
	{
		ChangeTeam(-1, (int)BaseTable.TableColorInfo.eColorName.CN_MAX);
	}

	public void OnClicAllyPlus()
	{
		ChangeTeam(+1, GameDef.MAX_PLAYER_NUM);
	}

	public void OnClicAllyMinus()
	{
		ChangeTeam(-1, GameDef.MAX_PLAYER_NUM);
	}

	/// <summary>
	/// Steps the team number around 0 .. count-1.
	/// </summary>
	private void ChangeTeam(int step, int count)
	{
		QuestBuilding qb = GetSelected();
		if (qb == null || count <= 0)
			return;

		qb.teamNumber = ((qb.teamNumber + step) % count + count) % count;
		ShowTeamColor(qb);
		UpdateSelectedLabels();
	}

	public void OnClickBuildingLevelPlus()
	{
		ChangeLevel(+1);
	}

	public void OnClickBuildingLevelMinus()
	{
		ChangeLevel(-1);
	}

	/// <summary>
	/// Levels go as far as the building table has rows for the kind.
	/// </summary>
	private void ChangeLevel(int step)
	{
		QuestBuilding qb = GetSelected();
		if (qb == null)
			return;

		int level = qb.building.level + step;
		if (level < 1 || NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(qb.building.kind, level) == null)
			return;

		qb.building.level = level;
		if (qb.building.buildingObj != null)
			qb.building.buildingObj.UpdateLevel(level);
		UpdateSelectedLabels();
	}

	public void OnClickBuildingHpLevelPlus()
	{
		ChangeHpLevel(+1);
	}

	public void OnClickBuildingHpLevelMinus()
	{
		ChangeHpLevel(-1);
	}

	/// <summary>
	/// The HP level goes from 1 up to the building's level.
	/// </summary>
	private void ChangeHpLevel(int step)
	{
		QuestBuilding qb = GetSelected();
		if (qb == null)
			return;

		int hpLevel = qb.hpLevel + step;
		if (hpLevel < 1 || hpLevel > qb.building.level)
			return;

		qb.hpLevel = hpLevel;
		UpdateSelectedLabels();
	}

	/// <summary>
	/// Checked: the building stands as still being built.
	/// </summary>
	public void OnClickBuildingStatus(bool isChecked)
	{
		QuestBuilding qb = GetSelected();
		if (qb == null)
			return;

		CTerritoryBuilding.Status status = isChecked ? CTerritoryBuilding.Status.BUILDING : CTerritoryBuilding.Status.BUILDED;
		qb.buildStatus = (byte)status;
		qb.building.SetStatus(status);
	}
	#endregion

	#region save, leave
	public void OnSaveOk()
	{
		GS_QUEST_BUILD_POS_EDIT_OK_REQ req = new GS_QUEST_BUILD_POS_EDIT_OK_REQ();

		string[] parts = m_strQuestKind.Split('.');
		if (parts.Length == 3)
		{
			byte.TryParse(parts[0], out req.QuestPackageKind);
			byte.TryParse(parts[1], out req.QuestGroupKind);
			short.TryParse(parts[2], out req.QuestKind);
		}
		req.MapUniq = m_i16MapUniq;

		int count = 0;
		foreach (QuestBuilding qb in m_kAll.Values)
		{
			if (count >= MAX_QUEST_BUILDING)
				break;

			int x, y;
			if (m_kInven.Contains(qb))
			{
				x = qb.orgX;
				y = qb.orgY;
			}
			else
			{
				GetCurrentCell(qb.building, out x, out y);
			}

			TARGET_QUEST_BUILD_INFO info = new TARGET_QUEST_BUILD_INFO();
			info.TeamNumber = qb.teamNumber;
			info.i32BuildKind = qb.building.kind;
			info.i64IDX = qb.building.IDX;
			info.i16Cell_X = (short)x;
			info.i16Cell_Y = (short)y;
			info.i32Level = qb.building.level;
			info.i8BuildStatus = qb.buildStatus;
			info.i32CollectCnt = qb.collectCnt;
			info.i32SubKind = qb.building.subkind;
			info.i32HpLevel = qb.hpLevel;
			req.BuildInfo[count++] = info;
		}
		req.BuildCnt = count;
		for (int i = count; i < MAX_QUEST_BUILDING; ++i)
			req.BuildInfo[i] = new TARGET_QUEST_BUILD_INFO();

		PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_QUEST_BUILD_POS_EDIT_OK_REQ, req);

		EndEdit();
	}

	/// <summary>
	/// Leaves unsaved, back to the player's own territory.
	/// </summary>
	public void OnExit()
	{
		EndEdit();
		Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new TerritoryStage());
	}

	protected override void EndEdit()
	{
		m_bAllDataReceived = false;
		base.EndEdit();
	}
	#endregion

	#region helpers
	private QuestBuilding GetSelected()
	{
		TBaseObj obj = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
		if (obj == null)
			return null;

		QuestBuilding qb;
		if (!m_kAll.TryGetValue(obj.IDX, out qb) || !m_kBuildings.ContainsKey(obj.IDX))
			return null;
		return qb;
	}

	private void ShowTeamColor(QuestBuilding qb)
	{
		TBuildingObj obj = qb.building.buildingObj;
		if (obj == null)
			return;

		obj.SetUseTeamColor(true);
		obj.SetUserRimColor(GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.CT_BUILDING, qb.teamNumber));
	}

	private void UpdateSelectedLabels()
	{
		QuestBuilding qb = GetSelected();
		EditModeDlg dlg = UIFormManager.Instance.FindUIForm<EditModeDlg>(EDIT_DLG_NAME);
		if (qb == null || dlg == null)
			return;

		dlg.SetLabelBuildingLevel(qb.building.level);
		dlg.SetLabelBuildingHpLevel(qb.hpLevel);
		dlg.Label_ALLY.text = string.Format("{0}", qb.teamNumber);
		if (qb.building.buildingObj != null)
			dlg.SetLabelPos(qb.building.buildingObj.Pos);
	}

	private static string RowKey(int kind, int level)
	{
		return string.Format("{0}_{1}", kind, level);
	}

	/// <summary>
	/// One row per kind and level of the taken-off buildings, in the order they were taken off.
	/// </summary>
	private void UpdateInvenList()
	{
		EditModeDlg dlg = UIFormManager.Instance.FindUIForm<EditModeDlg>(EDIT_DLG_NAME);
		if (dlg == null)
			return;

		List<string> keys = new List<string>();
		Dictionary<string, int> counts = new Dictionary<string, int>();
		Dictionary<string, QuestBuilding> firsts = new Dictionary<string, QuestBuilding>();
		for (int i = 0; i < m_kInven.Count; ++i)
		{
			string key = RowKey(m_kInven[i].building.kind, m_kInven[i].building.level);
			if (!counts.ContainsKey(key))
			{
				keys.Add(key);
				counts[key] = 0;
				firsts[key] = m_kInven[i];
			}
			counts[key] += 1;
		}

		int rows = ResizeInvenRows(dlg, keys.Count);
		for (int i = 0; i < rows; ++i)
		{
			CTerritoryBuilding building = firsts[keys[i]].building;
			dlg.SetButtonQuestEdit(i, building.kind, building.level, counts[keys[i]]);
		}

		dlg.ScrollViewResetPosition();
	}
	#endregion
}
