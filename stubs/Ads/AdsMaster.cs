// Stand-in for the ad service: no ads are shown, the calls are only logged.
using System;
using UnityEngine;

namespace cdi.ad
{
    public static class AdsMaster
    {
        public static void ShowBanner(Action onShown) { Debug.Log("Ad banner shown"); }

        public static void HideBanner() { Debug.Log("Ad banner hidden"); }
    }
}
