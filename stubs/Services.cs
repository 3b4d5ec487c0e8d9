// Stand-ins for the audio asset (AudioController), the ad network (AdManager) and the store (IAPManager): they play, show and sell nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Stand-in sound player: keeps the names played, in order.
public static class AudioController
{
    public static List<string> played = new List<string>();
    public static float globalVolume = 1f;

    public static void Play(string name)
    {
        played.Add(name);
    }

    public static void SetGlobalVolume(float v)
    {
        globalVolume = v;
    }
}

// Stand-in ad network: ads are always ready; a video ad ends on the next frame.
public static class AdManager
{
    public enum VideoOutcome { Success, FetchFail, Cancel }

    public static VideoOutcome videoOutcome = VideoOutcome.Success;

    public static bool HZInitialized()
    {
        return true;
    }

    public static bool IncentivizedAdAvaialable()
    {
        return true;
    }

    public static bool InterstitialAdAvailable()
    {
        return PlayerPrefs.GetInt("noAds") != 1;
    }

    public static void ShowIntersitialAd(Action onDone, Action onFail)
    {
        Console.Error.WriteLine("Interstitial ad shown");
        onDone();
    }

    // The outcome comes on the next frame, once the ad has been shown.
    public static void ShowVideoAd(Action onSuccess, Action onFetchFail, Action onCancel)
    {
        Engine.Run(null, NextFrame(videoOutcome == VideoOutcome.FetchFail ? onFetchFail : videoOutcome == VideoOutcome.Cancel ? onCancel : onSuccess), null);
    }

    static IEnumerator NextFrame(Action outcome)
    {
        yield return null;
        outcome();
    }
}

// Stand-in store: unpaid, so purchases fail unless a test says otherwise.
public static class IAPManager
{
    public static bool testPurchasesSucceed;

    public static void BuyConsumable(string id, Action<bool> callback)
    {
        callback(testPurchasesSucceed);
    }

    public static void BuyNonConsumable(string id, Action<bool> callback)
    {
        callback(testPurchasesSucceed);
    }

    public static string GetCostText(string id)
    {
        return "";
    }
}
