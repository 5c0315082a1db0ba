using System;
using System.Runtime.Serialization;
using UnityEngine;

public class Vector3IntSerializationSurrogate :ISerializationSurrogate
{
    // Method called to serialize a vector3Int object (i want to see these serialized as 2 bytes).
    public void GetObjectData(System.Object obj, SerializationInfo info, StreamingContext context)
    {
        Vector3Int value = (Vector3Int)obj;
        // Coordinates are stored as shorts, so any value outside -32768 to 32767 wraps around when
        // it is saved.
        info.AddValue("x", (short)value.x);
        info.AddValue("y", (short)value.y);
        info.AddValue("z", (short)value.z);
        // xyz here are the names of the storage values, as in, how they'll be saved in the file!
    }
 
    // Method called to deserialize a Vector3Int object
    public System.Object SetObjectData(System.Object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
        // Vector3Int is a struct, so the changed copy has to be returned; the obj passed in is not
        // changed.
        Vector3Int value = (Vector3Int)obj;
        // by the names specified before...
        value.x = (short)info.GetValue("x", typeof(short));
        value.y = (short)info.GetValue("y", typeof(short));
        value.z = (short)info.GetValue("z", typeof(short));
        return value;
    }
}
