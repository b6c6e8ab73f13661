// Stand-in for the game's server: the fishing duels, and the match service UNet's matchmaker stands for (game-server stand-in; see README).
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

namespace GameServerStandIn {
	/// <summary>
	/// pvp_start, pvp_finish, pvp_bot_start, pvp_bot_finish (the duels: the admission of TB_PVP is
	/// taken at the start, the pot less its commission goes to the winner, a draw gives it back); and
	/// unet_create, unet_list, unet_join, unet_attributes, unet_drop: the stand-in's own
	/// match service, which the engine stand-in's NetworkMatch calls (not game packets, so no
	/// session): a match records the port its host takes clients on (TCP on 127.0.0.1).
	/// </summary>
	public static class PvpHandlers {
		/// <summary>A duel: the player who started it, the opponent (0 for the bot), and how it ended.</summary>
		public class Duel {
			public long LogIdx { get; set; }
			public long PvpIdx { get; set; }
			public long Uidx { get; set; }
			public long OpponentUidx { get; set; }
			public long Admission { get; set; }
			/// <summary>null while it runs; then "w" (won by the player who reported it), "l" (lost to the bot) or "d".</summary>
			public string Result { get; set; }
		}

		public class Match {
			public long NetId { get; set; }
			public string Name { get; set; }
			public long Size { get; set; }
			public bool Listed { get; set; }
			public string Password { get; set; }
			public long Members { get; set; }
			public long Port { get; set; }
		}

		/// <summary>The duels and matches of one server (kept beside its GameState).</summary>
		public class PvpState {
			public long NextLogIdx = 1;
			public long NextNetId = 1;
			public readonly Dictionary<long, Duel> Duels = new Dictionary<long, Duel>();
			public readonly List<Match> Matches = new List<Match>();
		}

		private static readonly ConditionalWeakTable<GameState, PvpState> s_states = new ConditionalWeakTable<GameState, PvpState>();

		public static PvpState Of(GameState state) {
			return s_states.GetValue(state, s => new PvpState());
		}

		/// <summary>Packet.PvpStart(opponentIdx, pvpIdx), by the host of a match: both pay the admission; log_idx names the duel.</summary>
		[Call("pvp_start")]
		public static Reply PvpStart(CallContext c) {
			var room = Room(c, c.Long("pvp_idx"));
			var opponent = c.State.Get(c.Long("opponent_idx"));
			if (opponent == null || opponent == c.Player) {
				throw new CallError(Codes.NotFound, "pvp_start: no opponent " + c.Long("opponent_idx"));
			}
			var admission = room.GetLong("admission");
			if (c.Player.Gold < admission || opponent.Gold < admission) {
				throw new CallError(Codes.NotEnoughGold, "pvp_start: not enough gold for the admission " + admission);
			}
			c.Player.Gold -= admission;
			opponent.Gold -= admission;
			return Started(c, room, opponent.Uidx);
		}

		/// <summary>Packet.PvpFinish(logIdx, result) of a duel between two players: "w" by the winner (who gets the pot), "d" by the host (both get the admission back).</summary>
		[Call("pvp_finish")]
		public static Reply PvpFinish(CallContext c) {
			var duel = Running(c);
			if (duel.OpponentUidx == 0) {
				throw new CallError(Codes.NotFound, "pvp_finish: duel " + duel.LogIdx + " is with the bot (pvp_bot_finish ends it)");
			}
			var result = c.String("result");
			if (result == "w") {
				Settle(c, duel, "w", c.Player.Uidx);
			} else if (result == "d") {
				Settle(c, duel, "d", 0);
			} else {
				throw new CallError(Codes.BadPacket, "pvp_finish: result '" + result + "'");
			}
			return Reply.Ok();
		}

		/// <summary>Packet.PvpBotStart(pvpIdx): a duel with the bot; the player pays the admission.</summary>
		[Call("pvp_bot_start")]
		public static Reply PvpBotStart(CallContext c) {
			var room = Room(c, c.Long("pvp_idx"));
			var admission = room.GetLong("admission");
			if (c.Player.Gold < admission) {
				throw new CallError(Codes.NotEnoughGold, "pvp_bot_start: not enough gold for the admission " + admission);
			}
			c.Player.Gold -= admission;
			return Started(c, room, 0);
		}

