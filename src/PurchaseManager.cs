/*
 * Creates a single Google billing client on Init and forwards purchase, price and title requests
 * to it. Only one purchase runs at a time: m_isBuying is set on entry and cleared by a handler
 * chained onto the caller's callback.
 */
using UnityEngine;
using VellaRel;
using System;

public class PurchaseManager : SingletonMonoBehaviour<PurchaseManager>
{
    public PurchaseManager()
    {
    }

    private IPurchaseClient m_activeClient = null;
    private bool m_isBuying = false;
    private float m_iosRequestProductsNextTime = 0f;

    public override void Init()
    {
        if (m_activeClient != null)
        {
            return;
        }

        // The manager's IsDebug is copied only after the client's Init has run, so debug checks
        // inside that Init see the client's own default of false.
        m_activeClient = new PurchaseGoogleClient();
        m_activeClient.Init();
        if (m_activeClient != null)
        {
            m_activeClient.IsDebug = IsDebug;
        }

        m_iosRequestProductsNextTime = Time.time + 3f;
    }

    public Type GetActiveClientType()
    {
        return m_activeClient.GetType();
    }

    public void BuyProduct(long shopIdx, Action<bool> callback)
    {
        if (m_activeClient != null)
        {
            if (m_isBuying == false)
            {
                // Adding to the delegate makes the client's single invocation run the caller's
                // handler first and then clear m_isBuying; while a purchase is pending, further
                // calls are dropped without any callback.
                callback += BuyProductEndCallback;
                m_isBuying = true;
                m_activeClient.BuyProduct(shopIdx, callback);
            }
        }
    }

    public void BuyProductEndCallback(bool success)
    {
        m_isBuying = false;
    }

    public string GetPrice(long shopIdx)
    {
        if (m_activeClient != null)
        {
            return m_activeClient.GetPrice(shopIdx);
        }
        else
        {
            return "0";
        }
    }

    public string GetTitle(long shopIdx)
    {
        if (m_activeClient != null)
        {
            string title = m_activeClient.GetTitle(shopIdx);
            if (title != string.Empty)
            {
                return title;
            }
        }
        return "not exist";
    }

    public void Update()
    {
    }
}
