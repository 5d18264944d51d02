using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creates, keeps, updates and clears the objects of the territory and battle scenes: units
/// (TUnitObj, under the unit root) and buildings (TBuildingObj, under the building root). A
/// building made with CreateBuilding blocks its footprint on the TerritoryMap; one made with
/// CreateBuildingWithoutMap does not (the caller places it later), and DeleteBuilding leaves the
/// map to the caller. Prefabs are loaded once and kept by path until the caches are cleared. A
/// defence battle fought on the territory keeps its buildings: the territory's units are hidden
/// for the battle and shown again, the battle's units removed, on the way back.
/// </summary>
public class TObjectManager
{
	private static List<TBaseObj> s_kUnits = new List<TBaseObj>();
	private static List<TBuildingObj> s_kBuildings = new List<TBuildingObj>();
	private static List<TBaseObj> s_kKeptUnits = new List<TBaseObj>();

	private static Dictionary<string, GameObject> s_kUnitCaching = new Dictionary<string, GameObject>();
	private static Dictionary<string, GameObject> s_kBuildingCaching = new Dictionary<string, GameObject>();

	private static GameObject s_kUnitRoot = null;
	private static GameObject s_kBuildingRoot = null;

	public static Transform GetUnitRoot()
	{
		if (s_kUnitRoot == null)
		{
			s_kUnitRoot = new GameObject("@UnitRoot");
		}
		return s_kUnitRoot.transform;
	}

	public static Transform GetBuildingRoot()
	{
		if (s_kBuildingRoot == null)
		{
			s_kBuildingRoot = new GameObject("@BuildingRoot");
		}
		return s_kBuildingRoot.transform;
	}

	/// <summary>
	/// The prefab at prefName, loaded once and kept (units and buildings in their own caches).
	/// </summary>
	public static GameObject GetGameObject(long owner_uid, string prefName, bool isBuildingPrefab, string code, int kind, int subKind, bool bAlly, int battleType, TsLoadRequest.LoadType loadType)
	{
		if (string.IsNullOrEmpty(prefName))
			return null;

		Dictionary<string, GameObject> caching = isBuildingPrefab ? s_kBuildingCaching : s_kUnitCaching;
		string key = prefName.ToLower();
		GameObject prefab = null;
		if (caching.TryGetValue(key, out prefab) && prefab != null)
			return prefab;

		prefab = TsLoaderManager.Instance.Load_Object(prefName, loadType);
		if (prefab == null)
			return null;

		caching[key] = prefab;
		return prefab;
	}

	/// <summary>
	/// A unit of the territory's rows put on a scene layer (the lobby's generals).
	/// </summary>
	public static TBaseObj CreateUnit(long uid, short id, float x, float y, int kind, int subkind, int level, bool bAlly, bool bOwner, GameDef.eLayer layer)
	{
		TBaseObj obj = CreateUnit(uid, id, x, y, kind, subkind, level, bAlly, bOwner, 1);
		if (obj != null && obj.baseGO != null)
			NkUtil.SetAllChildLayer(obj.baseGO, (int)layer);

		return obj;
	}

	public static TBaseObj CreateUnit(long uid, short id, float x, float y, int kind, int subkind, int level, bool bAlly, bool bOwner, int battleType)
	{
		BaseTable.NrUnitInfoType infoType = BaseTable.NrUnitInfoType.Default;
		if (SimBattleStage.battleRoom != null)
		{
			infoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, infoType);
		if (info == null)
		{
			NDebug.LogError("TObjectManager.CreateUnit : no unit info, kind {0}", kind);
			return null;
		}

		TUnitObj obj = new TUnitObj();
		if (!obj.CreateGameObject(uid, id, 0, info.UnitPrefName, x, y, kind, subkind, level, info.Code, bAlly, bOwner, battleType))
		{
			obj.Remove();
			return null;
		}

		s_kUnits.Add(obj);
		return obj;
	}

	/// <summary>
	/// isDragTempObject marks the building an RTS player drags from the build list, not yet placed.
	/// </summary>
	public static TBuildingObj CreateBuilding(long uid, short id, long idx, float x, float y, int kind, int subkind, int level, bool bAlly, bool bOwner, int battleType, bool isDragTempObject = false)
	{
		TBuildingObj obj = CreateBuildingWithoutMap(uid, id, idx, x, y, kind, subkind, level, bAlly, bOwner, battleType);
		if (obj == null)
			return null;
		obj.isDragTempObject = isDragTempObject;

		TerritoryMap map = NrTSingleton<TerritoryMap>.Instance;
		map.AddBlock(map.GetCell(x, y), obj.sizeX, obj.sizeY, kind);
		return obj;
	}

