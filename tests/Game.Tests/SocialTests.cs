/*
 * Drives the running game through its social screens with commands, then checks both the shown
 * screen text and the player records the test server holds. Each test starts in the Lobby, and an
 * optional seed can change the server's player before the Lobby loads, so the first screen already
 * reflects it. Helpers look up made-up players by display name, make two players mutual friends,
 * and wait out the restart that follows a platform link. Where the game answers through a server
 * round trip, Until polls the screen or the server state instead of asserting at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;
using static Game.Tests.Steps;

namespace Game.Tests {
	/// <summary>Gifts (J38), friend requests (J39), friends (J40), finding friends (J41), Facebook invites (J42), linking Facebook (J3) and Google Play (J4).</summary>
	public class SocialTests {
		// ---- helpers ----

		private static GameServerStandIn.Player MadeUp(GameRun game, string name) {
			// Single throws when no made-up player has the name or when several do, so a misspelt
			// or duplicated name fails the test here.
			return game.Server.WithState(s => s.MadeUpPlayers.Values.Single(x => x.PfName == name));
		}

		/// <summary>After a link: the game restarts itself, logs in again and the user touches to start.</summary>
		private static void AfterRestart(GameRun game) {
			// The code held before the link is kept so the wait below can tell the restart's fresh
			// login apart; waiting on the Intro scene alone could pass before that login is
			// answered.
			var before = App.AdmitCode;
			game.Until(() => game.Scene == "Intro" && App.AdmitCode != before, 30f, "the restart's login");
			game.ToLobby();
		}

		/// <summary>
		/// Runs as a Lobby seed, so it edits server state before the Lobby asks for it. Each side's
		/// list gets the other's uidx, the same two-way friendship that accepting a request
		/// produces in J39. The messages are cleared because a new player's messages hold Lucky
		/// Trout's friend request, which should not be offered by someone who is already a friend.
		/// </summary>
		private static void BecomeFriends(GameState s, GameServerStandIn.Player me, string name) {
			var other = s.MadeUpPlayers.Values.Single(x => x.PfName == name);
			me.Friends.Add(other.Uidx);
			other.Friends.Add(me.Uidx);
			me.Messages.Clear();
		}

		// ---- one test per job ----

		[Fact]
		public void J38_ANewUserClaimsTheTeamsWelcomeGift() {
			// The seed mails one boost gift before the Lobby loads, so the mailbox opened below
			// lists it beside the team's gold gift.
			using (var game = Lobby((s, p) => MailHandlers.SendGift(s, p, "operator_gift", null, ItemTypes.Boost, 1, 3, DateTime.Now))) {
				var mail = Step(game, "click Sprite(MessageButton)", "Label(GiftTitle)");
				Assert.Contains("Label(GiftTitle): A gift from the team\n  Label(ItemName): Gold\n  Label(ItemCount): x  1,000", mail);
				// A booster is named with its value.
				Assert.Contains("Label(ItemName): EXP Booster +20%", mail);
				// The badges line names the tabs that carry an unread marker; both tabs have one
				// here.
				Assert.Contains("badges: Tab(Gift), Tab(Message)", mail);

				// A gift that comes while the box is open is listed at the next refresh.
				var me = Me(game);
				// This second boost gift reaches the server while the mailbox is open, so the list
				// on screen does not include it yet.
				game.Server.WithState(s => MailHandlers.SendGift(s, me, "operator_gift", null, ItemTypes.Boost, 1, 3, DateTime.Now));
				// Claiming the gold gift: the 5,000 start gold (see J5) plus 1,000 gives 6,000,
				// and the server and the client must agree on it.
				Step(game, "click Sprite(GetButton)", "Label(Gold): 6,000");
				Assert.Equal(6000, Me(game).Gold);
				Assert.Equal(6000, App.Gold);
				// Only boost gifts remain after the claim, which shows that the gold gift was
				// removed and neither booster was taken with it.
				Assert.All(Me(game).Gifts, gift => Assert.Equal(ItemTypes.Boost, gift.ItemType));
				// Splitting on the booster's name gives three pieces exactly when it appears
				// twice, meaning the refresh listed the seeded booster and the one sent while the
				// box was open.
				game.Until(() => game.Show().Split("EXP Booster +20%").Length == 3, 10f, "both boosters' rows");
				Assert.DoesNotContain("Label(ItemName): Gold", game.Show());
			}
		}

		[Fact]
		public void J39_AFriendRequestFromAMadeUpUserIsAccepted() {
			// No seed is given, so the friend request shown below is among a new player's messages
			// on the server from the start.
			using (var game = Lobby()) {
				Step(game, "click Sprite(MessageButton)", "Label(GiftTitle)");
				Step(game, "click Tab(Message)", "Label(NameMessage): [ffff00]Lucky Trout[-]  sent you a friend request.");

				game.Do("click Sprite(OkButton)");
				// Accepting needs a server round trip, so the test polls until the request's row
				// is gone.
				game.Until(() => !game.Show().Contains("Lucky Trout"), 10f, "the request to go");
				Assert.Empty(Me(game).Messages);
				// Comparing with a one-element array also proves that there is no second friend;
				// the next line checks the other side of the friendship.
				Assert.Equal(new[] { MadeUp(game, "Lucky Trout").Uidx }, Me(game).Friends);
				Assert.Contains(Me(game).Uidx, MadeUp(game, "Lucky Trout").Friends);
			}
		}

		[Fact]
		public void J40_AFriendIsSentAHookGiftThenViewedAndRemoved() {
			using (var game = Lobby((s, me) => BecomeFriends(s, me, "Lucky Trout"))) {
				var friends = Step(game, "click Sprite(FriendButton)", "Label(Name): Lucky Trout\n  Label(LastLogin): Last login ");
				Assert.Contains("Label(Gift): Send Gift", friends);

				// Sending a gift swaps the button for a countdown; matching only the prefix
				// 23:59:5 leaves room for the seconds that pass before the screen is read.
				var sent = Step(game, "click Sprite(Button)", "Label(Time): 23:59:5");
				var gift = Assert.Single(MadeUp(game, "Lucky Trout").Gifts);
				// A single tuple compare checks title, type, the two numbers and the sender's name
				// on the friend's server record at once.
				Assert.Equal(("friend_gift", "currency", 3L, 1L, Me(game).PfName), (gift.Title, gift.ItemType, gift.ItemIdx, gift.ItemCount, gift.SenderName));
				Assert.DoesNotContain("Send Gift", sent);

				Step(game, "click Item(Friend)(Clone)", "Label(Name): Lucky Trout\n  Label(Level): 3\n  Label(Reject): Remove Friend");
				Step(game, "click Sprite(RejectButton)", "Label(Message): Remove this angler from your friends?");
				game.Do("click Sprite(OkButton)");
				// Requiring the friend list to be the top screen makes sure the confirm box and
				// the profile have closed, not merely that the name left the screen.
				game.Until(() => TopView is UIFriendController && !game.Show().Contains("Lucky Trout"), 10f, "the friend list without her");
				Assert.Empty(Me(game).Friends);
				Assert.DoesNotContain(Me(game).Uidx, MadeUp(game, "Lucky Trout").Friends);
			}
		}

		[Fact]
		public void J41_AUserFoundByNameIsSentARequest_AnEmptyNameOnlyAsksForOne() {
			using (var game = Lobby()) {
				Step(game, "click Sprite(FriendButton)", "Label(FriendCount): Friends: 0");
				var recommended = Step(game, "click Tab(Recommend)", "Label(Name): Captain Cod");
				Assert.DoesNotContain("Lucky Trout", recommended);

				// A type command with no text leaves the search field empty before the search is
				// pressed.
				game.Do("type");
				Step(game, "click Sprite(SearchButton)", "Label(Title): Enter a name\n  Label(Message): No angler with that name was found.");
				// The empty name is refused in the client: no friend_search request reaches the
				// log.
				Assert.DoesNotContain("friend_search", game.Log);
				game.Do("tap OnOkClick");

				game.Do("type pike");
				game.Do("click Sprite(SearchButton)");
				// The request body must carry the typed name, and Captain Cod leaving the list
				// shows that the results replaced the recommendations. The lower-case fragment
				// "pike" finds "Old Pike".
				game.Until(() => game.Log.Contains("\"name\":\"pike\"") && !game.Show().Contains("Captain Cod"), 10f, "the search");
				Assert.Contains("Label(Name): Old Pike", game.Show());

				game.Do("click Sprite(Button)");
				game.Until(() => MadeUp(game, "Old Pike").Messages.Count > 0, 10f, "the request");
				var request = Assert.Single(MadeUp(game, "Old Pike").Messages);
				Assert.Equal((Me(game).Uidx, "FRIEND_REQUEST"), (request.SenderIdx, request.Title));
				// The row's request button in the recommend grid is disabled once the request has
				// gone out.
				Assert.False(Util.GetComponentInChildren<UIButton>(GameRun.Find<UIFriendController>().m_recommendGrid.gameObject, "Sprite(Button)").isEnabled);
			}
		}

		[Fact]
		public void J42_AfterLinkingFacebookTheUserInvites_ClaimsTheSignInReward_AndAClaimTheServerAlreadyHasIsRefused() {
			using (var game = Lobby()) {
				Step(game, "click Sprite(FriendButton)", "Label(FriendCount): Friends: 0");
				Step(game, "click Tab(Invite)", "Label(Confirm): Log in with Facebook");
				// Confirming the login links the account and restarts the game, which AfterRestart
				// waits out.
				game.Do("click Sprite(FaceBookConfirmButton)");
				AfterRestart(game);
				// The platform key "f" is the only link on the server record after the restart.
				Assert.Equal("f", Me(game).Platforms.Keys.Single());

				Step(game, "click Sprite(FriendButton)", "Label(FriendCount): Friends: 0");
				Step(game, "click Tab(Invite)", "Label(FriendCount): Friends playing: 0");
				Step(game, "click Sprite(FaceBookInviteButton)", "Label(Message): Invitation sent.");

				// The first tier needs no Facebook friend playing (the stand-in's friends list is empty); the others stay locked.
				Step(game, "click Sprite(RewardInfoButton)", "Label(FriendCount): 0 friends\n  Label(Count): x 5,000");
				// Opening the reward popup sends face_book_check, and its request shows in the
				// log.
				Assert.Contains("face_book_check", game.Log);
				// Only the first of the five tiers is enabled while no Facebook friend plays.
				Assert.Equal(new[] { true, false, false, false, false }, GameRun.Find<UIFriendFaceBookRewardPopupController>().m_buttonList.Select(x => x.isEnabled));
				// A claim the server already has (made on another device) is refused with 2025.
				game.Server.WithState(st => { Me(game).FacebookRewards.Add(0); return 0; });
				Step(game, "click Sprite(RewardButton01)", "Label(Message): You have already claimed this reward.");
				Step(game, "tap OnOkClick");
				// The claim is cleared again so the next press can succeed.
				game.Server.WithState(st => { Me(game).FacebookRewards.Clear(); return 0; });

				Step(game, "click Sprite(RewardButton01)", "Label(Message): Reward received.");
				// Exactly one invitation gift is mailed, and its 5000 matches the tier's "x
				// 5,000".
				Assert.Single(Me(game).Gifts, x => x.Title == "facebook_invitation" && x.ItemCount == 5000);
				Assert.False(GameRun.Find<UIFriendFaceBookRewardPopupController>().m_buttonList[0].isEnabled);
			}
		}

		[Fact]
		public void J3_LinkingFacebookFromTheLobbyRestartsSignedIn_AndTheNextStartLogsInThroughFacebook() {
			using (var game = Lobby()) {
				// The uidx is kept so the test can prove that linking kept the same account and
				// did not make a new one.
				var uidx = Me(game).Uidx;
				game.Do("click Sprite(FacebookButton)");
				AfterRestart(game);
				var me = Me(game);
				Assert.Equal(uidx, me.Uidx);
				// The fb_ prefix is how the test server's platform ids for "f" begin.
				Assert.StartsWith("fb_", me.Platforms["f"]);
				game.Until(() => game.Show().Contains("Label(UserName): " + me.PfName), 10f, "the Facebook name");

				// This restart comes with no new link, so the login must use the stored platform
				// id; the log line below carries that exact pf_id.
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
				game.Do("click Sprite(GooglePlayButton)");
				AfterRestart(game);
				Assert.StartsWith("g_", Me(game).Platforms["g"]);
				// The link request named platform "g" in the log.
				Assert.Contains("\"link_platform\":\"g\"", game.Log);

				// Once linked, the Google Play button opens its panel (m_rootGooglePlay, checked
				// below) instead of linking again, so the two buttons inside it can be pressed.
				game.Do("click Sprite(GooglePlayButton)");
				game.Do("click Sprite(LeaderboardButton)");
				game.Do("click Sprite(AchievementButton)");
				Assert.True(GameRun.Find<LobbyRootViewController>().m_rootGooglePlay.activeSelf);
				// Both buttons call Unity's Social API, and the calls show in the log.
				Assert.Contains("Social.ShowLeaderboardUI()", game.Log);
				Assert.Contains("Social.ShowAchievementsUI()", game.Log);
			}
		}

		// ---- rules and error paths ----

		[Fact]
		public void AGiftTheBagHasNoRoomForIsNotClaimed_TheMailboxOffersTheBag() {
			using (var game = Lobby((s, me) => {
				MailHandlers.SendGift(s, me, "facebook_invitation", string.Empty, ItemTypes.Rod, 1, 1, DateTime.Now);
				// With the bag size equal to the item count, the bag has no free slot for the rod
				// gift.
				me.BagSize = me.Items.Count;
			})) {
				Step(game, "click Sprite(MessageButton)", "Label(GiftTitle): Facebook invite reward");
				// Claim-all is refused as a whole when one gift does not fit.
				Step(game, "click Sprite(AllGetButton)", "Label(Title): Notice\n  Label(Message): Your bag is full. Make more room in your bag?");
				// Two gifts remain, the rod and the gold gift, and gold is still at the 5,000
				// start value, so the gold gift was not claimed either.
				Assert.Equal(2, Me(game).Gifts.Count);
				Assert.Equal(5000, Me(game).Gold);

				game.Do("tap OnOkClick");
				// OK opens the bag on top of the message panel, with its expand prompt.
				game.Until(() => game.Show().Contains("screens: LobbyRootViewController > Panel(UIMessage)(Clone) > Panel(UIMyBag)(Clone)") && game.Show().Contains("Label(Title): Expand Bag"), 10f, "the bag's extend prompt");
			}
		}
	}
}
