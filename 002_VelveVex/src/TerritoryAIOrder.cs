/*
 * Base for the territory AI orders run by the active-state queue. Subclasses implement Execute and
 * may use the shared unit and interval fields.
 */
using InHouse.Framework.ActiveState;
using UnityEngine;

public abstract class TerritoryAIOrder : IActiveState
{
	public enum eOption
	{
		Once,
		Always
	}

	protected CTerritoryUnit _unit;

	protected float _interval;

	public abstract bool Execute(IActiveStateContainer asc);

	protected TerritoryAIOrder()
	{
	}
}
