/*
 * Runs Google Play in-app billing through the Prime31 plugin and confirms each purchase with the
 * game server. Init subscribes to the plugin events once and starts billing. When billing is
 * supported, the product ids from the store table are queried, and the returned SKU list becomes
 * the catalogue that GetSkuInfo searches by shop index. A purchase passes through purchaseProduct,
 * purchase success, consume and consume success, which sends the receipt to the server; the server
 * reply decides the result. The caller's callback and the shop index wait in fields between these
 * events, and each path that calls the callback clears it right after.
 */
namespace VellaRel
{
    using UnityEngine;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Prime31;
    using Brateto.Network;

    public class PurchaseGoogleClient : IPurchaseClient
    {
        /// <summary>
        /// Shop index of the purchase in flight; the consume handler and the server-reply handler
        /// read it to name the store entry for the server and for analytics.
        /// </summary>
        private long m_tempShopIdx;
        /// <summary>
        /// Order id of the last consumed purchase, kept for the analytics event sent after the
        /// server accepts the payment.
        /// </summary>
        private string m_tempOrderId = string.Empty;

        /// <summary>
        /// Single slot for the pending purchase result, which a new BuyProduct call overwrites.
        /// </summary>
        private System.Action<bool> m_purchaseCallBack;
        /// <summary>
        /// Empty until the inventory query succeeds, so lookups before then return null and prices
        /// read "0".
        /// </summary>
        private List<GoogleSkuInfo> m_skuInfos = new List<GoogleSkuInfo>();
        private bool m_isInit = false;

        public PurchaseGoogleClient()
        {
        }

        public bool IsDebug { get; set; }

        public bool IsRecvProducts { get; set; }

        public void Init()
        {
            // The guard keeps the handlers from being subscribed again, which would make each
            // plugin event run them twice.
            if (m_isInit == false)
            {
                GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
                GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
                GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
                GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
                GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
                GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
                GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
                GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
                GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;

                // Java-side errors from the plugin surface as AndroidJavaException; m_isInit is
                // set even if this block throws, so later Init calls do nothing.
                try
                {
                    if (IsDebug)
                    {
                        GoogleIAB.enableLogging(true);
                    }
                    GoogleIAB.setAutoVerifySignatures(true);

                    string publicKey = AppSettings.Instance.CurrentBuild.GetPublicKeyAndroid();
                    GoogleIAB.init(publicKey);
                }
                catch (AndroidJavaException e)
                {
                    Debug.Log(e.ToString());
                }

                m_isInit = true;
            }
        }

        public void BuyProduct(long shopIdx, Action<bool> callback)
        {
            m_purchaseCallBack = callback;
            m_tempShopIdx = shopIdx;

            // If the product is not in the catalogue, for example because the inventory has not
            // arrived yet, the caller hears false at once.
            GoogleSkuInfo info = GetSkuInfo(shopIdx);
            if (info != null)
            {
                try
                {
                    if (IsDebug)
                    {
                        Debug.Log("buyproduct:" + info.productId);
                    }
                    GoogleIAB.purchaseProduct(info.productId);
                }
                catch (AndroidJavaException e)
                {
                    Debug.Log(e.ToString());
                }
            }
            else
            {
                if (m_purchaseCallBack != null)
                {
                    m_purchaseCallBack(false);
                    m_purchaseCallBack = null;
                }
            }
        }

        public string GetTitle(long shopIdx)
        {
            GoogleSkuInfo info = GetSkuInfo(shopIdx);
            if (info == null)
            {
                return string.Empty;
            }

            // Keeps the text before the first '(' and trims it, so "Gold Pack (Extra)" becomes
            // "Gold Pack"; if the title starts with '(' the first piece is empty and the whole
            // title is trimmed instead.
            String[] spl_TitleName = info.title.Split('(');
            string title = info.title;
            if (spl_TitleName[0] != null && spl_TitleName[0] != string.Empty)
            {
                title = spl_TitleName[0];
            }
            title = title.Trim();
            return title;
        }

