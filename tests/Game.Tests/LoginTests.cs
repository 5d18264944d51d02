using Teldetec.Framework.Stage;
using UnityEngine;
using Xunit;

/// <summary>
/// The login from the program's start against the server stand-in (stubs/Server), as the player
/// goes through it, and what watches the player once in the game.
/// </summary>
public class LoginTests
{
	[Fact]
	public void AnEmptyIdIsRefusedThenATypedIdAndAPickedWorldReachTheLobby()
	{
		LoginStageWorker worker = NrTSingleton<LoginStageWorker>.Instance;
		LoginDlg dlg = GameHarness.LoginDialog();
		// The second auth server of the list; its address becomes the remote root.
		GameHarness.PickAuthServer(dlg, 1);
		GameHarness.TypeLogin(dlg, "");

		// The empty ID is refused: no login goes out, and the panel stays open for the ID.
		GameHarness.RunFrames(5, () => false);
		Assert.Equal(ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.Ap_None, worker.GetLoginTryType());
		Assert.Equal("0", worker.GetUserSN());
		Assert.True(dlg.UIObject.transform.Find("Old_Login").gameObject.activeSelf);
		Assert.Equal(worker.GetAuthInfo(2).URL, DEFINE.PatchDefine.GetRemoteRoot());

		GameHarness.Login(dlg, "newplayer");
		// The second world of the server list.
		using GameHarness.GameServer server = GameHarness.PickWorld(1);
		Assert.Equal(2, worker.GetRecentConnectWorldID());
		Assert.Equal("newplayer", worker.GetUserLoginID());
		Assert.Equal(worker.GetAuthInfo(2).URL, DEFINE.PatchDefine.GetRemoteRoot());
		// The move to the lobby logs no error; its loading panel shows the grade's tip, picture and text.
		Assert.Empty(LobbyMenuMoreTests.Errors(() => GameHarness.EnterLobby(server)));
		LoadingDlg loading = UIFormManager.Instance.FindUIForm<LoadingDlg>("LoadingNew");
		UISprite tip = loading.UIObject.transform.Find("Sprite_LoadingImage").GetComponent<UISprite>();
		Assert.Equal(NrTSingleton<TablePvPGameTip>.Instance.Get(0).SpriteName, tip.atlas.name);
		Assert.Equal(tip.atlas.spriteList[0].name, tip.spriteName);
		Assert.Equal(NrTSingleton<TablePvPGameTip>.Instance.Get(0).tip, loading.UIObject.transform.Find("Label_LoadingText").GetComponent<UILabel>().text);

		Assert.Equal(Scene.Type.LOBBY, Scene.CurScene);
		Assert.True(GameHarness.LobbyMainOpen());
		Assert.Equal(worker.GetUserSN(), NrTSingleton<CUser>.Instance.UID.ToString());
		// The lobby is set up to its camera.
		Assert.Same(LobbyStage.lobby, Lobby.LOBBY);
		Assert.NotNull(GlobalFunc.Get_LobbyCameraController());
		// The territory's object list registered the device for pushes: its token went to the auth server.
		GameHarness.RunFrames(60, () => GameHarness.s_standIn.PushToken(NrTSingleton<CUser>.Instance.UID) != null);
		Assert.False(string.IsNullOrEmpty(GameHarness.s_standIn.PushToken(NrTSingleton<CUser>.Instance.UID)));
	}

	[Fact]
	public void AfterFiveIdleMinutesInTheGameTheIdleNoticeOpensAndARequestOrClosingItStartsTheWatchAgain()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		System.Func<NetworkNotifyDlg> notice = () => UIFormManager.Instance.FindUIForm<NetworkNotifyDlg>("NetworkNotify_New");
		EngineLoop.RunFrame(200f);
		Assert.True(notice() == null || !notice().Visible);

