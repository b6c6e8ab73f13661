// Stand-in for the game's server: the daily attendance roll book (game-server stand-in; see README).
using System;
using System.Collections.Generic;

namespace GameServerStandIn {
	/// <summary>
	/// event_attendance, event_attendance_reward. The roll book is a week of rewards, one a day: a
	/// player claims the next day's reward once per calendar day (server time); after the seventh
	/// the next claim starts a new week at day 1. A reward goes to the mailbox ("attendance_reward").
	/// </summary>
	public static class AttendanceHandlers {
		private class DayReward {
			public string m_itemType;
			public long m_itemIdx;
			public long m_itemCount;

			public DayReward(string itemType, long itemIdx, long itemCount) {
				m_itemType = itemType;
				m_itemIdx = itemIdx;
				m_itemCount = itemCount;
			}
		}

		/// <summary>The week's rewards, day 1 first (currency idx: TB_CURRENCY 1 gold, 2 cash, 3 hooks).</summary>
		private static readonly DayReward[] s_rollBook = {
			new DayReward("currency", 1, 500),
			new DayReward("currency", 3, 5),
			new DayReward("currency", 1, 1000),
			new DayReward("currency", 3, 10),
			new DayReward("currency", 1, 2000),
			new DayReward("currency", 3, 15),
			new DayReward("currency", 2, 10),
		};

		/// <summary>
		/// Packet.EventAttendance: login_count (days claimed this week), attendance_flag (1 when
		/// today's is claimed) and the roll book [{login_count (day), item_type, item_idx, item_count}].
		/// </summary>
		[Call("event_attendance")]
		public static Reply EventAttendance(CallContext c) {
			var rollBook = new List<object>();
			for (var i = 0; i < s_rollBook.Length; i++) {
				var day = new Dictionary<string, object>();
				day["login_count"] = (long)(i + 1);
				day["item_type"] = s_rollBook[i].m_itemType;
				day["item_idx"] = s_rollBook[i].m_itemIdx;
				day["item_count"] = s_rollBook[i].m_itemCount;
				rollBook.Add(day);
			}
			var reply = Reply.Ok();
			reply["login_count"] = DaysClaimed(c.Player, c.Now);
			reply["attendance_flag"] = AttendanceFlag(c.Player, c.Now);
			reply["roll_book"] = rollBook;
			return reply;
		}

		/// <summary>
		/// Packet.EventAttendanceReward(attendanceCount): claims that day, which must be the next one
		/// of the week; 2093 when today's reward is claimed already.
		/// </summary>
		[Call("event_attendance_reward")]
		public static Reply EventAttendanceReward(CallContext c) {
			var player = c.Player;
			var day = c.Long("attendance_count");
			if (AttendanceFlag(player, c.Now) == 1) {
				return Reply.Error(Codes.AttendanceClaimed);
			}
			var next = DaysClaimed(player, c.Now) + 1;
			if (day != next) {
				throw new CallError(Codes.BadPacket, "event_attendance_reward: day " + day + " is not the day to claim (" + next + ")");
			}
			var reward = s_rollBook[next - 1];
			MailHandlers.SendGift(c.State, player, "attendance_reward", string.Empty, reward.m_itemType, reward.m_itemIdx, reward.m_itemCount, c.Now);
			player.AttendanceCount = next;
			player.AttendanceClaimed = c.Now;
			return Reply.Ok();
		}

		/// <summary>1 when today's attendance reward is claimed, else 0 (the lobby then opens the attendance popup).</summary>
		public static long AttendanceFlag(Player player, DateTime now) {
			return player.AttendanceClaimed.HasValue && player.AttendanceClaimed.Value.Date == now.Date ? 1 : 0;
		}

		/// <summary>Days claimed this week: a finished week counts as 0 from the day after its last claim.</summary>
		private static long DaysClaimed(Player player, DateTime now) {
			if (player.AttendanceCount >= s_rollBook.Length && AttendanceFlag(player, now) == 0) {
				return 0;
			}
			return player.AttendanceCount;
		}
	}
}
