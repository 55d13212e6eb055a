// Stand-in for Unity's legacy component shortcuts (.collider, .renderer, .camera, .animation, .audio, .guiText) and GameObject.CreatePrimitive.
namespace UnityEngine
{
    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5
    }

    public partial class Component
    {
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
    }

    public partial class GameObject
    {
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        /// <summary>A GameObject with the primitive's collider, a blank mesh and a MeshRenderer.</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            switch (type)
            {
                case PrimitiveType.Sphere:
                    go.AddComponent<SphereCollider>();
                    break;
                case PrimitiveType.Capsule:
                case PrimitiveType.Cylinder:
                    go.AddComponent<CapsuleCollider>();
                    break;
                // Unity gives a plane and a quad a MeshCollider; this stub gives them a flat
                // BoxCollider over the same area instead: 10 by 10 on x and z for the plane, 1 by
                // 1 on x and y for the quad.
                case PrimitiveType.Plane:
                    go.AddComponent<BoxCollider>().size = new Vector3(10f, 0f, 10f);
                    break;
                case PrimitiveType.Quad:
                    go.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0f);
                    break;
                default:
                    go.AddComponent<BoxCollider>();
                    break;
            }
            Mesh mesh = new Mesh();
            mesh.name = type.ToString();
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
            return go;
        }
    }
}
