// Stand-in for the Enhance SDK's consent calls: only records the last choice the player made.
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
}
