// Stand-in for Unity's Gradient: color and alpha keys, evaluated by linear blending.
using System;

namespace UnityEngine
{
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [Serializable]
    public class Gradient
    {
        // Unity's default gradient: white, opaque.
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        /// <summary>
        /// Plain arrays here; Unity's colorKeys and alphaKeys are properties that return copies, so
        /// changing one element in place works here but not in Unity.
        /// </summary>
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        /// <summary>
        /// This always blends linearly; Unity's Gradient also has a Fixed mode that steps between
        /// keys.
        /// </summary>
        public Color Evaluate(float time)
        {
            time = Mathf.Clamp01(time);
            Color color = Color.white;
            if (colorKeys != null && colorKeys.Length > 0)
            {
                color = colorKeys[0].color;
                for (int i = 0; i < colorKeys.Length; i++)
                {
                    GradientColorKey key = colorKeys[i];
                    if (time >= key.time)
                    {
                        color = key.color;
                        if (i + 1 < colorKeys.Length && time < colorKeys[i + 1].time)
                        {
                            GradientColorKey next = colorKeys[i + 1];
                            color = Color.Lerp(key.color, next.color, (time - key.time) / (next.time - key.time));
                        }
                    }
                }
            }
            float alpha = 1f;
            if (alphaKeys != null && alphaKeys.Length > 0)
            {
                alpha = alphaKeys[0].alpha;
                for (int i = 0; i < alphaKeys.Length; i++)
                {
                    GradientAlphaKey key = alphaKeys[i];
                    if (time >= key.time)
                    {
                        alpha = key.alpha;
                        if (i + 1 < alphaKeys.Length && time < alphaKeys[i + 1].time)
                        {
                            GradientAlphaKey next = alphaKeys[i + 1];
                            alpha = Mathf.Lerp(key.alpha, next.alpha, (time - key.time) / (next.time - key.time));
                        }
                    }
                }
            }
            color.a = alpha;
            return color;
        }
    }
}
