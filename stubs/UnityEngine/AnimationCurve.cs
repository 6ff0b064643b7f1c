// Stand-in for the Unity engine: UnityEngine.AnimationCurve. Evaluates cubic Hermite segments
// between keys from their tangents, and holds the first/last value outside the keys' range.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys = new Keyframe[0];

        public AnimationCurve() { }

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        // A copy of the keys, sorted by time.
        public Keyframe[] keys
        {
            get { return (Keyframe[])Keys().Clone(); }
            set
            {
                Keyframe[] k = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                // A stable sort keeps keys with equal times in the given order.
                int[] order = new int[k.Length];
                for (int i = 0; i < order.Length; i++) order[i] = i;
                Array.Sort(order, (p, q) => k[p].time != k[q].time ? k[p].time.CompareTo(k[q].time) : p.CompareTo(q));
                Keyframe[] sorted = new Keyframe[k.Length];
                for (int i = 0; i < order.Length; i++) sorted[i] = k[order[i]];
                m_Keys = sorted;
            }
        }

        public int length { get { return Keys().Length; } }

        Keyframe[] Keys()
        {
            if (m_Keys == null)
                m_Keys = new Keyframe[0];
            return m_Keys;
        }

        public float Evaluate(float time)
        {
            Keyframe[] k = Keys();
            if (k.Length == 0)
                return 0f;
            // Before the first key and after the last, the value is always held; Unity holds it
            // only under its default wrap modes, which can also be set to loop or ping-pong the
            // curve.
            if (time <= k[0].time)
                return k[0].value;
            if (time >= k[k.Length - 1].time)
                return k[k.Length - 1].value;
            int i = 0;
            while (i < k.Length - 2 && time >= k[i + 1].time)
                i++;
            Keyframe a = k[i], b = k[i + 1];
            float dt = b.time - a.time;
            if (dt <= 0f)
                return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
                return a.value; // stepped key
            float s = (time - a.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }
}
