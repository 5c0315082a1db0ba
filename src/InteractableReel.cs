/*
 * Cycles a Rope between unwind, stop and wind on each interaction, and spins the reel's first
 * child every frame according to the rope's lengthen speed.
 */
using UnityEngine;
using UnityEngine.Events;

public class InteractableReel : InteractableObject
{
    public Rope rope;
    Transform roll;
    /// <summary>
    /// Starts at 0, so the first interaction unwinds.
    /// </summary>
    int windState;
    
    void Start()
    {
        roll = transform.GetChild(0);
    }

    void Update()
    {
        rotateRoll();
    }

    private void rotateRoll()
    {
        // Rotiert die Roll bei verkuerzung, verhaelt sich aber komisch/falsch
        float circumference = 2 * Mathf.PI* 0.3f;
        // The reel is treated as radius 0.3, so its circumference is about 1.885; speed 1 gives
        // about 0.53 turns, or 191 degrees per second around local left.
        float turns = rope.currentLengthenSpeed / circumference;
        float rotationVelocity = 360 * turns;
        roll.Rotate(Time.deltaTime * rotationVelocity * Vector3.left, Space.Self);

    }

    public override void interact(Transform obj)
    {
        // Wind Rope ein oder aus
        // Unwind -> stop -> wind -> stop -> unwind -> ...
        switch(windState)
        {
            case 0: // moment stop -> unwind
                rope.windDirection = Rope.WindDirection.unwind;
                this.windState = 1;
                break;
            case 1: // unwind -> stop
                rope.windDirection = Rope.WindDirection.stop;
                this.windState = 2;
                // If the rope is already within 0.01 of totalLength, this press skips the stopped
                // state and starts winding.
                if(rope.getRopeLength() >= rope.totalLength - 0.01f)
                {
                    rope.windDirection = Rope.WindDirection.wind;
                    this.windState = 3;
                }
                break;
            case 2: // stop -> wind
                rope.windDirection = Rope.WindDirection.wind;
                this.windState = 3;
                break;
            case 3: // wind -> stop
                rope.windDirection = Rope.WindDirection.stop;
                this.windState = 0;
                // Likewise, a rope wound to 0.01 or less skips stopping and starts unwinding.
                if(rope.getRopeLength() <= 0.01f)
                {
                    rope.windDirection = Rope.WindDirection.unwind;
                    this.windState = 1;
                }
                break;
        }
    }
}
