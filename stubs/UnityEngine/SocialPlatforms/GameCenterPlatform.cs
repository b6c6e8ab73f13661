// Stand-in for Unity's UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform (engine stand-in; see README): the same stand-in sign-in as Local, under its own name.
namespace UnityEngine.SocialPlatforms.GameCenter {
	public class GameCenterPlatform : Local {
		public static void ShowDefaultAchievementCompletionBanner(bool value) {
			Debug.Log("GameCenterPlatform.ShowDefaultAchievementCompletionBanner(" + value + ")");
		}
	}
}
