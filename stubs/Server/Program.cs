// Stands in for the game's servers: the console program that runs LoginServer on 127.0.0.1 (port from its argument).
using System;
using System.Threading;

namespace StandIn
{
	/// <summary>
	/// Stands in for the game's servers: runs LoginServer on 127.0.0.1 until Ctrl+C or the process
	/// is stopped. The port comes from the first argument (default LoginServer.DEFAULT_PORT): HTTP
	/// on that port, the game server on the next one.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : LoginServer.DEFAULT_PORT;
			using (LoginServer server = new LoginServer(port, port + 1, true))
			{
				Console.WriteLine("Server stand-in: {0} (auth list, connectors), game server on 127.0.0.1:{1}", server.Root, server.GamePort);
				ManualResetEvent stop = new ManualResetEvent(false);
				Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
				stop.WaitOne();
			}
			return 0;
		}
	}
}
