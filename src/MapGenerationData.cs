public enum MapStatus
{
    /// <summary>
    /// This map is currently a noise-generated map
    /// </summary>
    noiseTerrain,

    /// <summary>
    /// This map is currently a HeightMap generated map + a noise generated map
    /// </summary>
    heightmapAndNoise,

    /// <summary>
    /// This map is empty
    /// </summary>
    empty
}


/// <summary>
/// Unity saves enum fields by integer value, so reordering these changes stored selections.
/// </summary>
[System.Serializable]
public enum GenerationType
{
    none,

    heightMap,
    noise
}
