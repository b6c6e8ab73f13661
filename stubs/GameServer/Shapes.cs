// Stand-in for the game's server: reply parts several calls share (game-server stand-in; see README).
using System;
using System.Collections.Generic;

namespace GameServerStandIn {
	/// <summary>The reply shapes AppController's Recv* methods read (see jobs.md §4.5).</summary>
	public static class Shapes {
		/// <summary>cash, gold, hook (RecvCommonCurrency).</summary>
		public static void Currency(Dictionary<string, object> reply, Player player) {
			reply["cash"] = player.Cash;
			reply["gold"] = player.Gold;
			reply["hook"] = player.Hook;
		}

		/// <summary>level, exp, max_exp (experience inside the level, and what the next level needs).</summary>
		public static void Level(Dictionary<string, object> reply, GameTables tables, Player player) {
			reply["level"] = player.Level;
			reply["exp"] = player.Exp;
			reply["max_exp"] = Rules.MaxExp(tables, player.Level);
		}

		/// <summary>vip_level, vip_exp, vip_max_exp.</summary>
		public static void Vip(Dictionary<string, object> reply, GameTables tables, Player player) {
			reply["vip_level"] = player.VipLevel;
			reply["vip_exp"] = player.VipExp;
			reply["vip_max_exp"] = Rules.VipMaxExp(tables, player.VipLevel);
		}

		/// <summary>An owned item: user_item_idx, item_idx, item_count, item_type (RecvItemBuy, RecvItemEquippedChange ...).</summary>
		public static void Item(Dictionary<string, object> reply, UserItem item) {
			reply["user_item_idx"] = item.UserItemIdx;
			reply["item_idx"] = item.ItemIdx;
			reply["item_count"] = item.ItemCount;
			reply["item_type"] = item.ItemType;
		}

		/// <summary>The equipped tools: [{idx (user item idx), item_idx, item_count, item_type}].</summary>
		public static List<object> Equipped(Player player) {
			var list = new List<object>();
			foreach (var type in ItemTypes.Tools) {
				var item = player.GetEquipped(type);
				if (item == null) {
					continue;
				}
				var entry = new Dictionary<string, object>();
				entry["idx"] = item.UserItemIdx;
				entry["item_idx"] = item.ItemIdx;
				entry["item_count"] = item.ItemCount;
				entry["item_type"] = item.ItemType;
				list.Add(entry);
			}
			return list;
		}

		/// <summary>The equipped boosters: [{user_item_idx, item_idx, item_count, item_type = "boost"}].</summary>
		public static List<object> Boosters(Player player) {
			var list = new List<object>();
			foreach (var item in player.EquippedBoosters()) {
				var entry = new Dictionary<string, object>();
				Item(entry, item);
				list.Add(entry);
			}
			return list;
		}

		/// <summary>Gifts in the mailbox that have not expired.</summary>
		public static long GiftCount(Player player, DateTime now) {
			long count = 0;
			foreach (var gift in player.Gifts) {
				if (gift.Expires > now) {
					++count;
				}
			}
			return count;
		}

		/// <summary>Unread messages.</summary>
		public static long MessageCount(Player player) {
			long count = 0;
			foreach (var message in player.Messages) {
				if (!message.Read) {
					++count;
				}
			}
			return count;
		}

		/// <summary>Aquarium fish that are fully grown.</summary>
		public static long GrownFishCount(Player player, DateTime now) {
			long count = 0;
			foreach (var fish in player.Fishes) {
				if (fish.GrownAt <= now) {
					++count;
				}
			}
			return count;
		}
	}
}
