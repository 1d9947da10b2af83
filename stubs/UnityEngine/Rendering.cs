// Stand-in for the Unity engine's renderers, text, materials, textures, sprites and meshes. Nothing
// is drawn: they keep their state, and the screen print (ScreenPrint.cs) reads the texts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        Material m_material;
        [NonSerialized] bool m_instanced;

        /// <summary>As in Unity, reading material gives this renderer its own copy.</summary>
        public Material material
        {
            get
            {
                if (!m_instanced) { m_material = m_material == null ? new Material() : new Material(m_material); m_instanced = true; }
                return m_material;
            }
            set { m_material = value; m_instanced = true; }
        }

        /// <summary>
        /// Unlike Unity, where a renderer with no material gives null here, this stub makes and
        /// keeps an empty Material on first read.
        /// </summary>
        public Material sharedMaterial { get { return m_material ?? (m_material = new Material()); } set { m_material = value; } }

        internal override void OnCloned(Component original) { m_instanced = false; }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float time = 1f;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class MeshFilter : Component
    {
        Mesh m_mesh;
        public Mesh mesh { get { return m_mesh ?? (m_mesh = new Mesh()); } set { m_mesh = value; } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_properties = new Dictionary<string, object>();

        public Material() { }
        public Material(Material source) { name = source.name; m_properties = new Dictionary<string, object>(source.m_properties); }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetColor(string propertyName, Color color) { m_properties[propertyName] = color; }
        public Color GetColor(string propertyName) { object v; return m_properties.TryGetValue(propertyName, out v) ? (Color)v : Color.white; }
        public void SetFloat(string propertyName, float value) { m_properties[propertyName] = value; }
        public void SetTexture(string propertyName, Texture texture) { m_properties[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { object v; return m_properties.TryGetValue(propertyName, out v) ? (Texture)v : null; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>A blank picture of this size as PNG bytes (no image is kept).</summary>
        public byte[] EncodeToPNG()
        {
            using (var bitmap = new System.Drawing.Bitmap(Math.Max(1, width), Math.Max(1, height)))
            using (var stream = new System.IO.MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The rect, pivot and pixelsPerUnit arguments are ignored, and the sprite keeps only its
        /// texture, unlike Unity, which builds the sprite from them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture };
        }
    }

    public class Mesh : Object
    {
        /// <summary>
        /// These are plain public arrays, so changing an element of mesh.vertices changes the mesh,
        /// unlike Unity, whose mesh arrays are properties that hand out copies.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Color[] colors = new Color[0];
        public int[] triangles = new int[0];
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts one second in this stub, unlike Unity, which gives the clip's real
        /// length.
        /// </summary>
        public float length { get { return 1f; } }
    }

    /// <summary>Silent: a clip "plays" for its length (for ever when looping), and nothing is heard.</summary>
    public class AudioSource : Behaviour, IAnimated
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        [NonSerialized] float m_left = -1f;

        public bool isPlaying { get { return m_left >= 0f; } }
        public void Play() { m_left = clip == null ? -1f : clip.length; }
        public void Stop() { m_left = -1f; }

        void IAnimated.Advance(float deltaTime)
        {
            if (m_left >= 0f && !loop && (m_left -= deltaTime) < 0f) m_left = -1f;
        }
    }
}
