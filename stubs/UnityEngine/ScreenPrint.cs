// The screen print of the Unity engine stand-in, which renders nothing: for each camera that is on,
// the text of each TextMesh and the name of each collider it sees, at their screen positions, so a
// person can read the screen and tap.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class ScreenPrint
    {
        struct Item { public string text; public Vector3 screen; }

        public static string Print()
        {
            var output = new StringBuilder();
            foreach (Camera camera in Camera.allCameras)
            {
                output.AppendLine("-- " + camera.name + " --");
                foreach (Item item in Seen(camera).OrderByDescending(i => Mathf.Round(i.screen.y)).ThenBy(i => i.screen.x))
                    output.AppendLine(string.Format("  {0,-40} ({1}, {2})", item.text, Mathf.RoundToInt(item.screen.x), Mathf.RoundToInt(item.screen.y)));
            }
            return output.ToString();
        }

        /// <summary>The screen point of the first collider a camera sees on an object of that name.</summary>
        public static Vector2? Find(string name)
        {
            foreach (Camera camera in Camera.allCameras.Reverse())
                foreach (Collider c in Engine.SceneComponents<Collider>())
                    if (c.enabled && c.gameObject.name == name && camera.Sees(c.bounds.center, c.gameObject.layer))
                        return camera.WorldToScreenPoint(c.bounds.center);
            return null;
        }

        static IEnumerable<Item> Seen(Camera camera)
        {
            foreach (TextMesh t in Engine.SceneComponents<TextMesh>())
            {
                Renderer r = t.GetComponent<Renderer>();
                if (string.IsNullOrEmpty(t.text) || (r != null && !r.enabled) || !camera.Sees(t.transform.position, t.gameObject.layer)) continue;
                yield return new Item { text = "\"" + t.text.Replace("\n", " | ") + "\"", screen = camera.WorldToScreenPoint(t.transform.position) };
            }
            foreach (Collider c in Engine.SceneComponents<Collider>())
                if (c.enabled && camera.Sees(c.bounds.center, c.gameObject.layer))
                    yield return new Item { text = "[" + c.gameObject.name + "]", screen = camera.WorldToScreenPoint(c.bounds.center) };
        }
    }
}
