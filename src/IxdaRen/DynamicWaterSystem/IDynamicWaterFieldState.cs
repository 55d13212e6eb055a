/*
 * Samples a water level at a position given as a Vector3, as three floats, or as x and z only.
 */
using UnityEngine;


namespace IxdaRen.DynamicWaterSystem {
    public interface IDynamicWaterFieldState {
        float GetWaterLevel(Vector3 position);
        float GetWaterLevel(float x, float y, float z);
        float GetWaterLevel(float x, float z);
    }
}
