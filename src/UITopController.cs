/*
 * Drives the top bar: picks which of the setting, lobby-back and pause buttons is visible, shows
 * hook, gold and cash counts, and fills the level and VIP gauges. Shown values are cached in the
 * m_checkPrev fields. The first UpdateCash or UpdateLevelGauage call seeds that cache and writes
 * the widgets directly. Later calls start coroutines that animate from the cached to the current
 * values, spawn particle effects under the icons or gauge, then store the new values. While
 * enabled, the component registers UpdateCash as the ScheduleManager hook callback, and Update
 * refreshes the hook timer label every frame while hooks are below maximum.
 */
using UnityEngine;
using System.Collections;

public class UITopController : MonoBehaviour
{
    // Root
    public GameObject m_uiRootOption = null;

    // Main
    public GameObject m_uiMain = null;
    /// <summary>
    /// Each SetXTopButton method below activates at most one of these three buttons and deactivates
    /// the others.
    /// </summary>
    public UIButton m_uiSettingButton = null;
    public UIButton m_uiLobbyBackButton = null;
    public UIButton m_uiGamePauseButton = null;
    /// <summary>
    /// Shows the hook count as "current / max".
    /// </summary>
    public UILabel m_uiFishTicketLabel = null;
    public UILabel m_uiGoldLabel = null;
    public UILabel m_uiCashLabel = null;
    /// <summary>
    /// The gold and cash icons are parents for the spawned up-effects; after each currency
    /// animation all of their children are destroyed, including any other child placed under them.
    /// </summary>
    public UISprite m_uiGoldIcon = null;
    public UISprite m_uiCashIcon = null;
    /// <summary>
    /// Prefab spawned under the level gauge while the exp fill animates; removed with all other
    /// gauge children when the animation ends.
    /// </summary>
    public GameObject m_levelGauageEffect = null;
    /// <summary>
    /// Template label cloned under a currency label by coMinusEffect.
    /// </summary>
    public UILabel m_uiMinusEffect = null;
    public GameObject m_goldUpEffect = null;
    /// <summary>
    /// SetCurrencyEffect writes maxParticles on this system just before m_goldUpEffect is cloned.
    /// </summary>
    public ParticleSystem m_goldEffectSystem = null;
    public GameObject m_cashUpEffect = null;
    public ParticleSystem m_cashEffectSystem = null;

    /// <summary>
    /// Values last shown on screen. 0 for level and -1 for the others mean "not yet seeded":
    /// UpdateCash seeds only while gold, cash and hook are all negative, and UpdateLevelGauage
    /// reseeds while level is 0 or VIP level is -1.
    /// </summary>
    [SerializeField]
    private long m_checkPrevLevel = 0;
    [SerializeField]
    private long m_checkPrevVipLevel = -1;
    [SerializeField]
    private long m_checkPrevHook = -1;
    [SerializeField]
    private long m_checkPrevGold = -1;
    [SerializeField]
    private long m_checkPrevCash = -1;
    [SerializeField]
    private long m_checkPrevLevelExp = -1;
    [SerializeField]
    private long m_checkPrevMaxLevelExp = -1;
    /// <summary>
    /// A level-up only leads to the review prompt when the new level is at or below this value.
    /// </summary>
    [SerializeField]
    private long m_reviewLimitLevel = 5;

    // hook time.
    public UILabel m_uiHookTime = null;

    /// <summary>
    /// Gold gain bands for the particle count: up to 1000 is small (10), 1001 to 10000 is normal
    /// (20), 10001 and up is large (30). Because gains are whole numbers, 10001 is the next value
    /// after 10000, so every positive gain falls in one band.
    /// </summary>
    private long m_goldSmall = 1000;
    private long m_goldNormal = 10000;
    private long m_goldMany = 10001;

    /// <summary>
    /// Cash bands, used like the gold ones: up to 22 is small, 23 to 220 is normal, 221 and up is
    /// large.
    /// </summary>
    private long m_cashSmall = 22;
    private long m_cashNormal = 220;
    private long m_cashMany = 221;

