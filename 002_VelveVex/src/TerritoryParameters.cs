using System.Collections.Generic;

/// <summary>
/// Limits of the player's territory that follow from its buildings, worked out again whenever a
/// building is added or changes level (UpdateAll): how much rice the warehouses and the palace
/// hold, how much wood the lumber depots and the palace hold, and how many horses the buildings
/// keep.
/// </summary>
public class TerritoryParameters
{
	public int maxRice;
	public int maxTree;
	public int maxHorse;

	public void UpdateAll()
	{
		maxRice = 0;
		maxTree = 0;
		maxHorse = 0;

		List<CTerritoryBuilding> buildings = NrTSingleton<CTerritory>.Instance.GetBuildingList();
		if (buildings == null)
			return;

		foreach (CTerritoryBuilding building in buildings)
		{
			BaseTable.NrBuildingInfo info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(building.kind, building.level, BaseTable.NrBuildingInfoType.Origin);
			if (info == null)
				continue;

			if (building.kind == GameDef.KIND_WAREHOUSE || building.kind == GameDef.KIND_PALACE)
				maxRice += info.CapacityResource;
			if (building.kind == GameDef.KIND_LUMBERDEPOT || building.kind == GameDef.KIND_PALACE)
				maxTree += info.CapacityResource;
			maxHorse += info.CAPACITY_HORSE;
		}
	}
}
