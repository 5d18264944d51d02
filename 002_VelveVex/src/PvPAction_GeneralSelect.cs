/*
 * Selects the current user's general of kind UnitCode with the main camera. OnActive resolves the
 * kind. Init finds the general's viewer, logs and stops if there is none, and otherwise updates
 * the camera's selection state. The action finishes at once.
 */
using UnityEngine;

public class PvPAction_GeneralSelect : EventTriggerSystem.Action {
	public string UnitCode = string.Empty;
	int UnitKind = 0;
	
	public override void OnActive(){
		UnitKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(UnitCode,BaseTable.NrUnitInfoType.UNIT);
	}
	
	public override void Init(){
        Simulator.BattlePlayer user = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		// If the user has no general of this kind, bUnit is null and no viewer is looked up, so
		// the viewer check below reports it.
		Simulator.BattleUnit bUnit = user.GetGeneral(UnitKind);
		BattleUnitViewer viewer = bUnit == null ? null : BattleRoomViewer.viewer.GetUnit(bUnit.ID) as BattleUnitViewer;
		if(viewer == null)
		{
			Debug.LogError(UnitCode+" Null~!!");
			return;
		}
		
		// The steps run in this order: the old selection is cleared and the general becomes
		// SelectGameObject. A differing or multi-object selection is then recorded and cleared as
		// the previous one. Finally all objects are deselected and the general alone is selected.
		MainCameraController Camera = GlobalFunc.GetCamera();
		Camera.DeSelect_SelObj();
		Camera.SelectGameObject = viewer.obj.baseGO;
		if( Camera.Pre_SelectGameObject != Camera.SelectGameObject
			|| Camera.GetCount_SelectGameObjList() > 0 )
		{
			Camera.Pre_SelectGameObject = Camera.SelectGameObject;
			Camera.DeSelect_PreSelObj();
		}
		
		if( Camera.SelectGameObject != null)
		{
			Camera.DeSelect_AllObj();
			Camera.Select_SelObj(Camera.SelectGameObject,true);
		}
	}
	
	public override bool Execute(){
		return false;
	}
	
	public override bool IsNext(){
		return true;
	}
	
	public override string GetComment() {
		return string.Format("{0}장수를 선택한다",UnitCode);
	}
}
