// Stand-in for the Unity engine (UnityEngine), not the engine and no renderer: cameras, lights,
// renderers and materials, particle systems, meshes, textures, screenshots and GUI labels keep the
// values the scripts give them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera cam in Host.cameras)
                    if (cam.isActiveAndEnabled && !cam.destroyed && cam.tag == "MainCamera") return cam;
                return null;
            }
        }

        /// <summary>The point at depth z in front of the camera under pixel (x, y).</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float halfHeight = p.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfWidth = halfHeight * Screen.width / Screen.height;
            var local = new Vector3((p.x / Screen.width * 2 - 1) * halfWidth, (p.y / Screen.height * 2 - 1) * halfHeight, p.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float shadowStrength = 1;
    }

    public class Shader
    {
        public string name;
        /// <summary>
        /// Find never returns null here, unlike Unity, which gives null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader) { name = shader.name; }
        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string property, Color value) { colors[property] = value; }
        public Color GetColor(string property) { return colors.TryGetValue(property, out Color c) ? c : new Color(0, 0, 0, 0); }
        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) { return floats.TryGetValue(property, out float f) ? f : 0; }
    }

    public class Renderer : Component
    {
        private Material shared;
        [NonSerialized] private bool ownCopy;

        public Material sharedMaterial { get { return shared; } set { shared = value; ownCopy = false; } }

        /// <summary>The renderer's own copy of its material, made on the first read.</summary>
        public Material material
        {
            get
            {
                // The copy keeps the shared material's name in this stub, while Unity adds "
                // (Instance)" to the name of the copy it makes.
                if (!ownCopy && shared != null) shared = new Material(shared);
                ownCopy = true;
                return shared;
            }
            set { sharedMaterial = value; }
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Color[] colors = new Color[0];
        public int[] triangles = new int[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public struct MinMaxGradient
    {
        public Color color;
        public static implicit operator MinMaxGradient(Color c) { return new MinMaxGradient { color = c }; }
    }

    public class ParticleSystem : Component
    {
        public float rateOverDistance;
        public MinMaxGradient startColor = Color.white;
        [NonSerialized] public bool isPlaying;

        /// <summary>
        /// Play only sets the flag and no particles are emitted or simulated; isPlaying never turns
        /// false by itself, as it does in Unity when a system that does not loop ends.
        /// </summary>
        public void Play() { isPlaying = true; }

        /// <summary>Structs tied to their system: what is set on them reaches it.</summary>
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public MainModule main { get { return new MainModule(this); } }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public float rateOverDistance { set { system.rateOverDistance = value; } }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public MinMaxGradient startColor { get { return system.startColor; } set { system.startColor = value; } }
        }
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Reads the size of a PNG from its header.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only the size is read from a PNG header and no pixels are decoded, while Unity's
            // LoadImage decodes the pixels and also accepts JPG data.
            if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = ReadInt(data, 16);
            height = ReadInt(data, 20);
            return true;
        }

        static int ReadInt(byte[] d, int at) { return d[at] << 24 | d[at + 1] << 16 | d[at + 2] << 8 | d[at + 3]; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // rect, pivot and pixelsPerUnit are ignored in this stub, while Unity's sprite keeps
            // and uses them.
            return new Sprite { texture = texture };
        }
    }

    public static class ScreenCapture
    {
        internal static List<string> pending = new List<string>();

        /// <summary>Written at the end of the frame: a blank placeholder PNG the screen's size.</summary>
        public static void CaptureScreenshot(string filename) { pending.Add(filename); }

        internal static void Flush()
        {
            foreach (string path in pending) File.WriteAllBytes(path, BlankPng(Screen.width, Screen.height));
            pending.Clear();
        }

        static byte[] BlankPng(int width, int height)
        {
            var rows = new MemoryStream();
            using (var z = new ZLibStream(rows, CompressionLevel.Optimal, true))
            {
                var row = new byte[width + 1];
                for (int i = 1; i < row.Length; i++) row[i] = 255;
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            WriteInt(header, width);
            WriteInt(header, height);
            header.Write(new byte[] { 8, 0, 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", rows.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(Stream s, int v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }); }

        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            byte[] body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            data.CopyTo(body, 4);
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(s, (int)~crc);
        }
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>Kept for the frame, so the host can show what was drawn.</summary>
        public static void Label(Rect position, string text, GUIStyle style) { Host.labels.Add(text); }
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
        public static float shadowDistance;
    }

    public static class RenderSettings
    {
        public static Color fogColor;
    }
}
