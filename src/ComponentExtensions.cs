using UnityEngine;

/// <summary>
/// Prefab instantiation on behalf of a component.
/// </summary>
public static class ComponentExtensions
{
    /// <summary>
    /// Instantiates the prefab and returns its component T (null when the prefab is missing).
    /// With asChild the instance becomes a child of the calling component's object, keeping the
    /// prefab's local placement; otherwise it is a separate root object.
    /// </summary>
    public static T InstantiatePrefab<T>(this Component owner, GameObject prefab, bool asChild) where T : Component
    {
        if (prefab == null)
        {
            Debug.LogError("InstantiatePrefab: no prefab given on " + owner.name);
            return null;
        }
        GameObject instance = Object.Instantiate(prefab) as GameObject;
        instance.name = prefab.name;
        if (asChild)
        {
            instance.transform.parent = owner.transform;
            instance.transform.localPosition = prefab.transform.localPosition;
            instance.transform.localRotation = prefab.transform.localRotation;
            instance.transform.localScale = prefab.transform.localScale;
        }
        return instance.GetComponent<T>();
    }

    /// <summary>
    /// Loads the prefab at the Resources path and instantiates it as above.
    /// </summary>
    public static T InstantiatePrefab<T>(this Component owner, string resourcesPath, bool asChild) where T : Component
    {
        GameObject prefab = Resources.Load(resourcesPath) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("InstantiatePrefab: no prefab at Resources path " + resourcesPath);
            return null;
        }
        return owner.InstantiatePrefab<T>(prefab, asChild);
    }
}
