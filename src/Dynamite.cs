/*
 * Held explosive. Update runs only while the component is enabled, which the pickup and throw
 * hooks switch on and off; Fire1 lights the fuse, and after explosionDelay explode hides and
 * freezes the stick. Detonations chain: moveObjects pushes nearby rigidbodies and calls explode on
 * each other enabled stick with depth plus one. Only depths below 3 carve voxels, shake the camera
 * and schedule a return to the pool three seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Dynamite : CollectibleItem
{
    private bool collected = false;
    private bool ignited = false;
    private float initialRadius;
    public float explosionDelay = 2.5f;
    public float explosionRadius = 3f;
    public float forceRadius = 5f;
    public float explosionForce = 10f;
    public UnityEvent onExplode;
    public SoundVariation _soundVariation;
    int explosionCount = 0;

    void Start()
    {
        // Scaled once here; initialRadius keeps the scaled value, so resetData restores it instead
        // of an enlarged chained radius.
        if(MapGenerator.instance != null) explosionRadius *= MapGenerator.voxelSideLength;
        initialRadius = explosionRadius;
    }

    void Update()
    {
        if(!ignited && Input.GetButtonDown("Fire1")) 
        {
            transform.GetChild(1).GetComponent<FollowSpline>().startFollowingSpline(-1);
            StartCoroutine(ignite());
        }
           
    }

    private IEnumerator ignite()
    {
        // Set first so that further presses during the delay start no second fuse.
        ignited = true;
        yield return new WaitForSeconds(explosionDelay);
        explode();
    }

    private void explode(int count = 0)
    {
        explosionCount = count;
        onExplode.Invoke();
        // A held stick is dropped with no force, which also removes it from the inventory.
        if (collected) throwItem(0f);
        setCollider(false, transform);
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<Renderer>().enabled = false;
        _soundVariation.Play(1f);

        if(explosionCount < 3)
        {
            if(MapGenerator.instance != null) MapGenerator.voxelDrawer.DrawSphere(VoxelDrawing.drawConfigurationWithCall, transform.position, explosionRadius, 0, false);
            float distance = Vector3.Distance(transform.position, CameraShake.instance.transform.position);
            // Shake falls off as 1/distance and grows with the radius: at distance 2 with radius 3
            // the intensity is about 0.3, and at distance 1 about 0.6.
            float shakeIntensity = Mathf.Clamp01(1f/(distance + 0.001f)) * 0.6f * explosionRadius/3f;
            CameraShake.instance.ShakeCamera(shakeIntensity, 1.5f);

            StartCoroutine(returnToPool());
        }
        
    }

    private IEnumerator returnToPool()
    {
        moveObjects();
        yield return new WaitForSeconds(3f);
        // Restores colliders, physics, visibility and state before pooling, so a reused stick
        // behaves like a new one.
        resetData();
        ObjectPoolManager.instance.returnObjectToPool(this.gameObject);
    }

    private void resetData()
    {
        setCollider(true, transform);
        GetComponent<Rigidbody>().useGravity = true;
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Renderer>().enabled = true;
        ignited = false;
        explosionCount = 0;
        explosionRadius = initialRadius;
        

    }

    private void moveObjects()
    {
        Vector3 center = transform.position;

        Collider[] colliders = Physics.OverlapSphere(center, forceRadius);
        foreach(Collider hit in colliders)
        {
            Rigidbody rb = hit.GetComponent<Rigidbody>();
            if(rb != null) 
            {
                // Depths 0 and 1 push bodies; deeper links only detonate.
                if(explosionCount < 2)
                {
                    rb.AddExplosionForce(explosionForce, center, forceRadius, 3f);
                }
                
                if(hit.enabled && hit.TryGetComponent<Dynamite>(out Dynamite dynamite))
                {
                    // Each link grows the radius by 1.3, capped at 5: a radius of 3 becomes 3.9,
                    // then 5.07, which is clamped to 5.
                    dynamite.explosionRadius = explosionRadius * 1.3f;
                    dynamite.explosionRadius = Mathf.Clamp(dynamite.explosionRadius, 0f, 5f);
                    // Sticks that already exploded have their colliders disabled, so the overlap
                    // finds neither this stick nor them, and hit.enabled skips those this overlap
                    // found before a deeper link set them off.
                    dynamite.explode(explosionCount + 1);
                }
            }

        }
    }

    protected override void takeItemSpecific()
    {
        collected = true;
        enabled = true;
        
    }

    protected override void throwItemSpecific() {
        collected = false;
        enabled = false;
    }

    public override void deactivate() {
        // Stopping coroutines cancels a burning fuse or a pending pool return before the object is
        // hidden.
        StopAllCoroutines();
        ignited = false;
        base.deactivate();
    }
}
