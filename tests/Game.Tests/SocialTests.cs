using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;
using static Game.Tests.Steps;

namespace Game.Tests {
	/// <summary>Issue 13: gifts (J38), friend requests (J39), friends (J40), finding friends (J41), Facebook invites (J42), linking Facebook (J3) and Google Play (J4).</summary>
	public class SocialTests {
		// ---- helpers ----

		private static GameServerStandIn.Player MadeUp(GameRun game, string name) {
			return game.Server.WithState(s => s.MadeUpPlayers.Values.Single(x => x.PfName == name));
		}

		/// <summary>After a link: the game restarts itself, logs in again and the user touches to start.</summary>
		private static void AfterRestart(GameRun game) {
			var before = App.AdmitCode;
			game.Until(() => game.Scene == "Intro" && App.AdmitCode != before, 30f, "the restart's login");
			game.ToLobby();
		}

		private static void BecomeFriends(GameState s, GameServerStandIn.Player me, string name) {
			var other = s.MadeUpPlayers.Values.Single(x => x.PfName == name);
			me.Friends.Add(other.Uidx);
			other.Friends.Add(me.Uidx);
			me.Messages.Clear();
		}

		// ---- one test per job ----

		[Fact]
		public void J38_ANewUserClaimsTheTeamsWelcomeGift() {
			using (var game = Lobby()) {
				var mail = Step(game, "tap OnMassageClick", "Label(GiftTitle)");
				Assert.Contains("Label(GiftTitle): A gift from the team\n  Label(ItemName): Gold\n  Label(ItemCount): x  1,000", mail);
				Assert.Contains("badges: Tab(Gift), Tab(Message)", mail);

				var claimed = Step(game, "click Sprite(GetButton)", "Label(Gold): 6,000");
				Assert.Equal(6000, Me(game).Gold);
				Assert.Equal(6000, App.Gold);
				Assert.Empty(Me(game).Gifts);
				Assert.DoesNotContain("Label(GiftTitle)", claimed);
			}
		}

		[Fact]
		public void J39_AFriendRequestFromAMadeUpUserIsAccepted() {
			using (var game = Lobby()) {
				Step(game, "tap OnMassageClick", "Label(GiftTitle)");
				Step(game, "click Tab(Message)", "Label(NameMessage): [ffff00]Lucky Trout[-]  sent you a friend request.");

				game.Do("click Sprite(OkButton)");
				game.Until(() => !game.Show().Contains("Lucky Trout"), 10f, "the request to go");
				Assert.Empty(Me(game).Messages);
				Assert.Equal(new[] { MadeUp(game, "Lucky Trout").Uidx }, Me(game).Friends);
				Assert.Contains(Me(game).Uidx, MadeUp(game, "Lucky Trout").Friends);
			}
		}

		[Fact]
		public void J40_AFriendIsSentAHookGiftThenViewedAndRemoved() {
			using (var game = Lobby((s, me) => BecomeFriends(s, me, "Lucky Trout"))) {
				var friends = Step(game, "tap OnFriendClick", "Label(Name): Lucky Trout\n  Label(LastLogin): Last login ");
				Assert.Contains("Label(Gift): Send Gift", friends);

				var sent = Step(game, "click Sprite(Button)", "Label(Time): 23:59:5");
				var gift = Assert.Single(MadeUp(game, "Lucky Trout").Gifts);
				Assert.Equal(("friend_gift", "currency", 3L, 1L, Me(game).PfName), (gift.Title, gift.ItemType, gift.ItemIdx, gift.ItemCount, gift.SenderName));
				Assert.DoesNotContain("Send Gift", sent);

				Step(game, "click Item(Friend)(Clone)", "Label(Name): Lucky Trout\n  Label(Level): 3\n  Label(Reject): Remove Friend");
				Step(game, "click Sprite(RejectButton)", "Label(Message): Remove this angler from your friends?");
				game.Do("click Sprite(OkButton)");
				game.Until(() => TopView is UIFriendController && !game.Show().Contains("Lucky Trout"), 10f, "the friend list without her");
				Assert.Empty(Me(game).Friends);
				Assert.DoesNotContain(Me(game).Uidx, MadeUp(game, "Lucky Trout").Friends);
			}
		}

