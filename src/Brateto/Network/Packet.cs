/*
 * Builds the request body for each game-server call as a new Dictionary<string, object> and hands
 * it, with a command string and the caller's callback, to the GameServer singleton. Calls that
 * need a session start from Session, which seeds the two session keys, and then add their own
 * parameters with Add. Three calls carry no session keys: Login, which goes to GameServer.Login,
 * and UserUseCur and UserUsePrev, which go to Request with a device id, a social type and a
 * platform id. The class keeps no fields, so it never checks call order or session validity.
 * Results come back only through the callback, since every method returns void.
 */
using System.Collections.Generic;

namespace Brateto.Network {
	/// <summary>
	/// The game-server calls. Each method puts its arguments into a packet under the snake_case of the
	/// parameter names (the session is "uidx" and "admit_code") and queues it on GameServer, which posts
	/// it to GameServer.Url + the method name in snake_case (FishingThrow -> "fishing_throw"). Login goes
	/// through GameServer.Login, which keeps the request to log in again when a session expires.
	/// </summary>
	public static class Packet {
		/// <summary>A packet holding the session, for every call after Login.</summary>
		private static Dictionary<string, object> Session(long uidx, string admitCode) {
			// Every session-bound packet starts here, so a change to the session keys made in this
			// method reaches all of them at once. The dictionary is new on each call, so keys
			// added for one request never carry over into the next.
			var packet = new Dictionary<string, object>();
			// uidx is stored boxed as a long. The calling method then adds its own keys with
			// Dictionary.Add, which throws ArgumentException if any of them were also named "uidx"
			// or "admit_code".
			packet.Add("uidx", uidx);
			// admitCode is stored exactly as given. A Dictionary accepts null values, so a null or
			// empty code is not caught here and reaches GameServer as it is.
			packet.Add("admit_code", admitCode);
			return packet;
		}

		/// <summary>
		/// Calls that send only the session, like this one, pass Session's result straight to
		/// Request without a local variable, because they add no key. The callback is passed
		/// through unchanged and nothing in this class invokes it.
		/// </summary>
		public static void AdsGoldReward(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("ads_gold_reward", Session(uidx, admitCode), callBack);
		}

		public static void AdsHookReward(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("ads_hook_reward", Session(uidx, admitCode), callBack);
		}

