// Stand-in for the game's server: the bag and what is done with its items (game-server stand-in; see README).
using System;
using System.Collections.Generic;

namespace GameServerStandIn {
	/// <summary>
	/// item_bag, bag_extend, item_equip, item_sell, item_equip_booster, item_release_booster,
	/// item_use_exp, item_use_material, tool_enchant_ticket, item_enchant, materials, item_evolution,
	/// tool_repair. A rod or reel item points at its *_ENCHANT row and counts its durability.
	/// </summary>
	public static class BagHandlers {
		/// <summary>Slots one bag extension adds, its price ("c|n": cash) and the largest bag.</summary>
		public const long ExtendSize = 5;
		public const long ExtendPrice = 20;
		public const long MaxBagSize = 60;
		/// <summary>Booster slots every player has; TB_VIP boost_slot adds to them (as the client counts).</summary>
		public const long BaseBoosterSlots = 2;

		/// <summary>TB_TICKET value of the enchant tickets (TicketTypes.Enchant): pro ("p") and master ("m").</summary>
		public const long EnchantPro = 1;
		public const long EnchantMaster = 2;

		/// <summary>Packet.ItemBag: every item, the bag size and what one extension adds and costs.</summary>
		[Call("item_bag")]
		public static Reply ItemBag(CallContext c) {
			var items = new List<object>();
			foreach (var item in c.Player.Items) {
				var entry = new Dictionary<string, object>();
				Shapes.Item(entry, item);
				entry["equipped"] = item.Equipped ? "y" : "n";
				items.Add(entry);
			}
			var reply = Reply.Ok();
			reply["items"] = items;
			reply["bag_size"] = c.Player.BagSize;
			reply["extend_size"] = ExtendSize;
			reply["extend_price"] = "c|" + ExtendPrice;
			return reply;
		}

		/// <summary>Packet.BagExtend: ExtendSize more slots for ExtendPrice cash; 2088 past MaxBagSize.</summary>
		[Call("bag_extend")]
		public static Reply BagExtend(CallContext c) {
			var player = c.Player;
			if (player.BagSize + ExtendSize > MaxBagSize) {
				return Reply.Error(Codes.BagAtMax);
			}
			if (player.Cash < ExtendPrice) {
				return Reply.Error(Codes.NotEnoughCash);
			}
			player.Cash -= ExtendPrice;
			player.BagSize += ExtendSize;
			var reply = Reply.Ok();
			Shapes.Currency(reply, player);
			return reply;
		}

		/// <summary>Packet.ItemEquip(userItemIdx, itemType): the item takes its type's slot (the one there leaves it).</summary>
		[Call("item_equip")]
		public static Reply ItemEquip(CallContext c) {
			var item = OwnItem(c, c.Long("user_item_idx"), c.String("item_type"));
			if (Array.IndexOf(ItemTypes.Tools, item.ItemType) < 0) {
				throw new CallError(Codes.BadPacket, "item_equip: a " + item.ItemType + " is not worn");
			}
			c.Player.Equip(item);
			var reply = Reply.Ok();
			Shapes.Item(reply, item);
			return reply;
		}

		/// <summary>Packet.ItemSell(userItemIdx, itemType): the item leaves the bag for its table's sell_price in gold.</summary>
		[Call("item_sell")]
		public static Reply ItemSell(CallContext c) {
			var player = c.Player;
			var item = OwnItem(c, c.Long("user_item_idx"), c.String("item_type"));
			if (item.Equipped) {
				throw new CallError(Codes.BadPacket, "item_sell: item " + item.UserItemIdx + " is in use");
			}
			player.Gold += SellPrice(c.Tables, item);
			player.Items.Remove(item);
			var reply = Reply.Ok();
			Shapes.Currency(reply, player);
			return reply;
		}

		/// <summary>Packet.ItemEquipBooster(userItemIdx): while a booster slot is free (BaseBoosterSlots + TB_VIP boost_slot).</summary>
		[Call("item_equip_booster")]
		public static Reply ItemEquipBooster(CallContext c) {
			var player = c.Player;
			var item = OwnItem(c, c.Long("user_item_idx"), ItemTypes.Boost);
			if (!item.Equipped) {
				var slots = BaseBoosterSlots + Rules.VipValue(c.Tables, player.VipLevel, "boost_slot");
				if (player.EquippedBoosters().Count >= slots) {
					throw new CallError(Codes.BadPacket, "item_equip_booster: all " + slots + " booster slots are in use");
				}
				item.Equipped = true;
			}
			var reply = Reply.Ok();
			Shapes.Currency(reply, player);
			reply["boosters"] = Shapes.Boosters(player);
			return reply;
		}

