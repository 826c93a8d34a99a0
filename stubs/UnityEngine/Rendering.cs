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
        /// <summary>
        /// Any name gives a new Shader here and never null, unlike Unity, which returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            name = shader == null ? "Material" : shader.name;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetFloat(string name, float value)
        {
            m_Values[name] = value;
        }

        public float GetFloat(string name)
        {
            return m_Values.TryGetValue(name, out object v) && v is float f ? f : 0f;
        }

        public void SetColor(string name, Color value)
        {
            m_Values[name] = value;
        }

        public Color GetColor(string name)
        {
            return m_Values.TryGetValue(name, out object v) && v is Color c ? c : Color.white;
        }
    }

    public enum TextureFormat
    {
        DXT1 = 10
    }

    public enum SpriteMeshType
    {
        FullRect
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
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

        // Reads the size from a PNG or JPEG header; keeps the bytes.
        public bool LoadImage(byte[] bytes)
        {
            data = bytes;
            if (bytes == null || bytes.Length < 24)
            {
                return false;
            }
            // Unlike Unity, no pixels are decoded. A PNG is recognised by its first two bytes, and
            // its size is read big-endian from the header fields at offsets 16 and 20. A JPEG's
            // segments are walked until a start-of-frame marker from C0 to C3, whose fields give
            // height and then width.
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
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture == null ? "" : texture.name };
        }

        /// <summary>
        /// Here the pivot, pixelsPerUnit, extrude and meshType are dropped and only the texture and
        /// rect are kept, whereas Unity uses them to build and place the sprite's mesh.
        /// </summary>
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
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];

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
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        /// <summary>
        /// Returns the shared mesh itself, unlike Unity, where reading mesh first swaps in a copy
        /// owned by this filter. Here, edits made through it reach every other user of the mesh.
        /// </summary>
        public Mesh mesh
        {
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    public class Renderer : Component
    {
        private Material m_Material;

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
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera[] allCameras
        {
            get { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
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
    }

    public class CapsuleCollider : Collider
    {
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }

        public float distance { get; internal set; }

        public Collider collider { get; internal set; }
    }

    // The layers that the inspector marks; no scene sets them here, so a mask is empty.
    public struct LayerMask
    {
        public static implicit operator int(LayerMask mask)
        {
            return 0;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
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
                    hitInfo = new RaycastHit { point = point, distance = distance, collider = box };
                }
            }
            return hit;
        }
    }
}
