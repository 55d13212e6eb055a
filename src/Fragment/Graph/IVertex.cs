/*
 * Declares a vertex contract whose only member is a read-only integer Id.
 */
namespace Fragment.Graph
{
    public interface IVertex
    {
        int Id { get; }
    }
}
