/*
 * On Init, queues a synchronised kill message on behalf of a player slot for units of a given name
 * inside a radius around a point. The message is stamped for two simulation frames after the
 * current one.
 */
using System;
using System.Collections.Generic;
using Simulator;

public class PvPAction_UnitKilling : EventTriggerSystem.Action
{
	public float X;

	public float Y;

	public string UnitName = string.Empty;

	public int UserNumber = 2;		// 1 : 본인, 2:상대

	public float Range = 128f;			// 풀과 구분을 짓는 범위 128 == 1칸

	public bool isDieShow = false;		// 죽을 떄 다이 계속 보여줄것인가

	public override void OnActive()
	{

	}

	public override void Init()
	{
		List<int> targetList = new List<int>() { 1, 2 };
		long uid = 1;
		// Slot 1 maps to the local UID, slots 2 to 4 map to -2 to -4, and other values keep 1.
		switch ( UserNumber )
		{
		case 1:
			uid = NrTSingleton<CUser>.Instance.UID;
			break;
		case 2:
			uid = -2;
			break;
		case 3:
			uid = -3;
			break;
		case 4:
			uid = -4;
			break;
		}

		SimMsgUnitKill msg = new SimMsgUnitKill( SimBattleStage.simulator.curSimFrame + 2, uid, targetList, X, Y, Range , UnitName , isDieShow );
		SimBattleStage.simulator.EnqueSyncMessage( msg );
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
		return string.Format("좌표 ({0},{1}) 범위:{2}안에 있는 {3}유닛을 모두 죽인다", X, Y, Range,UnitName);
	}
}
