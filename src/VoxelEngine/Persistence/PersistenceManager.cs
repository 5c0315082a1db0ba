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
        public static Dictionary<string, persistentData> saveObjects = new Dictionary<string, persistentData>();
        static string fileName="Data.map";

        public static void saveMap()
        {
            string path=Path.Combine(Application.persistentDataPath,fileName);
            save(saveObjects, path);
        }

        public static void save(object data,string path)
        {
            BinaryFormatter bf = createBinaryFormatter();
            FileStream file = File.Create(path);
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
            ss.AddSurrogate(typeof(Vector3Int), new StreamingContext(StreamingContextStates.All), v3ss);
            bf.SurrogateSelector = ss;
        }


        public static void loadMap()
        {
            Dictionary<string,persistentData> loaded=(Dictionary<string,persistentData>)load(Path.Combine(Application.persistentDataPath, fileName));
            if (loaded == null) return;
            saveObjects=loaded;
            MapGenerator.instance.loadMap(saveObjects);
        }


        public static object load(string path)
        {
            if (File.Exists(path))
            {
                BinaryFormatter bf = createBinaryFormatter();
                FileStream file = File.Open(path, FileMode.Open);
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
            PersistenceManager.saveObjects.Add(Key,this);
        }
    }
}
