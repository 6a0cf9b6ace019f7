// Stand-in for the Unity engine: cameras, renderers, materials, meshes, canvases and physics queries; they hold state, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }

        /// <summary>Normalized viewport rect on the screen.</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        private float? _aspect;

        public float aspect
        {
            get => _aspect ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f);
            set => _aspect = value;
        }

        public void ResetAspect() => _aspect = null;

        public int pixelWidth => targetTexture != null ? targetTexture.width : Mathf.RoundToInt(Screen.width * rect.width);
        public int pixelHeight => targetTexture != null ? targetTexture.height : Mathf.RoundToInt(Screen.height * rect.height);
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight);

        /// <summary>The first enabled camera tagged MainCamera (else the first enabled camera), or null.</summary>
        public static Camera main
        {
            get
            {
                // Without a camera tagged MainCamera, this stub falls back to the first enabled
                // camera. Unity returns null in that case.
                Camera first = null;
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c == null || !c.isActiveAndEnabled) continue;
                    if (c.gameObject.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        /// <summary>
        /// Renders nothing in this stub, whereas Unity renders the camera's view on the spot.
        /// </summary>
        public void Render() { }

        /// <summary>Half extents of the view at distance z from the camera.</summary>
        private Vector2 HalfExtents(float z)
        {
            float halfHeight = orthographic ? orthographicSize : Math.Abs(z) * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtents(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
    }

    public class Shader : Object
    {
        public Shader() { }
    }

    /// <summary>Keeps the properties set on it; mainTexture/color are the "_MainTex"/"_Color" properties.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
        private readonly Dictionary<string, Vector2> _scales = new Dictionary<string, Vector2>();

        public Material() { shader = new Shader(); }

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

        public Shader shader { get; set; }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

        public void SetColor(string name, Color value) => _colors[name] = value;
        public Color GetColor(string name) => _colors.TryGetValue(name, out Color c) ? c : Color.white;
        public void SetTexture(string name, Texture value) => _textures[name] = value;
        public Texture GetTexture(string name) => _textures.TryGetValue(name, out Texture t) ? t : null;
        public void SetTextureOffset(string name, Vector2 value) => _offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => _offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero;
        public void SetTextureScale(string name, Vector2 value) => _scales[name] = value;
        public Vector2 GetTextureScale(string name) => _scales.TryGetValue(name, out Vector2 v) ? v : Vector2.one;
    }

    public class Renderer : Component
    {
        private Material[] _materials = new Material[0];

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        /// <summary>The first material; one is made on first use when none was set.</summary>
        public Material material
        {
            get
            {
                // Unity's material getter gives this renderer its own copy of the shared material.
                // This stub hands back the stored material itself, so a change made through it
                // reaches every other holder of that material.
                if (_materials.Length == 0 || _materials[0] == null) material = new Material();
                return _materials[0];
            }
            set
            {
                if (_materials.Length == 0) _materials = new Material[1];
                _materials[0] = value;
            }
        }

        public Material[] materials
        {
            get => (Material[])_materials.Clone();
            set => _materials = value != null ? (Material[])value.Clone() : new Material[0];
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[0];

        public int positionCount
        {
            get => _positions.Length;
            set => Array.Resize(ref _positions, Math.Max(0, value));
        }

        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public void SetVertexCount(int count) => positionCount = count;

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < _positions.Length; i++) _positions[i] = positions[i];
        }
    }

    public class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];

        public Mesh() { }

        public Vector3[] vertices
        {
            get => (Vector3[])_vertices.Clone();
            set => _vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
        }
        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(_vertices[0], Vector3.zero);
            foreach (Vector3 v in _vertices) b.Encapsulate(v);
            bounds = b;
        }
    }

    public class MeshFilter : Component
    {
        private Mesh _mesh;

        public Mesh mesh
        {
            get => _mesh ?? (_mesh = new Mesh { name = name });
            set => _mesh = value;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>Distance along the ray (unit direction) to where it enters the collider, or null.</summary>
        internal virtual float? Intersect(Vector3 origin, Vector3 direction, out Vector3 normal) { normal = default; return null; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        /// <summary>A ray that starts inside the sphere does not hit it, as in the engine.</summary>
        internal override float? Intersect(Vector3 origin, Vector3 direction, out Vector3 normal)
        {
            normal = default;
            Vector3 scale = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            Vector3 c = transform.TransformPoint(center);
            Vector3 toCenter = c - origin;
            if (toCenter.sqrMagnitude <= r * r) return null;
            float along = toCenter.x * direction.x + toCenter.y * direction.y + toCenter.z * direction.z;
            float d2 = toCenter.sqrMagnitude - along * along;
            if (along < 0f || d2 > r * r) return null;
            float distance = along - (float)Math.Sqrt(r * r - d2);
            normal = (origin + direction * distance - c).normalized;
            return distance;
        }
    }

    /// <summary>Rays tested against the enabled colliders of the active objects in the scene, on the layers of the mask.</summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) =>
            Raycast(new Ray(origin, direction), out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);

        /// <summary>
        /// The direction is used exactly as given, while Unity normalizes it. Hit distances and the
        /// maxDistance cut-off are only right for a unit-length direction.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                // Only collider types that override Intersect can be hit in this stub; here that
                // is SphereCollider alone. The base method returns null, so every other collider
                // is passed over, unlike Unity, which hits each collider shape.
                float? distance = c.Intersect(ray.origin, ray.direction, out Vector3 normal);
                if (distance == null || distance.Value > maxDistance || (found && distance.Value >= hitInfo.distance)) continue;
                hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance.Value, normal = normal, distance = distance.Value };
                found = true;
            }
            return found;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        /// <summary>Layout is not computed here, so there is nothing to bring up to date.</summary>
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public class CanvasRenderer : Component
    {
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The screen point in the rect's local space. For an overlay canvas world space is screen
        /// pixels, so this is the inverse of the rect's transform (the camera is not used).
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (rect == null) return false;
            Vector3 world = cam != null ? cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - cam.transform.position.z)) : (Vector3)screenPoint;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}
