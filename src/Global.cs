/*
 * Collects the game's shared constants: panel name strings, resource path prefixes, fish type
 * codes, text keys, links and version numbers. It also defines the enums for items, currencies,
 * message boxes, toasts, damage, PVP results, server codes and scenes. Every member is a
 * compile-time constant, a nested enum or a nested static class, so the class is never
 * instantiated. Const values are inlined into the code that uses them.
 */
using UnityEngine;

public class Global
{
	/// <summary>
	/// Each panel constant uses the same Panel(Name) form. The inner name does not always start
	/// with UI, so each string has to be copied exactly rather than built from a pattern.
	/// </summary>
	public const string SHOP_ITEM_MAIN						= "Panel(UIShop)";
	public const string WORLDMAP_MAIN						= "Panel(UIWorldMap)";
	public const string MYBAG_MAIN							= "Panel(UIMyBag)";
	public const string FISHBOOK_MAIN						= "Panel(UIFishBook)";
	public const string TREASUREBOX_MAIN					= "Panel(UITreasureBox)";
	public const string FISHBOOK_MAP_REWARD					= "Panel(UIFishBookReward)";
	public const string MESSAGE_MAIN						= "Panel(UIMessage)";
	public const string WATERTANK_MAIN						= "Panel(UIWaterTank)";
	public const string WATERTANK_ENTER_MAIN				= "Panel(UIWaterTankEnter)";
	public const string FRIEND_MAIN							= "Panel(UIFriend)";
	public const string PVP_WORLD_MAIN						= "Panel(UIPVPWorld)";
	public const string CURRENCY_GOLD_POPUP					= "Panel(UIGoldStore)";
	public const string CURRENCY_HOOK_POPUP					= "Panel(UIHookStore)";
	public const string CURRENCY_CASH_POPUP					= "Panel(UICashStore)";
	public const string SHOP_ITEMDETAIL_POPUP				= "Panel(UIShopItemDetail)";
	public const string MYBAG_ITEMDETAIL_POPUP				= "Panel(UIMyBagItemDetail)";
	public const string MYBAG_STRENGTHEN_POPUP				= "Panel(MyBagEnchant)";
	public const string MYBAG_EVOLUTION_POPUP				= "Panel(MyBagEvolution)";
	public const string MYBAG_MATERIAL_POPUP				= "Panel(UIMyBagMaterial)";
	public const string CONTEST_MAIN_POPUP					= "Panel(UIContest)";
	public const string CONTEST_ENTER_POPUP					= "Panel(UIContestEnter)";
	public const string CONTEST_RANK_POPUP					= "Panel(UIContestRank)";
	public const string WATERTANK_BOOST_POPUP				= "Panel(UIWaterTankBoost)";
	public const string FISHINGHOLE_ENTER_POPUP				= "Panel(UIFishingHoleEnter)";
	public const string LEVEL_INFO_POPUP					= "Panel(UILevelInfoPopup)";
	public const string OPTION_POPUP						= "Panel(UIOptionPopup)";
	public const string START_PACKAGE_POPUP					= "Panel(UIStartPackage)";
	public const string EVENT_PACKAGE_POPUP					= "Panel(UIEventPackagePopup)";
	public const string PVP_MATCHUSER_POPUP					= "Panel(UIPVPMatchUserPopup)";
	public const string FRIENDINFO_POPUP					= "Panel(FriendInfoPopup)";
	public const string FRIENDREMOVE_POPUP					= "Panel(FriendRemovePopup)";
	public const string FRIENDFACEBOOKREWARD_POPUP			= "Panel(FriendFaceBookRewardPopup)";
	public const string REPURCHASEINFO_POPUP				= "Panel(RePurchaseInfoPopup)";
	public const string REPURCHASE_POPUP					= "Panel(RePurchasePopup)";
	public const string VIPINFO_POPUP						= "Panel(UIVipInfo)";
	public const string MYBAG_MATERIAL_LINK_POPUP			= "Panel(UIMyBagMaterialLinkPopup)";
	public const string MYBAG_REPAIR_POPUP					= "Panel(MyBagRepairPopup)";
	public const string AUTO_SETTING_POPUP					= "Panel(UIAutoSettingPopup)";
	public const string ATTENDANCE_POPUP					= "Panel(UIAttendancePopup)";

