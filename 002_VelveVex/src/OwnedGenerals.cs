using System.Collections.Generic;

/// <summary>
/// The kinds of the generals (commanders) the player owns in the territory. refresh() rereads them
/// from the territory's unit list; the login, relogin and restart paths Clear() them.
/// </summary>
public class OwnedGenerals : NrTSingleton<OwnedGenerals>
{
	private List<int> m_GeneralKinds = new List<int>();

	private OwnedGenerals()
	{
	}

	public void Clear()
	{
		m_GeneralKinds.Clear();
	}

	public void refresh()
	{
		m_GeneralKinds.Clear();
		foreach (CTerritoryUnitGroup general in NrTSingleton<CTerritory>.Instance.GetGeneralList())
		{
			if (!m_GeneralKinds.Contains(general.kind))
				m_GeneralKinds.Add(general.kind);
		}
	}

	public List<int> get_owned_general_kinds()
	{
		return m_GeneralKinds;
	}
}
