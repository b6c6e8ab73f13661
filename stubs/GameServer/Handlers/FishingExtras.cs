// Stand-in for the game's server: auto-fishing and re-buying gear from the game (game-server stand-in; see README).
using System;
using System.Collections.Generic;

namespace GameServerStandIn {
	/// <summary>
	/// item_clear_count, fishing_auto, item_buy_info. Auto-fishing spends one of the player's auto
	/// casts (auto_count, TB_VIP auto_count, refilled every FishingRules.AutoPeriodSeconds from
	/// sign-up) per cast, and one time pass (TicketTypes.TimePass) per run: a run starts when
	/// the player turns auto on (item_clear_count), and its first cast spends the pass. A worn-out
	/// rod or reel is repaired (tool_repair), a used-up line or bait bought again at the item shop's
	/// price (item_buy_info, item_buy).
	/// </summary>
	public static class FishingExtrasHandlers {
		/// <summary>
		/// Packet.ItemClearCount: time_pass, the time passes the player owns; asked when the player
		/// turns auto-fishing on, so the next auto cast starts a new run (and spends a pass).
		/// </summary>
		[Call("item_clear_count")]
		public static Reply ItemClearCount(CallContext c) {
			var player = c.Player;
			AutoRules.Refill(c.Tables, player, c.Now);
			player.AutoRunPaid = false;
			var reply = Reply.Ok();
			reply["time_pass"] = AutoRules.TimePasses(c.Tables, player);
			return reply;
		}

		/// <summary>
		/// Packet.FishingAuto(mapMul, mapTide, mul, tide, victoryCount): a cast made by auto-play, as
		/// fishing_throw (its refusals, wear, fish and reply), which also spends an auto cast (none
		/// left: 1003) and, on a run's first cast, a time pass (none: 1003). The reply's auto_count is
		/// what is left. It carries no clear (time pass count): the client keeps the count it was
		/// told at the run's start, so the run goes on after its pass is spent.
		/// </summary>
		[Call("fishing_auto")]
		public static Reply FishingAuto(CallContext c) {
			var player = c.Player;
			AutoRules.Refill(c.Tables, player, c.Now);
			if (player.AutoCount <= 0) {
				throw new CallError(Codes.NotFound, "fishing_auto: no auto cast left");
			}
			var pass = AutoRules.TimePassIdx(c.Tables);
			if (!player.AutoRunPaid && BagHandlers.CountItems(player, ItemTypes.Ticket, pass) <= 0) {
				throw new CallError(Codes.NotFound, "fishing_auto: no time pass to start auto-fishing");
			}
			var reply = FishingHandlers.FishingThrow(c);
			if (!player.AutoRunPaid) {
				BagHandlers.TakeItems(player, ItemTypes.Ticket, pass, 1);
				player.AutoRunPaid = true;
			}
			player.AutoCount--;
			((Dictionary<string, object>)reply["equipped"])["auto_count"] = player.AutoCount;
			return reply;
		}

		/// <summary>
		/// Packet.ItemBuyInfo(itemIdx, itemType): what buying a used-up line or bait again costs and
		/// gives (ItemBuyHandlers.Offer, the price item_buy takes): item_type, item_idx, item_count,
		/// price_type, price. 1003 when it is not sold.
		/// </summary>
		[Call("item_buy_info")]
		public static Reply ItemBuyInfo(CallContext c) {
			var itemIdx = c.Long("item_idx");
			var itemType = c.String("item_type");
			var offer = ItemBuyHandlers.Offer(c.Tables, itemType, itemIdx);
			if (offer == null) {
				throw new CallError(Codes.NotFound, "item_buy_info: " + itemType + " " + itemIdx + " is not sold");
			}
			var reply = Reply.Ok();
			reply["item_type"] = offer.ItemType;
			reply["item_idx"] = offer.ItemIdx;
			reply["item_count"] = offer.ItemCount;
			reply["price_type"] = offer.PriceType;
			reply["price"] = offer.Price;
			return reply;
		}
	}

	/// <summary>The auto-fishing rules: the auto-count refill and the time passes.</summary>
	public static class AutoRules {
		/// <summary>
		/// Refills the auto casts to the VIP level's (TB_VIP auto_count) once in each refill period
		/// (FishingRules.AutoPeriodSeconds from sign-up), as the client's ScheduleManager does.
		/// </summary>
		public static void Refill(GameTables tables, Player player, DateTime now) {
			var period = Math.Max(0, (long)(now - player.Created).TotalSeconds) / FishingRules.AutoPeriodSeconds;
			if (period > player.AutoPeriod) {
				player.AutoPeriod = period;
				player.AutoCount = Math.Max(player.AutoCount, Rules.MaxAutoCount(tables, player.VipLevel));
			}
		}

		/// <summary>The TB_TICKET idx of the time pass (0 without one).</summary>
		public static long TimePassIdx(GameTables tables) {
			var row = tables.Find("TB_TICKET", "type", TicketTypes.TimePass);
			return row != null ? row.GetLong("idx") : 0;
		}

		public static long TimePasses(GameTables tables, Player player) {
			return BagHandlers.CountItems(player, ItemTypes.Ticket, TimePassIdx(tables));
		}
	}
}