		/// <summary>Packet.PvpBotFinish(logIdx, result) of a duel with the bot: "w" the player won, "l" the bot won, "d" a draw.</summary>
		[Call("pvp_bot_finish")]
		public static Reply PvpBotFinish(CallContext c) {
			var duel = Running(c);
			if (duel.OpponentUidx != 0) {
				throw new CallError(Codes.NotFound, "pvp_bot_finish: duel " + duel.LogIdx + " is with a player (pvp_finish ends it)");
			}
			var result = c.String("result");
			if (result == "w") {
				Settle(c, duel, "w", c.Player.Uidx);
			} else if (result == "l") {
				Settle(c, duel, "l", 0);
			} else if (result == "d") {
				Settle(c, duel, "d", 0);
			} else {
				throw new CallError(Codes.BadPacket, "pvp_bot_finish: result '" + result + "'");
			}
			return Reply.Ok();
		}

		/// <summary>The pot the winner gets: both admissions less the commission (pot / TB_COMMON_ENV pvp_commission), as the rooms screen shows it.</summary>
		public static long Prize(GameTables tables, long admission) {
			var pot = admission * 2;
			var commission = tables.Global("pvp_commission", 0);
			return commission > 0 ? pot - pot / commission : pot;
		}

		private static ExcelTabText.TableRow Room(CallContext c, long pvpIdx) {
			var room = c.Tables.ByIdx("TB_PVP", pvpIdx);
			if (room == null) {
				throw new CallError(Codes.NotFound, "no TB_PVP row " + pvpIdx);
			}
			return room;
		}

		private static Reply Started(CallContext c, ExcelTabText.TableRow room, long opponentUidx) {
			var pvp = Of(c.State);
			var duel = new Duel();
			duel.LogIdx = pvp.NextLogIdx++;
			duel.PvpIdx = room.GetLong("idx");
			duel.Uidx = c.Player.Uidx;
			duel.OpponentUidx = opponentUidx;
			duel.Admission = room.GetLong("admission");
			pvp.Duels.Add(duel.LogIdx, duel);
			var reply = Reply.Ok();
			reply["log_idx"] = duel.LogIdx;
			return reply;
		}

		/// <summary>The running duel log_idx names, which the caller plays in.</summary>
		private static Duel Running(CallContext c) {
			Duel duel;
			var logIdx = c.Long("log_idx");
			if (!Of(c.State).Duels.TryGetValue(logIdx, out duel) || (duel.Uidx != c.Player.Uidx && duel.OpponentUidx != c.Player.Uidx)) {
				throw new CallError(Codes.NotFound, c.SubUrl + ": player " + c.Player.Uidx + " plays no duel " + logIdx);
			}
			if (duel.Result != null) {
				throw new CallError(Codes.NotFound, c.SubUrl + ": duel " + logIdx + " is over (" + duel.Result + ")");
			}
			return duel;
		}

		private static void Settle(CallContext c, Duel duel, string result, long winner) {
			duel.Result = result;
			if (result == "w") {
				c.State.Get(winner).Gold += Prize(c.Tables, duel.Admission);
			} else if (result == "d") {
				foreach (var uidx in new[] { duel.Uidx, duel.OpponentUidx }) {
					var player = c.State.Get(uidx);
					if (player != null) {
						player.Gold += duel.Admission;
					}
				}
			}
			c.Log("game server: duel " + duel.LogIdx + " (room " + duel.PvpIdx + ") ends: " + result + (winner != 0 ? " by " + winner : string.Empty));
		}

		// ---- the match service ----

