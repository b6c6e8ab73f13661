// Stand-in for the game's server: buying one item outside the shop screens (game-server stand-in; see README).
using System;
using System.Collections.Generic;

namespace GameServerStandIn {
	/// <summary>
	/// item_buy: a growth ticket from the aquarium's boost screen, or a line / bait re-bought from the
	/// game (and by auto-play). The price is Offer's: a growth ticket's own (AquariumHandlers), else
	/// the item shop's offer of that item.
	/// </summary>
	public static class ItemBuyHandlers {
		/// <summary>What buying the item gives and costs, or null when it is not sold.</summary>
		public static ShopOffer Offer(GameTables tables, string itemType, long itemIdx) {
			if (itemType == ItemTypes.Ticket) {
				var ticket = tables.ByIdx("TB_TICKET", itemIdx);
				if (ticket != null && ticket.GetLong("type") == TicketTypes.Growth) {
					return new ShopOffer(0, itemType, itemIdx, AquariumHandlers.GrowthTicketSellCount, AquariumHandlers.GrowthTicketPriceType, AquariumHandlers.GrowthTicketPrice(ticket));
				}
			}
			return ShopCatalog.Items.Find(x => x.ItemType == itemType && x.ItemIdx == itemIdx);
		}

		/// <summary>
		/// Packet.ItemBuy(itemIdx, itemType): buys Offer's count of the item (2005 / 2006 short of gold /
		/// cash, 2014 bag full). A tool (rod, reel, line, bait, ground bait) bought is equipped in its
		/// slot. The reply: cash, gold and the item bought (user_item_idx, item_idx, item_count = its
		/// stack's count or durability, item_type), as AppController.RecvItemBuy reads it.
		/// </summary>
		[Call("item_buy")]
		public static Reply ItemBuy(CallContext c) {
			var player = c.Player;
			var itemIdx = c.Long("item_idx");
			var itemType = c.String("item_type");
			var offer = Offer(c.Tables, itemType, itemIdx);
			if (offer == null) {
				throw new CallError(Codes.NotFound, "item_buy: " + itemType + " " + itemIdx + " is not sold");
			}
			var before = new List<UserItem>(player.Items);
			var code = ShopHandlers.Purchase(c, offer, offer.Price);
			if (code != Codes.Success) {
				return Reply.Error(code);
			}
			var bought = player.Items.Find(x => !before.Contains(x)) ?? player.GetStack(itemType, itemIdx);
			if (Array.IndexOf(ItemTypes.Tools, itemType) >= 0) {
				player.Equip(bought);
			}

			var reply = Reply.Ok();
			reply["cash"] = player.Cash;
			reply["gold"] = player.Gold;
			Shapes.Item(reply, bought);
			return reply;
		}
	}
}
