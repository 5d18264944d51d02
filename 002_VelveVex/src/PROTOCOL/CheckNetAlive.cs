using UnityEngine;

namespace PROTOCOL
{
    /// <summary>
    /// Watches that the game server still answers while runCheck is set (from a server move's
    /// connect until the PvP game starts): every CHECK_INTERVAL seconds it asks for a keep-alive
    /// reply (GS_KEEP_ALIVE_REQ, answered by GS_KEEP_ALIVE_ACK). A request left unanswered for
    /// NO_REPLY_LIMIT seconds means the connection is dead: it is closed, so the game's disconnect
    /// handling sees it gone, and the check stops.
    /// </summary>
    public class CheckNetAlive : MonoBehaviour
    {
        public const float CHECK_INTERVAL = 5f;
        public const float NO_REPLY_LIMIT = 15f;

        private static CheckNetAlive Inst = null;
        private static GameObject m_GameObj = null;

        public static CheckNetAlive Instance
        {
            get
            {
                if (Inst == null)
                {
                    m_GameObj = new GameObject("CheckNetAlive");
                    Inst = m_GameObj.AddComponent<CheckNetAlive>();
                    DontDestroyOnLoad(m_GameObj);
                }
                return Inst;
            }
        }

        private bool m_bRunCheck = false;
        private float m_fLastRequest = 0f;
        // When the oldest unanswered request went out; below 0 when none is unanswered.
        private float m_fWaitingSince = -1f;

        public bool runCheck
        {
            get { return m_bRunCheck; }
            set
            {
                m_bRunCheck = value;
                m_fLastRequest = Time.realtimeSinceStartup;
                m_fWaitingSince = -1f;
            }
        }

        public void SetNetAliveResponse()
        {
            m_fWaitingSince = -1f;
        }

        void Update()
        {
            if (!m_bRunCheck || !SendPacket.GetInstance().isConnected)
            {
                return;
            }

            float now = Time.realtimeSinceStartup;
            if (m_fWaitingSince >= 0f && now - m_fWaitingSince > NO_REPLY_LIMIT)
            {
                Debug.LogWarning("CheckNetAlive : no keep-alive reply for " + NO_REPLY_LIMIT + "s, the connection is closed");
                m_bRunCheck = false;
                m_fWaitingSince = -1f;
                BaseNet_Game.GetInstance().Quit();
                return;
            }

            if (now - m_fLastRequest >= CHECK_INTERVAL)
            {
                m_fLastRequest = now;
                if (m_fWaitingSince < 0f)
                {
                    m_fWaitingSince = now;
                }
                NrTSingleton<KeepAliveSender>.Instance.SendKeepAliveReq();
            }
        }
    }
}
