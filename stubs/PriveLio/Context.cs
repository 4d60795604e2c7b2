// Stand-in for the maker's SDK context and its ad network (PriveLio.Context, AdManager, BMPlatform): no ads are really shown.
using System;
using PriveLio.Store;
using UnityEngine;

namespace PriveLio
{
    /// <summary>The SDK's services, made once per scene.</summary>
    public static class Context
    {
        private static AdManager _adManager;
        private static UncleBill _uncleBill;
        private static BMPlatform _platform;

        public static AdManager AdManager { get { Make(); return _adManager; } }
        public static UncleBill UncleBill { get { Make(); return _uncleBill; } }
        public static BMPlatform BMPlatform { get { Make(); return _platform; } }

        private static void Make()
        {
            if (_adManager != null)
                return;
            GameObject holder = new GameObject("[PriveLio]");
            _adManager = holder.AddComponent<AdManager>();
            _uncleBill = holder.AddComponent<UncleBill>();
            _platform = holder.AddComponent<BMPlatform>();
        }
    }

    /// <summary>A rewarded video is always ready and played to the end; each ad shown is logged with its zone.</summary>
    public class AdManager : MonoBehaviour
    {
        private bool stopped;

        public static float GetBannerHeightInPixel() { return 100f; }

        public bool IsPossibleToShowVideo() { return true; }

        public void ShowVideo(string zone, Action<bool> done)
        {
            Debug.Log("Ad: video " + zone);
            done(true);
        }

        public bool IsPossibleToShowInterstitial(string zone, bool isEnter)
        {
            return !stopped && Wallet.GetItemCount("adfree") == 0 && DateTime.Now.Ticks >= long.Parse(PlayerPrefs.GetString("AdManager.skipUntil", "0"));
        }

        public void ShowInterstitial(string zone, bool isEnter, Action<bool> done)
        {
            bool shown = IsPossibleToShowInterstitial(zone, isEnter);
            if (shown)
                Debug.Log("Ad: interstitial " + zone);
            done(shown);
        }

        public void Stop() { stopped = true; }

        /// <summary>The end of the period is kept in PlayerPrefs, saved with the rest.</summary>
        public void SkipInterstitial(int seconds) { PlayerPrefs.SetString("AdManager.skipUntil", DateTime.Now.AddSeconds(seconds).Ticks.ToString()); }
    }

    /// <summary>isFirstRun is true on the program's first start only.</summary>
    public class BMPlatform : MonoBehaviour
    {
        public bool isFirstRun { get; private set; }

        private void Awake()
        {
            isFirstRun = !PlayerPrefs.HasKey("BMPlatform.started");
            PlayerPrefs.SetInt("BMPlatform.started", 1);
            PlayerPrefs.Save();
        }
    }
}
