using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using NavMeshPlus.Plugin;
using NPatch.Launcher.Task;
using PROTOCOL;
using UnityEngine;

/// <summary>
/// What the tests share: the shipped data folder, the game started as the host starts it, and a
/// loopback listener that plays the game server's part on the game connection.
/// </summary>
static class GameHarness
{
	/// <summary>The repository's GameData folder.</summary>
	public static string DataRoot()
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Game.csproj")))
			dir = Path.GetDirectoryName(dir);
		return Path.Combine(dir, "GameData");
	}

	public static string Ndt(string name)
	{
		return Path.Combine(DataRoot(), "Persistent", "ndt", name);
	}

	// Set before any test runs, so the build settings the engine reads once (NBuildSettings) come
	// from the shipped GameData whichever test reads them first.
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void SetDataRoot()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_ROOT", DataRoot());
	}

	/// <summary>
	/// As the host does: the first scene's objects (blank), "@Startup" with Startup, then frames;
	/// nothing when an earlier test already started the game.
	/// </summary>
	public static void StartGame()
	{
		if (GameObject.Find("@MainFrameWork") != null)
			return;
		foreach (string name in new string[] { "UI Root (2D)", "UIEvent" })
			UnityEngine.Object.Instantiate(Resources.Load(name, typeof(GameObject))).name = name;
		new GameObject("@Startup").AddComponent<Startup>();
		RunFrames(10, () => false);
	}

	/// <summary>Frames of 1/30 s until done says so or the count runs out.</summary>
	public static void RunFrames(int count, Func<bool> done)
	{
		for (int i = 0; i < count && !done(); ++i)
		{
			EngineLoop.RunFrame(1f / 30f);
			System.Threading.Thread.Sleep(1);
		}
	}

	/// <summary>A packet as the server writes it: the header struct, then the records after it.</summary>
	public static byte[] Packet(PROTOCOL.GAME.ID.ePACKET_ID id, object header, params object[] records)
	{
		NkSerializePacket writer = new NkSerializePacket();
		writer.PutPacket(header);
		foreach (object record in records)
			writer.PutPacket(record);
		byte[] body = writer.ToArray();
		byte[] packet = new byte[NkPacketFormat.HEADER_SIZE + body.Length];
		NkPacketFormat.WriteHeader(packet, 0, packet.Length, (int)id);
		Buffer.BlockCopy(body, 0, packet, NkPacketFormat.HEADER_SIZE, body.Length);
		return packet;
	}

	/// <summary>
	/// Connects the game to a listener of the test's own, which sends the packets as the server
	/// would; frames run (the frame's network update hands each packet to its handler) until done
	/// says so or maxFrames run; then the connection is closed.
	/// </summary>
	public static void Serve(int maxFrames, Func<bool> done, params byte[][] packets)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		try
		{
			if (!BaseNet_Game.GetInstance().ConnectGameServer("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port))
				throw new InvalidOperationException("the game did not connect");
			using TcpClient server = listener.AcceptTcpClient();
			foreach (byte[] packet in packets)
				server.GetStream().Write(packet, 0, packet.Length);
			RunFrames(maxFrames, done);
		}
		finally
		{
			BaseNet_Game.GetInstance().Quit();
			listener.Stop();
		}
	}

	/// <summary>
	/// The game started, logged in and in the lobby with LobbyMainDlg open; what is returned is the
	/// game server's side of the connection the login made, for the job's requests and replies.
	/// A frame-loop or stage fault logged on the way throws. The login's master level (a GM's is
	/// 98 and above), user status (a new player's is 100, before the nickname) and tutorial status
	/// (a new player's is 0) are the server's to give.
	/// </summary>
	public static GameServer Lobby(int masterLevel = 1, short userStatus = 0, int tutorialStatus = 1)
	{
		StartGame();
		// Back to a fresh login stage as a logout goes. The login steps before the game connection
		// need the auth server: the flow starts where ConnectingServer leaves it once connected
		// (PatchWaiting), with what the auth login set.
		LoginStageWorker worker = NrTSingleton<LoginStageWorker>.Instance;
		worker.LogoutProgress(new LoginStage());
		RunFrames(1, () => false);
		worker.SetStartLoginActive(new PatchWaiting());
		worker.SetUserLoginID("player");
		worker.SetUserSN("77");
		worker.SetAuthKey("authkey");

		PROTOCOL.GAME.GS_LOGIN_ACK login = new PROTOCOL.GAME.GS_LOGIN_ACK();
		login.UserID = 77;
		login.MasterLevel = masterLevel;
		login.UserStatus = userStatus;
		login.NickName = "player".ToCharArray();
		PROTOCOL.GAME.GS_PATCH_START_NFY patch = new PROTOCOL.GAME.GS_PATCH_START_NFY();
		patch.Authkey = "newkey".ToCharArray();
		MonoPatch.patch_completed = false;
		bool entered = false;
		var faults = new System.Collections.Generic.List<string>();
		GameServer server = new GameServer();
		try
		{
			server.Reply(300, () =>
				{
					// After the patch the flow waits in PreLoading, whose head-up pool needs the
					// head-up prefab bundles (art, not shipped): entered as PreLoading does when done.
					if (!entered && MonoPatch.patch_completed && worker.GetSendMessageState("PatchWaiting") == LoginStageWorker.eSendMessageState.SMS_NONE)
					{
						entered = true;
						// The frame loop and the stage's tasks log what they catch as an error.
						Application.RegisterLogCallback((text, stack, type) => { if (type != LogType.Log && type != LogType.Warning && text.Contains("Exception:")) faults.Add(text); });
						worker.EnterGame();
						// The flag still tells of the lobby an earlier test loaded, until the stage moves.
						return false;
					}
					LobbyScene();
					return entered && LobbyStage.isLoadComplete;
				},
				Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_ENCRYPTKEY_NFY, new PROTOCOL.GAME.GS_ENCRYPTKEY_NFY()),
				Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_LOGIN_ACK, login),
				Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_PATCH_START_NFY, patch),
				Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_TUTORIAL_STATUS_GET_ACK, new PROTOCOL.GAME.GS_TUTORIAL_STATUS_GET_ACK { value = tutorialStatus }));
		}
		finally
		{
			Application.RegisterLogCallback(null);
		}
		if (!LobbyStage.isLoadComplete || faults.Count > 0)
		{
			server.Dispose();
			throw new InvalidOperationException("the lobby was not reached: " + string.Join("\n", faults));
		}
		return server;
	}

	/// <summary>
	/// The lobby scene's objects that the stage and its dialogs look up by name; the repository
	/// holds no scenes, so they are made blank once the scene has loaded.
	/// </summary>
	public static void LobbyScene()
	{
		if (Application.loadedLevelName == "lobby" && GameObject.Find("Main Camera") == null)
			foreach (string name in new string[] { "Main Camera", "lobby_Camera", "tt_pose", "lobby_table", "lobby_obj", "UIEventUnitCondition", "UIEventGuide" })
				UnityEngine.Object.Instantiate(Resources.Load(name, typeof(GameObject))).name = name;
	}

	/// <summary>
	/// The scene's interface root, as the form manager finds it: "UI Root (2D)/Cam05_NGUI/Anchor".
	/// </summary>
	public static Transform UIRoot()
	{
		GameObject root = GameObject.Find("UI Root (2D)") ?? new GameObject("UI Root (2D)");
		Transform cam = root.transform.Find("Cam05_NGUI");
		if (cam == null)
		{
			cam = new GameObject("Cam05_NGUI").transform;
			cam.parent = root.transform;
			new GameObject("Anchor").transform.parent = cam;
		}
		return cam.Find("Anchor");
	}

	/// <summary>A 16x16 grid with a wall across x = 8 from z = 0 to z = 12, as a path service's context "wall".</summary>
	public static NavGridService WalledGrid()
	{
		GridCells grid = new GridCells();
		grid.gridSize = 16;
		grid.xOrigin = 0;
		grid.zOrigin = 0;
		grid.cells = new GridCell[16 * 16];
		for (int i = 0; i < grid.cells.Length; ++i)
			grid.cells[i] = new GridCell();
		for (int z = 0; z <= 12; ++z)
			grid[z, 8].isNavigable = false;
		NavGridService service = new NavGridService();
		service.AddContext("wall", grid, 16);
		return service;
	}

	/// <summary>
	/// What the battle scene holds and the repository does not: the map's grid, which the scene's
	/// "@NavGridPathFind" hands to NavGridMain (from the shipped grid file), and the blank
	/// "UIEventAttackMain" the battle UI routes its clicks to.
	/// </summary>
	public static void BattleScene()
	{
		if (GridMapCache.GetGridMap(1) == null && !GridMapCache.AddGridMap(1, "plain24", Application.dataPath))
			throw new InvalidOperationException("no map grid");
		GridCells grid = new GridCells();
		GridCells cached = GridMapCache.GetGridMap(1);
		grid.Clone(ref cached);
		NavGridMain.AddContext("@NavGridPathFind", grid, 16);
		if (GameObject.Find("UIEventAttackMain") == null)
			UnityEngine.Object.Instantiate(Resources.Load("UIEventAttackMain", typeof(GameObject))).name = "UIEventAttackMain";
	}

	/// <summary>
	/// The body of the game's next request of that id on the server's side of a connection, while
	/// frames run (300 at most); the requests before it (a battle an earlier test left running
	/// reports its end) are passed over. A cipher given deciphers each body as it comes.
	/// </summary>
	public static NkDeserializePacket Expect(TcpClient client, PROTOCOL.GAME.ID.ePACKET_ID expected, NkPacketCipher cipher = null)
	{
		NetworkStream stream = client.GetStream();
		for (int frame = 0; frame < 300; ++frame)
		{
			if (client.Available < NkPacketFormat.HEADER_SIZE)
			{
				RunFrames(1, () => false);
				continue;
			}
			byte[] head = new byte[NkPacketFormat.HEADER_SIZE];
			stream.ReadExactly(head, 0, head.Length);
			if (!NkPacketFormat.ReadHeader(head, 0, out int size, out int id))
				throw new InvalidDataException("not a packet header");
			byte[] body = new byte[size - head.Length];
			stream.ReadExactly(body, 0, body.Length);
			if (cipher != null)
				cipher.Apply(body, 0, body.Length);
			if (id == (int)expected)
				return new NkDeserializePacket(body, 0);
		}
		throw new TimeoutException(expected + " was not sent");
	}

	/// <summary>
	/// The game server's place for a whole conversation: the game connects to it at once, it reads
	/// the game's requests while frames run, and it answers.
	/// </summary>
	public sealed class GameServer : IDisposable
	{
		private readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
		private readonly TcpClient m_client;

		public GameServer()
		{
			m_listener.Start();
			if (!BaseNet_Game.GetInstance().ConnectGameServer("127.0.0.1", ((IPEndPoint)m_listener.LocalEndpoint).Port))
				throw new InvalidOperationException("the game did not connect");
			m_client = m_listener.AcceptTcpClient();
		}

		/// <summary>The game's next request of that id (see GameHarness.Expect).</summary>
		public NkDeserializePacket Expect(PROTOCOL.GAME.ID.ePACKET_ID expected, NkPacketCipher cipher = null)
		{
			return GameHarness.Expect(m_client, expected, cipher);
		}

		/// <summary>How many bytes the game has sent that no Expect has read.</summary>
		public int Unread
		{
			get { return m_client.Available; }
		}

		/// <summary>Sends the packets, then runs frames until done says so (60 at most).</summary>
		public void Reply(Func<bool> done, params byte[][] packets)
		{
			Reply(60, done, packets);
		}

		/// <summary>Sends the packets, then runs frames until done says so or maxFrames run.</summary>
		public void Reply(int maxFrames, Func<bool> done, params byte[][] packets)
		{
			foreach (byte[] packet in packets)
				m_client.GetStream().Write(packet, 0, packet.Length);
			RunFrames(maxFrames, done);
		}

		public void Dispose()
		{
			// No reconnect to the server the listener stood in for.
			NrTSingleton<CAutoRelogin>.Instance.SetActivity(false);
			BaseNet_Game.GetInstance().Quit();
			m_client.Dispose();
			m_listener.Stop();
		}
	}
}
