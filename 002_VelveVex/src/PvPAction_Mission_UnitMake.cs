/*
 * Runs a unit-production mission for the local player: it counts units of one kind in production
 * against MakeNumber, updates the PvP dialog, and can point an arrow at a UI panel. OnActive
 * resolves the unit and building kinds from their codes and fetches the local player and dialog.
 * Init builds the arrow, sets the dialog's unit-cancel restriction and shows the info text.
 * Execute toggles the arrow by which building is selected and refreshes progress. IsNext finishes
 * 0.8 s after completion and lifts the restriction, and OnDeActive destroys any arrow still
 * present.
 */
using BaseTable;
using EventTriggerSystem;
using System;
using UnityEngine;

public class PvPAction_Mission_UnitMake : EventTriggerSystem.Action
{

    public enum _DIRECTON
    {       
        LEFT = 0,       
        RIGHT,       
        UP,       
        DOWN,       
    }

    public string UnitCode = string.Empty;
    public int MakeNumber = 0;
    public string BuildingCode = string.Empty;
    public string TextKey_Info = string.Empty;
    public string TextKey_Title = string.Empty;
    private float PlayTime = 0.8f;
    public bool Info_Active = false;
    public string PanelName = string.Empty;
    /// <summary>
    /// Read by MakeArrow to pick the arrow's offset and rotation; any value other than DOWN, UP or
    /// LEFT takes the default branch used for RIGHT.
    /// </summary>
    public _DIRECTON Direction = _DIRECTON.RIGHT;
    private string _ArrowPath = "Interface/tuto_arrow";


    private int UnitKind = 0;
    private int BuildingKind = 0;
    private float _StartTime = 0.0f;
    private Simulator.BattlePlayer player = null;
    private AttackMainPvPDlg dlg = null;
    private bool isComplete = false;
    private string TextMsgInfo = null;
    /// <summary>
    /// Null whenever no arrow exists: PanelName is empty, a load or lookup failed, or DestroyArrow
    /// has run. Execute and DestroyArrow both test for this.
    /// </summary>
    private GameObject _Arrow = null;

    /// <summary>
    /// 객체 종료시 이 함수 호출
    /// </summary>
    public override void OnDeActive()
    {
        // Removes an arrow still shown when the action ends early, before the mission was met.
        DestroyArrow();
    }

    public override void OnActive()
    {
        UnitKind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(UnitCode, NrUnitInfoType.NEXT_UNIT);
        BuildingKind = NrTSingleton<TableBuildingInfo>.Instance.FindBuildingKIndByCode(BuildingCode, NrBuildingInfoType.NEXT_BUILDING);
        player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
        TextMsgInfo = ValtaNix.NTextManager.Instance.GetText("PvP", TextKey_Info, string.Empty);
    }
    public override void Init()
    {
        MakeArrow();
        // Set for the life of the mission and cleared only in IsNext after completion.
        dlg.quest_limit_unitcancel_btn = true;
        dlg.set_mission_info_text(TextMsgInfo, Info_Active);
    }

    public override bool Execute()
    {
        TBaseObj obj = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;

        // The arrow is visible only while the selected object's kind equals BuildingKind, so it
        // appears when the building that makes the unit is selected.
        if (_Arrow != null)
        {
            if (obj != null && obj.kind == BuildingKind)
            {
                _Arrow.SetActive(true);
            }
            else
            {
                _Arrow.SetActive(false);
            }
        }

        // Once enough units of the kind are waiting, the arrow is removed; later calls find _Arrow
        // null and skip the toggle above.
        int waitcount = player.GetWaitUnitCount(UnitKind);
        if (waitcount >= MakeNumber)
            DestroyArrow();

        // The title text is fetched again on every Execute call rather than cached in OnActive.
        string title = ValtaNix.NTextManager.Instance.GetText("pvp", TextKey_Title, string.Empty);

        // 유닛 생산의 진행중인 유닛 개수가 MakeNumber보다 적은경우)
        if (player.GetUnitMakingCount(UnitKind) < MakeNumber)
        {
            isComplete = false;
            // Arguments go in as count, target, title, but {2} puts the title first; for example,
            // count 1, target 3 and title "Make" give "Make 1/3".
            string text = string.Format("{2} {0}/{1}", player.GetUnitMakingCount(UnitKind), MakeNumber,title);
            dlg.set_mission_text(text);
            return true;
        }
        else
        {
            isComplete = true;
            // Restamped on each completing call, so the 0.8 s delay in IsNext counts from the
            // latest one.
            _StartTime = UnityEngine.Time.realtimeSinceStartup;
            string text = string.Format("[00FF00]{2} {0}/{1}", player.GetUnitMakingCount(UnitKind), MakeNumber, title);
            dlg.set_mission_text(text);
            dlg.Show_mission_success_eff();
            return false;
        }       
    }

