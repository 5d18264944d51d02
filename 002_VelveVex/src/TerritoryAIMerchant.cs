/*
 * Wanders a merchant around its current centre. Every 2 to 4 seconds it draws a nearby point and
 * keeps it only if the nav service has a cell there and a NavMesh point lies within 1 unit. It
 * then walks the merchant to that NavMesh point.
 */
using System;
using UnityEngine;
using InHouse.Framework.ActiveState;

public class TerritoryAIMerchant : TerritoryAIOrder
{
	private CMerchant _unitMerchant;

	private float _nextUpdateTime;

	public TerritoryAIMerchant(CMerchant unit)
	{
		_unitMerchant = unit;
	}

	public override bool Execute(IActiveStateContainer asc)
	{
		if (Time.time < _nextUpdateTime)
		{
			return true;
		}
		_nextUpdateTime = Time.time + UnityEngine.Random.Range(2f, 4f);
		// Integer Random.Range excludes its upper bound, so each offset runs from -10 to 9 whole
		// units.
		int num = UnityEngine.Random.Range(-10, 10) + (int)_unitMerchant.GetUnitObj().CenterPos.x;
		int num2 = UnityEngine.Random.Range(-10, 10) + (int)_unitMerchant.GetUnitObj().CenterPos.z;
		Vector3 pos = new Vector3((float)num, _unitMerchant.GetUnitObj().CenterPos.y, (float)num2);
		if (_unitMerchant.GetUnitObj().Agent.navService.GetCell(pos) == null)
		{
			return true;
		}
		NavMeshHit hit;
		if (!NavMesh.SamplePosition(pos, out hit, 1f, -1))
		{
			return true;
		}
		_unitMerchant.GetUnitObj().MoveTo(hit.position, true);
		// After a successful move, the next try waits a fixed 2 seconds instead of the random
		// wait.
		_nextUpdateTime = Time.time + 2f;
		return true;
	}
}
