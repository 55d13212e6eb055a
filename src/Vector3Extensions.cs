using UnityEngine;

/// <summary>
/// Checks on Vector3 values.
/// </summary>
public static class Vector3Extensions
{
    /// <summary>
    /// False when any coordinate is NaN or infinite, the value that stands for "no point".
    /// </summary>
    public static bool IsValid(this Vector3 v)
    {
        return !(float.IsNaN(v.x) || float.IsNaN(v.y) || float.IsNaN(v.z)
            || float.IsInfinity(v.x) || float.IsInfinity(v.y) || float.IsInfinity(v.z));
    }
}
