using UnityEngine;

namespace Fragment.Utility
{
    /// <summary>
    /// Hands out instances of one prefab. Callers clear their grids by destroying the children,
    /// so nothing comes back to the pool: every request is a new instance.
    /// </summary>
    public class ObjectPool<T> where T : Component
    {
        private readonly GameObject _prefab;

        public ObjectPool(GameObject prefab)
        {
            _prefab = prefab;
        }

        /// <summary>
        /// A new instance of the prefab under the parent, at its local origin; returns its T.
        /// </summary>
        public T GetInstance(Transform parent)
        {
            GameObject instance = Object.Instantiate(_prefab) as GameObject;
            instance.name = _prefab.name;
            instance.transform.parent = parent;
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localRotation = Quaternion.identity;
            instance.transform.localScale = Vector3.one;
            instance.layer = parent.gameObject.layer;
            return instance.GetComponent<T>();
        }
    }
}
