/*
 * Forwards game analytics to the Tapjoy SDK: user ID and level, cohort values, friend count,
 * custom events and purchases. Initialize must run first to attach a FiveRocksEventListener, or
 * Placement silently does nothing. StageFunnelsLog keeps per-step flags in PlayerPrefs so each
 * funnel step is sent only once.
 */
using UnityEngine;
using TapjoyUnity;

/// <summary>
/// Description: FiveRocks Event Listener
/// </summary>
/// 
public partial class FiveRocksEventManager : MonoBehaviourSingleTon<FiveRocksEventManager>
{
    /// <summary>
    /// Null until Initialize runs.
    /// </summary>
    FiveRocksEventListener _listener = null;

    public void Initialize()
    {
        _listener = gameObject.AddComponent<FiveRocksEventListener>();
    }

    public void GameTrand(string userNickName, int level)
    {
        Tapjoy.SetUserID(userNickName);
        Tapjoy.SetUserLevel(level);
    }

    public void CustomEvent(string category, string name, string parameter1)
    {
        Tapjoy.TrackEvent(category, name, parameter1, null);
    }
    public void CustomEvent(string category, string name, string parameter1, string parameter2, long value = 0)
    {
        Tapjoy.TrackEvent(category, name, parameter1, parameter2, value);
    }
    public void CustomEvent(string category, string name, long value = 0)
    {
        Tapjoy.TrackEvent(category, name, value);
    }

    public void Cohort(int variableIndex, string value)
    {
        Tapjoy.SetUserCohortVariable(variableIndex, value);
    }

    public void Purchased(string itemName, string cCode, double Price)
    {
        Tapjoy.TrackPurchase(itemName, cCode, Price, null);
    }

    public void SetUserFriendCount(int friendCount)
    {
        Tapjoy.SetUserFriendCount(friendCount);
    }

    public void StageFunnelsLog(string strStep)
    {
        // The step name itself is the PlayerPrefs key, so calling with "Stage3" twice sends one
        // event and then stores 1.
        if (PlayerPrefs.GetInt(strStep, 0) == 0)
        {
            Tapjoy.TrackEvent("Funnels", strStep, 0);
            PlayerPrefs.SetInt(strStep, 1);
            PlayerPrefs.Save();
        }
    }

    public void Placement(string comment, bool bSpindShow = false)
    {
        // Returns before logging when Initialize has not run.
        if (_listener == null) return;

        Debug.Log(string.Format("5Rocks_Placement_{0}", comment));
        // When GlobalFunc.IsFiveRocks is false, the request and loading spinner are both skipped.
        if (GlobalFunc.IsFiveRocks() != true)
            return;

        GlobalFunc.ShowLoadingSpin(bSpindShow, LoadingAniDlg.eMode.CENTER);
        _listener.RequestPlacementContent(comment);
    }
}
