/*
 * Holds the MapGenerator passed to its constructor and returns it as a Component through
 * extractData.
 */
using UnityEngine;

[System.Serializable]
public class MapGeneratorPersistence
{
    private MapGenerator parent;
    public MapGeneratorPersistence(MapGenerator parent)
    {
        this.parent = parent;
    }

    public Component extractData()
    {
        return this.parent;
    }

}
