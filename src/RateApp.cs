using UnityEngine;

public class RateApp : MonoBehaviour
{
    /// <summary>
    /// The store link, built as ShareController builds it.
    /// </summary>
    public string AppUrl()
    {
        return "market://details?id=" + Application.identifier;
    }
    public void GoRateApp()
    {
        Application.OpenURL(AppUrl());
    }
}
