/*
 * Returns a solver field value sampled at horizontal coordinates x and z.
 */
namespace IxdaRen.DynamicWaterSystem {
    public interface IDynamicWaterSolverFieldState {
        float GetFieldValue(float x, float z);
    }
}
