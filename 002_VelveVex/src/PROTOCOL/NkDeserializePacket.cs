namespace PROTOCOL
{
    /// <summary>
    /// Reads packets one after another from a packet body, in the wire format of NkPacketFormat.
    /// It keeps its own copy of the bytes from index on, so it may be read long after the receive
    /// buffer it came from is reused (GlobalFunc.battle_packet is read frames later).
    /// </summary>
    public class NkDeserializePacket
    {
        private NkPacketFormat.Reader m_kReader;

        public NkDeserializePacket(byte[] buffer, int index)
        {
            int length = buffer.Length - index;
            byte[] copy = new byte[length];
            System.Buffer.BlockCopy(buffer, index, copy, 0, length);

            m_kReader = new NkPacketFormat.Reader();
            m_kReader.Buffer = copy;
            m_kReader.Position = 0;
        }

        /// <summary>
        /// Bytes read so far by GetPacket.
        /// </summary>
        public int TotalReadByte
        {
            get { return m_kReader.Position; }
        }

        /// <summary>
        /// The next T, read from T's public fields in declaration order; null (and nothing read)
        /// when the bytes left do not hold a whole T.
        /// </summary>
        public T GetPacket<T>()
        {
            int start = m_kReader.Position;
            try
            {
                return (T)NkPacketFormat.ReadObject(m_kReader, typeof(T), null);
            }
            catch (NkPacketFormat.EndOfPacketException)
            {
                m_kReader.Position = start;
                return default(T);
            }
        }
    }
}
