/*
 * Waits until the parent trigger reports at most one executing item. Execute keeps returning true
 * until then.
 */
using UnityEngine;

/// <summary>
/// 이전 고개 아이템이 멈출때 까지 기다린다.
/// </summary>
public class Action_PreItemWait : EventTriggerSystem.Action
{
    public Action_PreItemWait() : base()
    { 
    }

    public override void Init()
    {
    }

    public override bool Execute()
    {
        return !IsNext();
    }

    public override bool IsNext()
    {
        if (IsComplete())
            return true;
        else
            return false;
    }

    private bool IsComplete()
    {
        // Counts of 0 or 1 both pass, while a count of 2 or more keeps the wait going.
        if (Parent.ExcuteItemCount > 1)
            return false;
        else
            return true;
    }

    public override string GetComment()
    {
        return string.Format("이전 아이템 실행이 멈출때 까지 기다린다.");
    }
}
