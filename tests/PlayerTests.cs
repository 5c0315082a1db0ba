/*
 * Drives the player through walking, looking, picking up, throwing and the inventory, and reads
 * transforms, UI and screen text afterwards. pickUp calls interact on the first count items in
 * order, with the player's transform and no input. aimAtStone is an input line shared by two tests
 * to put the selection on the first item.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    // Turns the player and tilts the camera onto the first item (the Stone) lying ahead on the right.
    const string aimAtStone = "5 MouseX=0.28 MouseY=-0.74";

    static CollectibleItem[] pickUp(SceneBuilder scene, int count)
    {
        for (int i = 0; i < count; i++)
        {
            scene.items[i].interact(scene.player.transform);
        }
        // Returns the whole item array, so tests can also reach items not picked up.
        return scene.items;
    }

    [Fact]
    public void walkingJumpingAndLookingMoveThePlayerOverTheGround()
    {
        SceneBuilder scene = Play.start();
        Transform player = scene.player.transform;
        CharacterController controller = player.GetComponent<CharacterController>();
        Vector3 start = player.position;
        Play.run("10 Vertical=1");
        // Ten frames forward must move the player between 0.8 and 1 along z.
        Assert.InRange(player.position.z - start.z, 0.8f, 1f);
        Assert.True(controller.isGrounded);
        Play.run("1 Jump", "10");
        Assert.True(player.position.y > start.y + 0.5f && !controller.isGrounded);
        Play.run("25");
        Assert.Contains("Drop sounds: drop", TextScreen.Render());
        // Landing shows the drop sound on screen and plays it above 0.3 volume.
        Assert.True(controller.isGrounded && player.Find("Drop sounds").GetComponent<AudioSource>().volume > 0.3f);
        Play.run("10 MouseX=1 MouseY=1");
        Assert.Equal(150, player.eulerAngles.y, 1);
        Assert.Equal(270, player.GetChild(0).localEulerAngles.x, 1);
    }

    [Fact]
    public void lookingAtAnItemSelectsItAndInteractPicksItUp()
    {
        SceneBuilder scene = Play.start();
        CollectibleItem stone = scene.items[0];
        int selected = 0, deselected = 0;
        stone.onSelection.AddListener(() => selected++);
        stone.onDeselection.AddListener(() => deselected++);
        Image circle = scene.player.GetComponent<PlayerInteractions>().selectionCircle;
        Play.run(aimAtStone, "3");
        // One selection, no deselection, and the circle shown in this colour.
        Assert.Equal((1, 0, true, new Color(0.47f, 0.66f, 0.33f)), (selected, deselected, circle.gameObject.activeSelf, circle.color));
        // Looking up moves the aim off the stone, which deselects it and hides the circle.
        Play.run("3 MouseY=1");
        Assert.Equal((1, 1, false), (selected, deselected, circle.gameObject.activeSelf));
        Play.run("3 MouseY=-1", "1 Interact");
        Assert.Equal(stone, Assert.Single(scene.inventory.items));
        IKControl ik = scene.player.GetComponentInChildren<IKControl>();
        // The stone is parented to the right hand's holding transform.
        Assert.Equal(ik.rightHandHolding, stone.transform.parent);
        Assert.Same(ik.rightHandObj, ik.rightHandTarget); // the hands take the item
        Assert.Contains("text Hints: Q: throw Stone", TextScreen.Render());
        Assert.Matches("Player model IK RightHand at .*, weight 1.00", TextScreen.Render());
        Transform slot = scene.inventory.inventorySpace.GetChild(0);
        // The current slot is scaled to 0.55, and its icon image carries the item's icon.
        Assert.Equal((0.55f, stone.icon), (slot.localScale.x, slot.GetChild(0).GetComponent<Image>().material));
    }

    [Fact]
    public void aFourthItemWithThreeHeldDropsTheCurrentOneIntoTheGround()
    {
        SceneBuilder scene = Play.start();
        CollectibleItem[] items = pickUp(scene, 4);
        // The fourth item takes the current slot, so items[0] is dropped and unparented.
        Assert.Equal(new[] { items[3], items[1], items[2] }, scene.inventory.items);
        Assert.True(items[3] == scene.inventory.currentItem && items[0].transform.parent == null);
        float height = items[0].transform.position.y;
        Play.run("30");
        // The dropped item falls at least half a unit but not below one unit under the ground
        // height.
        Assert.InRange(items[0].transform.position.y, SceneBuilder.groundHeight(8, 8) - 1, height - 0.5f);
    }

    [Fact]
    public void holdingQAimsWithinTheStrengthRangeAndReleasingThrowsAlongTheArc()
    {
        SceneBuilder scene = Play.start();
        CollectibleItem stone = scene.items[0];
        PlayerInteractions interactions = scene.player.GetComponent<PlayerInteractions>();
        // Aims, picks up, tilts up, then holds Q with scroll up for four frames.
        Play.run(aimAtStone, "1 Interact", "5 MouseY=0.5", "4 Q Scroll=1");
        Assert.Equal(130, interactions.throwStrength, 3);
        Play.run("12 Q Scroll=-1");
        // Twelve frames of scroll down bring the strength to 20, the low end of the range.
        Assert.Equal(20, interactions.throwStrength, 3);
        Play.run("5 Q Scroll=1");
        LineRenderer line = scene.player.GetComponent<LineRenderer>();
        Projector projector = interactions.projector;
        // While aiming, the arc preview and the projector are shown, with fewer than 15 points.
        Assert.True(line.enabled && projector.enabled && line.positionCount < 15);
        Vector3 end = line.GetPosition(line.positionCount - 1);
        // A frame without Q releases it, which throws the stone.
        Play.run("1");
        Assert.False(line.enabled || projector.enabled);
        Assert.Empty(scene.inventory.items);
        AudioSource sound = stone.GetComponent<AudioSource>();
        bool loud = false;
        for (int i = 0; i < 40; i++)
        {
            Play.run("1");
            loud |= sound.isPlaying && sound.volume > 0.5f;
        }
        // The stone must have made a loud sound and landed within 0.3 of where the arc ended.
        Assert.True(loud && Vector3.Distance(end, stone.transform.position) < 0.3f);
    }

    [Fact]
    public void inventorySwitchesWrapsEmptiesAndRemovesAndShowsMoney()
    {
        SceneBuilder scene = Play.start();
        PlayerInventory inventory = scene.inventory;
        CollectibleItem[] items = pickUp(scene, 3);
        Play.run("1 ChangeItem", "1", "1 ChangeItem");
        Assert.Equal(items[1], inventory.currentItem);
        Play.run("1 Alpha3");
        // The slot that is no longer current shrinks to 0.35.
        Assert.Equal((items[2], 0.35f), (inventory.currentItem, inventory.inventorySpace.GetChild(0).localScale.x));
        Play.run("1 Alpha0");
        // Alpha0 empties the hands: no current item and no held item active.
        Assert.True(inventory.currentItem == null && items.All(item => !item.gameObject.activeInHierarchy || item == items[3]));
        // A full inventory with empty hands has nothing to drop: the item stays on the ground.
        items[3].interact(scene.player.transform);
        Assert.DoesNotContain(items[3], inventory.items);
        Play.run("1 Alpha1");
        inventory.removeCurrentItem();
        // Removing the item in slot one leaves items[2] current.
        Assert.Equal(items[2], inventory.currentItem);
        inventory.setMoney(50);
        inventory.setMoney(20);
        // The change shown is the new amount minus the old: 20 − 50 = −30.
        Assert.Equal(("20", "-30"), (inventory.moneyDisplay.text, inventory.moneyChange.text));
    }

    [Fact]
    public void stepSoundsPlayEveryClipOnceBeforeRepeating()
    {
        SceneBuilder scene = Play.start();
        List<string> steps = new List<string>();
        string last = "";
        for (int i = 0; i < 80; i++)
        {
            // Walks a small circle, clear of the scene's objects; a step shows for 0.1 s.
            Play.run("1 Horizontal=1 MouseX=0.76");
            string step = TextScreen.Render().Split('\n').FirstOrDefault(l => l.Contains("Player: step")) ?? "";
            // Only a changed, non-empty step line counts as a new step, so a line shown for
            // several frames is recorded once.
            if (step != last && step != "") steps.Add(step);
            last = step;
        }
        // The first three steps are all different, and so are the next three: every clip plays
        // once before any repeats.
        Assert.Equal((3, 3), (steps.Take(3).Distinct().Count(), steps.Skip(3).Take(3).Distinct().Count()));
    }
}
