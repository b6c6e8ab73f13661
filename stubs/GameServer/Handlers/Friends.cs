// Stand-in for the game's server: friends, friend requests and Facebook invite rewards (game-server stand-in; see README).
using System;
using System.Collections.Generic;

namespace GameServerStandIn {
	/// <summary>
	/// friends, friend_gift, friend_reject, friend_recommend, friend_search, friend_request,
	/// friend_allow, friend_deny, face_book_check, face_book_reward; and the made-up users the server
	/// starts with (GameState.MadeUpPlayers: other players with names, levels and gear, no device), so
	/// that a user has someone to recommend, find, befriend and hear from. A friend request is a
	/// message (title FRIEND_REQUEST) in the asked player's mailbox; a hook gift is a gift (title
	/// friend_gift) in the friend's. A made-up friend who gets a hook gift sends one back when its own
	/// cool-down allows.
	/// </summary>
	public static class FriendHandlers {
		/// <summary>Friends a player may have (UIFriendController offers a request only below it).</summary>
		public const long MaxFriends = 30;
		/// <summary>Hooks (TB_CURRENCY 3) in a friend's hook gift.</summary>
		public const long GiftHooks = 1;
		/// <summary>Hours before the same friend can be sent a hook gift again.</summary>
		public const long GiftCoolDownHours = 24;
		public const int RecommendCount = 10;
		public const int SearchCount = 20;
		/// <summary>Codes.AlreadyFriendOrAsked, FriendListFull, GiftCoolingDown, by the names the tests use.</summary>
		public const long AlreadyFriendOrAsked = Codes.AlreadyFriendOrAsked;
		public const long FriendListFull = Codes.FriendListFull;
		public const long GiftCoolingDown = Codes.GiftCoolingDown;

		private class MadeUp {
			public string m_name;
			public long m_level;
			/// <summary>Row idx of TB_ROD, TB_REEL, TB_FISH_LINE and TB_FISH_BAIT of the gear.</summary>
			public long m_gear;
			public long m_hoursAway;
		}

		private static readonly MadeUp[] s_madeUp = {
			new MadeUp { m_name = "Marina Reel", m_level = 12, m_gear = 2, m_hoursAway = 2 },
			new MadeUp { m_name = "Old Pike", m_level = 27, m_gear = 3, m_hoursAway = 20 },
			new MadeUp { m_name = "Captain Cod", m_level = 8, m_gear = 1, m_hoursAway = 1 },
			new MadeUp { m_name = "Lucky Trout", m_level = 3, m_gear = 1, m_hoursAway = 50 },
			new MadeUp { m_name = "Bass Queen", m_level = 35, m_gear = 4, m_hoursAway = 5 },
		};

		/// <summary>
		/// Puts the made-up users into the state (uidx 101 on; their items are numbered apart from the
		/// players'), each with equipped gear of its tier; Marina and the Captain are friends, and so
		/// are Old Pike and the Queen.
		/// </summary>
		public static void SeedMadeUpUsers(GameState state, GameTables tables, DateTime now) {
			for (var i = 0; i < s_madeUp.Length; i++) {
				var seed = s_madeUp[i];
				var player = new Player();
				player.Uidx = 101 + i;
				player.PfName = seed.m_name;
				player.Level = seed.m_level;
				player.Created = now.AddDays(-30);
				player.LastLogin = now.AddHours(-seed.m_hoursAway);
				player.HookChargedAt = now;
				player.Hook = Rules.MaxHook;
				player.Gold = Rules.StartGold;
				player.BagSize = Rules.StartBagSize;
				AddGear(tables, player, ItemTypes.Rod, LowestEnchant(tables, "TB_ROD_ENCHANT", "rod_idx", seed.m_gear), "TB_ROD_ENCHANT");
				AddGear(tables, player, ItemTypes.Reel, LowestEnchant(tables, "TB_REEL_ENCHANT", "reel_idx", seed.m_gear), "TB_REEL_ENCHANT");
				AddGear(tables, player, ItemTypes.FishLine, seed.m_gear, "TB_FISH_LINE");
				AddGear(tables, player, ItemTypes.FishBait, seed.m_gear, null);
				state.MadeUpPlayers.Add(player.Uidx, player);
			}
			MakeFriends(state.MadeUpPlayers[101], state.MadeUpPlayers[103]);
			MakeFriends(state.MadeUpPlayers[102], state.MadeUpPlayers[105]);
		}