        public string GetPrice(long shopIdx)
        {
            GoogleSkuInfo info = GetSkuInfo(shopIdx);
            if (info == null)
            {
                return string.Format("0");
            }
            return info.price;
        }

        private GoogleSkuInfo GetSkuInfo(long shopIdx)
        {
            if (m_skuInfos == null)
            {
                return null;
            }

            // Maps the shop index to a store-table row, then scans the SKUs linearly for an exact,
            // case-sensitive match on its GoogleProductId.
            TBStore store = SingletonMonoBehaviour<TableManager>.Instance.GetStore(shopIdx);
            if (store == null || string.IsNullOrEmpty(store.GoogleProductId))
            {
                return null;
            }

            for (int i = 0; i < m_skuInfos.Count; i++)
            {
                if (m_skuInfos[i].productId.Equals(store.GoogleProductId) == true)
                {
                    return m_skuInfos[i];
                }
            }

            return null;
        }

        /// <summary>
        /// 상점에 접근할수 있는 상태일때?
        /// </summary>
        private void billingSupportedEvent()
        {
            if (IsDebug)
            {
                Debug.Log("billingSupportedEvent");
            }

            // This event triggers the product query, so no catalogue exists until billing reports
            // support.
            RequestProducts();
        }

        private void billingNotSupportedEvent(string error)
        {
            if (IsDebug)
            {
                Debug.Log("billingNotSupportedEvent: " + error);
            }
        }

