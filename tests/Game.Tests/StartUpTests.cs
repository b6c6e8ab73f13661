using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	public class StartUpTests {
		[Fact]
		public void J1_NewDeviceGoesFromTheLogoThroughThePatchAndGuestLoginToTheLobby() {
			using (var game = new GameRun()) {
				game.Until(() => game.Scene == "Intro", 10f, "the Intro scene");
				game.ToLobby();

				var player = game.Server.WithState(s => s.Players.Values.Single());
				Assert.Equal("n", player.Platforms.Count == 0 ? "n" : player.Platforms.Keys.First());
				Assert.Contains("Label(Gold): 5,000", game.Show());
			}
		}
	}
}
