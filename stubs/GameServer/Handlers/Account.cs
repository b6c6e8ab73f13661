// Stand-in for the game's server: sign-in and account links (game-server stand-in; see README).
using System;
using System.Collections.Generic;

namespace GameServerStandIn {
	/// <summary>
	/// login, link_platform, user_use_prev, user_use_cur. A player signs in by device id (guest,
	/// platform "n") or by a linked sign-in id (platform "f" Facebook, "g" Google, "a" Game Center);
	/// a device belongs to one player, a sign-in id to one player.
	/// </summary>
	public static class AccountHandlers {
		private static readonly string[] s_platforms = { "f", "g", "a" };

		/// <summary>
		/// Packet.Login(deviceId, linkPlatform, pfId, pfName, pfImg). A new device gets a new player.
		/// A sign-in id that is linked to another player than the device's answers 1009 with that
		/// player's level (the client then asks which account to keep: user_use_prev / user_use_cur).
		/// </summary>
		[Call("login", NoSession = true)]
		public static Reply Login(CallContext c) {
			var deviceId = c.String("device_id");
			var platform = c.String("link_platform");
			var pfId = c.String("pf_id");
			var pfName = c.String("pf_name");
			var pfImg = c.String("pf_img");
			if (deviceId.Length == 0) {
				throw new CallError(Codes.BadPacket, "login without a device id");
			}

			var player = c.State.FindByDevice(deviceId);
			var social = IsSignInId(platform, pfId);
			if (social) {
				var linked = c.State.FindByPlatform(platform, pfId);
				if (linked != null && player != null && linked != player) {
					return LinkedElsewhere(linked);
				}
				if (linked != null) {
					player = linked;
				}
			}
			if (player == null) {
				player = NewPlayer(c);
				c.Log("game server: new player " + player.Uidx + " for device " + deviceId);
			}
			if (!player.Devices.Contains(deviceId)) {
				c.State.MoveDevice(deviceId, player);
			}
			if (social) {
				c.State.Link(player, platform, pfId);
				SetProfile(player, pfName, pfImg);
			}
			player.LastLogin = c.Now;

			var reply = Reply.Ok();
			reply["uidx"] = player.Uidx;
			reply["admit_code"] = c.State.OpenSession(player, c.Now);
			reply["pf_name"] = player.PfName;
			reply["pf_img"] = player.PfImg;
			reply["level"] = player.Level;
			reply["tutorial_step"] = player.TutorialStep;
			reply["attendance_flag"] = AttendanceHandlers.AttendanceFlag(player, c.Now);
			return reply;
		}

		/// <summary>
		/// Packet.LinkPlatform(socialType, pfId, pfName, pfImg): links a sign-in id to the session's
		/// player; 1009 with the other player's level when it is linked to another player.
		/// </summary>
		[Call("link_platform")]
		public static Reply LinkPlatform(CallContext c) {
			var platform = c.String("social_type");
			var pfId = c.String("pf_id");
			var pfName = c.String("pf_name");
			var pfImg = c.String("pf_img");
			if (!IsSignInId(platform, pfId)) {
				throw new CallError(Codes.BadPacket, "link_platform: unknown platform '" + platform + "' or no id");
			}
			var linked = c.State.FindByPlatform(platform, pfId);
			if (linked != null && linked != c.Player) {
				return LinkedElsewhere(linked);
			}
			c.State.Link(c.Player, platform, pfId);
			SetProfile(c.Player, pfName, pfImg);
			return Reply.Ok();
		}

		/// <summary>
		/// Packet.UserUsePrev(deviceId, socialType, pfId): after a 1009, the device signs in as the
		/// player the sign-in id is linked to from now on.
		/// </summary>
		[Call("user_use_prev", NoSession = true)]
		public static Reply UserUsePrev(CallContext c) {
			var deviceId = c.String("device_id");
			var platform = c.String("social_type");
			var pfId = c.String("pf_id");
			var linked = c.State.FindByPlatform(platform, pfId);
			if (deviceId.Length == 0 || linked == null) {
				throw new CallError(Codes.NotFound, "user_use_prev: no player linked to " + platform + " " + pfId);
			}
			c.State.MoveDevice(deviceId, linked);
			return Reply.Ok();
		}

		/// <summary>
		/// Packet.UserUseCur(deviceId, socialType, pfId): after a 1009, the sign-in id is linked to
		/// the device's player instead (the other player loses it).
		/// </summary>
		[Call("user_use_cur", NoSession = true)]
		public static Reply UserUseCur(CallContext c) {
			var deviceId = c.String("device_id");
			var platform = c.String("social_type");
			var pfId = c.String("pf_id");
			var player = c.State.FindByDevice(deviceId);
			if (player == null) {
				throw new CallError(Codes.NotFound, "user_use_cur: no player for device " + deviceId);
			}
			if (!IsSignInId(platform, pfId)) {
				throw new CallError(Codes.BadPacket, "user_use_cur: unknown platform '" + platform + "' or no id");
			}
			c.State.Link(player, platform, pfId);
			return Reply.Ok();
		}

