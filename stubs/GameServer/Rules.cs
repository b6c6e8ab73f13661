// Stand-in for the game's server: the game rules it applies (game-server stand-in; see README).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServerStandIn {
	/// <summary>
	/// Rules and numbers of the server's own (the client does not know them), and those it takes
	/// from the tables.
	/// </summary>
	public static class Rules {
		public const long StartGold = 5000;
		public const long StartCash = 50;
		public const long StartBagSize = 30;
		public const long StartFishBaitCount = 50;
		public const long StartGroundBaitCount = 10;
		public const long MaxHook = 30;
		/// <summary>Seconds to charge one hook (the client's ScheduleManager default is also 900).</summary>
		public const long HookChargeSeconds = 900;
		/// <summary>The start package (TB_STORE idx 101) is offered this many days from sign-up, as the client counts it.</summary>
		public const long StartPackageIdx = 101;
		public const long StartPackageDays = 5;
		/// <summary>Other event packages are offered this many days from sign-up, until bought.</summary>
		public const long EventPackageDays = 7;
		/// <summary>The format of server_time and other dates sent to the client.</summary>
		public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

		public static string FormatDate(DateTime time) {
			return time.ToString(DateFormat, CultureInfo.InvariantCulture);
		}

		/// <summary>Experience needed for the next level (TB_GAME_LEVEL need_exp of lv = level), 0 if none.</summary>
		public static long MaxExp(GameTables tables, long level) {
			var row = tables.Find("TB_GAME_LEVEL", "lv", level);
			return row != null ? row.GetLong("need_exp") : 0;
		}

		/// <summary>VIP points needed for the next VIP level (TB_VIP need_exp of lv = vipLevel), 0 if none.</summary>
		public static long VipMaxExp(GameTables tables, long vipLevel) {
			return VipValue(tables, vipLevel, "need_exp");
		}

		/// <summary>A column of the VIP level's TB_VIP row (lv = vipLevel), 0 if none.</summary>
		public static long VipValue(GameTables tables, long vipLevel, string column) {
			var row = tables.Find("TB_VIP", "lv", vipLevel);
			return row != null ? row.GetLong(column) : 0;
		}

		/// <summary>A new player's level: the lowest lv of TB_GAME_LEVEL (1 without the table).</summary>
		public static long StartLevel(GameTables tables) {
			return LowestLv(tables, "TB_GAME_LEVEL", 1);
		}

		/// <summary>A new player's VIP level: the lowest lv of TB_VIP (0 without the table).</summary>
		public static long StartVipLevel(GameTables tables) {
			return LowestLv(tables, "TB_VIP", 0);
		}

		/// <summary>Auto casts a VIP level gets (TB_VIP auto_count).</summary>
		public static long MaxAutoCount(GameTables tables, long vipLevel) {
			return VipValue(tables, vipLevel, "auto_count");
		}

		/// <summary>Retries a VIP level gets (TB_VIP retry_count).</summary>
		public static long MaxRetryCount(GameTables tables, long vipLevel) {
			return VipValue(tables, vipLevel, "retry_count");
		}

		/// <summary>Days a gift stays in the mailbox.</summary>
		public const long GiftDays = 30;

		/// <summary>
		/// Adds experience: each level whose need_exp (TB_GAME_LEVEL, lv = level) is reached is left
		/// for the next one (the top level keeps its experience); reaching level L adds the VIP points
		/// of row lv = L (vip_exp; TB_VIP need_exp levels VIP up) and mails that row's rewards
		/// ("level_up_reward|L"; reward_type/idx/count_1..3). Returns the levels gained.
		/// </summary>
		public static long AddExp(GameState state, GameTables tables, Player player, long exp, DateTime now) {
			long gained = 0;
			player.Exp += exp;
			while (true) {
				var need = MaxExp(tables, player.Level);
				var next = tables.Find("TB_GAME_LEVEL", "lv", player.Level + 1);
				if (need <= 0 || next == null || player.Exp < need) {
					break;
				}
				player.Exp -= need;
				player.Level++;
				gained++;
				AddVipExp(tables, player, next.GetLong("vip_exp"));
				for (var i = 1; i <= 3; i++) {
					var type = next.GetString("reward_type_" + i);
					var count = next.GetLong("reward_count_" + i);
					if (string.IsNullOrEmpty(type) || count <= 0) {
						continue;
					}
					MailHandlers.SendGift(state, player, "level_up_reward|" + player.Level, string.Empty, type, next.GetLong("reward_idx_" + i), count, now);
				}
			}
			return gained;
		}

		/// <summary>Adds VIP points; each VIP level whose need_exp (TB_VIP) is reached is left for the next one.</summary>
		public static void AddVipExp(GameTables tables, Player player, long points) {
			player.VipExp += points;
			while (true) {
				var need = VipMaxExp(tables, player.VipLevel);
				if (need <= 0 || tables.Find("TB_VIP", "lv", player.VipLevel + 1) == null || player.VipExp < need) {
					break;
				}
				player.VipExp -= need;
				player.VipLevel++;
			}
		}

		/// <summary>Aquarium space one kept fish takes.</summary>
		public const long FishScale = 1;

		/// <summary>
		/// Puts a caught fish (TB_FISH_GRADE idx) into the main aquarium, or the first other one with
		/// room; it grows for the row's grow_time minutes. Null when no aquarium has room. What
		/// fishing_water_tank (and the auto keep) does with the catch.
		/// </summary>
		public static UserFish KeepFish(GameState state, GameTables tables, Player player, long fishGradeIdx, long size, long mapIdx, DateTime now) {
			var row = tables.ByIdx("TB_FISH_GRADE", fishGradeIdx);
			if (row == null) {
				return null;
			}
			UserAquarium target = null;
			foreach (var aquarium in player.Aquariums) {
				if (aquarium.Scale - player.CurScale(aquarium) < FishScale) {
					continue;
				}
				if (target == null || (aquarium.IsMain && !target.IsMain)) {
					target = aquarium;
				}
			}
			if (target == null) {
				return null;
			}
			var fish = new UserFish();
			fish.UserAquariumIdx = target.Idx;
			fish.FishGradeIdx = fishGradeIdx;
			fish.FishIdx = row.GetLong("fish_idx");
			fish.Grade = row.GetLong("grade");
			fish.Size = size;
			fish.MapIdx = mapIdx;
			fish.Scale = FishScale;
			fish.GrownAt = now.AddMinutes(row.GetLong("grow_time"));
			return state.AddFish(player, fish);
		}

		/// <summary>
		/// Enters a catch in the fish book (the highest grade per fish). A fish caught for the first
		/// time marks the maps whose fish book lists it as new (Player.FishBookNew); returns true then.
		/// </summary>
		public static bool RecordCatch(GameTables tables, Player player, long fishIdx, long grade) {
			long best;
			if (player.Caught.TryGetValue(fishIdx, out best)) {
				player.Caught[fishIdx] = Math.Max(best, grade);
				return false;
			}
			player.Caught[fishIdx] = grade;
			foreach (var book in tables.Rows("TB_FISH_BOOK")) {
				var mapIdx = book.GetLong("map_idx");
				if (FishBookFish(book).Contains(fishIdx) && !player.FishBookNew.Contains(mapIdx)) {
					player.FishBookNew.Add(mapIdx);
				}
			}
			return true;
		}

		/// <summary>How many of the fish of a map's fish book (MapBookFish) the player has caught.</summary>
		public static long BookFishCaught(GameTables tables, Player player, long mapIdx) {
			return MapBookFish(tables, mapIdx).FindAll(x => player.Caught.ContainsKey(x)).Count;
		}

		/// <summary>The fish of a map's fish book collections (each once).</summary>
		public static List<long> MapBookFish(GameTables tables, long mapIdx) {
			var fish = new List<long>();
			foreach (var book in tables.Rows("TB_FISH_BOOK")) {
				if (book.GetLong("map_idx") != mapIdx) {
					continue;
				}
				foreach (var fishIdx in FishBookFish(book)) {
					if (!fish.Contains(fishIdx)) {
						fish.Add(fishIdx);
					}
				}
			}
			return fish;
		}

		/// <summary>The fish a TB_FISH_BOOK row collects (fish_idx_0..2; 0 = an empty slot).</summary>
		public static List<long> FishBookFish(ExcelTabText.TableRow book) {
			var fish = new List<long>();
			for (var i = 0; i < 3; i++) {
				var fishIdx = book.GetLong("fish_idx_" + i);
				if (fishIdx != 0) {
					fish.Add(fishIdx);
				}
			}
			return fish;
		}

		/// <summary>
		/// Brings the player's hooks up to now: one per HookChargeSeconds since HookChargedAt, up to
		/// MaxHook. At the cap the period restarts at now.
		/// </summary>
		public static void ChargeHooks(Player player, DateTime now) {
			if (player.Hook >= MaxHook) {
				player.HookChargedAt = now;
				return;
			}
			var periods = (long)((now - player.HookChargedAt).TotalSeconds / HookChargeSeconds);
			if (periods <= 0) {
				return;
			}
			player.Hook = Math.Min(MaxHook, player.Hook + periods);
			if (player.Hook >= MaxHook) {
				player.HookChargedAt = now;
			} else {
				player.HookChargedAt = player.HookChargedAt.AddSeconds(periods * HookChargeSeconds);
			}
		}

		/// <summary>Seconds of the running hook charge period (0 at the cap).</summary>
		public static long HookDiffTime(Player player, DateTime now) {
			if (player.Hook >= MaxHook) {
				return 0;
			}
			return Math.Max(0, (long)(now - player.HookChargedAt).TotalSeconds);
		}

		/// <summary>
		/// The event packages on offer to the player: TB_STORE rows with a package_idx the player does
		/// not own, while their offer (counted from sign-up) runs. Each: idx (TB_STORE), package_idx,
		/// diff_time (seconds left).
		/// </summary>
		public static List<object> EventPackages(GameTables tables, Player player, DateTime now) {
			var packages = new List<object>();
			foreach (var row in tables.Rows("TB_STORE")) {
				var packageIdx = row.GetLong("package_idx");
				if (packageIdx <= 0 || player.Packages.Contains(packageIdx)) {
					continue;
				}
				var idx = row.GetLong("idx");
				var days = idx == StartPackageIdx ? StartPackageDays : EventPackageDays;
				var left = (long)(player.Created.AddDays(days) - now).TotalSeconds;
				if (left <= 0) {
					continue;
				}
				var entry = new Dictionary<string, object>();
				entry["idx"] = idx;
				entry["package_idx"] = packageIdx;
				entry["diff_time"] = left;
				packages.Add(entry);
			}
			return packages;
		}

		/// <summary>Codes.Success when the player has the price ("c" cash, else gold), else Codes.NotEnoughCash / NotEnoughGold.</summary>
		public static long CanPay(Player player, string priceType, long price) {
			if (priceType == ShopCatalog.Cash) {
				return player.Cash >= price ? Codes.Success : Codes.NotEnoughCash;
			}
			return player.Gold >= price ? Codes.Success : Codes.NotEnoughGold;
		}

		/// <summary>Takes a price the player can pay (CanPay).</summary>
		public static void Pay(Player player, string priceType, long price) {
			if (priceType == ShopCatalog.Cash) {
				player.Cash -= price;
			} else {
				player.Gold -= price;
			}
		}

		/// <summary>The lowest-level row of a tool's enchant table (TB_ROD_ENCHANT rod_idx / TB_REEL_ENCHANT reel_idx = toolIdx), or null.</summary>
		public static ExcelTabText.TableRow LowestEnchant(GameTables tables, string enchantTable, string toolColumn, long toolIdx) {
			ExcelTabText.TableRow lowest = null;
			foreach (var row in tables.Rows(enchantTable)) {
				if (row.GetLong(toolColumn) == toolIdx && (lowest == null || row.GetLong("level") < lowest.GetLong("level"))) {
					lowest = row;
				}
			}
			return lowest;
		}

		/// <summary>The TB_TICKET idx of the ticket of that type (TicketTypes) and value, 0 if none.</summary>
		public static long TicketIdx(GameTables tables, long type, long value) {
			var ticket = tables.Rows("TB_TICKET").Find(x => x.GetLong("type") == type && x.GetLong("value") == value);
			return ticket != null ? ticket.GetLong("idx") : 0;
		}

		private static long LowestLv(GameTables tables, string table, long fallback) {
			var rows = tables.Rows(table);
			if (rows.Count == 0) {
				return fallback;
			}
			var lowest = long.MaxValue;
			foreach (var row in rows) {
				lowest = Math.Min(lowest, row.GetLong("lv"));
			}
			return lowest;
		}
	}
}
