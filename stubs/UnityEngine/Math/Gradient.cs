// Stand-in for the Unity engine's Gradient (with GradientColorKey, GradientAlphaKey): colour and alpha
// keys evaluated separately, each blended linearly between its neighbouring keys.
using System;

namespace UnityEngine
{
    [Serializable]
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

    [Serializable]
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
        [SerializeField] private GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] private GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            int n = m_ColorKeys.Length;
            if (n > 0)
            {
                int i = Segment(n, k => m_ColorKeys[k].time, time, out float t);
                c = i < 0 ? m_ColorKeys[0].color
                    : i >= n - 1 ? m_ColorKeys[n - 1].color
                    : Color.LerpUnclamped(m_ColorKeys[i].color, m_ColorKeys[i + 1].color, t);
            }
            float a = 1f;
            n = m_AlphaKeys.Length;
            if (n > 0)
            {
                int i = Segment(n, k => m_AlphaKeys[k].time, time, out float t);
                a = i < 0 ? m_AlphaKeys[0].alpha
                    : i >= n - 1 ? m_AlphaKeys[n - 1].alpha
                    : Mathf.LerpUnclamped(m_AlphaKeys[i].alpha, m_AlphaKeys[i + 1].alpha, t);
            }
            return new Color(c.r, c.g, c.b, a);
        }

        // Index of the key that starts the segment holding time (-1 before the first key, n-1 after
        // the last) and the fraction of the way through that segment.
        private static int Segment(int n, Func<int, float> timeOf, float time, out float t)
        {
            t = 0f;
            if (time <= timeOf(0)) return -1;
            if (time >= timeOf(n - 1)) return n - 1;
            int i = 0;
            while (timeOf(i + 1) < time) i++;
            float span = timeOf(i + 1) - timeOf(i);
            t = span > 0f ? (time - timeOf(i)) / span : 1f;
            return i;
        }
    }
}