		/// <summary>
		/// Packet.ItemReleaseBooster(userItemIdx): the booster leaves its slot; also the ground bait (its
		/// bag detail offers Release through the same call).
		/// </summary>
		[Call("item_release_booster")]
		public static Reply ItemReleaseBooster(CallContext c) {
			var player = c.Player;
			var item = OwnItem(c, c.Long("user_item_idx"), null);
			if (item.ItemType != ItemTypes.Boost && item.ItemType != ItemTypes.GroundBait) {
				throw new CallError(Codes.BadPacket, "item_release_booster: a " + item.ItemType + " is not released");
			}
			item.Equipped = false;
			var reply = Reply.Ok();
			Shapes.Currency(reply, player);
			reply["boosters"] = Shapes.Boosters(player);
			return reply;
		}

		/// <summary>Packet.ItemUseExp(userItemIdx): one exp ticket gives its TB_TICKET value in experience.</summary>
		[Call("item_use_exp")]
		public static Reply ItemUseExp(CallContext c) {
			var player = c.Player;
			var ticket = UseTicket(c, TicketTypes.Exp);
			Rules.AddExp(c.State, c.Tables, player, ticket.GetLong("value"), c.Now);
			var reply = Reply.Ok();
			Shapes.Currency(reply, player);
			Shapes.Level(reply, c.Tables, player);
			Shapes.Vip(reply, c.Tables, player);
			return reply;
		}

		/// <summary>Packet.ItemUseMaterial(userItemIdx): one bonus-material ticket gives one of the material its TB_TICKET value names.</summary>
		[Call("item_use_material")]
		public static Reply ItemUseMaterial(CallContext c) {
			var ticket = UseTicket(c, TicketTypes.BonusMaterial);
			AddMaterial(c.Player, ticket.GetLong("value"), 1);
			return Reply.Ok();
		}

		/// <summary>Packet.ToolEnchantTicket: the pro (premium) and master enchant tickets owned.</summary>
		[Call("tool_enchant_ticket")]
		public static Reply ToolEnchantTicket(CallContext c) {
			long premium = 0;
			long master = 0;
			foreach (var item in c.Player.Items) {
				var ticket = item.ItemType == ItemTypes.Ticket ? c.Tables.ByIdx("TB_TICKET", item.ItemIdx) : null;
				if (ticket == null || ticket.GetLong("type") != TicketTypes.Enchant) {
					continue;
				}
				if (ticket.GetLong("value") == EnchantPro) {
					premium += item.ItemCount;
				} else if (ticket.GetLong("value") == EnchantMaster) {
					master += item.ItemCount;
				}
			}
			var reply = Reply.Ok();
			reply["premium"] = premium;
			reply["master"] = master;
			return reply;
		}

		/// <summary>
		/// Packet.ItemEnchant(enchantType "n"/"p"/"m", userItemIdx, itemType "rod"/"reel"): takes the
		/// enchant row's n_mat_count gold (2005 short), p_mat_count of ticket p_mat_idx (2071) or
		/// m_mat_count of ticket m_mat_idx (2072), then succeeds with the row's *_ptg percent: the item
		/// moves to next_idx at that row's full durability ("s"), else stays as it was ("f").
		/// </summary>
		[Call("item_enchant")]
		public static Reply ItemEnchant(CallContext c) {
			var player = c.Player;
			var kind = c.String("enchant_type");
			var item = OwnItem(c, c.Long("user_item_idx"), c.String("item_type"));
			var row = EnchantRow(c.Tables, item);
			if (row == null || row.GetLong("next_idx") <= 0 || EnchantTable(item.ItemType) == null) {
				throw new CallError(Codes.BadPacket, "item_enchant: item " + item.UserItemIdx + " cannot be enchanted");
			}
			var next = c.Tables.ByIdx(EnchantTable(item.ItemType), row.GetLong("next_idx"));
			if (kind == "n") {
				var gold = row.GetLong("n_mat_count");
				if (player.Gold < gold) {
					return Reply.Error(Codes.NotEnoughGold);
				}
				player.Gold -= gold;
			} else if (kind == "p" || kind == "m") {
				var ticketIdx = row.GetLong(kind + "_mat_idx");
				var count = row.GetLong(kind + "_mat_count");
				if (CountItems(player, ItemTypes.Ticket, ticketIdx) < count) {
					return Reply.Error(kind == "p" ? Codes.NoProTicket : Codes.NoMasterTicket);
				}
				TakeItems(player, ItemTypes.Ticket, ticketIdx, count);
			} else {
				throw new CallError(Codes.BadPacket, "item_enchant: unknown enchant type '" + kind + "'");
			}
			var success = next != null && c.State.Random.Next(100) < row.GetLong(kind + "_ptg");
			if (success) {
				item.ItemIdx = next.GetLong("idx");
				item.ItemCount = next.GetLong("durability");
			}
			var reply = Reply.Ok();
			reply["enchant"] = success ? "s" : "f";
			Shapes.Currency(reply, player);
			return reply;
		}

