using UnityEngine;

/// <summary>
/// This class allows you to give properties to a given texture in a work-in-progress way. For example hardness.  
/// </summary>
[System.Serializable] // important, if used in a scriptableObject
public class MaterialProperty
{
    public string materialName;
    public int hardness = 1;
    /// <summary>
    /// -1 means no similar material; the constructor only sets it when another index is given.
    /// </summary>
    public int similarTo = -1;

    public MaterialProperty(string materialName, int similarTo = -1)
    {
        this.materialName = materialName;
        // A similarTo of -1 leaves the field at its default.
        if (similarTo != -1)
        {
            this.similarTo = similarTo;
        }
    }
}
