using System.IO;

namespace PROTOCOL
{
    /// <summary>
    /// Writes packets in the wire format of NkPacketFormat, one after another, the counterpart of
    /// NkDeserializePacket: what PutPacket writes, GetPacket of the same types reads back.
    /// </summary>
    public class NkSerializePacket
    {
        private MemoryStream m_kStream = new MemoryStream();
        private BinaryWriter m_kWriter;

        public NkSerializePacket()
        {
            m_kWriter = new BinaryWriter(m_kStream);
        }

        public int TotalWriteByte
        {
            get { return (int)m_kStream.Length; }
        }

        public void PutPacket(object packet)
        {
            NkPacketFormat.WriteObject(m_kWriter, packet.GetType(), packet);
            m_kWriter.Flush();
        }

        public byte[] ToArray()
        {
            m_kWriter.Flush();
            return m_kStream.ToArray();
        }
    }
}
