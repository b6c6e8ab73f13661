// Stand-in for the game's server: the players it keeps in memory (game-server stand-in; see README).
using System;
using System.Collections.Generic;

namespace GameServerStandIn {
	/// <summary>One owned item: a tool, bait, booster, ticket ... (item_type as the client names it).</summary>
	public class UserItem {
		public long UserItemIdx { get; set; }
		/// <summary>rod, reel, fish_line, fish_bait, ground_bait, boost, ticket ...</summary>
		public string ItemType { get; set; }
		/// <summary>Row idx in the item type's table (a rod or reel points at its *_ENCHANT row).</summary>
		public long ItemIdx { get; set; }
		/// <summary>Count, or the remaining durability of a rod or reel.</summary>
		public long ItemCount { get; set; }
		public bool Equipped { get; set; }
	}

	public class UserAquarium {
		public long Idx { get; set; }
		/// <summary>TB_AQUARIUM idx.</summary>
		public long AquariumIdx { get; set; }
		public long Scale { get; set; }
		public bool IsMain { get; set; }
	}

	public class UserFish {
		public long UserFishIdx { get; set; }
		public long UserAquariumIdx { get; set; }
		public long FishGradeIdx { get; set; }
		public long FishIdx { get; set; }
		public long Grade { get; set; }
		public long Size { get; set; }
		public long MapIdx { get; set; }
		/// <summary>Space it takes in its aquarium.</summary>
		public long Scale { get; set; }
		/// <summary>When it is fully grown (can be sold at full price).</summary>
		public DateTime GrownAt { get; set; }
		/// <summary>Growth speed: 1, or a growth ticket's TB_TICKET value once boosted (growth time passes that many times faster).</summary>
		public long Speed { get; set; } = 1;
	}

	/// <summary>The fish a cast hooked (what the client fights, then keeps or sells).</summary>
	public class Catch {
		public long FishGradeIdx { get; set; }
		public long FishIdx { get; set; }
		/// <summary>TB_FISH fish_type: n normal, b boss, m material.</summary>
		public string FishType { get; set; }
		public long Grade { get; set; }
		/// <summary>Hundredths of a centimetre.</summary>
		public long Size { get; set; }
		public long MapIdx { get; set; }
		/// <summary>Experience and gold it is worth (boosters included; the reel's bonus is added when it is kept or sold).</summary>
		public long Exp { get; set; }
		public long Gold { get; set; }
	}

	/// <summary>A player's biggest landed catch of one fish.</summary>
	public class FishRecord {
		public long FishIdx { get; set; }
		public long FishGradeIdx { get; set; }
		public long Grade { get; set; }
		public long Size { get; set; }
		public DateTime Updated { get; set; }
	}

	/// <summary>A mailbox gift.</summary>
	public class Gift {
		public long Idx { get; set; }
		public string SenderName { get; set; }
		/// <summary>"type|arg", e.g. "level_up_reward|5".</summary>
		public string Title { get; set; }
		public string ItemType { get; set; }
		public long ItemIdx { get; set; }
		public long ItemCount { get; set; }
		public DateTime Expires { get; set; }
	}

	/// <summary>A message (friend request).</summary>
	public class Message {
		public long MessageIdx { get; set; }
		public long SenderIdx { get; set; }
		public string Title { get; set; }
		public string Text { get; set; }
		public bool Read { get; set; }
		public DateTime Sent { get; set; }
	}

	/// <summary>The player's entry in one contest group.</summary>
	public class ContestEntry {
		public long ContestGroupIdx { get; set; }
		/// <summary>The biggest target fish and the number of target fish landed in the group (its ranking).</summary>
		public long BestSize { get; set; }
		public long Count { get; set; }
		/// <summary>Start of the contest run the last ticket was spent on, and the fish landed on it since.</summary>
		public DateTime EnteredFor { get; set; }
		public long Catches { get; set; }
	}

	public class Player {
		public long Uidx { get; set; }
		/// <summary>The devices that sign in as this player (a device belongs to one player at a time).</summary>
		public List<string> Devices { get; } = new List<string>();
		/// <summary>Linked sign-in ids by platform: "f" Facebook, "g" Google, "a" Game Center.</summary>
		public Dictionary<string, string> Platforms { get; } = new Dictionary<string, string>();
		public string PfName { get; set; } = string.Empty;
		public string PfImg { get; set; } = string.Empty;
		public DateTime Created { get; set; }
		public DateTime LastLogin { get; set; }

