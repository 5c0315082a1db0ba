// Stand-in for the Unity engine: Application paths, Resources.Load and TextAsset.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath
        {
            get { return StandIn.Paths.persistentDataPath; }
        }
    }

    public class TextAsset : Object
    {
        private byte[] data = new byte[0];

        public TextAsset()
        {
        }

        internal TextAsset(string name, byte[] data)
        {
            this.name = name;
            this.data = data;
        }

        public byte[] bytes
        {
            get { return (byte[])data.Clone(); }
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            // Only TextAsset loads here, and any other type gives null, unlike Unity, which loads
            // every asset type.
            if (typeof(T) != typeof(TextAsset))
            {
                return null;
            }
            foreach (string extension in new[] { ".bytes", ".txt" })
            {
                string file = Path.Combine(StandIn.Paths.resources, path + extension);
                if (File.Exists(file))
                {
                    return (T)(Object)new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
                }
            }
            return null;
        }
    }
}