		/// <summary>
		/// Sends aquarium_idx, whereas AquariumChangeMain and AquariumExtend send
		/// user_aquarium_idx. These are different keys, so an id taken from one kind of record must
		/// go to the method that names that key.
		/// </summary>
		public static void AquariumBuy(long uidx, string admitCode, long aquariumIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("aquarium_idx", aquariumIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("aquarium_buy", packet, callBack);
		}

		public static void AquariumChangeMain(long uidx, string admitCode, long userAquariumIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("user_aquarium_idx", userAquariumIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("aquarium_change_main", packet, callBack);
		}

		/// <summary>
		/// Builds the same packet shape as AquariumChangeMain, the session plus user_aquarium_idx;
		/// only the command string differs.
		/// </summary>
		public static void AquariumExtend(long uidx, string admitCode, long userAquariumIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("user_aquarium_idx", userAquariumIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("aquarium_extend", packet, callBack);
		}

		public static void Aquariums(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("aquariums", Session(uidx, admitCode), callBack);
		}

		public static void BagExtend(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("bag_extend", Session(uidx, admitCode), callBack);
		}

		/// <summary>
		/// ChestContinuousLuxury, ChestContinuousNormal, ChestEnter, ChestLuxury and ChestNormal
		/// differ only in their command string, and each sends just the session.
		/// </summary>
		public static void ChestContinuousLuxury(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("chest_continuous_luxury", Session(uidx, admitCode), callBack);
		}

		public static void ChestContinuousNormal(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("chest_continuous_normal", Session(uidx, admitCode), callBack);
		}

		public static void ChestEnter(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("chest_enter", Session(uidx, admitCode), callBack);
		}

		public static void ChestLuxury(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("chest_luxury", Session(uidx, admitCode), callBack);
		}

		public static void ChestNormal(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("chest_normal", Session(uidx, admitCode), callBack);
		}

		/// <summary>
		/// mul and tide are strings here and are passed through unchanged. FishingAuto and
		/// FishingThrow send mul and tide the same way, but they also send map_mul and map_tide as
		/// longs.
		/// </summary>
		public static void ContestAuto(long uidx, string admitCode, string mul, string tide, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("mul", mul);
			packet.Add("tide", tide);
			SingletonMonoBehaviour<GameServer>.Instance.Request("contest_auto", packet, callBack);
		}

		/// <summary>
		/// ContestCheck, ContestEnter and ContestRank send contest_group_idx, while ContestGo sends
		/// contest_idx. A caller therefore needs the right kind of id for each call.
		/// </summary>
		public static void ContestCheck(long uidx, string admitCode, long contestGroupIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("contest_group_idx", contestGroupIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("contest_check", packet, callBack);
		}

		public static void ContestEnter(long uidx, string admitCode, long contestGroupIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("contest_group_idx", contestGroupIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("contest_enter", packet, callBack);
		}

		public static void ContestGo(long uidx, string admitCode, long contestIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("contest_idx", contestIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("contest_go", packet, callBack);
		}

		public static void ContestRank(long uidx, string admitCode, long contestGroupIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("contest_group_idx", contestGroupIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("contest_rank", packet, callBack);
		}

		public static void ContestSell(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("contest_sell", Session(uidx, admitCode), callBack);
		}

		/// <summary>
		/// Builds the same packet as ContestAuto, the session plus mul and tide, under the command
		/// "contest_throw".
		/// </summary>
		public static void ContestThrow(long uidx, string admitCode, string mul, string tide, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("mul", mul);
			packet.Add("tide", tide);
			SingletonMonoBehaviour<GameServer>.Instance.Request("contest_throw", packet, callBack);
		}

		/// <summary>
		/// The retry calls send only the session, so the packet itself does not say which throw is
		/// retried.
		/// </summary>
		public static void ContestThrowRetry(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("contest_throw_retry", Session(uidx, admitCode), callBack);
		}

		public static void ContestWaterTank(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("contest_water_tank", Session(uidx, admitCode), callBack);
		}

		public static void EventAttendance(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("event_attendance", Session(uidx, admitCode), callBack);
		}

		/// <summary>
		/// attendance_count is sent as a long with no range check, so zero or a negative count
		/// reaches the server unchanged.
		/// </summary>
		public static void EventAttendanceReward(long uidx, string admitCode, long attendanceCount, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("attendance_count", attendanceCount);
			SingletonMonoBehaviour<GameServer>.Instance.Request("event_attendance_reward", packet, callBack);
		}

		public static void EventPackage(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("event_package", Session(uidx, admitCode), callBack);
		}

		/// <summary>
		/// The command is "face_book_check", with the name split into two words as the method
		/// name's casing gives it; FaceBookReward follows the same pattern with "face_book_reward".
		/// </summary>
		public static void FaceBookCheck(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("face_book_check", Session(uidx, admitCode), callBack);
		}

		/// <summary>
		/// friend_count is sent as the caller's long without validation.
		/// </summary>
		public static void FaceBookReward(long uidx, string admitCode, long friendCount, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("friend_count", friendCount);
			SingletonMonoBehaviour<GameServer>.Instance.Request("face_book_reward", packet, callBack);
		}

		public static void FishBook(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("fish_book", Session(uidx, admitCode), callBack);
		}

		public static void FishBookMap(long uidx, string admitCode, long mapIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("map_idx", mapIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("fish_book_map", packet, callBack);
		}

		/// <summary>
		/// Sends two longs, fish_book_idx and grade, under one command. FishBookMap sends map_idx
		/// instead, and FishBook sends just the session.
		/// </summary>
		public static void FishBookReward(long uidx, string admitCode, long fishBookIdx, long grade, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("fish_book_idx", fishBookIdx);
			packet.Add("grade", grade);
			SingletonMonoBehaviour<GameServer>.Instance.Request("fish_book_reward", packet, callBack);
		}

		/// <summary>
		/// Sends seven keys: the two session keys plus map_mul, map_tide, mul, tide and
		/// victory_count. FishingThrow builds an identical packet under "fishing_throw", so a
		/// parameter added to one usually has to be added to the other as well.
		/// </summary>
		public static void FishingAuto(long uidx, string admitCode, long mapMul, long mapTide, string mul, string tide, long victoryCount, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("map_mul", mapMul);
			packet.Add("map_tide", mapTide);
			packet.Add("mul", mul);
			packet.Add("tide", tide);
			packet.Add("victory_count", victoryCount);
			SingletonMonoBehaviour<GameServer>.Instance.Request("fishing_auto", packet, callBack);
		}

		public static void FishingGo(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("fishing_go", Session(uidx, admitCode), callBack);
		}

		/// <summary>
		/// Uses the same map_idx key as FishBookMap, under a different command.
		/// </summary>
		public static void FishingGround(long uidx, string admitCode, long mapIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("map_idx", mapIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("fishing_ground", packet, callBack);
		}

		public static void FishingSell(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("fishing_sell", Session(uidx, admitCode), callBack);
		}

		/// <summary>
		/// Builds the same seven keys as FishingAuto, in the same order; only the command string
		/// "fishing_throw" differs.
		/// </summary>
		public static void FishingThrow(long uidx, string admitCode, long mapMul, long mapTide, string mul, string tide, long victoryCount, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("map_mul", mapMul);
			packet.Add("map_tide", mapTide);
			packet.Add("mul", mul);
			packet.Add("tide", tide);
			packet.Add("victory_count", victoryCount);
			SingletonMonoBehaviour<GameServer>.Instance.Request("fishing_throw", packet, callBack);
		}

		public static void FishingThrowRetry(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("fishing_throw_retry", Session(uidx, admitCode), callBack);
		}

		public static void FishingWaterTank(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("fishing_water_tank", Session(uidx, admitCode), callBack);
		}

		/// <summary>
		/// FriendAllow and FriendDeny both send sender_idx and message_idx. FriendGift,
		/// FriendReject and FriendRequest send friend_idx instead.
		/// </summary>
		public static void FriendAllow(long uidx, string admitCode, long senderIdx, long messageIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("sender_idx", senderIdx);
			packet.Add("message_idx", messageIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("friend_allow", packet, callBack);
		}

		public static void FriendDeny(long uidx, string admitCode, long senderIdx, long messageIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("sender_idx", senderIdx);
			packet.Add("message_idx", messageIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("friend_deny", packet, callBack);
		}

		public static void FriendGift(long uidx, string admitCode, long friendIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("friend_idx", friendIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("friend_gift", packet, callBack);
		}

		public static void FriendRecommend(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("friend_recommend", Session(uidx, admitCode), callBack);
		}

		public static void FriendReject(long uidx, string admitCode, long friendIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("friend_idx", friendIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("friend_reject", packet, callBack);
		}

		public static void FriendRequest(long uidx, string admitCode, long friendIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("friend_idx", friendIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("friend_request", packet, callBack);
		}

		/// <summary>
		/// The search name is a string passed through as is; this method does not reject an empty
		/// or null name.
		/// </summary>
		public static void FriendSearch(long uidx, string admitCode, string name, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("name", name);
			SingletonMonoBehaviour<GameServer>.Instance.Request("friend_search", packet, callBack);
		}

		public static void Friends(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("friends", Session(uidx, admitCode), callBack);
		}

		public static void GiftReceive(long uidx, string admitCode, long giftIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("gift_idx", giftIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("gift_receive", packet, callBack);
		}

		public static void GiftReceiveAll(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("gift_receive_all", Session(uidx, admitCode), callBack);
		}

		public static void Gifts(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("gifts", Session(uidx, admitCode), callBack);
		}

		/// <summary>
		/// The largest packet: six keys after the session. shop_idx is a long; cash, market,
		/// product_id, purchase_data and signature are strings carried through from the caller
		/// untouched.
		/// </summary>
		public static void InappPayment(long uidx, string admitCode, string cash, string market, long shopIdx, string productId, string purchaseData, string signature, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("cash", cash);
			packet.Add("market", market);
			packet.Add("shop_idx", shopIdx);
			packet.Add("product_id", productId);
			packet.Add("purchase_data", purchaseData);
			packet.Add("signature", signature);
			SingletonMonoBehaviour<GameServer>.Instance.Request("inapp_payment", packet, callBack);
		}

		public static void ItemBag(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("item_bag", Session(uidx, admitCode), callBack);
		}

		/// <summary>
		/// ItemBuy and ItemBuyInfo build the same packet, item_idx as a long and item_type as a
		/// string, and differ only in command.
		/// </summary>
		public static void ItemBuy(long uidx, string admitCode, long itemIdx, string itemType, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("item_idx", itemIdx);
			packet.Add("item_type", itemType);
			SingletonMonoBehaviour<GameServer>.Instance.Request("item_buy", packet, callBack);
		}

		public static void ItemBuyInfo(long uidx, string admitCode, long itemIdx, string itemType, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("item_idx", itemIdx);
			packet.Add("item_type", itemType);
			SingletonMonoBehaviour<GameServer>.Instance.Request("item_buy_info", packet, callBack);
		}

		public static void ItemClearCount(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("item_clear_count", Session(uidx, admitCode), callBack);
		}

		/// <summary>
		/// Adds three keys in this order: enchant_type, user_item_idx and item_type. Two of them
		/// are strings and user_item_idx is a long.
		/// </summary>
		public static void ItemEnchant(long uidx, string admitCode, string enchantType, long userItemIdx, string itemType, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("enchant_type", enchantType);
			packet.Add("user_item_idx", userItemIdx);
			packet.Add("item_type", itemType);
			SingletonMonoBehaviour<GameServer>.Instance.Request("item_enchant", packet, callBack);
		}

		/// <summary>
		/// ItemEquip sends item_type along with user_item_idx. ItemEquipBooster and
		/// ItemReleaseBooster send user_item_idx alone.
		/// </summary>
		public static void ItemEquip(long uidx, string admitCode, long userItemIdx, string itemType, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("user_item_idx", userItemIdx);
			packet.Add("item_type", itemType);
			SingletonMonoBehaviour<GameServer>.Instance.Request("item_equip", packet, callBack);
		}

		public static void ItemEquipBooster(long uidx, string admitCode, long userItemIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("user_item_idx", userItemIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("item_equip_booster", packet, callBack);
		}

		public static void ItemEvolution(long uidx, string admitCode, long userItemIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("user_item_idx", userItemIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("item_evolution", packet, callBack);
		}

		public static void ItemReleaseBooster(long uidx, string admitCode, long userItemIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("user_item_idx", userItemIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("item_release_booster", packet, callBack);
		}

		/// <summary>
		/// Builds the same packet shape as ItemEquip and ToolRepair, user_item_idx plus item_type.
		/// </summary>
		public static void ItemSell(long uidx, string admitCode, long userItemIdx, string itemType, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("user_item_idx", userItemIdx);
			packet.Add("item_type", itemType);
			SingletonMonoBehaviour<GameServer>.Instance.Request("item_sell", packet, callBack);
		}

		public static void ItemUseExp(long uidx, string admitCode, long userItemIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("user_item_idx", userItemIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("item_use_exp", packet, callBack);
		}

		public static void ItemUseMaterial(long uidx, string admitCode, long userItemIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("user_item_idx", userItemIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("item_use_material", packet, callBack);
		}

		/// <summary>
		/// Sends the same pf_id, pf_name and pf_img keys as Login, but names the platform
		/// social_type, where Login uses link_platform.
		/// </summary>
		public static void LinkPlatform(long uidx, string admitCode, string socialType, string pfId, string pfName, string pfImg, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("social_type", socialType);
			packet.Add("pf_id", pfId);
			packet.Add("pf_name", pfName);
			packet.Add("pf_img", pfImg);
			SingletonMonoBehaviour<GameServer>.Instance.Request("link_platform", packet, callBack);
		}

		public static void Lobby(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("lobby", Session(uidx, admitCode), callBack);
		}

		/// <summary>
		/// Starts from an empty dictionary rather than Session, because no uidx or admit_code is
		/// available before logging in.
		/// </summary>
		public static void Login(string deviceId, string linkPlatform, string pfId, string pfName, string pfImg, GameServer.OnRecvCallBack callBack) {
			var packet = new Dictionary<string, object>();
			packet.Add("device_id", deviceId);
			packet.Add("link_platform", linkPlatform);
			packet.Add("pf_id", pfId);
			packet.Add("pf_name", pfName);
			packet.Add("pf_img", pfImg);
			// This is the only method in the class that calls GameServer.Login instead of Request,
			// with "login" as the command.
			SingletonMonoBehaviour<GameServer>.Instance.Login("login", packet, callBack);
		}

		public static void Materials(long uidx, string admitCode, long userItemIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("user_item_idx", userItemIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("materials", packet, callBack);
		}

		public static void Messages(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("messages", Session(uidx, admitCode), callBack);
		}

		/// <summary>
		/// PvpBotFinish and PvpFinish share one packet shape, log_idx as a long and result as a
		/// string, and differ only in command.
		/// </summary>
		public static void PvpBotFinish(long uidx, string admitCode, long logIdx, string result, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("log_idx", logIdx);
			packet.Add("result", result);
			SingletonMonoBehaviour<GameServer>.Instance.Request("pvp_bot_finish", packet, callBack);
		}

		public static void PvpBotStart(long uidx, string admitCode, long pvpIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("pvp_idx", pvpIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("pvp_bot_start", packet, callBack);
		}

		public static void PvpFinish(long uidx, string admitCode, long logIdx, string result, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("log_idx", logIdx);
			packet.Add("result", result);
			SingletonMonoBehaviour<GameServer>.Instance.Request("pvp_finish", packet, callBack);
		}

		/// <summary>
		/// Adds opponent_idx before pvp_idx. PvpBotStart sends pvp_idx with no opponent.
		/// </summary>
		public static void PvpStart(long uidx, string admitCode, long opponentIdx, long pvpIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("opponent_idx", opponentIdx);
			packet.Add("pvp_idx", pvpIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("pvp_start", packet, callBack);
		}

		public static void ShareCount(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("share_count", Session(uidx, admitCode), callBack);
		}

		public static void ShareSns(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("share_sns", Session(uidx, admitCode), callBack);
		}

		public static void Shop(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("shop", Session(uidx, admitCode), callBack);
		}

		public static void ShopBuy(long uidx, string admitCode, long shopIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("shop_idx", shopIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("shop_buy", packet, callBack);
		}

		public static void ShopHook(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("shop_hook", Session(uidx, admitCode), callBack);
		}

		public static void StoreCash(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("store_cash", Session(uidx, admitCode), callBack);
		}

		public static void StoreGold(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("store_gold", Session(uidx, admitCode), callBack);
		}

		public static void StoreSale(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("store_sale", Session(uidx, admitCode), callBack);
		}

		public static void ToolEnchantTicket(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("tool_enchant_ticket", Session(uidx, admitCode), callBack);
		}

		public static void ToolRepair(long uidx, string admitCode, long userItemIdx, string itemType, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("user_item_idx", userItemIdx);
			packet.Add("item_type", itemType);
			SingletonMonoBehaviour<GameServer>.Instance.Request("tool_repair", packet, callBack);
		}

		/// <summary>
		/// tutorial_step is sent as a long. TutorialReward sends just the session.
		/// </summary>
		public static void Tutorial(long uidx, string admitCode, long tutorialStep, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("tutorial_step", tutorialStep);
			SingletonMonoBehaviour<GameServer>.Instance.Request("tutorial", packet, callBack);
		}

		public static void TutorialReward(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("tutorial_reward", Session(uidx, admitCode), callBack);
		}

		/// <summary>
		/// Carries no session keys: the packet is device_id, social_type and pf_id. Unlike Login,
		/// it goes through Request.
		/// </summary>
		public static void UserUseCur(string deviceId, string socialType, string pfId, GameServer.OnRecvCallBack callBack) {
			var packet = new Dictionary<string, object>();
			packet.Add("device_id", deviceId);
			packet.Add("social_type", socialType);
			packet.Add("pf_id", pfId);
			SingletonMonoBehaviour<GameServer>.Instance.Request("user_use_cur", packet, callBack);
		}

		/// <summary>
		/// Builds the same packet as UserUseCur, under the command "user_use_prev".
		/// </summary>
		public static void UserUsePrev(string deviceId, string socialType, string pfId, GameServer.OnRecvCallBack callBack) {
			var packet = new Dictionary<string, object>();
			packet.Add("device_id", deviceId);
			packet.Add("social_type", socialType);
			packet.Add("pf_id", pfId);
			SingletonMonoBehaviour<GameServer>.Instance.Request("user_use_prev", packet, callBack);
		}

		public static void VipShop(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("vip_shop", Session(uidx, admitCode), callBack);
		}

		/// <summary>
		/// Sends shop_idx, the same key as ShopBuy and InappPayment, under its own command.
		/// </summary>
		public static void VipShopBuy(long uidx, string admitCode, long shopIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("shop_idx", shopIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("vip_shop_buy", packet, callBack);
		}

		/// <summary>
		/// Sells one fish by user_fish_idx. WaterTankFishSellMax takes user_aquarium_idx instead,
		/// so the two calls need different ids.
		/// </summary>
		public static void WaterTankFishSell(long uidx, string admitCode, long userFishIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("user_fish_idx", userFishIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("water_tank_fish_sell", packet, callBack);
		}

		public static void WaterTankFishSellMax(long uidx, string admitCode, long userAquariumIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("user_aquarium_idx", userAquariumIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("water_tank_fish_sell_max", packet, callBack);
		}

		public static void WaterTankFishes(long uidx, string admitCode, long userAquariumIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("user_aquarium_idx", userAquariumIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("water_tank_fishes", packet, callBack);
		}

		public static void WaterTankItemGrowup(long uidx, string admitCode, GameServer.OnRecvCallBack callBack) {
			SingletonMonoBehaviour<GameServer>.Instance.Request("water_tank_item_growup", Session(uidx, admitCode), callBack);
		}

		/// <summary>
		/// Sends two ids in one packet, user_item_idx and user_fish_idx, both as longs.
		/// </summary>
		public static void WaterTankItemUseGrowup(long uidx, string admitCode, long userItemIdx, long userFishIdx, GameServer.OnRecvCallBack callBack) {
			var packet = Session(uidx, admitCode);
			packet.Add("user_item_idx", userItemIdx);
			packet.Add("user_fish_idx", userFishIdx);
			SingletonMonoBehaviour<GameServer>.Instance.Request("water_tank_item_use_growup", packet, callBack);
		}
	}
} // namespace Brateto.Network
