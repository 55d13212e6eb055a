// Stand-in for Unity's ScriptableObject: a data asset class (no scene object).
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
