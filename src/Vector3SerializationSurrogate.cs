using System;
using System.Runtime.Serialization;
using UnityEngine;

public class Vector3SerializationSurrogate: ISerializationSurrogate {
    
    // Method called to serialize a Vector3 object (used for positioning).
    public void GetObjectData(System.Object obj, SerializationInfo info, StreamingContext context) {
        Vector3 value = (Vector3)obj;
        info.AddValue("x", value.x);
        info.AddValue("y", value.y);
        info.AddValue("z", value.z);
    }
 
    // Method called to deserialize a Vector3 object
    public System.Object SetObjectData(System.Object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector) {
        // Vector3 is a struct, so the copy is assigned back to obj before returning it.
        Vector3 value = (Vector3)obj;
        value.x = (float)info.GetValue("x", typeof(float));
        value.y = (float)info.GetValue("y", typeof(float));
        value.z = (float)info.GetValue("z", typeof(float));
        obj = value;
        return obj;
    }
}
