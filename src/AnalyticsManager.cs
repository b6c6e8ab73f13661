/*
 * Sends gameplay, shop, ad, attendance and share events to Google Analytics, and sends tutorial
 * steps and purchases to IgaWorks. Awake tags every hit with the build and server version, and it
 * turns on testing mode only on the Test server. Most event methods read the player's level from
 * AppController and send it as a label such as "user_level_012", with numeric indexes zero-padded
 * by "D3". Every event method except BuyOfficial runs inside a try block with an empty catch, so
 * an analytics failure never reaches the game code that called it.
 */
using UnityEngine;
using System;
using System.Text;

public sealed class AnalyticsManager : SingletonMonoBehaviour<AnalyticsManager>
{
    public const string CATEGORY_TUTORIAL = "tutorial";

    public const string CATEGORY_TOUR = "tour";

    public const string CATEGORY_CONTEST = "contest";

    public const string ACTION_FAIL = "fail";

    public const string LABEL_LEVEL = "user_level";

    public const string CATEGORY_BUY_SHOP_ITEM = "buy_shop_item";

    public const string CATEGORY_ADS = "show_ads";

    public const string CATEGORY_RETRY = "retry";

    public const string CATEGORY_ATTENDANCE = "attendance";

    public const string CATEGORY_SHARE = "share";

    /// <summary>
    /// Shop item names in purchase events are always looked up in this fixed language.
    /// </summary>
    SupportLanguage m_logLanguage = SupportLanguage.kr;

    #region MonoBehaviour
    private void Awake()
    {
        // Example: build name "live" with server version "1.2" gives the app version "live_1.2".
        GoogleAnalyticsSettings.Instance.AppVersion = AppSettings.Instance.CurrentBuild.m_name + "_" + AppSettings.Instance.CurrentBuild.GetServerVersion().m_version;

        // Only the Test environment marks hits as testing, so that data stays separate from live
        // data.
        if (AppSettings.Instance.GetServerEnvironment() == GameServer.ServerEnvironment.Test) {
            GoogleAnalyticsSettings.Instance.IsTestingModeEnabled = true;
        } else {
            GoogleAnalyticsSettings.Instance.IsTestingModeEnabled = false;
        }
    }
    #endregion MonoBehaviour

    /// <summary>
    /// Returns true in every case, so the early returns that test it never fire.
    /// </summary>
    private bool IsUse()
    {
        return true;
    }

    public void Tutorial(string action, long level)
    {
        try {
            if (!IsUse()) {
                return;
            }

            // Only the action name is sent; the level argument is not part of this event.
            SingletonMonoBehaviour<IgaWorksManager>.Instance.SendFirstTimeExperience(action);
        } catch (Exception) {
        }
    }

    public void Tour(string action, long playMapIdx)
    {
        try {
            if (!IsUse()) {
                return;
            }

            long level = SingletonMonoBehaviour<AppController>.Instance.Level;
            // "D3" pads to at least three digits. Action "start", map 7 and level 12 give the
            // action "start_007" and the label "user_level_012"; an index of 1234 stays "1234".
            GoogleAnalytics.Client.SendEventHit(CATEGORY_TOUR, action + "_" + playMapIdx.ToString("D3"), LABEL_LEVEL + "_" + level.ToString("D3"));
        } catch (Exception) {
        }
    }

    public void Contest(string action, long contestGroupIdx)
    {
        try {
            if (!IsUse()) {
                return;
            }

            long level = SingletonMonoBehaviour<AppController>.Instance.Level;
            GoogleAnalytics.Client.SendEventHit(CATEGORY_CONTEST, action + "_" + contestGroupIdx.ToString("D3"), LABEL_LEVEL + "_" + level.ToString("D3"));
        } catch (Exception) {
        }
    }

    /// <summary>
    /// The action is the map index followed by the fish grade, both padded: map 7 with grade 2
    /// gives "007_002".
    /// </summary>
    public void RetryTour(long fishGradeIdx, long playMapIdx)
    {
        try {
            if (!IsUse()) {
                return;
            }

            long level = SingletonMonoBehaviour<AppController>.Instance.Level;

            // 3자리 Zero Padding
            GoogleAnalytics.Client.SendEventHit(CATEGORY_RETRY, playMapIdx.ToString("D3") + "_" + fishGradeIdx.ToString("D3"), LABEL_LEVEL + "_" + level.ToString("D3"));
        } catch (Exception) {
        }
    }