    // =============================================================================

    public void SetSettingTopButton()
    {
        m_uiSettingButton.gameObject.SetActive(true);
        m_uiLobbyBackButton.gameObject.SetActive(false);
        m_uiGamePauseButton.gameObject.SetActive(false);
    }

    public void SetLobbyBackTopButton()
    {
        m_uiSettingButton.gameObject.SetActive(false);
        m_uiLobbyBackButton.gameObject.SetActive(true);
        m_uiGamePauseButton.gameObject.SetActive(false);
    }

    public void SetGamePauseTopButton()
    {
        m_uiSettingButton.gameObject.SetActive(false);
        m_uiLobbyBackButton.gameObject.SetActive(false);

        // During a tutorial none of the three top buttons is visible.
        if (SingletonMonoBehaviour<TutorialManager>.Instance.IsCheckTutorial)
        {
            m_uiGamePauseButton.gameObject.SetActive(false);
        }
        else
        {
            m_uiGamePauseButton.gameObject.SetActive(true);
        }
    }

    public void UpdateCash()
    {
        // Uses the same condition as Update, so the timer label is visible exactly when Update
        // keeps its text current.
        if (SingletonMonoBehaviour<AppController>.Instance.Hook < SingletonMonoBehaviour<AppController>.Instance.MaxHook)
        {
            m_uiHookTime.gameObject.SetActive(true);
        }
        else
        {
            m_uiHookTime.gameObject.SetActive(false);
        }

        // First call: the cache is filled and labels are written without animation. After that,
        // every call animates from the cached values.
        if (m_checkPrevGold < 0 && m_checkPrevCash < 0 && m_checkPrevHook < 0)
        {
            m_checkPrevHook = SingletonMonoBehaviour<AppController>.Instance.Hook;
            m_checkPrevGold = SingletonMonoBehaviour<AppController>.Instance.Gold;
            m_checkPrevCash = SingletonMonoBehaviour<AppController>.Instance.Cash;

            m_uiFishTicketLabel.text = SingletonMonoBehaviour<AppController>.Instance.Hook.ToString() + " / " + SingletonMonoBehaviour<AppController>.Instance.MaxHook.ToString();
            m_uiGoldLabel.text = Util.GetComma(SingletonMonoBehaviour<AppController>.Instance.Gold);
            m_uiCashLabel.text = Util.GetComma(SingletonMonoBehaviour<AppController>.Instance.Cash);
        }
        else
        {
            // A new coroutine is started on every call, and an earlier run that is still animating
            // is not stopped.
            StartCoroutine(coShowCurruncy());
        }

    }

