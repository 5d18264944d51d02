using UnityEngine;

/// <summary>
/// The game's events for the install-attribution tracker (login, registration, tutorial,
/// purchases with their price). Init starts the tracker at start-up; an event before that is
/// dropped, as the tracker is not running. This build carries no tracker SDK, so each measured
/// event goes to the log only.
/// </summary>
public static class MAT_TeldeTec
{
    private static bool s_bInit = false;

    public static void Init()
    {
        s_bInit = true;
        Debug.Log("MAT_TeldeTec.Init");
    }

    public static void MATEventCall(string eventName)
    {
        Measure(eventName, 0f);
    }

    public static void MATEventCall(string eventName, float revenue)
    {
        Measure(eventName, revenue);
    }

    private static void Measure(string eventName, float revenue)
    {
        if (!s_bInit)
        {
            Debug.LogWarning("MAT_TeldeTec : " + eventName + " before Init, dropped");
            return;
        }
        Debug.Log(string.Format("MAT_TeldeTec : {0} revenue {1}", eventName, revenue));
    }
}
