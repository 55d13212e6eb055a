/*
 * Full water configuration: grid dimensions, node size, solver, mesh and obstruction options, two
 * limit methods and a plane collider, layered on the fluid volume contract.
 */
using UnityEngine;

namespace IxdaRen.DynamicWaterSystem {
    public interface IDynamicWaterSettings : IDynamicWaterFieldState, IDynamicWaterFluidVolume {
        Vector2Int GridSize { get; }

        float NodeSize { get; }

        DynamicWaterSolver Solver { get; }

        /// <summary>
        /// These three flags repeat IDynamicWaterMeshSettings without inheriting it, so a class
        /// implementing both can back them with one set of properties.
        /// </summary>
        bool CalculateNormals { get; }
        bool UseFastNormals { get; }

        bool SetTangents { get; }

        bool UseObstructions { get; }

        int ObstructionDataErosion { get; }
        bool MeshBakeObstructionData { get; }

        int MaxResolution();
        float MaxSpeed();

        BoxCollider PlaneCollider { get; }
    }
}
