using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using NavMeshPlus.Plugin;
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

	/// <summary>
	/// The server stand-in (stubs/Server) in this process, on free ports: its HTTP side answers on
	/// its own threads, its game connections wait for Lobby.
	/// </summary>
	internal static StandIn.LoginServer s_standIn;

	// Set before any test runs, so the build settings the engine reads once (NBuildSettings) come
	// from the shipped GameData whichever test reads them first, and the first remote root names
	// the stand-in of this process.
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void SetDataRoot()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_ROOT", DataRoot());
		s_standIn = new StandIn.LoginServer(0, 0, false);
		NBuildSettings.Instance.GetApplier<BS_ProjectKC>().RemoteRoot = s_standIn.Root;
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
		return NkPacketFormat.MakePacket((int)id, header, records);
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
	/// The login is the player's, against the stand-in: a game already running logs out first;
	/// then the first auth server of the list, the ID and password panel, the first world of the
	/// server list, the game server's login and patch, and the user data the lobby waits for.
	/// A frame-loop or stage fault logged on the way throws.
	/// The login's master level (a GM's is 98 and above), user status (a new player's is 100, before
	/// the nickname), tutorial status (a new player's is 0) and quests done (null: the stand-in's
	/// default) are the server's to give.
	/// </summary>
	public static GameServer Lobby(int masterLevel = 0, short userStatus = 0, int tutorialStatus = 1, string[] completedQuests = null)
	{
		// The logout leaves behind what an earlier test's stage held; its faults are not the login's.
		LoginDlg dlg = LoginDialog();
		var faults = new System.Collections.Generic.List<string>();
		// The frame loop and the stage's tasks log what they catch as an error.
		Application.RegisterLogCallback((text, stack, type) => { if (type != LogType.Log && type != LogType.Warning && text.Contains("Exception:")) faults.Add(text); });
		GameServer server = null;
		try
		{
			PickAuthServer(dlg, 0);
			TypeLogin(dlg, "player");
			server = PickWorld(0, masterLevel, userStatus);
			server.Connection.CompletedQuests = completedQuests ?? server.Connection.CompletedQuests;
			EnterLobby(server, tutorialStatus);
		}
		finally
		{
			Application.RegisterLogCallback(null);
		}
		if (!LobbyMainOpen() || faults.Count > 0)
		{
			if (server != null)
				server.Dispose();
			throw new InvalidOperationException("the lobby was not reached: " + string.Join("\n", faults));
		}
		return server;
	}

	/// <summary>
	/// The login dialog with the auth list loaded and waiting for a pick: the game started as the
	/// host does, or, when it runs, logged out as the game does.
	/// </summary>
	public static LoginDlg LoginDialog()
	{
		if (GameObject.Find("@MainFrameWork") != null)
			NrTSingleton<LoginStageWorker>.Instance.LogoutProgress(new LoginStage());
		StartGame();
		return WaitLoginDialog();
	}

	/// <summary>Frames until the login dialog has the auth list loaded and waits for a pick.</summary>
	public static LoginDlg WaitLoginDialog()
	{
		Func<bool> waiting = () => UIFormManager.Instance.FindUIForm<LoginDlg>(LoginDlg.FORM_NAME) != null
			&& NrTSingleton<LoginStageWorker>.Instance.GetSendMessageState("AuthListCheck") == LoginStageWorker.eSendMessageState.SMS_WAITING;
		RunFrames(100, waiting);
		if (!waiting())
			throw new InvalidOperationException("the login dialog does not wait for an auth server");
		return UIFormManager.Instance.FindUIForm<LoginDlg>(LoginDlg.FORM_NAME);
	}

	/// <summary>The auth server list opened with its button, and its row of that index.</summary>
	public static void PickAuthServer(LoginDlg dlg, int row)
	{
		Click(dlg, "Bottom/SelectServer");
		Click(dlg, "Bottom/SelectTarget/SelectTargetGrid/contents_" + row);
	}

	/// <summary>The account button, then, once the login controls are back, the ID typed and the login button.</summary>
	public static void TypeLogin(LoginDlg dlg, string id)
	{
		Click(dlg, "Bottom/linkage_bt");
		Transform select = dlg.UIObject.transform.Find("Bottom/SelectServer");
		RunFrames(100, () => select.gameObject.activeSelf);
		Login(dlg, id);
	}

	/// <summary>The ID and a password typed in the login panel, and its login button.</summary>
	public static void Login(LoginDlg dlg, string id)
	{
		dlg.UIObject.transform.Find("Old_Login/InputID").GetComponent<CustomUIInput>().value = id;
		dlg.UIObject.transform.Find("Old_Login/InputPW").GetComponent<CustomUIInput>().value = "password";
		Click(dlg, "Old_Login/Button");
	}

	/// <summary>
	/// The server list's row of that index, once the list is open, and the game server's side of
	/// the connection the pick makes, logged in and patched.
	/// </summary>
	public static GameServer PickWorld(int row, int masterLevel = 0, short userStatus = 0)
	{
		RunFrames(150, () => UIFormManager.Instance.FindUIForm<SelectServerDlg>("SelectServer_New") != null);
		SelectServerDlg list = UIFormManager.Instance.FindUIForm<SelectServerDlg>("SelectServer_New");
		if (list == null)
			throw new InvalidOperationException("the server list did not open");
		Click(list, string.Format("02.WorldListDragPanel/WorldListgrid/WorldList_New{0:D2}", row + 1));
		StandIn.GameConnection connection = s_standIn.NextConnection(() => RunFrames(1, () => false), 150);
		if (connection == null)
			throw new InvalidOperationException("the game did not connect");
		GameServer server = new GameServer(connection);
		PROTOCOL.GAME.GS_LOGIN_REQ login = server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_LOGIN_REQ).GetPacket<PROTOCOL.GAME.GS_LOGIN_REQ>();
		connection.Send(connection.LoginAnswers(login, masterLevel, userStatus));
		server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_PATCH_END_REQ);
		return server;
	}

	/// <summary>The user data the game server sends after the patch, and frames until the lobby's main dialog is open.</summary>
	public static void EnterLobby(GameServer server, int tutorialStatus = 1)
	{
		server.Reply(300, () => { LobbyScene(); return LobbyMainOpen(); }, server.Connection.UserData(tutorialStatus));
	}

	public static bool LobbyMainOpen()
	{
		LobbyMainDlg main = UIFormManager.Instance.FindUIForm<LobbyMainDlg>(LobbyMainDlg.UI_NAME);
		// The flag stays set after the lobby is left; the lobby is null until it is entered again.
		return LobbyStage.isLoadComplete && LobbyStage.lobby != null && main != null && main.Visible;
	}

	/// <summary>A finger's tap on a control whose prefab sends its press and release (a make cell, a craft button).</summary>
	public static void Press(Transform button)
	{
		button.gameObject.SendMessage("OnPress", true);
		button.gameObject.SendMessage("OnPress", false);
	}

	/// <summary>A tap on the dialog's button at that path, as NGUI sends it.</summary>
	public static void Click(UIForm dlg, string path)
	{
		Transform button = dlg.UIObject.transform.Find(path);
		if (button == null)
			throw new InvalidOperationException("no button " + path);
		button.gameObject.SendMessage("OnClick");
		RunFrames(1, () => false);
	}

	/// <summary>
	/// The lobby scene's objects that the stage and its dialogs look up by name; the repository
	/// holds no scenes, so they are made blank once the scene has loaded.
	/// </summary>
	public static void LobbyScene()
	{
		if (Application.loadedLevelName == "lobby" && GameObject.Find("Main Camera") == null)
		{
			foreach (string name in new string[] { "Main Camera", "lobby_Camera", "tt_pose", "lobby_table", "lobby_obj", "UIEventGuide", "CamTarget" })
				UnityEngine.Object.Instantiate(Resources.Load(name, typeof(GameObject))).name = name;
			new GameObject("UIEventUnitCondition").AddComponent<UIEventUnitCondition>();
			new GameObject("UIEventQuest").AddComponent<UIEventQuest>();
		}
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
	/// "@NavGridPathFind" hands to NavGridMain (from the shipped grid file), "UIEventPvp", the RTS
	/// screens' event object, and
	/// the RTS battle's latency overlay "LatencyCounter", which the key frames feed.
	/// </summary>
	public static void BattleScene()
	{
		if (GridMapCache.GetGridMap(1) == null && !GridMapCache.AddGridMap(1, "plain24", Application.dataPath))
			throw new InvalidOperationException("no map grid");
		GridCells grid = new GridCells();
		GridCells cached = GridMapCache.GetGridMap(1);
		grid.Clone(ref cached);
		NavGridMain.AddContext("@NavGridPathFind", grid, 16);
		if (GameObject.Find("UIEventPvp") == null)
			new GameObject("UIEventPvp").AddComponent<UIEventPvp>();
		if (GameObject.Find("LatencyCounter") == null)
			new GameObject("LatencyCounter").AddComponent<LatencyCounter>();
	}

	/// <summary>
	/// The body of the game's next request of that id on the server's side of a connection, while
	/// frames run (300 at most); the requests before it (a battle an earlier test left running
	/// reports its end) are passed over. A cipher given deciphers each body as it comes.
	/// </summary>
	public static NkDeserializePacket Expect(TcpClient client, PROTOCOL.GAME.ID.ePACKET_ID expected, NkPacketCipher cipher = null)
	{
		StandIn.GameConnection connection = new StandIn.GameConnection(client, null);
		connection.Idle = () => RunFrames(1, () => false);
		return connection.Expect(expected, cipher);
	}

	/// <summary>
	/// The game server's place for a whole conversation, played by the server stand-in's game
	/// connection: it reads the game's requests while frames run, and it answers.
	/// </summary>
	public sealed class GameServer : IDisposable
	{
		private readonly TcpListener m_listener;
		private readonly StandIn.GameConnection m_connection;

		/// <summary>A listener of its own, which the game connects to at once (no login, no cipher).</summary>
		public GameServer()
		{
			m_listener = new TcpListener(IPAddress.Loopback, 0);
			m_listener.Start();
			if (!BaseNet_Game.GetInstance().ConnectGameServer("127.0.0.1", ((IPEndPoint)m_listener.LocalEndpoint).Port))
				throw new InvalidOperationException("the game did not connect");
			m_connection = new StandIn.GameConnection(m_listener.AcceptTcpClient(), null);
			m_connection.Idle = () => RunFrames(1, () => false);
		}

		/// <summary>The connection the game's login made to the stand-in.</summary>
		public GameServer(StandIn.GameConnection connection)
		{
			m_connection = connection;
			m_connection.Idle = () => RunFrames(1, () => false);
		}

		public StandIn.GameConnection Connection
		{
			get { return m_connection; }
		}

		/// <summary>The game's next request of that id (see GameHarness.Expect).</summary>
		public NkDeserializePacket Expect(PROTOCOL.GAME.ID.ePACKET_ID expected, NkPacketCipher cipher = null)
		{
			return m_connection.Expect(expected, cipher);
		}

		/// <summary>How many bytes the game has sent that no Expect has read.</summary>
		public int Unread
		{
			get { return m_connection.Unread; }
		}

		/// <summary>Sends the packets, then runs frames until done says so (60 at most).</summary>
		public void Reply(Func<bool> done, params byte[][] packets)
		{
			Reply(60, done, packets);
		}

		/// <summary>Sends the packets, then runs frames until done says so or maxFrames run.</summary>
		public void Reply(int maxFrames, Func<bool> done, params byte[][] packets)
		{
			m_connection.Send(packets);
			RunFrames(maxFrames, done);
		}

		public void Dispose()
		{
			// No reconnect to the server the listener stood in for.
			NrTSingleton<CAutoRelogin>.Instance.SetActivity(false);
			BaseNet_Game.GetInstance().Quit();
			m_connection.Dispose();
			if (m_listener != null)
				m_listener.Stop();
		}
	}
}
