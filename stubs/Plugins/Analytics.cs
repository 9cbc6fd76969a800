// Stand-in for the analytics plug-in (FlurryAndroid and its blank Flurry component): sessions are logged.
using UnityEngine;

public static class FlurryAndroid
{
    public static void onStartSession(string apiKey) => Debug.Log("analytics session started");

    public static void onEndSession() => Debug.Log("analytics session ended");
}

public class Flurry : MonoBehaviour { }
