using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.GAME;

/// <summary>
/// Finishes the unit training of every building at once, for cash: Activity(true) takes the
/// buildings training now, and Update asks the server to finish one of them a frame
/// (GS_UNIT_TRAINING_CASH_COMPLETE_REQ), at the cash price of the time it has left, until none
/// is left. Activity(false) stops it.
/// </summary>
public class FinishUnitTrainingWorker : NrTSingleton<FinishUnitTrainingWorker>
{
	private bool m_bActivity = false;
	private List<CTerritoryBuilding> m_kBuildings = new List<CTerritoryBuilding>();

	private FinishUnitTrainingWorker()
	{
	}

	public void Activity(bool bActivity)
	{
		m_kBuildings.Clear();
		m_bActivity = bActivity;
		if (m_bActivity)
		{
			NrTSingleton<CTerritory>.Instance.GetNowTrainingBuildings(m_kBuildings);
		}
	}

	public void Update()
	{
		if (!m_bActivity)
			return;

		while (m_kBuildings.Count > 0)
		{
			CTerritoryBuilding building = m_kBuildings[0];
			m_kBuildings.RemoveAt(0);

			TerritoryUnitTrainingWorker worker = building.getUnitTrainingWorker();
			if (worker == null || worker.getTrainingUnitKindNum() <= 0)
				continue;

			long remain = System.Math.Max(worker.finishTrainingTime() - PublicMethod.GetServerCurTime(), (long)0);

			GS_UNIT_TRAINING_CASH_COMPLETE_REQ packet = new GS_UNIT_TRAINING_CASH_COMPLETE_REQ();
			packet.buildID = building.IDX;
			packet.cash_use = GlobalFunc.GetCostZemFromUnitTraining(remain);
			SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_UNIT_TRAINING_CASH_COMPLETE_REQ, packet);
			return;
		}

		m_bActivity = false;
	}
}
