/*
 * Base of the plain (non-component) singletons: one lazily made instance of T.
 */
public class Singleton<T> where T : class, new()
{
    private static T _instance;

    public static T Instance
    {
        get { return _instance ?? (_instance = new T()); }
    }
}
