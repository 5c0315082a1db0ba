using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

/*
 To serialize a point dictionary, you need to create a serialization-surrogate for every single default-type in the dictionary,
 because Serialization-Specifications can only be for a specific type, integer are not magically parsable and so forth.
 */
public class DictionarySerializationSurrogate: ISerializationSurrogate {

    // Method called to serialize a Dictionary object.
    public void GetObjectData(System.Object obj, SerializationInfo info, StreamingContext context)
    {
        Dictionary<Vector3Int, VoxelValue> dictionary = (Dictionary<Vector3Int, VoxelValue>)obj;
        int i = 0;
        foreach (Vector3Int key in dictionary.Keys)
        {
            // The entries are stored as numbered pairs k0,v0,k1,v1..., so the count can be read
            // back as half of the member count.
            info.AddValue("k" + i, key);
            info.AddValue("v" + i, dictionary[key]);
            i++;
        }
    }
 
    // Method called to deserialize a Dictionary object
    public System.Object SetObjectData(System.Object obj, SerializationInfo info,
        StreamingContext context, ISurrogateSelector selector)
    {
        // obj comes uninitialized, without its constructor run, so a new dictionary is filled and returned in its
        // place.
        Dictionary<Vector3Int, VoxelValue> dictionary = new Dictionary<Vector3Int, VoxelValue>();
        // This relies on the pairs being the only members; any extra member would throw off the
        // count.
        int entryCount = info.MemberCount / 2;
        for (int i = 0; i < entryCount; i++)
        {
            Vector3Int key = (Vector3Int)info.GetValue("k" + i, typeof(Vector3Int));
            VoxelValue value = (VoxelValue)info.GetValue("v" + i, typeof(VoxelValue));
            // Add throws if a key appears twice.
            dictionary.Add(key, value);
        }

        obj = dictionary;
        return obj;
    }
    
}
