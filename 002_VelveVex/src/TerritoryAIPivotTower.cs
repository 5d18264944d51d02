/*
 * Every 3 to 5 seconds, with the interval drawn anew each time, turns the unit toward a random
 * point in the 0 to 128 square on x and z, and logs each turn.
 */
using System;
using UnityEngine;
using InHouse.Framework.ActiveState;

public class TerritoryAIPivotTower : TerritoryAIOrder
{
	private float _start;

	public TerritoryAIPivotTower(CTerritoryUnit unit)
	{
		NDebug.Log("TerritoryAIPivotTower Make");
		_unit = unit;
		_interval = UnityEngine.Random.Range(3f, 5f);
	}

	public override bool Execute(IActiveStateContainer asc)
	{
		if (Time.time < _start + _interval)
		{
			return true;
		}
		_start = Time.time;
		_interval = UnityEngine.Random.Range(3f, 5f);
		NDebug.Log("TerritoryAIPivotTower Execute");
		_unit.baseObj.LookTo(new Vector3(UnityEngine.Random.Range(0f, 128f), 0f, UnityEngine.Random.Range(0f, 128f)), 0.5f);
		return true;
	}
}
