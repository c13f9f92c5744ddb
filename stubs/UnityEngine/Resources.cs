// Stand-in for Unity's UnityEngine.Resources: Load reads a file of the game's Resources folder, copied
// beside the program, by its name without extension.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            var files = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*") : new string[0];
            if (files.Length == 0 || typeof(T) != typeof(TextAsset))
            {
                return null;
            }
            return new TextAsset(File.ReadAllText(files[0])) { name = path } as T;
        }
    }
}