		[Fact]
		public void J41_AUserFoundByNameIsSentARequest_AnEmptyNameOnlyAsksForOne() {
			using (var game = Lobby()) {
				Step(game, "tap OnFriendClick", "Label(FriendCount): Friends: 0");
				var recommended = Step(game, "click Tab(Recommend)", "Label(Name): Captain Cod");
				Assert.DoesNotContain("Lucky Trout", recommended);

				game.Do("type");
				Step(game, "click Sprite(SearchButton)", "Label(Title): Enter a name\n  Label(Message): No angler with that name was found.");
				Assert.DoesNotContain("friend_search", game.Log);
				game.Do("tap OnOkClick");

				game.Do("type pike");
				game.Do("click Sprite(SearchButton)");
				game.Until(() => game.Log.Contains("\"name\":\"pike\"") && !game.Show().Contains("Captain Cod"), 10f, "the search");
				Assert.Contains("Label(Name): Old Pike", game.Show());

				game.Do("click Sprite(Button)");
				game.Until(() => MadeUp(game, "Old Pike").Messages.Count > 0, 10f, "the request");
				var request = Assert.Single(MadeUp(game, "Old Pike").Messages);
				Assert.Equal((Me(game).Uidx, "FRIEND_REQUEST"), (request.SenderIdx, request.Title));
				Assert.False(Util.GetComponentInChildren<UIButton>(GameRun.Find<UIFriendController>().m_recommendGrid.gameObject, "Sprite(Button)").isEnabled);
			}
		}

		[Fact]
		public void J42_AfterLinkingFacebookFromTheInviteTabTheUserInvitesAndSeesTheRewardsLocked() {
			using (var game = Lobby()) {
				Step(game, "tap OnFriendClick", "Label(FriendCount): Friends: 0");
				Step(game, "click Tab(Invite)", "Label(Confirm): Log in with Facebook");
				game.Do("click Sprite(FaceBookConfirmButton)");
				AfterRestart(game);
				Assert.Equal("f", Me(game).Platforms.Keys.Single());

				Step(game, "tap OnFriendClick", "Label(FriendCount): Friends: 0");
				Step(game, "click Tab(Invite)", "Label(FriendCount): Friends playing: 0");
				Step(game, "click Sprite(FaceBookInviteButton)", "Label(Message): Invitation sent.");

				var rewards = Step(game, "click Sprite(RewardInfoButton)", "Label(FriendCount): 1friends\n  Label(Count): x 5,000");
				Assert.Contains("face_book_check", game.Log);
				Assert.All(GameRun.Find<UIFriendFaceBookRewardPopupController>().m_buttonList, x => Assert.False(x.isEnabled));
			}
		}

		[Fact]
		public void J3_LinkingFacebookFromTheLobbyRestartsSignedIn_AndTheNextStartLogsInThroughFacebook() {
			using (var game = Lobby()) {
				var uidx = Me(game).Uidx;
				game.Do("tap OnFacebookClick");
				AfterRestart(game);
				var me = Me(game);
				Assert.Equal(uidx, me.Uidx);
				Assert.StartsWith("fb_", me.Platforms["f"]);
				game.Until(() => game.Show().Contains("Label(UserName): " + me.PfName), 10f, "the Facebook name");

				game.Restart();
				game.ToLobby();
				Assert.Contains("\"link_platform\":\"f\",\"pf_id\":\"" + me.Platforms["f"] + "\"", game.Log);
				Assert.Equal(uidx, App.UIdx);
				Assert.Equal(uidx, Me(game).Uidx);
			}
		}

		[Fact]
		public void J4_LinkingGooglePlayRestartsSignedIn_ThenItsLeaderboardAndAchievementsOpen() {
			using (var game = Lobby()) {
				game.Do("tap OnGooglePlayControllerClick");
				AfterRestart(game);
				Assert.StartsWith("g_", Me(game).Platforms["g"]);
				Assert.Contains("\"link_platform\":\"g\"", game.Log);

				game.Do("tap OnGooglePlayControllerClick");
				game.Do("tap OnGooglePlayLeaderboardClick");
				game.Do("tap OnGooglPlayAchievementClick");
				Assert.True(GameRun.Find<LobbyRootViewController>().m_rootGooglePlay.activeSelf);
				Assert.Contains("Social.ShowLeaderboardUI()", game.Log);
				Assert.Contains("Social.ShowAchievementsUI()", game.Log);
			}
		}

