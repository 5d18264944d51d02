/*
 * Roaming order for a ground hunt unit. Each Execute lets FindTargetNaturePos pick a natural spot
 * within 8 units, every 7.5 seconds once the unit has no path, and moves the unit there.
 */
using UnityEngine;
using InHouse.Framework.ActiveState;

public class TerritoryAIHuntUnit : TerritoryAIOrder
{
	private CHuntUnit _unitHunt;

	private float _nextUpdateTime;

	public TerritoryAIHuntUnit(CHuntUnit unit)
	{
		_unitHunt = unit;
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
