using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ToolTests
{
    static Mesh chunkMesh(Vector3Int index)
    {
        return MapGenerator.instance.chunksMap[HelperFunctions.getChunkIDFromIndexPoint(index)].GetComponent<MeshFilter>().sharedMesh;
    }

    // Runs single frames until done, at most 200.
    static void until(Func<bool> done, string line = "1 Fire1")
    {
        for (int n = 0; !done() && n < 200; n++)
        {
            Play.run(line);
        }
    }

    // Looks down at the ground and picks up the tool; returns the values of a short column under the crosshair.
    static Func<int> pickUpToolAndAim(SceneBuilder scene, out Vector3Int index)
    {
        Play.run("6 MouseY=-0.5", "1 Interact");
        Transform camera = scene.player.transform.GetChild(0);
        Assert.True(Physics.Raycast(camera.position, camera.forward, out RaycastHit hit, 5));
        Vector3Int point = index = HelperFunctions.worldPointToGlobalIndexPoint(hit.point);
        return () =>
        {
            int sum = 0;
            for (int y = -2; y <= 1; y++)
            {
                sum += MapGenerator.instance.getGlobalMapValue(point + new Vector3Int(0, y, 0), false).getValue();
            }
            return sum;
        };
    }

    [Fact]
    public void holdingFire1AtTheGroundLowersTheValuesUnderTheCrosshairAndChangesTheMesh()
    {
        SceneBuilder scene = Play.start();
        scene.tool.properties.coolDownTime = 0.2f;
        scene.tool.properties.maxUsageDuration = 5;
        Func<int> column = pickUpToolAndAim(scene, out Vector3Int index);
        int before = column();
        int[] triangles = chunkMesh(index).triangles;
        Play.run("6 Fire1");
        Assert.True(column() < before);
        until(() => chunkMesh(index).triangles.Length != triangles.Length);
        Assert.NotEqual(triangles.Length, chunkMesh(index).triangles.Length);
        Slider slider = PlayerEnergyUI.instance.slider;
        Assert.True(slider.gameObject.activeSelf && slider.value < 1);
        AudioSource sound = scene.tool.GetComponent<AudioSource>();
        Assert.True(sound.isPlaying);
        Assert.StartsWith("soft", sound.clip.name);
        // Put away while a sound's wait runs, taken out again: it cools down, then sounds again.
        Play.run("1 Alpha0", "1 Alpha1");
        Assert.True(slider.gameObject.activeSelf);
        until(() => !slider.gameObject.activeSelf, "1");
        // a draw still running may have played one more sound: its wait runs out first
        Play.run("40");
        sound.Stop();
        scene.tool.playToolSound();
        Assert.True(sound.isPlaying);
    }

    [Fact]
    public void aToolThatAddsMatterRaisesTheValuesUnderTheCrosshair()
    {
        SceneBuilder scene = Play.start();
        scene.tool.properties.removeMatter = false;
        Func<int> column = pickUpToolAndAim(scene, out _);
        int before = column();
        Play.run("6 Fire1");
        Assert.True(column() > before);
    }

    [Fact]
    public void toolWaitsDrawsCoolsDownAndGoesBackToIdleAndDigsNothingAtTheSky()
    {
        SceneBuilder scene = Play.start();
        ToolProperties properties = scene.tool.properties;
        properties.continuousUsage = false;
        properties.drawingStartDelay = 0.1f;
        properties.maxUsageDuration = 0.1f;
        properties.coolDownTime = 0.3f;
        Play.run("6 MouseY=-0.5", "1 Interact");
        Slider slider = PlayerEnergyUI.instance.slider;
        Assert.False(slider.gameObject.activeSelf);
        Play.run("12 MouseY=1");
        Vector3Int index = HelperFunctions.worldPointToGlobalIndexPoint(scene.player.transform.position);
        int[] triangles = chunkMesh(index).triangles;
        Animator animator = scene.player.GetComponentInChildren<Animator>();
        Play.run("3 Fire1");
        Assert.True(animator.GetBool("isDigging"));
        Assert.Equal(1, slider.value);
        until(() => slider.value < 1);
        float last = 1;
        until(() => { bool rising = slider.value > last; last = slider.value; return rising; });
        Assert.False(animator.GetBool("isDigging"));
        until(() => !slider.gameObject.activeSelf);
        // Without continuousUsage, holding on or letting go in idle does not start again.
        Play.run("5 Fire1", "3");
        Assert.False(slider.gameObject.activeSelf);
        Assert.Equal(triangles, chunkMesh(index).triangles);

        // Put away and taken out within the cooldown, the cooldown starts over.
        Play.run("1 Fire1");
        until(() => slider.value < 0.5f);
        until(() => slider.value > 0.5f, "1");
        Play.run("1 Alpha0", "1 Alpha1", "1");
        Assert.True(slider.gameObject.activeSelf && slider.value < 0.5f);

        // A slight look up, like a slight look down, digs level.
        Play.run("6 MouseY=-1", "1 MouseY=0.4", "1 Fire1", "1");
        Assert.Equal(354, scene.player.transform.GetChild(0).localEulerAngles.x, 1);
        Assert.Equal(0, scene.player.transform.GetChild(1).localEulerAngles.x, 1);
    }
}
