// Stand-in for the Google Play Games plug-in's client configuration (sign-in stand-in; see README).

namespace GooglePlayGames.BasicApi {
	/// <summary>The options of the Play Games client; the game uses the defaults.</summary>
	public struct PlayGamesClientConfiguration {
		public class Builder {
			public PlayGamesClientConfiguration Build() {
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames.BasicApi.SavedGame {
	/// <summary>
	/// The saved-games client of the plug-in. The game names this namespace in a using but saves no
	/// games, so the client has no members here.
	/// </summary>
	public interface ISavedGameClient {
	}
}
