/*
 * Plays the inherited sound on collisions whose squared relative speed reaches 3, at 0.04 volume
 * per squared unit, reaching full volume at 25.
 */
using UnityEngine;

public class DropSoundEffect : SoundVariation
{
    Rigidbody _rigidbody;

    void Start()
    {
        _rigidbody = transform.GetComponent<Rigidbody>();    
    }
    private void OnCollisionEnter(Collision other)
    {
        Vector3 velocity = other.relativeVelocity;
        if(velocity.sqrMagnitude < 3f) {
            return;
        }
        float volume = Mathf.Clamp01(velocity.sqrMagnitude * 0.04f);
        Play(volume);
    }
}
