// Stand-in for the Unity engine's AnimationCurve: keys sorted by time, evaluated with cubic Hermite
// interpolation between neighbouring keys and clamped to the first/last key outside them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private List<Keyframe> m_Curve = new List<Keyframe>();

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get => m_Curve.ToArray();
            set
            {
                m_Curve = new List<Keyframe>();
                if (value == null) return;
                foreach (Keyframe key in value) AddKey(key);
            }
        }

        public int length => m_Curve.Count;

        // Inserts the key in time order; returns its index, or -1 when a key already sits at that time.
        public int AddKey(Keyframe key)
        {
            int index = 0;
            while (index < m_Curve.Count && m_Curve[index].time < key.time) index++;
            if (index < m_Curve.Count && m_Curve[index].time == key.time) return -1;
            m_Curve.Insert(index, key);
            return index;
        }

        public float Evaluate(float time)
        {
            int count = m_Curve.Count;
            if (count == 0) return 0f;
            if (count == 1 || time <= m_Curve[0].time) return m_Curve[0].value;
            if (time >= m_Curve[count - 1].time) return m_Curve[count - 1].value;

            int i = 1;
            while (m_Curve[i].time < time) i++;
            Keyframe k0 = m_Curve[i - 1];
            Keyframe k1 = m_Curve[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            // An infinite tangent makes the segment a step that holds the left key's value.
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;

            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }

    }
}
