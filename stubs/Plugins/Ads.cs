// Stand-in for the ads plug-in (AdMobAndroid): it keeps the publisher id, gives the device's
// density and logs the banner it would show.
using UnityEngine;

public enum AdMobAndroidAd { phone_320x50, tablet_728x90 }

public static class AdMobAndroid
{
    public static string publisherId;

    public static void init(string id) => publisherId = id;

    public static float getScreenDensity() => Screen.dpi / 160;

    public static void createBanner(AdMobAndroidAd kind, float x, float y) => Debug.Log("ad banner " + kind + " at " + x + ", " + y);
}
