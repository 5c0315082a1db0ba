/*
 * Moves an elevator basket vertically through its rigidbody. directionUp, directionDown and
 * stopElevator set moveDirection and apply it at once; FixedUpdate then reapplies it on each
 * physics step until direction 0 zeroes the velocity and disables the component. The sound plays
 * only while vertical speed exceeds 0.5.
 */
using UnityEngine;

public class Elevator : MonoBehaviour
{
    private bool playerIsSteering;
    public Transform elevatorBasket;
    public float speed;
    private bool busy;
    private Vector3 startPosition;
    // 1 = up, 0 = stop, -1 = down
    public int moveDirection;
    public Rigidbody basketBody;
    private AudioSource _audioSource;

    void Start()
    {
        startPosition = elevatorBasket.localPosition;
        basketBody = elevatorBasket.GetComponent<Rigidbody>();
        // Freezing X, Z and rotation leaves only vertical motion.
        basketBody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        _audioSource = GetComponent<AudioSource>();
        

    }

    private void FixedUpdate()
    {
        applyDirection();
        playSound();
    }

    private void applyDirection()
    {
        switch(moveDirection)
        {
            case 1 :
                // Inside FixedUpdate, Time.deltaTime is the fixed step, so speed 100 at a step of
                // 0.02 gives 2 units per second. Upward movement ends once localPosition.z passes
                // its start value.
                basketBody.velocity = speed * Time.deltaTime * Vector3.up;
                if(elevatorBasket.localPosition.z > startPosition.z)
                {
                    moveDirection = 0;
                }
                break;
            case 0: 
                basketBody.velocity = Vector3.zero;
                enabled = false;
                break;
            case -1:
                // Downward motion continues until another call changes moveDirection.
                basketBody.velocity = speed * Time.deltaTime * Vector3.down;
                break;
            default: break;
        }
    }

    private void playSound()
    {
        if(Mathf.Abs(basketBody.velocity.y) > 0.5f)
        {
            if(!_audioSource.isPlaying) _audioSource.Play();
        }
        else
        {
            _audioSource.Stop();
        }

    }

    public void stopElevator()
    {
        if(moveDirection == 0) return;
        moveDirection = 0;
        applyDirection();
        playSound();
    }

    public void directionUp()
    {
        
        moveDirection = 1;
        if(elevatorBasket.localPosition.z >= startPosition.z)
        {
            moveDirection = 0;
        }

        applyDirection();
        playSound();
        // Set after applyDirection, so a refused move (direction 0) stays enabled for one more
        // physics step, which then disables it again.
        enabled = true;

    }

    public void directionDown()
    {
        moveDirection = -1;
        applyDirection();
        playSound();
        enabled = true;
    }
}
