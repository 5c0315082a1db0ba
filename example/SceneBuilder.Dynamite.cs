// The dynamite: a few sticks on the ground in front of the player, and the pool they go back to.
using UnityEngine;

public partial class SceneBuilder
{
    /// <summary>
    /// Holds the three sticks made by buildDynamite, in order along +x.
    /// </summary>
    public Dynamite[] sticks;

    /// <summary>
    /// Creates the object pool before any stick, then sets three sticks in a row at x 6, 6.5 and 7
    /// on z 9.5, each 0.3 above the noise ground height at its own point.
    /// </summary>
    partial void buildDynamite()
    {
        new GameObject("Object pool").AddComponent<ObjectPoolManager>();
        sticks = new Dynamite[3];
        for (int i = 0; i < sticks.Length; i++)
        {
            float x = 6f + 0.5f * i, z = 9.5f;
            sticks[i] = dynamite("Dynamite " + (i + 1), new Vector3(x, groundHeight(x, z) + 0.3f, z));
        }
    }

    public static Dynamite dynamite(string name, Vector3 position)
    {
        GameObject stick = new GameObject(name);
        // Kept inactive while its parts and components are added; it is activated just before
        // returning.
        stick.SetActive(false);
        stick.transform.position = position;
        GameObject fuse = child(stick, "Fuse", new Vector3(0, 0, 0.2f));
        GameObject spark = child(stick, "Spark", new Vector3(0, 0, 0.3f));
        // The spark's path runs from the fuse (local z 0.2) to the fuse tip 0.1 further on, so at
        // speed 0.04 it takes 2.5 seconds to cover it once started.
        FollowSpline path = spark.AddComponent<FollowSpline>();
        path.points.Add(fuse.transform);
        path.points.Add(child(fuse, "Fuse tip", new Vector3(0, 0, 0.1f)).transform);
        path.speed = 0.04f;
        stick.AddComponent<AudioSource>();
        SoundVariation sound = stick.AddComponent<SoundVariation>();
        sound.clips.Add(clip("explosion", 1.5f));
        Dynamite dynamite = collectible<Dynamite>(stick, new Vector3(0.2f, 0.2f, 0.4f), "Fire1: light the fuse", "Q: throw");
        dynamite.enabled = false;
        dynamite._soundVariation = sound;
        stick.SetActive(true);
        return dynamite;
    }
}
