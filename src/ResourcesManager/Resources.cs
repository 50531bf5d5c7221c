using System.IO;
using Unity.Components.Logs;
using UnityEngine;

namespace ResourcesManager
{
    public static class Resources
    {
        /// <summary>
        /// An asset baked into the build; null when absent.
        /// </summary>
        public static Object Load(string path)
        {
            return UnityEngine.Resources.Load(path);
        }

        /// <summary>
        /// Reads a text file kept beside the build (under Application.dataPath), so it can be changed
        /// without a rebuild. False, with an empty text, when the file is absent.
        /// </summary>
        public static bool LoadNotBakedText(string path, out string text)
        {
            var fullPath = Path.Combine(Application.dataPath, path);
            if (!File.Exists(fullPath))
            {
                Log.Warning("'{0}' not found beside the build", path);
                text = string.Empty;
                return false;
            }

            text = File.ReadAllText(fullPath);
            Log.Debug("'{0}' loaded from beside the build", path);
            return true;
        }
    }
}
