/*
 * Base of the scene singletons. Instance is the scene's own component, found on first use, or
 * made on a new GameObject when the scene has none. Init runs once, before Start; Start keeps the
 * object across scene loads while DontDestroy is true.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T _instance;
    private bool _initialized;
    private bool _dontDestroy = true;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)FindObjectOfType(typeof(T));

                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }

                _instance.InitOnce();
            }

            return _instance;
        }
    }

    public bool DontDestroy
    {
        get { return _dontDestroy; }
        set { _dontDestroy = value; }
    }

    protected virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = (T)this;
        }

        InitOnce();
    }

    protected virtual void Init()
    {
    }

    protected virtual void Start()
    {
        InitOnce();

        if (DontDestroy)
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    protected virtual void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    private void InitOnce()
    {
        if (!_initialized)
        {
            _initialized = true;
            Init();
        }
    }
}
