// Stand-in for Vectrosity's VectorLine: a named line that holds its points, width and a GameObject with a renderer; drawing does nothing.
using UnityEngine;

namespace Vectrosity
{
    public class VectorLine
    {
        /// <summary>
        /// The points themselves (not a copy), so writing an element changes the line.
        /// </summary>
        public Vector3[] points3;

        public float lineWidth;

        /// <summary>
        /// The object that shows the line; its renderer carries the line's material.
        /// </summary>
        public GameObject vectorObject;

        public VectorLine(string name, Vector3[] points, Material material, float width)
        {
            points3 = points;
            lineWidth = width;
            vectorObject = new GameObject(name);
            MeshRenderer renderer = vectorObject.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = material;
        }

        /// <summary>
        /// Writes a cubic Bezier curve from anchor1 to anchor2 (shaped by the two control points)
        /// into the first segments + 1 points.
        /// </summary>
        public void MakeCurve(Vector3 anchor1, Vector3 control1, Vector3 anchor2, Vector3 control2, int segments)
        {
            for (int i = 0; i <= segments; i++)
            {
                float t = (float)i / segments;
                float u = 1f - t;
                float a = u * u * u;
                float b = 3f * u * u * t;
                float c = 3f * u * t * t;
                float d = t * t * t;
                points3[i] = new Vector3(
                    a * anchor1.x + b * control1.x + c * control2.x + d * anchor2.x,
                    a * anchor1.y + b * control1.y + c * control2.y + d * anchor2.y,
                    a * anchor1.z + b * control1.z + c * control2.z + d * anchor2.z);
            }
        }

        /// <summary>
        /// Nothing is drawn here.
        /// </summary>
        public void Draw3D()
        {
        }

        /// <summary>
        /// Destroys the line's object and clears the caller's reference.
        /// </summary>
        public static void Destroy(ref VectorLine line)
        {
            if (line == null)
            {
                return;
            }
            if (line.vectorObject != null)
            {
                Object.Destroy(line.vectorObject);
            }
            line = null;
        }
    }
}
