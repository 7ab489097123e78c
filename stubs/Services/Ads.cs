// Stand-in for the ad network (interstitials, rewarded videos, more-apps page), written for this project's calls only.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Services
{
    /// <summary>
    /// Lives on the object that uses it; an ad that is shown closes (or a video completes) on a
    /// later frame and then calls back.
    /// </summary>
    public class AdService : MonoBehaviour
    {
        private readonly List<KeyValuePair<int, Action>> _pending = new List<KeyValuePair<int, Action>>();

        public bool InterstitialReady { get; private set; }

        public bool RewardedVideoReady { get; private set; }

        public void LoadInterstitial()
        {
            if (!InterstitialReady)
                Console.WriteLine("[Ads] interstitial loaded");

            InterstitialReady = true;
        }

        public void LoadRewardedVideo()
        {
            if (!RewardedVideoReady)
                Console.WriteLine("[Ads] rewarded video loaded");

            RewardedVideoReady = true;
        }

        /// <summary>
        /// False (and no callback) when no interstitial is loaded; else hidden is called when it
        /// closes.
        /// </summary>
        public bool ShowInterstitial(Action hidden)
        {
            if (!InterstitialReady)
                return Show("interstitial", false, null, null);

            InterstitialReady = false;
            return Show("interstitial", true, "closed", hidden);
        }

        /// <summary>
        /// False (and no callback) when no video is loaded; else completed is called when it ends.
        /// </summary>
        public bool ShowRewardedVideo(Action completed)
        {
            if (!RewardedVideoReady)
                return Show("rewarded video", false, null, null);

            RewardedVideoReady = false;
            return Show("rewarded video", true, "completed", completed);
        }

        public void ShowMoreApps()
        {
            Console.WriteLine("[Ads] more apps page");
        }

        private bool Show(string ad, bool ready, string end, Action done)
        {
            Console.WriteLine("[Ads] {0} {1}", ad, ready ? "shown" : "not loaded");

            if (ready)
            {
                _pending.Add(new KeyValuePair<int, Action>(Time.frameCount, () =>
                {
                    Console.WriteLine("[Ads] {0} {1}", ad, end);
                    if (done != null)
                        done();
                }));
            }

            return ready;
        }

        private void Update()
        {
            // Only actions queued on an earlier frame run, so a callback never comes in the
            // frame its ad was shown.
            List<KeyValuePair<int, Action>> due = _pending.FindAll(p => p.Key < Time.frameCount);
            _pending.RemoveAll(p => p.Key < Time.frameCount);

            foreach (KeyValuePair<int, Action> p in due)
            {
                p.Value();
            }
        }
    }
}