		// The player's request to the server: five minutes from it, not from the login.
		LobbyMenuTests.PressLobbyButton("Button_Ranking");
		server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_RANKING_REWARD_INFO_GET_REQ);
		EngineLoop.RunFrame(101f);
		Assert.True(notice() == null || !notice().Visible);

		EngineLoop.RunFrame(200f);
		Assert.NotNull(notice());
		Assert.True(notice().Visible);

		notice().UIObject.transform.Find("Button_Yes").gameObject.SendMessage("OnClick");
		EngineLoop.RunFrame(1f);
		Assert.False(notice().Visible);
	}

	[Fact]
	public void AfterTenIdleMinutesThePlayerIsAwayAndATouchBringsHimBackToTheLobby()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();

		EngineLoop.RunFrame(601f);
		Assert.Equal(1, server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_LEFTSEAT_REQ).GetPacket<PROTOCOL.GAME.GS_LEFTSEAT_REQ>().Isleftseat);

		// A touch: back from the seat, and the game asks to be logged in again where it was.
		Input.SimulateTouch(new Vector2(100f, 100f));
		EngineLoop.RunFrame(1f / 30f);
		Assert.Equal(0, server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_LEFTSEAT_REQ).GetPacket<PROTOCOL.GAME.GS_LEFTSEAT_REQ>().Isleftseat);
		byte where = server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_LEFTSEAT_RELOGIN_REQ).GetPacket<PROTOCOL.GAME.GS_LEFTSEAT_RELOGIN_REQ>().byType;
		Assert.Equal((byte)Scene.Type.LOBBY, where);

		// The server echoes the type: the lobby stage is entered anew.
		bool left = false;
		System.Func<bool> lobby = () => { GameHarness.LobbyScene(); left |= LobbyStage.lobby == null; return left && GameHarness.LobbyMainOpen(); };
		server.Reply(() => { lobby(); return left; }, GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_LEFTSEAT_RELOGIN_ACK, new PROTOCOL.GAME.GS_LEFTSEAT_RELOGIN_ACK { byType = where, i16MapUniq = 1 }));
		server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_TUTORIAL_STATUS_GET_REQ);
		server.Reply(300, lobby, GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_TUTORIAL_STATUS_GET_ACK, new PROTOCOL.GAME.GS_TUTORIAL_STATUS_GET_ACK { value = 1 }));
		Assert.True(left);
		Assert.Equal(Scene.Type.LOBBY, Scene.CurScene);
		Assert.True(GameHarness.LobbyMainOpen());
	}

	[Fact]
	public void ATestersRestartFromTheTerritoryLogsOutAndANewLoginReachesTheLobby()
	{
		// A tester's account (master level 99) has the territory HUD's restart button.
		GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory(99, new PROTOCOL.COMMON.BUILD_INFO[0]);
		Transform restart = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9").UIObject.transform.Find("02.TopRight/Button_Restart");
		Assert.True(restart.gameObject.activeSelf);

		// It asks first; the yes sends the restart, and the server's answer ends the session.
		restart.gameObject.SendMessage("OnClick");
		GameHarness.RunFrames(2, () => false);
		UIFormManager.Instance.FindUIForm<MessageBoxDlg>("MessageBox_Type1").UIObject.transform.Find("Button_Yes").gameObject.SendMessage("OnClick");
		server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_USER_RESTART_REQ);
		server.Reply(() => Scene.CurScene == Scene.Type.LOGIN, GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_USER_RESTART_ACK, new PROTOCOL.GAME.GS_USER_RESTART_ACK()));
		server.Dispose();

		// A new login from the auth list to the lobby.
		LoginDlg dlg = GameHarness.WaitLoginDialog();
		Assert.Equal(string.Empty, NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID());
		GameHarness.PickAuthServer(dlg, 0);
		GameHarness.TypeLogin(dlg, "player");
		using GameHarness.GameServer again = GameHarness.PickWorld(0);
		GameHarness.EnterLobby(again);
		Assert.Equal(Scene.Type.LOBBY, Scene.CurScene);
		Assert.True(GameHarness.LobbyMainOpen());
	}

	[Fact]
	public void AfterTheServersLogoutNoticeItsYesOrItsCloseShowsTheLoginControlsAndANewLoginReachesTheLobby()
	{
		foreach (string button in new string[] { "Button_Yes", "Win/CloseButton" })
		{
			GameHarness.GameServer server = GameHarness.Lobby();
			Assert.NotEqual(string.Empty, PlayerPrefs.GetString("AuthKey"));
			// Another device logged in with the account.
			System.Func<MessageBoxDlg> notice = () => UIFormManager.Instance.FindUIForm<MessageBoxDlg>("MessageBox_Type2");
			server.Reply(() => notice() != null && notice().Visible, GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_LOGOUT_NFY, new PROTOCOL.GAME.GS_LOGOUT_NFY()));
			server.Dispose();
			Assert.Empty(LobbyMenuMoreTests.Faults(() =>
			{
				GameHarness.Click(notice(), button);

				// The login screen as after any logout: the saved key cleared, the auth list's controls shown.
				LoginDlg dlg = GameHarness.WaitLoginDialog();
				Assert.Equal(string.Empty, PlayerPrefs.GetString("AuthKey"));
				foreach (string control in new string[] { "Bottom/SelectServer", "Bottom/linkage_bt", "Bottom/guest_bt" })
					Assert.True(dlg.UIObject.transform.Find(control).gameObject.activeSelf, control);
				GameHarness.PickAuthServer(dlg, 0);
				GameHarness.TypeLogin(dlg, "player");
				using GameHarness.GameServer again = GameHarness.PickWorld(0);
				GameHarness.EnterLobby(again);
			}));
			Assert.True(GameHarness.LobbyMainOpen());
		}
	}
}
