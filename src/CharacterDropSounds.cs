/*
 * Plays a random clip from dropSounds on the first frame the parent's CharacterController is
 * grounded after being airborne, with volume set by the previous frame's vertical speed.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterDropSounds : MonoBehaviour
{
    private CharacterController controller;
    private float lastDownVelocity;
    private bool groundedStatus;
    private AudioSource audio;

    public List<AudioClip> dropSounds = new List<AudioClip>();

    // Start is called before the first frame update
    void Start()
    {
        controller = transform.parent.GetComponent<CharacterController>();
        audio = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        makeDroppingSounds();
    }

    private void makeDroppingSounds()
    {
        if(controller.isGrounded && lastDownVelocity < 20f && !groundedStatus)
        {
            // Volume is a tenth of that speed, capped at 1: falling at -6 gives 0.6, and -10 or
            // faster gives full volume.
            audio.volume = Mathf.Clamp01(Mathf.Abs(lastDownVelocity) * 0.1f);
            audio.PlayOneShot(dropSounds[Random.Range(0, dropSounds.Count)]);
        }

        lastDownVelocity = controller.velocity.y;
        groundedStatus = controller.isGrounded;
    }
}
