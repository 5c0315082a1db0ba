using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the energy bar that the voxel tool shows, fills and hides.
/// </summary>
public class PlayerEnergyUI : MonoBehaviour
{
    public static PlayerEnergyUI instance;
    public Slider slider;

    private void Awake()
    {
        instance = this;
    }
}
