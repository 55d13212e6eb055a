/*
 * Looks up atlas rectangles keyed by enum values and fits mesh UVs into them. Each enum type's
 * rectangles are read once from an XML list of UVStringPair entries under the Resources folder
 * ExportedTextures/<type>/, then kept in a static cache for the rest of the session. The
 * setMeshUVs and getUVRect methods all use the same cache-then-load lookup before touching any
 * mesh. applyUVsToMesh then stretches the mesh's current UV bounds onto the rectangle that was
 * found. getTexture separately caches the atlas texture stored in the same folder.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;

public static class LTexturePackerUtility
{
    /// <summary>
    /// The outer key is the enum type's name as given by Type.ToString, which is also the folder
    /// and file name. The inner key is the enum value.
    /// </summary>
    static Dictionary<string, Dictionary<System.Enum, Rect>> m_UVsByType = new Dictionary<string, Dictionary<System.Enum, Rect>>();
    /// <summary>
    /// Keyed by the enum type itself; its ToString name points to the same folder as the XML.
    /// </summary>
    static private Dictionary<System.Type, Texture2D> m_loadedTextures = new Dictionary<System.Type, Texture2D>();

    /******************************************************************/
    [System.Obsolete("setMeshUVs passing ref Mesh is obsolete. Use override passing MeshFilter instead")]
    public static Rect setMeshUVs(ref Mesh objectMesh, System.Enum exportedUVPosition)
    {
        Rect retRect;
        Dictionary<System.Enum, Rect> currentDictionary;

        string enumTypeString = exportedUVPosition.GetType().ToString();

        if (m_UVsByType.TryGetValue(enumTypeString, out currentDictionary))
        {
            // A value absent from the loaded XML throws KeyNotFoundException here instead of
            // returning a default.
            retRect = currentDictionary[exportedUVPosition];
        }
        else
        {
            if (loadXMLFileToDictionary(enumTypeString))
                retRect = m_UVsByType[enumTypeString][exportedUVPosition];
            else
            {
			    Debug.LogError("Could not locate " + enumTypeString + "XML.xml.");
			    // When the file is missing, the mesh is left untouched and an empty rectangle is
			    // returned.
			    return (new Rect(0,0,0,0));
            }
                
        }

        // The passed mesh is changed in place, so every filter sharing it sees the new UVs.
        applyUVsToMesh(ref objectMesh, retRect);
		return retRect;
    }

    /******************************************************************/
    public static Rect setMeshUVs(MeshFilter objectMesh, System.Enum exportedUVPosition)
    {
        Rect retRect;
        Dictionary<System.Enum, Rect> currentDictionary;

        string enumTypeString = exportedUVPosition.GetType().ToString();

        if (m_UVsByType.TryGetValue(enumTypeString, out currentDictionary))
        {
            retRect = currentDictionary[exportedUVPosition];
        }
        else
        {
            if (loadXMLFileToDictionary(enumTypeString))
                retRect = m_UVsByType[enumTypeString][exportedUVPosition];
            else
            {
			    Debug.LogError("Could not locate " + enumTypeString + "XML.xml.");
			    return (new Rect(0,0,0,0));
            }
        }
        // mesh, not shared, will copy data so other objects will not be modified
        Mesh tempMesh = objectMesh.mesh;

        // Swap uvs for the new values
        applyUVsToMesh(ref tempMesh, retRect);
		return retRect;
    }

    /******************************************************************/
    // useSharedMesh is availble so that a static object can apply UVs to all objects that use the shared mesh data
    // this works for pooled objects where each object does not copy the mesh data
    public static Rect setMeshUVs(MeshFilter objectMesh, System.Enum exportedUVPosition, bool useSharedMesh)
    {
        // If not shared mesh, revert to standard setMeshUVs
        if (!useSharedMesh)
            return setMeshUVs(objectMesh, exportedUVPosition);
        else
        {
            Rect retRect;
            Dictionary<System.Enum, Rect> currentDictionary;

            string enumTypeString = exportedUVPosition.GetType().ToString();

            // Get current rect value
            if (m_UVsByType.TryGetValue(enumTypeString, out currentDictionary))
            {
                retRect = currentDictionary[exportedUVPosition];
            }
            else
            {
                if (loadXMLFileToDictionary(enumTypeString))
                    retRect = m_UVsByType[enumTypeString][exportedUVPosition];
                else
                {
				    Debug.LogError("Could not locate " + enumTypeString + "XML.xml.");
				    return (new Rect(0,0,0,0));
                }
            }

            // Load mesh as sharedMesh so that it can be applied even to a pooled object
            Mesh tempMesh = objectMesh.sharedMesh;

            // Modify mesh with new UVs
            applyUVsToMesh(ref tempMesh, retRect);

			return retRect;
        }
    }

    /******************************************************************/
    public static Rect getUVRect(System.Enum exportedUVPosition)
    {
        Rect retRect;
        Dictionary<System.Enum, Rect> currentDictionary;

        string enumTypeString = exportedUVPosition.GetType().ToString();

        if (m_UVsByType.TryGetValue(enumTypeString, out currentDictionary))
        {
            retRect = currentDictionary[exportedUVPosition];
        }
        else
        {
            if (loadXMLFileToDictionary(enumTypeString))
                retRect = m_UVsByType[enumTypeString][exportedUVPosition];
            else
            {
			    Debug.LogError("Could not locate " + enumTypeString + "XML.xml.");
			    return (new Rect(0,0,0,0));
            }
        }

		return retRect;
    }

    /******************************************************************/
    public static Texture2D getTexture(System.Type enumType)
    {
        Texture2D retTexture;

        // A failed load is stored as null too, so later calls return null without loading again.
        if (!m_loadedTextures.TryGetValue(enumType, out retTexture))
        {
            // Loads ExportedTextures/<T>/<T> from Resources, where <T> is the enum type's ToString
            // name.
            retTexture = Resources.Load("ExportedTextures/" + enumType.ToString() + "/" + enumType.ToString(), typeof(Texture2D)) as Texture2D;
            m_loadedTextures.Add(enumType, retTexture);
        }

        return retTexture;
    }

    /******************************************************************/
    static private bool loadXMLFileToDictionary(string enumType)
    {
        // Expects the XML root to be a serialized List<UVStringPair>. Each entry's name must match
        // an enum member name.
        XmlSerializer ser = new XmlSerializer(typeof(List<UVStringPair>));
        TextAsset fileAsText = Resources.Load("ExportedTextures/" + enumType + "/" + enumType + "XML", typeof(TextAsset)) as TextAsset;
        if (fileAsText == null)
        {
			// Nothing is cached on failure, so the next lookup tries to load the file again.
			return false;
		}

		List<UVStringPair> exportedVariables = (List<UVStringPair>)ser.Deserialize(new StringReader(fileAsText.text));

		m_UVsByType.Add(enumType, new Dictionary<System.Enum, Rect>());

		Dictionary<System.Enum, Rect> enumKeyDictionary = m_UVsByType[enumType];

		// Resolves the type from its name string, so Enum.Parse below can turn each exported name
		// into a value of that enum.
		System.Type currentEnumType = System.Type.GetType(enumType);

		for(int c = 0; c < exportedVariables.Count; ++c)
		{
			// Enum.Parse is case-sensitive and throws on an unknown name; a name that appears
			// twice makes Add throw.
			enumKeyDictionary.Add((System.Enum.Parse(currentEnumType, exportedVariables[c].name)) as System.Enum, exportedVariables[c].uvRect);
		}

		return true;
    }

    /******************************************************************/
    static private void applyUVsToMesh(ref Mesh meshPassed, Rect newUVs)
    {        
        // get a copy of the mesh data
        Vector2[] modifiedUVs = meshPassed.uv;

        // Figure out the old limits of the UVs
        Rect currentTotalUVs = new Rect(modifiedUVs[0].x, modifiedUVs[0].y, 0, 0);

        // Check the rest of the UVS to pin down their original allocation
        for (int c = 1; c < modifiedUVs.Length; ++c)
        {
            if(modifiedUVs[c].x < currentTotalUVs.x)
            {
                currentTotalUVs.xMin = modifiedUVs[c].x;
            }
            else if(modifiedUVs[c].x > currentTotalUVs.xMax)
            {
                currentTotalUVs.xMax = modifiedUVs[c].x;
            }
            
            if(modifiedUVs[c].y < currentTotalUVs.y)
            {
                currentTotalUVs.yMin = modifiedUVs[c].y;
            }
            else if(modifiedUVs[c].y > currentTotalUVs.yMax)
            {
                currentTotalUVs.yMax = modifiedUVs[c].y;
            }
        }

        // Find the scalar ratio for scaling the vertices relative to the new UVs
        float xScalar = newUVs.width / currentTotalUVs.width;
        float yScalar = newUVs.height / currentTotalUVs.height;

        // Finally apply new UVs to the verts
        for (int c = 0; c < modifiedUVs.Length; ++c)
        {
            modifiedUVs[c].x = (modifiedUVs[c].x - currentTotalUVs.x) * xScalar + newUVs.x;
            modifiedUVs[c].y = (modifiedUVs[c].y - currentTotalUVs.y) * yScalar + newUVs.y;
        }

        // applies the UVs to the mesh
        meshPassed.uv = modifiedUVs;
    }    
}

/// <summary>
/// One XML entry: a region rectangle and the enum member name it belongs to.
/// </summary>
[System.Serializable]
public class UVStringPair
{
    public Rect uvRect;
    public string name;

    /// <summary>
    /// XmlSerializer needs this parameterless constructor; the default rectangle covers the whole
    /// texture.
    /// </summary>
    public UVStringPair()
    {
        uvRect = new Rect(0,0,1,1);
        name = "Name";
    }

    public UVStringPair(Rect rectVal, string stringVal)
    {
        uvRect = rectVal;
        name = stringVal;
    }
}
