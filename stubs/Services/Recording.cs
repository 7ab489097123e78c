// Stand-in for the replay recording and sharing service (records gameplay, shares replays, community page),
// written for this project's calls only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Services
{
    public class ReplayRecorder
    {
        private float _startedAt;
        private float _recorded;
        private bool _hasReplay;

        public bool IsSupported { get { return true; } }

        public bool IsReady { get { return true; } }

        public bool IsRecording { get; private set; }

        public bool IsPaused { get; private set; }

        /// <summary>
        /// Starts a new replay, dropping any earlier one.
        /// </summary>
        public void StartRecording()
        {
            IsRecording = true;
            IsPaused = false;
            _hasReplay = false;
            _recorded = 0;
            _startedAt = Time.realtimeSinceStartup;
            Console.WriteLine("[Recording] started");
        }

        public void PauseRecording()
        {
            if (IsRecording && !IsPaused)
            {
                IsPaused = true;
                _recorded += Time.realtimeSinceStartup - _startedAt;
                Console.WriteLine("[Recording] paused");
            }
        }

        public void ResumeRecording()
        {
            if (IsRecording && IsPaused)
            {
                IsPaused = false;
                _startedAt = Time.realtimeSinceStartup;
                Console.WriteLine("[Recording] resumed");
            }
        }

        public void StopRecording()
        {
            if (!IsRecording)
                return;

            if (!IsPaused)
                _recorded += Time.realtimeSinceStartup - _startedAt;

            IsRecording = false;
            IsPaused = false;
            _hasReplay = true;
            Console.WriteLine("[Recording] stopped ({0} s)", _recorded.ToString("0.0", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The sharing screen for the last finished replay; its upload completes at once and calls
        /// uploaded. False when there is no finished replay.
        /// </summary>
        public bool ShowSharing(IDictionary<string, object> metadata, Action uploaded)
        {
            if (!_hasReplay)
            {
                Console.WriteLine("[Recording] no replay to share");
                return false;
            }

            string data = string.Join(", ", metadata.Select(m => m.Key + "=" + m.Value));
            Console.WriteLine("[Recording] sharing screen: {0} s replay ({1})", _recorded.ToString("0.0", CultureInfo.InvariantCulture), data);
            Console.WriteLine("[Recording] uploaded");

            if (uploaded != null)
                uploaded();

            return true;
        }

        public void ShowCommunityPage()
        {
            Console.WriteLine("[Recording] community page");
        }
    }
}
