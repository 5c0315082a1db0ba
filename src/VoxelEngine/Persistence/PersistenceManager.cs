/*
 * Keeps a static table of keyed persistentData objects and writes or reads it as a BinaryFormatter
 * file named Data.map under Unity's persistent data path. Each persistentData adds itself to the
 * table in its constructor, so saveMap writes whatever has been constructed so far. Saving,
 * loading from disk and loading from a Resources text asset all get their formatter from
 * createBinaryFormatter, which adds a Vector3Int surrogate and a binder that limits which types
 * may be read. loadMap replaces the table only when the read succeeds, then hands it to
 * MapGenerator.instance.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using UnityEngine;
using Unity.Mathematics;

namespace VoxelEngine.Persistence
{
    public class PersistenceManager
    {
        /// <summary>
        /// Every persistentData constructor fills this table, so keys must be unique, because
        /// Dictionary.Add throws ArgumentException on a repeated key.
        /// </summary>
        public static Dictionary<string, persistentData> saveObjects = new Dictionary<string, persistentData>();
        static string fileName="Data.map";

        public static void saveMap()
        {
            string path=Path.Combine(Application.persistentDataPath,fileName);
            save(saveObjects, path);
        }

        public static void save(object data,string path)
        {
            // File.Create truncates any existing file, so each save fully replaces the previous
            // one.
            BinaryFormatter bf = createBinaryFormatter();
            using FileStream file = File.Create(path);
            bf.Serialize(file, data);
            file.Close();
            Debug.Log("File Saved at "+path);
        }

        static BinaryFormatter createBinaryFormatter()
        {
            BinaryFormatter bf=new BinaryFormatter();
            addSurrogates(bf);
            return bf;
        }

        static void addSurrogates(BinaryFormatter bf)
        {
            SurrogateSelector ss = new SurrogateSelector();
            Vector3IntSerializationSurrogate v3ss = new Vector3IntSerializationSurrogate();
            // Vector3Int values anywhere in the object graph are written and read through v3ss, in
            // every streaming context.
            ss.AddSurrogate(typeof(Vector3Int), new StreamingContext(StreamingContextStates.All), v3ss);
            bf.SurrogateSelector = ss;
            // A save holds only the map's own types and the collections around them, so no other type can be read
            // from a changed file.
            bf.Binder = new SaveTypesBinder();
        }

        class SaveTypesBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Type.GetType gives null for a name it cannot resolve, and such a name is
                // rejected the same way as a disallowed type.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !isSaveType(type)) throw new SerializationException("Not a type of a save: " + typeName);
                return type;
            }

            static bool isSaveType(Type type)
            {
                // Arrays are judged by their element type, so persistentData[] and int[][] pass.
                if (type.IsArray) return isSaveType(type.GetElementType());
                if (type.IsPrimitive || type == typeof(string) || type.Assembly == typeof(persistentData).Assembly || type == typeof(Vector3Int)) return true;
                // A generic collection passes only if each of its type arguments passes too. For
                // example, Dictionary<string, persistentData> passes, but List<object> fails.
                return type.IsGenericType && type.Namespace == "System.Collections.Generic" && type.GetGenericArguments().All(isSaveType);
            }
        }


        public static void loadMap()
        {
            Dictionary<string,persistentData> loaded=(Dictionary<string,persistentData>)load(Path.Combine(Application.persistentDataPath, fileName));
            // load returns null when the file is absent, and returning here keeps the current
            // table and skips MapGenerator. A file whose root is some other type throws
            // InvalidCastException in the cast above.
            if (loaded == null) return;
            saveObjects=loaded;
            MapGenerator.instance.loadMap(saveObjects);
        }


        public static object load(string path)
        {
            if (File.Exists(path))
            {
                BinaryFormatter bf = createBinaryFormatter();
                using FileStream file = File.Open(path, FileMode.Open);
                // Reading goes through SaveTypesBinder, so a file that names a disallowed type
                // throws SerializationException here.
                object mapLoaded = bf.Deserialize(file);
                file.Close();

                Debug.Log("File Loaded from "+path);
                return mapLoaded;
            }
            else
            {
                Debug.LogError("No file at path: "+path+".");
                return null;
            }
        }

        public static object loadResource(string name)
        {
            // Resources.Load returns null when no TextAsset has this name, which leads to the
            // error branch.
            TextAsset textAsset = Resources.Load<TextAsset>(name);
            if(textAsset != null)
            {
                BinaryFormatter bf = createBinaryFormatter();
                Stream stream = new MemoryStream(textAsset.bytes);
                object obj = bf.Deserialize(stream);
                Debug.Log("Resource Loaded: " +name);
                return obj;
            }
            else
            {
                Debug.LogError("No file called "+name+" was found.");
                return null;
            }
            
        }

        
    }


    [System.Serializable]
    public class persistentData
    {
        public persistentData(string Key)
        {
            // Constructing an object also registers it, so each new object is written by the next
            // saveMap. A second object with the same Key makes Add throw, and that object is not
            // registered.
            PersistenceManager.saveObjects.Add(Key,this);
        }
    }
}
