using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive instances of a prefab under its own object and hands them out again, so menus
/// that are rebuilt often reuse their buttons and icons.
/// </summary>
public class GameObjectPool : MonoBehaviour
{
    public GameObject prefab;

    private readonly List<GameObject> _pooled = new List<GameObject>();

    /// <summary>
    /// Takes every child of the parent back into the pool: it is deactivated and moved under
    /// the pool.
    /// </summary>
    public void PoolChildren(Transform parent)
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < parent.childCount; i++)
        {
            children.Add(parent.GetChild(i));
        }
        foreach (Transform child in children)
        {
            child.gameObject.SetActive(false);
            child.parent = transform;
            _pooled.Add(child.gameObject);
        }
    }

    /// <summary>
    /// A pooled instance, else a new one of the prefab, placed at the local origin of the parent
    /// and on its layer; active when activate is set.
    /// </summary>
    public GameObject GetInstance(Transform parent, bool activate)
    {
        GameObject instance = null;
        while (instance == null && _pooled.Count > 0)
        {
            // Pooled objects that were destroyed meanwhile compare equal to null and are dropped.
            instance = _pooled[_pooled.Count - 1];
            _pooled.RemoveAt(_pooled.Count - 1);
        }
        if (instance == null)
        {
            instance = Object.Instantiate(prefab) as GameObject;
            instance.name = prefab.name;
        }
        instance.transform.parent = parent;
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localRotation = Quaternion.identity;
        instance.transform.localScale = Vector3.one;
        instance.layer = parent.gameObject.layer;
        instance.SetActive(activate);
        return instance;
    }

    public T GetInstance<T>(Transform parent, bool activate) where T : Component
    {
        return GetInstance(parent, activate).GetComponent<T>();
    }
}
