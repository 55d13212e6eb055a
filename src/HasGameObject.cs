/*
 * Wraps one Unity GameObject and the MonoBehaviour on it, and tells any listener through static
 * events when such an object is created or destroyed. The creation methods either add a component
 * to a given or new object, or make an empty one. Each stores the object and raises ObjectCreated.
 * DestroyGameObject raises ObjectDestroyed before asking Unity to destroy the object.
 */
using System;
using UnityEngine;

public abstract class HasGameObject : IHasGameObject {
    public static event Action<HasGameObject, GameObject> ObjectCreated;
    public static event Action<HasGameObject> ObjectDestroyed;

    private MonoBehaviour _monoBehaviour = null;
    private GameObject _gameObject = null;

    protected HasGameObject() {
    }

    public GameObject GameObject { get { return _gameObject; } }

    public void AddMonoBehaviour( MonoBehaviour obj ) {
        _monoBehaviour = obj;
        _gameObject = _monoBehaviour.gameObject;
        SendObjectCreatedEvent( obj.gameObject );
    }

    public T AddMonoBehaviour<T>( GameObject go ) where T : MonoBehaviour {
        T obj = go.AddComponent<T>();

        AddMonoBehaviour( obj );
        return obj;
    }

    public GameObject CreateEmptyGameObject() {
        // Names the object after the runtime subclass. No MonoBehaviour is recorded here, so
        // DestroyGameObject does not remove an object made only this way.
        _gameObject = new GameObject( GetType().Name );
        SendObjectCreatedEvent( _gameObject );
        return _gameObject;
    }

    public virtual T CreateGameObject<T>() where T : MonoBehaviour {
        _gameObject = new GameObject( GetType().Name );
        T obj = _gameObject.AddComponent<T>();

        AddMonoBehaviour( obj );
        return obj;
    }

    public void DestroyGameObject() {
        // ObjectDestroyed fires before Destroy is requested, so listeners still see a live object.
        if ( _monoBehaviour != null ) {
            if ( ObjectDestroyed != null ) {
                ObjectDestroyed( this );
            }

            UnityEngine.Object.Destroy( _monoBehaviour.gameObject );
        }
    }

    protected void SetTransform( ref Vector3 position, ref Quaternion rotation, Transform parent ) {
        if ( parent != null && _gameObject != null ) {
            _gameObject.transform.parent = parent;
        }

        // Position and rotation are set in world space after any reparenting, so the new parent
        // does not offset them.
        _gameObject.transform.position = position;
        _gameObject.transform.rotation = rotation;
    }

    private void SendObjectCreatedEvent( GameObject obj ) {
        if ( ObjectCreated != null ) {
            ObjectCreated( this, obj );
        }
    }
}