		public long Level { get; set; } = 1;
		/// <summary>Experience inside the current level.</summary>
		public long Exp { get; set; }
		public long VipLevel { get; set; }
		/// <summary>VIP points inside the current VIP level.</summary>
		public long VipExp { get; set; }
		public long Gold { get; set; }
		public long Cash { get; set; }
		/// <summary>Hooks as of HookChargedAt; see Rules.ChargeHooks.</summary>
		public long Hook { get; set; }
		/// <summary>Start of the running hook charge period.</summary>
		public DateTime HookChargedAt { get; set; }
		public long BagSize { get; set; }
		public long AutoCount { get; set; }
		public long RetryCount { get; set; }
		public long TutorialStep { get; set; }
		/// <summary>Whether the tutorial's reward has been given (tutorial_reward gives it once).</summary>
		public bool TutorialRewarded { get; set; }
		/// <summary>The auto-count refill period (AutoRules.Refill) the auto count was last refilled in.</summary>
		public long AutoPeriod { get; set; }
		/// <summary>Whether the running auto-fishing run has spent its time pass (item_clear_count starts a run).</summary>
		public bool AutoRunPaid { get; set; }

		public List<UserItem> Items { get; } = new List<UserItem>();
		/// <summary>Evolution materials owned (caught fish of TB_FISH type "m"): fish idx -> count.</summary>
		public Dictionary<long, long> Materials { get; } = new Dictionary<long, long>();
		public List<UserAquarium> Aquariums { get; } = new List<UserAquarium>();
		public List<UserFish> Fishes { get; } = new List<UserFish>();
		public List<Gift> Gifts { get; } = new List<Gift>();
		public List<Message> Messages { get; } = new List<Message>();
		public List<long> Friends { get; } = new List<long>();
		/// <summary>When the player last sent each friend a hook gift (friend uidx -> time).</summary>
		public Dictionary<long, DateTime> FriendGiftsSent { get; } = new Dictionary<long, DateTime>();
		/// <summary>Facebook invite-reward tiers claimed (TB_FACEBOOK_REWARD friend_count).</summary>
		public List<long> FacebookRewards { get; } = new List<long>();
		public Dictionary<long, ContestEntry> Contests { get; } = new Dictionary<long, ContestEntry>();
		/// <summary>Owned package_idx values (TB_STORE package_idx) bought once.</summary>
		public List<long> Packages { get; } = new List<long>();
		/// <summary>
		/// Maps (map idx, as the client's fish book matches them) where a fish was caught for the first
		/// time and whose fish book page has not been looked at since (Rules.RecordCatch, fish_book_map).
		/// </summary>
		public List<long> FishBookNew { get; } = new List<long>();
		/// <summary>The fish book: fish idx -> the highest grade caught (Rules.RecordCatch).</summary>
		public Dictionary<long, long> Caught { get; } = new Dictionary<long, long>();
		/// <summary>Fish book rewards claimed: TB_FISH_BOOK idx -> the highest grade claimed.</summary>
		public Dictionary<long, long> FishBookRewards { get; } = new Dictionary<long, long>();
		/// <summary>Attendance days claimed so far, and when the last one was claimed.</summary>
		public long AttendanceCount { get; set; }
		public DateTime? AttendanceClaimed { get; set; }
		/// <summary>Rewarded ads watched for gold and for hooks on AdsDay (the counts start again each day).</summary>
		public long AdsGoldCount { get; set; }
		public long AdsHookCount { get; set; }
		public DateTime AdsDay { get; set; }
		/// <summary>Order ids of the in-app purchases already paid out (a receipt pays once).</summary>
		public List<string> PaidOrders { get; } = new List<string>();
		/// <summary>The fishing spot (TB_MAP idx) entered last (fishing_ground); the casts fish there.</summary>
		public long FishingMapIdx { get; set; }
		/// <summary>The contest group (TB_CONTEST_GROUP idx) entered last (contest_enter); the contest casts fish there.</summary>
		public long ContestGroupIdx { get; set; }
		/// <summary>The fish of the last cast (fishing_throw), until it is kept or sold; null when none.</summary>
		public Catch Catch { get; set; }
		/// <summary>The biggest landed catch of each fish: fish idx -> record (the result screen's records).</summary>
		public Dictionary<long, FishRecord> Records { get; } = new Dictionary<long, FishRecord>();
		/// <summary>Catch shares rewarded on ShareDay (the count starts again each day).</summary>
		public long ShareCount { get; set; }
		public DateTime ShareDay { get; set; }

		public UserItem GetItem(long userItemIdx) {
			return Items.Find(x => x.UserItemIdx == userItemIdx);
		}

		/// <summary>The first item of that type and idx (the stack more of it joins), or null.</summary>
		public UserItem GetStack(string itemType, long itemIdx) {
			return Items.Find(x => x.ItemType == itemType && x.ItemIdx == itemIdx);
		}

		/// <summary>The equipped item of a type (rod, reel, fish_line, fish_bait, ground_bait), or null.</summary>
		public UserItem GetEquipped(string itemType) {
			return Items.Find(x => x.Equipped && x.ItemType == itemType);
		}