    /// <summary>
    /// Snapshots the current hook, gold and cash values and flags the ones that differ from the
    /// cache. It then lerps only those labels, writes the exact values, and stores them as the new
    /// cache.
    /// </summary>
    private IEnumerator coShowCurruncy()
    {
        float loopTimeLimit = 2.0f;
        float speed = 1.5f;
        float timer = 0.0f;

        long tempHook = SingletonMonoBehaviour<AppController>.Instance.Hook;
        long tempGold = SingletonMonoBehaviour<AppController>.Instance.Gold;
        long tempCash = SingletonMonoBehaviour<AppController>.Instance.Cash;

        bool isCheckHook = false;
        bool isCheckGold = false;
        bool isCheckCash = false;

        if (tempHook != m_checkPrevHook)
        {
            isCheckHook = true;
        }

        if (tempGold != m_checkPrevGold)
        {
            isCheckGold = true;
        }

        if (tempCash != m_checkPrevCash)
        {
            isCheckCash = true;
        }

        // Must run before the loop, because it compares against the m_checkPrev values, which are
        // overwritten only when the loop ends.
        SetCurrencyEffect(tempHook, tempGold, tempCash);

        // These stay 0 for a currency that did not change. The equality exit below therefore holds
        // only if such a currency is also 0 (for example, gold unchanged at 500 keeps gold at 0,
        // not 500). Otherwise the loop ends on the timer.
        int hook = 0;
        int gold = 0;
        int cash = 0;

        while (true)
        {
            if (isCheckHook)
            {
                // Lerp clamps t to 0..1. With prev 100, target 300 and timer 0.5, the label shows
                // 200.
                hook = (int)Mathf.Lerp((float)m_checkPrevHook, (float)tempHook, timer);
                m_uiFishTicketLabel.text = hook.ToString() + " / " + SingletonMonoBehaviour<AppController>.Instance.MaxHook.ToString(); ;
            }

            if (isCheckGold)
            {
                gold = (int)Mathf.Lerp((float)m_checkPrevGold, (float)tempGold, timer);
                m_uiGoldLabel.text = Util.GetComma(gold);
            }

            if (isCheckCash)
            {
                cash = (int)Mathf.Lerp((float)m_checkPrevCash, (float)tempCash, timer);
                m_uiCashLabel.text = Util.GetComma(cash);
            }

            // Timer grows by 1.5 per second, so t reaches 1 after about 0.67 s and passes
            // loopTimeLimit 2.0 after about 1.33 s.
            timer += Time.deltaTime * speed;

            // The final write uses the snapshot values, so the labels end exact even if a float
            // lerp or int cast came out slightly off.
            if ((hook == (int)tempHook && gold == (int)tempGold && cash == (int)tempCash) || timer > loopTimeLimit)
            {
                m_uiFishTicketLabel.text = tempHook.ToString() + " / " + SingletonMonoBehaviour<AppController>.Instance.MaxHook.ToString();
                m_uiGoldLabel.text = Util.GetComma(tempGold);
                m_uiCashLabel.text = Util.GetComma(tempCash);

                m_checkPrevHook = tempHook;
                m_checkPrevGold = tempGold;
                m_checkPrevCash = tempCash;

                break;
            }
            // Waits at least until the next frame, whatever the frame rate.
            yield return new WaitForSeconds(0.01f);
        }

        // Gives the spawned effects half a second to play before every child of both icons is
        // removed.
        yield return new WaitForSeconds(0.5f);

        Util.DestroyChildAll(m_uiGoldIcon.transform);
        Util.DestroyChildAll(m_uiCashIcon.transform);
        yield return null;
    }

    /// <summary>
    /// Only increases get a sound and an effect; a decrease in gold or cash, and any hook change,
    /// does nothing here. Example: gold going from 5000 to 6200 is a gain of 1200, which falls in
    /// the normal band and gives 20 particles.
    /// </summary>
    private void SetCurrencyEffect(long currentHook, long currentGold, long currentCash)
    {
        GameObject goldEffect = null;
        GameObject cashEffect = null;

        long goldResult = currentGold - m_checkPrevGold;
        long cashResult = currentCash - m_checkPrevCash;


        if (m_checkPrevGold < currentGold)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("exp_or_gold");

            // fish gold effect setScale or setParticles.
            if (goldResult <= m_goldSmall)
            {
                // small
                m_goldEffectSystem.maxParticles = 10;
            }
            else if (goldResult > m_goldSmall && goldResult <= m_goldNormal)
            {
                // normal
                m_goldEffectSystem.maxParticles = 20;
            }
            else if(goldResult >= m_goldMany)
            {
                // large
                m_goldEffectSystem.maxParticles = 30;
            }

            // Clones the effect prefab under the gold icon, rotates it -90 degrees on X and
            // offsets it 20 units down.
            goldEffect = NGUITools.AddChild(m_uiGoldIcon.gameObject, m_goldUpEffect);
            goldEffect.transform.localEulerAngles = new Vector3(-90.0f, 0.0f, 0.0f);
            goldEffect.transform.localPosition = new Vector3(0.0f, -20.0f, 0.0f);

            // Sets the render queue 250 above the icon's material, so the particles draw over the
            // NGUI widget.
            goldEffect.AddComponent<SimpleMaterialRenderQueue>();
            SimpleMaterialRenderQueue effectSA = goldEffect.GetComponent<SimpleMaterialRenderQueue>();
            effectSA.renderQueue = m_uiGoldIcon.material.renderQueue + 250;

        }
        else if (m_checkPrevGold > currentGold)
        {
        }

