// Stand-in for the game's server: treasure chests (game-server stand-in; see README).
using System;
using System.Collections.Generic;

namespace GameServerStandIn {
	/// <summary>
	/// chest_enter, chest_normal, chest_luxury, chest_continuous_normal, chest_continuous_luxury.
	/// A chest is opened with a key (TicketTypes.TreasureKey: value 1 normal, value 2 luxury); it holds one
	/// TB_TREASURE_CHEST row of its chest_type ("n" / "l"), each row as likely as the others. What a
	/// chest gives is mailed to the gift box ("normal_treasure_chest_reward" /
	/// "luxury_treasure_chest_reward").
	/// </summary>
	public static class ChestHandlers {
		/// <summary>TB_TICKET values of the keys (TicketTypes.TreasureKey).</summary>
		public const long NormalKey = 1;
		public const long LuxuryKey = 2;
		/// <summary>Chests a continuous open opens at once (the client asks for nine keys).</summary>
		public const int ContinuousCount = 9;

		/// <summary>Packet.ChestEnter: the keys owned, normal and luxury.</summary>
		[Call("chest_enter")]
		public static Reply ChestEnter(CallContext c) {
			var reply = Reply.Ok();
			reply["normal"] = KeyCount(c, NormalKey);
			reply["luxury"] = KeyCount(c, LuxuryKey);
			return reply;
		}

		/// <summary>Packet.ChestNormal: opens one normal chest: type, idx, count of what it gave.</summary>
		[Call("chest_normal")]
		public static Reply ChestNormal(CallContext c) {
			return OpenOne(c, NormalKey, "n", "normal_treasure_chest_reward");
		}

		/// <summary>Packet.ChestLuxury: opens one luxury chest: type, idx, count of what it gave.</summary>
		[Call("chest_luxury")]
		public static Reply ChestLuxury(CallContext c) {
			return OpenOne(c, LuxuryKey, "l", "luxury_treasure_chest_reward");
		}

		/// <summary>Packet.ChestContinuousNormal: opens nine normal chests: items [{item_type, item_idx, item_count}].</summary>
		[Call("chest_continuous_normal")]
		public static Reply ChestContinuousNormal(CallContext c) {
			return OpenMany(c, NormalKey, "n", "normal_treasure_chest_reward");
		}

		/// <summary>Packet.ChestContinuousLuxury: opens nine luxury chests: items [{item_type, item_idx, item_count}].</summary>
		[Call("chest_continuous_luxury")]
		public static Reply ChestContinuousLuxury(CallContext c) {
			return OpenMany(c, LuxuryKey, "l", "luxury_treasure_chest_reward");
		}

		private static Reply OpenOne(CallContext c, long keyValue, string chestType, string giftTitle) {
			var rows = Open(c, keyValue, chestType, giftTitle, 1);
			var reply = Reply.Ok();
			reply["type"] = rows[0].GetString("item_type");
			reply["idx"] = rows[0].GetLong("item_idx");
			reply["count"] = rows[0].GetLong("item_count");
			return reply;
		}

		private static Reply OpenMany(CallContext c, long keyValue, string chestType, string giftTitle) {
			var items = new List<object>();
			foreach (var row in Open(c, keyValue, chestType, giftTitle, ContinuousCount)) {
				var entry = new Dictionary<string, object>();
				entry["item_type"] = row.GetString("item_type");
				entry["item_idx"] = row.GetLong("item_idx");
				entry["item_count"] = row.GetLong("item_count");
				items.Add(entry);
			}
			var reply = Reply.Ok();
			reply["items"] = items;
			return reply;
		}

		/// <summary>Takes `count` keys, draws `count` chest rows and mails each one; the rows drawn.</summary>
		private static List<ExcelTabText.TableRow> Open(CallContext c, long keyValue, string chestType, string giftTitle, int count) {
			var keyIdx = Rules.TicketIdx(c.Tables, TicketTypes.TreasureKey, keyValue);
			var contents = c.Tables.Rows("TB_TREASURE_CHEST").FindAll(x => x.GetString("chest_type") == chestType);
			if (keyIdx == 0 || contents.Count == 0) {
				throw new CallError(Codes.NotFound, c.SubUrl + ": no key ticket or no chest contents for '" + chestType + "'");
			}
			if (BagHandlers.CountItems(c.Player, ItemTypes.Ticket, keyIdx) < count) {
				throw new CallError(Codes.NotFound, c.SubUrl + ": fewer than " + count + " keys (ticket " + keyIdx + ")");
			}
			BagHandlers.TakeItems(c.Player, ItemTypes.Ticket, keyIdx, count);
			var drawn = new List<ExcelTabText.TableRow>();
			for (var i = 0; i < count; i++) {
				var row = contents[c.State.Random.Next(contents.Count)];
				MailHandlers.SendGift(c.State, c.Player, giftTitle, string.Empty, row.GetString("item_type"), row.GetLong("item_idx"), row.GetLong("item_count"), c.Now);
				drawn.Add(row);
			}
			return drawn;
		}

		private static long KeyCount(CallContext c, long keyValue) {
			var keyIdx = Rules.TicketIdx(c.Tables, TicketTypes.TreasureKey, keyValue);
			return keyIdx != 0 ? BagHandlers.CountItems(c.Player, ItemTypes.Ticket, keyIdx) : 0;
		}
	}
}
