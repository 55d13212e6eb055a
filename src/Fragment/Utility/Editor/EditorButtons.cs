using System;

namespace Fragment.Utility.Editor
{
    /// <summary>
    /// A serialized field whose inspector drawer shows the owner's test buttons. It holds no data;
    /// nothing uses it at run time.
    /// </summary>
    [Serializable]
    public class EditorButtons
    {
    }
}
