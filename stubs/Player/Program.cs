// The Player: the host's part (what the Unity player does on a phone) for the engine stand-in (see README). It starts the first scene, runs about 30 frames a second, and takes the user's commands (tap, click, type, key, finger, show, wait, quit) from standard input.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player {
	public static class Program {
		internal const int m_framesPerSecond = 30;
		private const float m_frameSeconds = 1f / m_framesPerSecond;

		/// <summary>
		/// Options: --resources DIR, --scenes DIR, --data DIR (PlayerPrefs and the device's files),
		/// --scene NAME (the first scene, default Entry). Resources and Scenes default to the folders
		/// beside this program.
		/// </summary>
		public static int Main(string[] args) {
			string firstScene = "Entry";
			EngineHost.ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
			EngineHost.ScenesRoot = Path.Combine(AppContext.BaseDirectory, "Scenes");
			for (int i = 0; i < args.Length; i++) {
				string value = i + 1 < args.Length ? args[i + 1] : null;
				switch (args[i]) {
				case "--resources": EngineHost.ResourcesRoot = value; i++; break;
				case "--scenes": EngineHost.ScenesRoot = value; i++; break;
				case "--data": EngineHost.PersistentDataPath = value; i++; break;
				case "--scene": firstScene = value; i++; break;
				default:
					Console.Error.WriteLine("usage: Player [--resources DIR] [--scenes DIR] [--data DIR] [--scene NAME]");
					return 2;
				}
			}

			// UNet's match service is the game-server stand-in, at the address of the settings' version server.
			Uri versionServer;
			if (Uri.TryCreate(AppSettings.Instance.CurrentBuild.GetServerVersion().m_versionServerUrl, UriKind.Absolute, out versionServer)) {
				EngineHost.MatchServiceUrl = versionServer.GetLeftPart(UriPartial.Authority) + "/";
			}

			// Standard input is read on its own thread; the commands run on the frame thread.
			var commands = new BlockingCollection<string>();
			var reader = new Thread(() => {
				string line;
				while ((line = Console.In.ReadLine()) != null) {
					commands.Add(line);
				}
				commands.CompleteAdding();
			});
			reader.IsBackground = true;
			reader.Start();

			var hands = new PlayerCommands(Console.Out);
			try {
				EngineHost.Boot(firstScene);
			} catch (Exception e) {
				Console.WriteLine("error: the first scene did not start: " + e);
				return 1;
			}
			string scene = ActiveSceneName();
			Console.WriteLine("scene: " + scene);

			var clock = Stopwatch.StartNew();
			double nextFrame = 0.0;
			while (true) {
				// Between frames: the next command, unless a wait is running.
				if (hands.WaitFramesLeft == 0) {
					string line;
					if (commands.TryTake(out line)) {
						if (!hands.Execute(line)) {
							break;
						}
					} else if (commands.IsCompleted) {
						// End of input and nothing left to wait for.
						break;
					}
				}

				try {
					EngineHost.Step(m_frameSeconds);
				} catch (Exception e) {
					// As in Unity, a fault is reported and the next frame runs.
					Console.WriteLine("error: " + e);
				}
				hands.FrameDone();

				string now = ActiveSceneName();
				if (now != scene) {
					scene = now;
					Console.WriteLine("scene: " + scene);
				}
				if (EngineHost.QuitRequested) {
					Console.WriteLine("quit requested by the game");
					break;
				}

				// About 30 frames a second of real time; a late frame does not make the next ones hurry.
				nextFrame += m_frameSeconds;
				double wait = nextFrame - clock.Elapsed.TotalSeconds;
				if (wait > 0) {
					Thread.Sleep(TimeSpan.FromSeconds(wait));
				} else if (wait < -m_frameSeconds) {
					nextFrame = clock.Elapsed.TotalSeconds;
				}
			}
			Console.Out.Flush();
			return 0;
		}

		private static string ActiveSceneName() {
			try {
				return SceneManager.GetActiveScene().name;
			} catch (Exception) {
				return string.Empty;
			}
		}
	}
}
