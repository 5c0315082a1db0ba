// Stand-in for the Unity engine: AudioSource, which tracks what plays and for how long by game time.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private bool playing;
        private float startTime;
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
                if (!playing || clip == null)
                {
                    return false;
                }
                // Pitch is ignored here, so a clip counts as playing for exactly its length in
                // game time, while in Unity pitch changes how fast it plays; nothing is heard in
                // this stub.
                return loop || Time.time - startTime < ClipLength;
            }
        }

        public float time
        {
            get
            {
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
                startTime = Time.time - value;
            }
        }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            playing = true;
            startTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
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
