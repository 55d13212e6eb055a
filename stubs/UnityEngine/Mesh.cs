// Stand-in for Unity's Mesh and MeshFilter: the mesh arrays kept as set (nothing is drawn).
using System;

namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private int[][] m_SubMeshes = { new int[0] };

        private Vector2[] m_Uv = new Vector2[0];
        private Vector2[] m_Uv1 = new Vector2[0];
        private Vector2[] m_Uv2 = new Vector2[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector4[] m_Tangents = new Vector4[0];
        private Color[] m_Colors = new Color[0];

        public Bounds bounds;

        // As in Unity, the arrays go in and out as copies.
        private static T[] Copy<T>(T[] array)
        {
            return array == null ? new T[0] : (T[])array.Clone();
        }

        public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); } }
        public Vector2[] uv { get { return Copy(m_Uv); } set { m_Uv = Copy(value); } }
        public Vector2[] uv1 { get { return Copy(m_Uv1); } set { m_Uv1 = Copy(value); } }
        public Vector2[] uv2 { get { return Copy(m_Uv2); } set { m_Uv2 = Copy(value); } }
        public Vector3[] normals { get { return Copy(m_Normals); } set { m_Normals = Copy(value); } }
        public Vector4[] tangents { get { return Copy(m_Tangents); } set { m_Tangents = Copy(value); } }
        public Color[] colors { get { return Copy(m_Colors); } set { m_Colors = Copy(value); } }

        public int vertexCount
        {
            get { return m_Vertices.Length; }
        }

        public int subMeshCount
        {
            get { return m_SubMeshes.Length; }
            set
            {
                int count = Math.Max(1, value);
                Array.Resize(ref m_SubMeshes, count);
                for (int i = 0; i < count; i++)
                {
                    if (m_SubMeshes[i] == null)
                    {
                        m_SubMeshes[i] = new int[0];
                    }
                }
            }
        }

        /// <summary>All submeshes' triangles; setting them makes a single submesh.</summary>
        public int[] triangles
        {
            get
            {
                int total = 0;
                foreach (int[] subMesh in m_SubMeshes)
                {
                    total += subMesh.Length;
                }
                int[] all = new int[total];
                int offset = 0;
                foreach (int[] subMesh in m_SubMeshes)
                {
                    subMesh.CopyTo(all, offset);
                    offset += subMesh.Length;
                }
                return all;
            }
            // The indices are not checked against vertexCount in this stub, unlike Unity, which
            // rejects with an error triangles that point past the last vertex.
            set { m_SubMeshes = new int[][] { Copy(value) }; }
        }

        public int[] GetTriangles(int submesh)
        {
            // A submesh index out of range throws here, in GetTriangles and SetTriangles alike,
            // unlike Unity, which logs an error instead.
            return Copy(m_SubMeshes[submesh]);
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            int[][] subMeshes = (int[][])m_SubMeshes.Clone();
            subMeshes[submesh] = Copy(triangles);
            m_SubMeshes = subMeshes;
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Bounds result = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 vertex in m_Vertices)
            {
                result.Encapsulate(vertex);
            }
            bounds = result;
        }
    }

    public class MeshFilter : Component
    {
        private bool m_Instanced;

        public Mesh sharedMesh;

        /// <summary>The filter's own copy of its mesh (made on first use, as Unity does).</summary>
        public Mesh mesh
        {
            get
            {
                if (!m_Instanced)
                {
                    sharedMesh = (object)sharedMesh == null ? new Mesh() : Object.Instantiate(sharedMesh);
                    m_Instanced = true;
                }
                return sharedMesh;
            }
            set
            {
                sharedMesh = value;
                m_Instanced = true;
            }
        }
    }
}
