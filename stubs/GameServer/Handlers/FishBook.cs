// Stand-in for the game's server: the fish book (game-server stand-in; see README).
using System;
using System.Collections.Generic;

namespace GameServerStandIn {
	/// <summary>
	/// fish_book, fish_book_map, fish_book_reward. Each TB_FISH_BOOK row is a collection of up to
	/// three fish of one map with a reward per grade 1..7; the reward of a grade is earned when every
	/// fish of the collection was caught at that grade or higher (Player.Caught, Rules.RecordCatch),
	/// and is claimed grade after grade; it is mailed to the gift box ("fish_book_reward|&lt;idx&gt;").
	/// </summary>
	public static class FishBookHandlers {
		public const long TopGrade = 7;

		/// <summary>Packet.FishBook: fish_count [{map_idx, fish_count}]: the maps where the player caught fish of the map's collections, and how many of them.</summary>
		[Call("fish_book")]
		public static Reply FishBook(CallContext c) {
			var counts = new List<object>();
			var maps = new List<long>();
			foreach (var book in c.Tables.Rows("TB_FISH_BOOK")) {
				var mapIdx = book.GetLong("map_idx");
				if (maps.Contains(mapIdx)) {
					continue;
				}
				maps.Add(mapIdx);
				var caught = Rules.BookFishCaught(c.Tables, c.Player, mapIdx);
				if (caught > 0) {
					var entry = new Dictionary<string, object>();
					entry["map_idx"] = mapIdx;
					entry["fish_count"] = caught;
					counts.Add(entry);
				}
			}
			var reply = Reply.Ok();
			reply["fish_count"] = counts;
			return reply;
		}

		/// <summary>
		/// Packet.FishBookMap(mapIdx): rewards [{fish_book_idx, grade}] (the highest grade claimed of
		/// each of the map's collections) and fishes [{fish_idx, grade}] (the map's collection fish
		/// caught, at their highest grade). The map's page counts as seen (no longer new).
		/// </summary>
		[Call("fish_book_map")]
		public static Reply FishBookMap(CallContext c) {
			var player = c.Player;
			var mapIdx = c.Long("map_idx");
			var rewards = new List<object>();
			foreach (var book in c.Tables.Rows("TB_FISH_BOOK")) {
				long grade;
				if (book.GetLong("map_idx") == mapIdx && player.FishBookRewards.TryGetValue(book.GetLong("idx"), out grade)) {
					var entry = new Dictionary<string, object>();
					entry["fish_book_idx"] = book.GetLong("idx");
					entry["grade"] = grade;
					rewards.Add(entry);
				}
			}
			var fishes = new List<object>();
			foreach (var fishIdx in Rules.MapBookFish(c.Tables, mapIdx)) {
				long grade;
				if (player.Caught.TryGetValue(fishIdx, out grade)) {
					var entry = new Dictionary<string, object>();
					entry["fish_idx"] = fishIdx;
					entry["grade"] = grade;
					fishes.Add(entry);
				}
			}
			player.FishBookNew.Remove(mapIdx);
			var reply = Reply.Ok();
			reply["rewards"] = rewards;
			reply["fishes"] = fishes;
			return reply;
		}

		/// <summary>
		/// Packet.FishBookReward(fishBookIdx, grade): claims the collection's next grade once every
		/// fish of it was caught at that grade or higher; mails reward_type/idx/count_&lt;grade&gt; and
		/// answers reward_type, reward_idx. 2025 when that grade is claimed already.
		/// </summary>
		[Call("fish_book_reward")]
		public static Reply FishBookReward(CallContext c) {
			var player = c.Player;
			var fishBookIdx = c.Long("fish_book_idx");
			var grade = c.Long("grade");
			var book = c.Tables.ByIdx("TB_FISH_BOOK", fishBookIdx);
			if (book == null || grade < 1 || grade > TopGrade) {
				throw new CallError(Codes.NotFound, "fish_book_reward: no collection " + fishBookIdx + " grade " + grade);
			}
			long claimed;
			player.FishBookRewards.TryGetValue(fishBookIdx, out claimed);
			if (grade <= claimed) {
				throw new CallError(Codes.RewardClaimed, "fish_book_reward: collection " + fishBookIdx + " grade " + grade + " is claimed already");
			}
			if (grade != claimed + 1) {
				throw new CallError(Codes.BadPacket, "fish_book_reward: collection " + fishBookIdx + " grade " + (claimed + 1) + " comes first");
			}
			foreach (var fishIdx in Rules.FishBookFish(book)) {
				long caught;
				if (!player.Caught.TryGetValue(fishIdx, out caught) || caught < grade) {
					throw new CallError(Codes.BadPacket, "fish_book_reward: fish " + fishIdx + " of collection " + fishBookIdx + " not caught at grade " + grade);
				}
			}
			player.FishBookRewards[fishBookIdx] = grade;
			var gift = MailHandlers.SendGift(c.State, player, "fish_book_reward|" + fishBookIdx, string.Empty, book.GetString("reward_type_" + grade), book.GetLong("reward_idx_" + grade), book.GetLong("reward_count_" + grade), c.Now);

			var reply = Reply.Ok();
			reply["reward_type"] = gift.ItemType;
			reply["reward_idx"] = gift.ItemIdx;
			return reply;
		}
	}
}
