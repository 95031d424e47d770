// Stand-in for the Unity engine: rendering, animation and sound types. They hold their values and draw or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Sizes, sprite bounds, material copies and an orthographic camera mapping are all worked out
    /// from stored fields, and Renderer.material clones sharedMaterial on first read and keeps that
    /// copy.
    /// </summary>
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public enum TextureWrapMode { Repeat }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Reads the size from a PNG header.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only a PNG header is read, with the size taken big-endian from bytes 16 to 23; any
            // other non-empty data returns true with the size unchanged, where Unity decodes the
            // image and returns false for data it cannot read.
            if (data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
                return true;
            }
            return data != null && data.Length > 0;
        }
    }

    public enum SpriteMeshType { FullRect, Tight }

    public sealed class Sprite : Object
    {
        public Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here, while Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; foreach (var p in source._properties) _properties[p.Key] = p.Value; }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public void SetTextureScale(string name, Vector2 value) { _properties[name + "_ST"] = value; }
    }

    public class Renderer : Component
    {
        Material _material;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get; set; }
        public Material material
        {
            get { return _material ?? (_material = sharedMaterial != null ? new Material(sharedMaterial) : new Material(Shader.Find("Sprites/Default"))); }
            set { _material = value; }
        }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                var s = sprite.bounds.size;
                var scale = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(s.x * Mathf.Abs(scale.x), s.y * Mathf.Abs(scale.y), 0f));
            }
        }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var go in Player.SceneObjects())
                    if (go.activeInHierarchy && go.tag == "MainCamera")
                    {
                        var cam = go.GetComponent<Camera>();
                        if (cam != null && cam.enabled) return cam;
                    }
                return null;
            }
        }

        public float orthographicSize { get; set; } = 5f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>An orthographic projection: the camera's position is the screen's centre.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // The mapping is always orthographic and ignores the camera's rotation, unlike Unity,
            // which applies the camera's full view and projection.
            float unitsPerPixel = orthographicSize * 2f / Screen.height;
            var p = transform.position;
            return new Vector3((position.x - p.x) / unitsPerPixel + Screen.width / 2f, (position.y - p.y) / unitsPerPixel + Screen.height / 2f, position.z - p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = orthographicSize * 2f / Screen.height;
            var p = transform.position;
            return new Vector3((position.x - Screen.width / 2f) * unitsPerPixel + p.x, (position.y - Screen.height / 2f) * unitsPerPixel + p.y, position.z + p.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var s = WorldToScreenPoint(position);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        /// <summary>The clips played, for the host to read.</summary>
        public readonly List<AudioClip> Played = new List<AudioClip>();

        public void Play() { if (clip != null) Played.Add(clip); }
        public void Stop() { }
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { if (c != null) Played.Add(c); }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
