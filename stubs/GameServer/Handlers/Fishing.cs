// Stand-in for the game's server: the world map, fishing spots, a cast and what is done with its catch (game-server stand-in; see README).
using System;
using System.Collections.Generic;

namespace GameServerStandIn {
	/// <summary>
	/// fishing_go, fishing_ground, share_count, fishing_throw, fishing_throw_retry, fishing_water_tank,
	/// fishing_sell, share_sns. A spot (TB_MAP row) is open from its limit_level. fishing_ground enters
	/// a spot; each cast there (fishing_throw) wears the equipped gear, spends a hook and rolls a fish of
	/// the spot (FishingRules.Roll), which the player then fights on the client; a landed fish is kept
	/// (fishing_water_tank) or sold (fishing_sell), a lost one may be fought again for cash
	/// (fishing_throw_retry).
	/// </summary>
	public static class FishingHandlers {
		/// <summary>Codes.NoBait and NoHook, by the names the tests use.</summary>
		public const long NoBait = Codes.NoBait;
		public const long NoHook = Codes.NoHook;

		/// <summary>Packet.FishingGo: map_idx, the last spot open to the player's level (spots open in idx order); mailbox counts and the fish book's new entries.</summary>
		[Call("fishing_go")]
		public static Reply FishingGo(CallContext c) {
			var player = c.Player;
			var reply = Reply.Ok();
			reply["map_idx"] = FishingRules.OpenMapIdx(c.Tables, player);
			reply["gift_count"] = Shapes.GiftCount(player, c.Now);
			reply["message_count"] = Shapes.MessageCount(player);
			reply["fishBook"] = player.FishBookNew.ConvertAll(x => (object)x);
			return reply;
		}

		/// <summary>
		/// Packet.FishingGround(mapIdx): enters an open spot (the casts fish there). caught_fish: the fish
		/// of the spot's fish book the player has landed; auto_count, retry_count, used_time.
		/// </summary>
		[Call("fishing_ground")]
		public static Reply FishingGround(CallContext c) {
			var player = c.Player;
			var mapIdx = c.Long("map_idx");
			var map = c.Tables.ByIdx("TB_MAP", mapIdx);
			if (map == null) {
				throw new CallError(Codes.NotFound, "fishing_ground: no map " + mapIdx);
			}
			if (mapIdx > FishingRules.OpenMapIdx(c.Tables, player)) {
				throw new CallError(Codes.LevelTooLow, "fishing_ground: map " + mapIdx + " needs level " + map.GetLong("limit_level"));
			}
			player.FishingMapIdx = mapIdx;
			var reply = Reply.Ok();
			reply["caught_fish"] = Rules.BookFishCaught(c.Tables, player, mapIdx);
			reply["auto_count"] = player.AutoCount;
			reply["retry_count"] = player.RetryCount;
			reply["used_time"] = FishingRules.AutoUsedTime(player, c.Now);
			return reply;
		}

		/// <summary>
		/// Packet.ShareCount: count, the catch shares rewarded today; rewards, the reward of each share
		/// of a day (FishingRules.ShareRewards: {type, idx, count}).
		/// </summary>
		[Call("share_count")]
		public static Reply ShareCount(CallContext c) {
			FishingRules.StartShareDay(c.Player, c.Now);
			var rewards = new List<object>();
			foreach (var reward in FishingRules.ShareRewards) {
				var entry = new Dictionary<string, object>();
				entry["type"] = reward.Item1;
				entry["idx"] = reward.Item2;
				entry["count"] = reward.Item3;
				rewards.Add(entry);
			}
			var reply = Reply.Ok();
			reply["count"] = c.Player.ShareCount;
			reply["rewards"] = rewards;
			return reply;
		}

		/// <summary>Packet.ShareSns: a shared catch; the day's next share reward goes to the gift box.</summary>
		[Call("share_sns")]
		public static Reply ShareSns(CallContext c) {
			var player = c.Player;
			FishingRules.StartShareDay(player, c.Now);
			if (player.ShareCount >= FishingRules.ShareRewards.Length) {
				throw new CallError(Codes.NotFound, "share_sns: no share reward left today");
			}
			var reward = FishingRules.ShareRewards[player.ShareCount];
			MailHandlers.SendGift(c.State, player, "share_sns_reward", string.Empty, reward.Item1, reward.Item2, reward.Item3, c.Now);
			player.ShareCount++;
			return Reply.Ok();
		}

