/*
 * Contest tests that drive the game through its UI against an in-process server whose clock and
 * dice each test can set. Lobby builds a user and an optional normal ticket; ToContest, ToEnter
 * and EnterContest each build on the one before to reach deeper screens. Assertions read the
 * rendered screen text from game.Show(), count requests with game.Sent, and read server-side state
 * through Me and Entry. Server state is read or changed inside WithState, while UI steps wait with
 * Until or Frames so panels can open before they are read.
 */
using System;
using System.Linq;
using GameServerStandIn;
using Xunit;
using States = GameRootViewController.States;
using static Game.Tests.Steps;

namespace Game.Tests {
	/// <summary>Contests (J19 browse and rankings, J20 enter and fish) and the rules they rest on.</summary>
	public class ContestTests {
		// The open group of contest 1 (TB_CONTEST_GROUP 1: "max", normal ticket, every day until 2099-12-31 23:59:59)
		// and its past group (3, over since 2024).
		private const long OpenGroup = 1;
		private const long PastGroup = 3;
		/// <summary>
		/// 20:00 on the last open day; adding 5 hours gives 01:00 the next day, past the group's
		/// 23:59:59 end, which the tests use to close the contest.
		/// </summary>
		private static readonly DateTime LastDay = new DateTime(2099, 12, 31, 20, 0, 0);

		// ---- helpers ----

		/// <summary>A new user in the Lobby with the tutorial skipped; with a ticket, the server's casts roll the open group's target fish.</summary>
		private static GameRun Lobby(bool ticket, DateTime? clock = null) {
			// Built here rather than by Steps.Lobby: the seed reads this game's server tables.
			var game = new GameRun();
			// Without a clock the server keeps its own, so tests that don't pass one run at the
			// real current time, inside the open group's span.
			if (clock != null) {
				game.Server.Clock = () => clock.Value;
			}
			// Set before ToLobby, so every roll during the run, including the cast that lands the
			// target fish, uses SecondPick.
			game.Server.WithState(s => s.Random = new SecondPick());
			game.ToLobby((s, p) => {
				if (ticket) {
					// Adds exactly one normal ticket to the new user during the lobby seed, before
					// the client loads its bag.
					s.AddItem(p, ItemTypes.Ticket, ContestRules.TicketIdx(game.Server.Tables, ContestRules.NormalTicket), 1, false);
				}
			});
			SkipTutorial(game);
			return game;
		}

		/// <summary>World map, then the first page's contest (Panel(UIContest)).</summary>
		private static string ToContest(GameRun game) {
			game.Do("click Sprite(StartButton)");
			// The world map counts as shown once a ContestName label appears.
			game.Until(() => game.Show().Contains("Label(ContestName)"), 10f, "the world map");
			game.Do("click Sprite(WorldMapContestButton) 1");
			game.Until(() => Top(game.Show()) == "Panel(UIContest)(Clone)", 10f, "the contest");
			// Half a second of frames lets the panel fill its lists before the snapshot is
			// returned.
			game.Frames(0.5f);
			return game.Show();
		}

		/// <summary>The open group's enter screen.</summary>
		private static string ToEnter(GameRun game) {
			ToContest(game);
			// Button 1 is the open group's entry on the first page.
			game.Do("click Sprite(Button) 1");
			game.Until(() => Top(game.Show()) == "Panel(UIContestEnter)(Clone)", 10f, "the enter screen");
			game.Frames(0.5f);
			return game.Show();
		}

		private static void EnterContest(GameRun game) {
			ToEnter(game);
			game.Do("click Sprite(EnterButton)");
			UntilReadyScreen(game);
		}

		private static ContestEntry Entry(GameRun game, long group) {
			return Me(game).Contests[group];
		}

		/// <summary>The server's dice: always the second of a choice (the open group's fish 1..4 -> its target fish 2).</summary>
		private sealed class SecondPick : Random {
			public override int Next(int maxValue) {
				// For 4 choices this returns min(1, 3) = 1, the second; for a single choice it
				// returns min(1, 0) = 0, so the result never goes out of range.
				return Math.Min(1, maxValue - 1);
			}
		}

		// ---- jobs ----

