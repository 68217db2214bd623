// Stand-in for the ad network: every ad counts as watched.
using System;
using UnityEngine;

namespace AdNetwork
{
    public static class Advertisement
    {
        public static void Show(string placementId, Action<bool> onFinished)
        {
            Debug.Log("[Ads] showing " + placementId);
            onFinished?.Invoke(true);
        }
    }
}
