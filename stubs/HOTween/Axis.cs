// Stand-in for HOTween's Axis flags: the rotation axes that a path plugin keeps locked while orienting.
namespace Holoville.HOTween
{
    [System.Flags]
    public enum Axis
    {
        None = 0,
        X = 2,
        Y = 4,
        Z = 8
    }
}
