using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class ShareController : MonoBehaviour
{
    public void ShareAppText()
    {
        string storeLink = string.Empty;

        storeLink = "market://details?id=" + Application.identifier;

        Analytics.CustomEvent("Share Button Click (Android)");


        string sharedText = "Be sure to play Basketball Sniper! Store link - " + storeLink;

        ShareText(sharedText);

        Debug.Log("[MyLog] Share pressed! Text: " + sharedText);
    }
    public void ShareText(string text)
    {
    }

}
