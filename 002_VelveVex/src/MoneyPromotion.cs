using System.Collections.Generic;
using BaseTable;

/// <summary>
/// What the player's rice could be spent on now, shown by MoneyPromotionDlg: buildings that may be
/// raised a level (free of work, the next level's palace level reached, its cost in reach),
/// buildings of a kind the player has that may be built once more (CTerritory.CanBuild), and
/// buildings that may be torn down for their cost. Each list is in the order of the territory's
/// buildings.
/// </summary>
public class MoneyPromotion : NrTSingleton<MoneyPromotion>
{
	public class MPInfo
	{
		public long _idx = 0;
		public int _kind = 0;
		public int _Lv = 0;
	}

	private MoneyPromotion()
	{
	}

	static long Rice
	{
		get
		{
			CTerritory kTerritory = NrTSingleton<CTerritory>.Instance;
			return kTerritory.Info != null ? kTerritory.Info.i32Rice : 0;
		}
	}

	static MPInfo Make( long idx, int kind, int level )
	{
		MPInfo kInfo = new MPInfo();
		kInfo._idx = idx;
		kInfo._kind = kind;
		kInfo._Lv = level;
		return kInfo;
	}

	public SortedDictionary<int, MPInfo> GetExtendableBuildingList()
	{
		SortedDictionary<int, MPInfo> kList = new SortedDictionary<int, MPInfo>();
		int palaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
		long rice = Rice;
		foreach ( CTerritoryBuilding kBuilding in NrTSingleton<CTerritory>.Instance.buildingList )
		{
			if ( kBuilding.GetCompleteTime() != 0 )
				continue;

			NrBuildingInfo kNext = NrTSingleton<TableBuildingInfo>.Instance.Get( kBuilding.kind, kBuilding.level + 1, NrBuildingInfoType.Origin );
			if ( kNext == null || kNext.RequirePalaceLevel > palaceLevel || kNext.CostRice > rice )
				continue;

			kList.Add( kList.Count, Make( kBuilding.IDX, kBuilding.kind, kBuilding.level + 1 ) );
		}
		return kList;
	}

	public SortedDictionary<int, MPInfo> GetNewBuildingList()
	{
		SortedDictionary<int, MPInfo> kList = new SortedDictionary<int, MPInfo>();
		HashSet<int> kKinds = new HashSet<int>();
		foreach ( CTerritoryBuilding kBuilding in NrTSingleton<CTerritory>.Instance.buildingList )
		{
			if ( !kKinds.Add( kBuilding.kind ) )
				continue;

			bool bFull, bResource, bPalace;
			int reqPalace, needFarm, needWarehouse;
			if ( !NrTSingleton<CTerritory>.Instance.CanBuild( kBuilding.kind, out bFull, out bResource, out bPalace, out reqPalace, out needFarm, out needWarehouse ) )
				continue;

			kList.Add( kList.Count, Make( 0, kBuilding.kind, 1 ) );
		}
		return kList;
	}

	public SortedDictionary<int, MPInfo> GetRemovableBuildingList()
	{
		SortedDictionary<int, MPInfo> kList = new SortedDictionary<int, MPInfo>();
		long rice = Rice;
		foreach ( CTerritoryBuilding kBuilding in NrTSingleton<CTerritory>.Instance.buildingList )
		{
			NrBuildingInfo kInfo = NrTSingleton<TableBuildingInfo>.Instance.Get( kBuilding.kind, kBuilding.level, NrBuildingInfoType.Origin );
			if ( kInfo == null || kInfo.i32DestroyCost <= 0 || kInfo.i32DestroyCost > rice )
				continue;

			kList.Add( kList.Count, Make( kBuilding.IDX, kBuilding.kind, kBuilding.level ) );
		}
		return kList;
	}

	public int GetTotalCount()
	{
		return GetExtendableBuildingList().Count + GetNewBuildingList().Count + GetRemovableBuildingList().Count;
	}
}
