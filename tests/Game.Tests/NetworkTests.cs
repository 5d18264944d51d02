/*
 * Tests the game's packet layer: a serializer round trip, then loopback connections where each
 * test plays the server itself with NkPacketFormat and NkPacketCipher, and finally the auth
 * connector over HTTP. A network test opens a TcpListener on port 0, connects the BaseNet_Game
 * singleton to it, accepts the client, and writes or reads framed packets whose body after the
 * header may be ciphered. SendPacket reports the same connection's state, so its isConnected and
 * SendObject show what the client sees. Because the singletons outlive a test, each finally block
 * calls Quit and turns off any flag the test turned on.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using PROTOCOL;
using ValtaNix.AuthServer;
using ValtaNix.AuthServer.PROTOCOL;
using Xunit;

public class NetworkTests
{
	/// <summary>
	/// Backed by short so the round trip checks a non-int enum inside a nested class; CASTLE is 7
	/// so a zeroed read cannot pass as it.
	/// </summary>
	public enum eKind : short { NONE = 0, CASTLE = 7 }

	public class INNER_INFO
	{
		public int i32Level;
		public eKind Kind;
	}

	/// <summary>
	/// A body of one short, small enough to show that even a two-byte read past the end gives null.
	/// </summary>
	public class TYPE_HEADER
	{
		public short i16Type;
	}

	/// <summary>
	/// One field of each kind the serializer is tested on: integers, bool, byte, float, a fixed
	/// char array, an array of classes, an array with no initial length and a string.
	/// </summary>
	public class TEST_PACKET
	{
		public long i64UID;
		public bool bFlag;
		public byte ui8Key;
		public float fRate;
		/// <summary>
		/// The eight elements here are what the read gives back, so a longer value set before
		/// sending arrives cut to eight characters.
		/// </summary>
		public char[] szName = new char[8];
		public INNER_INFO[] Infos = new INNER_INFO[2];
		/// <summary>
		/// Starts null, yet the assertions expect all three values back, so this array's length
		/// comes from the data rather than from the initializer.
		/// </summary>
		public int[] Counts = null;
		public string Message;
	}

	/// <summary>
	/// Builds a fresh packet each call, so the expected values in AssertSame never share arrays
	/// with the packet that was sent.
	/// </summary>
	static TEST_PACKET MakePacket()
	{
		TEST_PACKET p = new TEST_PACKET();
		p.i64UID = 1234567890123L;
		p.bFlag = true;
		p.ui8Key = 200;
		p.fRate = 1.5f;
		// Thirty-two characters against the field's eight; AssertSame expects only "a name t".
		p.szName = "a name that is longer than eight".ToCharArray();
		// Infos[0] is left null; AssertSame expects it back as an element with level 0.
		p.Infos[1] = new INNER_INFO { i32Level = 3, Kind = eKind.CASTLE };
		p.Counts = new[] { 4, 5, 6 };
		p.Message = "hello";
		return p;
	}

	/// <summary>
	/// Apart from the UID, the expected values are the constants MakePacket sets.
	/// </summary>
	static void AssertSame(TEST_PACKET sent, TEST_PACKET got)
	{
		Assert.Equal(sent.i64UID, got.i64UID);
		Assert.True(got.bFlag);
		// 200 is above 127, so a signed read of the byte would not give it back.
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
		// 12.25 is exact in binary, so the double can be compared with Equal without tolerance.
		Simulator.HuntRecord record = new Simulator.HuntRecord { killer_unit_uid = 9, dead_unit_level = 2, record_time = 12.25 };
		NkSerializePacket writer = new NkSerializePacket();
		writer.PutPacket(MakePacket());
		writer.PutPacket(record);
		byte[] body = writer.ToArray();

		// Three spare bytes in front check that the reader starts at the index it is given.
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
		// The count is the body length, not body length plus three: TotalReadByte counts from the
		// start index.
		Assert.Equal(body.Length, reader.TotalReadByte);

		// Past the end both reads give null and the count stays where it was, so a reader can try
		// for more without a length check.
		Assert.Null(reader.GetPacket<Simulator.HuntRecord>());
		Assert.Null(reader.GetPacket<TYPE_HEADER>());
		Assert.Equal(body.Length, reader.TotalReadByte);
	}

	[Fact]
	public void PacketsTravelThroughSendPacketAndBaseNetGameOverLoopbackWithTheirKeys()
	{
		// Port 0 lets the system pick a free port, read back from LocalEndpoint.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		try
		{
			// The connect completes into the listener's backlog, so the accept that follows
			// returns this connection.
			Assert.True(BaseNet_Game.GetInstance().ConnectGameServer("127.0.0.1", port));
			using TcpClient server = listener.AcceptTcpClient();
			NetworkStream stream = server.GetStream();
			Assert.True(SendPacket.GetInstance().isConnected);

			// Client to server, enciphered with the send keys.
			NkPacketCipher serverRecv = new NkPacketCipher();
			// The server's receive cipher takes the same keys and unchained mode as the client's
			// send keys.
			serverRecv.SetKey(11, 3, false);
			SendPacket.GetInstance().SetEncryptKey(11, 3, false);
			Assert.True(SendPacket.GetInstance().SendObject(321, MakePacket()));
			// The size in the header includes the header, so the body is the size less
			// HEADER_SIZE; for example a size of HEADER_SIZE + 40 leaves 40 body bytes.
			byte[] head = ReadBytes(stream, NkPacketFormat.HEADER_SIZE);
			Assert.True(NkPacketFormat.ReadHeader(head, 0, out int size, out int id));
			Assert.Equal(321, id);
			byte[] body = ReadBytes(stream, size - NkPacketFormat.HEADER_SIZE);
			// Only the body is ciphered; Apply with the matching keys turns it back in place.
			serverRecv.Apply(body, 0, body.Length);
			// The header was read separately, so the body starts at index 0.
			AssertSame(MakePacket(), new NkDeserializePacket(body, 0).GetPacket<TEST_PACKET>());

			// Server to client: the first packet plain, the next two under chained keys.
			NkPacketCipher serverSend = new NkPacketCipher();
			// The first packet is written unciphered, as the client has no keys yet.
			byte[] first = NkPacketFormat.MakePacket(5, new TYPE_HEADER { i16Type = 77 });
			stream.Write(first, 0, first.Length);
			// One chained cipher is applied to both packets in send order, so the client must
			// decipher them in that same order.
			serverSend.SetKey(42, 9, true);
			for (int i = 0; i < 2; ++i)
			{
				byte[] next = NkPacketFormat.MakePacket(6 + i, MakePacket());
				// Ciphering starts after the header, so the client can read size and id before
				// deciphering.
				serverSend.Apply(next, NkPacketFormat.HEADER_SIZE, next.Length - NkPacketFormat.HEADER_SIZE);
				stream.Write(next, 0, next.Length);
			}

			int received = 0;
			DateTime until = DateTime.UtcNow.AddSeconds(10);
			// Poll for up to ten seconds, since the three packets may arrive over several reads.
			while (received < 3 && DateTime.UtcNow < until)
			{
				// The callback gets the buffer, the index of the body and the header, and returns
				// how many body bytes it read.
				BaseNet_Game.GetInstance().Dispatch((buffer, index, header) =>
				{
					int packetID = header.type;
					NkDeserializePacket packet = new NkDeserializePacket(buffer, index);
					// received counts handled packets; 0 is the plain one, which must come first.
					if (received == 0)
					{
						Assert.Equal(5, packetID);
						Assert.Equal(77, packet.GetPacket<TYPE_HEADER>().i16Type);
						// As GS_ENCRYPTKEY_NFY does: the keys apply from the next packet on.
						BaseNet_Game.GetInstance().SetDecryptKey(42, 9, true);
					}
					else
					{
						// Ids 6 and 7 for the second and third, matching 6 + i at sending.
						Assert.Equal(5 + received, packetID);
						AssertSame(MakePacket(), packet.GetPacket<TEST_PACKET>());
					}
					++received;
					// TotalReadByte is exactly the body read by GetPacket.
					return packet.TotalReadByte;
				});
				Thread.Sleep(10);
			}
			Assert.Equal(3, received);

			// The server going away shows as no connection, and sending then fails.
			server.Close();
			// Closing is seen only after the client notices it, so wait up to ten seconds.
			until = DateTime.UtcNow.AddSeconds(10);
			while (SendPacket.GetInstance().isConnected && DateTime.UtcNow < until)
			{
				Thread.Sleep(10);
			}
			Assert.False(SendPacket.GetInstance().isConnected);
			// With no connection, sending reports failure instead of queueing.
			Assert.False(SendPacket.GetInstance().SendObject(321, MakePacket()));
		}
		finally
		{
			// In finally so the shared client is disconnected for the next test even after a
			// failed assert.
			BaseNet_Game.GetInstance().Quit();
			listener.Stop();
		}
	}

	[Fact]
	public void APacketFromTheServerReachesItsHandlerInTheFramesMainUpdate()
	{
		// The game started as the host starts it: MainFramework.Awake registers the handlers, and the
		// message box the handler opens has the interface root.
		GameHarness.StartGame();
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		try
		{
			Assert.True(BaseNet_Game.GetInstance().ConnectGameServer("127.0.0.1", port));
			using TcpClient server = listener.AcceptTcpClient();
			NetworkStream stream = server.GetStream();

			// The account logged in elsewhere: the handler tells the user and closes the connection.
			byte[] packet = NkPacketFormat.MakePacket((int)PROTOCOL.GAME.ID.ePACKET_ID.GS_USER_OVERLAP_DISCON_NFY, new PROTOCOL.GAME.GS_USER_OVERLAP_DISCON_NFY { uid = 5 });
			stream.Write(packet, 0, packet.Length);
			// Received, but not handled until the main thread's frame asks.
			Thread.Sleep(200);
			// Still connected after 200 ms: the handler, which closes the connection, has not run
			// without a main update.
			Assert.True(SendPacket.GetInstance().isConnected);

			DateTime until = DateTime.UtcNow.AddSeconds(10);
			while (SendPacket.GetInstance().isConnected && DateTime.UtcNow < until)
			{
				// Each MainUpdate gives queued packets to their handlers, so this loop is what
				// runs the disconnect.
				NrUpdateProcessor.Instance.MainUpdate();
				Thread.Sleep(10);
			}
			Assert.False(SendPacket.GetInstance().isConnected);
			// Read returns 0 once the client has closed its end; the timeout turns a hang into a
			// failure.
			stream.ReadTimeout = 10000;
			Assert.Equal(0, stream.Read(new byte[1], 0, 1));
		}
		finally
		{
			BaseNet_Game.GetInstance().Quit();
			listener.Stop();
		}
	}

	[Fact]
	public void TheServersKeysCipherTheLoginRequestTheKeepAliveRequestAndItsReply()
	{
		GameHarness.StartGame();
		// As the auth server's login reply leaves them.
		NrTSingleton<LoginStageWorker>.Instance.SetUserLoginID("player01");
		NrTSingleton<LoginStageWorker>.Instance.SetUserSN("8801");
		List<string> log = new List<string>();
		// The callback and the check below both lock the list, so a line added during the check is
		// not missed.
		UnityEngine.Application.RegisterLogCallback((text, stack, type) => { lock (log) log.Add(text); });
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		try
		{
			Assert.True(BaseNet_Game.GetInstance().ConnectGameServer("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port));
			using TcpClient server = listener.AcceptTcpClient();
			NetworkStream stream = server.GetStream();
			stream.ReadTimeout = 10000;

			// The server's first packet, plain: the keys of both directions and the server's clock.
			byte[] keys = GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_ENCRYPTKEY_NFY,
				new PROTOCOL.GAME.GS_ENCRYPTKEY_NFY { ui8Key1_send = 11, ui8Key2_send = 3, ui8Key1_recv = 42, ui8Key2_recv = 9, serverTime = 1000 });
			stream.Write(keys, 0, keys.Length);
			NkPacketCipher serverRecv = new NkPacketCipher();
			// Unchained, matching how client-to-server ciphers are keyed throughout these tests.
			serverRecv.SetKey(11, 3, false);
			// The login request is the first packet the client sends after the keys.
			PROTOCOL.GAME.GS_LOGIN_REQ login = GameHarness.Expect(server, PROTOCOL.GAME.ID.ePACKET_ID.GS_LOGIN_REQ, serverRecv).GetPacket<PROTOCOL.GAME.GS_LOGIN_REQ>();
			// The ID field is a char array padded with '\0', trimmed before comparing.
			Assert.Equal("player01", new string(login.ID).TrimEnd('\0'));
			Assert.Equal(8801, login.UserSN);
			Assert.Equal(1, login.PlatformType);

			// The keep-alive check, as a server move's connect turns it on: a request every
			// CHECK_INTERVAL seconds of frames.
			CheckNetAlive.Instance.runCheck = true;
			// The same server receive cipher is reused, in the order the client sent.
			GameHarness.Expect(server, PROTOCOL.GAME.ID.ePACKET_ID.GS_KEEP_ALIVE_REQ, serverRecv);

			// The reply under the receive key, the first packet that key ciphers.
			NkPacketCipher serverSend = new NkPacketCipher();
			// Chained with the receive keys of the key packet.
			serverSend.SetKey(42, 9, true);
			byte[] ack = GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_KEEP_ALIVE_ACK, new PROTOCOL.GAME.GS_KEEP_ALIVE_ACK { dummy = 4321 });
			serverSend.Apply(ack, NkPacketFormat.HEADER_SIZE, ack.Length - NkPacketFormat.HEADER_SIZE);
			stream.Write(ack, 0, ack.Length);
			// The handler's log line is the only place the deciphered value shows; MainFramework
			// keeps the game's log on only for master-level players.
			NDebug.EnableNormal = true;
			Func<bool> understood = () => { lock (log) return log.Contains("GS_KEEP_ALIVE_ACK 4321"); };
			// Up to 100 frames, stopping as soon as the handler's log line shows.
			GameHarness.RunFrames(100, understood);
			Assert.True(understood());
		}
		finally
		{
			// Everything the test switched on is switched off, so later tests start with no log
			// callback, no keep-alive check and no connection.
			UnityEngine.Application.RegisterLogCallback(null);
			NDebug.EnableNormal = false;
			CheckNetAlive.Instance.runCheck = false;
			NrTSingleton<KeepAliveSender>.Instance.SetActivity(false);
			BaseNet_Game.GetInstance().Quit();
			listener.Stop();
		}
	}

	[Fact]
	public void ADroppedConnectionLogsInAgainAtTheServerAndARefusedReloginEndsInTheFailureBoxAfterItsRetries()
	{
		GameHarness.GameServer server = GameHarness.Lobby();
		try
		{
			// The connection drops: the game comes back by itself with the key it logged in with,
			// and the server's relogin ends in the lobby.
			server.Connection.Dispose();
			server = Relogin();
			bool left = false;
			// left latches once the lobby is torn down, so the check only passes after the lobby
			// closed and opened again.
			Func<bool> lobby = () => { GameHarness.LobbyScene(); left |= LobbyStage.lobby == null; return left && GameHarness.LobbyMainOpen(); };
			GameHarness.RunFrames(300, lobby);
			Assert.True(lobby());
			Assert.True(BaseNet_Game.GetInstance().IsConnected);

			// The player's auth login elsewhere ends this session: each relogin is refused, until
			// the retries end in the failure box, whose button leads back to the login.
			GameHarness.s_standIn.NewAuthKey(NrTSingleton<CUser>.Instance.UID);
			// MAX_RETRY drops, each answered by a refused relogin, waiting for the client to see
			// the disconnect.
			for (int i = 0; i < CAutoRelogin.MAX_RETRY; ++i)
			{
				server.Connection.Dispose();
				server = Relogin();
				GameHarness.RunFrames(10, () => !BaseNet_Game.GetInstance().IsConnected);
			}
			// The player closes the notice of each refusal; the failure box comes after them.
			Func<string, MessageBoxDlg> box = name => UIFormManager.Instance.FindUIForm<MessageBoxDlg>(name);
			for (int i = 0; i < CAutoRelogin.MAX_RETRY; ++i)
			{
				// Each refusal's notice is clicked through its Yes button in turn.
				GameHarness.RunFrames(30, () => box("MessageBox_Type3")?.Visible == true);
				box("MessageBox_Type3").UIObject.transform.Find("Button_Yes").gameObject.SendMessage("OnClick");
			}
			Func<MessageBoxDlg> failure = () => box("MessageBox_Type2");
			GameHarness.RunFrames(150, () => failure()?.Visible == true);
			// After the retries the automatic relogin is no longer active.
			Assert.False(NrTSingleton<CAutoRelogin>.Instance.IsActivity());
			// No further connection comes within 90 waits, showing the game stopped retrying.
			Assert.Null(GameHarness.s_standIn.NextConnection(() => GameHarness.RunFrames(1, () => false), 90));
			failure().UIObject.transform.Find("Button_Yes").gameObject.SendMessage("OnClick");
			// The failure box's Yes leads to the login scene within 30 frames.
			GameHarness.RunFrames(30, () => Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.LOGIN);
			Assert.Equal(Teldetec.Framework.Stage.Scene.Type.LOGIN, Teldetec.Framework.Stage.Scene.CurScene);
		}
		finally
		{
			// server holds the latest connection, since each relogin replaced it.
			server.Dispose();
		}
	}

	/// <summary>The game's next connection to the stand-in, its login answered by the stand-in.</summary>
	static GameHarness.GameServer Relogin()
	{
		// Waits one frame at a time for the next connection, with 150 as the limit.
		StandIn.GameConnection connection = GameHarness.s_standIn.NextConnection(() => GameHarness.RunFrames(1, () => false), 150);
		Assert.NotNull(connection);
		GameHarness.GameServer server = new GameHarness.GameServer(connection);
		connection.Send(connection.LoginAnswers(server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_LOGIN_REQ).GetPacket<PROTOCOL.GAME.GS_LOGIN_REQ>()));
		return server;
	}

	[Fact]
	public void APvpBattleOnAnotherServerMovesTheGameToThatServerFromTheListAndLogsInThere()
	{
		GameHarness.StartGame();
		LoginStageWorker worker = NrTSingleton<LoginStageWorker>.Instance;
		worker.SetUserLoginID("player03");
		worker.SetUserSN("8803");
		// World 1 is the world of both servers in the list below.
		worker.SetRecentConnectWorldID(1);
		MainFramework main = UnityEngine.GameObject.Find("@MainFrameWork").GetComponent<MainFramework>();
		TcpListener login = new TcpListener(IPAddress.Loopback, 0);
		TcpListener dest = new TcpListener(IPAddress.Loopback, 0);
		login.Start();
		dest.Start();
		TcpClient first = null;
		TcpClient second = null;
		try
		{
			// The auth server's lists, as OnServerInfo keeps them: servers 1 and 2 of world 1.
			ValtaNix.NDataReader servers = new ValtaNix.NDataReader();
			// Tab-separated rows: server 1 on the login listener's port, server 2 on the
			// destination's, both in world 1.
			servers.LoadFrom("[List]\n1\t1\t127.0.0.1\t" + ((IPEndPoint)login.LocalEndpoint).Port + "\tY\n2\t1\t127.0.0.1\t" + ((IPEndPoint)dest.LocalEndpoint).Port + "\tY");
			main.serverSection = servers["List"];
			ValtaNix.NDataReader worlds = new ValtaNix.NDataReader();
			worlds.LoadFrom("[List]\n1\tWorld One\n2\tWorld Two");
			main.worldSection = worlds["List"];

			worker.SetConnectServer(1, "127.0.0.1", ((IPEndPoint)login.LocalEndpoint).Port);
			Assert.True(worker.ConnectServer());
			first = login.AcceptTcpClient();
			// Client-to-server keys 11 and 3, server-to-client keys 42 and 9.
			KeyAndReadLogin(first, 11, 3, 42, 9);

			// The battle is on server 2: the game leaves this server for it.
			WriteCiphered(first, Cipher(42, 9), GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_BATTLESTART_NFY,
				new PROTOCOL.GAME.GS_PVP_BATTLESTART_NFY { i16MoveChannelID = 2, i64ChiedUID = 88, i32RoomID = 5, byBattleType = 1 }));
			// A pending connection on the destination means the game dialed server 2, the channel
			// the battle notice named.
			GameHarness.RunFrames(300, () => dest.Pending());
			Assert.True(dest.Pending());
			second = dest.AcceptTcpClient();
			// The new connection gets its own keys, and its login shows the same player.
			PROTOCOL.GAME.GS_LOGIN_REQ relogin = KeyAndReadLogin(second, 21, 5, 52, 7);
			Assert.Equal("player03", new string(relogin.ID).TrimEnd('\0'));
			Assert.Equal(2, main.m_channel);
			// The key packet of the new server has arrived, so the move no longer waits for it.
			Assert.False(NrTSingleton<CMovingServer>.Instance.IsWaitintEncryptKey());
			// The keep-alive check the move turned on asks the new server.
			GameHarness.Expect(second, PROTOCOL.GAME.ID.ePACKET_ID.GS_KEEP_ALIVE_REQ, Cipher(21, 5, false));
			// The first connection is closed, after what the game sent there before the move.
			first.GetStream().ReadTimeout = 10000;
			// Reads until 0, draining what the game sent before the move; the end of stream shows
			// it closed the first connection.
			while (first.GetStream().Read(new byte[256], 0, 256) > 0) { }
		}
		finally
		{
			CheckNetAlive.Instance.runCheck = false;
			NrTSingleton<KeepAliveSender>.Instance.SetActivity(false);
			// Clears the moving flag the move set, so later tests do not see a move in progress.
			GlobalFunc.isMovingServer = false;
			BaseNet_Game.GetInstance().Quit();
			first?.Dispose();
			second?.Dispose();
			login.Stop();
			dest.Stop();
		}
	}

	/// <summary>The server's keys on a new connection, and the login request they cipher.</summary>
	static PROTOCOL.GAME.GS_LOGIN_REQ KeyAndReadLogin(TcpClient server, byte send1, byte send2, byte recv1, byte recv2)
	{
		// Same as the first key packet but without serverTime.
		byte[] keys = GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_ENCRYPTKEY_NFY,
			new PROTOCOL.GAME.GS_ENCRYPTKEY_NFY { ui8Key1_send = send1, ui8Key2_send = send2, ui8Key1_recv = recv1, ui8Key2_recv = recv2 });
		server.GetStream().Write(keys, 0, keys.Length);
		// The login is ciphered unchained with the send keys just given.
		return GameHarness.Expect(server, PROTOCOL.GAME.ID.ePACKET_ID.GS_LOGIN_REQ, Cipher(send1, send2, false)).GetPacket<PROTOCOL.GAME.GS_LOGIN_REQ>();
	}

	/// <summary>
	/// Chained unless told otherwise; these tests chain server-to-client ciphers and pass false for
	/// client-to-server ones.
	/// </summary>
	static NkPacketCipher Cipher(byte key1, byte key2, bool chain = true)
	{
		NkPacketCipher cipher = new NkPacketCipher();
		cipher.SetKey(key1, key2, chain);
		return cipher;
	}

	/// <summary>
	/// Ciphers the packet's body in place, so the caller's array is changed, then writes header and
	/// body.
	/// </summary>
	static void WriteCiphered(TcpClient server, NkPacketCipher cipher, byte[] packet)
	{
		cipher.Apply(packet, NkPacketFormat.HEADER_SIZE, packet.Length - NkPacketFormat.HEADER_SIZE);
		server.GetStream().Write(packet, 0, packet.Length);
	}

	[Fact]
	public void ConnectingWhereNoServerListensFails()
	{
		// Taking a free port and stopping the listener leaves a port where nothing listens.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();

		Assert.False(BaseNet_Game.GetInstance().ConnectGameServer("127.0.0.1", port));
		// A failed connect leaves SendPacket disconnected as well.
		Assert.False(SendPacket.GetInstance().isConnected);
	}

	/// <summary>
	/// Loops because Read may return fewer bytes than asked; a read of 0 means the stream closed
	/// and fails the test instead of looping.
	/// </summary>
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

	/// <summary>
	/// Records every reply and error in lists, so the test can check exactly what reached the
	/// handler.
	/// </summary>
	class RecordingAuthHandler : AuthServerHandler
	{
		public List<object> Replies = new List<object>();
		public List<PACKETERRORTYPE> Errors = new List<PACKETERRORTYPE>();
		public List<string> SettingErrors = new List<string>();

		public override void OnWebViewCheckGet(SU_Board_PGList_ACK packet) { Replies.Add(packet); }
		public override void OnLogin(SU_LOGIN_ACK packet) { Replies.Add(packet); }
		public override void OnServerInfo(SU_SERVERINFO_ACK packet) { Replies.Add(packet); }
		public override void OnPushTokenSet(SU_PushToken_Set_ACK packet) { Replies.Add(packet); }
		public override void OnOTP_AuthKey(SU_OTP_Auth_Set_ACK packet) { Replies.Add(packet); }
		public override void OnOTP_RegionSchool(SU_OTP_Region_School_Set_ACK packet) { Replies.Add(packet); }
		public override void Occur_PacketError(PACKETERRORTYPE type) { Errors.Add(type); }
		public override void Occur_SettingError(string msg) { SettingErrors.Add(msg); }
	}

	/// <summary>
	/// The test calls the connector's send and receive updates itself, as a frame loop would, until
	/// done or until 15 seconds pass.
	/// </summary>
	static void Pump(Func<bool> done)
	{
		DateTime until = DateTime.UtcNow.AddSeconds(15);
		while (!done() && DateTime.UtcNow < until)
		{
			Connector.Instance.SendUpdate();
			Connector.Instance.RecvUpdate();
			Thread.Sleep(10);
		}
	}

	[Fact]
	public void AuthConnectorPostsToItsAddressHandsRepliesToItsHandlerAndReportsAMissingServer()
	{
		RecordingAuthHandler handler = new RecordingAuthHandler();
		// An address that cannot be parsed makes Start fail with one setting error and no packet
		// error.
		Assert.False(Connector.Start("AuthServer", "Auth", handler, "", "not an address", false, false, true));
		Assert.Single(handler.SettingErrors);

		// A free port for the HTTP listener, found the same way as for TCP.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string root = "http://127.0.0.1:" + port + "/live";
		HttpListener server = new HttpListener();
		server.Prefixes.Add(root + "/");
		server.Start();
		try
		{
			// Serves one request on a task; an assert failing here fails the task, which the Wait
			// below reports.
			Task serve = Task.Run(() =>
			{
				HttpListenerContext context = server.GetContext();
				// The path is the root's path followed by the second Start argument.
				Assert.Equal("/live/Auth", context.Request.Url.AbsolutePath);
				MemoryStream body = new MemoryStream();
				context.Request.InputStream.CopyTo(body);
				byte[] request = body.ToArray();
				// The request body is framed like a game packet: header, then USER_REQ at
				// HEADER_SIZE.
				Assert.True(NkPacketFormat.ReadHeader(request, 0, out int size, out int id));
				Assert.Equal((int)Connector.ePACKET_ID.SERVERINFO_REQ, id);
				Connector.USER_REQ req = new NkDeserializePacket(request, NkPacketFormat.HEADER_SIZE).GetPacket<Connector.USER_REQ>();
				Assert.Equal(77, req.userSN);

				SU_SERVERINFO_ACK ack = new SU_SERVERINFO_ACK { serverListCount = 1, serverList = "1 1 127.0.0.1 4001" };
				byte[] reply = NkPacketFormat.MakePacket((int)Connector.ePACKET_ID.SERVERINFO_ACK, ack);
				context.Response.OutputStream.Write(reply, 0, reply.Length);
				context.Response.Close();
			});

			Assert.True(Connector.Start("AuthServer", "Auth", handler, "", root, false, false, true));
			// The user SN given here is the one the server side expects in USER_REQ.
			Connector.Instance.ServerInfo(77);
			Pump(() => handler.Replies.Count > 0 || handler.Errors.Count > 0);
			// Waiting on the task brings any server-side assert failure into the test.
			serve.Wait();
			SU_SERVERINFO_ACK got = Assert.IsType<SU_SERVERINFO_ACK>(Assert.Single(handler.Replies));
			Assert.Equal(1, got.serverListCount);
			Assert.Equal("1 1 127.0.0.1 4001", got.serverList);
			Assert.Empty(handler.Errors);

			// With no server at the address, the request ends in the handler's packet error.
			server.Stop();
			// Sent after the listener stopped, so it ends in CONNECT_FAILED.
			Connector.Instance.WebViewCheckGet();
			Pump(() => handler.Errors.Count > 0);
			Assert.Equal(PACKETERRORTYPE.CONNECT_FAILED, Assert.Single(handler.Errors));
		}
		finally
		{
			// Paired with the successful Start, in finally so a failing test does not leave the
			// connector running.
			Connector.Release();
			server.Close();
		}
	}
}