        /// <summary>
        /// 임시 구매 목록이 조회가 성공???
        /// </summary>
        /// <param name="purchases"></param>
        /// <param name="skus"></param>
        private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            if (IsDebug)
            {
                Debug.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));
            }

            for (int i = 0; i < purchases.Count; i++)
            {
                if (IsDebug)
                {
                    Debug.Log(purchases[i].ToString());
                }
                // Purchases still owned from earlier sessions are consumed here. Each successful
                // consume also reaches consumePurchaseSucceededEvent, which reports it with
                // whatever m_tempShopIdx holds at that moment.
                if (purchases[i].purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
                {
                    GoogleIAB.consumeProduct(purchases[i].productId);
                }
            }

            for (int i = 0; i < skus.Count; i++)
            {
                if (IsDebug)
                {
                    Debug.Log(skus[i].ToString() + "price_amount_micros:" + skus[i].priceAmountMicros);
                }
            }
            // The list from the plugin replaces the catalogue as a whole instead of merging with
            // it.
            m_skuInfos = skus;

            IsRecvProducts = true;
        }

        private void queryInventoryFailedEvent(string error)
        {
            if (IsDebug)
            {
                Debug.Log("queryInventoryFailedEvent: " + error);
            }
        }

        /// <summary>
        /// 구매 완료 확인 필요 이벤트
        /// </summary>
        /// <param name="purchaseData"></param>
        /// <param name="signature"></param>
        private void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
        {
            if (IsDebug)
            {
                Debug.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
            }
        }

        /// <summary>
        /// 구매 성공 이벤트
        /// </summary>
        /// <param name="purchase"></param>
        private void purchaseSucceededEvent(GooglePurchase purchase)
        {
            if (IsDebug)
            {
                Debug.Log("purchaseSucceededEvent: " + purchase);
            }

            // The server report is sent only from the consume-success handler, so consuming here
            // is what leads to it.
            GoogleIAB.consumeProduct(purchase.productId);
        }

        /// <summary>
        /// 구매 실패 이벤트
        /// </summary>
        /// <param name="error"></param>
        /// <param name="response"></param>
        private void purchaseFailedEvent(string error, int response)
        {
            if (IsDebug)
            {
                Debug.Log("purchaseFailedEvent: " + error);
            }

            // Tells the pending caller false and clears the slot.
            if (m_purchaseCallBack != null)
            {
                m_purchaseCallBack(false);
                m_purchaseCallBack = null;
            }
        }

        private void consumePurchaseSucceededEvent(GooglePurchase purchase)
        {
            if (IsDebug)
            {
                Debug.Log("consumePurchaseSucceededEvent: " + purchase);
            }

            // The server call sends the user index, the admit code, an empty cash string, the
            // market tag "g", the shop index and the purchase JSON with its signature.
            long nMyIdx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
            string nManager = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
            string nCash = string.Empty;
            string strMarket = "g";
            long shopIdx = m_tempShopIdx;
            string productId = purchase.productId;
            string purpaseData = purchase.originalJson;
            string signature = purchase.signature;
            m_tempOrderId = purchase.orderId;

            Packet.InappPayment(nMyIdx, nManager
                              , nCash
                              , strMarket
                              , shopIdx
                              , productId, purpaseData, signature, InappPaymentCallBack);
        }

        private void InappPaymentCallBack(System.Collections.IDictionary json)
        {
            // The cast needs the value boxed as a long, and any other type throws
            // InvalidCastException; only code 1000 counts as success.
            long code = (long)json["code"];
            if (code == 1000L)
            {
                SingletonMonoBehaviour<AppController>.Instance.RecvInappPayment(json);

                // The caller is told before the analytics step, so a failure there cannot change
                // the reported result.
                if (m_purchaseCallBack != null)
                {
                    m_purchaseCallBack(true);
                    m_purchaseCallBack = null;
                }
                GoogleSkuInfo info = GetSkuInfo(m_tempShopIdx);
                if (info != null)
                {
                    // analytics 추가
                    try
                    {
                        // Converts micro-units to units, so 990000 micros gives 0.99. For KRW the
                        // value is then multiplied by 1000: 1200000000 micros gives 1200 and then
                        // 1200000.
                        float fValue = info.priceAmountMicros / 1000000.0f;
                        if (info.priceCurrencyCode.ToLower() == "krw")
                        {
                            fValue = fValue * 1000;
                        }

                        // Exceptions in this block, such as one from a null currency code, are
                        // swallowed by the empty catch.
                        SingletonMonoBehaviour<AnalyticsManager>.Instance.BuyOfficial(m_tempOrderId, info.title, info.productId, fValue, info.priceCurrencyCode);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            else
            {
                // A code other than 1000 goes to the app's shared error handler before the caller
                // hears false.
                SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);

                if (m_purchaseCallBack != null)
                {
                    m_purchaseCallBack(false);
                    m_purchaseCallBack = null;
                }
            }
        }

        private void consumePurchaseFailedEvent(string error)
        {
            if (IsDebug)
            {
                Debug.Log("consumePurchaseFailedEvent: " + error);
            }

            // A failed consume ends the purchase as a failure for the caller, and no server report
            // is sent.
            if (m_purchaseCallBack != null)
            {
                m_purchaseCallBack(false);
                m_purchaseCallBack = null;
            }
        }

        /// <summary>
        /// Treats the parsed JSON as success when it has no "err" key and as failure otherwise.
        /// </summary>
        private void OnShopBuyCashItemHandler(string jsonData)
        {
            IDictionary json = (IDictionary)MiniJSON.Json.Deserialize(jsonData);
            if (json.Contains("err") == false)
            {
                if (m_purchaseCallBack != null)
                {
                    m_purchaseCallBack(true);
                    m_purchaseCallBack = null;
                }
            }
            else
            {
                if (m_purchaseCallBack != null)
                {
                    m_purchaseCallBack(false);
                    m_purchaseCallBack = null;
                }
            }
        }

        public void RequestProducts()
        {
            try
            {
                // Product ids come from the store table's "google" entries; only
                // AndroidJavaException is caught, so other exceptions from the table lookup
                // propagate to the caller.
                List<string> storeProducts = SingletonMonoBehaviour<TableManager>.Instance.GetStoreProducts("google");
                if (IsDebug)
                {
                    for (int i = 0; i < storeProducts.Count; i++)
                    {
                        Debug.Log("purchase: query inventory list " + storeProducts[i]);
                    }
                }
                GoogleIAB.queryInventory(storeProducts.ToArray());
            }
            catch (AndroidJavaException e)
            {
                Debug.Log(e.ToString());
            }
        }
    }
}
