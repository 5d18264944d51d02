/*
 * Flying counterpart of the hunt-unit roaming order. It picks a natural spot within 8 units every
 * 7.5 seconds.
 */
using UnityEngine;
using InHouse.Framework.ActiveState;

public class TerritoryAIHuntUnitFly : TerritoryAIOrder
{
	private CHuntUnit _unitHunt;

	private float _nextUpdateTime;

	public TerritoryAIHuntUnitFly(CHuntUnit unit)
	{
		_unitHunt = unit;
		_unitHunt.baseObj.PlayAnimation(GameDef.eAni.ANI_WALK);
		if (_unitHunt.baseObj.body != null)
		{
			// The body is aimed at a point one facing-direction step from the base object's
			// position, so it faces the agent's heading.
			_unitHunt.baseObj.body.transform.LookAt(_unitHunt.baseObj.baseGO.transform.position + _unitHunt.baseObj.GetAgent().faceDirection);
		}
	}

	public override bool Execute(IActiveStateContainer asc)
	{
		Vector3 pTargetPos = Vector3.zero;
		if (TerritoryAIUtil.FindTargetNaturePos(_unitHunt.baseObj, _unitHunt.check_cell, 8, 7.5f, ref pTargetPos, ref _nextUpdateTime))
		{
			_unitHunt.baseObj.MoveTo(pTargetPos, false);
		}
		return true;
	}
}
