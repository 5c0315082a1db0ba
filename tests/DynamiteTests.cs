/*
 * Tests dynamite sticks by playing scripted frames of input. pickUp is the shared setup: it starts
 * a scene with three sticks, sets the middle stick's fuse and radius, and turns the player to pick
 * that stick up. The tests then throw a lit stick, chain explosions, or put a lit stick away, and
 * check the voxel map, a pushed body, camera shake, the explosion counts, the radii and the object
 * pool. countExplosions counts each stick's onExplode calls in its own slot.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DynamiteTests
{
    // Turns to the middle stick and picks it up.
    static SceneBuilder pickUp(float delay, float radius = 3f)
    {
        SceneBuilder scene = Play.start();
        scene.sticks[1].explosionDelay = delay;
        scene.sticks[1].explosionRadius = radius;
        Play.run("5", "3 MouseX=-1", "2 MouseY=-1", "1 MouseY=-0.85", "2", "2 Interact", "2");
        // Checks that the setup worked, so every test starts with the middle stick as the current
        // item.
        Assert.Same(scene.sticks[1], PlayerInventory.instance.currentItem);
        return scene;
    }

    static int[] countExplosions(Dynamite[] sticks)
    {
        int[] count = new int[sticks.Length];
        for (int i = 0; i < sticks.Length; i++)
        {
            // Copies the loop variable because a C# for loop shares one i across all iterations.
            // If the lambda captured i, every listener would read 3 once the loop ended, and each
            // increment would go out of range.
            int index = i;
            sticks[i].onExplode.AddListener(() => count[index]++);
        }
        return count;
    }

    [Fact]
    public void aThrownLitStickCarvesAHolePushesABodyAndGoesBackToThePool()
    {
        SceneBuilder scene = pickUp(1.4f);
        Dynamite stick = scene.sticks[1];
        int zeros = 0;
        MapGenerator.voxelDrawer.cubeChangedToZero.AddListener((index, material) => zeros++);
        Rigidbody body = new GameObject("Body", typeof(BoxCollider)).AddComponent<Rigidbody>();
        body.useGravity = false;
        // Puts the body 1 m above the ground at x 7, z 10.5 with gravity off, so only the
        // explosion can move it.
        body.transform.position = new Vector3(7f, SceneBuilder.groundHeight(7f, 10.5f) + 1f, 10.5f);
        // 58 frames after Fire1, at 0.02 s per frame, make 1.16 s, which is short of the 1.4 s
        // fuse. The stick is lying down and the voxel below it is still solid. The next 20 frames
        // pass the 1.4 s mark.
        Play.run("1 Fire1", "2 Q", "55");
        Assert.Empty(PlayerInventory.instance.items);
        Vector3 lying = stick.transform.position;
        // Finds the index of the voxel half a metre below the stick by dividing that point by the
        // voxel side length and rounding.
        Vector3Int below = Vector3Int.RoundToInt((lying + Vector3.down * 0.5f) / MapGenerator.voxelSideLength);
        Assert.True(MapGenerator.instance.getGlobalMapValue(below).getValue() > 0);
        Play.run("20");
        Assert.Equal(lying, stick.transform.position);
        Assert.False(stick.GetComponent<Renderer>().enabled);
        Assert.True(zeros > 0);
        Assert.Equal(0, MapGenerator.instance.getGlobalMapValue(below).getValue());
        // A positive dot product means the body's velocity points away from where the stick lay.
        Assert.True(Vector3.Dot(body.velocity, body.transform.position - lying) > 0);
        Transform camera = scene.player.transform.GetChild(0);
        // The camera has left its rest offset of (0, 0.6, 0), so it is shaking; 150 frames later
        // it is back at that offset.
        Assert.NotEqual(new Vector3(0, 0.6f, 0), camera.localPosition);
        Play.run("150");
        Assert.False(stick.gameObject.activeSelf);
        Assert.Contains(stick.gameObject, ObjectPoolManager.instance.pool);
        Assert.True(stick.GetComponent<Renderer>().enabled);
        Assert.Equal(new Vector3(0, 0.6f, 0), camera.localPosition);
    }

    [Fact]
    public void sticksInReachExplodeOnceWithABiggerRadiusCappedAt5AndOnlyThreeLinksDeep()
    {
        SceneBuilder scene = pickUp(0.1f, 6f);
        // Adds two more sticks at x 7.5 and x 8.5, for five in all, so the chain can reach three
        // links deep.
        Dynamite[] sticks = scene.sticks.Concat(new[] { 7.5f, 8.5f }.Select(x =>
            SceneBuilder.dynamite("Extra", new Vector3(x, SceneBuilder.groundHeight(x, 10f) + 0.3f, 10f)))).ToArray();
        int[] count = countExplosions(sticks);
        Play.run("1 Fire1", "10");
        Assert.Equal(new[] { 1, 1, 1, 1, 1 }, count);
        // Held: 6 voxels are 3 m; then 3.9, then 5.07 capped at 5.
        Assert.Equal(new[] { 3.9f, 3f, 5f, 5f, 5f }, sticks.Select(s => Mathf.Round(s.explosionRadius * 100) / 100));
        Play.run("150");
        // The links three deep neither carve nor go back to the pool.
        Assert.Equal(new[] { false, false, false, true, true }, sticks.Select(s => s.gameObject.activeSelf));
        Assert.Equal(3, ObjectPoolManager.instance.pool.Count);
    }

    [Fact]
    public void puttingALitStickAwayCancelsItsFuse()
    {
        SceneBuilder scene = pickUp(0.2f);
        int[] count = countExplosions(scene.sticks);
        // Key 0 is pressed within the 0.2 s fuse. Then 20 frames, which make 0.4 s, pass without
        // any explosion, and the stick stays in the inventory while inactive.
        Play.run("1 Fire1", "2 Alpha0", "20");
        Assert.Equal(new[] { 0, 0, 0 }, count);
        Assert.False(scene.sticks[1].gameObject.activeSelf);
        Assert.Single(PlayerInventory.instance.items);
        // Key 1 followed by Fire1 lights the stick again, and 15 frames, which make 0.3 s, outlast
        // the 0.2 s fuse, so it explodes once.
        Play.run("1 Alpha1", "1 Fire1", "15");
        Assert.Equal(1, count[1]);
    }
}
