using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps used objects (like exploded dynamite) deactivated for later reuse.
/// </summary>
public class ObjectPoolManager : MonoBehaviour
{
    public static ObjectPoolManager instance;
    public List<GameObject> pool = new List<GameObject>();

    private void Awake()
    {
        instance = this;
    }

    public void returnObjectToPool(GameObject obj)
    {
        obj.SetActive(false);
        if (!pool.Contains(obj))
        {
            pool.Add(obj);
        }
    }
}
