/// <summary>
/// Small checks shared by the scripts.
/// </summary>
public static class Toolkit
{
    /// <summary>
    /// False when any argument is null; a destroyed Unity object counts as null.
    /// </summary>
    public static bool AreAllAttributesNotNull(params object[] attributes)
    {
        foreach (object attribute in attributes)
        {
            if (attribute == null)
            {
                return false;
            }
            UnityEngine.Object unityObject = attribute as UnityEngine.Object;
            if (!ReferenceEquals(unityObject, null) && unityObject == null)
            {
                return false;
            }
        }
        return true;
    }
}
