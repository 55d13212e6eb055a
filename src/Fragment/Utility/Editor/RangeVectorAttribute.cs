using System;

namespace Fragment.Utility.Editor
{
    /// <summary>
    /// Marks a Vector2 field as a range (x = minimum, y = maximum) for the inspector, whose values
    /// may not go below MinValue. Inspector-only: nothing reads it at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeVectorAttribute : Attribute
    {
        public float MinValue { get; set; }

        public RangeVectorAttribute()
        {
            MinValue = float.MinValue;
        }
    }
}
