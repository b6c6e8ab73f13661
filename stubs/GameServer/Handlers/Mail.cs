// Stand-in for the game's server: the mailbox (gifts and messages) (game-server stand-in; see README).
using System;
using System.Collections.Generic;

namespace GameServerStandIn {
	/// <summary>
	/// gifts, gift_receive, gift_receive_all, messages. A gift waits in the mailbox for
	/// Rules.GiftDays, a message (a friend request) for MessageDays; diff_time is the seconds left.
	/// Claiming gives the item as the shop does (ShopHandlers.Give): a currency to the balance, each
	/// rod, reel or line as a new item (a bag slot each), anything else onto the stack of the same
	/// idx (a new stack takes a slot).
	/// </summary>
	public static class MailHandlers {
		public const long MessageDays = 7;
		/// <summary>The welcome gift of a new player (operator_gift): TB_CURRENCY 1 (gold).</summary>
		public const long WelcomeGold = 1000;
		public const string FriendRequestTitle = "FRIEND_REQUEST";

		/// <summary>Packet.Gifts: the gifts that have not expired (expired ones are dropped).</summary>
		[Call("gifts")]
		public static Reply Gifts(CallContext c) {
			var player = c.Player;
			player.Gifts.RemoveAll(x => x.Expires <= c.Now);
			var gifts = new List<object>();
			foreach (var gift in player.Gifts) {
				var entry = new Dictionary<string, object>();
				entry["idx"] = gift.Idx;
				entry["sender_name"] = gift.SenderName ?? string.Empty;
				entry["title"] = gift.Title;
				entry["item_type"] = gift.ItemType;
				entry["item_idx"] = gift.ItemIdx;
				entry["item_count"] = gift.ItemCount;
				entry["diff_time"] = (long)(gift.Expires - c.Now).TotalSeconds;
				gifts.Add(entry);
			}
			var reply = Reply.Ok();
			reply["gifts"] = gifts;
			return reply;
		}

		/// <summary>Packet.GiftReceive(giftIdx): claims one gift; 2041 when the bag has no room for it.</summary>
		[Call("gift_receive")]
		public static Reply GiftReceive(CallContext c) {
			var player = c.Player;
			var giftIdx = c.Long("gift_idx");
			var gift = player.Gifts.Find(x => x.Idx == giftIdx && x.Expires > c.Now);
			if (gift == null) {
				throw new CallError(Codes.NotFound, "gift_receive: no gift " + giftIdx);
			}
			var gifts = new List<Gift>();
			gifts.Add(gift);
			return Claim(c, gifts);
		}

		/// <summary>Packet.GiftReceiveAll: claims every gift, or none (2041) when the bag has no room for them all.</summary>
		[Call("gift_receive_all")]
		public static Reply GiftReceiveAll(CallContext c) {
			var player = c.Player;
			return Claim(c, player.Gifts.FindAll(x => x.Expires > c.Now));
		}

		/// <summary>
		/// Packet.Messages: the messages that have not expired and whose sender still plays; listing
		/// them marks them read (message_count in the lobby counts unread ones).
		/// </summary>
		[Call("messages")]
		public static Reply Messages(CallContext c) {
			var player = c.Player;
			player.Messages.RemoveAll(x => x.Sent.AddDays(MessageDays) <= c.Now || c.State.Anyone(x.SenderIdx) == null);
			var messages = new List<object>();
			foreach (var message in player.Messages) {
				var sender = c.State.Anyone(message.SenderIdx);
				var entry = new Dictionary<string, object>();
				entry["message_idx"] = message.MessageIdx;
				entry["sender_idx"] = message.SenderIdx;
				entry["sender_name"] = sender.PfName;
				entry["sender_img"] = sender.PfImg;
				entry["title"] = message.Title;
				entry["message"] = message.Text ?? string.Empty;
				entry["read"] = message.Read ? "y" : "n";
				entry["diff_time"] = (long)(message.Sent.AddDays(MessageDays) - c.Now).TotalSeconds;
				messages.Add(entry);
				message.Read = true;
			}
			var reply = Reply.Ok();
			reply["messages"] = messages;
			return reply;
		}

		/// <summary>Puts a gift into the player's mailbox (title "type|arg", see UIMessageController).</summary>
		public static Gift SendGift(GameState state, Player player, string title, string senderName, string itemType, long itemIdx, long itemCount, DateTime now) {
			var gift = new Gift();
			gift.Title = title;
			gift.SenderName = senderName ?? string.Empty;
			gift.ItemType = itemType;
			gift.ItemIdx = itemIdx;
			gift.ItemCount = itemCount;
			gift.Expires = now.AddDays(Rules.GiftDays);
			return state.AddGift(player, gift);
		}

		/// <summary>
		/// A new player's mailbox: the team's welcome gift (WelcomeGold gold), and a friend request from
		/// the made-up user closest to the player's level (the stand-in's other players are active).
		/// </summary>
		public static void Welcome(CallContext c, Player player) {
			SendGift(c.State, player, "operator_gift", string.Empty, ShopCatalog.Currency, ShopCatalog.CurrencyGold, WelcomeGold, c.Now);
			Player closest = null;
			foreach (var other in c.State.MadeUpPlayers.Values) {
				if (closest == null || Math.Abs(other.Level - player.Level) < Math.Abs(closest.Level - player.Level)) {
					closest = other;
				}
			}
			if (closest != null) {
				FriendHandlers.SendRequest(c.State, closest, player, c.Now);
			}
		}

		/// <summary>Claims the gifts if the bag has room for all of them; replies cash, gold, hook.</summary>
		private static Reply Claim(CallContext c, List<Gift> gifts) {
			var player = c.Player;
			if (player.Items.Count + SlotsNeeded(player, gifts) > player.BagSize) {
				return Reply.Error(Codes.BagFullForGift);
			}
			foreach (var gift in gifts) {
				ShopHandlers.Give(c.State, c.Tables, player, gift.ItemType, gift.ItemIdx, gift.ItemCount, c.Now);
				player.Gifts.Remove(gift);
			}
			Rules.ChargeHooks(player, c.Now);
			var reply = Reply.Ok();
			Shapes.Currency(reply, player);
			return reply;
		}

		/// <summary>Bag slots the gifts take (ShopHandlers.Slots each; gifts onto the same new stack share its slot).</summary>
		private static long SlotsNeeded(Player player, List<Gift> gifts) {
			long slots = 0;
			var counted = new List<Gift>();
			foreach (var gift in gifts) {
				if (!ItemTypes.HasDurability(gift.ItemType) && counted.Exists(x => x.ItemType == gift.ItemType && x.ItemIdx == gift.ItemIdx)) {
					continue;
				}
				slots += ShopHandlers.Slots(player, gift.ItemType, gift.ItemIdx, gift.ItemCount);
				counted.Add(gift);
			}
			return slots;
		}
	}
}
