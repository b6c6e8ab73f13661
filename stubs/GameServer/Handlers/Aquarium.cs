// Stand-in for the game's server: aquariums, the fish kept in them and growth tickets (game-server stand-in; see README).
using System;
using System.Collections.Generic;

namespace GameServerStandIn {
	/// <summary>
	/// aquariums, aquarium_buy, aquarium_extend, aquarium_change_main, water_tank_fishes,
	/// water_tank_fish_sell, water_tank_fish_sell_max, water_tank_item_growup,
	/// water_tank_item_use_growup. Aquariums are TB_AQUARIUM rows (bought for price_type/price, at
	/// default_scale; extended for add_price_type/add_price up to max_scale); each kept fish takes
	/// Rules.FishScale and grows for its TB_FISH_GRADE grow_time minutes (Rules.KeepFish).
	/// </summary>
	public static class AquariumHandlers {
		/// <summary>Space one extension adds (the client's extend button reads "+5"), up to max_scale.</summary>
		public const long ExtendScale = 5;
		/// <summary>A growth ticket (TicketTypes.Growth) is sold one at a time, for cash.</summary>
		public const long GrowthTicketSellCount = 1;
		public const string GrowthTicketPriceType = ShopCatalog.Cash;

		/// <summary>The cash price of a growth ticket: its speed (TB_TICKET value) / 5, at least 1.</summary>
		public static long GrowthTicketPrice(ExcelTabText.TableRow ticket) {
			return Math.Max(1, ticket.GetLong("value") / 5);
		}

		/// <summary>
		/// Packet.Aquariums: every owned aquarium {idx, aquarium_idx, scale, cur_scale, is_master "y"/"n"}
		/// and max_fish: {user_aquarium_idx} of each aquarium holding a fully grown fish.
		/// </summary>
		[Call("aquariums")]
		public static Reply Aquariums(CallContext c) {
			var player = c.Player;
			var maxFish = new List<object>();
			foreach (var aquarium in player.Aquariums) {
				if (player.Fishes.Exists(x => x.UserAquariumIdx == aquarium.Idx && x.GrownAt <= c.Now)) {
					var entry = new Dictionary<string, object>();
					entry["user_aquarium_idx"] = aquarium.Idx;
					maxFish.Add(entry);
				}
			}
			var reply = Reply.Ok();
			reply["aquariums"] = AquariumList(player);
			reply["max_fish"] = maxFish;
			return reply;
		}

		/// <summary>Packet.AquariumBuy(aquariumIdx): a TB_AQUARIUM row the player does not own yet, for its price.</summary>
		[Call("aquarium_buy")]
		public static Reply AquariumBuy(CallContext c) {
			var player = c.Player;
			var aquariumIdx = c.Long("aquarium_idx");
			var row = c.Tables.ByIdx("TB_AQUARIUM", aquariumIdx);
			if (row == null) {
				throw new CallError(Codes.NotFound, "aquarium_buy: no TB_AQUARIUM row " + aquariumIdx);
			}
			if (player.Aquariums.Exists(x => x.AquariumIdx == aquariumIdx)) {
				throw new CallError(Codes.BadPacket, "aquarium_buy: aquarium " + aquariumIdx + " is owned already");
			}
			Pay(c, row.GetString("price_type"), row.GetLong("price"));
			c.State.AddAquarium(player, aquariumIdx, row.GetLong("default_scale"));
			return AquariumsReply(player);
		}

		/// <summary>Packet.AquariumExtend(userAquariumIdx): ExtendScale more space, up to max_scale, for add_price.</summary>
		[Call("aquarium_extend")]
		public static Reply AquariumExtend(CallContext c) {
			var player = c.Player;
			var aquarium = FindAquarium(c);
			var row = c.Tables.ByIdx("TB_AQUARIUM", aquarium.AquariumIdx);
			var maxScale = row != null ? row.GetLong("max_scale") : aquarium.Scale;
			if (aquarium.Scale >= maxScale) {
				throw new CallError(Codes.BadPacket, "aquarium_extend: aquarium " + aquarium.Idx + " is at its largest (" + maxScale + ")");
			}
			Pay(c, row.GetString("add_price_type"), row.GetLong("add_price"));
			aquarium.Scale = Math.Min(maxScale, aquarium.Scale + ExtendScale);
			return AquariumsReply(player);
		}

		/// <summary>Packet.AquariumChangeMain(userAquariumIdx): new catches go to this aquarium first.</summary>
		[Call("aquarium_change_main")]
		public static Reply AquariumChangeMain(CallContext c) {
			var main = FindAquarium(c);
			foreach (var aquarium in c.Player.Aquariums) {
				aquarium.IsMain = aquarium == main;
			}
			return AquariumsReply(c.Player);
		}

