// Stand-in for the Unity engine's Resources: a GameObject path loads the view (prefab) kept as plain
// text under Resources/ (format in ViewLoader.cs); sprites, textures, materials and sounds are
// blank placeholders named after their path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

        /// <summary>The views' folder: the setting UNITY_RESOURCES, else Resources beside the program.</summary>
        internal static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
                return string.IsNullOrEmpty(root) ? Path.Combine(Application.dataPath, "Resources") : root;
            }
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.Name + ":" + path;
            Object asset;
            if (s_loaded.TryGetValue(key, out asset)) return asset;
            if (systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object))
            {
                string file = Path.Combine(Root, path + ".txt");
                asset = File.Exists(file) ? ViewLoader.Load(file) : null;
            }
            else if (systemTypeInstance == typeof(Sprite)) asset = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 100f);
            else if (systemTypeInstance == typeof(Texture) || systemTypeInstance == typeof(Texture2D)) asset = new Texture2D(1, 1);
            else if (systemTypeInstance == typeof(Material)) asset = new Material();
            else if (systemTypeInstance == typeof(AudioClip)) asset = new AudioClip();
            if (asset != null) asset.name = Path.GetFileName(path);
            return s_loaded[key] = asset;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