		[Fact]
		public void J19_TheContestListsTheOpenGroupAndThePastOne_ThePastRankingListsItsBestFirst_AndARankerCanBeAskedAsFriend() {
			using (var game = Lobby(false)) {
				var contest = ToContest(game);
				// Opening the contest sends exactly one contest_go request.
				Assert.Equal(1, game.Sent("contest_go"));
				Assert.Contains("Label(ContestTitle): " + TableManager.Instance.GetString("contest_group_name_01"), contest);
				Assert.Contains("Label(Ing): " + TableManager.Instance.GetString("contest_state_ing"), contest);
				// The open tab lists only the open group; the past group appears only under
				// Result.
				Assert.DoesNotContain(TableManager.Instance.GetString("contest_group_name_03"), contest);

				game.Do("click Tab(Result)");
				var past = game.Show();
				Assert.Contains("Label(ContestTitle): " + TableManager.Instance.GetString("contest_group_name_03"), past);
				game.Do("click Sprite(Button) 2");
				game.Until(() => Top(game.Show()) == "Panel(UIContestRank)(Clone)", 10f, "the ranking");
				var rank = game.Show();
				Assert.Contains("Label(Rank): -", rank);
				// Keeps the Label(ValueCount) lines that end in cm and parses the numbers with the
				// invariant culture, so "12.34cm" parses the same on any locale.
				var sizes = rank.Split('\n').Where(l => l.Contains("Label(ValueCount):") && l.Contains("cm")).Select(l => float.Parse(l.Split(':')[1].Replace("cm", "").Trim(), System.Globalization.CultureInfo.InvariantCulture)).ToList();
				Assert.True(sizes.Count >= 2);
				// Comparing the sizes with their descending sort checks that the best size comes
				// first.
				Assert.Equal(sizes.OrderByDescending(x => x), sizes);
				// A medal for the first three rankers, the place in figures from the fourth on.
				Assert.Equal(new[] { "-", "4" }, rank.Split('\n').Where(l => l.Contains("Label(Rank):")).Select(l => l.Split(':')[1].Trim()));

				// The past group's first ranker, taken from the server's own ranking, whose
				// mailbox should get the request.
				var first = game.Server.WithState(s => ContestRules.Ranking(s, game.Server.Tables.ByIdx("TB_CONTEST_GROUP", PastGroup)).First().Item1);
				game.Do("click Sprite(FriendRequest) 1");
				game.Frames(0.5f);
				Assert.Equal(1, game.Sent("friend_request"));
				// The request arrives as mail from the current user with the friend-request title.
				Assert.Contains(game.Server.WithState(s => first.Messages.ToList()), m => m.SenderIdx == App.UIdx && m.Title == MailHandlers.FriendRequestTitle);
				game.Do("click Sprite(FriendRequest) 1");
				// A second click sends nothing more: the count stays at 1.
				Assert.Equal(1, game.Sent("friend_request"));
			}
		}

		[Fact]
		public void J20_WithATicketTheUserEntersTheOpenContest_LandsItsTargetFish_AndOnceItIsOverSeesTheirSizeInItsRanking() {
			using (var game = Lobby(true, LastDay)) {
				Assert.Contains("Label(TicketValue): x 1", ToEnter(game));
				game.Do("click Sprite(EnterButton)");
				UntilReadyScreen(game);
				Assert.Equal(GameMode.Contest, App.GameMode);
				Assert.Equal(OpenGroup, App.ContestGroupIdx);
				// Entering spends the only ticket on the server side.
				Assert.Equal(0, game.Server.WithState(s => BagHandlers.CountItems(Me(game), ItemTypes.Ticket, ContestRules.TicketIdx(game.Server.Tables, ContestRules.NormalTicket))));

				Land(game);
				Assert.Equal(1, game.Sent("contest_throw"));
				var fish = Me(game).Catch;
				Assert.Equal(TableManager.Instance.GetContestGroup(OpenGroup).TargetFishIdx, fish.FishIdx);
				// Size is held in hundredths, e.g. 1234 gives "12.34cm", the text the result and
				// ranking screens show.
				var size = ((float)fish.Size / 100).ToString("f2") + "cm";
				var result = game.Show();
				Assert.Contains("Label(ContestType): " + TableManager.Instance.GetString("contest_nowcatch_02"), result);
				Assert.Contains("Label(ContestRecord): " + size, result);
				game.Do("click Sprite(InsertAquarium)");
				game.Until(() => State == States.Idle, 10f, "the ready screen");
				// After the fish goes to the aquarium the entry's best size and the user's exp
				// match that catch.
				Assert.Equal(fish.Size, Entry(game, OpenGroup).BestSize);
				Assert.Equal(fish.Exp, Me(game).Exp);

				// The contest is over: back in the Lobby it is among the results, and its ranking has the user first.
				game.Server.Clock = () => LastDay.AddHours(5);
				BackToLobby(game);
				var contest = ToContest(game);
				Assert.DoesNotContain("Label(Ing): " + TableManager.Instance.GetString("contest_state_ing"), contest);
				game.Do("click Tab(Result)");
				game.Do("click Sprite(Button) 1");
				game.Until(() => Top(game.Show()) == "Panel(UIContestRank)(Clone)", 10f, "the ranking");
				var rank = game.Show();
				Assert.Contains("Label(Title): " + TableManager.Instance.GetString("contest_group_name_01"), rank);
				// Exact-line counts, so the user's name and size must each appear on two lines of
				// the ranking.
				Assert.Equal(2, rank.Split('\n').Count(l => l.Trim() == "Label(UserName): " + App.PFName));
				Assert.Equal(2, rank.Split('\n').Count(l => l.Trim() == "Label(ValueCount): " + size));
				Assert.DoesNotContain("Label(Rank): -", rank);
			}
		}

