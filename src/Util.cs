using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Shared helpers: child lookup by name, clearing and relayering hierarchies, number and time
/// text, item names from the tables, 3D tackle and fish previews, and small checks.
/// </summary>
public static class Util
{
	#region Hierarchy

	/// <summary>
	/// The T of the first object named childName in root's hierarchy (root included, inactive
	/// objects too, depth first) that has one; null if none.
	/// </summary>
	public static T GetComponentInChildren<T>(this GameObject root, string childName) where T : Component
	{
		if (root == null) {
			return null;
		}
		Transform[] all = root.GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < all.Length; i++) {
			if (all[i].name == childName) {
				T component = all[i].GetComponent<T>();
				if (component != null) {
					return component;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The first object named childName in root's hierarchy (root included, inactive objects
	/// too, depth first); null if none.
	/// </summary>
	public static GameObject GetGameObjectInChildren(this GameObject root, string childName)
	{
		if (root == null) {
			return null;
		}
		Transform[] all = root.GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < all.Length; i++) {
			if (all[i].name == childName) {
				return all[i].gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// Destroys every child of parent. Each child is detached first, so a grid laid out in the
	/// same frame no longer counts it.
	/// </summary>
	public static void DestroyChildAll(Transform parent)
	{
		if (parent == null) {
			return;
		}
		List<Transform> children = DirectChildren(parent);
		for (int i = 0; i < children.Count; i++) {
			children[i].parent = null;
			UnityEngine.Object.Destroy(children[i].gameObject);
		}
	}

	/// <summary>
	/// Puts root and everything under it on the named layer.
	/// </summary>
	public static void ChangeLayerAll(GameObject root, string layerName)
	{
		if (root == null) {
			return;
		}
		int layer = LayerMask.NameToLayer(layerName);
		Transform[] all = root.GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < all.Length; i++) {
			all[i].gameObject.layer = layer;
		}
	}

	private static List<Transform> DirectChildren(Transform parent)
	{
		List<Transform> children = new List<Transform>();
		Transform[] all = parent.gameObject.GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < all.Length; i++) {
			if (all[i].parent == parent) {
				children.Add(all[i]);
			}
		}
		return children;
	}

	#endregion

	#region Text

	/// <summary>
	/// Thousands separators: 1234567 gives "1,234,567".
	/// </summary>
	public static string GetComma(long value)
	{
		return value.ToString("#,0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Rarity shown as stars, one per grade (rare 3 gives "★★★").
	/// </summary>
	public static string GetRare(int rare)
	{
		if (rare <= 0) {
			return string.Empty;
		}
		return new string('★', rare);
	}

	/// <summary>
	/// The localized name of a reward or item of any type (Global.ItemType names); rods and reels
	/// carry their enchant level ("+2 name"). Empty if the type or row is unknown.
	/// </summary>
	public static string GetItemName(string itemType, long itemIdx)
	{
		TableManager table = SingletonMonoBehaviour<TableManager>.Instance;
		string name = string.Empty;

		if (itemType == Global.ItemType.rod.ToString()) {
			TBRodEnchant enchant = table.GetRodEnchant(itemIdx);
			TBRod rod = enchant != null ? table.GetRod(enchant.RodIdx) : null;
			if (rod != null) {
				name = WithLevel(enchant.Level, table.GetString(rod.NameCode));
			}
		}
		else if (itemType == Global.ItemType.reel.ToString()) {
			TBReelEnchant enchant = table.GetReelEnchant(itemIdx);
			TBReel reel = enchant != null ? table.GetReel(enchant.ReelIdx) : null;
			if (reel != null) {
				name = WithLevel(enchant.Level, table.GetString(reel.NameCode));
			}
		}
		else if (itemType == Global.ItemType.fish_line.ToString()) {
			TBFishLine line = table.GetFishLine(itemIdx);
			if (line != null) {
				name = table.GetString(line.NameCode);
			}
		}
		else if (itemType == Global.ItemType.fish_bait.ToString()) {
			TBFishBait bait = table.GetFishBait(itemIdx);
			if (bait != null) {
				name = table.GetString(bait.NameCode);
			}
		}
		else if (itemType == Global.ItemType.ground_bait.ToString()) {
			TBGroundBait groundBait = table.GetGroundBait(itemIdx);
			if (groundBait != null) {
				name = table.GetString(groundBait.NameCode);
			}
		}
		else if (itemType == Global.ItemType.boost.ToString()) {
			TBBooster booster = table.GetBooster(itemIdx);
			if (booster != null) {
				name = table.GetString(booster.NameCode, booster.Value);
			}
		}
		else if (itemType == Global.ItemType.ticket.ToString()) {
			TBTicket ticket = table.GetTicket(itemIdx);
			if (ticket != null) {
				// As in the bag: an exp-convert ticket's name formats its value.
				if (ticket.Type == (long)Global.TicketType.exp_convert) {
					name = table.GetString(ticket.NameCode, ticket.Value);
				}
				else {
					name = table.GetString(ticket.NameCode);
				}
			}
		}
		else if (itemType == Global.ItemType.currency.ToString()) {
			TBCurrency currency = table.GetCurrency(itemIdx);
			if (currency != null) {
				name = table.GetString(currency.NameCode);
			}
		}
		return name;
	}

	private static string WithLevel(long level, string name)
	{
		return level > 0 ? "+" + level.ToString() + " " + name : name;
	}

	#endregion

	#region Time

	private static readonly string[] DateTimeFormats = {
		"yyyy-MM-dd HH:mm:ss",
		"yyyy-MM-dd H:mm:ss",
		"yyyy-MM-dd HH:mm",
		"yyyy-MM-dd",
		"yyyy/MM/dd HH:mm:ss",
		"yyyy/MM/dd",
		"yyyyMMddHHmmss",
	};

	/// <summary>
	/// Parses a date string of the server or the tables ("yyyy-MM-dd HH:mm:ss"), or one this
	/// device wrote with DateTime.ToString(). With isServerTime the seconds counted since the
	/// lobby reply (ScheduleManager.FlowCompareServerTime) are added, giving the server's "now"
	/// from AppController.ServerTime. An unreadable string gives the device's current time.
	/// </summary>
	public static DateTime GetDateTimeCheck(string dateTime, bool isServerTime = false)
	{
		DateTime result;
		if (TryParseDateTime(dateTime, out result) == false) {
			Debug.LogError("Util.GetDateTimeCheck: not a date: " + dateTime);
			result = DateTime.Now;
		}
		if (isServerTime) {
			result = result.AddSeconds(SingletonMonoBehaviour<ScheduleManager>.Instance.FlowCompareServerTime);
		}
		return result;
	}

	private static bool TryParseDateTime(string text, out DateTime result)
	{
		result = DateTime.MinValue;
		if (string.IsNullOrEmpty(text)) {
			return false;
		}
		text = text.Trim();
		return DateTime.TryParseExact(text, DateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out result)
			|| DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out result)
			|| DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
	}

	/// <summary>
	/// Countdown "H:MM:SS" (3725 gives "1:02:05"); negative counts as 0.
	/// </summary>
	public static string GetFormatTime(int sec)
	{
		sec = Math.Max(0, sec);
		return string.Format(CultureInfo.InvariantCulture, "{0}:{1:00}:{2:00}", sec / 3600, sec % 3600 / 60, sec % 60);
	}

	/// <summary>
	/// Minutes and seconds "MM:SS" (125 gives "02:05"); minutes are not capped at 59.
	/// </summary>
	public static string GetFormatTimeMin(int sec)
	{
		sec = Math.Max(0, sec);
		return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}", sec / 60, sec % 60);
	}

	/// <summary>
	/// "HH:MM:SS" with two-digit hours (28800 gives "08:00:00").
	/// </summary>
	public static string GetFormatTimeHour(int sec)
	{
		sec = Math.Max(0, sec);
		return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", sec / 3600, sec % 3600 / 60, sec % 60);
	}

	/// <summary>
	/// A record's date for display, "yyyy.MM.dd HH:mm"; empty if it is not a date.
	/// </summary>
	public static string GetFormatStringTime(string dateTime)
	{
		DateTime result;
		if (TryParseDateTime(dateTime, out result) == false) {
			return string.Empty;
		}
		return result.ToString("yyyy.MM.dd HH:mm", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A contest's schedule: its days, then "start ~ end". Each decimal digit of weeklyType names
	/// a day (1 Sunday ... 7 Saturday, e.g. 17 = Sunday and Saturday); 0 means every day. Times
	/// that are dates are shown as "HH:mm".
	/// </summary>
	public static string GetDayOfWeek(long weeklyType, string startTime, string endTime)
	{
		StringBuilder text = new StringBuilder();
		if (weeklyType <= 0) {
			text.Append("Every day");
		}
		else {
			bool[] days = new bool[7];
			for (long rest = weeklyType; rest > 0; rest /= 10) {
				long digit = rest % 10;
				if (digit >= 1 && digit <= 7) {
					days[digit - 1] = true;
				}
			}
			for (int d = 0; d < 7; d++) {
				if (days[d]) {
					if (text.Length > 0) {
						text.Append(", ");
					}
					text.Append(CultureInfo.InvariantCulture.DateTimeFormat.GetAbbreviatedDayName((DayOfWeek)d));
				}
			}
		}
		text.Append(' ').Append(ClockText(startTime)).Append(" ~ ").Append(ClockText(endTime));
		return text.ToString();
	}

	private static string ClockText(string time)
	{
		DateTime result;
		if (TryParseDateTime(time, out result)) {
			return result.ToString("HH:mm", CultureInfo.InvariantCulture);
		}
		TimeSpan span;
		if (TimeSpan.TryParse(time, CultureInfo.InvariantCulture, out span)) {
			return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}", (int)span.TotalHours, span.Minutes);
		}
		return time ?? string.Empty;
	}

	#endregion

	#region 3D previews

	/// <summary>
	/// Builds the 3D rod and reel under root3D in place of current (which is unloaded) and returns
	/// it. A 0 idx means the equipped rod or reel. isPreview puts it on the bag/shop preview layer
	/// instead of the lobby's. Null (and nothing shown) if the rod or reel is not in the tables.
	/// </summary>
	public static GameObject GetTackle3D(GameObject root3D, GameObject current, long rodIdx, long reelIdx, bool isPreview)
	{
		ResourceManager resources = SingletonMonoBehaviour<ResourceManager>.Instance;
		if (current != null) {
			resources.UnLoad(current);
		}

		AppController app = SingletonMonoBehaviour<AppController>.Instance;
		if (rodIdx == 0) {
			rodIdx = app.GetEquipTool(Global.ItemType.rod.ToString()).ItemIdx;
		}
		if (reelIdx == 0) {
			reelIdx = app.GetEquipTool(Global.ItemType.reel.ToString()).ItemIdx;
		}

		TableManager table = SingletonMonoBehaviour<TableManager>.Instance;
		TBRodEnchant rodEnchant = table.GetRodEnchant(rodIdx);
		TBReelEnchant reelEnchant = table.GetReelEnchant(reelIdx);
		if (rodEnchant == null || reelEnchant == null || table.GetRod(rodEnchant.RodIdx) == null || table.GetReel(reelEnchant.ReelIdx) == null) {
			return null;
		}

		GameObject tackle = resources.LoadUITackle(rodIdx, reelIdx, isPreview);
		PlaceUnder(tackle, root3D);
		return tackle;
	}

	/// <summary>
	/// Builds the 3D model of a fish grade (TB_FISH_GRADE idx) under root3D in place of current
	/// (which is unloaded) and returns it; null if the grade's fish has no model.
	/// </summary>
	public static GameObject GetFish3D(GameObject root3D, GameObject current, long fishGradeIdx)
	{
		ResourceManager resources = SingletonMonoBehaviour<ResourceManager>.Instance;
		if (current != null) {
			resources.UnLoad(current);
		}
		GameObject fish = resources.LoadUIFish(fishGradeIdx);
		PlaceUnder(fish, root3D);
		return fish;
	}

	private static void PlaceUnder(GameObject model, GameObject root3D)
	{
		if (model == null || root3D == null) {
			return;
		}
		// Keeps the model's own scale (fish are scaled from the table) and its layer.
		Vector3 scale = model.transform.localScale;
		model.transform.parent = root3D.transform;
		model.transform.localPosition = Vector3.zero;
		model.transform.localRotation = Quaternion.identity;
		model.transform.localScale = scale;
	}

	#endregion

	#region Checks

	/// <summary>
	/// True on a phone (Android or iOS), false in the editor or on a desktop.
	/// </summary>
	public static bool CheckMobileRunTime()
	{
		return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
	}

	/// <summary>
	/// True if prefsKey has not been marked with today's date; markToday stores today under it.
	/// </summary>
	public static bool CheckToday(string prefsKey, bool markToday = false)
	{
		string today = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		bool notYetToday = PlayerPrefs.GetString(prefsKey, string.Empty) != today;
		if (markToday) {
			PlayerPrefs.SetString(prefsKey, today);
			PlayerPrefs.Save();
		}
		return notYetToday;
	}

	/// <summary>
	/// True if myVersion lies between prevVersion and curVersion (inclusive), comparing dotted
	/// versions part by part as numbers ("1.10.0" is above "1.9.2"; missing parts count as 0).
	/// </summary>
	public static bool CheckVersion(string myVersion, string prevVersion, string curVersion)
	{
		return CompareVersion(prevVersion, myVersion) <= 0 && CompareVersion(myVersion, curVersion) <= 0;
	}

	private static int CompareVersion(string a, string b)
	{
		long[] pa = VersionParts(a);
		long[] pb = VersionParts(b);
		int count = Math.Max(pa.Length, pb.Length);
		for (int i = 0; i < count; i++) {
			long x = i < pa.Length ? pa[i] : 0;
			long y = i < pb.Length ? pb[i] : 0;
			if (x != y) {
				return x < y ? -1 : 1;
			}
		}
		return 0;
	}

	private static long[] VersionParts(string version)
	{
		string[] parts = (version ?? string.Empty).Trim().Split('.');
		long[] numbers = new long[parts.Length];
		for (int i = 0; i < parts.Length; i++) {
			// Only the leading digits of a part count ("3b" is 3).
			string part = parts[i].Trim();
			int digits = 0;
			while (digits < part.Length && char.IsDigit(part[digits])) {
				digits++;
			}
			numbers[i] = digits > 0 ? long.Parse(part.Substring(0, digits), CultureInfo.InvariantCulture) : 0;
		}
		return numbers;
	}

	#endregion
}
