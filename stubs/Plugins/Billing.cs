// Stand-in for the in-app billing plug-in (IABAndroid and its manager component). It answers through
// the engine: messages to the object named IABAndroidManager, a frame after each request.
// Billing is supported; a purchase does not go through, unless a test's own call sets answerPaid.
using System.Collections;
using UnityEngine;

public static class IABAndroid
{
    public static string publicKey;
    /// <summary>Set by a test only: billing not supported on this device.</summary>
    public static bool billingSupported = true;
    /// <summary>Set by a test only: a purchase answers paid, with its product id.</summary>
    public static bool answerPaid;

    public static void init(string key) => publicKey = key;

    public static void startCheckBillingAvailableRequest()
    {
        if (billingSupported)
            Answer("init_billing", null);
    }

    public static void purchaseProduct(string productId)
    {
        Debug.Log("billing: purchase requested " + productId);
        if (answerPaid)
            Answer("Purchase_Complete", productId);
        else
            Answer("Purchase_Failed", null);
    }

    static void Answer(string message, object value)
    {
        var manager = (IABAndroidManager)GameObject.Find("IABAndroidManager").GetComponent(typeof(IABAndroidManager));
        manager.StartCoroutine(manager.Send(message, value));
    }
}

/// <summary>The plug-in's manager: it gives its object the name the answers go to.</summary>
public class IABAndroidManager : MonoBehaviour
{
    public void Awake() => gameObject.name = "IABAndroidManager";

    internal IEnumerator Send(string message, object value)
    {
        yield return null;
        gameObject.SendMessage(message, value);
    }
}
