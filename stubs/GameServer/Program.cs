// Stand-in for the game's server: the console program (game-server stand-in; see README).
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServerStandIn {
	/// <summary>
	/// `dotnet run --project stubs/GameServer [--port N] [--resources DIR]`: serves the game on
	/// 127.0.0.1 at the port of the settings' version-server URL (or N) until Ctrl+C or "quit" on
	/// standard input. DIR is the game's Resources folder (default: the one beside this program).
	/// </summary>
	public static class Program {
		public static int Main(string[] args) {
			string resources = null;
			var port = -1;
			for (var i = 0; i + 1 < args.Length; i += 2) {
				if (args[i] == "--port") {
					port = int.Parse(args[i + 1]);
				} else if (args[i] == "--resources") {
					resources = args[i + 1];
				} else {
					Console.Error.WriteLine("usage: GameServerStandIn [--port N] [--resources DIR]");
					return 2;
				}
			}

			var resourcesDir = resources ?? Path.Combine(AppContext.BaseDirectory, "Resources");
			if (port < 0) {
				port = ServerSettings.Load(Path.Combine(resourcesDir, "AppSettings.txt")).VersionServerPort;
			}
			if (port <= 0) {
				Console.Error.WriteLine("game server: no port (" + Path.Combine(resourcesDir, "AppSettings.txt") + " has no version-server URL); use --port N");
				return 1;
			}

			using (var server = new StandInServer(port, resourcesDir)) {
				try {
					server.Start();
				} catch (HttpListenerException e) {
					Console.Error.WriteLine("game server: cannot listen on 127.0.0.1:" + port + ": " + e.Message);
					return 1;
				}

				var done = new ManualResetEvent(false);
				Console.CancelKeyPress += (sender, e) => {
					e.Cancel = true;
					done.Set();
				};
				using var term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, e => {
					e.Cancel = true;
					done.Set();
				});
				var input = new Thread(() => {
					string line;
					while ((line = Console.ReadLine()) != null) {
						if (line.Trim() == "quit") {
							done.Set();
							return;
						}
					}
				});
				input.IsBackground = true;
				input.Start();
				done.WaitOne();
				server.Stop();
			}
			return 0;
		}
	}
}
