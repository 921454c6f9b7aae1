// Stands in for the engine's rendering, particle, animation, physics and asset types: data only, no drawing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Unity gives null for a shader name it does not know, but this stub always returns a new
        /// Shader with that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { name = source.name + " (Instance)"; shader = source.shader; color = source.color; values = new Dictionary<string, object>(source.values); }
        internal Material() { }
        internal override Object CloneAsset() => new Material(this);
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 mainTextureOffset { get; set; }
        public void SetFloat(string name, float value) => values[name] = value;
        /// <summary>
        /// True only after SetFloat has stored that name, whereas Unity asks the material's shader
        /// whether it declares the property.
        /// </summary>
        public bool HasProperty(string name) => values.ContainsKey(name);
        public float GetFloat(string name) => values.TryGetValue(name, out var v) ? (float)v : 0f;
    }

    public class Sprite : Object { }
    public class Font : Object { }
    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
        public override string ToString() => text;
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 size { get => extents * 2f; set => extents = value * 0.5f; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public bool Contains(Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
        int[][] subMeshes = { new int[0] };
        public int subMeshCount { get => subMeshes.Length; set => System.Array.Resize(ref subMeshes, value); }
        public void SetTriangles(int[] tris, int submesh) => subMeshes[submesh] = (int[])tris.Clone();
        public int[] triangles { get => subMeshes.SelectMany(t => t ?? new int[0]).ToArray(); set => subMeshes = new[] { (int[])value.Clone() }; }
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector3[] normals { get; private set; } = new Vector3[0];
        public Bounds bounds { get; set; }
        public void Clear() { verts = new Vector3[0]; subMeshes = new[] { new int[0] }; uv = new Vector2[0]; normals = new Vector3[0]; }
        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            // Every normal is set to Vector3.back instead of being computed from the triangles as
            // Unity does.
            for (int i = 0; i < n.Length; i++) n[i] = Vector3.back;
            normals = n;
        }
        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = default; return; }
            Vector3 lo = verts[0], hi = verts[0];
            foreach (var v in verts)
            {
                lo = new Vector3(Mathf.Min(lo.x, v.x), Mathf.Min(lo.y, v.y), Mathf.Min(lo.z, v.z));
                hi = new Vector3(Mathf.Max(hi.x, v.x), Mathf.Max(hi.y, v.y), Mathf.Max(hi.z, v.z));
            }
            bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
        }
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        public Mesh mesh { get => m_Mesh ??= new Mesh(); set => m_Mesh = value; }
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Material sharedMaterial { get => m_Materials.Length > 0 ? m_Materials[0] : null; set { m_Materials = new[] { value }; ownMaterial = false; } }
        bool ownMaterial;
        // Like the engine, the first read of material gives this renderer its own copy.
        public Material material
        {
            get
            {
                if (!ownMaterial) { m_Materials = new[] { sharedMaterial == null ? new Material(Shader.Find("Standard")) : new Material(sharedMaterial) }; ownMaterial = true; }
                return sharedMaterial;
            }
            set { m_Materials = new[] { value }; ownMaterial = true; }
        }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])value.Clone(); }
        public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
        [field: SerializeField] public int sortingOrder { get; set; }
        [field: SerializeField] public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
        [field: SerializeField] public bool receiveShadows { get; set; }
        /// <summary>
        /// Always a zero-size box at the transform's position, unlike Unity, which bounds the
        /// rendered geometry in world space.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public Color color { get; set; } = Color.white;
        [field: SerializeField] public Vector2 size { get; set; } = Vector2.one;
    }
    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];
        [field: SerializeField] public bool useWorldSpace { get; set; } = true;
        [field: SerializeField] public float startWidth { get; set; } = 1f;
        [field: SerializeField] public float endWidth { get; set; } = 1f;
        [field: SerializeField] public bool loop { get; set; }
        public int positionCount { get => m_Positions.Length; set => System.Array.Resize(ref m_Positions, value); }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetVertexCount(int count) => positionCount = count;
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
        public void SetPositions(Vector3[] positions) { positionCount = positions.Length; positions.CopyTo(m_Positions, 0); }
    }
    public class TextMesh : Component
    {
        [field: SerializeField] public string text { get; set; } = "";
        [field: SerializeField] public TextAlignment alignment { get; set; }
        [field: SerializeField] public TextAnchor anchor { get; set; }
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }
    public enum TextAlignment { Left, Center, Right }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    // No particles are simulated: a system plays from its creation (play on awake) or Play() for its duration.
    public class ParticleSystem : Component
    {
        float playedAt = Time.time;
        [SerializeField] int m_MaxParticles = 1000;
        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop, m_Emission = true;
        public bool isPlaying => m_Loop || Time.time - playedAt < m_Duration;
        /// <summary>
        /// Plays only this system, while Unity's Play() with no argument also plays child systems.
        /// </summary>
        public void Play() => playedAt = Time.time;
        public void Play(bool withChildren) { foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) p.Play(); }
        public bool IsAlive(bool withChildren) => isPlaying;
        public void Emit(int count) { }
        /// <summary>
        /// Always 0, where Unity copies the live particles into the array and returns their count.
        /// </summary>
        public int GetParticles(Particle[] particles) => 0;
        public void SetParticles(Particle[] particles, int size) { }
        public MainModule main => new MainModule { ps = this };
        public EmissionModule emission => new EmissionModule { ps = this };
        /// <summary>
        /// Each read gives a new module that is not linked to the system, so a mesh set through it
        /// is lost, whereas Unity's module writes through to the system.
        /// </summary>
        public ShapeModule shape => new ShapeModule();

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
        }
        public struct MainModule
        {
            internal ParticleSystem ps;
            public int maxParticles { get => ps.m_MaxParticles; set => ps.m_MaxParticles = value; }
        }
        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public bool enabled { get => ps.m_Emission; set => ps.m_Emission = value; }
        }
        public struct ShapeModule
        {
            public Mesh mesh { get; set; }
        }
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    // The clip is only a length (m_ClipLength, settable from a prefab): Play runs it for that long.
    public class Animation : Behaviour
    {
        [SerializeField] float m_ClipLength = 1f;
        float playedAt = float.NegativeInfinity;
        [field: SerializeField] public WrapMode wrapMode { get; set; }
        [field: SerializeField] public bool playAutomatically { get; set; } = true;
        public bool isPlaying => wrapMode == WrapMode.Loop && playedAt > float.NegativeInfinity || Time.time - playedAt < m_ClipLength;
        // The clip's closing animation event: a method of a script on this object, called when the clip ends.
        [SerializeField] string m_EndEvent;
        public bool Play()
        {
            playedAt = Time.time;
            var target = string.IsNullOrEmpty(m_EndEvent) ? null : System.Array.Find(GetComponents<MonoBehaviour>(), m => m.GetType().GetMethod(m_EndEvent, EngineLoop.AnyInstance) != null);
            if (target != null) target.Invoke(m_EndEvent, m_ClipLength);
            return true;
        }
        /// <summary>
        /// The clip name is ignored and the result is always true, whereas Unity plays the named
        /// clip and returns false when it has none.
        /// </summary>
        public bool Play(string animation) => Play();
        public void Stop() => playedAt = float.NegativeInfinity;
        public void Stop(string name) => Stop();
    }

    public class Canvas : Behaviour
    {
        [field: SerializeField] public bool overrideSorting { get; set; }
        [field: SerializeField] public int sortingOrder { get; set; }
        [field: SerializeField] public Camera worldCamera { get; set; }
        [field: SerializeField] public bool overridePixelPerfect { get; set; }
        [field: SerializeField] public bool pixelPerfect { get; set; }
    }
    public class CanvasGroup : Component
    {
        [field: SerializeField] public float alpha { get; set; } = 1f;
        [field: SerializeField] public bool interactable { get; set; } = true;
    }

    public class Rigidbody2D : Component
    {
        [field: SerializeField] public Vector2 velocity { get; set; }
        [field: SerializeField] public bool isKinematic { get; set; }
        [field: SerializeField] public float gravityScale { get; set; } = 1f;
        /// <summary>
        /// The position is ignored, so no spin is added, and mass counts as 1: a force of (10, 0)
        /// with a fixedDeltaTime of 0.02 adds (0.2, 0) to velocity.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position) => velocity += force * Time.fixedDeltaTime;
    }
    public class Collider2D : Behaviour { }
    public class CircleCollider2D : Collider2D
    {
        [field: SerializeField] public float radius { get; set; } = 0.5f;
    }
}