		/// <summary>
		/// Packet.FishingThrow(mapMul, mapTide, mul, tide, victoryCount): a cast at the spot entered last.
		/// mul / tide: the cast's and the ground-bait throw's scores ("m" miss, "g" good, "p" perfect);
		/// victory_count: the catch streak. Needs a whole rod and reel, line, bait and a hook (refusals
		/// 2022, 2033, 2013, 2034, in the client's order); wears the rod, reel and line by one, spends a
		/// bait, a hook, a ground bait (when one is equipped: the client throws it) and a use of each
		/// booster, then rolls the fish. The player's retries for it start again at the VIP level's.
		/// The spot's tide values the client sends are not used (the server keeps its own).
		/// </summary>
		[Call("fishing_throw")]
		public static Reply FishingThrow(CallContext c) {
			var player = c.Player;
			var mapIdx = CheckSpot(c);
			var mul = c.String("mul");
			var tide = c.String("tide");
			var victoryCount = c.Long("victory_count");
			ExcelTabText.TableRow groundBait;
			var boosters = CastWear(c, out groundBait);
			player.Catch = FishingRules.Roll(c.Tables, c.State.Random, player, mapIdx, mul, tide, groundBait, victoryCount, boosters);
			player.RetryCount = Rules.MaxRetryCount(c.Tables, player.VipLevel);
			return ThrowReply(c, boosters);
		}

		/// <summary>
		/// Packet.FishingThrowRetry: the last cast's fish (not kept or sold: it got away) is hooked again,
		/// for TB_COMMON_ENV retry_fishing_price cash (2006 when short) and one of the player's retries;
		/// the gear is checked and worn as for a cast, without ground bait.
		/// </summary>
		[Call("fishing_throw_retry")]
		public static Reply FishingThrowRetry(CallContext c) {
			CheckSpot(c);
			return ThrowReply(c, RetryWear(c));
		}

		/// <summary>
		/// Packet.FishingWaterTank: the landed fish goes into an aquarium with room (Rules.KeepFish;
		/// AquariumFull when none), a material fish into the materials. Pays its experience (and the
		/// reel's bonus), enters it in the fish book and records, and mails the spot's rewards for its
		/// boss. Replies level, exp, max_exp, hook, gold, cash, VIP, auto_count, retry_count, aquarium_space.
		/// </summary>
		[Call("fishing_water_tank")]
		public static Reply FishingWaterTank(CallContext c) {
			var fish = TakeCatch(c);
			Keep(c, fish);
			Landed(c, fish, false);
			var reply = ResultReply(c);
			reply["aquarium_space"] = c.Player.AquariumSpace();
			return reply;
		}

		/// <summary>Packet.FishingSell: the landed fish is sold for its gold (and the reel's bonus) and pays its experience, as FishingWaterTank; a material fish is not sold.</summary>
		[Call("fishing_sell")]
		public static Reply FishingSell(CallContext c) {
			var fish = TakeCatch(c);
			CheckSellable(c, fish);
			Landed(c, fish, true);
			return ResultReply(c);
		}

		private static long CheckSpot(CallContext c) {
			var mapIdx = c.Player.FishingMapIdx;
			if (c.Tables.ByIdx("TB_MAP", mapIdx) == null) {
				throw new CallError(Codes.NotFound, c.SubUrl + ": no fishing spot entered");
			}
			if (mapIdx > FishingRules.OpenMapIdx(c.Tables, c.Player)) {
				throw new CallError(Codes.LevelTooLow, c.SubUrl + ": map " + mapIdx + " is above the player's level");
			}
			return mapIdx;
		}

