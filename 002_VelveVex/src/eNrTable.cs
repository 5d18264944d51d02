/// <summary>
/// The table set the territory screens read: KIND is the territory (siege) set, 0 in both
/// BaseTable.NrUnitInfoType and BaseTable.NrBuildingInfoType, so it selects that set in either table
/// (a building table's set as it is, a unit table's through a cast).
/// </summary>
public static class eNrTable
{
	public const BaseTable.NrBuildingInfoType KIND = 0;
}
