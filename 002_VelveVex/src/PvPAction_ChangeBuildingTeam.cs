/*
 * Queues a simulator message, two frames ahead, to change the team of the building of kind
 * BuildingCode at X, Y. It passes player ChangeUserNumber and the current user's UID, and the
 * action finishes once the message is queued.
 */
using UnityEngine;

public class PvPAction_ChangeBuildingTeam : EventTriggerSystem.Action
{
	public int X;
	public int Y;
    public int ChangeUserNumber = 2;
	public string BuildingCode = string.Empty;

	int _kind = -1;
	
	public override void OnActive(){
        _kind = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.FindBuildingKIndByCode(BuildingCode, BaseTable.NrBuildingInfoType.UNIT);
	}
	
	 public override void Init(){
		long ID = NrTSingleton<CUser>.Instance.UID;
		Simulator.SimMsgChangeBuildingTeam IF = new Simulator.SimMsgChangeBuildingTeam
			(SimBattleStage.simulator.curSimFrame + 2, -ChangeUserNumber, ID, _kind, X, Y);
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
        return string.Format("{0}의 {1}건물을 내 건물로 바꾼다", ChangeUserNumber, BuildingCode);
    }
}