		public List<UserItem> EquippedBoosters() {
			return Items.FindAll(x => x.Equipped && x.ItemType == ItemTypes.Boost);
		}

		/// <summary>Puts the item in its type's slot (the one there leaves it).</summary>
		public void Equip(UserItem item) {
			foreach (var other in Items) {
				if (other.ItemType == item.ItemType) {
					other.Equipped = false;
				}
			}
			item.Equipped = true;
		}

		/// <summary>Uses one of the item (a ticket, a booster's use); a stack that runs out leaves the bag.</summary>
		public void TakeOne(UserItem item) {
			item.ItemCount--;
			if (item.ItemCount <= 0) {
				Items.Remove(item);
			}
		}

		/// <summary>Space the aquarium's fish take.</summary>
		public long CurScale(UserAquarium aquarium) {
			long sum = 0;
			foreach (var fish in Fishes) {
				if (fish.UserAquariumIdx == aquarium.Idx) {
					sum += fish.Scale;
				}
			}
			return sum;
		}

		/// <summary>Free aquarium space over all aquariums.</summary>
		public long AquariumSpace() {
			long space = 0;
			foreach (var aquarium in Aquariums) {
				space += aquarium.Scale - CurScale(aquarium);
			}
			return space;
		}
	}

	public static class ItemTypes {
		public const string Rod = "rod";
		public const string Reel = "reel";
		public const string FishLine = "fish_line";
		public const string FishBait = "fish_bait";
		public const string GroundBait = "ground_bait";
		public const string Boost = "boost";
		public const string Ticket = "ticket";
		/// <summary>The five tool slots, in the order the lobby lists them.</summary>
		public static readonly string[] Tools = { Rod, Reel, FishLine, FishBait, GroundBait };

		/// <summary>Rods, reels and lines count their durability: each one is an item of its own (a bag slot each).</summary>
		public static bool HasDurability(string itemType) {
			return itemType == Rod || itemType == Reel || itemType == FishLine;
		}

		/// <summary>The table of an item's row (a rod or reel: its enchant row); null for a ticket or anything else.</summary>
		public static string Table(string itemType) {
			switch (itemType) {
			case Rod: return "TB_ROD_ENCHANT";
			case Reel: return "TB_REEL_ENCHANT";
			case FishLine: return "TB_FISH_LINE";
			case FishBait: return "TB_FISH_BAIT";
			case GroundBait: return "TB_GROUND_BAIT";
			case Boost: return "TB_BOOSTER";
			default: return null;
			}
		}
	}

	/// <summary>TB_TICKET types (a ticket's value then tells which one of the type).</summary>
	public static class TicketTypes {
		/// <summary>Chest keys: value 1 normal, 2 luxury.</summary>
		public const long TreasureKey = 2;
		/// <summary>Value: the experience it gives.</summary>
		public const long Exp = 3;
		/// <summary>Value: the material (fish idx) it gives one of.</summary>
		public const long BonusMaterial = 4;
		/// <summary>Enchant tickets: value 1 pro, 2 master.</summary>
		public const long Enchant = 5;
		/// <summary>Growth tickets: value, how many times faster a fish grows.</summary>
		public const long Growth = 6;
		/// <summary>Contest tickets: value 1 normal, 2 premium.</summary>
		public const long Contest = 7;
		/// <summary>The time pass an auto-fishing run spends.</summary>
		public const long TimePass = 8;
	}

	/// <summary>
	/// Every player, the device and sign-in links, sessions and the id counters. Not thread-safe:
	/// the server works on it under lock (this); a test reading it while the server runs should
	/// take the same lock (StandInServer.WithState does).
	/// </summary>
	public class GameState {
		private long m_nextUidx = 1000;
		private long m_nextUserItemIdx = 1;
		private long m_nextAquariumIdx = 1;
		private long m_nextFishIdx = 1;
		private long m_nextGiftIdx = 1;
		private long m_nextMessageIdx = 1;

		private class Session {
			public long m_uidx;
			public DateTime m_lastUse;
		}

		private readonly Dictionary<string, Session> m_sessions = new Dictionary<string, Session>();

		public Dictionary<long, Player> Players { get; } = new Dictionary<long, Player>();
		/// <summary>Made-up users the server starts with (no device, no session; see FriendHandlers).</summary>
		public Dictionary<long, Player> MadeUpPlayers { get; } = new Dictionary<long, Player>();
		/// <summary>The server's dice (enchant success ...); a test may replace it.</summary>
		public Random Random { get; set; } = new Random();
		/// <summary>How long an unused admit_code stays valid.</summary>
		public TimeSpan SessionLifetime { get; set; } = TimeSpan.FromHours(12);

		public Player Get(long uidx) {
			Player player;
			return Players.TryGetValue(uidx, out player) ? player : null;
		}

