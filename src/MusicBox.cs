/*
 * Crossfades zone music. When an object tagged Player enters the trigger, this box resumes its
 * clip where it last stopped and raises its volume by 0.5 per second over two seconds while
 * lowering the current box. It then stops that box, saves that box's position, and becomes the
 * static current box.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicBox : MonoBehaviour
{
    public AudioClip audioClip;
    private AudioSource audioSource;
    public static MusicBox musicBox;
    private float playbackTime;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.clip = audioClip;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!other.tag.Equals("Player")) return;

        StartCoroutine(fadeToNewMusic());
    }

    private IEnumerator fadeToNewMusic()
    {
        // A box that is already playing, the current one included, ignores re-entry.
        if (audioSource.isPlaying) yield break;

        audioSource.Play();
        audioSource.volume = 0f;
        if(playbackTime > 0f) audioSource.time = playbackTime;

        while (audioSource.volume < 1f)
        {
            
            audioSource.volume += 0.5f * Time.deltaTime;
            
            if(musicBox != null) musicBox.audioSource.volume -= 0.5f * Time.deltaTime;
            yield return null;
        }

        if(musicBox != null) 
        {
            musicBox.playbackTime = musicBox.audioSource.time;
            musicBox.audioSource.Stop();
        } 
        
        musicBox = this;
    }
}
