using PROTOCOL;

/// <summary>
/// The per-frame work of the network, run by MainFramework before the stage: hands every packet
/// received from the game server since the last frame to its handler (NrReceiveGame), in
/// arrival order, on the main thread.
/// </summary>
public class NrUpdateProcessor : NrTSingleton<NrUpdateProcessor>
{
	private NrUpdateProcessor()
	{
	}

	public void MainUpdate()
	{
		BaseNet_Game.GetInstance().Dispatch( NrReceiveGame.Receive_GamePacket );
	}
}
