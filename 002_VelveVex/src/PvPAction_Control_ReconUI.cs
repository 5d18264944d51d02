/*
 * Sets the PvP attack dialog's recon control flag from IsLimit and then calls ShowMagicUI with the
 * currently selected building object. Because ShowMagicUI runs after the assignment, it sees the
 * new flag value. The action finishes at once.
 */
using UnityEngine;

public class PvPAction_Control_ReconUI : EventTriggerSystem.Action {

	public bool IsLimit = true;
	
	public override void OnActive() {

	}

	public override void Init() {
		AttackMainPvPDlg attackDlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
		attackDlg.quest_recon_control = IsLimit;
		
		TBaseObj obj = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
		attackDlg.ShowMagicUI(obj);
	}

	public override bool Execute(){
		return false;
	}

	public override bool IsNext(){
		return true;
	}

	public override string GetComment()
	{
		return string.Format("정찰하기 버튼을 {0} 시킨다.", !IsLimit);
	}
}
