// Stand-in for the Unity engine's Screen, SystemInfo and LayerMask: a fixed portrait phone screen
// (the game lays out a 1280 x 1920 portrait area), a stable device id, and named layers.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 640; } }
        public static int height { get { return 960; } }
        public static float dpi { get { return 326f; } }
    }

    public static class SystemInfo
    {
        /// <summary>Stable for one persistentDataPath, as a device's id is for one install.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(Application.persistentDataPath));
                return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
        }

        public static string operatingSystem { get { return "Linux (engine stand-in)"; } }
    }

    public struct LayerMask
    {
        static readonly List<string> s_layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        /// <summary>Each name asked for gets its own layer, the first time it is asked for.</summary>
        public static int NameToLayer(string layerName)
        {
            int i = s_layers.IndexOf(layerName);
            if (i >= 0) return i;
            s_layers.Add(layerName);
            return s_layers.Count - 1;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
