using UnityEngine;

/// <summary>
/// Sends the game's errors (error, assert and exception logs) to the error collector once the
/// player is known, tagged with the player's serial, platform, login type and build version. It
/// takes the engine's log callback and pumps the collector Connector each frame.
/// </summary>
public class ErrorCollectorManager : MonoBehaviour
{
    private static ErrorCollectorManager Inst = null;
    private static GameObject m_GameObj = null;

    /// <summary>
    /// localRoot is the library's local cache folder; the collector needs none.
    /// </summary>
    public static void Start(string localRoot, string urlRoot, ValtaNix.ErrorCollector.ErrorCollectorHandler handler,
        long userSN, int platformType, int loginTryType, string version)
    {
        if (!ValtaNix.ErrorCollector.Connector.Start("ErrorCollector", "ErrorCollector", handler, urlRoot,
            userSN, platformType, loginTryType, version))
        {
            return;
        }

        if (Inst == null)
        {
            m_GameObj = new GameObject("ErrorCollectorManager");
            Inst = m_GameObj.AddComponent<ErrorCollectorManager>();
            DontDestroyOnLoad(m_GameObj);
        }
        Application.RegisterLogCallback(Inst.OnLog);
    }

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type != LogType.Error && type != LogType.Assert && type != LogType.Exception)
        {
            return;
        }
        ValtaNix.ErrorCollector.Connector kConnector = ValtaNix.ErrorCollector.Connector.Instance;
        if (kConnector == null)
        {
            return;
        }
        kConnector.Report((int)type, condition, stackTrace);
    }

    void Update()
    {
        ValtaNix.ErrorCollector.Connector kConnector = ValtaNix.ErrorCollector.Connector.Instance;
        if (kConnector == null)
        {
            return;
        }
        kConnector.SendUpdate();
        kConnector.RecvUpdate();
    }
}
