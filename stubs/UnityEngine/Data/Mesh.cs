// Stands in for Unity's meshes, materials and renderers: vertex data kept, CombineMeshes bakes each instance's matrix.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object { }

    public class Material : Object
    {
        /// <summary>
        /// The shader argument is ignored here, unlike Unity, which builds the material from it.
        /// </summary>
        public Material(Shader shader) { }

        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        int[] tris = new int[0];

        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
        public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }
        public int vertexCount { get { return verts.Length; } }

        /// <summary>
        /// mergeSubMeshes is ignored: every instance's triangles land in one list, while Unity can
        /// keep a submesh for each.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            List<Vector3> v = new List<Vector3>();
            List<Vector2> u = new List<Vector2>();
            List<int> t = new List<int>();
            bool anyUv = false;
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh != null && ci.mesh.uvs.Length > 0)
                {
                    anyUv = true;
                }
            }
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null)
                {
                    continue;
                }
                Mesh m = ci.mesh;
                foreach (int i in m.tris)
                {
                    t.Add(i + v.Count);
                }
                for (int i = 0; i < m.verts.Length; i++)
                {
                    v.Add(useMatrices ? ci.transform.MultiplyPoint3x4(m.verts[i]) : m.verts[i]);
                    if (anyUv)
                    {
                        u.Add(i < m.uvs.Length ? m.uvs[i] : Vector2.zero);
                    }
                }
            }
            verts = v.ToArray();
            uvs = u.ToArray();
            tris = t.ToArray();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        /// <summary>
        /// mesh returns the shared mesh itself; Unity's mesh getter copies it for this filter on
        /// first use.
        /// </summary>
        public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
    }

    public class Renderer : Component
    {
        bool m_Enabled = true;
        Material m_Material;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        // the scene's material is shared, not copied per renderer
        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material((Shader)null);
                }
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }
}
