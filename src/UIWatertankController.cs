/*
 * Shows the player's aquariums as a scrolling grid and sends the extend, change-main and buy
 * requests to the server. CreateContents asks the server for the aquarium list unless a one-shot
 * skip flag is set. AquariumsCallback copies the reply's "aquariums" and "max_fish" arrays into
 * two lists, then rebuilds the grid: first one card per owned aquarium, then one card per table
 * aquarium not yet owned. Each card carries a runtime-added UIWatertankData, and the shared click
 * handlers find it through UIButton.current. Each handler asks for confirmation in a message box
 * before sending a packet, and any cancel sets m_isCheckCreateContents so the next CreateContents
 * call skips one fetch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Brateto.Network;

public class UIWatertankController : ViewController 
{
    public UILabel m_uiWatertankTitle;
    public GameObject m_waterTankOpenPrefab;
    public GameObject m_waterTankClosePrefab;

    public UIPanel m_uiWaterTankPanel;
    public UIGrid m_uiWaterTankGrid;
    /// <summary>
    /// One dictionary per owned aquarium, in reply order. The keys read later are idx,
    /// aquarium_idx, scale, cur_scale and is_master. The list is cleared and refilled on each
    /// successful fetch.
    /// </summary>
    List<IDictionary> m_aquariumDic = new List<IDictionary>();
    /// <summary>
    /// Entries from the reply's max_fish array. Only user_aquarium_idx is read, and an owned card
    /// whose idx matches any entry shows the New sprite.
    /// </summary>
    List<IDictionary> m_maxFishDic = new List<IDictionary>();

    /// <summary>
    /// True only until the first grid build. That build calls ResetPosition on the scroll view, and
    /// every later build calls SetDragAmount(0, 0, false) instead.
    /// </summary>
    bool m_isCheckResetPosition = true;

    /// <summary>
    /// Holds the card data read by the most recent click handler and is overwritten on every click.
    /// </summary>
    UIWatertankData m_uiWatertankData;

    /// <summary>
    /// One-shot skip flag. While it is false, the next CreateContents returns without fetching and
    /// sets it back to true, so exactly one fetch is skipped. Cancel and limit dialogs set it to
    /// false.
    /// </summary>
    public bool m_isCheckCreateContents = true;

    void Start()
    {
        // Only the title text and background music are set here; the grid stays empty until
        // CreateContents gets a successful reply.
        m_uiWatertankTitle.text = TableManager.Instance.GetString("aqua_ui_name_01");

        SoundManager.Instance.PlayBGM("bgm_watertank");
    }

    public override void CreateContents()
    {
        // For example, after a cancelled dialog the first CreateContents call returns here and the
        // second call fetches again.
        if (m_isCheckCreateContents == false)
        {
            m_isCheckCreateContents = true;
            return;
        }

        // Sends the user index and admit code; the reply is handled by AquariumsCallback.
        Packet.Aquariums(AppController.Instance.UIdx, AppController.Instance.AdmitCode, AquariumsCallback);
    }

    void AquariumsCallback(IDictionary json)
    {
        // The code value must be boxed as a long, because unboxing with this cast accepts no other
        // numeric type.
        long returnCode = (long)json["code"];

        if (returnCode == (long)ReturnCode.codeSuccess)
        {
            // Order matters: both lists must be filled before SetAquariumsList reads them, and
            // AppController receives the reply only after the grid is built.
            SetAquariumsData(json);
            SetAquariumsList();

            AppController.Instance.RecvAquariums(json);
        }
        else
        {
            AppController.Instance.DefaultErrorHandler(json);
        }
    }

    //--- 슬롯 추가
    public void OnAddSlotClick()
    {
        // Walks up from the clicked button to the card root that got UIWatertankData in
        // SetAquariumsList. If no such component is found, the click does nothing.
        UIWatertankData data = UIButton.current.GetComponentInParent<UIWatertankData>();
        m_uiWatertankData = data;

        if (m_uiWatertankData != null)
        {
            long userAquariumIdx = m_uiWatertankData.m_userAquariumIdx;
            long aquariumIdx = m_uiWatertankData.m_aquariumIdx;
            long scale = m_uiWatertankData.m_scale;

            // These defaults remain when the table has no row, and an empty price type or zero
            // price makes CheckAquaiumExtend return false without any dialog.
            string priceType = string.Empty;
            long price = 0;
            long maxScale = 0;

            TBAquarium uiWatertankInfo = TableManager.Instance.GetAquarium(aquariumIdx);

            if (uiWatertankInfo != null)
            {
                priceType = uiWatertankInfo.AddPriceType;
                price = uiWatertankInfo.AddPrice;
                maxScale = uiWatertankInfo.MaxScale;
            }

            // The card's current scale goes into the maxScale parameter and the table's MaxScale
            // into maxScaleTable. For example, scale 10 with MaxScale 10 shows the limit dialog
            // and returns false.
            bool isCheck = CheckAquaiumExtend(priceType, price, scale, maxScale);

            if (isCheck == true)
            {
                // OK sends the extend request for the user aquarium index captured above. Cancel
                // sets the skip flag.
                UIMessageBoxController.DelegateOk objDelegateOk = delegate()
                {
                    Packet.AquariumExtend(AppController.Instance.UIdx, AppController.Instance.AdmitCode, userAquariumIdx, AquariumExtendCallBack);
                };

                UIMessageBoxController.DelegateCancel objDelegateCancel = delegate()
                {
                    m_isCheckCreateContents = false;
                };

                // For a price type other than "g" or "c", moneyType stays empty, so the message
                // ends with two newlines and no price.
                string moneyType = string.Empty;

                if (priceType == "g")
                {
                    moneyType = TableManager.Instance.GetString("name_item_currency_gold") + " " + price.ToString();
                }
                else if (priceType == "c")
                {
                    moneyType = TableManager.Instance.GetString("name_item_currency_cash") + " " + price.ToString();
                }

                string title = TableManager.Instance.GetString("aqua_ui_text_03");
                string message = TableManager.Instance.GetString("aqua_ui_text_05") + "\n\n" + moneyType;

                ViewControllerManager.Instance.ShowMessageBox(title, message, objDelegateOk, objDelegateCancel, Global.MessageBoxType.message_default);
            }
        }
    }

    void AquariumExtendCallBack(IDictionary json)
    {
        long returnCode = (long)json["code"];

        if (returnCode == (long)ReturnCode.codeSuccess)
        {
            // On success AppController records the reply, the cash display refreshes and a toast
            // appears. The grid is not rebuilt by this callback.
            AppController.Instance.RecvAquariumExtend(json);
            ViewControllerManager.Instance.UpdateCash();

            string message = TableManager.Instance.GetString("aqua_ui_text_06");

            ViewControllerManager.Instance.ShowToast(message, Global.ToastType.toast_default);
        }
        else
        {
            AppController.Instance.DefaultErrorHandler(json);
        }
    }


    //--- 수족관 키우기 체크
    bool CheckAquaiumExtend(string priceType, long price, long maxScale, long maxScaleTable)
    {
        string title = TableManager.Instance.GetString("aqua_ui_text_03");
        string message = string.Empty;

        //테이블에 값이 없으면..
        if (priceType == string.Empty || price <= 0 || maxScaleTable <= 0)
        {
            return false;
        }

        //제한 스케일 체크
        if (maxScale >= maxScaleTable)
        {
            UIMessageBoxController.DelegateOk objDelegateOk = delegate()
            {
                m_isCheckCreateContents = false;
            };

            message = TableManager.Instance.GetString("aqua_ui_text_07");

            ViewControllerManager.Instance.ShowMessageBox(title, message, objDelegateOk, null, Global.MessageBoxType.message_default);

            return false;
        }

        //수족관 자금 체크
        if (priceType == "g" && AppController.Instance.Gold < price)
        {
            string payType = TableManager.Instance.GetString("name_item_currency_gold");
            message = TableManager.Instance.GetString("system_message_emety", payType) + "\n\n" + TableManager.Instance.GetString("system_message_qucikgoing");

            UIMessageBoxController.DelegateOk delegateOk = delegate()
            {
                ViewControllerManager.Instance.CreateViewController("Panel(UIGoldStore)", null, null);
                ViewControllerManager.Instance.IsCheckDontCreateContents = true;
            };

            UIMessageBoxController.DelegateCancel delegateCancel = delegate()
            {
                m_isCheckCreateContents = false;
            };

            ViewControllerManager.Instance.ShowMessageBox(title, message, delegateOk, delegateCancel, Global.MessageBoxType.message_ads_gold);

            return false;
        }
        else if (priceType == "c" && AppController.Instance.Cash < price)
        {
            string payType = TableManager.Instance.GetString("name_item_currency_cash");
            message = TableManager.Instance.GetString("system_message_emety", payType) + "\n\n" + TableManager.Instance.GetString("system_message_qucikgoing");

            UIMessageBoxController.DelegateOk delegateOk = delegate()
            {
                ViewControllerManager.Instance.CreateViewController("Panel(UICashStore)", null, null);
                ViewControllerManager.Instance.IsCheckDontCreateContents = true;
            };

            UIMessageBoxController.DelegateCancel delegateCancel = delegate()
            {
                m_isCheckCreateContents = false;
            };

            ViewControllerManager.Instance.ShowMessageBox(title, message, delegateOk, delegateCancel, Global.MessageBoxType.message_default);

            return false;
        }

        // Any price type other than "g" or "c" gets here with no balance check.
        return true;
    }


    //--- 메인 수족관 변경
    public void OnMainCheckClick()
    {
        // Finds the card root the same way as OnAddSlotClick.
        UIWatertankData data = UIButton.current.GetComponentInParent<UIWatertankData>();
        m_uiWatertankData = data;

        if (m_uiWatertankData != null)
        {
            long userAquariumIdx = m_uiWatertankData.m_userAquariumIdx;

            string title = TableManager.Instance.GetString("lobby_menu_main_aqua");
            string message = string.Empty;

            // No pre-check runs here. The current main card already has this button disabled in
            // SetAquariumsList, so it cannot start this request.
            UIMessageBoxController.DelegateOk objDelegateOk = delegate()
            {
                Packet.AquariumChangeMain(AppController.Instance.UIdx, AppController.Instance.AdmitCode, userAquariumIdx, AquariumChangeMainCallBack);
            };

            UIMessageBoxController.DelegateCancel objDelegateCancel = delegate()
            {
                m_isCheckCreateContents = false;
            };

            message = TableManager.Instance.GetString("aqua_ui_text_08");

            ViewControllerManager.Instance.ShowMessageBox(title, message, objDelegateOk, objDelegateCancel, Global.MessageBoxType.message_default);
        }
    }

    void AquariumChangeMainCallBack(IDictionary json)
    {
        long returnCode = (long)json["code"];

        if (returnCode == (long)ReturnCode.codeSuccess)
        {
            // As with extend, the reply goes to AppController and cash refreshes, but the grid is
            // not rebuilt here.
            AppController.Instance.RecvAquariumChangeMain(json);
            ViewControllerManager.Instance.UpdateCash();
        }
        else
        {
            AppController.Instance.DefaultErrorHandler(json);
        }
    }


    //--- 수족관 구매
    public void OnWaterTankBuyClick()
    {
        // Uses GetComponent, not GetComponentInParent, because the buy handler is bound to the
        // UIButton on the closed card's root, which is also where UIWatertankData is added.
        UIWatertankData data = UIButton.current.GetComponent<UIWatertankData>();
        m_uiWatertankData = data;

        if (m_uiWatertankData != null)
        {
            long aquariumIdx = m_uiWatertankData.m_aquariumIdx;

            string title = TableManager.Instance.GetString("aqua_ui_text_04");

            string message = string.Empty;
            string moneyType = string.Empty;

            TBAquarium uiWatertankInfo = TableManager.Instance.GetAquarium(aquariumIdx);

            // With no table row for the index, the click does nothing.
            if (uiWatertankInfo != null)
            {
                // moneyType is built before the balance check so the confirmation text shows the
                // price. Example: Price 500 with Gold 300 opens the shortage dialog and returns
                // before any confirmation.
                if (uiWatertankInfo.PriceType == "g")
                {
                    moneyType = TableManager.Instance.GetString("name_item_currency_gold") + " " + uiWatertankInfo.Price.ToString();

                    if (AppController.Instance.Gold < uiWatertankInfo.Price)
                    {
                        string payType = TableManager.Instance.GetString("name_item_currency_gold");
                        message = TableManager.Instance.GetString("system_message_emety", payType) + "\n\n" + TableManager.Instance.GetString("system_message_qucikgoing");

                        UIMessageBoxController.DelegateOk delegateOk = delegate()
                        {
                            ViewControllerManager.Instance.CreateViewController("Panel(UIGoldStore)", null, null);
                            ViewControllerManager.Instance.IsCheckDontCreateContents = true;
                        };

                        UIMessageBoxController.DelegateCancel delegateCancel = delegate()
                        {
                            m_isCheckCreateContents = false;
                        };

                        ViewControllerManager.Instance.ShowMessageBox(title, message, delegateOk, delegateCancel, Global.MessageBoxType.message_ads_gold);

                        return;
                    }
                }
                else if (uiWatertankInfo.PriceType == "c")
                {
                    moneyType = TableManager.Instance.GetString("name_item_currency_cash") + " " + uiWatertankInfo.Price.ToString();

                    if (AppController.Instance.Cash < uiWatertankInfo.Price)
                    {
                        string payType = TableManager.Instance.GetString("name_item_currency_cash");
                        message = TableManager.Instance.GetString("system_message_emety", payType) + "\n\n" + TableManager.Instance.GetString("system_message_qucikgoing");

                        UIMessageBoxController.DelegateOk delegateOk = delegate()
                        {
                            ViewControllerManager.Instance.CreateViewController("Panel(UICashStore)", null, null);
                            ViewControllerManager.Instance.IsCheckDontCreateContents = true;
                        };

                        UIMessageBoxController.DelegateCancel delegateCancel = delegate()
                        {
                            m_isCheckCreateContents = false;
                        };

                        ViewControllerManager.Instance.ShowMessageBox(title, message, delegateOk, delegateCancel, Global.MessageBoxType.message_default);

                        return;
                    }
                }

                // Reached when a "g" or "c" price is covered by the balance, or for any other
                // price type with an empty moneyType.
                UIMessageBoxController.DelegateOk objDelegateOk = delegate()
                {
                    // Buying sends the table aquarium index, while extend and change-main send the
                    // user aquarium index.
                    Packet.AquariumBuy(AppController.Instance.UIdx, AppController.Instance.AdmitCode, aquariumIdx, AquariumBuyCallBack);
                };

                UIMessageBoxController.DelegateCancel objDelegateCancel = delegate()
                {
                    m_isCheckCreateContents = false;
                };

                message = TableManager.Instance.GetString("store_button_01_popup_01") + "\n\n" + moneyType;

                ViewControllerManager.Instance.ShowMessageBox(title, message, objDelegateOk, objDelegateCancel, Global.MessageBoxType.message_default);
            }
        }
    }

    void AquariumBuyCallBack(IDictionary json)
    {
        long returnCode = (long)json["code"];

        if (returnCode == (long)ReturnCode.codeSuccess)
        {
            // Records the purchase in AppController, refreshes cash and shows a toast, without
            // rebuilding the grid.
            AppController.Instance.RecvAquariumBuy(json);
            ViewControllerManager.Instance.UpdateCash();

            string message = TableManager.Instance.GetString("ingame_item_repair_02");

            ViewControllerManager.Instance.ShowToast(message, Global.ToastType.toast_default);
        }
        else
        {
            AppController.Instance.DefaultErrorHandler(json);
        }
    }

    //--- 수족관 방문
    public void OnEnterAquaiumClick()
    {
        // Same card-root lookup as the other owned-card handlers.
        UIWatertankData data = UIButton.current.GetComponentInParent<UIWatertankData>();
        m_uiWatertankData = data;

        if (m_uiWatertankData != null)
        {
            Dictionary<string, System.Object> aquariuminfo = new Dictionary<string, System.Object>();
            // The card's UIWatertankData component is passed to the enter panel under
            // "watertank_data".
            aquariuminfo.Add("watertank_data", m_uiWatertankData);

            ViewControllerManager.Instance.CreateViewController("Panel(UIWaterTankEnter)", aquariuminfo, null);
        }
    }
    
    void SetAquariumsData(IDictionary dic)
    {
        // Each element is cast to IDictionary as it is stored.
        IList aquariumsList = (IList)dic["aquariums"];

        // Clearing first keeps entries from an earlier fetch from mixing into the new grid.
        m_aquariumDic.Clear();

        if (aquariumsList.Count > 0)
        {
            for (int i = 0; i < aquariumsList.Count; i++)
            {
                IDictionary userAquariumDic = (IDictionary)aquariumsList[i];

                m_aquariumDic.Add(userAquariumDic);
            }
        }

        IList maxFishList = (IList)dic["max_fish"];

        m_maxFishDic.Clear();

        if (maxFishList.Count > 0)
        {
            for (int i = 0; i < maxFishList.Count; i++)
            {
                IDictionary maxFishDic = (IDictionary)maxFishList[i];

                m_maxFishDic.Add(maxFishDic);
            }
        }
    }

    void SetAquariumsList()
    {
        // Both owned and buy cards are destroyed and recreated on every rebuild.
        Util.DestroyChildAll(m_uiWaterTankGrid.transform);

        for (int i = 0; i < m_aquariumDic.Count; i++)
        {
            IDictionary aquariumDic = m_aquariumDic[i];

            long userAquariumIdx = (long)aquariumDic["idx"];
            long aquariumIdx = (long)aquariumDic["aquarium_idx"];
            long scale = (long)aquariumDic["scale"];
            long curScale = (long)aquariumDic["cur_scale"];
            // is_master is a string, and only "y" marks the main aquarium.
            string isMaster = (string)aquariumDic["is_master"];

            // Child widgets are found by name strings, so these names must match the open prefab's
            // hierarchy.
            GameObject aquariumList = NGUITools.AddChild(m_uiWaterTankGrid.gameObject, m_waterTankOpenPrefab);
            UILabel mainText = aquariumList.GetComponentInChildren<UILabel>("Label(Main)");
            UILabel enterText = aquariumList.GetComponentInChildren<UILabel>("Label(Enter)");
            UILabel fishCurCount = aquariumList.GetComponentInChildren<UILabel>("Label(FishCount)");
            UILabel fishMaxCount = aquariumList.GetComponentInChildren<UILabel>("Label(FishMaxCount)");
            UISprite mainCheck = aquariumList.GetComponentInChildren<UISprite>("Sprite(MainCheck)");
            UISprite newIcon = aquariumList.GetComponentInChildren<UISprite>("Sprite(New)");
            UILabel name = aquariumList.GetComponentInChildren<UILabel>("Label(Name)");
            UILabel addSlotText = aquariumList.GetComponentInChildren<UILabel>("Label(AddSlot)");
            UITexture aquariumIcon = aquariumList.GetComponentInChildren<UITexture>("Texture(Icon)");
            UIButton mainCheckBtn = aquariumList.GetComponentInChildren<UIButton>("Sprite(MainCheckButton)");
            UIButton addSlotBtn = aquariumList.GetComponentInChildren<UIButton>("Sprite(AddSlotButton)");
            UIButton enterBtn = aquariumList.GetComponentInChildren<UIButton>("Sprite(EnterButton)");

            newIcon.gameObject.SetActive(false);

            mainText.text = TableManager.Instance.GetString("aqua_ui_text_01");
            enterText.text = TableManager.Instance.GetString("aqua_ui_text_02");
            fishMaxCount.text = "/" + scale.ToString();
            
            // A positive count is prefixed with an NGUI colour tag. For example, cur_scale 3 and
            // scale 10 show "[008fff]3" and "/10", while 0 shows plain "0".
            if (curScale > 0)
            {
                fishCurCount.text = "[008fff]" + curScale.ToString();
            }
            else
            {
                fishCurCount.text = curScale.ToString();
            }

            // The main aquarium shows its check sprite and its change-main button is disabled.
            // Every other card gets the button enabled and the sprite hidden.
            if (isMaster == "y")
            {
                mainCheck.gameObject.SetActive(true);
                mainCheckBtn.isEnabled = false;
            }
            else
            {
                mainCheck.gameObject.SetActive(false);
                mainCheckBtn.isEnabled = true;
            }

            TBAquarium uiInfo = TableManager.Instance.GetAquarium(aquariumIdx);

            if (uiInfo != null)
            {
                name.text = TableManager.Instance.GetString(uiInfo.NameCode);

                string awardPricetType = TableManager.Instance.GetString("aqua_ui_text_03");
                // The "+5" is fixed text and is not read from the table.
                addSlotText.text = awardPricetType + "\n" + "+5";

                Texture2D t2dAquarium = ResourceManager.Instance.LoadWaterTank(aquariumIdx);
                aquariumIcon.mainTexture = t2dAquarium;
            }

            // Every card binds the same three handlers, which tell cards apart only through
            // UIButton.current.
            EventDelegate.Add(mainCheckBtn.onClick, OnMainCheckClick);
            EventDelegate.Add(addSlotBtn.onClick, OnAddSlotClick);
            EventDelegate.Add(enterBtn.onClick, OnEnterAquaiumClick);

            // The data component is added at runtime, and the handlers rely on it to know which
            // aquarium was clicked.
            aquariumList.AddComponent<UIWatertankData>();
            UIWatertankData uiWatertankData = aquariumList.GetComponent<UIWatertankData>();

            uiWatertankData.m_userAquariumIdx = userAquariumIdx;
            uiWatertankData.m_aquariumIdx = aquariumIdx;
            uiWatertankData.m_scale = scale;
            uiWatertankData.m_curScale = curScale;
            uiWatertankData.m_isMaster = isMaster;

            // The New sprite, hidden above, is turned on at the first matching max_fish entry, and
            // the loop then stops.
            if (m_maxFishDic.Count > 0)
            {
                for (int k = 0; k < m_maxFishDic.Count; k++)
                {
                    IDictionary maxFishDic = m_maxFishDic[k];

                    long dicUserAquariumIdx = (long)maxFishDic["user_aquarium_idx"];

                    if (userAquariumIdx == dicUserAquariumIdx)
                    {
                        newIcon.gameObject.SetActive(true);

                        break;
                    }
                }
            }
        }

        // Buy cards are appended after the owned cards and before Reposition, so both groups are
        // laid out together.
        SetWaterTankBuyList();

        m_uiWaterTankGrid.Reposition();

        // The first build scrolls to the reset position. Later builds move the scroll to the start
        // by drag amount.
        if (m_isCheckResetPosition == true)
        {
            m_isCheckResetPosition = false;

            m_uiWaterTankPanel.GetComponent<UIScrollView>().ResetPosition();
        }
        else
        {
            m_uiWaterTankPanel.GetComponent<UIScrollView>().SetDragAmount(0, 0, false);
        }
    }

    void SetWaterTankBuyList()
    {
        // Example: 5 table aquariums with 3 owned gives buyCount 2. If every aquarium is owned, no
        // buy cards are added.
        int count = TableManager.Instance.GetAquariumCnt();
        int isBuyCount = m_aquariumDic.Count;

        int buyCount = count - isBuyCount;

        List<long> tableData = TableManager.Instance.GetAquariumIdxList();

        if (buyCount > 0 && tableData.Count > 0)
        {
            // Removes each owned aquarium index from the table list, leaving the ones to sell. The
            // int cast widens back to long for List<long>.Remove, which drops the first equal
            // entry. The card count then comes from the remaining list, not from buyCount.
            for (int i = m_aquariumDic.Count - 1; i >= 0; i--)
            {
                IDictionary aquariumDic = m_aquariumDic[i];

                long aquariumIdx = (long)aquariumDic["aquarium_idx"];

                tableData.Remove((int)aquariumIdx);
            }

            for (int i = 0; i < tableData.Count; i++)
            {
                GameObject aquariumList = NGUITools.AddChild(m_uiWaterTankGrid.gameObject, m_waterTankClosePrefab);

                UILabel buyText = aquariumList.GetComponentInChildren<UILabel>("Label(Buy)");
                UILabel payValue = aquariumList.GetComponentInChildren<UILabel>("Label(PayValue)");
                UITexture aquariumIcon = aquariumList.GetComponentInChildren<UITexture>("Texture(Icon)");
                UITexture payTypeIcon = aquariumList.GetComponentInChildren<UITexture>("Texture(PayType)");
                // The UIButton sits on the card root itself, which matches the GetComponent lookup
                // in OnWaterTankBuyClick.
                UIButton buyBtn = aquariumList.GetComponent<UIButton>();

                buyText.text = TableManager.Instance.GetString("aqua_ui_text_04");

                TBAquarium uiWatertankInfo = TableManager.Instance.GetAquarium(tableData[i]);

                // Stays null for a missing table row or an unknown price type, and is then
                // assigned as the pay icon anyway. Gold loads currency icon 1 and cash loads icon
                // 2.
                Texture2D t2dCurrency = null;

                if (uiWatertankInfo != null)
                {
                    payValue.text = Util.GetComma(uiWatertankInfo.Price);

                    Texture2D t2dAquarium = ResourceManager.Instance.LoadWaterTank(tableData[i]);
                    aquariumIcon.mainTexture = t2dAquarium;

                    // Aquariums that are not owned are tinted gray.
                    aquariumIcon.color = Color.gray;

                    if (uiWatertankInfo.PriceType == "g")
                    {
                        t2dCurrency = ResourceManager.Instance.LoadItemIcon(Global.ItemType.currency.ToString(), 1);
                    }
                    else if (uiWatertankInfo.PriceType == "c")
                    {
                        t2dCurrency = ResourceManager.Instance.LoadItemIcon(Global.ItemType.currency.ToString(), 2);
                    }

                    // Data is attached only when the table row exists. Without it the buy click
                    // finds no UIWatertankData and does nothing.
                    aquariumList.AddComponent<UIWatertankData>();
                    UIWatertankData uiWatertankData = aquariumList.GetComponent<UIWatertankData>();

                    uiWatertankData.m_aquariumIdx = uiWatertankInfo.Idx;
                }

                payTypeIcon.mainTexture = t2dCurrency;

                EventDelegate.Add(buyBtn.onClick, OnWaterTankBuyClick);
            }
        }
    }
}