		// ---- rules and error paths ----

		[Fact]
		public void AGiftTheBagHasNoRoomForIsNotClaimed_TheMailboxOffersTheBag() {
			using (var game = Lobby((s, me) => {
				MailHandlers.SendGift(s, me, "facebook_invitation", string.Empty, ItemTypes.Rod, 1, 1, DateTime.Now);
				me.BagSize = me.Items.Count;
			})) {
				Step(game, "tap OnMassageClick", "Label(GiftTitle): Facebook invite reward");
				Step(game, "click Sprite(AllGetButton)", "Label(Title): Notice\n  Label(Message): Your bag is full. Make more room in your bag?");
				Assert.Equal(2, Me(game).Gifts.Count);
				Assert.Equal(5000, Me(game).Gold);

				game.Do("tap OnOkClick");
				game.Until(() => game.Show().Contains("screens: LobbyRootViewController > Panel(UIMessage)(Clone) > Panel(UIMyBag)(Clone)") && game.Show().Contains("Label(Title): Expand Bag"), 10f, "the bag's extend prompt");
			}
		}

		[Fact]
		public void FriendRequestsGoOnlyBetweenStrangersWithinTheFriendLimit_AcceptingClearsThemBothWays() {
			using (var server = new StandInServer(0, Path.Combine(AppContext.BaseDirectory, "Resources"))) {
				var a = SignIn(server, "device-a");
				var b = SignIn(server, "device-b");
				Assert.Equal(1000, Call(server, a, "friend_request", "friend_idx", b.Uidx).Code);
				Assert.Equal(FriendHandlers.AlreadyFriendOrAsked, Call(server, a, "friend_request", "friend_idx", b.Uidx).Code);
				Assert.Equal(FriendHandlers.AlreadyFriendOrAsked, Call(server, b, "friend_request", "friend_idx", a.Uidx).Code);
				Assert.DoesNotContain(Names(server, Call(server, a, "friend_recommend"), "recommend"), x => x == b.Player.PfName);

				var request = b.Player.Messages.Single(x => x.SenderIdx == a.Uidx);
				Assert.Equal(1000, Call(server, b, "friend_allow", "sender_idx", a.Uidx, "message_idx", request.MessageIdx).Code);
				Assert.Contains(b.Uidx, a.Player.Friends);
				Assert.Contains(a.Uidx, b.Player.Friends);
				Assert.DoesNotContain(b.Player.Messages, x => x.SenderIdx == a.Uidx);
				Assert.Equal(FriendHandlers.AlreadyFriendOrAsked, Call(server, a, "friend_request", "friend_idx", b.Uidx).Code);

				var c = SignIn(server, "device-c");
				for (var i = 0; i < FriendHandlers.MaxFriends; i++) {
					c.Player.Friends.Add(9000 + i);
				}
				Assert.Equal(FriendHandlers.FriendListFull, Call(server, a, "friend_request", "friend_idx", c.Uidx).Code);
				var lucky = c.Player.Messages.Single();
				Assert.Equal(FriendHandlers.FriendListFull, Call(server, c, "friend_allow", "sender_idx", lucky.SenderIdx, "message_idx", lucky.MessageIdx).Code);
				Assert.Equal(1000, Call(server, c, "friend_deny", "sender_idx", lucky.SenderIdx, "message_idx", lucky.MessageIdx).Code);
				Assert.Empty(c.Player.Messages);
			}
		}

