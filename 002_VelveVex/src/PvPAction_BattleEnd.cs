/*
 * Ends a campaign battle as soon as the action starts. Init sends a win or lose result, chosen by
 * isWin, through the quest manager, and the action then finishes at once.
 */
using UnityEngine;

public class PvPAction_BattleEnd : EventTriggerSystem.Action {

	public bool isWin = true;

	public override void OnActive() {

	}

	public override void Init() {
		SendResultPacket();
	}

	public override bool Execute(){
		return false;
	}

	public override bool IsNext(){
		return true;
	}

	public override string GetComment()
	{
		if (isWin)
		{
			return string.Format("전투를 승리로 끝낸다");
		}
		else
		{
			return string.Format("전투를 패배로 끝낸다");
		}
		
	}

	public void SendResultPacket()
	{
		byte res = (isWin ? (byte)eCampainBattleRes.WIN : (byte)eCampainBattleRes.LOSE);
		NrTSingleton<QuestManager>.Instance.SendResult_CampainBattle(res);
	}
}
