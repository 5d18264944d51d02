/*
 * Roaming order for a flying natural object. The constructor starts the walk animation and turns
 * the body to the nav agent's facing direction. Execute asks FindTargetNaturePos for a spot within
 * 8 units, with 1 to 2 seconds between picks, and always returns true.
 */
using UnityEngine;
using InHouse.Framework.ActiveState;

public class TerritoryAIFly_NO : TerritoryAIOrder
{
	private CNaturalObj m_NaturalObj;

	private float m_fNextUpdateTime;

	public TerritoryAIFly_NO(CNaturalObj Obj)
	{
		m_NaturalObj = Obj;
		m_NaturalObj.PlayAnimation(GameDef.eAni.ANI_WALK, false, 1f);
		if (m_NaturalObj.GetBodyGameObject() != null)
		{
			m_NaturalObj.GetBodyGameObject().transform.LookAt(m_NaturalObj.GetBaseGameObject().transform.position + m_NaturalObj.GetNavAgent().faceDirection);
		}
	}

	public override bool Execute(IActiveStateContainer asc)
	{
		Vector3 pTargetPos = Vector3.zero;
		Vector3 startPos = new Vector3(m_NaturalObj.GetBaseGameObject().transform.localPosition.x, m_NaturalObj.GetBaseGameObject().transform.localPosition.y, m_NaturalObj.GetBaseGameObject().transform.localPosition.z);
		if (TerritoryAIUtil.FindTargetNaturePos(m_NaturalObj.GetInfo().i32Kind, startPos, m_NaturalObj.GetNavAgent(), m_NaturalObj.Check_Cell, 8, 1f, 2f, ref pTargetPos, ref m_fNextUpdateTime))
		{
			// An object in the remove state is stopped rather than sent to the new spot.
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
