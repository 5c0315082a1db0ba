// Stand-in for the Unity engine: AudioSource, which tracks what plays and for how long by game time.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private bool playing;
        private bool paused;
        private float startTime;
        private float pausedPosition;
        internal AudioClip oneShotClip;
        internal float oneShotEnd;
        internal float oneShotVolume;

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;

        private float ClipLength
        {
            get { return clip != null ? clip.length : 0f; }
        }

        public bool isPlaying
        {
            get
            {
                if (!playing || paused || clip == null)
                {
                    return false;
                }
                return loop || Time.time - startTime < ClipLength;
            }
        }

        public float time
        {
            get
            {
                if (paused)
                {
                    return pausedPosition;
                }
                if (!isPlaying)
                {
                    return 0f;
                }
                float position = Time.time - startTime;
                float length = ClipLength;
                return loop && length > 0f ? position % length : position;
            }
            set
            {
                if (paused)
                {
                    pausedPosition = value;
                }
                else
                {
                    startTime = Time.time - value;
                }
            }
        }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            playing = true;
            paused = false;
            startTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null)
            {
                return;
            }
            oneShotClip = clip;
            oneShotEnd = Time.time + clip.length;
            oneShotVolume = volume * volumeScale;
        }
    }
}