		/// <summary>
		/// Packet.Materials(userItemIdx): the evolution ticket the item's TB_EVOLUTION_MATERIAL row
		/// takes, as owned ("item": {count}, or {} when the row takes none), and the materials owned.
		/// </summary>
		[Call("materials")]
		public static Reply Materials(CallContext c) {
			var player = c.Player;
			var item = OwnItem(c, c.Long("user_item_idx"), null);
			var row = EvolutionRow(c.Tables, item);
			var owned = new Dictionary<string, object>();
			if (row != null && row.GetString("material_item_type").Length > 0) {
				owned["count"] = CountItems(player, row.GetString("material_item_type"), row.GetLong("material_item_idx"));
			}
			var materials = new List<object>();
			foreach (var pair in player.Materials) {
				if (pair.Value <= 0) {
					continue;
				}
				var entry = new Dictionary<string, object>();
				entry["material_idx"] = pair.Key;
				entry["material_count"] = pair.Value;
				materials.Add(entry);
			}
			var reply = Reply.Ok();
			reply["item"] = owned;
			reply["materials"] = materials;
			return reply;
		}

		/// <summary>
		/// Packet.ItemEvolution(userItemIdx): takes the materials (material_idx/count_1..4) and the
		/// item (material_item_*) of the item's TB_EVOLUTION_MATERIAL row (2020 when any is short); the
		/// item becomes next_idx at that row's full durability. 2074 when it has no next step.
		/// </summary>
		[Call("item_evolution")]
		public static Reply ItemEvolution(CallContext c) {
			var player = c.Player;
			var item = OwnItem(c, c.Long("user_item_idx"), null);
			var row = EvolutionRow(c.Tables, item);
			var next = row != null && row.GetLong("next_idx") > 0 ? c.Tables.ByIdx(EnchantTable(item.ItemType), row.GetLong("next_idx")) : null;
			if (next == null) {
				return Reply.Error(Codes.CannotEvolve);
			}
			for (var i = 1; i <= 4; i++) {
				long owned;
				player.Materials.TryGetValue(row.GetLong("material_idx_" + i), out owned);
				if (row.GetLong("material_idx_" + i) > 0 && owned < row.GetLong("material_count_" + i)) {
					return Reply.Error(Codes.NoEvolutionMaterial);
				}
			}
			var itemType = row.GetString("material_item_type");
			var itemIdx = row.GetLong("material_item_idx");
			var itemCount = row.GetLong("material_item_count");
			if (itemType.Length > 0 && CountItems(player, itemType, itemIdx) < itemCount) {
				return Reply.Error(Codes.NoEvolutionMaterial);
			}
			for (var i = 1; i <= 4; i++) {
				if (row.GetLong("material_idx_" + i) > 0) {
					AddMaterial(player, row.GetLong("material_idx_" + i), -row.GetLong("material_count_" + i));
				}
			}
			if (itemType.Length > 0) {
				TakeItems(player, itemType, itemIdx, itemCount);
			}
			item.ItemIdx = next.GetLong("idx");
			item.ItemCount = next.GetLong("durability");
			return Reply.Ok();
		}

