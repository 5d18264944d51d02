/*
 * Queues a simulator message two frames ahead that changes the team of units owned by player
 * ChangeUserNumber, passed negated (2 becomes -2), along with the current user's UID. The action
 * ends once the message is queued.
 */
using UnityEngine;

public class PvPAction_ChangeUnitTeam : EventTriggerSystem.Action {
	public int ChangeUserNumber = 2;

	public override void OnActive(){
	}

    public override void Init() {
        long ID = NrTSingleton<CUser>.Instance.UID;
        Simulator.SimMsgChangeUnitTeam IF = new Simulator.SimMsgChangeUnitTeam
            (SimBattleStage.simulator.curSimFrame + 2, -ChangeUserNumber, ID);
        SimBattleStage.simulator.EnqueSyncMessage(IF);
    }


	public override bool Execute(){
		return false;
	}

	public override bool IsNext(){
		return true;
	}

	public override string GetComment()
	{
		return string.Format("{0}의 모든 유닛을 내 유닛으로 바꾼다", ChangeUserNumber);
	}
}
