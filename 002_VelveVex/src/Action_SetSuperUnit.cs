/*
 * Turns the super-unit state on or off for units named UnitName within Range of (X, Y). It does
 * this by queuing a simulator message instead of changing units directly.
 */
using UnityEngine;
using ValtaNix;
using System;
using Simulator;
using System.Collections.Generic;


public class Action_SetSuperUnit : EventTriggerSystem.Action
{
    public float X = 0;
    public float Y = 0;
    public bool isSuperMan = false;

    public string UnitName = string.Empty;
    public int UserNumber = 1;
    public float Range = 128.0f;

    public Action_SetSuperUnit() : base()
    {
        
    }

    public override void OnActive()
    {
        
    }

    public override void Init()
    {
        List<int> playerIds = new List<int>()
            {
                1,2
            };
        long pId = 1L;
        // UserNumber 1 uses the current user's UID, 2 to 4 map to -2, -3 and -4, and any other
        // number keeps 1.
        switch (UserNumber)
        {
            case 1:
                pId = NrTSingleton<CUser>.Instance.UID;
                break;
            case 2:
                pId = -2L;
                break;
            case 3:
                pId = -3L;
                break;
            case 4:
                pId = -4L;
                break;
        }
        // The message is stamped two frames after the simulator's current frame, so it applies at
        // a set future frame. Player ids 1 and 2 are always passed.
        SimMsgSuperUnit msg = new SimMsgSuperUnit(SimBattleStage.simulator.curSimFrame + 2, pId,
                                              playerIds, X, Y, Range, UnitName, isSuperMan);



        SimBattleStage.simulator.EnqueSyncMessage(msg);   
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
        return string.Format("좌표 ({0},{1}) 범위:{2}안에 있는 {3}유닛의 슈퍼맨 상태를 {4}시킨다", X, Y, Range, UnitName , isSuperMan);
    }
}
