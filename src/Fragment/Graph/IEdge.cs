/*
 * An edge of the Graph: two vertices, each end of which can be disconnected on its own, and the
 * cost of going along it.
 */
namespace Fragment.Graph
{
    public interface IEdge
    {
        IVertex FirstVertex { get; }

        IVertex SecondVertex { get; }

        bool IsFirstVertexConnected();

        bool IsSecondVertexConnected();

        void DisconnectFirstVertex();

        void DisconnectSecondVertex();

        float Cost { get; }
    }
}
