/*
 * Hides the active scene object named "road" once when the action starts, then finishes at once.
 * If no such object is found, nothing happens.
 */
using UnityEngine;


public class Action_OffTerritoryRoad : EventTriggerSystem.Action
{
    public Action_OffTerritoryRoad() : base()
    {
    }

    public override void Init()
    {
        GameObject _tmpGameObject = GameObject.Find("road");
        if (null == _tmpGameObject)
            return;

        _tmpGameObject.SetActive(false);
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
        return string.Format("영지 길 출력 제어");
    }
}
