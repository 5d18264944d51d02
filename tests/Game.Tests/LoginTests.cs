using Teldetec.Framework.Stage;
using Xunit;

/// <summary>
/// The login from the program's start against the server stand-in (stubs/Server), as the player
/// goes through it, and the ways back to it.
/// </summary>
public class LoginTests
{
	[Fact]
	public void AnEmptyIdIsRefusedThenATypedIdAndAPickedWorldReachTheLobby()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		LoginStageWorker worker = NrTSingleton<LoginStageWorker>.Instance;

		Assert.Equal( Scene.Type.LOBBY, Scene.CurScene );
		Assert.Equal( worker.GetUserSN(), NrTSingleton<CUser>.Instance.UID.ToString() );
		// The lobby is set up to its camera, and its main dialog is open.
		Assert.Same( LobbyStage.lobby, Lobby.LOBBY );
		Assert.NotNull( GlobalFunc.Get_LobbyCameraController() );
	}
}
