// Stand-in for the Tapdaq ads SDK (Tapdaq.AdManager, TDCallbacks, TDAdEvent, TDVideoReward): no ad is ever ready.
// Init() has the config loaded a second later; asking for a rewarded video answers "not available" a second later, as
// an ad network's reply would come; showing one does nothing.
using System;
using UniRx;

namespace Tapdaq
{
    public enum TDAdType
    {
        AD_REWARDED_VIDEO
    }

    public class TDAdEvent
    {
        readonly TDAdType _adType;
        public string tag;

        internal TDAdEvent(TDAdType adType, string tag)
        {
            _adType = adType;
            this.tag = tag;
        }

        public TDAdType GetTypeOfEvent()
        {
            return _adType;
        }
    }

    public class TDVideoReward
    {
        public string Tag;
        public bool RewardValid;
        public int RewardAmount;
        public object RewardJson;
    }

    public static class TDCallbacks
    {
        public static event Action TapdaqConfigLoaded;
        /// <summary>
        /// AdAvailable and RewardVideoValidated are never raised in this stub, so their handlers
        /// never run; the real SDK raises them when an ad loads and when a rewarded video is
        /// validated.
        /// </summary>
        public static event Action<TDAdEvent> AdAvailable;
        public static event Action<TDAdEvent> AdNotAvailable;
        public static event Action<TDVideoReward> RewardVideoValidated;

        internal static void RaiseConfigLoaded()
        {
            if (TapdaqConfigLoaded != null) TapdaqConfigLoaded();
        }

        internal static void RaiseAdNotAvailable(TDAdEvent adEvent)
        {
            if (AdNotAvailable != null) AdNotAvailable(adEvent);
        }
    }

    public static class AdManager
    {
        static bool _initialised;

        public static bool IsInitialised()
        {
            return _initialised;
        }

        public static void Init()
        {
            Later(() =>
            {
                _initialised = true;
                TDCallbacks.RaiseConfigLoaded();
            });
        }

        public static bool IsRewardedVideoReady()
        {
            return false;
        }

        public static bool IsRewardedVideoReady(string tag)
        {
            return false;
        }

        public static void LoadRewardedVideo()
        {
            LoadRewardedVideo(null);
        }

        public static void LoadRewardedVideo(string tag)
        {
            var adEvent = new TDAdEvent(TDAdType.AD_REWARDED_VIDEO, tag);
            // The not-available reply carries the tag passed in, which is null from the overload
            // without one.
            Later(() => TDCallbacks.RaiseAdNotAvailable(adEvent));
        }

        public static void ShowRewardVideo()
        {
        }

        public static void ShowRewardVideo(string tag)
        {
        }

        public static void OnApplicationPause(bool paused)
        {
        }

        static void Later(Action action)
        {
            Observable.Timer(TimeSpan.FromSeconds(1), Scheduler.MainThread).Subscribe(_ => action());
        }
    }
}
