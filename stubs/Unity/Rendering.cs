// Stands in for Unity's rendering types: Camera, Renderer, MeshFilter, Mesh, Material, Shader,
// Texture, Texture2D, Sprite, RenderSettings and GL. They keep what they are given; nothing is drawn.
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Depth = 3
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

        // The enabled camera on the first active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.s_Objects)
                {
                    Camera camera = go.tag == "MainCamera" && go.activeInHierarchy ? go.GetComponent<Camera>() : null;
                    if (camera != null && camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }
    }

    public class Renderer : Component
    {
        private Material m_Material;

        public Material material
        {
            get { return m_Material ?? (m_Material = new Material(Shader.Find("Standard"))); }
            set { m_Material = value; }
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
        public Vector2[] uv;
    }

    public class Shader : Object
    {
        private Shader()
        {
        }

        /// <summary>
        /// Any name gives a new shader here, so Find never returns null, and two calls with one
        /// name give objects that are not ==. Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Vector2> m_TextureScales = new Dictionary<string, Vector2>();

        public Shader shader;
        public Texture mainTexture;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public void SetTextureScale(string name, Vector2 scale)
        {
            m_TextureScales[name] = scale;
        }

        public Vector2 GetTextureScale(string name)
        {
            return m_TextureScales.TryGetValue(name, out Vector2 scale) ? scale : new Vector2(1, 1);
        }
    }

    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public enum FilterMode
    {
        Bilinear = 1
    }

    public enum TextureWrapMode
    {
        Repeat = 0
    }

    public class Texture : Object
    {
        private static int s_NextId;
        private readonly System.IntPtr m_NativePtr = (System.IntPtr)System.Threading.Interlocked.Increment(ref s_NextId);
        internal int m_Width;
        internal int m_Height;

        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode;

        public int width
        {
            get { return m_Width; }
        }

        public int height
        {
            get { return m_Height; }
        }

        // A handle naming this texture for the native plugin.
        public System.IntPtr GetNativeTexturePtr()
        {
            return m_NativePtr;
        }
    }

    public class Texture2D : Texture
    {
        internal byte[] m_Data;

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        /// <summary>
        /// The format and mipmap arguments are ignored in this stub, unlike Unity.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        // Keeps the image bytes and takes the size from a PNG's IHDR chunk.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || System.Text.Encoding.ASCII.GetString(data, 12, 4) != "IHDR")
            {
                return false;
            }
            // The size is read big-endian from the IHDR chunk; bytes 00 00 01 00 give a width of
            // 256. Only PNG data is accepted here, so JPEG data, which Unity also decodes, returns
            // false and leaves the size unchanged.
            m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            m_Data = data;
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot is ignored in this stub, unlike Unity.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public static class GL
    {
        // The native plugin's render events need a render thread, which there is not.
        public static void IssuePluginEvent(int eventID)
        {
        }
    }
}