		/// <summary>Puts a friend request from one player into another's mailbox.</summary>
		public static Message SendRequest(GameState state, Player from, Player to, DateTime now) {
			var message = new Message();
			message.SenderIdx = from.Uidx;
			message.Title = MailHandlers.FriendRequestTitle;
			message.Text = string.Empty;
			message.Sent = now;
			return state.AddMessage(to, message);
		}

		/// <summary>Packet.Friends: each friend with the seconds left before a hook gift can be sent again.</summary>
		[Call("friends")]
		public static Reply Friends(CallContext c) {
			var player = c.Player;
			var friends = new List<object>();
			foreach (var friendIdx in player.Friends) {
				var friend = c.State.Anyone(friendIdx);
				if (friend == null) {
					continue;
				}
				var entry = new Dictionary<string, object>();
				entry["friend_idx"] = friend.Uidx;
				entry["level"] = friend.Level;
				entry["pf_name"] = friend.PfName;
				entry["pf_img"] = friend.PfImg;
				entry["diff_time"] = GiftWait(player, friend.Uidx, c.Now);
				entry["last_login"] = Rules.FormatDate(friend.LastLogin);
				friends.Add(entry);
			}
			var reply = Reply.Ok();
			reply["friends"] = friends;
			return reply;
		}

		/// <summary>Packet.FriendGift(friendIdx): GiftHooks hooks into a friend's mailbox, once per cool-down.</summary>
		[Call("friend_gift")]
		public static Reply FriendGift(CallContext c) {
			var player = c.Player;
			var friend = Friend(c, "friend_gift");
			if (GiftWait(player, friend.Uidx, c.Now) > 0) {
				return Reply.Error(Codes.GiftCoolingDown);
			}
			SendHooks(c.State, player, friend, c.Now);
			if (c.State.MadeUpPlayers.ContainsKey(friend.Uidx) && GiftWait(friend, player.Uidx, c.Now) <= 0) {
				SendHooks(c.State, friend, player, c.Now);
			}
			return Reply.Ok();
		}

		/// <summary>Packet.FriendReject(friendIdx): the two are no longer friends.</summary>
		[Call("friend_reject")]
		public static Reply FriendReject(CallContext c) {
			var friend = Friend(c, "friend_reject");
			c.Player.Friends.Remove(friend.Uidx);
			friend.Friends.Remove(c.Player.Uidx);
			return Reply.Ok();
		}

		/// <summary>
		/// Packet.FriendRecommend: up to RecommendCount players the player could ask (not friends, no
		/// request waiting either way), closest in level first, then the most recently seen.
		/// </summary>
		[Call("friend_recommend")]
		public static Reply FriendRecommend(CallContext c) {
			var player = c.Player;
			var candidates = new List<Player>();
			foreach (var other in c.State.Everyone()) {
				if (Askable(player, other)) {
					candidates.Add(other);
				}
			}
			candidates.Sort((a, b) => {
				var byLevel = Math.Abs(a.Level - player.Level).CompareTo(Math.Abs(b.Level - player.Level));
				return byLevel != 0 ? byLevel : b.LastLogin.CompareTo(a.LastLogin);
			});
			var recommend = new List<object>();
			for (var i = 0; i < candidates.Count && i < RecommendCount; i++) {
				recommend.Add(UserEntry(candidates[i], false));
			}
			var reply = Reply.Ok();
			reply["recommend"] = recommend;
			return reply;
		}

		/// <summary>Packet.FriendSearch(name): up to SearchCount other players whose name holds the (trimmed) text, any case.</summary>
		[Call("friend_search")]
		public static Reply FriendSearch(CallContext c) {
			var name = c.String("name").Trim();
			var users = new List<object>();
			if (name.Length > 0) {
				foreach (var other in c.State.Everyone()) {
					if (other != c.Player && users.Count < SearchCount && other.PfName.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0) {
						users.Add(UserEntry(other, true));
					}
				}
			}
			var reply = Reply.Ok();
			reply["users"] = users;
			return reply;
		}

