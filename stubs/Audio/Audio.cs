// Stand-in for the Unity engine's audio (UnityEngine: AudioClip, AudioSource), written for this project's calls only; playing prints "[Audio] <clip name>".
using System;

namespace UnityEngine
{
    /// <summary>A sound, known by its name.</summary>
    public class AudioClip : Object
    {
    }

    /// <summary>Nothing is heard: a played clip's name is printed.</summary>
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip _clip;
        [SerializeField] private float _volume = 1f;
        [SerializeField] private bool _loop;
        private bool _paused;

        public AudioClip clip { get { return _clip; } set { _clip = value; } }
        public float volume { get { return _volume; } set { _volume = Math.Clamp(value, 0f, 1f); } }
        public bool loop { get { return _loop; } set { _loop = value; } }

        /// <summary>True from Play until Pause or Stop (a clip's end is not tracked).</summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            _paused = false;
            isPlaying = _clip != null;
            if (isPlaying) Console.WriteLine("[Audio] " + _clip.name);
        }

        public void Pause()
        {
            _paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying |= _paused;
            _paused = false;
        }

        public void Stop() { _paused = isPlaying = false; }

        /// <summary>Plays a clip once beside the source's own clip.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null) Console.WriteLine("[Audio] " + clip.name);
        }
    }
}
