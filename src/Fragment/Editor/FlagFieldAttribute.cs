using System;

namespace Fragment.Editor
{
    /// <summary>
    /// Marks a [Flags] enum field so the inspector shows it as a set of check boxes. It carries no
    /// data and changes nothing at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class FlagFieldAttribute : Attribute
    {
    }
}
