/*
 * On Init, can switch the battle room to a named weather, then starts or ends the weather effect
 * according to the configured state; the none state does neither.
 */
using System;
using BaseTable;
using Simulator;

public class PvPAction_WeatherControl : EventTriggerSystem.Action
{
	public enum weatherstate
	{
		none = 0,
		start,
		end,
	}
	
	public weatherstate _weatherstate = weatherstate.none;                   //활성화 상태

	public string WeatherID = string.Empty;

	public override void Init()
	{
		if( false == string.IsNullOrEmpty(WeatherID) )
		{
			SimBattleStage.battleRoom.ChangeWeather(WeatherID);
		}

		switch ( _weatherstate )
		{
		case weatherstate.start:
			// The start uses a fixed table entry and a fixed duration argument, not WeatherID.
			SimBattleStage.battleRoom.battleWeather.WeatherStart(NrTSingleton<TablePvpWeather>.Instance.Get(1), 100000000);
			break;
		case weatherstate.end:
			SimBattleStage.battleRoom.battleWeather.WeatherEnd();
			break;
		}
	}

	public override bool Execute()
	{
		return false;
	}

	public override bool IsNext()
	{
		return true;
	}

	public override string GetComment()
	{
		return string.Format("날씨를 " + WeatherID + " 로 설정한다");
	}
}