		// The refusals the client shows, in its own order: rod, reel, line, bait, hooks.
		internal static void CheckGear(CallContext c) {
			var player = c.Player;
			Rules.ChargeHooks(player, c.Now);
			var rod = player.GetEquipped(ItemTypes.Rod);
			var reel = player.GetEquipped(ItemTypes.Reel);
			var line = player.GetEquipped(ItemTypes.FishLine);
			var bait = player.GetEquipped(ItemTypes.FishBait);
			if (rod == null || rod.ItemCount <= 0 || reel == null || reel.ItemCount <= 0) {
				throw new CallError(Codes.ToolBroken, c.SubUrl + ": the rod or reel is broken");
			}
			if (line == null || line.ItemCount <= 0) {
				throw new CallError(Codes.NoLine, c.SubUrl + ": no line left");
			}
			if (bait == null || bait.ItemCount <= 0) {
				throw new CallError(Codes.NoBait, c.SubUrl + ": no bait left");
			}
			if (player.Hook <= 0) {
				throw new CallError(Codes.NoHook, c.SubUrl + ": no hook left");
			}
		}

		// A cast's gear: checked (CheckGear) and worn (FishingRules.Wear), the equipped ground bait thrown
		// when it has any left; groundBait: its TB_GROUND_BAIT row (null when none is thrown). The
		// boosters in use.
		internal static List<UserItem> CastWear(CallContext c, out ExcelTabText.TableRow groundBait) {
			CheckGear(c);
			var item = c.Player.GetEquipped(ItemTypes.GroundBait);
			var thrown = item != null && item.ItemCount > 0;
			groundBait = thrown ? c.Tables.ByIdx("TB_GROUND_BAIT", item.ItemIdx) : null;
			return FishingRules.Wear(c.Player, thrown);
		}

		// A retry of the last cast's fish (it got away): one of the player's retries for TB_COMMON_ENV
		// retry_fishing_price cash (2006 when short); the gear checked and worn as for a cast, without
		// ground bait. The boosters in use.
		internal static List<UserItem> RetryWear(CallContext c) {
			var player = c.Player;
			if (player.Catch == null) {
				throw new CallError(Codes.NotFound, c.SubUrl + ": no fish to retry");
			}
			if (player.RetryCount <= 0) {
				throw new CallError(Codes.NotFound, c.SubUrl + ": no retry left for this fish");
			}
			var price = c.Tables.Global("retry_fishing_price", 0);
			if (player.Cash < price) {
				throw new CallError(Codes.NotEnoughCash, c.SubUrl + ": the retry costs " + price + " cash");
			}
			CheckGear(c);
			player.Cash -= price;
			player.RetryCount--;
			return FishingRules.Wear(player, false);
		}

		// The cast's reply: the fish, the fish's best records of all players, the gear left (equipped)
		// and the boosters.
		internal static Reply ThrowReply(CallContext c, List<UserItem> usedBoosters) {
			var player = c.Player;
			var fish = player.Catch;
			FishRecord record;
			player.Records.TryGetValue(fish.FishIdx, out record);
			var rodEnchant = c.Tables.ByIdx("TB_ROD_ENCHANT", player.GetEquipped(ItemTypes.Rod).ItemIdx);
			var reelEnchant = c.Tables.ByIdx("TB_REEL_ENCHANT", player.GetEquipped(ItemTypes.Reel).ItemIdx);

			var fishReply = new Dictionary<string, object>();
			fishReply["fish_grade_idx"] = fish.FishGradeIdx;
			fishReply["fish_idx"] = fish.FishIdx;
			fishReply["fish_type"] = fish.FishType;
			fishReply["grade"] = fish.Grade;
			fishReply["exp"] = fish.Exp;
			fishReply["gold"] = fish.Gold;
			fishReply["size"] = fish.Size;
			fishReply["map_idx"] = fish.MapIdx;
			fishReply["power_skill"] = rodEnchant != null ? rodEnchant.GetLong("option_power_skill") : 0L;
			fishReply["fever_skill"] = reelEnchant != null ? reelEnchant.GetLong("option_fever_skill") : 0L;
			fishReply["new"] = player.Caught.ContainsKey(fish.FishIdx) ? 0L : 1L;
			fishReply["new_record"] = record == null || fish.Size > record.Size ? 1L : 0L;
			fishReply["best"] = record == null ? fish.Size : Math.Max(record.Size, fish.Size);
			fishReply["rod_damage"] = FishingRules.BoosterValue(c.Tables, usedBoosters, FishingRules.RodBooster);
			fishReply["reel_damage"] = FishingRules.BoosterValue(c.Tables, usedBoosters, FishingRules.ReelBooster);

			var equipped = new Dictionary<string, object>();
			equipped["auto_count"] = player.AutoCount;
			equipped["retry_count"] = player.RetryCount;
			foreach (var type in ItemTypes.Tools) {
				var item = player.GetEquipped(type);
				equipped[type] = item != null ? item.ItemCount : 0L;
			}
			equipped["used_time"] = FishingRules.AutoUsedTime(player, c.Now);
			Shapes.Currency(equipped, player);

			var reply = Reply.Ok();
			reply["fish"] = fishReply;
			reply["best"] = FishingRules.BestRecords(c.State, fish.FishIdx);
			reply["equipped"] = equipped;
			reply["boosters"] = Shapes.Boosters(player);
			return reply;
		}

