using UnityEngine;

/// <summary>
/// Component lookups on a GameObject.
/// </summary>
public static class GameObjectExtensions
{
    /// <summary>
    /// Returns the component of type T on the object, adding one when there is none.
    /// </summary>
    public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
    {
        T component = gameObject.GetComponent<T>();
        if (component == null)
        {
            component = gameObject.AddComponent<T>();
        }
        return component;
    }

    /// <summary>
    /// Returns the first component of the object that implements the interface T, or null.
    /// </summary>
    public static T GetComponentWithInterface<T>(this GameObject gameObject) where T : class
    {
        foreach (Component component in gameObject.GetComponents<Component>())
        {
            // A component that is already destroyed is skipped.
            if (component != null && component is T)
            {
                return component as T;
            }
        }
        return null;
    }
}
