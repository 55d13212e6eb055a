/*
 * Bundles mesh data arrays in one struct; copying it copies the array references, not the arrays.
 */
using UnityEngine;

namespace IxdaRen.DynamicWaterSystem {
    internal struct MeshStruct {
        public int[] Triangles;
        public Vector3[] Vertices;
        public Vector3[] Normals;
        public Vector4[] Tangents;
        public Vector2[] UV;
        public Color32[] Colors32;
    }
}