		/// <summary>Packet.FriendRequest(friendIdx): a friend request into that player's mailbox.</summary>
		[Call("friend_request")]
		public static Reply FriendRequest(CallContext c) {
			var player = c.Player;
			var friendIdx = c.Long("friend_idx");
			var other = c.State.Anyone(friendIdx);
			if (other == null || other == player) {
				throw new CallError(Codes.NotFound, "friend_request: no other player " + friendIdx);
			}
			if (!Askable(player, other)) {
				return Reply.Error(Codes.AlreadyFriendOrAsked);
			}
			if (player.Friends.Count >= MaxFriends || other.Friends.Count >= MaxFriends) {
				return Reply.Error(Codes.FriendListFull);
			}
			SendRequest(c.State, player, other, c.Now);
			return Reply.Ok();
		}

		/// <summary>Packet.FriendAllow(senderIdx, messageIdx): accepts the request; the two become friends.</summary>
		[Call("friend_allow")]
		public static Reply FriendAllow(CallContext c) {
			var player = c.Player;
			var message = Request(c, "friend_allow");
			var sender = c.State.Anyone(message.SenderIdx);
			if (sender == null) {
				player.Messages.Remove(message);
				throw new CallError(Codes.NotFound, "friend_allow: the sender " + message.SenderIdx + " no longer plays");
			}
			if (!player.Friends.Contains(sender.Uidx) && (player.Friends.Count >= MaxFriends || sender.Friends.Count >= MaxFriends)) {
				return Reply.Error(Codes.FriendListFull);
			}
			MakeFriends(player, sender);
			player.Messages.Remove(message);
			sender.Messages.RemoveAll(x => x.Title == MailHandlers.FriendRequestTitle && x.SenderIdx == player.Uidx);
			return Reply.Ok();
		}

		/// <summary>Packet.FriendDeny(senderIdx, messageIdx): drops the request.</summary>
		[Call("friend_deny")]
		public static Reply FriendDeny(CallContext c) {
			c.Player.Messages.Remove(Request(c, "friend_deny"));
			return Reply.Ok();
		}

		/// <summary>Packet.FaceBookCheck: the invite-reward tiers (TB_FACEBOOK_REWARD friend_count) already claimed.</summary>
		[Call("face_book_check")]
		public static Reply FaceBookCheck(CallContext c) {
			var reply = Reply.Ok();
			reply["rewarded"] = c.Player.FacebookRewards.ConvertAll(x => (object)x);
			return reply;
		}

		/// <summary>
		/// Packet.FaceBookReward(friendCount): the TB_FACEBOOK_REWARD tier of that friend count, once
		/// (2025 after), as a facebook_invitation gift. The client offers a tier once that many Facebook
		/// friends play; the server cannot see the friends, so it takes the client's word.
		/// </summary>
		[Call("face_book_reward")]
		public static Reply FaceBookReward(CallContext c) {
			var player = c.Player;
			var friendCount = c.Long("friend_count");
			var tier = c.Tables.Find("TB_FACEBOOK_REWARD", "friend_count", friendCount);
			if (tier == null) {
				throw new CallError(Codes.NotFound, "face_book_reward: no reward for " + friendCount + " friends");
			}
			if (player.FacebookRewards.Contains(friendCount)) {
				return Reply.Error(Codes.RewardClaimed);
			}
			player.FacebookRewards.Add(friendCount);
			MailHandlers.SendGift(c.State, player, "facebook_invitation", string.Empty, tier.GetString("reward_type"), tier.GetLong("reward_idx"), tier.GetLong("reward_count"), c.Now);
			return Reply.Ok();
		}