		/// <summary>
		/// Packet.ToolRepair(userItemIdx, itemType): the rod or reel back to its enchant row's
		/// durability for repair_price gold per missing point (2005 short); the item as RecvToolRepair reads it.
		/// </summary>
		[Call("tool_repair")]
		public static Reply ToolRepair(CallContext c) {
			var player = c.Player;
			var item = OwnItem(c, c.Long("user_item_idx"), c.String("item_type"));
			var row = EnchantRow(c.Tables, item);
			if (row == null) {
				throw new CallError(Codes.BadPacket, "tool_repair: a " + item.ItemType + " is not repaired");
			}
			var durability = row.GetLong("durability");
			var price = row.GetLong("repair_price") * Math.Max(0, durability - item.ItemCount);
			if (player.Gold < price) {
				return Reply.Error(Codes.NotEnoughGold);
			}
			player.Gold -= price;
			item.ItemCount = Math.Max(item.ItemCount, durability);
			var reply = Reply.Ok();
			Shapes.Currency(reply, player);
			Shapes.Item(reply, item);
			return reply;
		}

		// ---- helpers ----

		/// <summary>The player's item (of that type unless null); 1003 when there is none.</summary>
		private static UserItem OwnItem(CallContext c, long userItemIdx, string itemType) {
			var item = c.Player.GetItem(userItemIdx);
			if (item == null || (itemType != null && item.ItemType != itemType)) {
				throw new CallError(Codes.NotFound, c.SubUrl + ": the player has no " + (itemType ?? "item") + " " + userItemIdx);
			}
			return item;
		}

		/// <summary>TB_ROD_ENCHANT / TB_REEL_ENCHANT for a rod / reel, else null.</summary>
		private static string EnchantTable(string itemType) {
			return itemType == ItemTypes.Rod || itemType == ItemTypes.Reel ? ItemTypes.Table(itemType) : null;
		}

		private static ExcelTabText.TableRow EnchantRow(GameTables tables, UserItem item) {
			var table = EnchantTable(item.ItemType);
			return table != null ? tables.ByIdx(table, item.ItemIdx) : null;
		}

		/// <summary>The TB_EVOLUTION_MATERIAL row of a rod or reel (item_type, item_idx = its enchant row), or null.</summary>
		private static ExcelTabText.TableRow EvolutionRow(GameTables tables, UserItem item) {
			foreach (var row in tables.Rows("TB_EVOLUTION_MATERIAL")) {
				if (row.GetString("item_type") == item.ItemType && row.GetLong("item_idx") == item.ItemIdx) {
					return row;
				}
			}
			return null;
		}

		/// <summary>The sell_price of the item's row (ItemTypes.Table; a ticket sells for nothing).</summary>
		private static long SellPrice(GameTables tables, UserItem item) {
			var table = ItemTypes.Table(item.ItemType);
			var row = table != null ? tables.ByIdx(table, item.ItemIdx) : null;
			return row != null ? row.GetLong("sell_price") : 0;
		}

		/// <summary>Takes one ticket of the given TB_TICKET type from the item the packet names; its TB_TICKET row.</summary>
		private static ExcelTabText.TableRow UseTicket(CallContext c, long ticketType) {
			var item = OwnItem(c, c.Long("user_item_idx"), ItemTypes.Ticket);
			var ticket = c.Tables.ByIdx("TB_TICKET", item.ItemIdx);
			if (ticket == null || ticket.GetLong("type") != ticketType || item.ItemCount <= 0) {
				throw new CallError(Codes.BadPacket, c.SubUrl + ": item " + item.UserItemIdx + " is no ticket of type " + ticketType);
			}
			c.Player.TakeOne(item);
			return ticket;
		}

		public static long CountItems(Player player, string itemType, long itemIdx) {
			long count = 0;
			foreach (var item in player.Items) {
				if (item.ItemType == itemType && item.ItemIdx == itemIdx) {
					count += item.ItemCount;
				}
			}
			return count;
		}

		/// <summary>Takes count of an item over its stacks; a stack that runs out leaves the bag.</summary>
		public static void TakeItems(Player player, string itemType, long itemIdx, long count) {
			foreach (var item in player.Items.ToArray()) {
				if (count <= 0) {
					break;
				}
				if (item.ItemType != itemType || item.ItemIdx != itemIdx) {
					continue;
				}
				var taken = Math.Min(count, item.ItemCount);
				item.ItemCount -= taken;
				count -= taken;
				if (item.ItemCount <= 0) {
					player.Items.Remove(item);
				}
			}
		}

		/// <summary>Adds (or with a negative count takes) evolution materials.</summary>
		public static void AddMaterial(Player player, long materialIdx, long count) {
			long owned;
			player.Materials.TryGetValue(materialIdx, out owned);
			player.Materials[materialIdx] = owned + count;
		}
	}
}