	public static TBuildingObj CreateBuildingWithoutMap(long uid, short id, long idx, float x, float y, int kind, int subkind, int level, bool bAlly, bool bOwner, int battleType)
	{
		BaseTable.NrBuildingInfoType infoType = BaseTable.NrBuildingInfoType.Default;
		if (SimBattleStage.battleRoom != null)
		{
			infoType = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		BaseTable.NrBuildingInfo info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level, infoType);
		if (info == null)
		{
			NDebug.LogError("TObjectManager.CreateBuilding : no building info, kind {0} level {1}", kind, level);
			return null;
		}

		TBuildingObj obj = new TBuildingObj();
		if (!obj.CreateGameObject(uid, id, idx, "Prefabs/building/" + info.PrefPath, x, y, kind, subkind, level, info.Code, bAlly, bOwner, battleType))
		{
			obj.Remove();
			return null;
		}

		s_kBuildings.Add(obj);
		return obj;
	}

	public static void DeleteBuilding(long idx)
	{
		for (int i = 0; i < s_kBuildings.Count; ++i)
		{
			if (s_kBuildings[i].IDX == idx)
			{
				DeleteBuilding(s_kBuildings[i]);
				return;
			}
		}
	}

	public static void DeleteBuilding(TBaseObj obj)
	{
		if (obj == null)
			return;

		TBuildingObj building = obj as TBuildingObj;
		if (building != null)
		{
			s_kBuildings.Remove(building);
		}
		obj.Remove();
	}

	/// <summary>
	/// Runs every object's frame; objects removed since the last frame are dropped.
	/// </summary>
	public static void UpdateObjects()
	{
		s_kUnits.RemoveAll(obj => obj.baseGO == null);
		s_kBuildings.RemoveAll(obj => obj.baseGO == null);

		for (int i = 0; i < s_kBuildings.Count; ++i)
		{
			s_kBuildings[i].OnUpdate();
		}
		for (int i = 0; i < s_kUnits.Count; ++i)
		{
			s_kUnits[i].OnUpdate();
		}
	}

	public static int GetObjCount()
	{
		return s_kUnits.Count + s_kBuildings.Count;
	}

	/// <summary>
	/// Removes every object, the kept territory units too.
	/// </summary>
	public static void Clear()
	{
		foreach (TBaseObj obj in s_kUnits)
		{
			obj.Remove();
		}
		foreach (TBuildingObj obj in s_kBuildings)
		{
			obj.Remove();
		}
		foreach (TBaseObj obj in s_kKeptUnits)
		{
			obj.Remove();
		}
		s_kUnits.Clear();
		s_kBuildings.Clear();
		s_kKeptUnits.Clear();
	}

	/// <summary>
	/// Removes every object and the roots that held them (put out of play at once, so no object
	/// runs its frame once removed).
	/// </summary>
	public static void Clear_AllObject()
	{
		Clear();

		if (s_kUnitRoot != null)
		{
			s_kUnitRoot.SetActive(false);
			Object.Destroy(s_kUnitRoot);
			s_kUnitRoot = null;
		}
		if (s_kBuildingRoot != null)
		{
			s_kBuildingRoot.SetActive(false);
			Object.Destroy(s_kBuildingRoot);
			s_kBuildingRoot = null;
		}
	}

	/// <summary>
	/// A defence battle starts on the territory: its buildings stay, its units are hidden and
	/// kept aside for the way back.
	/// </summary>
	public static void PrepareBattleDefenseStage()
	{
		foreach (TBaseObj obj in s_kUnits)
		{
			if (obj.baseGO == null)
				continue;

			obj.baseGO.SetActive(false);
			s_kKeptUnits.Add(obj);
		}
		s_kUnits.Clear();
	}

	/// <summary>
	/// Back from a defence battle: the battle's units are removed and the territory's units
	/// shown again.
	/// </summary>
	public static void PrepareTerritoryStageFromBattleDefneStage()
	{
		foreach (TBaseObj obj in s_kUnits)
		{
			obj.Remove();
		}
		s_kUnits.Clear();

		foreach (TBaseObj obj in s_kKeptUnits)
		{
			if (obj.baseGO == null)
				continue;

			obj.baseGO.SetActive(true);
			s_kUnits.Add(obj);
		}
		s_kKeptUnits.Clear();
	}

	public static void Clear_UnitCaching()
	{
		s_kUnitCaching.Clear();
	}

	public static void Clear_Caching()
	{
		s_kUnitCaching.Clear();
		s_kBuildingCaching.Clear();
	}
}
