using System.Collections.Generic;

/// <summary>
/// The generals on the field of a PvP battle, by the id of their object, in the order they came
/// down: each is counted once.
/// </summary>
public class PvPGeneralUnitPlan : NrTSingleton<PvPGeneralUnitPlan>
{
	private List<short> m_kGenerals = new List<short>();

	private PvPGeneralUnitPlan()
	{
	}

	public void AddGeneral(short id)
	{
		if (m_kGenerals.Contains(id))
		{
			return;
		}
		m_kGenerals.Add(id);
	}
}
