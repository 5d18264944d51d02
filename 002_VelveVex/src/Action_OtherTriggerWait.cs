/*
 * Holds its trigger until no other trigger is running actions. Execute keeps returning true while
 * the manager's action-trigger list holds any trigger other than this action's Parent.
 */
using UnityEngine;


/// <summary>
/// 다른 트리거의 이벤트가 끝날때 까지 기다린다.
/// </summary>
public class Action_OtherTriggerWait : EventTriggerSystem.Action
{
    public Action_OtherTriggerWait() : base()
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
        // An empty list, or one holding only Parent, counts as done.
        foreach(EventTriggerSystem.EventTrigger trigger in EventTriggerSystem.EventTriggerManager.Instance.GetActionTrigger())
        {
            if (trigger != Parent)
                return false;
        }

        return true;
    }

    public override string GetComment()
    {
        return string.Format("다른 트리거의 액션이 끝날때 까지 기다린다.");
    }

}
