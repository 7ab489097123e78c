using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// Tunable numbers (defaults set on the PluginsManager prefab) and the store items by id.
    /// </summary>
    [Serializable]
    public class RemoteData
    {
        #region Fields

        [SerializeField]
        private int _watchVideoReward;
        [SerializeField]
        private int _delayBetweenRewardedVideo;
        [SerializeField]
        private int _skipLevelPrice;
        [SerializeField]
        private int _shareReplayReward;
        [SerializeField]
        private int _deathsToAngerManagment;
        [SerializeField]
        private int _deathsToInterstitial;

        private Dictionary<string, InAppData> _inAppItems;

        #endregion

        #region Properties

        // Coins for one rewarded video.
        public int WatchVideoReward
        {
            get { return _watchVideoReward; }
        }

        // Seconds before the next rewarded video can be watched.
        public int DelayBetweenRewardedVideo
        {
            get { return _delayBetweenRewardedVideo; }
        }

        public int SkipLevelPrice
        {
            get { return _skipLevelPrice; }
        }

        public int ShareReplayReward
        {
            get { return _shareReplayReward; }
        }

        // Deaths in a level before the skip-level popup is offered.
        public int DeathsToAngerManagment
        {
            get { return _deathsToAngerManagment; }
        }

        public int DeathsToInterstitial
        {
            get { return _deathsToInterstitial; }
        }

        // Store items by product id; PluginsManager fills it from its in-app item list.
        public Dictionary<string, InAppData> InAppItems
        {
            get { return _inAppItems ?? (_inAppItems = new Dictionary<string, InAppData>()); }
            set { _inAppItems = value; }
        }

        #endregion
    }
}
