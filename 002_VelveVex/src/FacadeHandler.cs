namespace GameMessage.Private
{
	/// <summary>
	/// The game-message facade. Startup initialises it once per run, before the login stage.
	/// </summary>
	public static class FacadeHandler
	{
		private static bool s_bInitialized = false;

		public static void Init()
		{
			if ( s_bInitialized )
				return;

			s_bInitialized = true;
			NDebug.Log( "GameMessage.FacadeHandler.Init" );
		}
	}
}
