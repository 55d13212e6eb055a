// Stand-in for Unity's GUIText, GUILayout, Gizmos, WWW, SystemInfo and QualitySettings: held values, no drawing, no network.
namespace UnityEngine
{
    public class GUIText : Behaviour
    {
        public string text = "";
    }

    /// <summary>Immediate-mode GUI draws nothing here.</summary>
    public static class GUILayout
    {
        public static void Label(string text)
        {
        }
    }

    /// <summary>Editor gizmos draw nothing in a player.</summary>
    public static class Gizmos
    {
        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }
    }

    /// <summary>No network here: a request is done at once, with an error.</summary>
    public class WWW
    {
        private readonly string m_Url;

        public WWW(string url)
        {
            m_Url = url;
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        public bool isDone { get { return true; } }
    }

    public static class SystemInfo
    {
        public static int systemMemorySize { get { return 2048; } }
        public static string graphicsDeviceName { get { return "Stand-in GPU"; } }
    }

    public static class QualitySettings
    {
        private static readonly string[] s_Names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        private static int s_Level = 3;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            s_Level = Mathf.Clamp(index, 0, s_Names.Length - 1);
        }
    }
}
