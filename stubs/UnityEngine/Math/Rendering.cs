// Stand-in for Unity's renderers, sprites, textures, materials and shaders: they hold their values
// and draw nothing. Sprites and textures are blank placeholders of the size they are given.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] mats = { new Material((Shader)null) };
        int matsOwner;     // instance id of the renderer that owns the copies (a copied renderer gets a new id)

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        // As in Unity, material/materials give this renderer its own copies on first use (a copied
        // renderer shares its original's until then); the shared ones are handed out as they are.
        public Material material { get { return materials.Length > 0 ? mats[0] : null; } set { sharedMaterial = value; } }
        public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { sharedMaterials = new[] { value }; } }
        public Material[] materials
        {
            get
            {
                if (matsOwner != GetInstanceID()) mats = Array.ConvertAll(mats, m => m == null ? null : new Material(m));
                matsOwner = GetInstanceID();
                return mats;
            }
            set { sharedMaterials = value; }
        }
        public Material[] sharedMaterials { get { return mats; } set { mats = value ?? new Material[0]; matsOwner = 0; } }

        // A unit box at the transform, scaled by it; SpriteRenderer uses its sprite's size.
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 sz = LocalSize();
                return new Bounds(transform.position, new Vector3(Math.Abs(sz.x * s.x), Math.Abs(sz.y * s.y), 0f));
            }
        }

        internal virtual Vector2 LocalSize() { return Vector2.one; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        public Vector2 size
        {
            get { return sprite != null ? new Vector2(sprite.rect.width, sprite.rect.height) / sprite.pixelsPerUnit : Vector2.zero; }
            set { }
        }

        internal override Vector2 LocalSize() { return size; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];


        public int positionCount
        {
            get { return points.Length; }
            set { Array.Resize(ref points, Math.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position) { points[index] = position; }
    }

    public struct SortingLayer
    {
        // The project's sorting layers are not here: only Unity's default one exists.
        public static SortingLayer[] layers { get { return new[] { new SortingLayer { name = "Default" } }; } }

        public string name { get; private set; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        // pivot is given normalised (0..1) as in Unity, stored in pixels.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        // Any name finds a blank shader of that name.
        public static Shader Find(string name) { return new Shader { name = name }; }

    }

    // Keeps the values set on it by property name so a test can read back what the game set.
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Shader shader { get; set; }

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : Color.white; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture t) ? t : null; }
    }

    public class Font : Object
    {
    }
}
