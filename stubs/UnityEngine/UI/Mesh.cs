// Stand-in for the Unity engine's meshes and materials (UnityEngine.Mesh, MeshFilter, MeshRenderer, Material, Shader, ParticleSystem): values kept, mesh maths computed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// This struct has no fields. Unity's BoneWeight holds four bone indices and four weights.
    /// </summary>
    public struct BoneWeight
    {
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class Mesh : Object
    {
        private Vector3[] m_vertices = new Vector3[0];
        private Vector3[] m_normals = new Vector3[0];
        private Vector4[] m_tangents = new Vector4[0];
        private Vector2[] m_uv = new Vector2[0];
        private Vector2[] m_uv2 = new Vector2[0];
        private Vector2[] m_uv3 = new Vector2[0];
        private Color[] m_colors = new Color[0];
        private int[] m_triangles = new int[0];
        private BoneWeight[] m_boneWeights = new BoneWeight[0];
        private Matrix4x4[] m_bindposes = new Matrix4x4[0];

        public Mesh()
        {
            name = "";
        }

        #region Arrays (copied in and out, as the engine does)
        public Vector3[] vertices { get { return Copy(m_vertices); } set { m_vertices = Copy(value); } }
        /// <summary>
        /// Any length is stored as given. Unity reports an error and keeps the old normals when the
        /// array's length differs from vertexCount.
        /// </summary>
        public Vector3[] normals { get { return Copy(m_normals); } set { m_normals = Copy(value); } }
        public Vector4[] tangents { get { return Copy(m_tangents); } set { m_tangents = Copy(value); } }
        public Vector2[] uv { get { return Copy(m_uv); } set { m_uv = Copy(value); } }
        public Vector2[] uv2 { get { return Copy(m_uv2); } set { m_uv2 = Copy(value); } }
        public Vector2[] uv3 { get { return Copy(m_uv3); } set { m_uv3 = Copy(value); } }
        public Color[] colors { get { return Copy(m_colors); } set { m_colors = Copy(value); } }
        /// <summary>
        /// The setter copies the array without checking any index against vertexCount and leaves
        /// bounds as they were. Unity rejects triangles that point past the vertex array with an
        /// error, and it recalculates the bounds when triangles are assigned.
        /// </summary>
        public int[] triangles { get { return Copy(m_triangles); } set { m_triangles = Copy(value); } }
        public BoneWeight[] boneWeights { get { return Copy(m_boneWeights); } set { m_boneWeights = Copy(value); } }
        public Matrix4x4[] bindposes { get { return Copy(m_bindposes); } set { m_bindposes = Copy(value); } }
        public int vertexCount { get { return m_vertices.Length; } }
        public Bounds bounds { get; set; }

        private static T[] Copy<T>(T[] a)
        {
            return a == null ? new T[0] : (T[])a.Clone();
        }
        #endregion

        #region Computation
        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = m_vertices[0], max = m_vertices[0];
            foreach (Vector3 v in m_vertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        /// <summary>Per-vertex normals: the normalised sum of the face normals of the triangles using the vertex.</summary>
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[m_vertices.Length];
            for (int t = 0; t + 2 < m_triangles.Length; t += 3)
            {
                int a = m_triangles[t], b = m_triangles[t + 1], c = m_triangles[t + 2];
                Vector3 face = Vector3.Cross(m_vertices[b] - m_vertices[a], m_vertices[c] - m_vertices[a]);
                n[a] += face;
                n[b] += face;
                n[c] += face;
            }
            for (int i = 0; i < n.Length; i++)
            {
                n[i] = n[i].normalized;
            }
            m_normals = n;
        }

        /// <summary>Appends every instance's mesh, its vertices and normals moved by the instance's matrix.</summary>
        public void CombineMeshes(CombineInstance[] combine)
        {
            List<Vector3> verts = new List<Vector3>(), norms = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<Color> cols = new List<Color>();
            List<int> tris = new List<int>();
            bool anyNormals = false, anyUv = false, anyColors = false;
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh)
                {
                    anyNormals |= ci.mesh.m_normals.Length > 0;
                    anyUv |= ci.mesh.m_uv.Length > 0;
                    anyColors |= ci.mesh.m_colors.Length > 0;
                }
            }
            foreach (CombineInstance ci in combine)
            {
                Mesh m = ci.mesh;
                if (!m)
                {
                    continue;
                }
                Matrix4x4 mat = ci.transform;
                int offset = verts.Count;
                for (int i = 0; i < m.m_vertices.Length; i++)
                {
                    verts.Add(mat.MultiplyPoint3x4(m.m_vertices[i]));
                    norms.Add(i < m.m_normals.Length ? mat.MultiplyVector(m.m_normals[i]).normalized : Vector3.zero);
                    uvs.Add(i < m.m_uv.Length ? m.m_uv[i] : Vector2.zero);
                    cols.Add(i < m.m_colors.Length ? m.m_colors[i] : Color.white);
                }
                foreach (int t in m.m_triangles)
                {
                    tris.Add(t + offset);
                }
            }
            // Only vertices, normals, uv, colors and triangles are replaced. Tangents, uv2, uv3,
            // bone weights and bindposes keep the values this mesh had before, whereas Unity
            // combines those channels from the instances too.
            m_vertices = verts.ToArray();
            m_normals = anyNormals ? norms.ToArray() : new Vector3[0];
            m_uv = anyUv ? uvs.ToArray() : new Vector2[0];
            m_colors = anyColors ? cols.ToArray() : new Color[0];
            m_triangles = tris.ToArray();
            RecalculateBounds();
        }

        internal Mesh Clone()
        {
            Mesh m = new Mesh();
            m.name = name + " Instance";
            m.m_vertices = m_vertices;
            m.m_normals = m_normals;
            m.m_tangents = m_tangents;
            m.m_uv = m_uv;
            m.m_uv2 = m_uv2;
            m.m_uv3 = m_uv3;
            m.m_colors = m_colors;
            m.m_triangles = m_triangles;
            m.m_boneWeights = m_boneWeights;
            m.m_bindposes = m_bindposes;
            m.bounds = bounds;
            return m;
        }
        #endregion
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;
        [NonSerialized] private bool m_ownsMesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_ownsMesh = false; } }

        /// <summary>The first read makes this filter its own copy of the shared mesh.</summary>
        public Mesh mesh
        {
            get
            {
                if (!m_ownsMesh)
                {
                    m_Mesh = m_Mesh ? m_Mesh.Clone() : new Mesh();
                    m_ownsMesh = true;
                }
                return m_Mesh;
            }
            set { sharedMesh = value; m_ownsMesh = true; }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material m_Material;
        [NonSerialized] private bool m_ownsMaterial;

        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; m_ownsMaterial = false; } }

        /// <summary>The first read makes this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!m_ownsMaterial && m_Material)
                {
                    Material copy = new Material(m_Material);
                    copy.name = m_Material.name + " (Instance)";
                    m_Material = copy;
                    m_ownsMaterial = true;
                }
                return m_Material;
            }
            set { sharedMaterial = value; m_ownsMaterial = true; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Material : Object
    {
        private Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        private Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();
        private Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_colors = new Dictionary<string, Color>(source.m_colors);
            m_vectors = new Dictionary<string, Vector4>(source.m_vectors);
            m_textures = new Dictionary<string, Texture>(source.m_textures);
        }

        public Shader shader { get; set; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public Color GetColor(string name)
        {
            Color c;
            return m_colors.TryGetValue(name, out c) ? c : Color.white;
        }

        public void SetColor(string name, Color value) { m_colors[name] = value; }

        public Vector4 GetVector(string name)
        {
            Vector4 v;
            return m_vectors.TryGetValue(name, out v) ? v : Vector4.zero;
        }

        public void SetVector(string name, Vector4 value) { m_vectors[name] = value; }

        public void SetTexture(string name, Texture value) { m_textures[name] = value; }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, Vector4> s_globalVectors = new Dictionary<string, Vector4>();

        private Shader()
        {
        }

        /// <summary>Any name is found; the same name gives the same shader.</summary>
        public static Shader Find(string name)
        {
            // Any unknown name creates and caches a new shader here. Unity's Shader.Find returns
            // null when no shader has that name.
            Shader s;
            if (!s_shaders.TryGetValue(name, out s))
            {
                s = new Shader();
                s.name = name;
                s_shaders[name] = s;
            }
            return s;
        }

        public static void SetGlobalVector(string name, Vector4 value) { s_globalVectors[name] = value; }

        public static Vector4 GetGlobalVector(string name)
        {
            Vector4 v;
            return s_globalVectors.TryGetValue(name, out v) ? v : Vector4.zero;
        }
    }

    public sealed class ParticleSystem : Component
    {
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Looping = true;
        [NonSerialized] private bool m_playing;
        [NonSerialized] private float m_startTime;

        public float duration { get { return m_Duration; } }

        /// <summary>From Play until Stop, or until the duration has passed when not looping.</summary>
        public bool isPlaying
        {
            get { return m_playing && (m_Looping || Time.time - m_startTime < m_Duration); }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this })
            {
                ps.m_playing = true;
                ps.m_startTime = Time.time;
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
            {
                ps.m_playing = false;
            }
        }
    }
}