		/// <summary>
		/// A new player: starting gold, cash, hooks and bag; one aquarium (the first TB_AQUARIUM
		/// row); the first rod, reel, line, bait and ground bait of their tables, equipped; the
		/// materials of the first rod evolution.
		/// </summary>
		public static Player NewPlayer(CallContext c) {
			var tables = c.Tables;
			var player = c.State.NewPlayer(c.Now);
			// A guest's profile name until a sign-in gives one.
			player.PfName = "Guest" + player.Uidx;
			player.Level = Rules.StartLevel(tables);
			player.VipLevel = Rules.StartVipLevel(tables);
			player.Gold = Rules.StartGold;
			player.Cash = Rules.StartCash;
			player.Hook = Rules.MaxHook;
			player.BagSize = Rules.StartBagSize;
			player.AutoCount = Rules.MaxAutoCount(tables, player.VipLevel);
			player.RetryCount = Rules.MaxRetryCount(tables, player.VipLevel);

			var aquarium = tables.First("TB_AQUARIUM");
			if (aquarium != null) {
				c.State.AddAquarium(player, aquarium.GetLong("idx"), aquarium.GetLong("default_scale"));
			}

			// A rod or reel item points at the lowest enchant level of the tool.
			var rod = FirstEnchant(tables, "TB_ROD", "TB_ROD_ENCHANT", "rod_idx");
			if (rod != null) {
				c.State.AddItem(player, ItemTypes.Rod, rod.GetLong("idx"), rod.GetLong("durability"), true);
			}
			var reel = FirstEnchant(tables, "TB_REEL", "TB_REEL_ENCHANT", "reel_idx");
			if (reel != null) {
				c.State.AddItem(player, ItemTypes.Reel, reel.GetLong("idx"), reel.GetLong("durability"), true);
			}
			var line = tables.First("TB_FISH_LINE");
			if (line != null) {
				c.State.AddItem(player, ItemTypes.FishLine, line.GetLong("idx"), line.GetLong("durability"), true);
			}
			var bait = tables.First("TB_FISH_BAIT");
			if (bait != null) {
				c.State.AddItem(player, ItemTypes.FishBait, bait.GetLong("idx"), Rules.StartFishBaitCount, true);
			}
			var groundBait = tables.First("TB_GROUND_BAIT");
			if (groundBait != null) {
				c.State.AddItem(player, ItemTypes.GroundBait, groundBait.GetLong("idx"), Rules.StartGroundBaitCount, true);
			}
			// The stand-in's starter stock: the materials of the first rod evolution (the first rod row of
			// TB_EVOLUTION_MATERIAL), in the material store (not the bag).
			var evolution = tables.Rows("TB_EVOLUTION_MATERIAL").Find(x => x.GetString("item_type") == ItemTypes.Rod);
			for (var i = 1; evolution != null && i <= 4; i++) {
				if (evolution.GetLong("material_idx_" + i) > 0) {
					BagHandlers.AddMaterial(player, evolution.GetLong("material_idx_" + i), evolution.GetLong("material_count_" + i));
				}
			}
			MailHandlers.Welcome(c, player);
			return player;
		}

		/// <summary>The lowest enchant row of the first tool of its table.</summary>
		private static ExcelTabText.TableRow FirstEnchant(GameTables tables, string toolTable, string enchantTable, string toolColumn) {
			var tool = tables.First(toolTable);
			return tool != null ? Rules.LowestEnchant(tables, enchantTable, toolColumn, tool.GetLong("idx")) : null;
		}

		/// <summary>A sign-in id: a known platform ("f", "g", "a") and an id.</summary>
		private static bool IsSignInId(string platform, string pfId) {
			return Array.IndexOf(s_platforms, platform) >= 0 && pfId.Length > 0;
		}

		/// <summary>1009 with the level of the player the sign-in id is linked to.</summary>
		private static Reply LinkedElsewhere(Player linked) {
			var conflict = Reply.Error(Codes.PlatformLinkedElsewhere);
			conflict["level"] = linked.Level;
			return conflict;
		}

		private static void SetProfile(Player player, string pfName, string pfImg) {
			if (!string.IsNullOrEmpty(pfName)) {
				player.PfName = pfName;
			}
			if (!string.IsNullOrEmpty(pfImg)) {
				player.PfImg = pfImg;
			}
		}
	}
}
