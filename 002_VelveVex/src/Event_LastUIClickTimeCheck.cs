/*
 * Passes when, after a configured play time, the local player has not clicked a chosen button on
 * the PvP main dialog. Verify fetches that dialog on every call and reads the click counter for
 * the selected UI type.
 */
using System;
using BaseTable;
using Simulator;

// 마지막 특정 UI 클릭

public class EventValue_LastUIClickTimeCheck : EventTriggerSystem.EventValue
{
	public float playtime;

	public override void SetValue(params object[] values)
	{
		playtime = (float)values[0];
	}
}

public class Event_LastUIClickTimeCheck : EventTriggerSystem.Event
{
	public enum UIType
	{
		AutoMake,
		SmartPing,
	}

	public float Playtime;

	public UIType type;
	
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
		EventValue_LastUIClickTimeCheck ev = e as EventValue_LastUIClickTimeCheck;
		if (ev == null)
		{
			return false;
		}

		var dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
		
		int clickCnt = 0;
		// A type outside the two listed values leaves the count at 0, which counts as not clicked.
		switch ( type )
		{
		case UIType.AutoMake:
			clickCnt = dlg.quest_ClickCount_AutoMake;
			break;
		case UIType.SmartPing:
			clickCnt = dlg.quest_ClickCount_SmartPing;
			break;
		}

		// With Playtime 30, a report at 40 seconds passes only while the counter is zero or below.
		if ( ev.playtime >= Playtime && clickCnt <= 0 )
		{
			return true;
		}

		return false;
	}
	
	public override string GetComment()
	{
		return string.Format("{0}초가 지난 후 특정 UI를 클릭했는가 ", Playtime);
	}
}
