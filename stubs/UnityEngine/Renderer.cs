// Stand-in for Unity's renderers (Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer, LineRenderer, Projector): they hold what the code sets and draw nothing.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Holds enabled, castShadows, receiveShadows and its materials only as data and draws nothing,
    /// unlike Unity, whose renderers draw the object each frame and stop drawing when disabled.
    /// </summary>
    public class Renderer : Component
    {
        private Material[] m_SharedMaterials = new Material[0];
        private bool m_Instanced;

        public bool enabled = true;
        public bool castShadows = true;
        public bool receiveShadows = true;

        public Material sharedMaterial
        {
            get { return m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null; }
            set
            {
                if (m_SharedMaterials.Length == 0)
                {
                    m_SharedMaterials = new Material[1];
                }
                m_SharedMaterials[0] = value;
                m_Instanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_SharedMaterials.Clone(); }
            set
            {
                m_SharedMaterials = value == null ? new Material[0] : (Material[])value.Clone();
                m_Instanced = false;
            }
        }

        /// <summary>The renderer's own copy of its first material (made on first use, as Unity does).</summary>
        public Material material
        {
            get
            {
                MakeInstances();
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                m_Instanced = true;
            }
        }

        public Material[] materials
        {
            get
            {
                MakeInstances();
                return (Material[])m_SharedMaterials.Clone();
            }
            set
            {
                sharedMaterials = value;
                m_Instanced = true;
            }
        }

        private void MakeInstances()
        {
            if (m_Instanced)
            {
                return;
            }
            if (m_SharedMaterials.Length == 0)
            {
                m_SharedMaterials = new Material[] { new Material(Shader.Find("Diffuse")) };
            }
            for (int i = 0; i < m_SharedMaterials.Length; i++)
            {
                if ((object)m_SharedMaterials[i] != null)
                {
                    m_SharedMaterials[i] = new Material(m_SharedMaterials[i]);
                    m_SharedMaterials[i].name = m_SharedMaterials[i].name + " (Instance)";
                }
            }
            m_Instanced = true;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[0];

        public float startWidth = 1f;
        public float endWidth = 1f;

        public void SetVertexCount(int count)
        {
            Array.Resize(ref m_Positions, Math.Max(0, count));
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }
    }

    public class Projector : Behaviour
    {
    }
}
