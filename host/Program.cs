using System;
using UnityEngine;

/// <summary>
/// The host example: does the engine's part of starting the game. It makes the first scene's
/// objects (the UI root and the UI event object, blank, and "@Startup" with the Startup component)
/// and runs frames until the game quits, or until the frame limit given with --frames N; then
/// prints whether the login dialog is open and the auth servers it lists.
/// </summary>
public static class Program
{
	const float FRAME_TIME = 1.0f / 30.0f;

	public static int Main( string[] args )
	{
		int maxFrames = -1;
		for ( int i = 0; i < args.Length; ++i )
		{
			if ( args[i] == "--frames" && i + 1 < args.Length )
			{
				maxFrames = int.Parse( args[++i] );
			}
		}

		// The first scene's other root objects, the UI root and the UI event object; the repository
		// holds no scene data, so they load blank, as any asset does.
		foreach ( string name in new string[] { "UI Root (2D)", "UIEvent" } )
		{
			GameObject sceneObject = (GameObject)UnityEngine.Object.Instantiate( Resources.Load( name, typeof( GameObject ) ) );
			sceneObject.name = name;
		}

		GameObject startupObject = new GameObject( "@Startup" );
		startupObject.AddComponent<Startup>();

		int frame = 0;
		while ( !EngineLoop.QuitRequested && ( maxFrames < 0 || frame < maxFrames ) )
		{
			EngineLoop.RunFrame( FRAME_TIME );
			++frame;
		}

		Console.WriteLine( "Host: {0} frames run", frame );

		// How far the login got: its dialog, and the auth servers it lists for the player to pick.
		LoginDlg kLoginDlg = UIFormManager.Instance.FindUIForm<LoginDlg>( LoginDlg.FORM_NAME );
		Console.WriteLine( "Host: login dialog {0}", kLoginDlg != null ? "open" : "not open" );
		foreach ( LoginStageWorker.AUTH_INFO kAuth in NrTSingleton<LoginStageWorker>.Instance.GetAuthList() )
		{
			Console.WriteLine( "Host: auth server {0} {1} {2}", kAuth.ID, kAuth.URL, kAuth.Recommend );
		}
		return 0;
	}
}
