/*
 * Defines an empty payload and a condition that passes when the local side's destruction reaches
 * 100 percent. Verify ignores its argument and reads the battle state directly. It takes the value
 * from one of two sources, depending on whether simulator integration is on.
 */
using System;
using Simulator;

// 전투 끝!!

public class EventValue_BattleEnd : EventTriggerSystem.EventValue
{
	public override void SetValue(params object[] values)
	{

	}
}


public class Event_BattleEnd : EventTriggerSystem.Event
{
	public override void OnActive()
	{
		byte packageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
		if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign((int)packageKind))
		{
			return;
		}
		
	}
	
	public override bool Verify(EventArgs e)
	{
		if ( false == GlobalFunc.IsSimulatorIntegration() )
		{
			if ( NrTSingleton<BattleRoom>.Instance.BreakPercent() >= 100 )
			{
				return true;
			}
			
			return false;
		}

		int teamID = SimBattleStage.battleRoom.GetTeamID(NrTSingleton<CUser>.Instance.UID);
		// Progress is a fraction, so it is scaled to percent and rounded: 0.996 becomes 99.6,
		// rounds to 100 and passes the check.
		int percent = (int)System.Math.Round( SimBattleStage.battleRoom.GetBreakProgress(teamID) * 100 );

		if ( percent >= 100 )
		{
			return true;
		}

		return false;
	}
	
	public override string GetComment()
	{
		return string.Format("전투가 종료 되었을때");
	}
}
