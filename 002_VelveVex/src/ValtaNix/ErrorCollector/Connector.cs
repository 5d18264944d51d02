using ValtaNix.ErrorCollector.PROTOCOL;

namespace ValtaNix.ErrorCollector
{
    /// <summary>
    /// The client of the error collector: posts each error report to {urlRoot}/{serverType}, the
    /// reports tagged with the player and the build. The collector answers nothing; a report that
    /// cannot be delivered goes to the ErrorCollectorHandler the connector was started with, and
    /// from then on this instance reports nothing more, so errors about an unreachable collector
    /// never feed more reports to it.
    /// </summary>
    public class Connector : NServerConnector
    {
        /// <summary>
        /// Packet ids of the collector protocol.
        /// </summary>
        public enum ePACKET_ID
        {
            ERROR_REPORT_REQ = 1,
        }

        public class ERROR_REPORT_REQ
        {
            public long userSN;
            public int platformType;
            public int loginTryType;
            public string version;
            public int logType;
            public string condition;
            public string stackTrace;
        }

        private static Connector s_kInstance = null;

        public static Connector Instance
        {
            get { return s_kInstance; }
        }

        private ErrorCollectorHandler m_kHandler;
        private long m_i64UserSN;
        private int m_i32PlatformType;
        private int m_i32LoginTryType;
        private string m_strVersion;
        private bool m_bFailed = false;

        private Connector(string serverName, string serverType, string urlRoot, ErrorCollectorHandler handler)
            : base(serverName, serverType, urlRoot)
        {
            m_kHandler = handler;
        }

        /// <summary>
        /// Replaces any running instance with one that reports to urlRoot for this player and
        /// build; false when urlRoot is not an http address.
        /// </summary>
        public static bool Start(string serverName, string serverType, ErrorCollectorHandler handler, string urlRoot,
            long userSN, int platformType, int loginTryType, string version)
        {
            string message;
            if (!CheckUrl(urlRoot, out message))
            {
                UnityEngine.Debug.LogWarning(message);
                return false;
            }
            Release();
            s_kInstance = new Connector(serverName, serverType, urlRoot, handler);
            s_kInstance.m_i64UserSN = userSN;
            s_kInstance.m_i32PlatformType = platformType;
            s_kInstance.m_i32LoginTryType = loginTryType;
            s_kInstance.m_strVersion = version;
            return true;
        }

        public static void Release()
        {
            if (s_kInstance != null)
            {
                s_kInstance.Close();
                s_kInstance = null;
            }
        }

        public void Report(int logType, string condition, string stackTrace)
        {
            if (m_bFailed)
            {
                return;
            }
            ERROR_REPORT_REQ kReq = new ERROR_REPORT_REQ();
            kReq.userSN = m_i64UserSN;
            kReq.platformType = m_i32PlatformType;
            kReq.loginTryType = m_i32LoginTryType;
            kReq.version = m_strVersion;
            kReq.logType = logType;
            kReq.condition = condition;
            kReq.stackTrace = stackTrace;
            Request((int)ePACKET_ID.ERROR_REPORT_REQ, kReq);
        }

        protected override bool OnPacket(int packetID, global::PROTOCOL.NkDeserializePacket packet)
        {
            // The collector sends no packets back.
            return false;
        }

        protected override void OnFailure(eFailure failure, string message)
        {
            m_bFailed = true;
            UnityEngine.Debug.LogWarning(message);
            m_kHandler.Occur_PacketError((PACKETERRORTYPE)failure);
        }
    }
}
