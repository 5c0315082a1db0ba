// Stand-in for the Unity engine: the folders the host sets for Application.persistentDataPath and Resources.
using System.IO;

namespace StandIn
{
    public static class Paths
    {
        private static string persistentPath;
        private static string resourcesPath;

        public static string persistentDataPath
        {
            get
            {
                string path = persistentPath ?? Path.Combine(Path.GetTempPath(), "UnityStandIn", "persistentData");
                Directory.CreateDirectory(path);
                return path;
            }
            set { persistentPath = value; }
        }

        public static string resources
        {
            get { return resourcesPath ?? Path.Combine(Directory.GetCurrentDirectory(), "Resources"); }
            set { resourcesPath = value; }
        }
    }
}