		internal static Catch TakeCatch(CallContext c) {
			var fish = c.Player.Catch;
			if (fish == null) {
				throw new CallError(Codes.NotFound, c.SubUrl + ": no caught fish");
			}
			c.Player.Catch = null;
			return fish;
		}

		// Keeps a landed fish: a material fish into the materials, another into an aquarium with room
		// (Rules.KeepFish; when none has, the fish stays the catch and the call answers AquariumFull).
		internal static void Keep(CallContext c, Catch fish) {
			if (fish.FishType == FishingRules.Material) {
				BagHandlers.AddMaterial(c.Player, fish.FishIdx, 1);
			} else if (Rules.KeepFish(c.State, c.Tables, c.Player, fish.FishGradeIdx, fish.Size, fish.MapIdx, c.Now) == null) {
				c.Player.Catch = fish;
				throw new CallError(Codes.AquariumFull, c.SubUrl + ": no aquarium has room");
			}
		}

		// A material fish is not sold (it stays the catch).
		internal static void CheckSellable(CallContext c, Catch fish) {
			if (fish.FishType == FishingRules.Material) {
				c.Player.Catch = fish;
				throw new CallError(Codes.BadPacket, c.SubUrl + ": a material fish is not sold");
			}
		}

		// A landed fish: its experience (and gold when sold) with the reel's bonus, the fish book, the
		// records, and the spot's rewards for its boss.
		internal static void Landed(CallContext c, Catch fish, bool sold) {
			var player = c.Player;
			var reel = player.GetEquipped(ItemTypes.Reel);
			var reelEnchant = reel != null ? c.Tables.ByIdx("TB_REEL_ENCHANT", reel.ItemIdx) : null;
			var expBonus = reelEnchant != null ? fish.Exp * reelEnchant.GetLong("option_exp") / 100 : 0;
			var goldBonus = reelEnchant != null ? fish.Gold * reelEnchant.GetLong("option_gold") / 100 : 0;
			if (sold) {
				player.Gold += fish.Gold + goldBonus;
			}
			Rules.AddExp(c.State, c.Tables, player, fish.Exp + expBonus, c.Now);
			Rules.RecordCatch(c.Tables, player, fish.FishIdx, fish.Grade);
			FishRecord record;
			if (!player.Records.TryGetValue(fish.FishIdx, out record) || fish.Size > record.Size) {
				record = new FishRecord();
				record.FishIdx = fish.FishIdx;
				record.FishGradeIdx = fish.FishGradeIdx;
				record.Grade = fish.Grade;
				record.Size = fish.Size;
				record.Updated = c.Now;
				player.Records[fish.FishIdx] = record;
			}
			var map = c.Tables.ByIdx("TB_MAP", fish.MapIdx);
			if (map != null && map.GetLong("boss_fish") == fish.FishIdx) {
				for (var i = 1; i <= 4; i++) {
					var type = map.GetString("reward_type_" + i);
					var count = map.GetLong("reward_count_" + i);
					if (!string.IsNullOrEmpty(type) && count > 0) {
						MailHandlers.SendGift(c.State, player, "boss_fish_reward", string.Empty, type, map.GetLong("reward_idx_" + i), count, c.Now);
					}
				}
			}
		}

