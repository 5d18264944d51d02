namespace Simulator
{
	/// <summary>
	/// A Usemap event whose Condition tests a BattleUseMap and returns a bool.
	/// </summary>
	public interface UsemapCondition : UsemapEvent
	{
		bool Condition(BattleUseMap useMap);
	}
}
