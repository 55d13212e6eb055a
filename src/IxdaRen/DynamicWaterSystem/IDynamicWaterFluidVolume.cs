/*
 * Adds size, density, a collider and splash creation to level sampling; the lowercase transform
 * property lets a Unity Component satisfy it directly.
 */
using UnityEngine;

namespace IxdaRen.DynamicWaterSystem {
    public interface IDynamicWaterFluidVolume : IDynamicWaterFieldState {
        Transform transform { get; }
        Vector2 Size { get; }
        float Density { get; }
        BoxCollider Collider { get; }

        void CreateSplash(Vector3 center, float radius, float force);
    }
}