		[Fact]
		public void AHookGiftWaitsOutItsCoolDown_AMadeUpFriendReturnsOneOncePerCoolDown() {
			using (var server = new StandInServer(0, Path.Combine(AppContext.BaseDirectory, "Resources"))) {
				var now = DateTime.Now;
				server.Clock = () => now;
				server.State.SessionLifetime = TimeSpan.FromDays(365);
				var a = SignIn(server, "device-a");
				var lucky = server.State.MadeUpPlayers.Values.Single(x => x.PfName == "Lucky Trout");
				var request = a.Player.Messages.Single();
				Call(server, a, "friend_allow", "sender_idx", lucky.Uidx, "message_idx", request.MessageIdx);
				a.Player.Gifts.Clear();

				Assert.Equal(1000, Call(server, a, "friend_gift", "friend_idx", lucky.Uidx).Code);
				Assert.Equal(FriendHandlers.GiftCoolingDown, Call(server, a, "friend_gift", "friend_idx", lucky.Uidx).Code);
				Assert.Single(a.Player.Gifts, x => x.Title == "friend_gift" && x.SenderName == "Lucky Trout");
				var friends = (List<object>)Call(server, a, "friends")["friends"];
				Assert.Equal(FriendHandlers.GiftCoolDownHours * 3600, ((Dictionary<string, object>)friends.Single())["diff_time"]);

				now = now.AddHours(FriendHandlers.GiftCoolDownHours);
				Assert.Equal(1000, Call(server, a, "friend_gift", "friend_idx", lucky.Uidx).Code);
				Assert.Equal(2, lucky.Gifts.Count);
				Assert.Equal(2, a.Player.Gifts.Count);
				Assert.Equal(Codes.NotFound, Call(server, a, "friend_gift", "friend_idx", server.State.MadeUpPlayers.Values.First(x => x != lucky).Uidx).Code);
			}
		}

		[Fact]
		public void AFacebookInviteRewardIsMailedOnce_ThenAnswers2025() {
			using (var server = new StandInServer(0, Path.Combine(AppContext.BaseDirectory, "Resources"))) {
				var a = SignIn(server, "device-a");
				Assert.Equal(1000, Call(server, a, "face_book_reward", "friend_count", 30L).Code);
				var gift = a.Player.Gifts.Single(x => x.Title == "facebook_invitation");
				Assert.Equal((ItemTypes.Rod, 23L, 1L), (gift.ItemType, gift.ItemIdx, gift.ItemCount));
				Assert.Equal(new object[] { 30L }, (List<object>)Call(server, a, "face_book_check")["rewarded"]);
				Assert.Equal(2025, Call(server, a, "face_book_reward", "friend_count", 30L).Code);
				Assert.Equal(Codes.NotFound, Call(server, a, "face_book_reward", "friend_count", 2L).Code);
				Assert.Single(a.Player.Gifts, x => x.Title == "facebook_invitation");
			}
		}

		[Fact]
		public void ExpiredGiftsAndRequestsLeaveTheMailbox_AndCannotBeClaimed() {
			using (var server = new StandInServer(0, Path.Combine(AppContext.BaseDirectory, "Resources"))) {
				var now = DateTime.Now;
				server.Clock = () => now;
				server.State.SessionLifetime = TimeSpan.FromDays(365);
				var a = SignIn(server, "device-a");
				var welcome = a.Player.Gifts.Single();
				Assert.Single((List<object>)Call(server, a, "messages")["messages"]);

				now = now.AddDays(MailHandlers.MessageDays).AddSeconds(1);
				Assert.Empty((List<object>)Call(server, a, "messages")["messages"]);
				now = welcome.Expires;
				Assert.Empty((List<object>)Call(server, a, "gifts")["gifts"]);
				Assert.Equal(Codes.NotFound, Call(server, a, "gift_receive", "gift_idx", welcome.Idx).Code);
				Assert.Equal(Rules.StartGold, a.Player.Gold);
			}
		}

		// ---- server sessions for the rule tests ----

		private sealed class Session {
			public long Uidx;
			public string AdmitCode;
			public GameServerStandIn.Player Player;
		}

		private static Session SignIn(StandInServer server, string deviceId) {
			var login = server.Call("login", new Dictionary<string, object> {
				{ "device_id", deviceId }, { "link_platform", "n" }, { "pf_id", "" }, { "pf_name", "" }, { "pf_img", "" },
			});
			var uidx = (long)login["uidx"];
			return new Session { Uidx = uidx, AdmitCode = (string)login["admit_code"], Player = server.State.Get(uidx) };
		}

		private static Reply Call(StandInServer server, Session session, string subUrl, params object[] keysAndValues) {
			var packet = new Dictionary<string, object> { { "uidx", session.Uidx }, { "admit_code", session.AdmitCode } };
			for (var i = 0; i + 1 < keysAndValues.Length; i += 2) {
				packet[(string)keysAndValues[i]] = keysAndValues[i + 1];
			}
			return server.Call(subUrl, packet);
		}

		private static IEnumerable<string> Names(StandInServer server, Reply reply, string list) {
			return ((List<object>)reply[list]).Select(x => (string)((Dictionary<string, object>)x)["pf_name"]);
		}
	}
}