		/// <summary>A match with the host's port; its host is the only member.</summary>
		[Call("unet_create", NoSession = true)]
		public static Reply UnetCreate(CallContext c) {
			var pvp = Of(c.State);
			var match = new Match();
			match.NetId = pvp.NextNetId++;
			match.Name = c.String("name");
			match.Size = c.Long("size");
			match.Listed = c.Long("advertise") != 0;
			match.Password = c.String("password");
			match.Port = c.Long("port");
			match.Members = 1;
			if (match.Size < 2 || match.Port <= 0) {
				throw new CallError(Codes.BadPacket, "unet_create: size " + match.Size + ", port " + match.Port);
			}
			pvp.Matches.Add(match);
			c.Log("game server: match " + match.NetId + " '" + match.Name + "' hosted at 127.0.0.1:" + match.Port);
			var reply = Reply.Ok();
			reply["net_id"] = match.NetId;
			return reply;
		}

		/// <summary>The listed matches whose name holds the filter (of hosts still up), a page of them.</summary>
		[Call("unet_list", NoSession = true)]
		public static Reply UnetList(CallContext c) {
			var filter = c.String("filter");
			var skip = c.Long("page") * c.Long("page_size");
			var list = new List<object>();
			foreach (var match in Live(c)) {
				var isPrivate = match.Password.Length > 0;
				if (!match.Listed || match.Name.IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0 || (isPrivate && c.Long("filter_private") != 0)) {
					continue;
				}
				if (skip-- > 0) {
					continue;
				}
				if (list.Count >= c.Long("page_size")) {
					break;
				}
				var entry = new Dictionary<string, object>();
				entry["net_id"] = match.NetId;
				entry["name"] = match.Name;
				entry["max_size"] = match.Size;
				entry["current_size"] = match.Members;
				entry["private"] = isPrivate ? 1L : 0L;
				list.Add(entry);
			}
			var reply = Reply.Ok();
			reply["matches"] = list;
			return reply;
		}

		/// <summary>A place in the match: where its host takes clients.</summary>
		[Call("unet_join", NoSession = true)]
		public static Reply UnetJoin(CallContext c) {
			var match = Live(c).Find(m => m.NetId == c.Long("net_id"));
			if (match == null) {
				return Refuse(Codes.NotFound, "match not found");
			}
			if (match.Password != c.String("password")) {
				return Refuse(Codes.BadPacket, "wrong password");
			}
			if (match.Members >= match.Size) {
				return Refuse(Codes.NotFound, "match full");
			}
			match.Members++;
			var reply = Reply.Ok();
			reply["address"] = "127.0.0.1";
			reply["port"] = match.Port;
			return reply;
		}

		[Call("unet_attributes", NoSession = true)]
		public static Reply UnetAttributes(CallContext c) {
			var match = Find(c);
			if (match == null) {
				return Refuse(Codes.NotFound, "match not found");
			}
			match.Listed = c.Long("listed") != 0;
			return Reply.Ok();
		}

		/// <summary>A member leaves: the host's leaving ends the match, a client's frees its place.</summary>
		[Call("unet_drop", NoSession = true)]
		public static Reply UnetDrop(CallContext c) {
			var match = Find(c);
			if (match != null) {
				if (c.Long("host") != 0) {
					Of(c.State).Matches.Remove(match);
				} else if (match.Members > 1) {
					match.Members--;
				}
			}
			return Reply.Ok();
		}

		private static Match Find(CallContext c) {
			return Of(c.State).Matches.Find(m => m.NetId == c.Long("net_id"));
		}

		/// <summary>The matches whose host still takes clients; the others (a Player that went away) are dropped.</summary>
		private static List<Match> Live(CallContext c) {
			var matches = Of(c.State).Matches;
			foreach (var match in matches.ToArray()) {
				if (!HostUp(match.Port)) {
					c.Log("game server: match " + match.NetId + " dropped: its host at 127.0.0.1:" + match.Port + " is gone");
					matches.Remove(match);
				}
			}
			return matches;
		}

		private static bool HostUp(long port) {
			using (var probe = new TcpClient()) {
				try {
					return probe.ConnectAsync("127.0.0.1", (int)port).Wait(500) && probe.Connected;
				} catch (AggregateException) {
					return false;
				}
			}
		}

		private static Reply Refuse(long code, string error) {
			var reply = Reply.Error(code);
			reply["error"] = error;
			return reply;
		}
	}
}
