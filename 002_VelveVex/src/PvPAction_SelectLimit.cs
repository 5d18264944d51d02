/*
 * Adds or removes one unit kind in QuestManager's selection limits. OnActive turns Code into a
 * kind, and Init adds it when isLimit is true or removes it otherwise, so a later action with
 * isLimit false undoes an earlier limit on the same code.
 */
using BaseTable;
using EventTriggerSystem;
using System;

public class PvPAction_SelectLimit : EventTriggerSystem.Action
{
    public bool isLimit = false;
    public string Code = string.Empty;
    private string TexMsg = null;
    /// <summary>
    /// Holds -1 until OnActive resolves Code, so Init depends on OnActive having run.
    /// </summary>
    private int _kind = -1;

    public override void OnActive()
    {
        _kind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(Code, NrUnitInfoType.NEXT_UNIT);
    }

    public override void Init()
    {
        if (isLimit)
            NrTSingleton<QuestManager>.Instance.AddSelectLimitUnit(_kind);
        else
            NrTSingleton<QuestManager>.Instance.RemoveSelectLimitUnit(_kind);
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
        return string.Format("{0}유닛의 선택을 제한하는 액션", Code);
    }
}
