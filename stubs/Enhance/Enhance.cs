// Stand-in for the Enhance SDK's consent and rewarded-ad calls: records the last choice the player made and
// the last ad asked for; it has no ad to show, so it never rewards by itself.
using System;
using UnityEngine;

public static class Enhance
{
    // Null until the player has chosen.
    public static bool? ServiceTermsOptedIn { get; private set; }

    public static void ServiceTermsOptIn()
    {
        ServiceTermsOptedIn = true;
        Debug.Log("Enhance: service terms opted in");
    }

    public static void ServiceTermsOptOut()
    {
        ServiceTermsOptedIn = false;
        Debug.Log("Enhance: service terms opted out");
    }

    static Action s_OnRewardGranted;

    public static void ShowRewardedAd(Action onRewardGranted)
    {
        s_OnRewardGranted = onRewardGranted;
        Debug.Log("Enhance: rewarded ad requested, none to show");
    }

    // The host's call (not the SDK's), for tests only: the last asked ad reports its reward.
    public static void GrantReward()
    {
        Action granted = s_OnRewardGranted;
        s_OnRewardGranted = null;
        granted?.Invoke();
    }
}
