// The example's scene, issue 7: a voxel tool on the ground in front of the player and the energy bar.
using UnityEngine;
using UnityEngine.UI;

public partial class SceneBuilder
{
    public VoxelTool tool;

    partial void buildTool()
    {
        ToolSounds sounds = ScriptableObject.CreateInstance<ToolSounds>();
        sounds.SoftSounds.AddRange(new[] { clip("soft1"), clip("soft2") });
        sounds.HardSounds.AddRange(new[] { clip("hard1"), clip("hard2") });
        ToolProperties properties = ScriptableObject.CreateInstance<ToolProperties>();
        properties.coolDownTime = 1;
        properties.voxelMaterialLibrary = textureBundle.voxelMaterialLibrary;
        properties.toolSounds = sounds;
        // A bonus and a softness for each of the map profile's materials, harder ones cut slower.
        foreach (byte material in mapProfile.voxelMaterial)
        {
            properties.materialBonus.Add(1f / (1 + material));
            sounds.softnessLookup.Add(material < 2);
        }

        GameObject item = new GameObject("Voxel tool");
        item.SetActive(false);
        item.transform.position = new Vector3(8, groundHeight(8, 10) + 0.2f, 10);
        item.AddComponent<AudioSource>();
        tool = collectible<VoxelTool>(item, new Vector3(0.3f, 0.3f, 0.8f), "Fire1: dig", "Q: throw");
        tool.properties = properties;
        item.SetActive(true);

        GameObject energy = new GameObject("Energy");
        energy.SetActive(false);
        GameObject slider = child(energy, "Energy slider", Vector3.zero);
        slider.AddComponent<RectTransform>();
        energy.AddComponent<PlayerEnergyUI>().slider = slider.AddComponent<Slider>();
        slider.SetActive(false);
        energy.SetActive(true);
    }
}
