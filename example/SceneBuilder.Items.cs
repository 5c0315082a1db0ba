// The example's scene: a few plain collectible items lying in front of the player.
using UnityEngine;

public partial class SceneBuilder
{
    public CollectibleItem[] items;

    partial void buildItems()
    {
        string[] names = { "Stone", "Crystal", "Lamp", "Pick" };
        items = new CollectibleItem[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            // In a row ahead and to the right of the player, resting on the ground.
            float x = 8.5f + 0.4f * i, z = 9.3f;
            GameObject item = new GameObject(names[i]);
            item.SetActive(false);
            item.transform.position = new Vector3(x, groundHeight(x, z) + 0.15f, z);
            item.transform.localScale = Vector3.one * 0.3f;
            items[i] = collectible<CollectibleItem>(item, Vector3.one, "Q: throw " + names[i], "0: empty hands");
            item.AddComponent<AudioSource>();
            item.AddComponent<DropSoundEffect>().clips.Add(clip("drop " + names[i]));
            item.SetActive(true);
        }
    }
}
