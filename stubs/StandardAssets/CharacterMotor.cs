// Stand-in for the CharacterMotor of Unity's Standard Assets: moves the CharacterController on its object from inputMoveDirection and inputJump, with gravity and a jump.
using System;
using UnityEngine;

public class CharacterMotor : MonoBehaviour
{
    public bool canControl = true;
    public Vector3 inputMoveDirection = Vector3.zero;
    public bool inputJump;
    public float jumpHeight = 1.0f;
    public float gravity = 20f;
    public float maxFallSpeed = 20f;
    // A small downward speed while grounded keeps the controller on the ground.
    public float groundedFallSpeed = 1f;

    private CharacterController controller;
    private Vector3 velocity;

    void Update()
    {
        if (controller == null)
        {
            controller = GetComponent<CharacterController>();
            if (controller == null)
            {
                return;
            }
        }
        float dt = Time.deltaTime;
        Vector3 wanted = canControl ? inputMoveDirection : Vector3.zero;
        if (controller.isGrounded)
        {
            velocity.x = wanted.x;
            velocity.z = wanted.z;
            velocity.y = -groundedFallSpeed;
            if (canControl && inputJump)
            {
                velocity.y = (float)Math.Sqrt(2f * gravity * jumpHeight);
            }
        }
        else
        {
            velocity.y = Math.Max(velocity.y - gravity * dt, -maxFallSpeed);
        }

        CollisionFlags flags = controller.Move(velocity * dt);

        if ((flags & CollisionFlags.Above) != 0 && velocity.y > 0f)
        {
            velocity.y = 0f;
        }
        if (controller.isGrounded && velocity.y < 0f)
        {
            velocity.y = -groundedFallSpeed;
        }
    }
}
