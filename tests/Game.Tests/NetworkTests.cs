using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using PROTOCOL;
using Xunit;

public class NetworkTests
{
	public enum eKind : short { NONE = 0, CASTLE = 7 }

	public class INNER_INFO
	{
		public int i32Level;
		public eKind Kind;
	}

	public class TYPE_HEADER
	{
		public short i16Type;
	}

	public class TEST_PACKET
	{
		public long i64UID;
		public bool bFlag;
		public byte ui8Key;
		public float fRate;
		public char[] szName = new char[8];
		public INNER_INFO[] Infos = new INNER_INFO[2];
		public int[] Counts = null;
		public string Message;
	}

	static TEST_PACKET MakePacket()
	{
		TEST_PACKET p = new TEST_PACKET();
		p.i64UID = 1234567890123L;
		p.bFlag = true;
		p.ui8Key = 200;
		p.fRate = 1.5f;
		p.szName = "a name that is longer than eight".ToCharArray();
		p.Infos[1] = new INNER_INFO { i32Level = 3, Kind = eKind.CASTLE };
		p.Counts = new[] { 4, 5, 6 };
		p.Message = "hello";
		return p;
	}

	static void AssertSame(TEST_PACKET sent, TEST_PACKET got)
	{
		Assert.Equal(sent.i64UID, got.i64UID);
		Assert.True(got.bFlag);
		Assert.Equal(200, got.ui8Key);
		Assert.Equal(1.5f, got.fRate);
		// A longer value is cut to the field's wire length.
		Assert.Equal("a name t", new string(got.szName));
		// A missing element travels as zeros.
		Assert.Equal(0, got.Infos[0].i32Level);
		Assert.Equal(3, got.Infos[1].i32Level);
		Assert.Equal(eKind.CASTLE, got.Infos[1].Kind);
		Assert.Equal(new[] { 4, 5, 6 }, got.Counts);
		Assert.Equal("hello", got.Message);
	}

	[Fact]
	public void WrittenPacketsReadBackInOrderAndReadingPastTheEndGivesNull()
	{
		Simulator.HuntRecord record = new Simulator.HuntRecord { killer_unit_uid = 9, dead_unit_level = 2, record_time = 12.25 };
		NkSerializePacket writer = new NkSerializePacket();
		writer.PutPacket(MakePacket());
		writer.PutPacket(record);
		byte[] body = writer.ToArray();

		byte[] buffer = new byte[body.Length + 3];
		Buffer.BlockCopy(body, 0, buffer, 3, body.Length);
		NkDeserializePacket reader = new NkDeserializePacket(buffer, 3);
		// The reader keeps its own bytes: the receive buffer may be reused at once.
		Array.Clear(buffer, 0, buffer.Length);

		AssertSame(MakePacket(), reader.GetPacket<TEST_PACKET>());
		Simulator.HuntRecord back = reader.GetPacket<Simulator.HuntRecord>();
		Assert.Equal(9, back.killer_unit_uid);
		Assert.Equal(2, back.dead_unit_level);
		Assert.Equal(12.25, back.record_time);
		Assert.Equal(body.Length, reader.TotalReadByte);

		Assert.Null(reader.GetPacket<Simulator.HuntRecord>());
		Assert.Null(reader.GetPacket<TYPE_HEADER>());
		Assert.Equal(body.Length, reader.TotalReadByte);
	}

	[Fact]
	public void PacketsTravelThroughSendPacketAndBaseNetGameOverLoopbackWithTheirKeys()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		try
		{
			Assert.True(BaseNet_Game.GetInstance().ConnectGameServer("127.0.0.1", port));
			using TcpClient server = listener.AcceptTcpClient();
			NetworkStream stream = server.GetStream();
			Assert.True(SendPacket.GetInstance().isConnected);

			// Client to server, enciphered with the send keys.
			NkPacketCipher serverRecv = new NkPacketCipher();
			serverRecv.SetKey(11, 3, false);
			SendPacket.GetInstance().SetEncryptKey(11, 3, false);
			Assert.True(SendPacket.GetInstance().SendObject(321, MakePacket()));
			byte[] header = ReadBytes(stream, NkPacketFormat.HEADER_SIZE);
			Assert.True(NkPacketFormat.ReadHeader(header, 0, out int size, out int id));
			Assert.Equal(321, id);
			byte[] body = ReadBytes(stream, size - NkPacketFormat.HEADER_SIZE);
			serverRecv.Apply(body, 0, body.Length);
			AssertSame(MakePacket(), new NkDeserializePacket(body, 0).GetPacket<TEST_PACKET>());

			// Server to client: the first packet plain, the next two under chained keys.
			NkPacketCipher serverSend = new NkPacketCipher();
			byte[] first = NkPacketFormat.MakePacket(5, new TYPE_HEADER { i16Type = 77 });
			stream.Write(first, 0, first.Length);
			serverSend.SetKey(42, 9, true);
			for (int i = 0; i < 2; ++i)
			{
				byte[] next = NkPacketFormat.MakePacket(6 + i, MakePacket());
				serverSend.Apply(next, NkPacketFormat.HEADER_SIZE, next.Length - NkPacketFormat.HEADER_SIZE);
				stream.Write(next, 0, next.Length);
			}

			int received = 0;
			DateTime until = DateTime.UtcNow.AddSeconds(10);
			while (received < 3 && DateTime.UtcNow < until)
			{
				BaseNet_Game.GetInstance().Dispatch((buffer, index, packetID) =>
				{
					NkDeserializePacket packet = new NkDeserializePacket(buffer, index);
					if (received == 0)
					{
						Assert.Equal(5, packetID);
						Assert.Equal(77, packet.GetPacket<TYPE_HEADER>().i16Type);
						// As GS_ENCRYPTKEY_NFY does: the keys apply from the next packet on.
						BaseNet_Game.GetInstance().SetDecryptKey(42, 9, true);
					}
					else
					{
						Assert.Equal(5 + received, packetID);
						AssertSame(MakePacket(), packet.GetPacket<TEST_PACKET>());
					}
					++received;
					return packet.TotalReadByte;
				});
				Thread.Sleep(10);
			}
			Assert.Equal(3, received);

			// The server going away shows as no connection, and sending then fails.
			server.Close();
			until = DateTime.UtcNow.AddSeconds(10);
			while (SendPacket.GetInstance().isConnected && DateTime.UtcNow < until)
			{
				Thread.Sleep(10);
			}
			Assert.False(SendPacket.GetInstance().isConnected);
			Assert.False(SendPacket.GetInstance().SendObject(321, MakePacket()));
		}
		finally
		{
			BaseNet_Game.GetInstance().Quit();
			listener.Stop();
		}
	}

	[Fact]
	public void ConnectingWhereNoServerListensFails()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();

		Assert.False(BaseNet_Game.GetInstance().ConnectGameServer("127.0.0.1", port));
		Assert.False(SendPacket.GetInstance().isConnected);
	}

	static byte[] ReadBytes(NetworkStream stream, int count)
	{
		byte[] buffer = new byte[count];
		int offset = 0;
		while (offset < count)
		{
			int read = stream.Read(buffer, offset, count - offset);
			Assert.True(read > 0);
			offset += read;
		}
		return buffer;
	}
}