		/// <summary>Packet.WaterTankFishes(userAquariumIdx): the aquarium's fish (FishList).</summary>
		[Call("water_tank_fishes")]
		public static Reply WaterTankFishes(CallContext c) {
			var aquarium = FindAquarium(c);
			var reply = Reply.Ok();
			reply["fishes"] = FishList(c.Player, aquarium.Idx, c.Now);
			return reply;
		}

		/// <summary>
		/// Packet.WaterTankFishSell(userFishIdx): sells one fish (SalePrice); the reply lists the fish
		/// left in its aquarium, and the currencies.
		/// </summary>
		[Call("water_tank_fish_sell")]
		public static Reply WaterTankFishSell(CallContext c) {
			var player = c.Player;
			var userFishIdx = c.Long("user_fish_idx");
			var fish = player.Fishes.Find(x => x.UserFishIdx == userFishIdx);
			if (fish == null) {
				throw new CallError(Codes.NotFound, "water_tank_fish_sell: no fish " + userFishIdx);
			}
			Sell(c, fish);
			var reply = Reply.Ok();
			reply["fishes"] = FishList(player, fish.UserAquariumIdx, c.Now);
			Shapes.Currency(reply, player);
			return reply;
		}

		/// <summary>
		/// Packet.WaterTankFishSellMax(userAquariumIdx): sells every fully grown fish of the aquarium;
		/// the reply lists the fish left, and the currencies.
		/// </summary>
		[Call("water_tank_fish_sell_max")]
		public static Reply WaterTankFishSellMax(CallContext c) {
			var player = c.Player;
			var aquarium = FindAquarium(c);
			foreach (var fish in player.Fishes.FindAll(x => x.UserAquariumIdx == aquarium.Idx && x.GrownAt <= c.Now)) {
				Sell(c, fish);
			}
			var reply = Reply.Ok();
			reply["fishes"] = FishList(player, aquarium.Idx, c.Now);
			Shapes.Currency(reply, player);
			return reply;
		}

		/// <summary>
		/// Packet.WaterTankItemGrowup: one entry per growth ticket (TicketTypes.Growth): the owned
		/// stack (user_item_idx of a stack, 0 when none; item_count over all stacks) and how it is
		/// sold (sell_count tickets for price_type/price, see GrowthTicketPrice).
		/// </summary>
		[Call("water_tank_item_growup")]
		public static Reply WaterTankItemGrowup(CallContext c) {
			var items = new List<object>();
			foreach (var ticket in c.Tables.Rows("TB_TICKET")) {
				if (ticket.GetLong("type") != TicketTypes.Growth) {
					continue;
				}
				var ticketIdx = ticket.GetLong("idx");
				var owned = c.Player.Items.Find(x => x.ItemType == ItemTypes.Ticket && x.ItemIdx == ticketIdx && x.ItemCount > 0);
				var entry = new Dictionary<string, object>();
				entry["user_item_idx"] = owned != null ? owned.UserItemIdx : 0L;
				entry["item_type"] = ItemTypes.Ticket;
				entry["item_idx"] = ticketIdx;
				entry["item_count"] = BagHandlers.CountItems(c.Player, ItemTypes.Ticket, ticketIdx);
				entry["sell_count"] = GrowthTicketSellCount;
				entry["price_type"] = GrowthTicketPriceType;
				entry["price"] = GrowthTicketPrice(ticket);
				items.Add(entry);
			}
			var reply = Reply.Ok();
			reply["items"] = items;
			return reply;
		}

		/// <summary>
		/// Packet.WaterTankItemUseGrowup(userItemIdx, userFishIdx): uses one growth ticket on a growing
		/// fish that has none yet: its growth then runs TB_TICKET value times faster (speed), so the
		/// time left shrinks by that factor.
		/// </summary>
		[Call("water_tank_item_use_growup")]
		public static Reply WaterTankItemUseGrowup(CallContext c) {
			var player = c.Player;
			var userItemIdx = c.Long("user_item_idx");
			var userFishIdx = c.Long("user_fish_idx");
			var item = player.GetItem(userItemIdx);
			var ticket = item != null && item.ItemType == ItemTypes.Ticket ? c.Tables.ByIdx("TB_TICKET", item.ItemIdx) : null;
			if (ticket == null || ticket.GetLong("type") != TicketTypes.Growth || item.ItemCount <= 0) {
				throw new CallError(Codes.NotFound, "water_tank_item_use_growup: no growth ticket " + userItemIdx);
			}
			var fish = player.Fishes.Find(x => x.UserFishIdx == userFishIdx);
			if (fish == null) {
				throw new CallError(Codes.NotFound, "water_tank_item_use_growup: no fish " + userFishIdx);
			}
			var speed = Math.Max(1, ticket.GetLong("value"));
			if (fish.GrownAt <= c.Now || fish.Speed > 1) {
				throw new CallError(Codes.BadPacket, "water_tank_item_use_growup: fish " + userFishIdx + " is grown or boosted already");
			}
			// Growth left, in growth seconds; it now passes `speed` times faster.
			var growthLeft = (fish.GrownAt - c.Now).TotalSeconds * fish.Speed;
			fish.Speed = speed;
			fish.GrownAt = c.Now.AddSeconds(Math.Ceiling(growthLeft / speed));
			player.TakeOne(item);
			return Reply.Ok();
		}

