// Stand-in for the ad network that ThirdPartyManager calls, an ad service that is not rebuilt: a
// banner that is shown or hidden, and a rewarded video that loads and plays to its reward, unless
// the host or a test makes it fail to load.
using System;

namespace AdNetwork
{
    public static class Banner
    {
        public static bool IsShown { get; private set; }

        public static void Show() { IsShown = true; }
        public static void Hide() { IsShown = false; }
    }

    public static class RewardedVideo
    {
        public static bool LoadFails;

        public static void Load(Action onLoaded, Action onFailedToLoad)
        {
            if (LoadFails) onFailedToLoad(); else onLoaded();
        }

        /// <summary>Plays the video to its end: rewarded, then closed.</summary>
        public static void Show(Action onRewarded, Action onClosed)
        {
            onRewarded();
            onClosed();
        }
    }
}
