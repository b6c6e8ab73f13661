using System;
using System.Linq;
using GameServerStandIn;
using Xunit;
using States = GameRootViewController.States;

namespace Game.Tests {
	/// <summary>Issue 14: contests (J19 browse and rankings, J20 enter and fish) and the rules they rest on.</summary>
	public class ContestTests {
		// The open group of contest 1 (TB_CONTEST_GROUP 1: "max", normal ticket, every day until 2099-12-31 23:59:59)
		// and its past group (3, over since 2024).
		private const long OpenGroup = 1;
		private const long PastGroup = 3;
		private static readonly DateTime LastDay = new DateTime(2099, 12, 31, 20, 0, 0);

		// ---- helpers ----

		private static AppController App {
			get { return GameRun.Find<AppController>(); }
		}

		private static GameRootViewController Root {
			get { return GameRun.Find<GameRootViewController>(); }
		}

		private static States State {
			get { return (States)Root.GetState(); }
		}

		private static GameServerStandIn.Player Me(GameRun game) {
			return game.Server.WithState(s => s.Players.Values.Single());
		}

		private static string Top(string shown) {
			return shown.Split('\n').First(x => x.StartsWith("screens:")).Split('>').Last().Trim();
		}

		/// <summary>A new user in the Lobby with the tutorial skipped; with a ticket, the server's casts roll the open group's target fish.</summary>
		private static GameRun Lobby(bool ticket, DateTime? clock = null) {
			var game = new GameRun();
			if (clock != null) {
				game.Server.Clock = () => clock.Value;
			}
			game.Server.WithState(s => s.Random = new SecondPick());
			game.ToLobby(p => {
				if (ticket) {
					game.Server.State.AddItem(p, ItemTypes.Ticket, ContestRules.TicketIdx(game.Server.Tables, ContestRules.NormalTicket), 1, false);
				}
			});
			game.Do("click Button(TutorialSkip)");
			game.Frames(1f);
			return game;
		}

		/// <summary>World map, then the first page's contest (Panel(UIContest)).</summary>
		private static string ToContest(GameRun game) {
			game.Do("tap OnStartWorldMapClick");
			game.Until(() => game.Show().Contains("Label(ContestName)"), 10f, "the world map");
			game.Do("click Sprite(WorldMapContestButton) 1");
			game.Until(() => Top(game.Show()) == "Panel(UIContest)(Clone)" && game.Show().Contains("Label(ContestTitle)"), 10f, "the contest");
			return game.Show();
		}

		/// <summary>The open group's enter screen.</summary>
		private static string ToEnter(GameRun game) {
			ToContest(game);
			game.Do("click Sprite(Button) 1");
			game.Until(() => Top(game.Show()) == "Panel(UIContestEnter)(Clone)", 10f, "the enter screen");
			game.Frames(0.5f);
			return game.Show();
		}

		private static void ToGame(GameRun game) {
			ToEnter(game);
			game.Do("click Sprite(EnterButton)");
			game.Until(() => game.Scene == "Game" && Root != null && Root.GetState() != null && State == States.Idle, 20f, "the Game scene");
		}

		/// <summary>Start, cast, wait for the bite, hook it and fight (reel while the tension is low) until the end.</summary>
		private static void Fish(GameRun game) {
			game.Do("click Sprite(StartButton)");
			game.Do("tap OnTapPressEvent");
			game.Do("tap OnTapReleaseEvent");
			game.Until(() => State == States.Hook, 20f, "the bite");
			game.Do("tap OnTapPressEvent");
			var reeling = true;
			game.Until(() => {
				if (State != States.Fight) {
					return true;
				}
				var tension = Root.GetTensionNormalizedAmount();
				if (reeling && tension > Root.TensionNormalizedMax - 0.2f) {
					game.Do("tap OnTapReleaseEvent");
					reeling = false;
				} else if (!reeling && tension < Root.TensionNormalizedMax - 0.35f) {
					game.Do("tap OnTapPressEvent");
					reeling = true;
				}
				return false;
			}, 90f, "the end of the fight");
			game.Do("tap OnTapReleaseEvent");
			Assert.Equal(States.ResultSuccess, State);
			game.Until(() => Root.m_resultSuccessController.gameObject.activeSelf, 20f, "the catch");
		}

		private static ContestEntry Entry(GameRun game, long group) {
			return game.Server.WithState(s => s.Players.Values.Single().Contests[group]);
		}

		/// <summary>The server's dice: always the second of a choice (the open group's fish 1..4 -> its target fish 2).</summary>
		private sealed class SecondPick : Random {
			public override int Next(int maxValue) {
				return Math.Min(1, maxValue - 1);
			}
		}

		// ---- jobs ----

		[Fact]
		public void J19_TheContestListsTheOpenGroupAndThePastOne_ThePastRankingListsItsBestFirst_AndARankerCanBeAskedAsFriend() {
			using (var game = Lobby(false)) {
				var contest = ToContest(game);
				Assert.Equal(1, game.Sent("contest_go"));
				Assert.Contains("Label(ContestTitle): " + TableManager.Instance.GetString("contest_group_name_01"), contest);
				Assert.Contains("Label(Ing): " + TableManager.Instance.GetString("contest_state_ing"), contest);
				Assert.DoesNotContain(TableManager.Instance.GetString("contest_group_name_03"), contest);

				game.Do("click Tab(Result)");
				var past = game.Show();
				Assert.Contains("Label(ContestTitle): " + TableManager.Instance.GetString("contest_group_name_03"), past);
				game.Do("click Sprite(Button) 2");
				game.Until(() => Top(game.Show()) == "Panel(UIContestRank)(Clone)", 10f, "the ranking");
				var rank = game.Show();
				Assert.Contains("Label(Rank): -", rank);
				var sizes = rank.Split('\n').Where(l => l.Contains("Label(ValueCount):") && l.Contains("cm")).Select(l => float.Parse(l.Split(':')[1].Replace("cm", "").Trim(), System.Globalization.CultureInfo.InvariantCulture)).ToList();
				Assert.True(sizes.Count >= 2);
				Assert.Equal(sizes.OrderByDescending(x => x), sizes);

				var first = game.Server.WithState(s => ContestRules.Ranking(s, s.Tables(PastGroup)).First().Item1);
				game.Do("click Sprite(FriendRequest) 1");
				game.Frames(0.5f);
				Assert.Equal(1, game.Sent("friend_request"));
				Assert.Contains(game.Server.WithState(s => first.Messages.ToList()), m => m.SenderIdx == App.UIdx && m.Title == MailHandlers.FriendRequestTitle);
				game.Do("click Sprite(FriendRequest) 1");
				Assert.Equal(1, game.Sent("friend_request"));
			}
		}
	}
}
