// Stand-in for the game's server: the lobby and its event packages (game-server stand-in; see README).
using System;
using System.Collections.Generic;

namespace GameServerStandIn {
	/// <summary>lobby, event_package.</summary>
	public static class LobbyHandlers {
		/// <summary>
		/// Packet.Lobby: the player's whole state as AppController.RecvLobby reads it (game, hook
		/// charge, server time, aquarium space, mailbox and message counts, grown fish, item count,
		/// equipped tools, new fish-book entries, owned packages, equipped boosters).
		/// </summary>
		[Call("lobby")]
		public static Reply Lobby(CallContext c) {
			var player = c.Player;
			Rules.ChargeHooks(player, c.Now);

			var game = new Dictionary<string, object>();
			Shapes.Level(game, c.Tables, player);
			Shapes.Currency(game, player);
			game["max_hook"] = Rules.MaxHook;
			game["bag_size"] = player.BagSize;
			Shapes.Vip(game, c.Tables, player);
			game["auto_count"] = player.AutoCount;
			game["retry_count"] = player.RetryCount;
			game["diff_time"] = Rules.HookDiffTime(player, c.Now);

			var reply = Reply.Ok();
			reply["game"] = game;
			reply["hook_charge_time"] = Rules.HookChargeSeconds;
			reply["server_time"] = Rules.FormatDate(c.Now);
			reply["aquarium_space"] = player.AquariumSpace();
			reply["gift_count"] = Shapes.GiftCount(player, c.Now);
			reply["message_count"] = Shapes.MessageCount(player);
			reply["max_fish"] = Shapes.GrownFishCount(player, c.Now);
			reply["user_item_count"] = (long)player.Items.Count;
			reply["equipped"] = Shapes.Equipped(player);
			reply["fishBook"] = player.FishBookNew.ConvertAll(x => (object)x);
			reply["packages"] = player.Packages.ConvertAll(x => (object)x);
			reply["boosters"] = Shapes.Boosters(player);
			return reply;
		}

		/// <summary>Packet.EventPackage: the packages on offer (Rules.EventPackages).</summary>
		[Call("event_package")]
		public static Reply EventPackage(CallContext c) {
			var reply = Reply.Ok();
			reply["packages"] = Rules.EventPackages(c.Tables, c.Player, c.Now);
			return reply;
		}
	}
}