		// RecvFishingSell / RecvFishingWaterTank.
		internal static Reply ResultReply(CallContext c) {
			var player = c.Player;
			Rules.ChargeHooks(player, c.Now);
			var reply = Reply.Ok();
			Shapes.Level(reply, c.Tables, player);
			Shapes.Currency(reply, player);
			Shapes.Vip(reply, c.Tables, player);
			reply["auto_count"] = player.AutoCount;
			reply["retry_count"] = player.RetryCount;
			return reply;
		}
	}

	/// <summary>The server's fishing rules: which spots are open, the wear of a cast, the fish it rolls, the share rewards.</summary>
	public static class FishingRules {
		public const string Material = "m";
		/// <summary>TB_FISH_RARE groups of a spot (TB_MAP_FISH_RARE group_level).</summary>
		public const string NormalGroup = "normal";
		public const string BossGroup = "boss";
		public const string MaterialGroup = "material";
		/// <summary>Percent chances of a spot's boss and material fish (else a normal one).</summary>
		public const int BossChance = 5;
		public const int MaterialChance = 10;
		/// <summary>A catch streak of this many (the client's victory count) makes the next fish one of rare at least StreakRare (when the spot has one).</summary>
		public const long ShortStreak = 5;
		public const long ShortStreakRare = 3;
		public const long LongStreak = 10;
		public const long LongStreakRare = 4;
		/// <summary>TB_BOOSTER types: experience %, gold %, rod power %, reel power %.</summary>
		public const long ExpBooster = 1;
		public const long GoldBooster = 2;
		public const long RodBooster = 3;
		public const long ReelBooster = 4;
		/// <summary>Seconds of the auto-count refill period (the client's ScheduleManager counts the same), from sign-up.</summary>
		public const long AutoPeriodSeconds = 28800;
		/// <summary>The rewards of a day's 1st, 2nd and 3rd catch share: (type, idx, count); currency 1 gold, 2 cash, 3 hooks.</summary>
		public static readonly Tuple<string, long, long>[] ShareRewards = {
			Tuple.Create("currency", 3L, 5L),
			Tuple.Create("currency", 1L, 500L),
			Tuple.Create("currency", 2L, 5L),
		};

		/// <summary>The last spot open to the player: spots open in idx order while limit_level &lt;= level.</summary>
		public static long OpenMapIdx(GameTables tables, Player player) {
			long open = 0;
			for (var idx = 1L; ; idx++) {
				var map = tables.ByIdx("TB_MAP", idx);
				if (map == null || map.GetLong("limit_level") > player.Level) {
					return open;
				}
				open = idx;
			}
		}

		/// <summary>Seconds into the running auto-count refill period.</summary>
		public static long AutoUsedTime(Player player, DateTime now) {
			return Math.Max(0, (long)(now - player.Created).TotalSeconds) % AutoPeriodSeconds;
		}

		public static void StartShareDay(Player player, DateTime now) {
			if (player.ShareDay.Date != now.Date) {
				player.ShareDay = now.Date;
				player.ShareCount = 0;
			}
		}

		/// <summary>
		/// A cast's wear: rod, reel and line lose one durability, a bait and a hook are spent, and a
		/// ground bait when it is thrown; each equipped booster loses a use (it leaves when used up).
		/// Returns the boosters that were in use.
		/// </summary>
		public static List<UserItem> Wear(Player player, bool groundBait) {
			player.GetEquipped(ItemTypes.Rod).ItemCount--;
			player.GetEquipped(ItemTypes.Reel).ItemCount--;
			player.GetEquipped(ItemTypes.FishLine).ItemCount--;
			player.GetEquipped(ItemTypes.FishBait).ItemCount--;
			if (groundBait) {
				player.GetEquipped(ItemTypes.GroundBait).ItemCount--;
			}
			player.Hook--;
			var boosters = player.EquippedBoosters();
			foreach (var booster in boosters) {
				player.TakeOne(booster);
			}
			return boosters;
		}

