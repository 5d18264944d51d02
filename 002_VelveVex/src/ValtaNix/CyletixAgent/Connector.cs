using ValtaNix.CyletixAgent.PROTOCOL;

namespace ValtaNix.CyletixAgent
{
    /// <summary>
    /// The client of the publisher agent: verifies the publisher's login token. Start makes the one
    /// instance, which posts its requests to {urlRoot}/{serverType} and hands each CN_* reply to the
    /// CyletixAgentHandler it was started with; with no agent at that address, each request ends
    /// in the handler's Occur_PacketError.
    /// </summary>
    public class Connector : NServerConnector
    {
        /// <summary>
        /// Packet ids of the agent protocol: requests from 1, replies from 101.
        /// </summary>
        public enum ePACKET_ID
        {
            VERIFY_NPA_TOKEN_REQ = 1,

            VERIFY_NPA_TOKEN_ACK = 101,
            PLAYLOCK_REWARD_ACK = 102,
        }

        public class VERIFY_NPA_TOKEN_REQ
        {
            public long npSN;
            public string npToken;
        }

        private static Connector s_kInstance = null;

        public static Connector Instance
        {
            get { return s_kInstance; }
        }

        private CyletixAgentHandler m_kHandler;

        private Connector(string serverName, string serverType, string urlRoot, CyletixAgentHandler handler)
            : base(serverName, serverType, urlRoot)
        {
            m_kHandler = handler;
        }

        /// <summary>
        /// Replaces any running instance with one that talks to urlRoot. localRoot and the three
        /// switches are the library's options for a local cache and its own transports; this
        /// connector has no use for them. False when urlRoot is not an http address.
        /// </summary>
        public static bool Start(string serverName, string serverType, CyletixAgentHandler handler, string localRoot,
            string urlRoot, bool bOption1, bool bOption2, bool bOption3)
        {
            string message;
            if (!CheckUrl(urlRoot, out message))
            {
                UnityEngine.Debug.LogError(message);
                return false;
            }
            Release();
            s_kInstance = new Connector(serverName, serverType, urlRoot, handler);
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

        public void NPA_Verify_Token_REQ(long npSN, string npToken)
        {
            VERIFY_NPA_TOKEN_REQ kReq = new VERIFY_NPA_TOKEN_REQ();
            kReq.npSN = npSN;
            kReq.npToken = npToken;
            Request((int)ePACKET_ID.VERIFY_NPA_TOKEN_REQ, kReq);
        }

        protected override bool OnPacket(int packetID, global::PROTOCOL.NkDeserializePacket packet)
        {
            switch ((ePACKET_ID)packetID)
            {
                case ePACKET_ID.VERIFY_NPA_TOKEN_ACK:
                    {
                        CN_VERIFY_NPA_TOKEN_ACK kAck = packet.GetPacket<CN_VERIFY_NPA_TOKEN_ACK>();
                        if (kAck == null) return false;
                        m_kHandler.OnNPA_Verify_Token_REQ(kAck);
                        return true;
                    }
                case ePACKET_ID.PLAYLOCK_REWARD_ACK:
                    {
                        CN_PLAYLOCK_REWARD_ACK kAck = packet.GetPacket<CN_PLAYLOCK_REWARD_ACK>();
                        if (kAck == null) return false;
                        m_kHandler.OnPlaylock_Reward_REQ(kAck);
                        return true;
                    }
            }
            return false;
        }

        protected override void OnFailure(eFailure failure, string message)
        {
            UnityEngine.Debug.LogWarning(message);
            m_kHandler.Occur_PacketError((PACKETERRORTYPE)failure);
        }
    }
}
