// Stand-in for the game's server: contests, their entries, casts and rankings (game-server stand-in; see README).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServerStandIn {
	/// <summary>
	/// contest_go, contest_check, contest_enter, contest_rank, contest_throw, contest_auto,
	/// contest_throw_retry, contest_water_tank, contest_sell. A contest (TB_CONTEST, one per world map
	/// page) holds groups (TB_CONTEST_GROUP) that run on a schedule (ContestRules.Run). A ticket of the
	/// group's type enters its running run for ContestRules.CatchesPerTicket landed fish; the casts
	/// there fish the group's fish (TB_FISH_RARE fish_rare_probability_idx) as a tour cast does
	/// (gear, wear, grade and size: FishingHandlers / FishingRules), and each landed target fish counts
	/// in the group's ranking (biggest for "max", number for "many").
	/// </summary>
	public static class ContestHandlers {
		/// <summary>Codes.CatchesUsedUp and ContestEnded, by the names the tests use.</summary>
		public const long CatchesUsedUp = Codes.CatchesUsedUp;
		public const long ContestEnded = Codes.ContestEnded;
		/// <summary>Rankers in a contest_rank reply, and in a cast's best list.</summary>
		public const int RankCount = 100;
		public const int BestCount = 3;

		/// <summary>
		/// Packet.ContestGo(contestIdx): the contest's groups; prev: those whose last run is over (that
		/// run's start and end); next: the others with their running or next run and status 1 (running
		/// now) or 0 (later); normal, premium: the player's contest tickets.
		/// </summary>
		[Call("contest_go")]
		public static Reply ContestGo(CallContext c) {
			var contestIdx = c.Long("contest_idx");
			var prev = new List<object>();
			var next = new List<object>();
			foreach (var group in c.Tables.Rows("TB_CONTEST_GROUP")) {
				if (group.GetLong("contest_idx") != contestIdx) {
					continue;
				}
				var run = ContestRules.Run(group, c.Now);
				var entry = new Dictionary<string, object>();
				entry["contest_group_idx"] = group.GetLong("idx");
				entry["group_type"] = group.GetString("group_type");
				entry["target_fish_idx"] = group.GetLong("target_fish_idx");
				entry["min_level"] = group.GetLong("min_level");
				entry["max_level"] = group.GetLong("max_level");
				entry["weekly_type"] = group.GetLong("weekly_type");
				if (run == null) {
					var last = ContestRules.LastRun(group);
					entry["start"] = last != null ? Rules.FormatDate(last.Item1) : group.GetString("start_date");
					entry["end"] = last != null ? Rules.FormatDate(last.Item2) : group.GetString("end_date");
					prev.Add(entry);
				} else {
					entry["start"] = Rules.FormatDate(run.Item1);
					entry["end"] = Rules.FormatDate(run.Item2);
					entry["contest_idx"] = contestIdx;
					entry["status"] = run.Item1 <= c.Now ? 1L : 0L;
					next.Add(entry);
				}
			}
			var reply = Reply.Ok();
			reply["prev"] = prev;
			reply["next"] = next;
			reply["normal"] = BagHandlers.CountItems(c.Player, ItemTypes.Ticket, ContestRules.TicketIdx(c.Tables, ContestRules.NormalTicket));
			reply["premium"] = BagHandlers.CountItems(c.Player, ItemTypes.Ticket, ContestRules.TicketIdx(c.Tables, ContestRules.PremiumTicket));
			return reply;
		}

		/// <summary>Packet.ContestCheck(groupIdx): entered 1 when the player's ticket covers the group's running run and has catches left (entering again is free), else 0.</summary>
		[Call("contest_check")]
		public static Reply ContestCheck(CallContext c) {
			var group = Group(c);
			var reply = Reply.Ok();
			reply["entered"] = ContestRules.Entered(c.Player, group, c.Now) != null ? 1L : 0L;
			return reply;
		}

		/// <summary>
		/// Packet.ContestEnter(groupIdx): the player fishes in the group from now on. The group must be
		/// running (ContestEnded) and take the player's level (LevelTooLow); unless the player is
		/// entered already, ticket_count tickets of its ticket_type are spent (NoContestTicket when
		/// short) for CatchesPerTicket catches in this run.
		/// </summary>
		[Call("contest_enter")]
		public static Reply ContestEnter(CallContext c) {
			var player = c.Player;
			var group = Group(c);
			var groupIdx = group.GetLong("idx");
			var run = ContestRules.Run(group, c.Now);
			if (run == null || run.Item1 > c.Now) {
				throw new CallError(Codes.ContestEnded, "contest_enter: group " + groupIdx + " is not running");
			}
			if (player.Level < group.GetLong("min_level") || player.Level > group.GetLong("max_level")) {
				throw new CallError(Codes.LevelTooLow, "contest_enter: level " + player.Level + " is outside group " + groupIdx + "'s levels");
			}
			if (ContestRules.Entered(player, group, c.Now) == null) {
				var ticketIdx = ContestRules.TicketIdx(c.Tables, group.GetString("ticket_type"));
				var count = group.GetLong("ticket_count");
				if (ticketIdx == 0 || BagHandlers.CountItems(player, ItemTypes.Ticket, ticketIdx) < count) {
					return Reply.Error(Codes.NoContestTicket);
				}
				BagHandlers.TakeItems(player, ItemTypes.Ticket, ticketIdx, count);
				var entry = ContestRules.Entry(player, groupIdx);
				entry.EnteredFor = run.Item1;
				entry.Catches = 0;
			}
			player.ContestGroupIdx = groupIdx;
			return Reply.Ok();
		}

		/// <summary>
		/// Packet.ContestRank(groupIdx): rank, the group's rankers (ContestRules.Ranking), best first,
		/// at most RankCount; me: the player's place (-1 when not ranked), size and count.
		/// </summary>
		[Call("contest_rank")]
		public static Reply ContestRank(CallContext c) {
			var group = Group(c);
			var ranking = ContestRules.Ranking(c.State, group);
			var rank = new List<object>();
			for (var i = 0; i < ranking.Count && i < RankCount; i++) {
				rank.Add(Ranker(ranking[i].Item1, ranking[i].Item2));
			}
			ContestEntry mine;
			c.Player.Contests.TryGetValue(group.GetLong("idx"), out mine);
			var place = ranking.FindIndex(x => x.Item1 == c.Player);
			var me = new Dictionary<string, object>();
			me["rank"] = place >= 0 ? place + 1L : -1L;
			me["size"] = mine != null ? mine.BestSize : 0L;
			me["count"] = mine != null ? mine.Count : 0L;
			var reply = Reply.Ok();
			reply["me"] = me;
			reply["rank"] = rank;
			return reply;
		}

		/// <summary>
		/// Packet.ContestThrow(mul, tide): a cast in the contest entered last (ContestEnded when its
		/// run is over or the ticket's catches are used up). Gear refusals, wear and the fish's grade
		/// and size as fishing_throw; the fish is one of the group's at random. Replies as fishing_throw
		/// plus is_open (1 while the ticket has a catch left after this one), my (the player's size and
		/// count in the group) and best (the group's top BestCount).
		/// </summary>
		[Call("contest_throw")]
		public static Reply ContestThrow(CallContext c) {
			return Cast(c, false);
		}

		/// <summary>Packet.ContestAuto(mul, tide): an auto-play cast, as contest_throw; it spends one of the player's auto casts (auto_count).</summary>
		[Call("contest_auto")]
		public static Reply ContestAuto(CallContext c) {
			return Cast(c, true);
		}

		/// <summary>
		/// Packet.ContestThrowRetry: the last contest cast's fish (lost, not kept or sold) is hooked again,
		/// on the terms of fishing_throw_retry (price, retries, gear, wear without ground bait).
		/// </summary>
		[Call("contest_throw_retry")]
		public static Reply ContestThrowRetry(CallContext c) {
			var group = CastGroup(c);
			return CastReply(c, group, FishingHandlers.RetryWear(c));
		}

		/// <summary>Packet.ContestWaterTank: the landed fish counts in the contest (Landed), then is kept as fishing_water_tank keeps it.</summary>
		[Call("contest_water_tank")]
		public static Reply ContestWaterTank(CallContext c) {
			var entry = CountedEntry(c);
			var fish = FishingHandlers.TakeCatch(c);
			FishingHandlers.Keep(c, fish);
			Landed(c, entry, fish, false);
			var reply = FishingHandlers.ResultReply(c);
			reply["aquarium_space"] = c.Player.AquariumSpace();
			return reply;
		}

		/// <summary>Packet.ContestSell: the landed fish counts in the contest (Landed), then is sold as fishing_sell sells it.</summary>
		[Call("contest_sell")]
		public static Reply ContestSell(CallContext c) {
			var entry = CountedEntry(c);
			var fish = FishingHandlers.TakeCatch(c);
			FishingHandlers.CheckSellable(c, fish);
			Landed(c, entry, fish, true);
			return FishingHandlers.ResultReply(c);
		}

		private static ExcelTabText.TableRow Group(CallContext c) {
			var groupIdx = c.Long("contest_group_idx");
			var group = c.Tables.ByIdx("TB_CONTEST_GROUP", groupIdx);
			if (group == null) {
				throw new CallError(Codes.NotFound, c.SubUrl + ": no contest group " + groupIdx);
			}
			return group;
		}

		// The group the player entered last, while the ticket covers its running run.
		private static ExcelTabText.TableRow CastGroup(CallContext c) {
			var group = c.Tables.ByIdx("TB_CONTEST_GROUP", c.Player.ContestGroupIdx);
			if (group == null || ContestRules.Entered(c.Player, group, c.Now) == null) {
				throw new CallError(Codes.ContestEnded, c.SubUrl + ": not in a running contest (group " + c.Player.ContestGroupIdx + ")");
			}
			return group;
		}

		private static Reply Cast(CallContext c, bool auto) {
			var player = c.Player;
			var group = CastGroup(c);
			if (auto && player.AutoCount <= 0) {
				throw new CallError(Codes.NotFound, c.SubUrl + ": no auto cast left");
			}
			var mul = c.String("mul");
			var tide = c.String("tide");
			var fishes = ContestRules.Fish(c.Tables, group);
			if (fishes.Count == 0) {
				throw new CallError(Codes.NotFound, c.SubUrl + ": no fish in contest group " + group.GetLong("idx"));
			}
			ExcelTabText.TableRow groundBait;
			var boosters = FishingHandlers.CastWear(c, out groundBait);
			if (auto) {
				player.AutoCount--;
			}
			var fishIdx = fishes[c.State.Random.Next(fishes.Count)];
			player.Catch = FishingRules.RollFish(c.Tables, c.State.Random, player, fishIdx, 0, mul, tide, groundBait, boosters);
			player.RetryCount = Rules.MaxRetryCount(c.Tables, player.VipLevel);
			return CastReply(c, group, boosters);
		}

		private static Reply CastReply(CallContext c, ExcelTabText.TableRow group, List<UserItem> boosters) {
			var entry = ContestRules.Entry(c.Player, group.GetLong("idx"));
			var reply = FishingHandlers.ThrowReply(c, boosters);
			reply["is_open"] = entry.Catches + 1 < ContestRules.CatchesPerTicket ? 1L : 0L;
			var my = new Dictionary<string, object>();
			my["size"] = entry.BestSize;
			my["count"] = entry.Count;
			reply["my"] = my;
			var ranking = ContestRules.Ranking(c.State, group);
			var best = new List<object>();
			for (var i = 0; i < ranking.Count && i < BestCount; i++) {
				best.Add(Ranker(ranking[i].Item1, ranking[i].Item2));
			}
			reply["best"] = best;
			return reply;
		}

		// The entry a landed contest fish counts in: the group entered last, with a catch left on the ticket.
		private static ContestEntry CountedEntry(CallContext c) {
			var player = c.Player;
			ContestEntry entry;
			if (!player.Contests.TryGetValue(player.ContestGroupIdx, out entry)) {
				throw new CallError(Codes.NotFound, c.SubUrl + ": not entered in a contest");
			}
			if (entry.Catches >= ContestRules.CatchesPerTicket) {
				throw new CallError(Codes.CatchesUsedUp, c.SubUrl + ": the ticket's " + ContestRules.CatchesPerTicket + " catches are used up");
			}
			return entry;
		}

		// A landed contest fish: one of the ticket's catches; a target fish counts in the ranking; then
		// what any landed fish brings (FishingHandlers.Landed).
		private static void Landed(CallContext c, ContestEntry entry, Catch fish, bool sold) {
			entry.Catches++;
			var group = c.Tables.ByIdx("TB_CONTEST_GROUP", entry.ContestGroupIdx);
			if (group != null && fish.FishIdx == group.GetLong("target_fish_idx")) {
				entry.Count++;
				entry.BestSize = Math.Max(entry.BestSize, fish.Size);
			}
			FishingHandlers.Landed(c, fish, sold);
		}

		private static Dictionary<string, object> Ranker(Player player, ContestEntry entry) {
			var ranker = new Dictionary<string, object>();
			ranker["user_idx"] = player.Uidx;
			ranker["pf_name"] = player.PfName;
			ranker["pf_img"] = player.PfImg;
			ranker["level"] = player.Level;
			ranker["size"] = entry.BestSize;
			ranker["count"] = entry.Count;
			return ranker;
		}

		/// <summary>
		/// Gives the made-up users (FriendHandlers) a result in each contest group that is over at now
		/// and takes their level: a count of the target fish and a size within its grades, higher with
		/// their level. (The groups still running are the real players'.)
		/// </summary>
		public static void SeedMadeUpEntries(GameState state, GameTables tables, DateTime now) {
			foreach (var group in tables.Rows("TB_CONTEST_GROUP")) {
				if (ContestRules.Run(group, now) != null) {
					continue;
				}
				var targetFishIdx = group.GetLong("target_fish_idx");
				long minSize = long.MaxValue;
				long maxSize = 0;
				foreach (var grade in tables.Rows("TB_FISH_GRADE")) {
					if (grade.GetLong("fish_idx") == targetFishIdx) {
						minSize = Math.Min(minSize, grade.GetLong("min_size"));
						maxSize = Math.Max(maxSize, grade.GetLong("max_size"));
					}
				}
				if (maxSize == 0) {
					continue;
				}
				var minLevel = group.GetLong("min_level");
				var maxLevel = Math.Max(minLevel, group.GetLong("max_level"));
				foreach (var player in state.MadeUpPlayers.Values) {
					if (player.Level < minLevel || player.Level > maxLevel) {
						continue;
					}
					var entry = ContestRules.Entry(player, group.GetLong("idx"));
					var share = maxLevel > minLevel ? (player.Level - minLevel) * 100 / (maxLevel - minLevel) : 50;
					entry.BestSize = minSize + (maxSize - minSize) * share / 100;
					entry.Count = 1 + player.Level / 4;
				}
			}
		}
	}

	/// <summary>The server's contest rules: when a group runs, its tickets, its fish and its ranking.</summary>
	public static class ContestRules {
		/// <summary>Fish a ticket lets the player land in one run of a group.</summary>
		public const long CatchesPerTicket = 10;
		/// <summary>TB_CONTEST_GROUP ticket_type values (their TicketTypes.Contest tickets: value 1 normal, 2 premium).</summary>
		public const string NormalTicket = "normal";
		public const string PremiumTicket = "premium";

		/// <summary>The TB_TICKET idx of a ticket_type's ticket, 0 if none.</summary>
		public static long TicketIdx(GameTables tables, string ticketType) {
			var value = ticketType == NormalTicket ? 1 : ticketType == PremiumTicket ? 2 : 0;
			return Rules.TicketIdx(tables, TicketTypes.Contest, value);
		}

		/// <summary>
		/// The group's run that is going on at now, else its next one; null when none is left. A group
		/// runs on the days from start_date to end_date that weekly_type names (its digits: 1 Sunday ..
		/// 7 Saturday; 0 every day), each time from start_date's time of day to end_date's (to the next
		/// day's when that is not later).
		/// </summary>
		public static Tuple<DateTime, DateTime> Run(ExcelTabText.TableRow group, DateTime now) {
			DateTime first;
			DateTime last;
			if (!Dates(group, out first, out last)) {
				return null;
			}
			var length = Length(first, last);
			var day = first.Date > now.Date.AddDays(-1) ? first.Date : now.Date.AddDays(-1);
			for (var i = 0; i < 9 && day <= last.Date; i++, day = day.AddDays(1)) {
				var start = day + first.TimeOfDay;
				if (OnDay(group, day) && start + length > now && start >= first) {
					return Tuple.Create(start, start + length);
				}
			}
			return null;
		}

		/// <summary>The group's last run (null when it has none).</summary>
		public static Tuple<DateTime, DateTime> LastRun(ExcelTabText.TableRow group) {
			DateTime first;
			DateTime last;
			if (!Dates(group, out first, out last)) {
				return null;
			}
			var length = Length(first, last);
			for (var day = last.Date; day >= first.Date && day > last.Date.AddDays(-8); day = day.AddDays(-1)) {
				if (OnDay(group, day)) {
					var start = day + first.TimeOfDay;
					return Tuple.Create(start, start + length);
				}
			}
			return null;
		}

		/// <summary>The player's entry in the group when a ticket covers its running run with a catch left, else null.</summary>
		public static ContestEntry Entered(Player player, ExcelTabText.TableRow group, DateTime now) {
			ContestEntry entry;
			var run = Run(group, now);
			if (run == null || run.Item1 > now || !player.Contests.TryGetValue(group.GetLong("idx"), out entry)) {
				return null;
			}
			return entry.EnteredFor == run.Item1 && entry.Catches < CatchesPerTicket ? entry : null;
		}

		/// <summary>The player's entry in a group, made when missing.</summary>
		public static ContestEntry Entry(Player player, long groupIdx) {
			ContestEntry entry;
			if (!player.Contests.TryGetValue(groupIdx, out entry)) {
				entry = new ContestEntry();
				entry.ContestGroupIdx = groupIdx;
				player.Contests.Add(groupIdx, entry);
			}
			return entry;
		}

		/// <summary>The fish of a group: its TB_FISH_RARE row (fish_rare_probability_idx).</summary>
		public static List<long> Fish(GameTables tables, ExcelTabText.TableRow group) {
			var fish = new List<long>();
			var rare = tables.ByIdx("TB_FISH_RARE", group.GetLong("fish_rare_probability_idx"));
			for (var i = 0; rare != null && i <= 9; i++) {
				var fishIdx = rare.GetLong("fish_idx_" + i);
				if (fishIdx > 0 && !fish.Contains(fishIdx)) {
					fish.Add(fishIdx);
				}
			}
			return fish;
		}

		/// <summary>
		/// The players and made-up users with a target fish in the group, best first: by size in a
		/// "max" group, by count in a "many" one (the other value breaks ties).
		/// </summary>
		public static List<Tuple<Player, ContestEntry>> Ranking(GameState state, ExcelTabText.TableRow group) {
			var groupIdx = group.GetLong("idx");
			var bySize = group.GetString("group_type") != "many";
			var ranking = new List<Tuple<Player, ContestEntry>>();
			foreach (var player in state.Everyone()) {
				ContestEntry entry;
				if (player.Contests.TryGetValue(groupIdx, out entry) && entry.Count > 0) {
					ranking.Add(Tuple.Create(player, entry));
				}
			}
			ranking.Sort((a, b) => {
				var first = bySize ? b.Item2.BestSize.CompareTo(a.Item2.BestSize) : b.Item2.Count.CompareTo(a.Item2.Count);
				return first != 0 ? first : bySize ? b.Item2.Count.CompareTo(a.Item2.Count) : b.Item2.BestSize.CompareTo(a.Item2.BestSize);
			});
			return ranking;
		}

		private static bool Dates(ExcelTabText.TableRow group, out DateTime first, out DateTime last) {
			last = default(DateTime);
			return DateTime.TryParseExact(group.GetString("start_date"), Rules.DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out first)
				&& DateTime.TryParseExact(group.GetString("end_date"), Rules.DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out last);
		}

		private static TimeSpan Length(DateTime first, DateTime last) {
			var length = last.TimeOfDay - first.TimeOfDay;
			return length > TimeSpan.Zero ? length : length + TimeSpan.FromDays(1);
		}

		private static bool OnDay(ExcelTabText.TableRow group, DateTime day) {
			var weekly = group.GetLong("weekly_type");
			if (weekly <= 0) {
				return true;
			}
			for (var rest = weekly; rest > 0; rest /= 10) {
				if (rest % 10 == (long)day.DayOfWeek + 1) {
					return true;
				}
			}
			return false;
		}
	}
}
