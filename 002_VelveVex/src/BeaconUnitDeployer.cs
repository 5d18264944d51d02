using System.Collections.Generic;

/// <summary>
/// Tells which of the units the beacon's allies sent goes next into the beacon camp: the kind
/// most units are left of, so the senders' units are laid out evenly. The list is the caller's:
/// it counts a unit down (and drops a line at none) as it places it; -1 once nothing is left.
/// </summary>
public class BeaconUnitDeployer
{
	private List<PROTOCOL.COMMON.BEACON_UNIT_INFO> m_kUnits;

	public BeaconUnitDeployer(List<PROTOCOL.COMMON.BEACON_UNIT_INFO> units)
	{
		m_kUnits = units;
	}

	public int GetDeployUnit()
	{
		int kind = -1;
		int most = 0;
		foreach (PROTOCOL.COMMON.BEACON_UNIT_INFO unit in m_kUnits)
		{
			if (unit.i32UnitCount > most)
			{
				kind = unit.i32UnitKind;
				most = unit.i32UnitCount;
			}
		}
		return kind;
	}
}
