// The elevator with its levers (behind the player, left), the mine cart (behind him) and two music zones (left).
using UnityEngine;

public partial class SceneBuilder
{
    public Elevator elevator;
    public VehicleFollowSpline cart;
    public MusicBox[] musicBoxes = new MusicBox[2];

    /// <summary>
    /// Builds the elevator and its two levers, then the mine cart on its rail with a push trigger
    /// and a blocker, then two music zones; the two local helpers are shared by the cart and music
    /// parts.
    /// </summary>
    partial void buildMachines()
    {
        // Triggers on the Ignore Raycast layer: rays pass through them.
        GameObject trigger(GameObject gameObject, Vector3 size)
        {
            gameObject.layer = 2;
            gameObject.AddComponent<BoxCollider>().size = size;
            gameObject.GetComponent<BoxCollider>().isTrigger = true;
            return gameObject;
        }
        // A rail point on the line x = 8, half a metre above the noise ground at that z.
        Vector3 rail(float z) => new Vector3(8, groundHeight(8, z) + 0.5f, z);

        // The basket's parent has its local z up, as the elevator's model.
        GameObject shaft = new GameObject("Elevator");
        shaft.transform.position = new Vector3(3, groundHeight(3, 0.5f) + 3, 0.5f);
        shaft.transform.rotation = Quaternion.Euler(-90, 0, 0);
        GameObject basket = child(shaft, "Basket", Vector3.zero);
        basket.SetActive(false);
        visible(basket);
        // No gravity, so the basket does not fall from the shaft's height, 3 above the ground at
        // (3, 0.5).
        basket.AddComponent<Rigidbody>().useGravity = false;
        basket.AddComponent<BoxCollider>().size = new Vector3(2, 2, 0.2f);
        basket.AddComponent<AudioSource>().clip = clip("elevator");
        elevator = basket.AddComponent<Elevator>();
        elevator.elevatorBasket = basket.transform;
        elevator.speed = 100;
        basket.SetActive(true);
        // Looking at a lever runs the elevator, looking away stops it.
        for (int i = 0; i < 2; i++)
        {
            GameObject lever = new GameObject("Lever " + i);
            lever.SetActive(false);
            lever.tag = "Interactable";
            // Lever 0 stands at (6.2, 6.8) and lever 1 at (6.8, 6.2), both 1.8 above the ground at
            // (8, 8), the same height the rope's reel uses.
            lever.transform.position = new Vector3(6.2f + 0.6f * i, groundHeight(8, 8) + 1.8f, 6.8f - 0.6f * i);
            lever.AddComponent<BoxCollider>().size = new Vector3(0.2f, 1, 0.6f);
            DraggableItem item = lever.AddComponent<DraggableItem>();
            // Lever 0 sends the basket down and lever 1 sends it up; both stop it when deselected.
            item.onSelection.AddListener(i == 0 ? elevator.directionDown : elevator.directionUp);
            item.onDeselection.AddListener(elevator.stopElevator);
            lever.SetActive(true);
        }

        // Walking backwards into the cart's back pushes it along -z.
        GameObject cartBody = new GameObject("Mine cart");
        cartBody.SetActive(false);
        cartBody.transform.position = rail(4.5f);
        visible(cartBody);
        cartBody.AddComponent<Rigidbody>().useGravity = false;
        cartBody.AddComponent<BoxCollider>().size = new Vector3(1, 1, 1.5f);
        cart = cartBody.AddComponent<VehicleFollowSpline>();
        // z takes 6, 2, -2 and -6, so the path has four points listed from +z to -z, and the cart
        // starts at z 4.5, between the first two.
        for (int z = 6; z >= -6; z -= 4)
        {
            cart.points.Add(new GameObject("Rail") { transform = { position = rail(z) } }.transform);
        }
        cartBody.AddComponent<Vehicle>();
        // The push trigger sits 1.2 towards +z from the cart's centre, a 1.5 by 2 by 1 box whose
        // PlayerForce gets the cart's VehicleFollowSpline.
        trigger(child(cartBody, "Push", new Vector3(0, 0, 1.2f)), new Vector3(1.5f, 2, 1)).AddComponent<PlayerForce>().vehicleFollowSpline = cart;
        cartBody.SetActive(true);
        // A free-standing trigger tagged Blocker on the rail at z -1, between the second and third
        // rail points.
        trigger(new GameObject("Blocker") { tag = "Blocker", transform = { position = rail(-1) } }, new Vector3(2, 2, 0.5f));

        for (int i = 0; i < 2; i++)
        {
            GameObject zone = new GameObject("Music " + i);
            zone.SetActive(false);
            // Zone 0 is centred at x 5 and zone 1 at x 2, both on z 8 and 1 above the ground
            // there.
            zone.transform.position = new Vector3(5 - 3 * i, groundHeight(5 - 3 * i, 8) + 1, 8);
            trigger(zone, new Vector3(2, 3, 2)).AddComponent<AudioSource>().loop = true;
            musicBoxes[i] = zone.AddComponent<MusicBox>();
            // Sixty-second clips: 60 × 44100 = 2,646,000 mono samples each.
            musicBoxes[i].audioClip = clip("music" + i, 60);
            zone.SetActive(true);
        }
    }
}