		[Fact]
		public void J20_WithoutATicketEnteringOffersTheShopsTicketTab() {
			using (var game = Lobby(false)) {
				Assert.Contains("Label(TicketType): " + TableManager.Instance.GetString("contest_needticket_nomal"), ToEnter(game));
				game.Do("click Sprite(EnterButton)");
				game.Frames(0.5f);
				// Without a ticket the enter button shows a message box; OK leads to the shop's
				// ticket tab.
				Assert.Contains(TableManager.Instance.GetString("system_message_qucikgoing"), game.Show());
				game.Do("tap OnOkClick");
				game.Until(() => Top(game.Show()) == "Panel(UIShop)(Clone)", 10f, "the shop");
				game.Frames(0.5f);
				Assert.Contains(TableManager.Instance.GetString("name_item_ticket_nomalentr"), game.Show());
				Assert.Equal("Lobby", game.Scene);
				// The user stays in the Lobby and no contest group is set.
				Assert.Equal(0, Me(game).ContestGroupIdx);
			}
		}

		// ---- the rules these jobs rest on ----

		[Fact]
		public void ATicketEntersOneRun_EnteringAgainTheSameDayIsFree_TheNextDaysRunTakesANewTicket() {
			var day = new DateTime(2050, 6, 1, 10, 0, 0);
			using (var game = Lobby(true, day)) {
				EnterContest(game);
				BackToLobby(game);

				// The ticket was spent by the first entry, yet entering again the same day still
				// reaches the Game scene.
				Assert.Contains("Label(TicketValue): x 0", ToEnter(game));
				game.Do("click Sprite(EnterButton)");
				UntilReadyScreen(game, "the Game scene again");
				BackToLobby(game);

				// The next day the entry is refused with the go-to-shop message and the scene
				// stays Lobby.
				game.Server.Clock = () => day.AddDays(1);
				Assert.Contains("Label(TicketValue): x 1", ToEnter(game));
				game.Do("click Sprite(EnterButton)");
				game.Frames(0.5f);
				Assert.Contains(TableManager.Instance.GetString("system_message_qucikgoing"), game.Show());
				Assert.Equal("Lobby", game.Scene);
			}
		}

		[Fact]
		public void TheTicketsLastCatchClosesTheContestForTheUser_TheNextStartGoesBackToTheLobby() {
			using (var game = Lobby(true)) {
				EnterContest(game);
				// One catch short of the limit, so the next landing is the ticket's last.
				game.Server.WithState(s => Entry(game, OpenGroup).Catches = ContestRules.CatchesPerTicket - 1);
				Land(game);
				// The last catch closes the contest for this client.
				Assert.Equal(0, Root.m_contestThrowData.m_isOpen);
				game.Do("click Sprite(Sell)");
				game.Until(() => State == States.Idle, 10f, "the ready screen");
				Assert.Equal(ContestRules.CatchesPerTicket, Entry(game, OpenGroup).Catches);

				// Starting again shows the closed message without another contest_throw and OK
				// returns to the Lobby.
				game.Do("click Sprite(StartButton)");
				Assert.Contains(TableManager.Instance.GetString("contest_ui_text_02"), game.Show());
				Assert.Equal(1, game.Sent("contest_throw"));
				game.Do("tap OnOkClick");
				game.Until(() => game.Scene == "Lobby" && GameRun.Find<LobbyRootViewController>() != null, 20f, "the Lobby");
			}
		}

		[Fact]
		public void ACatchBeyondTheTicketsCatchesIsNeitherPaidNorCounted_SellingItShowsTheContestCountMessage() {
			using (var game = Lobby(true)) {
				EnterContest(game);
				game.Server.WithState(s => Entry(game, OpenGroup).Catches = ContestRules.CatchesPerTicket - 1);
				Land(game);
				// Reaching the limit between landing and selling makes the sale a catch beyond the
				// ticket.
				game.Server.WithState(s => Entry(game, OpenGroup).Catches = ContestRules.CatchesPerTicket);
				game.Do("click Sprite(Sell)");
				game.Frames(0.5f);
				Assert.Contains(TableManager.Instance.GetString("server_error_" + ContestHandlers.CatchesUsedUp), game.Show());
				// The refused sale leaves gold at 5000, the best size at 0 and the catch unsold.
				Assert.Equal(5000, Me(game).Gold);
				Assert.Equal(0, Entry(game, OpenGroup).BestSize);
				Assert.NotNull(Me(game).Catch);
			}
		}

		[Fact]
		public void ACastAfterTheContestIsOver_ShowsThatItEndedAndSpendsNothing() {
			using (var game = Lobby(true, LastDay)) {
				EnterContest(game);
				// The contest ends after entry and before the cast.
				game.Server.Clock = () => LastDay.AddHours(5);
				game.Do("click Sprite(StartButton)");
				game.Do("tap OnTapPressEvent");
				game.Do("tap OnTapReleaseEvent");
				game.Until(() => GameRun.Find<UIMessageBoxController>() != null, 20f, "the refusal");
				Assert.Contains(TableManager.Instance.GetString("server_error_" + ContestHandlers.ContestEnded), game.Show());
				// The refused cast leaves the hook count at 30 and yields no catch.
				Assert.Equal(30, Me(game).Hook);
				Assert.Null(Me(game).Catch);
				game.Do("tap OnOkClick");
				game.Until(() => State == States.Idle, 10f, "the ready screen");
			}
		}
	}
}
