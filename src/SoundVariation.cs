using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays one of several clips on this object's AudioSource, with a random pitch, so a repeated sound varies.
/// </summary>
public class SoundVariation : MonoBehaviour
{
    public List<AudioClip> clips = new List<AudioClip>();

    public void Play(float volume)
    {
        SoundRandomizer.Play(GetComponent<AudioSource>(), clips, volume);
    }
}
