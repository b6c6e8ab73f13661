using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Steps;

namespace Game.Tests {
	/// <summary>
	/// The Player's start with no game-server, then the engine rules the game rests on
	/// (message order, coroutine waits, destroyed equals null, Instantiate copies, prefab
	/// placeholders, PlayerPrefs), each through the game code that uses it.
	/// </summary>
	public class EngineRulesTests {
		[Fact]
		public void Player_WithNoServer_FadesTheLogo_LoadsIntro_AndWaitsOnTheVersionRequestWithItsRetryBox() {
			// With no server, the logo's alpha is near half after 0.5 s, and the scene is still
			// Entry after 2 s. Intro comes within a further second, and the retry box within 10 s.
			using (var game = new GameRun(startServer: false)) {
				var logo = GameRun.Find<EntryRootViewController>().m_uiBlendingLogo;
				game.Frames(0.5f);
				Assert.InRange(logo.alpha, 0.4f, 0.6f);
				game.Frames(1.5f);
				Assert.Equal("Entry", game.Scene);
				Assert.True(logo.gameObject.activeSelf);

				game.Until(() => game.Scene == "Intro", 1f, "the Intro scene after the 1.2 s hold");
				game.Until(() => Screens.GetTopViewController() is UIMessageBoxController, 10f, "the retry box");
				// No admit code is set because the version request never gets an answer.
				Assert.True(string.IsNullOrEmpty(App.AdmitCode));
				Assert.Contains(TableManager.Instance.GetString("common_recontect_01"), game.Show());
			}
		}

		[Fact]
		public void LeavingTheLobbySceneRunsItsOnDisable_SoTheScheduleStopsCallingIt() {
			// The Lobby scene sets the schedule's water-flow callback. Loading Intro must clear it
			// and the event-package callback through the lobby's OnDisable.
			using (var game = new GameRun()) {
				game.ToLobby();
				var schedule = SingletonMonoBehaviour<ScheduleManager>.Instance;
				Assert.NotNull(schedule.UpdateLobbyWaterFlowCallBack);

				App.LoadLevel("Intro");
				game.Until(() => game.Scene == "Intro", 5f, "the Intro scene");

				Assert.Null(schedule.UpdateLobbyWaterFlowCallBack);
				Assert.Null(schedule.UpdateEventPackageCallBack);
			}
		}

		[Fact]
		public void AToastWaitsItsSecondsInGameTime_SoItStaysWhileTheGameIsPaused() {
			using (var game = Intro()) {
				Screens.ShowToast("paused", Global.ToastType.toast_default, 1f);
				var toast = Screens.ToastController;
				Assert.NotNull(toast);

				// The finally block sets timeScale back to 1 even if an assert fails, so later
				// frames are not left paused.
				Time.timeScale = 0f;
				try {
					game.Frames(2f);
					Assert.True(toast != null);
				} finally {
					Time.timeScale = 1f;
				}
				// The toast was given 1 s, so it is still up at 0.8 s of game time and gone by 1.2
				// s. The 2 s spent paused do not count.
				game.Frames(0.8f);
				Assert.True(toast != null);
				game.Frames(0.4f);
				Assert.True(toast == null);
				Assert.Null(Screens.ToastController);
			}
		}

		[Fact]
		public void AScreenDestroyedByARestartComparesEqualToNull_SoTheStackPurgesIt() {
			using (var game = Intro()) {
				Screens.ShowMessageBox("before", "before the restart", () => { });
				var before = Screens.GetTopViewController();

				// The restart destroys the box shown before it, and a second of frames lets that
				// happen.
				App.ApplicationRestart();
				game.Frames(1f);
				Assert.True(before == null);

				Screens.ShowMessageBox("after", "after the restart", () => { });
				var after = Screens.GetTopViewController();
				Assert.True(after != null);
				// The new box is also the back root, so the destroyed box no longer sits beneath
				// it on the stack.
				Assert.Same(after, Screens.GetBackRootViewController());
			}
		}

		[Fact]
		public void EachMessageBoxIsItsOwnCopyOfThePrefab_WithItsFieldsOnItsOwnChildren() {
			using (var game = Intro()) {
				Screens.ShowMessageBox("first", "one", () => { });
				var first = (UIMessageBoxController)Screens.GetTopViewController();
				Screens.ShowMessageBox("second", "two", () => { });
				var second = (UIMessageBoxController)Screens.GetTopViewController();

				// Two boxes are separate objects, and each one's fields point at children of its
				// own copy, holding its own text.
				Assert.NotSame(first, second);
				Assert.Equal("first", first.m_uiTitle.text);
				Assert.Equal("second", second.m_uiTitle.text);
				Assert.True(first.m_uiTitle.transform.IsChildOf(first.transform));
				Assert.True(second.m_uimessageDefault.transform.IsChildOf(second.transform));
				Assert.Equal("two", second.m_uimessageDefault.text);
			}
		}

		[Fact]
		public void ALevelUpToastBuildsOnTheBlankPlaceholderOfTheEffectItsPrefabLeavesUnset() {
			using (var game = Intro()) {
				Screens.ShowToast("Level 2", Global.ToastType.level_up, 1f);
				var toast = Screens.ToastController;
				game.Frames(0.3f);

				// After 0.3 s the toast's block back holds an effect cloned from m_levelUpEffect.
				// The log must not hold a stack trace from UIToastController.
				var effect = toast.m_uiBlockBack.GetComponentInChildren<SimpleMaterialRenderQueue>();
				Assert.NotNull(effect);
				Assert.Equal("m_levelUpEffect(Clone)", effect.name);
				Assert.DoesNotContain("at UIToastController", game.Log);
			}
		}

		[Fact]
		public void TheDeviceIdIsKeptInPlayerPrefs_SoARestartKeepsItWhenTheSystemIdChanges() {
			// Both runs use the same temporary data folder and skip the boot.
			var dir = Directory.CreateTempSubdirectory("game-test-").FullName;
			try {
				string first;
				using (new GameRun(startServer: false, dataDir: dir, boot: false)) {
					first = App.DeviceId;
				}
				// Deleting this file changes the system device id in the next run while
				// PlayerPrefs stays.
				File.Delete(Path.Combine(dir, "device_id.txt"));

				using (new GameRun(startServer: false, dataDir: dir, boot: false)) {
					Assert.NotEqual(first, SystemInfo.deviceUniqueIdentifier);
					// The game's device id must stay the first run's id even though the system id
					// changed.
					Assert.Equal(first, App.DeviceId);
				}
			} finally {
				// The temporary folder is removed even when an assert fails.
				Directory.Delete(dir, true);
			}
		}
	}
}
