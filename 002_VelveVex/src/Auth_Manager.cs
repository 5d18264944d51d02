/*
 * Owns the lifetime of the auth connection. The instance is created on first access on its own
 * GameObject, which is kept across scene loads. Init starts the Connector with a new AuthHandler,
 * and each frame Update pumps received messages and then outgoing ones.
 */
using ValtaNix.AuthServer;
using UnityEngine;

public class Auth_Manager : MonoBehaviour {
    private static Auth_Manager Inst = null;
    /// <summary>
    /// Creates the component on first access, and later accesses return that same instance.
    /// </summary>
    public static Auth_Manager Instance
    {
        get
        {
            if (Inst == null)
            {
                m_GameObj = new GameObject("Auth_Manager");
                Inst = m_GameObj.AddComponent<Auth_Manager>();

                DontDestroyOnLoad(m_GameObj);
            }
            return Inst;
        }
    }// Instance End.

    private static GameObject m_GameObj = null;

    // Use this for initialization
    void Awake()
    {
    }

    public bool Init(string serverName, string serverType, string localRoot,
        string urlRoot)
    {
        // Each call hands the Connector a fresh AuthHandler, which then receives the server's
        // replies.
        return Connector.Start(serverName, serverType, new AuthHandler(),
            localRoot, urlRoot, false, false, true);
    }

    // Update is called once per frame
    void Update()
    {
        if (Connector.Instance != null)
        {
            Connector.Instance.RecvUpdate();
            Connector.Instance.SendUpdate();
        }
    }

} // class end
