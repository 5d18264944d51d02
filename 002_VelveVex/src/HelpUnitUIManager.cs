/// <summary>
/// Opens the help dialog for a unit kind. The general dialog is used when GameDef.IsGeneral accepts
/// the kind, and the unit dialog otherwise; GetUIName applies the same test, so the form name
/// always matches the dialog type. Kinds can also be queued with AddHelpUnitQueue and shown later,
/// one per ShowUIQueue call, in the order they were added. On an empty queue, ShowUIQueue does
/// nothing.
/// </summary>
public class HelpUnitUIManager : NrTSingleton<HelpUnitUIManager>
{
    private System.Collections.Generic.Queue<int> m_HelpUnitKindQueue = new System.Collections.Generic.Queue<int>();

    private HelpUnitUIManager()
    {
    }

    public void ShowUI(int iKind, BaseTable.NrUnitInfoType eInfoType = default(BaseTable.NrUnitInfoType))
    {
        if (GameDef.IsGeneral(iKind))
        {
            HelpInfoGeneralDlg uIForm = UIFormManager.Instance.GetUIForm<HelpInfoGeneralDlg>(GetUIName(iKind), "UI Root (2D)", TsLoadRequest.LoadType.None);
            uIForm.Initialize(iKind, eInfoType);
            uIForm.Open();
        }
        else
        {
            HelpInfoUnitDlg uIForm2 = UIFormManager.Instance.GetUIForm<HelpInfoUnitDlg>(GetUIName(iKind), "UI Root (2D)", TsLoadRequest.LoadType.None);
            uIForm2.Initialize(iKind, eInfoType);
            uIForm2.Open();
        }
    }

    private string GetUIName(int iKind)
    {
        string result = string.Empty;
        if (GameDef.IsGeneral(iKind))
        {
            result = "Help_General";
        }
        else
        {
            result = "Help_Unit";
        }
        return result;
    }

    public void AddHelpUnitQueue(int iKind)
    {
        m_HelpUnitKindQueue.Enqueue(iKind);
    }

    public void ShowUIQueue(BaseTable.NrUnitInfoType UnitInfoType)
    {
        if (m_HelpUnitKindQueue.Count > 0)
        {
            ShowUI(m_HelpUnitKindQueue.Dequeue(), UnitInfoType);
        }
    }
}
