/*
 * Renders a box-shaped volume by giving this object its own cube mesh and its own copy of
 * volumetricMaterial, then feeding the material the box extents, texture, movement, visibility and
 * color. OnEnable builds the unit cube corners, the mesh and the material copy and pushes the
 * first values. LateUpdate compares the public settings with copies of their last applied values
 * and calls UpdateVolume when any differ. Size comes from boxSize alone, since the transform's
 * local scale is reset to one whenever a change is seen. It runs in edit mode as well as play
 * mode.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
public class BoxVolume : MonoBehaviour {

    public Material volumetricMaterial;
    public Texture2D texture;
    public Vector3 boxSize = Vector3.one * 5f;
    public float visibility = 3f;
    public Color volumeColor = new Color(1, 1, 1, 1);
    public float textureScale = 1f;
    public Vector3 textureMovement = new Vector3(0, -0.1f);

    Mesh meshInstance;
    Material materialInstance;
    Transform thisTransform;
    /// <summary>
    /// The stored previous values start different from the public defaults (box size one versus
    /// five, texture scale 10 versus 1), so with default settings the first LateUpdate reapplies
    /// everything.
    /// </summary>
    Vector3 previousBoxSize = Vector3.one;
    Texture2D previousTexture;
    float previousVisibility = 1f;
    Color previousVolumeColor = new Color(1f,1f,1f,1f);
    /// <summary>
    /// LateUpdate writes this scale back to the transform, and a non-unit scale counts as a change,
    /// so sizing must go through boxSize.
    /// </summary>
    Vector3 forcedLocalScale = Vector3.one;
    float previousTextureScale = 10;
    Vector3 previousTextureMovement = new Vector3(0, 0.1f);

    void Awake()
    {
        if (volumetricMaterial == null)
        {
            // Without a material there is nothing to copy, so the component is left disabled.
            enabled = false;
            return;
        }
    }

    void OnEnable()
    {
        // Must run before CreateCube, which copies unitVerts into the new mesh, and before
        // ScaleMesh reads them.
        SetupUnitVerts();

        thisTransform = transform;

        // Destroying the mesh and material copies from an earlier enable keeps re-enabling from
        // leaving orphaned instances behind.
        if (meshInstance != null)
            if (Application.isPlaying) Destroy(meshInstance); else DestroyImmediate(meshInstance);

        meshInstance = CreateCube();

        var meshFilter = GetComponent<MeshFilter>();
        meshFilter.sharedMesh = meshInstance;

        if (materialInstance != null)
            if (Application.isPlaying) Destroy(materialInstance); else DestroyImmediate(materialInstance);

        var boxMeshRenderer = GetComponent<MeshRenderer>();
        // A per-object copy lets each box set its own material parameters without changing the
        // shared asset.
        boxMeshRenderer.sharedMaterial = Instantiate(volumetricMaterial) as Material;
        materialInstance = boxMeshRenderer.sharedMaterial;

        // Makes the current and main cameras render a depth texture; the OR keeps their existing
        // flags.
        if (Camera.current)
            Camera.current.depthTextureMode |= DepthTextureMode.Depth;
        if (Camera.main)
            Camera.main.depthTextureMode |= DepthTextureMode.Depth;

        UpdateVolume();
    }

    // This is not the best condition check and will update too often, as the potential OnValidate callbacks are not available to use
    void LateUpdate()
    {
        if (boxSize != previousBoxSize || visibility != previousVisibility || volumeColor != previousVolumeColor || thisTransform.localScale != forcedLocalScale || texture != previousTexture || textureScale != previousTextureScale || textureMovement != previousTextureMovement)
        {
            previousBoxSize = boxSize;
            previousVisibility = visibility;
            previousVolumeColor = volumeColor;
            thisTransform.localScale = forcedLocalScale;
            previousTexture = texture;
            previousTextureScale = textureScale;
            previousTextureMovement = textureMovement;
            UpdateVolume();
        }
    }

    public void UpdateVolume()
    {
        // These are half extents: boxSize (5, 5, 5) gives corners at ±2.5, used both for the mesh
        // bounds and for _BoxMin and _BoxMax.
        Vector3 bounds = boxSize * 0.5f;

        if (meshInstance)
        {
            ScaleMesh(meshInstance, boxSize);

            // Bounds are set explicitly to the same half extents so culling matches the scaled
            // cube.
            Bounds _tempbounds = new Bounds();
            _tempbounds.SetMinMax(-bounds, bounds);
            meshInstance.bounds = _tempbounds;
        }

        if (materialInstance)
        {
            materialInstance.SetVector("_BoxMin", new Vector4(-bounds.x, -bounds.y, -bounds.z, 0));
            materialInstance.SetVector("_BoxMax", new Vector4(bounds.x, bounds.y, bounds.z, 0));
            // Packs the movement negated into xyz and the reciprocal of textureScale into w; a
            // textureScale of 2 gives 0.5.
            materialInstance.SetVector("_TextureData", new Vector4(-textureMovement.x, -textureMovement.y, -textureMovement.z, 1f/textureScale));
            materialInstance.SetFloat("_Visibility", visibility);
            materialInstance.SetColor("_Color", volumeColor);
            materialInstance.SetTexture("_MainTex", texture);
        }
    }

    ////////////////////////////////////////////////////////////////
    // Creation
    // The simple vertex local-space coordinates of the mesh
    public void SetupUnitVerts()
    {
        // These are the corners of a cube one unit across, centred on the origin, so each
        // coordinate is ±0.5 and scaling by boxSize yields the full box.
        float unitSize = 0.5f;

        unitVerts[0].x = -unitSize;
        unitVerts[0].y = -unitSize;
        unitVerts[0].z = -unitSize;

        unitVerts[1].x = unitSize;
        unitVerts[1].y = -unitSize;
        unitVerts[1].z = -unitSize;

        unitVerts[2].x = unitSize;
        unitVerts[2].y = unitSize;
        unitVerts[2].z = -unitSize;

        unitVerts[3].x = unitSize;
        unitVerts[3].y = -unitSize;
        unitVerts[3].z = unitSize;  

        unitVerts[4].x = unitSize;
        unitVerts[4].y = unitSize;
        unitVerts[4].z = unitSize;

        unitVerts[5].x = -unitSize;
        unitVerts[5].y = unitSize;
        unitVerts[5].z = -unitSize;

        unitVerts[6].x = -unitSize;
        unitVerts[6].y = unitSize;
        unitVerts[6].z = unitSize;

        unitVerts[7].x = -unitSize;
        unitVerts[7].y = -unitSize;
        unitVerts[7].z = unitSize;
    }
    /// <summary>
    /// Shared corner order for CreateCube and ScaleMesh; both index vertices by their position in
    /// this array.
    /// </summary>
    Vector3[] unitVerts = new Vector3[8];

    // The simple cube's triangle indices
    public Mesh CreateCube()
    {
        // instantiate a new mesh
        Mesh newMesh = new Mesh();

        // copy the standard mesh's vertices into the new mesh
        Vector3[] vertices = new Vector3[unitVerts.Length];
        unitVerts.CopyTo(vertices, 0);
        newMesh.vertices = vertices;

        // assign triangle indices
        int[] triangleIndices = new int[6 * 2 * 3];
        // Six faces of two triangles with three indices each fill all 36 entries; the first pair,
        // 0-2-1 and 0-5-2, uses the corners whose z is -0.5.
        int faceIterator = 0;
        triangleIndices[faceIterator] = 0;
        faceIterator++;
        triangleIndices[faceIterator] = 2;
        faceIterator++;
        triangleIndices[faceIterator] = 1;
        faceIterator++;
        triangleIndices[faceIterator] = 0;
        faceIterator++;
        triangleIndices[faceIterator] = 5;
        faceIterator++;
        triangleIndices[faceIterator] = 2;
        faceIterator++;
        // Indices 3, 4, 6 and 7 all have z of +0.5, so this pair closes the opposite face.
        triangleIndices[faceIterator] = 3;
        faceIterator++;
        triangleIndices[faceIterator] = 6;
        faceIterator++;
        triangleIndices[faceIterator] = 7;
        faceIterator++;
        triangleIndices[faceIterator] = 3;
        faceIterator++;
        triangleIndices[faceIterator] = 4;
        faceIterator++;
        triangleIndices[faceIterator] = 6;
        faceIterator++;
        // The remaining pairs cover x = +0.5 (1, 2, 3, 4), x = -0.5 (0, 5, 6, 7), y = -0.5 (0, 1,
        // 3, 7) and y = +0.5 (2, 4, 5, 6), in that order.
        triangleIndices[faceIterator] = 1;
        faceIterator++;
        triangleIndices[faceIterator] = 4;
        faceIterator++;
        triangleIndices[faceIterator] = 3;
        faceIterator++;
        triangleIndices[faceIterator] = 1;
        faceIterator++;
        triangleIndices[faceIterator] = 2;
        faceIterator++;
        triangleIndices[faceIterator] = 4;
        faceIterator++;
        triangleIndices[faceIterator] = 7;
        faceIterator++;
        triangleIndices[faceIterator] = 5;
        faceIterator++;
        triangleIndices[faceIterator] = 0;
        faceIterator++;
        triangleIndices[faceIterator] = 7;
        faceIterator++;
        triangleIndices[faceIterator] = 6;
        faceIterator++;
        triangleIndices[faceIterator] = 5;
        faceIterator++;
        triangleIndices[faceIterator] = 7;
        faceIterator++;
        triangleIndices[faceIterator] = 1;
        faceIterator++;
        triangleIndices[faceIterator] = 3;
        faceIterator++;
        triangleIndices[faceIterator] = 7;
        faceIterator++;
        triangleIndices[faceIterator] = 0;
        faceIterator++;
        triangleIndices[faceIterator] = 1;
        faceIterator++;
        triangleIndices[faceIterator] = 5;
        faceIterator++;
        triangleIndices[faceIterator] = 4;
        faceIterator++;
        triangleIndices[faceIterator] = 2;
        faceIterator++;
        triangleIndices[faceIterator] = 5;
        faceIterator++;
        triangleIndices[faceIterator] = 6;
        faceIterator++;
        triangleIndices[faceIterator] = 4;
        newMesh.triangles = triangleIndices;

        // recalculate bounds
        newMesh.RecalculateBounds();

        return newMesh;
    }

    // Scales a mesh using the unit cube's vertices
    public void ScaleMesh(Mesh mesh, Vector3 scaleFactor)
    {
        // prepare scaled vertices for the new mesh
        var scaledVerts = new Vector3[mesh.vertexCount];
        // Loops over the mesh's vertex count but reads unitVerts, so the mesh must have at most
        // eight vertices in the same order, as CreateCube's mesh does.
        for (int vertex = 0; vertex < mesh.vertexCount; vertex++)
        {
            // Takes the component-wise product: corner (0.5, -0.5, 0.5) with boxSize (4, 2, 6)
            // becomes (2, -1, 3).
            scaledVerts[vertex] = ScaleVector(unitVerts[vertex], scaleFactor);
        }

        // insert scaled vertices into mesh
        mesh.vertices = scaledVerts;
    }

    // Helper function for scaling a vector by another
    Vector3 ScaleVector(Vector3 vector, Vector3 scale)
    {
        return new Vector3(vector.x * scale.x, vector.y * scale.y, vector.z * scale.z);
    }

    // Copies a mesh to memory
    public Mesh CopyMesh(Mesh original)
    {
        // instantiate the new mesh
        Mesh newMesh = new Mesh();

        // copy each of the original mesh's arrays to the new mesh
        var vertexArray = new Vector3[original.vertices.Length];
        // Every attribute array goes through a new array of equal length; an empty attribute stays
        // empty.
        original.vertices.CopyTo(vertexArray, 0);
        newMesh.vertices = vertexArray;

        var uvArray = new Vector2[original.uv.Length];
        original.uv.CopyTo(uvArray, 0);
        newMesh.uv = uvArray;

        var uv1Array = new Vector2[original.uv1.Length];
        original.uv1.CopyTo(uv1Array, 0);
        newMesh.uv1 = uv1Array;

        var uv2Array = new Vector2[original.uv2.Length];
        original.uv2.CopyTo(uv2Array, 0);
        newMesh.uv2 = uv2Array;

        var normalsArray = new Vector3[original.normals.Length];
        original.normals.CopyTo(normalsArray, 0);
        newMesh.normals = normalsArray;

        var tangentsArray = new Vector4[original.tangents.Length];
        original.tangents.CopyTo(tangentsArray, 0);
        newMesh.tangents = tangentsArray;

        var colorsArray = new Color[original.colors.Length];
        original.colors.CopyTo(colorsArray, 0);
        newMesh.colors = colorsArray;

        // The sub-mesh count is set before the loop, since SetTriangles addresses sub-meshes by
        // index.
        newMesh.subMeshCount = original.subMeshCount;

        // cycle through original submeshes, copying their triangle indices into the new sub meshes
        for (int i = 0; i < original.subMeshCount; i++)
        {
            // copy the triangle indices
            var originalTriangles = original.GetTriangles(i);
            var newTriangles = new int[originalTriangles.Length];
            originalTriangles.CopyTo(newTriangles, 0);
            newMesh.SetTriangles(newTriangles, i);
        }

        // Bounds are recomputed from the copied vertices rather than taken from the original.
        newMesh.RecalculateBounds();

        return newMesh;
    }
}
