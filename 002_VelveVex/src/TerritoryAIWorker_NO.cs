/*
 * Sends a worker to a natural target and plays its attack loop there. The worker starts in the
 * move state and is sent to the target. It switches to attack once within its kind's
 * AttackRangeMax, and goes back to moving if the target gets out of that range. Execute runs on
 * every call without a throttle and always returns true.
 */
using UnityEngine;
using InHouse.Framework.ActiveState;

public class TerritoryAIWorker_NO : TerritoryAIOrder
{
	private enum eState
	{
		STATE_NONE,
		STATE_ATTACK,
		STATE_MOVE,
		STATE_MOVING,
		STATE_DIE,
		STATE_MAX
	}

	private TBaseObj m_BaseObj;

	private CNaturalObj m_TargetObj;

	private float m_fNextUpdateTime;

	private eState m_eState;

	private int m_iIDX;

	public TerritoryAIWorker_NO(TBaseObj BaseObj, CNaturalObj TargetObj, int iIDX)
	{
		m_BaseObj = BaseObj;
		m_TargetObj = TargetObj;
		m_eState = eState.STATE_MOVE;
		m_iIDX = iIDX;
	}

	public override bool Execute(IActiveStateContainer asc)
	{
		// The target's local x and z, with y set to 0, serve as both the move goal and the point
		// the range checks measure against.
		Vector3 vector = new Vector3(m_TargetObj.GetBaseGameObject().transform.localPosition.x, 0f, m_TargetObj.GetBaseGameObject().transform.localPosition.z);
		float num = 0f;
		BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(m_BaseObj.kind, BaseTable.NrUnitInfoType.BASE);
		// With no table entry the range stays 0, so attack starts only when the worker's position
		// equals this point exactly.
		if (nrUnitInfo != null)
		{
			num = nrUnitInfo.AttackRangeMax;
		}
		switch (m_eState)
		{
		case eState.STATE_MOVE:
			m_BaseObj.MoveTo(vector, true);
			m_eState = eState.STATE_MOVING;
			break;
		case eState.STATE_MOVING:
			if (Vector3.Distance(m_BaseObj.baseGO.transform.localPosition, vector) <= num)
			{
				m_eState = eState.STATE_ATTACK;
				m_BaseObj.Stop();
			}
			else if (m_TargetObj.GetNavAgent() != null && m_TargetObj.GetNavAgent().enabled && !m_TargetObj.GetNavAgent().hasPath)
			{
				m_eState = eState.STATE_MOVE;
			}
			break;
		case eState.STATE_ATTACK:
		{
			((TUnitObj)m_BaseObj).aniControl.LookAt(vector, m_TargetObj.GetInfo().i32Kind);
			((TUnitObj)m_BaseObj).aniControl.SetState(AnimationController.eState.Attack);
			((TUnitObj)m_BaseObj).aniControl.ForceStart();
			m_TargetObj.WorkerSound(m_iIDX);
			if (Vector3.Distance(m_BaseObj.baseGO.transform.localPosition, vector) > num)
			{
				m_eState = eState.STATE_MOVE;
			}
			break;
		}
		case eState.STATE_DIE:
			break;
		}
		return true;
	}
}