    /// <summary>
    /// Uses the same retry category and format as RetryTour, so a contest group index and a map
    /// index with the same value produce the same action string.
    /// </summary>
    public void RetryContest(long fishGradeIdx, long contestGroupIdx)
    {
        try {
            if (!IsUse()) {
                return;
            }

            long level = SingletonMonoBehaviour<AppController>.Instance.Level;

            // 3자리 Zero Padding
            GoogleAnalytics.Client.SendEventHit(CATEGORY_RETRY, contestGroupIdx.ToString("D3") + "_" + fishGradeIdx.ToString("D3"), LABEL_LEVEL + "_" + level.ToString("D3"));
        } catch (Exception) {
        }
    }

    public void BuyShopItem(string itemType, long itemIdx, long itemCount)
    {
        try {
            if (!IsUse()) {
                return;
            }

            long level = SingletonMonoBehaviour<AppController>.Instance.Level;

            string itemName = GetShopBuyItemName(itemType, itemIdx, itemCount);
            // An empty name means the item type matched no branch or a table row was missing, and
            // in that case no event is sent.
            if (string.IsNullOrEmpty(itemName) == false) {
                GoogleAnalytics.Client.SendEventHit(CATEGORY_BUY_SHOP_ITEM, itemName, LABEL_LEVEL + "_" + level.ToString("D3"));
            }
        } catch (Exception) {
        }
    }

    public void ShowAds(string platform, string itemType, long count)
    {
        // 현재 사용자 레벨을 반영한다.
        try {
            if (!IsUse()) {
                return;
            }

            long level = SingletonMonoBehaviour<AppController>.Instance.Level;
            // The category is "show_ads_" plus the platform, and the count is appended without
            // padding, for example "ticket_3".
            GoogleAnalytics.Client.SendEventHit("show_ads_" + platform, itemType + "_" + count, LABEL_LEVEL + "_" + level.ToString("D3"));
        } catch (Exception) {
        }
    }

    public void ClickAttandanceEvent(long day)
    {
        // 현재 사용자 레벨을 반영한다.
        try {
            if (!IsUse()) {
                return;
            }

            long level = SingletonMonoBehaviour<AppController>.Instance.Level;
            // The day is not padded: day 5 gives the action "day_5".
            GoogleAnalytics.Client.SendEventHit(CATEGORY_ATTENDANCE, "day_" + day, LABEL_LEVEL + "_" + level.ToString("D3"));
        } catch (Exception) {
        }
    }

    /// <summary>
    /// 공유하기를 추적한다.
    /// </summary>
    /// <param name="shareCount">공유 횟수</param>
    public void ClickShare(long shareCount)
    {
        try {
            if (!IsUse()) {
                return;
            }

            long level = SingletonMonoBehaviour<AppController>.Instance.Level;
            // The count is appended unpadded, for example "sharecount_2".
            GoogleAnalytics.Client.SendEventHit(CATEGORY_SHARE, "sharecount_" + shareCount, LABEL_LEVEL + "_" + level.ToString("D3"));
        } catch (Exception) {
        }
    }

