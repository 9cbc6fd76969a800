// Stand-in for the offer-wall plug-in (TapjoyAndroid). The total of points earned on the wall is
// the host's setting (0 until it is set) and getTapPoints answers with it.
using UnityEngine;

public static class TapjoyAndroid
{
    public static string appId, secretKey;
    public static int tapPoints;

    public static void init(string id, string key)
    {
        appId = id;
        secretKey = key;
    }

    public static void showOffers() => Debug.Log("offer wall shown");

    public static int getTapPoints() => tapPoints;
}