		/// <summary>The summed TB_BOOSTER value (percent) of the boosters of one type.</summary>
		public static long BoosterValue(GameTables tables, List<UserItem> boosters, long type) {
			long value = 0;
			foreach (var booster in boosters) {
				var row = tables.ByIdx("TB_BOOSTER", booster.ItemIdx);
				if (row != null && row.GetLong("type") == type) {
					value += row.GetLong("value");
				}
			}
			return value;
		}

		/// <summary>
		/// The fish of a cast at a spot. Its group: the boss with BossChance % plus the ground bait's
		/// unique_up, a material with MaterialChance %, else a normal fish (TB_MAP_FISH_RARE ->
		/// TB_FISH_RARE); a catch streak narrows it to the spot's rare fish. The fish: one of the group
		/// at random. Its grade (TB_FISH_GRADE rows of the fish): grade g weighs twice grade g+1; the
		/// bait's option_grade "g|p" makes it at least g with p %; the cast score (TB_COMMON_ENV
		/// casting_miss/good/perfect %), the ground-bait throw's score and the ground bait's grade_up
		/// add up to the chance of one grade more. Its size: between the grade's min_size and max_size.
		/// Experience and gold: the grade's, plus the experience and gold boosters' percent. groundBait:
		/// the TB_GROUND_BAIT row thrown, or null (then the throw's score, tide, does not count).
		/// </summary>
		public static Catch Roll(GameTables tables, Random random, Player player, long mapIdx, string mul, string tide, ExcelTabText.TableRow groundBait, long victoryCount, List<UserItem> boosters) {
			var normal = GroupFish(tables, mapIdx, NormalGroup);
			var boss = GroupFish(tables, mapIdx, BossGroup);
			var material = GroupFish(tables, mapIdx, MaterialGroup);

			List<long> group;
			var roll = random.Next(100);
			var bossChance = BossChance + (groundBait != null ? (int)groundBait.GetLong("unique_up") : 0);
			if (roll < bossChance && boss.Count > 0) {
				group = boss;
			} else if (roll < bossChance + MaterialChance && material.Count > 0) {
				group = material;
			} else {
				group = normal.Count > 0 ? normal : boss;
			}
			var streakRare = victoryCount == LongStreak ? LongStreakRare : victoryCount == ShortStreak ? ShortStreakRare : 0;
			if (streakRare > 0) {
				var rare = new List<long>();
				foreach (var fishIdx in Concat(normal, boss)) {
					var fishRow = tables.ByIdx("TB_FISH", fishIdx);
					if (fishRow != null && fishRow.GetLong("rare") >= streakRare) {
						rare.Add(fishIdx);
					}
				}
				if (rare.Count > 0) {
					group = rare;
				}
			}
			if (group.Count == 0) {
				throw new CallError(Codes.NotFound, "no fish at map " + mapIdx);
			}
			return RollFish(tables, random, player, group[random.Next(group.Count)], mapIdx, mul, tide, groundBait, boosters);
		}

