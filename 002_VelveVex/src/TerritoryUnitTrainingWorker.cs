using System.Collections.Generic;
using BaseTable;

/// <summary>
/// The unit training queue of one training building, as the server last sent it. Units train one
/// after another in queue order: the one at the head started when the last unit was completed
/// (latestTrainingCompleted), and the whole batch began at beginTrainingTime. Times are server
/// seconds (PublicMethod.GetServerCurTime).
/// </summary>
public class TerritoryUnitTrainingWorker
{
	private List<TerritoryUnitTrainingData> m_kTrainingDatas = new List<TerritoryUnitTrainingData>();
	private long m_lLatestTrainingCompleted;
	private long m_lBeginTrainingTime;
	private bool m_bStopped;
	private bool m_bLogSent;

	/// <summary>
	/// The server's new times mean the queue runs again, so a stop for editing ends here.
	/// </summary>
	public void Set(long latestTrainingCompleted, long beginTrainingTime)
	{
		m_lLatestTrainingCompleted = latestTrainingCompleted;
		m_lBeginTrainingTime = beginTrainingTime;
		m_bLogSent = false;
		m_bStopped = false;
	}

	/// <summary>
	/// Empties the queue; the times set by Set stay.
	/// </summary>
	public void Clear()
	{
		m_kTrainingDatas.Clear();
	}

	/// <summary>
	/// A kind already queued is merged into its line, so the queue holds one line per kind.
	/// </summary>
	public void AddUnit(int unitKind, int unitNum, int trainingTime)
	{
		for (int i = 0; i < m_kTrainingDatas.Count; i++)
		{
			if (m_kTrainingDatas[i].unitKind == unitKind)
			{
				m_kTrainingDatas[i].unitNum += unitNum;
				return;
			}
		}
		m_kTrainingDatas.Add(new TerritoryUnitTrainingData(unitKind, unitNum, trainingTime));
	}

	public void Stop()
	{
		m_bStopped = true;
	}

	public void Restart()
	{
		m_bStopped = false;
	}

	public bool isStopped()
	{
		return m_bStopped;
	}

	public List<TerritoryUnitTrainingData> getUnitTrainingDatas()
	{
		return m_kTrainingDatas;
	}

	public int getTrainingUnitKindNum()
	{
		return m_kTrainingDatas.Count;
	}

	public int GetTrainingUnitNum(int unitKind)
	{
		for (int i = 0; i < m_kTrainingDatas.Count; i++)
		{
			if (m_kTrainingDatas[i].unitKind == unitKind)
			{
				return m_kTrainingDatas[i].unitNum;
			}
		}
		return 0;
	}

	/// <summary>
	/// The camp space the queued units take: Space of the base-level row times the count, summed.
	/// </summary>
	public int GetTrainingUnitCapacity()
	{
		int capacity = 0;
		for (int i = 0; i < m_kTrainingDatas.Count; i++)
		{
			NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(m_kTrainingDatas[i].unitKind, (NrUnitInfoType)0);
			if (info == null)
				continue;
			capacity += info.Space * m_kTrainingDatas[i].unitNum;
		}
		return capacity;
	}

	/// <summary>
	/// The rice the queued units cost at each kind's current level; their horses go to horse.
	/// </summary>
	public long GetAllTrainingUnitCost(ref int horse)
	{
		long gold = 0;
		horse = 0;
		for (int i = 0; i < m_kTrainingDatas.Count; i++)
		{
			int unitKind = m_kTrainingDatas[i].unitKind;
			NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitKind), (NrUnitInfoType)0);
			if (info == null)
				continue;
			gold += (long)info.MakeCostRice * m_kTrainingDatas[i].unitNum;
			horse += info.useHorse * m_kTrainingDatas[i].unitNum;
		}
		return gold;
	}

	/// <summary>
	/// When the unit at the head of the queue is done.
	/// </summary>
	public long nextTrainingTime()
	{
		if (m_kTrainingDatas.Count == 0)
			return m_lLatestTrainingCompleted;
		return m_lLatestTrainingCompleted + m_kTrainingDatas[0].trainingTime;
	}

	/// <summary>
	/// How many units of the kind at the head of the queue are still to train.
	/// </summary>
	public int nextTrainingUnitNum()
	{
		return m_kTrainingDatas.Count == 0 ? 0 : m_kTrainingDatas[0].unitNum;
	}

	/// <summary>
	/// When the last queued unit is done: every queued unit's time after the last completion.
	/// </summary>
	public long finishTrainingTime()
	{
		long finish = m_lLatestTrainingCompleted;
		for (int i = 0; i < m_kTrainingDatas.Count; i++)
		{
			finish += (long)m_kTrainingDatas[i].trainingTime * m_kTrainingDatas[i].unitNum;
		}
		return finish;
	}

	public long remainTrainingTime()
	{
		return System.Math.Max(finishTrainingTime() - PublicMethod.GetServerCurTime(), 0L);
	}

	/// <summary>
	/// The length of the whole batch, from its beginning to its last unit.
	/// </summary>
	public long GetTotalTrainingTime()
	{
		return finishTrainingTime() - m_lBeginTrainingTime;
	}

	/// <summary>
	/// Logs once when the queue has run past its finish time without the server's completion.
	/// </summary>
	public void check_sendLog(CTerritoryBuilding building)
	{
		if (m_bLogSent || m_bStopped || m_kTrainingDatas.Count == 0)
			return;
		if (PublicMethod.GetServerCurTime() <= finishTrainingTime())
			return;

		m_bLogSent = true;
		NDebug.LogWarning(string.Format("unit training overdue: building {0}, finish {1}, now {2}", building.IDX, finishTrainingTime(), PublicMethod.GetServerCurTime()));
	}
}
