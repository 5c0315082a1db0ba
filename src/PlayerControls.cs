/*
 * Drives a first-person character from keyboard input each frame by feeding a movement vector and
 * jump flag into a CharacterMotor on the same object, and plays footstep clips while it moves on
 * the ground. If the static instance is already set when Start runs, this object deactivates
 * itself; otherwise it claims instance. Footsteps come from a shuffled queue of clip indices, so
 * each clip plays once before any repeats, and a coroutine flag spaces them by speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerControls : MonoBehaviour {
    
    public static PlayerControls instance;
    public bool canControl = true;
    public float walkSpeed = 5f;
    public float runSpeed = 8f;
    public float airControl = 0.3f;

    public List<AudioClip> stepSounds = new List<AudioClip>();
    private List<int> soundRotation = new List<int>();

    private CharacterController controller;
    private float airSpeed;

    private CharacterMotor motor;

    private AudioSource audio;
    private bool stepSoundPlaying;
	
	void Start () {
        if (instance != null) {
            this.gameObject.SetActive(false);
        } else {
            instance = this;
            controller = GetComponent<CharacterController>();
            motor = GetComponent<CharacterMotor>();
            // Fixed at Start from the inspector values, e.g. 5 × 0.3 gives 1.5.
            airSpeed = walkSpeed * airControl;
            audio = GetComponent<AudioSource>();
        }
	}

    void Update() {
        if (canControl) {
            move();

            makeStepSounds();
        }
    }

    private void move() {
        Vector3 forwardMove = transform.TransformDirection(Vector3.forward) * Input.GetAxis("Vertical");
        Vector3 sideMove = transform.TransformDirection(Vector3.right) * Input.GetAxis("Horizontal");

        float speed = Input.GetKey(KeyCode.LeftShift) ? runSpeed : walkSpeed;

        // Normalizing keeps diagonal input from being faster: forward 1 plus side 1 still yields
        // magnitude equal to speed. Zero input stays zero.
        motor.inputMoveDirection = speed * (forwardMove + sideMove).normalized;

        // GetButtonDown is true only on the press frame, so inputJump is a one-frame pulse.
        if (Input.GetButtonDown("Jump")) {
            motor.inputJump = true;
        } else {
            motor.inputJump = false;
        }
    }

    private void makeStepSounds() {
        if (Input.GetAxis("Vertical") != 0 || Input.GetAxis("Horizontal") != 0) {
            if (controller.isGrounded) {
                // Compares squared speed, so 2 means roughly 1.41 units per second.
                if (controller.velocity.sqrMagnitude > 2f) {
                    if (soundRotation.Count == 0) {
                        List<int> remainingIndices = new List<int>();
                        for (int i = 0; i < stepSounds.Count; i++) {
                            remainingIndices.Add(i);
                        }
                        while (remainingIndices.Count > 0) {
                            int randomIndex = UnityEngine.Random.Range(0, remainingIndices.Count);
                            soundRotation.Add(remainingIndices[randomIndex]);
                            remainingIndices.RemoveAt(randomIndex);
                        }
                    }
                    if (!stepSoundPlaying) {
                        audio.PlayOneShot(stepSounds[soundRotation[0]]);
                        soundRotation.RemoveAt(0);
                        StartCoroutine(waitForStepSound());
                    }
                }
            }
        }
    }

    IEnumerator waitForStepSound() {
        stepSoundPlaying = true;
        // The delay falls between 0.25 and 0.5 seconds; a squared speed of 16 gives 5 / 16 =
        // 0.3125 seconds.
        yield return new WaitForSeconds(5f / Mathf.Clamp(controller.velocity.sqrMagnitude, 10f, 20f));
        stepSoundPlaying = false;
    }
}