		/// <summary>Each owned aquarium: {idx, aquarium_idx, scale, cur_scale, is_master}.</summary>
		public static List<object> AquariumList(Player player) {
			var list = new List<object>();
			foreach (var aquarium in player.Aquariums) {
				var entry = new Dictionary<string, object>();
				entry["idx"] = aquarium.Idx;
				entry["aquarium_idx"] = aquarium.AquariumIdx;
				entry["scale"] = aquarium.Scale;
				entry["cur_scale"] = player.CurScale(aquarium);
				entry["is_master"] = aquarium.IsMain ? "y" : "n";
				list.Add(entry);
			}
			return list;
		}

		/// <summary>
		/// The fish of one aquarium: {user_fish_idx, fish_grade_idx, fish_idx, grade, size, map_idx,
		/// diff_time (seconds until grown, 0 when grown), speed}. The client shows diff_time x speed
		/// as the growth left and counts it down speed times a second.
		/// </summary>
		public static List<object> FishList(Player player, long userAquariumIdx, DateTime now) {
			var list = new List<object>();
			foreach (var fish in player.Fishes) {
				if (fish.UserAquariumIdx != userAquariumIdx) {
					continue;
				}
				var entry = new Dictionary<string, object>();
				entry["user_fish_idx"] = fish.UserFishIdx;
				entry["fish_grade_idx"] = fish.FishGradeIdx;
				entry["fish_idx"] = fish.FishIdx;
				entry["grade"] = fish.Grade;
				entry["size"] = fish.Size;
				entry["map_idx"] = fish.MapIdx;
				entry["diff_time"] = Math.Max(0L, (long)Math.Ceiling((fish.GrownAt - now).TotalSeconds));
				entry["speed"] = fish.Speed;
				list.Add(entry);
			}
			return list;
		}

		private static Reply AquariumsReply(Player player) {
			var reply = Reply.Ok();
			Shapes.Currency(reply, player);
			reply["aquariums"] = AquariumList(player);
			return reply;
		}

		private static UserAquarium FindAquarium(CallContext c) {
			var userAquariumIdx = c.Long("user_aquarium_idx");
			var aquarium = c.Player.Aquariums.Find(x => x.Idx == userAquariumIdx);
			if (aquarium == null) {
				throw new CallError(Codes.NotFound, c.SubUrl + ": no aquarium " + userAquariumIdx);
			}
			return aquarium;
		}

		/// <summary>
		/// Sells a kept fish: while growing it pays its TB_FISH_GRADE gold in gold, fully grown its
		/// max_reward_amount in max_reward_type ("g" gold, "c" cash), as the client's sale prompt says.
		/// </summary>
		private static void Sell(CallContext c, UserFish fish) {
			var row = c.Tables.ByIdx("TB_FISH_GRADE", fish.FishGradeIdx);
			if (row != null) {
				if (fish.GrownAt > c.Now) {
					c.Player.Gold += row.GetLong("gold");
				} else if (row.GetString("max_reward_type") == "c") {
					c.Player.Cash += row.GetLong("max_reward_amount");
				} else {
					c.Player.Gold += row.GetLong("max_reward_amount");
				}
			}
			c.Player.Fishes.Remove(fish);
		}

		/// <summary>Takes a price ("g" gold, "c" cash); 2005 / 2006 when the player has too little (Rules.CanPay).</summary>
		private static void Pay(CallContext c, string priceType, long price) {
			var canPay = Rules.CanPay(c.Player, priceType, price);
			if (canPay != Codes.Success) {
				throw new CallError(canPay, c.SubUrl + ": price " + price + priceType + ", the player has " + c.Player.Gold + "g " + c.Player.Cash + "c");
			}
			Rules.Pay(c.Player, priceType, price);
		}
	}
}
