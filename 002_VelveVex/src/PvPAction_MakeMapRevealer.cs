/*
 * Reveals the map for the current user's team around X, Y, with radius Sight for duration Time,
 * through the battle room. It does nothing when no battle room exists.
 */
using UnityEngine;

public class PvPAction_MakeMapRevealer : EventTriggerSystem.Action {
	public float X = 0;
	public float Y = 0;
	public int Sight ;
	/// <summary>
	/// Inside this class the name Time means this field, not UnityEngine.Time.
	/// </summary>
	public int Time;

	public override void OnActive() {

	}

	public override void Init() {
		if (SimBattleStage.battleRoom == null)
		{
			return;
		}

		Simulator.BattlePlayer user = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        // Y goes into the z component, with height 0.
        SimBattleStage.battleRoom.MakeMapRevealer(user.uid, user.teamID, new Vector3d(X, 0, Y), Time, Sight);
	}

	public override bool Execute(){
		return false;
	}

	public override bool IsNext(){
		return true;
	}

	public override string GetComment() {
		return string.Format("X : {0}, Y : {1} 좌표를 중심으로 Sight : {2} 만큼 Time : {3} 만큼 맵을 밝혀준다", X, Y, Sight, Time);	
	}
}
