/*
 * Stand-in for Unity's rendering and physics types. Nothing is drawn: cameras, renderers,
 * materials, textures and meshes hold their values. Physics.Raycast tests the ray against the
 * active BoxColliders in their transforms; there is no other physics.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }

        public static int PropertyToID(string name)
        {
            return name.GetHashCode();
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public Shader shader;
        public Texture mainTexture;
        public Vector2 mainTextureScale = Vector2.one;
        public Vector2 mainTextureOffset = Vector2.zero;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? "Material" : shader.name;
        }

        public Material(Material source)
        {
            shader = source.shader;
            mainTexture = source.mainTexture;
            mainTextureScale = source.mainTextureScale;
            mainTextureOffset = source.mainTextureOffset;
            name = source.name;
            foreach (var pair in source.m_Values)
            {
                m_Values[pair.Key] = pair.Value;
            }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public bool HasProperty(string name)
        {
            return m_Values.ContainsKey(name);
        }

        public void SetFloat(string name, float value)
        {
            m_Values[name] = value;
        }

        public float GetFloat(string name)
        {
            return m_Values.TryGetValue(name, out object v) && v is float f ? f : 0f;
        }

        public void SetInt(string name, int value)
        {
            SetFloat(name, value);
        }

        public int GetInt(string name)
        {
            return (int)GetFloat(name);
        }

        public void SetColor(string name, Color value)
        {
            m_Values[name] = value;
        }

        public Color GetColor(string name)
        {
            return m_Values.TryGetValue(name, out object v) && v is Color c ? c : Color.white;
        }

        public void SetTexture(string name, Texture value)
        {
            if (name == "_MainTex")
            {
                mainTexture = value;
            }
            m_Values[name] = value;
        }

        public Texture GetTexture(string name)
        {
            return name == "_MainTex" ? mainTexture : m_Values.TryGetValue(name, out object v) ? v as Texture : null;
        }

        public void SetVector(string name, Vector4 value)
        {
            m_Values[name] = value;
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            mainTextureScale = value;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            mainTextureOffset = value;
        }
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        DXT1 = 10
    }

    public enum SpriteMeshType
    {
        FullRect,
        Tight
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }

        public FilterMode filterMode { get; set; }

        public TextureWrapMode wrapMode { get; set; }

        public IntPtr GetNativeTexturePtr()
        {
            return IntPtr.Zero;
        }
    }

    public class Texture2D : Texture
    {
        internal byte[] data;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        public static Texture2D whiteTexture
        {
            get { return new Texture2D(4, 4); }
        }

        // Reads the size from a PNG or JPEG header; keeps the bytes.
        public bool LoadImage(byte[] bytes)
        {
            data = bytes;
            if (bytes == null || bytes.Length < 24)
            {
                return false;
            }
            if (bytes[0] == 0x89 && bytes[1] == 'P')
            {
                width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
                height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
                return true;
            }
            if (bytes[0] == 0xFF && bytes[1] == 0xD8)
            {
                for (int i = 2; i + 9 < bytes.Length;)
                {
                    int marker = bytes[i + 1];
                    int length = bytes[i + 2] << 8 | bytes[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        height = bytes[i + 5] << 8 | bytes[i + 6];
                        width = bytes[i + 7] << 8 | bytes[i + 8];
                        return true;
                    }
                    i += 2 + length;
                }
            }
            return false;
        }

        public void Apply()
        {
        }

        public void SetPixel(int x, int y, Color color)
        {
        }

        public byte[] EncodeToPNG()
        {
            return data;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture == null ? "" : texture.name };
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            return Create(texture, rect, pivot);
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 extents
        {
            get { return size * 0.5f; }
        }

        public Vector3 min
        {
            get { return center - extents; }
        }

        public Vector3 max
        {
            get { return center + extents; }
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];

        public Bounds bounds
        {
            get
            {
                if (vertices.Length == 0)
                {
                    return new Bounds();
                }
                var min = new Vector3(vertices.Min(v => v.x), vertices.Min(v => v.y), vertices.Min(v => v.z));
                var max = new Vector3(vertices.Max(v => v.x), vertices.Max(v => v.y), vertices.Max(v => v.z));
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        public void RecalculateNormals()
        {
        }

        public void RecalculateBounds()
        {
        }

        // A unit primitive: a UV sphere of radius 0.5 or a quad; other shapes as their bounds' corners.
        internal static Mesh Primitive(PrimitiveType type)
        {
            var mesh = new Mesh { name = type.ToString() };
            if (type != PrimitiveType.Sphere)
            {
                mesh.vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) };
                mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
                mesh.normals = Enumerable.Repeat(Vector3.back, 4).ToArray();
                mesh.triangles = new[] { 0, 3, 1, 3, 0, 2 };
                return mesh;
            }
            const int rings = 8, segments = 16;
            var vertices = new List<Vector3>();
            var uv = new List<Vector2>();
            var triangles = new List<int>();
            for (int r = 0; r <= rings; r++)
            {
                float phi = Mathf.PI * r / rings;
                for (int s = 0; s <= segments; s++)
                {
                    float theta = 2f * Mathf.PI * s / segments;
                    vertices.Add(new Vector3(Mathf.Sin(phi) * Mathf.Cos(theta), Mathf.Cos(phi), Mathf.Sin(phi) * Mathf.Sin(theta)) * 0.5f);
                    uv.Add(new Vector2((float)s / segments, 1f - (float)r / rings));
                    if (r < rings && s < segments)
                    {
                        int a = r * (segments + 1) + s, b = a + segments + 1;
                        triangles.AddRange(new[] { a, b, a + 1, a + 1, b, b + 1 });
                    }
                }
            }
            mesh.vertices = vertices.ToArray();
            mesh.normals = vertices.Select(v => v.normalized).ToArray();
            mesh.uv = uv.ToArray();
            mesh.triangles = triangles.ToArray();
            return mesh;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh
        {
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    public class Renderer : Component
    {
        private Material m_Material;

        public bool enabled = true;
        public int sortingOrder;

        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material(Shader.Find("Standard"));
                }
                return m_Material;
            }
            set { m_Material = value; }
        }

        public Material[] materials
        {
            get { return new[] { material }; }
            set { m_Material = value.FirstOrDefault(); }
        }

        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Bounds local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                return new Bounds(transform.TransformPoint(local.center), Vector3.Scale(local.size, transform.lossyScale));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private readonly Vector3[] m_Positions = new Vector3[2];

        public float startWidth;
        public float endWidth;
        public bool useWorldSpace = true;

        public int positionCount { get; set; } = 2;

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return m_Positions[index];
        }
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public enum StereoTargetEyeMask
    {
        None,
        Left,
        Right,
        Both
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public int cullingMask = -1;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = Color.black;
        public StereoTargetEyeMask stereoTargetEye = StereoTargetEyeMask.Both;
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        public static Camera[] allCameras
        {
            get { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(transform.position, transform.forward);
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        // The slab test in the box's own space; the distance is measured along the world ray.
        internal bool Intersect(Ray ray, out float distance, out Vector3 point)
        {
            distance = 0f;
            point = Vector3.zero;
            Vector3 origin = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 far = transform.InverseTransformPoint(ray.origin + ray.direction) - center;
            Vector3 dir = far - origin;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float half = Math.Abs(size[i]) / 2f;
                if (Math.Abs(dir[i]) < 1e-8f)
                {
                    if (origin[i] < -half - 1e-5f || origin[i] > half + 1e-5f)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-half - origin[i]) / dir[i];
                float t2 = (half - origin[i]) / dir[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
            }
            // As in Unity, a ray that starts inside the box does not hit it.
            if (tMin < 0f || tMax < tMin)
            {
                return false;
            }
            distance = tMin;
            point = ray.GetPoint(distance);
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }

        public float distance { get; internal set; }

        public Vector3 normal { get; internal set; }

        public Collider collider { get; internal set; }

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }
    }

    public struct LayerMask
    {
        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            return new LayerMask { m_Mask = intVal };
        }

        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default":
                    return 0;
                case "TransparentFX":
                    return 1;
                case "Ignore Raycast":
                    return 2;
                case "Water":
                    return 4;
                case "UI":
                    return 5;
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l);
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int IgnoreRaycastLayer = 4;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool hit = false;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled || (layerMask & 1 << box.gameObject.layer) == 0)
                {
                    continue;
                }
                if (box.Intersect(ray, out float distance, out Vector3 point) && distance <= maxDistance && (!hit || distance < hitInfo.distance))
                {
                    hit = true;
                    hitInfo = new RaycastHit { point = point, distance = distance, normal = -ray.direction, collider = box };
                }
            }
            return hit;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
        }
    }
}
