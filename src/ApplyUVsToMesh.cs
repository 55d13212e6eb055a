/*
 * Component that fits a mesh's texture coordinates into a rectangle of a texture. The remapping
 * runs in Awake or Start, as chosen in the inspector, or whenever a caller assigns the mesh or
 * calls applyUVs. It can remove itself after the first application.
 */
using UnityEngine;
using System.Xml.Serialization;

public class ApplyUVsToMesh : MonoBehaviour
{
    [SerializeField]
    private MeshFilter m_modifiedMesh;
    [SerializeField]
    private Rect m_UVRect;
    [SerializeField]
    private string m_rectIndexName;

    [SerializeField]
    private TextAsset m_externalUVReference;

    [SerializeField]
    private ApplyPeriod m_initializationPeriod;

    [SerializeField]
    private bool m_destroyOnApply;

    public MeshFilter modifiedMesh
    {
        get { return m_modifiedMesh; }
        // Assigning a mesh applies the stored rectangle to it at once.
        set 
        {
            m_modifiedMesh = value;  
            applyUVs();
        }
    }

    public bool destroyOnApply
    {
        set { m_destroyOnApply = value; }
        get { return m_destroyOnApply; }
    }


    /**************************************************************/
    private void Awake()
    {
        // Other objects can wait for Start() to apply uvs
        if (m_initializationPeriod == ApplyPeriod.Awake)
            applyUVs();
    }

    /**************************************************************/
    private void Start()
    {
        // Other objects can call applyUVs() in Awake() to process before this one
        if (m_initializationPeriod == ApplyPeriod.Start)
            applyUVs();
    }

    /**************************************************************/
    public void applyUVs(Rect newUVs)
    {
        // The rectangle is stored, so later calls without arguments reuse it.
        m_UVRect = newUVs;

        applyUVs();
    }

    /**************************************************************/
    public void applyUVs()
    {
        if (m_modifiedMesh == null)
        {
            Debug.LogWarning("The modifiedMesh was not set in ApplyUVsToMesh object named " + gameObject.name, gameObject);
            return;
        }

        // Only one mesh for this type of applyUVs
        Vector2[] currentUVs = m_modifiedMesh.sharedMesh.uv;

        // Each UV is scaled by the rectangle's size and then offset by its corner, so the 0..1
        // range lands on the rectangle. For example, with x 0.5, y 0.25, width 0.25 and height
        // 0.5, the UV (1, 1) becomes (0.75, 0.75).
        for (int c = 0; c < currentUVs.Length; ++c)
        {
            currentUVs[c].x *= m_UVRect.width;
            currentUVs[c].y *= m_UVRect.height;

            currentUVs[c].x += m_UVRect.x;
            currentUVs[c].y += m_UVRect.y;
        }

        // mesh, not sharedMesh, will copy
        m_modifiedMesh.mesh.uv = currentUVs;

        // Only this component is destroyed; the remapped mesh stays on the filter.
        if (destroyOnApply)
            Destroy(this);
    }

    /**************************************************************/
    public void resetMesh()
    {
        m_modifiedMesh.mesh.uv = m_modifiedMesh.sharedMesh.uv;
    }
}