	/// <summary>
	/// The PVP repurchase panels are separate entries from REPURCHASEINFO_POPUP and
	/// REPURCHASE_POPUP above, and each has its own panel name.
	/// </summary>
	public const string PVP_REPURCHASEINFO_POPUP			= "Panel(PvpRePurchaseInfoPopup)";
	public const string PVP_REPURCHASE_POPUP				= "Panel(PvpRePurchasePopup)";
	public const string TREASURE_REPEAT_INFO_POPUP			= "Panel(UITreasureInfoPopup)";

	/// <summary>
	/// These icon prefixes end with a slash, so a file name can be appended directly to form a path
	/// under Icon/.
	/// </summary>
	public const string PATH_ROD							= "Icon/Item/rod/";
	public const string PATH_REEL							= "Icon/Item/reel/";
	public const string PATH_FISHLINE						= "Icon/Item/fishline/";
	public const string PATH_FISHBAIT						= "Icon/Item/fishbait/";
	public const string PATH_GROUNDBAIT						= "Icon/Item/groundbait/";
	public const string PATH_TICKET							= "Icon/Item/ticket/";
	public const string PATH_BOOST							= "Icon/Item/boost/";
	public const string PATH_CURRENCY						= "Icon/";
	/// <summary>
	/// PATH_MATERIAL and PATH_FISH hold the same folder, so material icons and fish icons resolve
	/// from one place.
	/// </summary>
	public const string PATH_MATERIAL						= "Icon/Fish/";
	public const string PATH_FISH							= "Icon/Fish/";
	public const string PATH_WORLDMAP						= "WorldMap/";
	public const string PATH_WATERTANK						= "Watertank/";
	public const string PATH_EFFECT							= "Effect/";
	/// <summary>
	/// Unlike the icon paths, the prefab folder prefixes sit at the top level with no Icon/ parent.
	/// </summary>
	public const string PATH_PREFAB_GROUNDBAIT				= "GroundBait/";
	public const string PATH_PREFAB_FISH					= "Fish/";
	public const string PATH_PREFAB_ROD						= "Rod/";
	public const string PATH_PREFAB_GRIP					= "Grip/";
	public const string PATH_PREFAB_REEL					= "Reel/";
	public const string PATH_PREFAB_WORLD					= "World/";
	public const string PATH_PREFAB_LAND					= "Land/";
	public const string PATH_PREFAB_SKY						= "Sky/";

	/// <summary>
	/// These are single-letter fish type codes, and string comparison against them is
	/// case-sensitive.
	/// </summary>
	public const string TYPE_FISH_NORMAL					= "n";
	public const string TYPE_FISH_BOSS						= "b";
	public const string TYPE_FISH_MATERIAL					= "m";
	public const string GRADE_SPRITE_NAME					= "icon_grade_0";
	public const string TIP_STRING							= "intro_tip_text_0";
	public const string SERVER_ERROR						= "server_error_";
	public const string INQUIRY_URL							= "mailto:support@fishgame.example";
	public const string NAVER_CAFE_URL						= "http://community.fishgame.example/board";
	public const string FISHING_GUIDE_URL_KR				= "http://community.fishgame.example/board/567";
	public const string FISHING_GUIDE_URL_EN				= "https://social.fishgame.example/page";
	public const string PVP_GUIDE_URL_KR					= "https://social.fishgame.example/page/";
	public const string TERM_PAIVACY_URL_KR					= "/privacy/kr";
	public const string TERM_PAIVACY_URL_EN					= "https://social.fishgame.example/page/privacy";
	public const string REVIEW_NAME							= "review";
	public const string START_PACKAGE_NAME					= "start_package";
	public const string TODAY_CHECK_START_PACKAGE			= "today_check_start_package";
	public const string FISHING_FAIL_ENCHANT_POPUP			= "fishing_fail_enchant_popup";
	public const string FISHING_FAIL_EVOLUTION_POPUP		= "fishing_fail_evolution_popup";
	public const string PVP_USER_BEST_RECORD				= "pvp_user_best_record";
	public const string PVP_BATTLE_DATA_RECORD				= "pvp_battle_data_record";
	public const string PACKAGE_SPRITE_NAME					= "icon_package_0";
	/// <summary>
	/// Both PVP version codes are long constants set to 1.
	/// </summary>
	public const long PVP_FISH_VERSION_CODE					= 1;
	public const long PVP_BATTLE_VERSION_CODE				= 1;
	
