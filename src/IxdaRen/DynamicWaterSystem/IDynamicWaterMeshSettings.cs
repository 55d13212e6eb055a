/*
 * Three read-only flags about normals and tangents.
 */
namespace IxdaRen.DynamicWaterSystem {
    public interface IDynamicWaterMeshSettings {
        bool CalculateNormals { get; }
        bool UseFastNormals { get; }
        bool SetTangents { get; }
    }
}
