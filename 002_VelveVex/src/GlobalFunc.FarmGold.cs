using System;
using BaseTable;

/// <summary>
/// The farm's yield of GlobalFunc (gold made since production started, faster while accelerated).
/// </summary>
public static partial class GlobalFunc
{
	// ---------------------------------------------------------------- farm
	/// <summary>
	/// The gold the farm has made since its production started, up to now (server seconds): its
	/// production rate an hour, twice as fast while accelerated, up to its resource capacity.
	/// </summary>
	public static int calc_farm_gold( long now, CTerritoryBuilding building )
	{
		if ( building == null )
			return 0;

		NrBuildingInfo kInfo = NrTSingleton<TableBuildingInfo>.Instance.Get( building.kind, building.level, NrBuildingInfoType.Origin );
		if ( kInfo == null )
			return 0;

		long start = building.get_production_start_time();
		if ( start <= 0 || now <= start )
			return 0;

		long elapsed = now - start;
		long accelFrom = Math.Max( start, building.GetAccelerateStart() );
		long accelTo = Math.Min( now, building.GetAccelerateEnd() );
		if ( accelTo > accelFrom )
			elapsed += accelTo - accelFrom;

		double gold = kInfo.ProductionRate * elapsed / 3600.0;
		if ( kInfo.CapacityResource > 0 && gold > kInfo.CapacityResource )
			gold = kInfo.CapacityResource;
		return (int)gold;
	}
}