		/// <summary>A player or a made-up user, or null.</summary>
		public Player Anyone(long uidx) {
			Player player;
			return Players.TryGetValue(uidx, out player) || MadeUpPlayers.TryGetValue(uidx, out player) ? player : null;
		}

		/// <summary>The players, then the made-up users.</summary>
		public IEnumerable<Player> Everyone() {
			foreach (var player in Players.Values) {
				yield return player;
			}
			foreach (var player in MadeUpPlayers.Values) {
				yield return player;
			}
		}

		public Player FindByDevice(string deviceId) {
			if (string.IsNullOrEmpty(deviceId)) {
				return null;
			}
			foreach (var player in Players.Values) {
				if (player.Devices.Contains(deviceId)) {
					return player;
				}
			}
			return null;
		}

		public Player FindByPlatform(string platform, string pfId) {
			if (string.IsNullOrEmpty(platform) || string.IsNullOrEmpty(pfId)) {
				return null;
			}
			foreach (var player in Players.Values) {
				string id;
				if (player.Platforms.TryGetValue(platform, out id) && id == pfId) {
					return player;
				}
			}
			return null;
		}

		/// <summary>Makes the device sign in as this player from now on.</summary>
		public void MoveDevice(string deviceId, Player player) {
			foreach (var other in Players.Values) {
				other.Devices.Remove(deviceId);
			}
			player.Devices.Add(deviceId);
		}

		/// <summary>Links a sign-in id to the player, taking it from any other player.</summary>
		public void Link(Player player, string platform, string pfId) {
			foreach (var other in Players.Values) {
				string id;
				if (other != player && other.Platforms.TryGetValue(platform, out id) && id == pfId) {
					other.Platforms.Remove(platform);
				}
			}
			player.Platforms[platform] = pfId;
		}

		public Player NewPlayer(DateTime now) {
			var player = new Player();
			player.Uidx = ++m_nextUidx;
			player.Created = now;
			player.HookChargedAt = now;
			Players.Add(player.Uidx, player);
			return player;
		}

		public UserItem AddItem(Player player, string itemType, long itemIdx, long itemCount, bool equipped) {
			var item = new UserItem();
			item.UserItemIdx = m_nextUserItemIdx++;
			item.ItemType = itemType;
			item.ItemIdx = itemIdx;
			item.ItemCount = itemCount;
			item.Equipped = equipped;
			player.Items.Add(item);
			return item;
		}

		public UserAquarium AddAquarium(Player player, long aquariumIdx, long scale) {
			var aquarium = new UserAquarium();
			aquarium.Idx = m_nextAquariumIdx++;
			aquarium.AquariumIdx = aquariumIdx;
			aquarium.Scale = scale;
			aquarium.IsMain = player.Aquariums.Count == 0;
			player.Aquariums.Add(aquarium);
			return aquarium;
		}

		public UserFish AddFish(Player player, UserFish fish) {
			fish.UserFishIdx = m_nextFishIdx++;
			player.Fishes.Add(fish);
			return fish;
		}

		public Gift AddGift(Player player, Gift gift) {
			gift.Idx = m_nextGiftIdx++;
			player.Gifts.Add(gift);
			return gift;
		}

		public Message AddMessage(Player player, Message message) {
			message.MessageIdx = m_nextMessageIdx++;
			player.Messages.Add(message);
			return message;
		}

		/// <summary>Starts a session for the player; the player's earlier admit_code stops working.</summary>
		public string OpenSession(Player player, DateTime now) {
			var stale = new List<string>();
			foreach (var pair in m_sessions) {
				if (pair.Value.m_uidx == player.Uidx) {
					stale.Add(pair.Key);
				}
			}
			foreach (var key in stale) {
				m_sessions.Remove(key);
			}
			var admitCode = Guid.NewGuid().ToString("N");
			var session = new Session();
			session.m_uidx = player.Uidx;
			session.m_lastUse = now;
			m_sessions.Add(admitCode, session);
			return admitCode;
		}

		/// <summary>
		/// The player of a live session whose uidx matches, or null (unknown, expired or another
		/// player's admit_code). Using a session keeps it alive.
		/// </summary>
		public Player CheckSession(long uidx, string admitCode, DateTime now) {
			Session session;
			if (admitCode == null || !m_sessions.TryGetValue(admitCode, out session) || session.m_uidx != uidx) {
				return null;
			}
			if (now - session.m_lastUse > SessionLifetime) {
				m_sessions.Remove(admitCode);
				return null;
			}
			session.m_lastUse = now;
			return Get(uidx);
		}

		/// <summary>Ends every session (each client's next call answers 20001 and it logs in again).</summary>
		public void ExpireSessions() {
			m_sessions.Clear();
		}
	}
}