    public override bool IsNext()
    {
        if (isComplete && Math.Abs(_StartTime - UnityEngine.Time.realtimeSinceStartup) >= PlayTime)
        {
            dlg.inactive_mission_text();
            dlg.quest_limit_unitcancel_btn = false;
            return true;
        }
        return false;
    }

    public override string GetComment()
    {
        return String.Format("{0}유닛을 {1}마리 생산하는 미션을 추가한다", UnitCode, MakeNumber);
    }
    // 퀘스트-전투에서 화살표 등을 그리려면 아래처럼 실행시켜줍니다.
    private void MakeArrow()
    {
        // With no panel path no arrow is made; _Arrow stays null and Execute skips the visibility
        // toggle.
        if (String.IsNullOrEmpty(PanelName) == true)
            return;

        // 화살표 표시용.       
        UnityEngine.Object _loadObject = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(_ArrowPath, "UI Root (2D)", TsLoadRequest.LoadType.None);

        if (null == _loadObject)
            return;

        Transform parnetTransform = null;
        // PanelName is a slash-separated path. The first segment names a UI form and each later
        // segment a direct child, found without recursion; for example, "FormA/Grid/Button" walks
        // FormA, then Grid, then Button.
        string[] directTrm = PanelName.Split('/');
        if (null != directTrm)
        {
            UIForm uiform = UIFormManager.Instance.FindUIForm(directTrm[0]);
            if (null == uiform)
            { 
                Debug.LogError("Null Error! " + directTrm[0]); 
                return; 
            }
            parnetTransform = uiform.transform;
            for (int i = 1; i < directTrm.Length; i++)
            {
                // A null partway through the walk logs the segment whose lookup just failed and
                // aborts before anything is instantiated.
                if (null == parnetTransform)
                { 
                    Debug.LogError("Null Error! " + directTrm[i-1]); 
                    return; 
                }
                parnetTransform = NkUtil.GetChildNoRecursive(parnetTransform, directTrm[i]);
            }
            // Checks the last segment's lookup, which the loop itself never tests.
            if (null == parnetTransform)
            { 
                Debug.LogError("Null Error! " + directTrm[directTrm.Length - 1]); 
                return; 
            }
        }

        _Arrow = UnityEngine.Object.Instantiate(_loadObject) as GameObject;
        if (null == _Arrow)
            return;
        // Parenting first means the position, rotation and scale set below are in the panel's
        // local space.
        _Arrow.transform.parent = parnetTransform;

        // The collider on the panel, or else on its first child that has one, supplies the centre.
        // Without either, the arrow stays parented but unpositioned, and Execute still toggles it.
        BoxCollider bounds = parnetTransform.gameObject.GetComponent<BoxCollider>();
        if (null == bounds)
        {
            bounds = parnetTransform.gameObject.GetComponentInChildren<BoxCollider>();
            if (null == bounds)
                return;
        }

        float x = 0;
        float y = 0;
        float z = -10;
        float scalePower = 1;
        float angle = 0;
        if (null != bounds)
        {
            // Offsets are applied from the collider centre: DOWN puts the arrow 85 above at 0
            // degrees, UP 85 below at 180, LEFT 100 to the right at 270, and the default 100 to
            // the left at 90. For example, centre (10, 20) with DOWN gives (10, 105, -10).
            switch (Direction)
            {
                case _DIRECTON.DOWN:
                    x = bounds.center.x;
                    y = bounds.center.y + 85;
                    angle = 0;
                    break;
                case _DIRECTON.UP:
                    x = bounds.center.x;
                    y = bounds.center.y - 85;
                    angle = 180;
                    break;
                case _DIRECTON.LEFT:
                    y = bounds.center.y;
                    x = bounds.center.x + 100;
                    angle = 270;
                    break;
                default:
                    y = bounds.center.y;
                    x = bounds.center.x - 100;
                    angle = 90;
                    break;
            }
        }

        _Arrow.transform.localScale = new Vector3(scalePower, scalePower, scalePower);
        _Arrow.transform.localPosition = new Vector3(x, y, z);
        _Arrow.transform.localEulerAngles = new Vector3(0, 0, angle);

        _Arrow.GetComponent<UIPanel>().depth = 80;
        _Arrow.SetActive(true);
    }

    private void DestroyArrow()
    {
        if (_Arrow == null)
            return;

        // Nulling after Destroy lets the later calls from Execute and OnDeActive return early.
        UnityEngine.Object.Destroy(_Arrow);
        _Arrow = null;
    }
}
