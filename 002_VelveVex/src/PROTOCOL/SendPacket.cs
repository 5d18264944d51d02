namespace PROTOCOL
{
    /// <summary>
    /// Sends packets to the game server over BaseNet_Game's connection: the packet's fields in the
    /// NkPacketFormat wire format behind a header with its size and id, the body enciphered with the
    /// send keys once GS_ENCRYPTKEY_NFY has brought them.
    /// </summary>
    public class SendPacket
    {
        private static SendPacket s_kInstance = null;
        private static readonly object s_kLock = new object();

        public static SendPacket GetInstance()
        {
            lock (s_kLock)
            {
                if (s_kInstance == null)
                {
                    s_kInstance = new SendPacket();
                }
                return s_kInstance;
            }
        }

        // Sent by the game on its own: the keep-alives, the ping and the guild news poll.
        private static readonly System.Collections.Generic.HashSet<int> s_kPeriodic = new System.Collections.Generic.HashSet<int>
        {
            (int)GAME.ID.ePACKET_ID.GS_KEEP_ALIVE_NFY, (int)GAME.ID.ePACKET_ID.GS_KEEP_ALIVE_REQ, (int)GAME.ID.ePACKET_ID.GS_PING_REQ, (int)GAME.ID.ePACKET_ID.GS_NEWGUILD_NEWS_LIST_GET_REQ,
        };

        private NkPacketCipher m_kEncrypt = new NkPacketCipher();
        private readonly object m_kSendLock = new object();

        private SendPacket()
        {
        }

        public bool isConnected
        {
            get { return BaseNet_Game.GetInstance().IsConnected; }
        }

        public void SetEncryptKey(byte key1, byte key2, bool bChain)
        {
            lock (m_kSendLock)
            {
                m_kEncrypt.SetKey(key1, key2, bChain);
            }
        }

        internal void ClearEncryptKey()
        {
            lock (m_kSendLock)
            {
                m_kEncrypt.Clear();
            }
        }

        public bool SendObject(PROTOCOL.GAME.ID.ePACKET_ID packetID, object packet)
        {
            return SendObject((int)packetID, packet);
        }

        /// <summary>
        /// Sends packet under the id; false when there is no connection to send on.
        /// </summary>
        public bool SendObject(int packetID, object packet)
        {
            // A request is the player's activity (IdleTimeChecker), unless it is the game's own
            // periodic traffic.
            if (!s_kPeriodic.Contains(packetID))
                NrTSingleton<IdleTimeChecker>.Instance.Reset();
            byte[] data = NkPacketFormat.MakePacket(packetID, packet);
            lock (m_kSendLock)
            {
                // Enciphered and written under one lock, so chained keys follow the wire order.
                m_kEncrypt.Apply(data, NkPacketFormat.HEADER_SIZE, data.Length - NkPacketFormat.HEADER_SIZE);
                return BaseNet_Game.GetInstance().Send(data);
            }
        }
    }
}
