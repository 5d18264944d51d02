namespace PROTOCOL
{
    /// <summary>
    /// The two-byte-key cipher of one direction of a game connection. Each body byte is XORed with
    /// a key byte that starts at key1 and grows by key2 after every byte; headers stay plain so the
    /// stream can be cut into packets. With bChain the key byte runs on from packet to packet, so
    /// both ends must cipher the same packets in the same order; without it every packet starts
    /// again at key1. XOR makes the same call encrypt and decrypt. No keys, no change.
    /// </summary>
    public class NkPacketCipher
    {
        private bool m_bActive;
        private byte m_byKey1;
        private byte m_byKey2;
        private bool m_bChain;
        private byte m_byCurrent;

        public void SetKey(byte key1, byte key2, bool bChain)
        {
            m_bActive = true;
            m_byKey1 = key1;
            m_byKey2 = key2;
            m_bChain = bChain;
            m_byCurrent = key1;
        }

        public void Clear()
        {
            m_bActive = false;
            m_byKey1 = 0;
            m_byKey2 = 0;
            m_bChain = false;
            m_byCurrent = 0;
        }

        public bool IsActive
        {
            get { return m_bActive; }
        }

        public void Apply(byte[] buffer, int offset, int count)
        {
            if (!m_bActive)
            {
                return;
            }

            byte key = m_bChain ? m_byCurrent : m_byKey1;
            for (int i = offset; i < offset + count; ++i)
            {
                buffer[i] ^= key;
                key = (byte)(key + m_byKey2);
            }
            if (m_bChain)
            {
                m_byCurrent = key;
            }
        }
    }
}
