using System;
namespace Simulator
{
	/// <summary>
	/// A Usemap event whose Action is applied to a BattleUseMap.
	/// </summary>
	public interface UsemapAction : UsemapEvent
	{
		void Action(BattleUseMap useMap);
	}
}
