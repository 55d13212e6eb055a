// Stand-in for Unity's Vector2Int: a pair of ints (grid sizes).
namespace UnityEngine
{
    public struct Vector2Int
    {
        public int x;
        public int y;

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }
}
