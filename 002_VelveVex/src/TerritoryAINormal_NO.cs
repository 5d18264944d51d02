/*
 * Roaming order for a ground natural object. It matches the flying one but skips the animation and
 * facing setup. Every 1 to 2 seconds it picks a natural spot within 8 units that the object's nav
 * agent can walk on.
 */
using UnityEngine;
using InHouse.Framework.ActiveState;

public class TerritoryAINormal_NO : TerritoryAIOrder
{
	private CNaturalObj m_NaturalObj;

	private float m_fNextUpdateTime;

	public TerritoryAINormal_NO(CNaturalObj Obj)
	{
		m_NaturalObj = Obj;
	}

	public override bool Execute(IActiveStateContainer asc)
	{
		Vector3 pTargetPos = Vector3.zero;
		Vector3 startPos = new Vector3(m_NaturalObj.GetBaseGameObject().transform.localPosition.x, m_NaturalObj.GetBaseGameObject().transform.localPosition.y, m_NaturalObj.GetBaseGameObject().transform.localPosition.z);
		if (TerritoryAIUtil.FindTargetNaturePos(m_NaturalObj.GetInfo().i32Kind, startPos, m_NaturalObj.GetNavAgent(), m_NaturalObj.Check_Cell, 8, 1f, 2f, ref pTargetPos, ref m_fNextUpdateTime))
		{
			// Objects already being removed are stopped instead of moved.
			if (m_NaturalObj.GetState() == CNaturalObj.eObjectState.OS_REMOVE)
			{
				m_NaturalObj.Stop();
			}
			else
			{
				m_NaturalObj.MoveTo(pTargetPos, false);
			}
		}
		return true;
	}
}
