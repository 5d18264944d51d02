/*
 * When the action initialises, overwrites the upgrade time of one tech entry in the shared PvP
 * tech table. Execute and IsNext do no work of their own.
 */
using System;
using System.Collections.Generic;
using BaseTable;

public class PvPAction_TechUpgradeTimeControl : EventTriggerSystem.Action
{
	public int UpgradeTime;			//제어할 업그레이드 타임

	public int kind;				//테크 종류
	
	public override void OnActive()
	{

	}

	public override void Init()
	{
		Dictionary<int, NrPvpTech> dict = NrTSingleton<TablePvpTech>.Instance.GetTable();
		foreach(var data in dict)
		{
			// 테크종류
			if(data.Key != kind)
			{
				continue;
			}
			// Edits the entry object held by the table, so later reads through this dictionary see
			// the new time.
			data.Value.upgrade_time = UpgradeTime;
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
		return string.Format("{0}의 업그레이드 시간을 {1}초로 제어한다.", kind,UpgradeTime);
	}
}