    /// <summary>
    /// Builds the action for a shop purchase by comparing itemType with the names of
    /// Global.ItemType values. Rods and reels go through their enchant row to the base item and
    /// produce "+" plus the enchant level plus the localized name plus "_" and the count; enchant
    /// level 3 with count 1 gives "+3", then the name, then "_1". Other types produce only the
    /// name, "_" and the count. Returns an empty string when no branch matches or a lookup returns
    /// null.
    /// </summary>
    private string GetShopBuyItemName(string itemType, long itemIdx, long itemCount)
    {
        string itemName = string.Empty;
        if (itemType == Global.ItemType.rod.ToString()) {
            // For rods, itemIdx is an enchant row index, and the base rod comes from its RodIdx.
            TBRodEnchant _TBRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(itemIdx);
            if (_TBRodEnchant != null) {
                TBRod _TBRod = SingletonMonoBehaviour<TableManager>.Instance.GetRod(_TBRodEnchant.RodIdx);
                if (_TBRod != null) {
                    itemName = "+" + _TBRodEnchant.Level + SingletonMonoBehaviour<TableManager>.Instance.GetString(_TBRod.NameCode, m_logLanguage);
                    string strCount = "_" + itemCount;
                    itemName += strCount;
                }
            }
        } else if (itemType == Global.ItemType.reel.ToString()) {
            TBReelEnchant _TBReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(itemIdx);
            if (_TBReelEnchant != null) {
                TBReel _TBReel = SingletonMonoBehaviour<TableManager>.Instance.GetReel(_TBReelEnchant.ReelIdx);
                if (_TBReel != null) {
                    itemName = "+" + _TBReelEnchant.Level + SingletonMonoBehaviour<TableManager>.Instance.GetString(_TBReel.NameCode, m_logLanguage);
                    string strCount = "_" + itemCount;
                    itemName += strCount;
                }
            }
        } else if (itemType == Global.ItemType.fish_line.ToString()) {
            // Types without enchantment use itemIdx directly as their table key.
            TBFishLine _TBFishLine = SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(itemIdx);
            if (_TBFishLine != null) {
                itemName = SingletonMonoBehaviour<TableManager>.Instance.GetString(_TBFishLine.NameCode, m_logLanguage);
                string strCount = "_" + itemCount;
                itemName += strCount;
            }
        } else if (itemType == Global.ItemType.fish_bait.ToString()) {
            TBFishBait _TBFishBait = SingletonMonoBehaviour<TableManager>.Instance.GetFishBait(itemIdx);
            if (_TBFishBait != null) {
                itemName = SingletonMonoBehaviour<TableManager>.Instance.GetString(_TBFishBait.NameCode, m_logLanguage);
                string strCount = "_" + itemCount;
                itemName += strCount;
            }
        } else if (itemType == Global.ItemType.ground_bait.ToString()) {
            TBGroundBait _TBGroundBait = SingletonMonoBehaviour<TableManager>.Instance.GetGroundBait(itemIdx);
            if (_TBGroundBait != null) {
                itemName = SingletonMonoBehaviour<TableManager>.Instance.GetString(_TBGroundBait.NameCode, m_logLanguage);
                string strCount = "_" + itemCount;
                itemName += strCount;
            }
        } else if (itemType == Global.ItemType.ticket.ToString()) {
            TBTicket _TBTicket = SingletonMonoBehaviour<TableManager>.Instance.GetTicket(itemIdx);
            if (_TBTicket != null) {
                itemName = SingletonMonoBehaviour<TableManager>.Instance.GetString(_TBTicket.NameCode, m_logLanguage);
                string strCount = "_" + itemCount;
                itemName += strCount;
            }
        } else if (itemType == Global.ItemType.boost.ToString()) {
            TBBooster _TBBooster = SingletonMonoBehaviour<TableManager>.Instance.GetBooster(itemIdx);
            if (_TBBooster != null) {
                itemName = SingletonMonoBehaviour<TableManager>.Instance.GetString(_TBBooster.NameCode, m_logLanguage);
                string strCount = "_" + itemCount;
                itemName += strCount;
            }
        }

        return itemName;
    }

    /// <summary>
    /// This method is not wrapped in try, so exceptions from either SDK reach the caller. The
    /// Google item hit always sends quantity 1 and an empty category, and IgaWorks receives only
    /// the SKU.
    /// </summary>
    public void BuyOfficial(string transactionId, string name, string SKU, float price, string currencyCode)
    {
        if (!IsUse()) {
            return;
        }

        // google itemHit
        GoogleAnalytics.Client.SendItemHit(transactionId, name, SKU, price, 1, string.Empty, currencyCode);

        // igaworks buy
        SingletonMonoBehaviour<IgaWorksManager>.Instance.Buy(SKU);
    }

#region DontUse
    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void ChangedTopControllerCallBack(ViewController topController)
    {
    }
#endregion DontUse
}
