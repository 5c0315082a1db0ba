// Stand-in for the Unity engine: AudioClip, a silent clip that knows its length.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private int samplesField;
        private int frequencyField;

        private AudioClip()
        {
        }

        public float length
        {
            get { return frequencyField > 0 ? (float)samplesField / frequencyField : 0f; }
        }

        /// <summary>
        /// Unlike Unity, channels and stream are ignored and no sample data exists.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samplesField = lengthSamples;
            clip.frequencyField = frequency;
            return clip;
        }
    }
}