		/// <summary>The grade, size, experience and gold of a cast's fish (as Roll tells; groundBait: the TB_GROUND_BAIT row thrown, or null).</summary>
		public static Catch RollFish(GameTables tables, Random random, Player player, long fishIdxRolled, long mapIdx, string mul, string tide, ExcelTabText.TableRow groundBait, List<UserItem> boosters) {
			var fish = tables.ByIdx("TB_FISH", fishIdxRolled);

			var grades = new List<ExcelTabText.TableRow>();
			foreach (var row in tables.Rows("TB_FISH_GRADE")) {
				if (row.GetLong("fish_idx") == fishIdxRolled) {
					grades.Add(row);
				}
			}
			if (fish == null || grades.Count == 0) {
				throw new CallError(Codes.NotFound, "no grades of fish " + fishIdxRolled);
			}
			grades.Sort((a, b) => a.GetLong("grade").CompareTo(b.GetLong("grade")));
			var total = 0L;
			for (var i = 0; i < grades.Count; i++) {
				total += 1L << (grades.Count - 1 - i);
			}
			var pick = (long)(random.NextDouble() * total);
			var index = 0;
			for (var weight = 1L << (grades.Count - 1); pick >= weight && index < grades.Count - 1; weight >>= 1) {
				pick -= weight;
				index++;
			}
			var bait = tables.ByIdx("TB_FISH_BAIT", player.GetEquipped(ItemTypes.FishBait).ItemIdx);
			var option = (bait != null ? bait.GetString("option_grade") : string.Empty).Split('|');
			long optionGrade;
			long optionPercent;
			if (option.Length == 2 && long.TryParse(option[0], out optionGrade) && long.TryParse(option[1], out optionPercent) && random.Next(100) < optionPercent) {
				while (index < grades.Count - 1 && grades[index].GetLong("grade") < optionGrade) {
					index++;
				}
			}
			var gradeUp = ScorePercent(tables, mul) + (groundBait != null ? ScorePercent(tables, tide) + groundBait.GetLong("grade_up") : 0);
			if (index < grades.Count - 1 && random.Next(100) < gradeUp) {
				index++;
			}
			var grade = grades[index];

			var result = new Catch();
			result.FishGradeIdx = grade.GetLong("idx");
			result.FishIdx = fishIdxRolled;
			result.FishType = fish.GetString("fish_type");
			result.Grade = grade.GetLong("grade");
			var minSize = grade.GetLong("min_size");
			var maxSize = Math.Max(minSize, grade.GetLong("max_size"));
			result.Size = minSize + (long)(random.NextDouble() * (maxSize - minSize + 1));
			result.MapIdx = mapIdx;
			result.Exp = grade.GetLong("exp") * (100 + BoosterValue(tables, boosters, ExpBooster)) / 100;
			result.Gold = grade.GetLong("gold") * (100 + BoosterValue(tables, boosters, GoldBooster)) / 100;
			return result;
		}

		/// <summary>The best landed catches of a fish over all players, biggest first (at most 3): the result screen's spot records.</summary>
		public static List<object> BestRecords(GameState state, long fishIdx) {
			var records = new List<Tuple<Player, FishRecord>>();
			foreach (var player in state.Players.Values) {
				FishRecord record;
				if (player.Records.TryGetValue(fishIdx, out record)) {
					records.Add(Tuple.Create(player, record));
				}
			}
			records.Sort((a, b) => b.Item2.Size.CompareTo(a.Item2.Size));
			var list = new List<object>();
			for (var i = 0; i < records.Count && i < 3; i++) {
				var player = records[i].Item1;
				var record = records[i].Item2;
				var entry = new Dictionary<string, object>();
				entry["user_idx"] = player.Uidx;
				entry["fish_idx"] = record.FishIdx;
				entry["grade"] = record.Grade;
				entry["fish_grade_idx"] = record.FishGradeIdx;
				entry["size"] = record.Size;
				entry["updated"] = Rules.FormatDate(record.Updated);
				entry["pf_name"] = player.PfName;
				entry["pf_img"] = player.PfImg;
				entry["level"] = player.Level;
				list.Add(entry);
			}
			return list;
		}

		// TB_COMMON_ENV casting_miss / casting_good / casting_perfect for a score letter.
		private static long ScorePercent(GameTables tables, string score) {
			var code = score == "p" ? "casting_perfect" : score == "g" ? "casting_good" : "casting_miss";
			return tables.Global(code, 0);
		}

		// The fish of one of a spot's groups (TB_MAP_FISH_RARE row -> TB_FISH_RARE fish_idx_0..9).
		private static List<long> GroupFish(GameTables tables, long mapIdx, string groupLevel) {
			var fish = new List<long>();
			foreach (var link in tables.Rows("TB_MAP_FISH_RARE")) {
				if (link.GetLong("map_idx") != mapIdx || link.GetString("group_level") != groupLevel) {
					continue;
				}
				var rare = tables.ByIdx("TB_FISH_RARE", link.GetLong("fish_rare_idx"));
				for (var i = 0; rare != null && i <= 9; i++) {
					var fishIdx = rare.GetLong("fish_idx_" + i);
					if (fishIdx > 0 && !fish.Contains(fishIdx)) {
						fish.Add(fishIdx);
					}
				}
			}
			return fish;
		}

		private static List<long> Concat(List<long> a, List<long> b) {
			var all = new List<long>(a);
			all.AddRange(b);
			return all;
		}
	}
}
