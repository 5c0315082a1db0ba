/*
 * A digging tool that runs a small state machine driven by the mouse and coroutines while it is
 * enabled. While in Drawing, it asks MapGenerator.voxelDrawer to carve with the asset's stencil
 * each frame. The energy slider falls from 1 to 0 during use and fills again during cooldown.
 * Deactivation records the time, so reactivating within coolDownTime starts a cooldown. initialize
 * leaves the component disabled, so Update runs only once something enables it.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class VoxelTool : CollectibleItem
{
    public ToolProperties properties;
    public Transform toolHull;

    /// <summary>
    /// Set by the first Fire1 press after activation; until then, handleDigging does not run.
    /// </summary>
    private bool enableDigging;
    private int diggingState;
    private bool isTimeout;
    private AudioSource audioSource;
    /// <summary>
    /// Negative infinity makes the first activation always pass the cooldown check.
    /// </summary>
    private float timeStamp = float.NegativeInfinity;
    
    /// <summary>
    /// Cycle: Idle, then MouseDown or delayed start, then Drawing, then Cooldown, then back to Idle
    /// through the timer; Waiting holds the start delay and the cooldown timer, and handleDigging
    /// skips it.
    /// </summary>
    private const int Idle = 0, MouseDown = 1, Drawing = 2, Cooldown = 3, Waiting = 4;
    private Stopwatch currentUsageDuration;
    void Start()
    {
        initialize();
    }
    

    private void initialize()
    {
        if (toolHull == null)
        {
            toolHull = transform;
        }
        if (properties.shape == Stencil.shape.Rectangle)
        {
            // The stencil is written into the shared properties asset.
            properties._stencil = new Stencil(properties.stencilLength,properties.stencilWidth ,false);
        }
        else
        {
            properties._stencil = new Stencil(properties.stencilLength, true);
        }

        // Places the hull's centre of mass at its own origin.
        toolHull.GetComponent<Rigidbody>().centerOfMass = Vector3.zero;
        audioSource = GetComponent<AudioSource>();
        currentUsageDuration = new Stopwatch();
        enabled = false;
    }

    void Update()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            enableDigging = true;
        }

        if (enableDigging)
        {
            Transform activeTransform = getOptimizedTransform();
            float yOffset = activeTransform.localPosition.y + properties.YoffsetAddition;

            handleDigging(activeTransform, yOffset);
        }

        // A release while still in MouseDown moves straight to Drawing.
        if (Input.GetMouseButtonUp(0))
        {
            if (diggingState == MouseDown)
            {
                diggingState = Drawing;
            }

            playerAnimator.SetBool("isDigging", false);
        }
    }

    private void handleDigging(Transform drawingTransform, float yOffset)
    {
        switch (diggingState)
        {
            case Idle:
                // With continuousUsage, holding the button restarts use after a cooldown without a
                // new click.
                if (Input.GetMouseButtonDown(0) || (properties.continuousUsage && Input.GetMouseButton(0)))
                {
                    playerAnimator.SetBool("isDigging", true);
                    playerAnimator.Play("ToolUse", 0, 0f);
                    PlayerEnergyUI.instance.slider.gameObject.SetActive(true);
                    PlayerEnergyUI.instance.slider.value = 1;
                    if (properties.drawingStartDelay > 0)
                    {
                        diggingState = Waiting;
                        StopCoroutine(nameof(drawDelay));
                        StartCoroutine(drawDelay());
                    }
                    else
                    {
                        diggingState = MouseDown;
                    }
                }
                break;
            // MouseDown lasts one frame and restarts the usage stopwatch.
            case MouseDown:
                diggingState = Drawing;
                currentUsageDuration.Restart();
                break;
            case Drawing:
                // With maxUsageDuration 0.8 and 0.2 seconds used, the slider shows 0.75.
                PlayerEnergyUI.instance.slider.value = (properties.maxUsageDuration - (float)currentUsageDuration.Elapsed.TotalSeconds) / properties.maxUsageDuration;
                if (currentUsageDuration.Elapsed.TotalSeconds >= properties.maxUsageDuration)
                {
                    diggingState = Cooldown;
                }
                break;
            case Cooldown:
                startCooldown();
                break;
        }

        // Carving happens in the same frame the state becomes Drawing. The frame that switches to
        // Cooldown does not carve.
        if (diggingState == Drawing)
        {
            drawIfReady(drawingTransform, yOffset);
        }
    }

    private System.Collections.IEnumerator drawDelay()
    {
        yield return new WaitForSeconds(properties.drawingStartDelay);
        diggingState = MouseDown;
    }

    private void startCooldown()
    {
        // Waiting is set first so handleDigging ignores the tool until stateTimer switches it to
        // Idle.
        diggingState = Waiting;
        PlayerEnergyUI.instance.slider.gameObject.SetActive(true);
        StartCoroutine(stateTimer(properties.coolDownTime, Idle));
        if (!properties.continuousUsage)
        {
            playerAnimator.SetBool("isDigging", false);
        }
    }
    
    private void drawIfReady(Transform drawingTransform, float yOffset)
    {
        if (MapGenerator.instance == null)
        {
            return;
        }
        // While the map is busy, that frame's carving is skipped.
        if (!MapGenerator.isMapBusy)
        {
            MapGenerator.voxelDrawer.WithStencilByTool(this, drawingTransform, yOffset);
        }
    }


    private System.Collections.IEnumerator stateTimer(float seconds, int stateSwitch)
    {
        Stopwatch stopWatch = Stopwatch.StartNew();
        // The slider fills from 0 to 1: with a cooldown of 2 seconds it shows 0.5 at 1 second.
        // With zero seconds, the state switches on the first step.
        while (stopWatch.ElapsedMilliseconds < seconds * 1000)
        {
            yield return null;
            PlayerEnergyUI.instance.slider.value = (float)stopWatch.Elapsed.TotalSeconds / seconds;
        }

        PlayerEnergyUI.instance.slider.gameObject.SetActive(false);
        diggingState = stateSwitch;
    }

    private Transform getOptimizedTransform()
    {
        //rotation of front transform
        Transform cameraTransform = player.GetChild(0);
        // The player's second child is reused as the aim holder, copying the camera rotation.
        Transform optimizedTransform = player.GetChild(1);
        
        optimizedTransform.rotation = cameraTransform.rotation;
        Vector3 projectedRotation = optimizedTransform.localRotation.eulerAngles;
        //Drop vertical rotation below 12 degree
        if (Mathf.Abs(projectedRotation.x > 180 ? projectedRotation.x - 360 : projectedRotation.x) < 12)
        {
            optimizedTransform.localRotation = Quaternion.Euler(new Vector3(0, projectedRotation.y, projectedRotation.z));
        }

        return optimizedTransform;

    }

    protected override void takeItemSpecific()
    {
    }

    protected override void throwItemSpecific()
    {
        // Disabling stops Update, so a thrown tool ignores input.
        enabled = false;
    }

    public override void activate()
    {
        animationOverride = properties.toolAnimation;
        base.activate();
        playerAnimator.SetFloat("diggingSpeed",  properties.diggingAnimationSpeed);
        enableDigging = false;
        isTimeout = false;
        // With coolDownTime 3, switching away at 10 seconds and back at 11.5 seconds gives 1.5 <
        // 3, so a full cooldown starts.
        if (Time.time - timeStamp < properties.coolDownTime)
        {
            startCooldown();
            return;
        }
        
        diggingState = Idle;
    }

    public override void deactivate()
    {
        timeStamp = Time.time;
        // Stops drawDelay, stateTimer and timeout. activate resets isTimeout, since a stopped
        // timeout would leave it set.
        StopAllCoroutines();
        
        PlayerEnergyUI.instance.slider.gameObject.SetActive(false);
        playerAnimator.SetBool("isDigging", false);
        diggingState = Idle;
        enableDigging = false;
        base.deactivate();
    }

    public void playToolSound(bool isSoft = true)
    {
        // isTimeout blocks overlapping sounds until timeout's random pause ends.
        if (isTimeout) return;
        isTimeout = true;
        var clips = isSoft ? properties.toolSounds.SoftSounds : properties.toolSounds.HardSounds;
        audioSource.pitch = Random.Range(0.95f, 1.05f);
        // The chosen sound list must not be empty, or the index is out of range.
        audioSource.clip = clips[Random.Range(0, clips.Count)];
        audioSource.Play();
        StartCoroutine(timeout());
    }

    private System.Collections.IEnumerator timeout()
    {
        yield return new WaitForSeconds(Random.Range(properties.minSoundWaiting, properties.maxSoundWaiting));
        isTimeout = false;
    }
}
