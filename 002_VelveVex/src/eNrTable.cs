/// <summary>
/// The table set the territory screens read: KIND is the territory (siege) set, 0 in both
/// BaseTable.NrUnitInfoType and BaseTable.NrBuildingInfoType, so it selects that set in either table.
/// </summary>
public static class eNrTable
{
	public const int KIND = 0;
}
