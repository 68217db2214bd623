/*
 * Opens the system share sheet with a message that holds a store link to this app. It also sends
 * an analytics event and logs the text and the share result.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using SA.CrossPlatform.Social;
using SA.Foundation.Templates;

public class ShareController : MonoBehaviour
{
    public void ShareAppText()
    {
        // Builds a market URI from the app's bundle identifier.
        string storeLink = "market://details?id=" + Application.identifier;

        Analytics.CustomEvent("Share Button Click (Android)");


        string sharedText = "Be sure to play Basketball Sniper! Store link - " + storeLink;

        ShareText(sharedText);

        Debug.Log("[MyLog] Share pressed! Text: " + sharedText);
    }
    public void ShareText(string text)
    {
        UM_ShareDialogBuilder b = new UM_ShareDialogBuilder();
        b.SetText(text);
        // The callback only logs whether the dialog opened; nothing is reported back to the
        // caller.
        UM_SocialService.SharingClient.SystemSharingDialog(b, (SA_Result result) => {
            Debug.Log(result.IsSucceeded ? "Sharing started " : "Failed to share: " + result.Error.FullMessage);
        });
    }

}