        if (m_checkPrevCash < currentCash)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("exp_or_gold");

            // Example: a cash gain of 22 is small, 23 is normal and 221 is large.
            if (cashResult <= m_cashSmall)
            {
                // small
                m_cashEffectSystem.maxParticles = 10;
            }
            else if (cashResult > m_cashSmall && cashResult <= m_cashNormal)
            {
                // normal
                m_cashEffectSystem.maxParticles = 20;
            }
            else if(cashResult >= m_cashMany)
            {
                // large
                m_cashEffectSystem.maxParticles = 30;
            }

            cashEffect = NGUITools.AddChild(m_uiCashIcon.gameObject, m_cashUpEffect);
            cashEffect.transform.localEulerAngles = new Vector3(-90.0f, 0.0f, 0.0f);
            cashEffect.transform.localPosition = new Vector3(0.0f, -20.0f, 0.0f);

            cashEffect.AddComponent<SimpleMaterialRenderQueue>();
            SimpleMaterialRenderQueue effectSA = cashEffect.GetComponent<SimpleMaterialRenderQueue>();
            effectSA.renderQueue = m_uiCashIcon.material.renderQueue + 250;
        }
        else if (m_checkPrevCash > currentCash)
        {
        }

        if(m_checkPrevHook > currentHook)
        {
        }
        
    }

    /// <summary>
    /// Clones the minus label under the label of the given currency and shows value on it. It
    /// slides the clone down and fades it, then after 0.5 s destroys every child of that label.
    /// </summary>
    private IEnumerator coMinusEffect(Global.CurrencyType currencyType, long value)
    {
        GameObject minusEffectObject = null;
        GameObject minusRootObject = null;

        if (currencyType == Global.CurrencyType.gold)
        {
            minusEffectObject = NGUITools.AddChild(m_uiGoldLabel.gameObject, m_uiMinusEffect.gameObject);
            minusRootObject = m_uiGoldLabel.gameObject;
        }
        else if (currencyType == Global.CurrencyType.cash)
        {
            minusEffectObject = NGUITools.AddChild(m_uiCashLabel.gameObject, m_uiMinusEffect.gameObject);
            minusRootObject = m_uiCashLabel.gameObject;
        }
        else if (currencyType == Global.CurrencyType.hook)
        {
            minusEffectObject = NGUITools.AddChild(m_uiFishTicketLabel.gameObject, m_uiMinusEffect.gameObject);
            minusRootObject = m_uiFishTicketLabel.gameObject;
        }

        UILabel minusLabel = minusEffectObject.GetComponent<UILabel>();
        minusLabel.text = value.ToString();

        // The target passed to Begin is replaced at once, so the clone slides to 35 units below
        // its parent's origin over 0.7 s.
        TweenPosition tweenPosition = TweenPosition.Begin(minusEffectObject, 0.7f, Vector3.zero);
        tweenPosition.to = new Vector3(0.0f, -35.0f, 0.0f);

        // Fades toward alpha 0.1 over 0.3 s, starting after 0.1 s.
        TweenAlpha tweenAlpha = TweenAlpha.Begin(minusEffectObject, 0.3f, 1.0f);
        tweenAlpha.to = 0.1f;
        tweenAlpha.delay = 0.1f;

        // The children are destroyed at 0.5 s, before the 0.7 s slide finishes.
        yield return new WaitForSeconds(0.5f);

        if (minusRootObject != null)
        {
            Util.DestroyChildAll(minusRootObject.transform);
        }
    }

    /// <summary>
    /// All widgets are optional. The first call seeds the cached level, VIP level, exp and max exp,
    /// fills the gauge directly and sets MaxAutoCount from the VIP table. Later calls set the level
    /// text and hand the gauge animation to coShowLevelUp. The VIP widgets are set directly on
    /// every call, without animation.
    /// </summary>
    public void UpdateLevelGauage(
        UILabel level = null,
        UISprite gauage = null,
        UILabel gauagePercent = null,
        UILabel vipLevel = null,
        UISprite vipGauage = null,
        UILabel vipGauagePercent = null)
    {
        if (m_checkPrevLevel == 0 || m_checkPrevVipLevel == -1)
        {
            m_checkPrevLevel = SingletonMonoBehaviour<AppController>.Instance.Level;
            m_checkPrevVipLevel = SingletonMonoBehaviour<AppController>.Instance.VipLevel;

            m_checkPrevLevelExp = SingletonMonoBehaviour<AppController>.Instance.Exp;
            m_checkPrevMaxLevelExp = SingletonMonoBehaviour<AppController>.Instance.MaxExp;

            if (level != null && gauage != null && gauagePercent != null)
            {
                level.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_level_text") + SingletonMonoBehaviour<AppController>.Instance.Level.ToString();
                gauage.fillAmount = (float)SingletonMonoBehaviour<AppController>.Instance.Exp / (float)SingletonMonoBehaviour<AppController>.Instance.MaxExp;
                // Truncates to one decimal: a fillAmount of 0.4567 gives floor(456.7) = 456, then
                // 456 / 10 = 45.6, followed by the percent string.
                gauagePercent.text = ((Mathf.Floor((gauage.fillAmount * 1000)) / 10)).ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("system_font_percent");
            }

            TBVip tbVip = SingletonMonoBehaviour<TableManager>.Instance.GetVip(m_checkPrevVipLevel);
            if(tbVip != null)
            {
                SingletonMonoBehaviour<AppController>.Instance.MaxAutoCount = tbVip.AutoCount;
            }

        }
        else
        {
            // Only level and gauge are checked here; coShowLevelUp needs gauagePercent too
            // whenever it animates the gauge.
            if (level != null && gauage != null)
            {
                level.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_level_text") + SingletonMonoBehaviour<AppController>.Instance.Level.ToString();
            }

            StartCoroutine(coShowLevelUp(gauage, gauagePercent));
        }

        if (vipLevel != null && vipGauage != null && vipGauagePercent != null)
        {
            vipLevel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_vip_text") + " " + SingletonMonoBehaviour<AppController>.Instance.VipLevel.ToString();
            vipGauage.fillAmount = (float)SingletonMonoBehaviour<AppController>.Instance.VipExp / (float)SingletonMonoBehaviour<AppController>.Instance.VipMaxExp;
            vipGauagePercent.text = ((Mathf.Floor((vipGauage.fillAmount * 1000)) / 10)).ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("system_font_percent");
        }
    }

    /// <summary>
    /// Handles the level-up toast, the optional review prompt and the VIP upgrade, then animates
    /// the exp gauge from the cached exp to the current exp.
    /// </summary>
    private IEnumerator coShowLevelUp(UISprite gauage = null, UILabel gauagePercent = null)
    {
        bool isCheckLevelUp = false;
        float levelupWaitTime = 1.5f;

        // Only a rise in level counts. The cache is updated here, before the review prompt reads
        // it.
        if (m_checkPrevLevel < SingletonMonoBehaviour<AppController>.Instance.Level)
        {
            isCheckLevelUp = true;
            m_checkPrevLevel = SingletonMonoBehaviour<AppController>.Instance.Level;

            string tempMessage = SingletonMonoBehaviour<TableManager>.Instance.GetString("level_up_text_01");
            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(
                tempMessage,
                Global.ToastType.level_up,
                levelupWaitTime);
        }

        // review.
        if(isCheckLevelUp == true && SingletonMonoBehaviour<AppController>.Instance.Level <= m_reviewLimitLevel)
        {
            // Waits for the toast to finish, so the review prompt appears only after it.
            yield return new WaitForSeconds(levelupWaitTime);

            ShowReview();
        }

        // On a VIP level rise, the cached VIP level is updated, MaxAutoCount is taken from the VIP
        // table entry if one exists, and SetUserItemBoosterCount(2) is called.
        if (m_checkPrevVipLevel < SingletonMonoBehaviour<AppController>.Instance.VipLevel)
        {
            m_checkPrevVipLevel = SingletonMonoBehaviour<AppController>.Instance.VipLevel;
            var tbVip = SingletonMonoBehaviour<TableManager>.Instance.GetVip(m_checkPrevVipLevel);
            if(tbVip != null)
            {
                SingletonMonoBehaviour<AppController>.Instance.MaxAutoCount = tbVip.AutoCount;
            }
            SingletonMonoBehaviour<AppController>.Instance.SetUserItemBoosterCount(2);
        }

        long tempPrevExp = m_checkPrevLevelExp;
        long tempExp = SingletonMonoBehaviour<AppController>.Instance.Exp;
        long tempMaxExp = SingletonMonoBehaviour<AppController>.Instance.MaxExp;

        // The effect and the animation run only when exp changed and a gauge was passed;
        // gauagePercent is written inside the loop.
        if (gauage != null && tempPrevExp != tempExp)
        {
            GameObject effectG = NGUITools.AddChild(gauage.gameObject, m_levelGauageEffect);
            effectG.transform.localEulerAngles = new Vector3(-90.0f, 0.0f, 0.0f);
            effectG.AddComponent<SimpleMaterialRenderQueue>();
            SimpleMaterialRenderQueue effectSA = effectG.GetComponent<SimpleMaterialRenderQueue>();
            effectSA.renderQueue = gauage.material.renderQueue + 250;

            float loopTimeLimit = 2.0f;
            float speed = 1.5f;
            float timer = 0.0f;

            float tempPrevFillAmount = 0.0f;
            float tempCurrentFillAmount = 0.0f;

            // Without a level-up, both ends use the current MaxExp. With a level-up, the first
            // phase runs from the old ratio (old exp / old max) to full. Example: 80/100, then
            // level up with 30/200, animates 0.8 to 1.0 and then 0 to 0.15.
            if (!isCheckLevelUp)
            {
                tempPrevFillAmount = (float)m_checkPrevLevelExp / (float)SingletonMonoBehaviour<AppController>.Instance.MaxExp;
                tempCurrentFillAmount = (float)tempExp / (float)SingletonMonoBehaviour<AppController>.Instance.MaxExp;
            }
            else
            {
                tempPrevFillAmount = (float)m_checkPrevLevelExp / (float)m_checkPrevMaxLevelExp;
                tempCurrentFillAmount = 1.0f;
            }

            while (true)
            {
                float fillAmount = Mathf.Lerp(tempPrevFillAmount, tempCurrentFillAmount, timer);

                // 화면 표시
                gauage.fillAmount = fillAmount;
                gauagePercent.text = ((Mathf.Floor((gauage.fillAmount * 1000)) / 10)).ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("system_font_percent");

                timer += Time.deltaTime * speed;

                // 표시하고자 하는 숫자와 같거나, loopTimeLimit를 넘기면 화면 표시 종료
                if (tempPrevFillAmount == tempCurrentFillAmount || timer > loopTimeLimit)
                {
                    if (!isCheckLevelUp)
                    {
                        gauage.fillAmount = tempCurrentFillAmount;

                        m_checkPrevLevelExp = tempExp;
                        m_checkPrevMaxLevelExp = tempMaxExp;
                        break;
                    }
                    else
                    {
                        // LevelUp.
                        isCheckLevelUp = false;
                        // The second phase restarts the timer and fills from 0 to the new ratio. A
                        // gain of several levels at once still shows a single fill to full.
                        m_checkPrevLevelExp = tempExp;
                        m_checkPrevMaxLevelExp = tempMaxExp;

                        timer = 0.0f;

                        tempPrevFillAmount = 0.0f;
                        tempCurrentFillAmount = (float)tempExp / (float)SingletonMonoBehaviour<AppController>.Instance.MaxExp;
                    }
                }
                yield return new WaitForSeconds(0.01f);
            }

            // Half a second later the spawned effect is removed, along with every other child of
            // the gauge.
            yield return new WaitForSeconds(0.5f);

            Util.DestroyChildAll(gauage.transform);
        }

        yield return null;
    }

    // Review.
    private void ShowReview()
    {
        // Only accepting sets the flag; cancelling leaves it at 0, so the prompt can show again on
        // the next qualifying level-up.
        int isTry = PlayerPrefs.GetInt("review", 0);
        if(isTry == 1)
        {
            return;
        }

        string title = SingletonMonoBehaviour<TableManager>.Instance.GetString("review_text_01");
        // m_checkPrevLevel already holds the new level here, because coShowLevelUp updates it
        // before calling this.
        string message = SingletonMonoBehaviour<TableManager>.Instance.GetString("review_text_02", m_checkPrevLevel);
        UIMessageBoxController.DelegateOk delegateOk = () => {

            // review complete setting.
            PlayerPrefs.SetInt("review", 1);
            // Saves at once so the flag persists even if the app is closed when the store URL
            // opens.
            PlayerPrefs.Save();

            string url = SingletonMonoBehaviour<AppController>.Instance.StoreUrl;
            Application.OpenURL(url); return;
        };
        UIMessageBoxController.DelegateCancel delegateCancel = () => { return; };

        SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(
            title,
            message,
            delegateOk,
            delegateCancel,
            Global.MessageBoxType.message_default);
    }

    public void OnLobbyBackClick()
    {
        // Removes the topmost view controller, if there is one.
        ViewController topSub = SingletonMonoBehaviour<ViewControllerManager>.Instance.GetTopViewController();
        if (topSub != null)
        {
            SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(topSub);
        }
    }

    public void OnHookPlusClick()
    {
        // Each plus button opens its panel by prefab name through ViewControllerManager.
        SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIHookStore)");
    }

    public void OnGoldPlusClick()
    {
        SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIGoldStore)");
    }

    public void OnCashPlusClick()
    {
        SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UICashStore)");
    }

    public void OnSettingClick()
    {
        SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIOptionPopup)");
    }

    public void OnGamePauseClick()
    {
        // game sub.
        ViewController topSub = SingletonMonoBehaviour<ViewControllerManager>.Instance.GetBackRootViewController();
        // Dispatches on the runtime type name string; any other root type is ignored.
        if(topSub.GetType().ToString() == "GameRootViewController")
        {
            GameRootViewController gameRoot = (GameRootViewController)topSub;
            if (gameRoot != null)
            {
                gameRoot.OnGameRootViewPauseClick();
            }
        }
        else if(topSub.GetType().ToString() == "PvpGameRootViewController")
        {
            PvpGameRootViewController pvpGameRoot = (PvpGameRootViewController)topSub;
            if( pvpGameRoot != null)
            {
                pvpGameRoot.OnPvpGameRootViewPauseClick();
            }
        }
    }

    public void Show(bool enable)
    {
        // Needs a TweenPosition on m_uiMain: playing it forward shows the bar and playing it
        // reverse hides it.
        TweenPosition tweenPositionMain = m_uiMain.GetComponent<TweenPosition>();

        if (enable)
        {
            tweenPositionMain.PlayForward();
        }
        else
        {
            tweenPositionMain.PlayReverse();
        }
    }

    // =============================================================================
    // Event Listener.
    private void OnEnable()
    {
        // updateCash.
        SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateHookCallBack = UpdateCash;
    }

    /// <summary>
    /// Clears the hook callback that OnEnable set. It sets null whatever callback is registered at
    /// that moment.
    /// </summary>
    private void OnDisable()
    {
        SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateHookCallBack = null;
    }


    // =============================================================================
    void Update()
    {
        if (SingletonMonoBehaviour<AppController>.Instance.Hook < SingletonMonoBehaviour<AppController>.Instance.MaxHook)
        {
            // HookTimer is cast to int before being formatted as minutes, so fractional seconds
            // are dropped.
            m_uiHookTime.text = Util.GetFormatTimeMin((int)SingletonMonoBehaviour<ScheduleManager>.Instance.HookTimer);
        }
    }
}
