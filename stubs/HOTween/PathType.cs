// Stand-in for HOTween's PathType enum: how a path plugin joins its nodes.
namespace Holoville.HOTween
{
    public enum PathType
    {
        Linear
    }
}
