// Stand-in for the foliage-wind shader plugin's script: only its global wind vector, which no wind moves here.
using UnityEngine;

public class MobileFoliageWind : MonoBehaviour
{
    /// <summary>
    /// Wind direction and strength as the foliage shader reads it (x, y, z; w unused). With no
    /// wind it points straight down, so rain that follows it falls under plain gravity.
    /// </summary>
    public static Vector4 _windPower = new Vector4(0f, -1f, 0f, 0f);
}
