using StandIn;
using UnityEngine;
using Xunit;

public class RopeTests
{
    [Fact]
    public void tiedEyeletIsPulledTowardsTheReelWhenWinding()
    {
        SceneBuilder scene = Play.start();
        Rope rope = scene.reel.rope;
        rope.windSpeed = 4;
        // unwind, turn to the tip and take it, turn to the eyelet and look down at it
        Play.run("1 Interact", "40", "2 MouseX=1", "3", "1 Interact", "4 MouseX=1", "2 MouseY=-1", "3");
        Assert.Same(scene.ropeTip, PlayerInventory.instance.currentItem);
        // tie, untie, tie again
        Play.run("1 Interact", "1");
        Assert.True(scene.eyelet.isConnected);
        Play.run("1 Interact", "1");
        Assert.False(scene.eyelet.isConnected);
        Play.run("1 Interact", "1");
        Assert.Same(scene.ropeTip, scene.eyelet.connectedTo);
        Vector3 reel = scene.reel.transform.position;
        float before = Vector3.Distance(scene.eyelet.transform.position, reel);
        // back to the reel: stop, then wind in
        Play.run("2 MouseY=1", "6 MouseX=-1", "3", "1 Interact", "1", "1 Interact", "40");
        Assert.Equal(Rope.WindDirection.wind, rope.windDirection);
        Assert.True(Vector3.Distance(scene.eyelet.transform.position, reel) < before - 0.5f);
        Assert.True(Vector3.Distance(scene.eyelet.transform.position, rope.transform.position) <= rope.getRopeLength() + 0.1f);
    }

    [Fact]
    public void reelCyclesItsStatesSkipsStopAtTheEndsAndTheTipDropsBeyondTheLength()
    {
        SceneBuilder scene = Play.start(frames: 2);
        InteractableReel reel = scene.reel;
        Rope rope = reel.rope;
        rope.windSpeed = 50;
        Transform roll = reel.transform.GetChild(0);
        reel.interact(null);
        Engine.Run(3);
        Assert.Equal(Rope.WindDirection.unwind, rope.windDirection);
        Assert.Equal(3, rope.getRopeLength(), 3);
        Quaternion turned = roll.localRotation; // the roll turns with the rope, and stands when it stops
        Assert.NotEqual(Quaternion.identity, turned);
        reel.interact(null);
        Engine.Run(2);
        Assert.Equal(Rope.WindDirection.stop, rope.windDirection);
        Assert.Equal(3, rope.getRopeLength(), 3);
        Assert.Equal(turned, roll.localRotation);
        reel.interact(null);
        Engine.Run(1);
        Assert.Equal(Rope.WindDirection.wind, rope.windDirection);
        Assert.Equal(2, rope.getRopeLength(), 3);
        reel.interact(null);
        Assert.Equal(Rope.WindDirection.stop, rope.windDirection);

        // full: stopping winds straight back in; empty: stopping unwinds straight away
        reel.interact(null);
        Engine.Run(12);
        Assert.Equal(rope.totalLength, rope.getRopeLength());
        reel.interact(null);
        Assert.Equal(Rope.WindDirection.wind, rope.windDirection);
        Engine.Run(12);
        Assert.Equal(0, rope.getRopeLength());
        reel.interact(null);
        Assert.Equal(Rope.WindDirection.unwind, rope.windDirection);

        // the held tip stays within the rope's length, and is dropped once the rope is shorter
        Engine.Run(6);
        scene.ropeTip.interact(scene.player.transform);
        Engine.Run(2);
        Assert.Same(scene.ropeTip, PlayerInventory.instance.currentItem);
        reel.interact(null);
        reel.interact(null);
        Engine.Run(8);
        Assert.Empty(PlayerInventory.instance.items);
        Assert.Null(scene.ropeTip.transform.parent);
    }
}
