using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tells the player of the generals newly come to the territory: the generals owned at login are
/// known (InitOldEncounters); a general bought or won later (UpdateNewArrivalGeneral) is new, and
/// on the main screen (UpdatePromotion, every two seconds at most) each new one is announced once
/// by name, then known.
/// </summary>
public class NewArrivalsPromotion : NrTSingleton<NewArrivalsPromotion>
{
	const long UPDATE_INTERVAL_MS = 2000;

	private HashSet<int> m_kOldEncounters = new HashSet<int>();
	private List<int> m_kNewArrivals = new List<int>();
	private long m_lLastUpdated = 0;

	private NewArrivalsPromotion()
	{
	}

	public void InitOldEncounters()
	{
		m_kOldEncounters.Clear();
		m_kNewArrivals.Clear();

		NrTSingleton<OwnedGenerals>.Instance.refresh();
		foreach ( int kind in NrTSingleton<OwnedGenerals>.Instance.get_owned_general_kinds() )
			m_kOldEncounters.Add( kind );
	}

	public void UpdateNewArrivalGeneral( int kind )
	{
		if ( kind <= 0 || m_kOldEncounters.Contains( kind ) )
			return;

		m_kOldEncounters.Add( kind );
		if ( !m_kNewArrivals.Contains( kind ) )
			m_kNewArrivals.Add( kind );
	}

	public bool HasNewArrivals
	{
		get { return m_kNewArrivals.Count > 0; }
	}

	public void UpdatePromotion()
	{
		if ( Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.MAIN || m_kNewArrivals.Count == 0 )
			return;

		long now = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
		if ( now < m_lLastUpdated + UPDATE_INTERVAL_MS )
			return;
		m_lLastUpdated = now;

		if ( NrTSingleton<NpcGuide>.Instance.IsUse )
			return;

		int kind = m_kNewArrivals[0];
		m_kNewArrivals.RemoveAt( 0 );

		BaseTable.NrUnitInfo kInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get( kind, BaseTable.NrUnitInfoType.Origin );
		if ( kInfo != null && !string.IsNullOrEmpty( kInfo.Name ) )
			GlobalFunc.SetSystemMessage( kInfo.Name, GameDef.eSYSTEM_MESSAGE_TYPE.SMT_CENTER_MESSAGE, 0 );
	}
}
