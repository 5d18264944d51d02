/*
 * Wanders the dog near its doghouse. move_range is half the AttackRangeMax of table kind 58 at the
 * dog's level. Each turn tries up to 1000 random points around the doghouse and moves to the first
 * that passes check_cell, the nav service cell test and a NavMesh sample within 1 unit.
 */
using System;
using UnityEngine;
using InHouse.Framework.ActiveState;

public class TerritoryAIPoongSan : TerritoryAIOrder
{
	private TerritoryPoongSanDog _unitPoongSanDog;

	private float _nextUpdateTime;

	private float move_range = 0f;

	public TerritoryAIPoongSan(TerritoryPoongSanDog unit)
	{
		_unitPoongSanDog = unit;
		move_range = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(58, _unitPoongSanDog.level, BaseTable.NrUnitInfoType.BASE).AttackRangeMax / 2f;
	}

	public override bool Execute(IActiveStateContainer asc)
	{
		if (Time.time < _nextUpdateTime)
		{
			return true;
		}
		_nextUpdateTime = Time.time + UnityEngine.Random.Range(2f, 4f);
		for (int i = 0; i < 1000; i++)
		{
			// The offset falls between -move_range and move_range. For example, an AttackRangeMax
			// of 6 gives offsets of up to 3 either way.
			float x = UnityEngine.Random.Range(move_range, 0f - move_range) + _unitPoongSanDog.baseObj.doghouse_PosX;
			float y = UnityEngine.Random.Range(move_range, 0f - move_range) + _unitPoongSanDog.baseObj.doghouse_PosY;
			if (!_unitPoongSanDog.check_cell(x, y))
			{
				continue;
			}
			Vector3 vector = new Vector3(x, _unitPoongSanDog.baseObj.CenterPos.y, y);
			if (_unitPoongSanDog.baseObj.Agent.navService.GetCell(vector) == null)
			{
				continue;
			}
			NavMeshHit hit;
			if (!NavMesh.SamplePosition(vector, out hit, 1f, -1))
			{
				continue;
			}
			_unitPoongSanDog.baseObj.MoveTo(hit.position, true);
			break;
		}
		// This replaces the 2 to 4 second wait set above. The next try always waits 8 seconds,
		// whether or not a point was found.
		_nextUpdateTime = Time.time + 8f;
		return true;
	}
}
