/*
 * Updates a hunt unit each frame and, on click, opens the hunter dialog for it. Clicks are ignored
 * during the tutorial; otherwise building selection and any temporary building are cleared, and if
 * no hunt facility building exists a system message appears instead of the dialog.
 */
using UnityEngine;

public class HuntUnitController : MonoBehaviour {

    public CHuntUnit unit;

	// Use this for initialization
	void Start () {
	
	}
	
    // Update is called once per frame
    void Update() { 
        // Nothing is updated until a unit is assigned.
        if (unit != null)
        {
            unit.Update();            
        }
    }

    void OnClick() {

        if ( NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == true )
            return;

        NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();
        NrTSingleton<CTerritory>.Instance.DeleteTempBuilding();

        // 사냥꾼 오픈 
        // 사냥꾼 건물이 있는지 없는지 체크 
        CTerritoryBuilding bd = NrTSingleton<CTerritory>.Instance.GetBuilding((int)FACILITYINDEX.FACILITY_HUNT);
        if (bd == null)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Interface",  (int)1153), GameDef.eSYSTEM_MESSAGE_TYPE.CHEAT_MESSAGE, 0);
            return;
        }

        HunterDlg dlg = UIFormManager.Instance.GetUIForm<HunterDlg>(HunterDlg.PrefabName, "UI Root (2D)", TsLoadRequest.LoadType.None);
        dlg.Open(unit);
    }
}
