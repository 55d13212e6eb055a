// Stand-in for Unity's Light, LightmapData and LightmapSettings: they hold what the code sets (no lighting).
namespace UnityEngine
{
    public class Light : Behaviour
    {
        private float m_Intensity = 1f;

        public float intensity
        {
            get { return m_Intensity; }
            set { m_Intensity = value; }
        }
    }

    public class LightmapData
    {
        public Texture2D lightmapFar;
    }

    public static class LightmapSettings
    {
        private static LightmapData[] s_Lightmaps = new LightmapData[0];

        /// <summary>A copy of the scene's lightmaps, as Unity hands them out; assigning replaces them.</summary>
        public static LightmapData[] lightmaps
        {
            get { return (LightmapData[])s_Lightmaps.Clone(); }
            set { s_Lightmaps = value == null ? new LightmapData[0] : (LightmapData[])value.Clone(); }
        }
    }

    public static class StaticBatchingUtility
    {
        /// <summary>Batching is a drawing matter: nothing to do here.</summary>
        public static void Combine(GameObject staticBatchRoot)
        {
        }
    }
}