	/// <summary>
	/// The values run from 0 to 7 with no gaps, so any int cast in that range maps to a named
	/// member.
	/// </summary>
	public enum ItemType
	{
		rod					= 0,
		reel				= 1,
		fish_line			= 2,
		fish_bait			= 3,
		ground_bait			= 4,
		boost				= 5,
		ticket				= 6,
		currency			= 7,
	}

	/// <summary>
	/// This enum starts at 1, so its default value of 0 is not a named member.
	/// </summary>
	public enum CurrencyType
	{
		gold				= 1,
		cash				= 2,
		hook				= 3,
	}

	/// <summary>
	/// The values run from 0 to 7 with no gaps. The two fail entries at 6 and 7 parallel the two
	/// members of ShowFailQuickPopupType below.
	/// </summary>
	public enum MessageBoxType
	{
		message_default		= 0,
		message_error		= 1,
		message_gold		= 2,
		message_cash		= 3,
		message_ads_hook	= 4,
		message_ads_gold	= 5,
		message_fail_enchant= 6,
		message_fail_evolution= 7,
	}

	public enum ToastType
	{
		toast_default		= 0,
		level_up			= 1,
		reward_item			= 2,
		reward_map_boss		= 3,
		pvp_start			= 4
	}

	/// <summary>
	/// Four kinds from 0 to 3, with Normal as the default value.
	/// </summary>
	public enum DamageType
	{
		Normal				= 0,
		Critical			= 1,
		Fever				= 2,
		Power				= 3
	}

	/// <summary>
	/// The values run from 0 to 4. The youwin and youfail entries are distinct from win and lose.
	/// </summary>
	public enum PvpStateType
	{
		win					= 0,
		lose				= 1,
		draw				= 2,
		youwin				= 3,
		youfail				= 4
	}

	public enum ShowFailQuickPopupType
	{
		show_popup_enchant	= 0,
		show_popup_evolution= 1,
	}

	/// <summary>
	/// NetErrorCode, ReturnCode and ServerEventCode each define success as 1000. They are separate
	/// enum types, so a value from one cannot be compared with another without a cast.
	/// </summary>
	public enum NetErrorCode { success = 1000, contest_count_error = 2016 }

	public enum ReturnCode { success = 1000, no_evolution_material = 2020, unavailable_item = 2074 }

	public enum ServerEventCode { success = 1000 }

	/// <summary>
	/// No explicit values are given, so Entry is 0 and PvpGame is 4; reordering the names changes
	/// their numbers. The Intro name matches the level string that EntryRootViewController loads.
	/// </summary>
	public enum SceneType { Entry, Intro, Lobby, Game, PvpGame }

	/// <summary>
	/// TB_TICKET type values; type 6 (aquarium growth boost) is compared as a literal elsewhere.
	/// </summary>
	public enum TicketType { exp_convert = 1, ticket_key = 2, enchant = 3, bonus_material = 4 }

	/// <summary>
	/// Game modes are the top-level enum GameMode; this keeps Global.GameMode.Contest pointing at it.
	/// </summary>
	public static class GameMode { public const global::GameMode Contest = global::GameMode.Contest; }
}
