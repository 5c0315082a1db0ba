/*
 * Checks the scene's moving machines by playing input lines and reading positions, speeds and
 * audio state afterwards. The machines are the elevator basket, the rail cart with its push
 * trigger, and the two music zones. The PlayerForce test sends the trigger callbacks by name with
 * SendMessage instead of walking, so the pushing rules are checked without physics or frames.
 */
using UnityEngine;
using Xunit;

public class MachineTests
{
    [Fact]
    public void theLeversLowerTheBasketAndBringItBackToItsStartWhereItStops()
    {
        SceneBuilder scene = Play.start();
        Transform basket = scene.elevator.transform;
        float start = basket.position.y;
        scene.elevator.directionUp(); // already at the top: a stop
        Assert.Equal(0, scene.elevator.moveDirection);
        Play.run("8 MouseX=-1", "25"); // the down lever
        // The down lever must drop the basket by more than 0.8 units.
        Assert.True(basket.position.y < start - 0.8f);
        Assert.True(basket.GetComponent<AudioSource>().isPlaying);
        Play.run("1 MouseX=8", "2"); // straight on to the reel: the lever is let go
        float held = basket.position.y;
        Play.run("10");
        // Ten more frames leave the height unchanged to three decimal places: the basket holds
        // still once the lever is released.
        Assert.Equal(held, basket.position.y, 3);
        Assert.False(basket.GetComponent<AudioSource>().isPlaying);
        Play.run("10 MouseX=-1", "40"); // the up lever
        // The up lever brings the basket back to a narrow band at its start height.
        Assert.InRange(basket.position.y, start - 0.01f, start + 0.1f);
        Assert.False(basket.GetComponent<AudioSource>().isPlaying);
        // Reaching the start stops the basket and turns its component off.
        Assert.False(scene.elevator.enabled);
    }

    [Fact]
    public void standingInTheCartsTriggerPushesItAlongItsRailsAndLeavingOrABlockerStopsIt()
    {
        SceneBuilder scene = Play.start();
        Transform cart = scene.cart.transform;
        Vector3 start = cart.position;
        Play.run("25 Vertical=-1"); // backwards into the push trigger
        // The cart moves back along z while x stays at 8, so it keeps to its rail line.
        Assert.True(cart.position.z < start.z - 0.2f);
        Assert.Equal(8f, cart.position.x, 3);
        Play.run("40");
        // The position is taken after 40 idle frames, once the player has left the trigger.
        float stopped = cart.position.z;
        Play.run("5");
        Assert.Equal(0f, scene.cart.metersPerSecond);
        // Five further frames move it by less than the fourth decimal place.
        Assert.Equal(stopped, cart.position.z, 4);
        Play.run("150 Vertical=-1"); // on to the Blocker, which holds it however hard it is pushed
        Assert.InRange(cart.position.z, -1.6f, -1f);
    }

    [Fact]
    public void thePushingRulesOfPlayerForce()
    {
        SceneBuilder scene = Play.start();
        VehicleFollowSpline cart = scene.cart;
        PlayerForce force = cart.GetComponentInChildren<PlayerForce>();
        Collider player = scene.player.GetComponent<CharacterController>();
        Collider blocker = GameObject.FindGameObjectWithTag("Blocker").GetComponent<Collider>();
        force.direction = -1;
        // A player staying in the trigger with direction -1 sets the speed to -3.
        force.gameObject.SendMessage("OnTriggerStay", player);
        Assert.Equal(-3f, cart.metersPerSecond);
        // Entering a blocker zeroes the speed at once.
        force.gameObject.SendMessage("OnTriggerEnter", blocker);
        Assert.Equal(0f, cart.metersPerSecond);
        force.gameObject.SendMessage("OnTriggerStay", blocker); // only the player pushes
        force.gameObject.SendMessage("OnTriggerStay", player); // not past a blocker
        Assert.Equal(0f, cart.metersPerSecond);
        // After the blocker leaves, the player's stay pushes again.
        force.gameObject.SendMessage("OnTriggerExit", blocker);
        force.gameObject.SendMessage("OnTriggerStay", player);
        Assert.Equal(-3f, cart.metersPerSecond);
        // Leaving the trigger stops the cart.
        force.gameObject.SendMessage("OnTriggerExit", player);
        Assert.Equal(0f, cart.metersPerSecond);
        cart.attachedToSpline = false; // off its rails, the cart is not pushed
        force.gameObject.SendMessage("OnTriggerStay", player);
        Assert.Equal(0f, cart.metersPerSecond);
    }

    [Fact]
    public void walkingFromOneZoneIntoTheOtherSwapsTheMusicAndComingBackResumesIt()
    {
        // The static outlives a scene, so clearing it lets the new scene's boxes take it afresh.
        MusicBox.musicBox = null;
        SceneBuilder scene = Play.start();
        AudioSource first = scene.musicBoxes[0].GetComponent<AudioSource>();
        AudioSource second = scene.musicBoxes[1].GetComponent<AudioSource>();
        // Walking -x for twenty frames enters the first zone; a hundred idle frames let its volume
        // rise to full.
        Play.run("20 Horizontal=-1", "100");
        Assert.True(first.isPlaying && first.volume >= 1f);
        Assert.False(second.isPlaying);
        Play.run("40 Horizontal=-1", "50");
        // Halfway into the second zone both sources play, one fading out and one fading in.
        Assert.True(first.volume < 0.6f && second.volume > 0.4f);
        Play.run("50");
        Assert.False(first.isPlaying);
        Assert.True(second.isPlaying && second.volume >= 1f);
        Play.run("40 Horizontal=1");
        Assert.True(first.isPlaying);
        // Coming back resumes the first clip past three seconds instead of from its start.
        Assert.True(first.time > 3f); // where it stopped, not from the beginning
    }
}
