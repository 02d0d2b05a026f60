// Stand-ins for the outside services: GameAnalytics (GameAnalyticsSDK), ConsoliAds (ads) and the app store
// (Unity IAP, UnityEngine.Purchasing). Each reports what it is asked on the console.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }

    public static class GameAnalytics
    {
        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02 = null) =>
            Debug.Log("analytics: " + progressionStatus + " " + progression01 + (progression02 == null ? "" : " " + progression02));
    }
}

/// <summary>A rewarded video loaded for a placement stays ready until it is shown, and then plays to the end.</summary>
public class ConsoliAds
{
    public static ConsoliAds Instance = new ConsoliAds();
    public static event Action onRewardedVideoAdCompletedEvent;
    readonly HashSet<int> ready = new HashSet<int>();

    public void LoadRewarded(int placement) => ready.Add(placement);
    public bool IsRewardedVideoAvailable(int placement) => ready.Contains(placement);
    public void ShowRewardedVideo(int placement)
    {
        if (ready.Remove(placement)) onRewardedVideoAdCompletedEvent?.Invoke();
    }
    public void ShowInterstitial(int placement) => Debug.Log("ad: interstitial " + placement);
}

namespace UnityEngine.Purchasing
{
    /// <summary>No store can be reached here, so every purchase is answered unpaid. Only a test's own call to
    /// PayNextPurchase makes the next answer paid.</summary>
    public static class StoreController
    {
        static bool payNext;

        public static void PayNextPurchase() => payNext = true;

        public static bool InitiatePurchase(string productId)
        {
            bool paid = payNext;
            payNext = false;
            Debug.Log("store: " + productId + (paid ? " paid" : " not paid"));
            return paid;
        }
    }
}
