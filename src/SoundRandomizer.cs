/*
 * Plays a random clip from sounds at the given volume, with pitch randomized between 0.9 and 1.1.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundRandomizer
{
    public static void Play(AudioSource audioSource, List<AudioClip> sounds, float volume = 1f)
    {
        audioSource.volume = volume;
        audioSource.pitch = Random.Range(0.9f, 1.1f);
        audioSource.clip = sounds[Random.Range(0, sounds.Count)];
        audioSource.Play();
    }
}