		/// <summary>Not the player, not a friend, and no request waiting between the two.</summary>
		private static bool Askable(Player player, Player other) {
			return other != player && !player.Friends.Contains(other.Uidx)
				&& !player.Messages.Exists(x => x.Title == MailHandlers.FriendRequestTitle && x.SenderIdx == other.Uidx)
				&& !other.Messages.Exists(x => x.Title == MailHandlers.FriendRequestTitle && x.SenderIdx == player.Uidx);
		}

		/// <summary>A recommended or found user (platform: the first sign-in linked, else "n").</summary>
		private static Dictionary<string, object> UserEntry(Player other, bool withPlatform) {
			var entry = new Dictionary<string, object>();
			entry["user_idx"] = other.Uidx;
			if (withPlatform) {
				var platform = "n";
				foreach (var linked in other.Platforms.Keys) {
					platform = linked;
					break;
				}
				entry["platform"] = platform;
			}
			entry["pf_name"] = other.PfName;
			entry["pf_img"] = other.PfImg;
			entry["level"] = other.Level;
			entry["friend_count"] = (long)other.Friends.Count;
			entry["last_login"] = Rules.FormatDate(other.LastLogin);
			return entry;
		}

		/// <summary>The packet's friend_idx as one of the player's friends.</summary>
		private static Player Friend(CallContext c, string call) {
			var friendIdx = c.Long("friend_idx");
			var friend = c.Player.Friends.Contains(friendIdx) ? c.State.Anyone(friendIdx) : null;
			if (friend == null) {
				throw new CallError(Codes.NotFound, call + ": " + friendIdx + " is not a friend");
			}
			return friend;
		}

		/// <summary>The packet's friend request (message_idx from sender_idx) in the player's mailbox.</summary>
		private static Message Request(CallContext c, string call) {
			var senderIdx = c.Long("sender_idx");
			var messageIdx = c.Long("message_idx");
			var message = c.Player.Messages.Find(x => x.MessageIdx == messageIdx && x.SenderIdx == senderIdx && x.Title == MailHandlers.FriendRequestTitle);
			if (message == null) {
				throw new CallError(Codes.NotFound, call + ": no request " + messageIdx + " from " + senderIdx);
			}
			return message;
		}

		private static void MakeFriends(Player a, Player b) {
			if (!a.Friends.Contains(b.Uidx)) {
				a.Friends.Add(b.Uidx);
			}
			if (!b.Friends.Contains(a.Uidx)) {
				b.Friends.Add(a.Uidx);
			}
		}

		private static void SendHooks(GameState state, Player from, Player to, DateTime now) {
			MailHandlers.SendGift(state, to, "friend_gift", from.PfName, ShopCatalog.Currency, ShopCatalog.CurrencyHook, GiftHooks, now);
			from.FriendGiftsSent[to.Uidx] = now;
		}

		/// <summary>Seconds before the player can send this friend a hook gift again (0: now).</summary>
		private static long GiftWait(Player player, long friendIdx, DateTime now) {
			DateTime sent;
			if (!player.FriendGiftsSent.TryGetValue(friendIdx, out sent)) {
				return 0;
			}
			return Math.Max(0, (long)Math.Ceiling((sent.AddHours(GiftCoolDownHours) - now).TotalSeconds));
		}

		private static long LowestEnchant(GameTables tables, string enchantTable, string toolColumn, long toolIdx) {
			var row = Rules.LowestEnchant(tables, enchantTable, toolColumn, toolIdx);
			return row != null ? row.GetLong("idx") : 0;
		}

		/// <summary>An equipped item of a made-up user at full durability (numbered apart: their items never reach a client).</summary>
		private static void AddGear(GameTables tables, Player player, string itemType, long itemIdx, string durabilityTable) {
			var row = durabilityTable != null ? tables.ByIdx(durabilityTable, itemIdx) : null;
			if (itemIdx <= 0 || (durabilityTable != null && row == null)) {
				return;
			}
			var item = new UserItem();
			item.UserItemIdx = player.Items.Count + 1;
			item.ItemType = itemType;
			item.ItemIdx = itemIdx;
			item.ItemCount = row != null ? row.GetLong("durability") : Rules.StartFishBaitCount;
			item.Equipped = true;
			player.Items.Add(item);
		}
	}
}
