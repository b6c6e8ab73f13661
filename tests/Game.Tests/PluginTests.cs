/*
 * Checks two plug-ins through the game paths that use them. A login packet carrying a display name
 * full of JSON-special characters must reach the server and come back unchanged. The tutorial's
 * typewriter must clear the tutorial's waiting flag only once the whole text is typed.
 */
using System.Collections;
using Brateto.Network;
using UnityEngine;
using Xunit;
using static Game.Tests.Steps;

namespace Game.Tests {
	/// <summary>
	/// The plug-in rules, through the game code that uses them: MiniJSON on GameServer's
	/// packet path and a typewriter's onFinished reaching the tutorial that waits for it (the billing
	/// stand-in answering unpaid: ShopTests.J24).
	/// </summary>
	public class PluginTests {
		[Fact]
		public void ASignInNameWithJsonsSpecialCharactersGoesOutAndComesBackWhole() {
			using (var game = new GameRun()) {
				game.Until(() => !string.IsNullOrEmpty(App.AdmitCode), 30f, "the guest login");
				// The name mixes a double quote, an apostrophe, a backslash, Hangul, an emoji (a
				// surrogate pair) and a newline; each needs escaping or multi-byte encoding in
				// JSON.
				var name = "Ann \"Fin\" O'Neil \\ 김 🐟\n2";
				IDictionary reply = null;

				Packet.Login(App.DeviceId, "f", "fb-json-test", name, "http://example.invalid/a?b=1&c=2", json => reply = json);
				game.Until(() => reply != null, 10f, "the login reply");

				Assert.Equal(1000L, (long)reply["code"]);
				Assert.Equal(name, (string)reply["pf_name"]);
				Assert.Equal("http://example.invalid/a?b=1&c=2", (string)reply["pf_img"]);
				// Integer numbers in the reply come back as long, which the casts above and below
				// rely on.
				Assert.IsType<long>(reply["uidx"]);
				// The name is also checked in the server's stored player, so the outgoing encoding
				// is tested and not only the echo.
				var player = game.Server.WithState(s => s.Get((long)reply["uidx"]));
				Assert.Equal(name, player.PfName);
			}
		}

		[Fact]
		public void TheTutorialTextsTypewriterTellsTheTutorialWhenItHasTypedTheWholeText() {
			using (var game = Intro(startServer: false)) {
				var tutorial = SingletonMonoBehaviour<TutorialManager>.Instance;
				App.TutorialStep = 0;

				tutorial.ShowTutorial(TutorialManager.TutorialStates.StartTutorial);
				// The flag is set as soon as the text starts. After a second it is still set and
				// the label does not yet hold the full text, so typing is still under way.
				Assert.True(tutorial.m_isTypeWriterEffectFinishCheck01);
				game.Frames(1f);
				Assert.True(tutorial.m_isTypeWriterEffectFinishCheck01);
				Assert.NotEqual(TableManager.Instance.GetString("tutorial_text_02"), tutorial.m_uiInfoType01.text);

				// Only the typewriter's onFinished clears the flag, and at that point the label
				// holds the whole string.
				game.Until(() => !tutorial.m_isTypeWriterEffectFinishCheck01, 5f, "the typewriter's onFinished");
				Assert.Equal(TableManager.Instance.GetString("tutorial_text_02"), tutorial.m_uiInfoType01.text);
			}
		}
	}
}
