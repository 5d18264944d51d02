/*
 * Checks the toggle named CheckBoxName on the attack main dialog's panel. If no such toggle is
 * found, nothing changes.
 */
using UnityEngine;


public class Action_SelectUnitUI : EventTriggerSystem.Action
{
    public string CheckBoxName = string.Empty;

    public Action_SelectUnitUI() : base()
    {
    }


    public override void Init()
    {
        AttackMainDlg Dlg = UIFormManager.Instance.GetUIForm< AttackMainDlg >("AttackMain_New7");
        UIPanel Panel = Dlg.UIObject.GetComponent<UIPanel>();

        UIToggle Toggle = UITool.GetControl<UIToggle>(Panel, CheckBoxName);

        if( null != Toggle )
        {
            // optionCanBeNone is raised only around the assignment and is then forced to false,
            // whatever it was before.
            Toggle.optionCanBeNone = true;
            Toggle.value = true;
            Toggle.optionCanBeNone = false;
        }
    }

    public override bool Execute()
    {
        return false;
    }

    public override bool IsNext()
    {
        return false;
    }

    public override string GetComment()
    {
        return string.Format("{0}패널을 선택한다", CheckBoxName);
    }
}
