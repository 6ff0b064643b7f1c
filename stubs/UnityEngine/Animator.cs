// Stand-in for the Unity engine: UnityEngine.Animator. Plays no clips: it records parameters,
// triggers and the current state (the last Play name or trigger name). Every state is taken to
// last one second, so normalizedTime grows by speed per second of game time since it began.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly HashSet<string> m_Triggers = new HashSet<string>();
        readonly HashSet<string> m_TriggersEverSet = new HashSet<string>();
        string m_State = "";
        float m_Speed = 1f;
        float m_NormalizedTime;
        float m_SampledAt = Time.time;
        bool m_WasActivated;

        public float speed
        {
            get { return m_Speed; }
            set { Advance(); m_Speed = value; }
        }

        // The current state's name: the last Play name or the last trigger set ("" at first).
        public string CurrentState { get { return m_State; } }

        // Whether this trigger was ever set on this Animator.
        public bool WasTriggered(string name) { return m_TriggersEverSet.Contains(name); }

        public void SetTrigger(string name)
        {
            m_Triggers.Add(name);
            m_TriggersEverSet.Add(name);
            Enter(name, 0f);
        }

        public void ResetTrigger(string name) { m_Triggers.Remove(name); }

        public bool GetBool(string name)
        {
            bool v;
            return m_Bools.TryGetValue(name, out v) && v;
        }

        public void SetBool(string name, bool value) { m_Bools[name] = value; }

        public int GetInteger(string name)
        {
            int v;
            return m_Ints.TryGetValue(name, out v) ? v : 0;
        }

        public void SetInteger(string name, int value) { m_Ints[name] = value; }

        public float GetFloat(string name)
        {
            float v;
            return m_Floats.TryGetValue(name, out v) ? v : 0f;
        }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

        // As in Unity, a normalizedTime of -Infinity keeps the time of a state already playing.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (stateName == m_State)
                    return;
                normalizedTime = 0f;
            }
            Enter(stateName, normalizedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance();
            return new AnimatorStateInfo(m_State, m_NormalizedTime);
        }

        // CRC-32 of the UTF-8 name, the same int for the same string.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        // For the core to call each time the Animator's GameObject becomes active. As Unity does,
        // a reactivated Animator starts over: default state ("") from time 0, parameters cleared.
        // The first activation only restarts the clock of a default state not yet left.
        internal void OnActivated()
        {
            if (m_WasActivated)
            {
                m_Bools.Clear();
                m_Ints.Clear();
                m_Floats.Clear();
                m_Triggers.Clear();
                Enter("", 0f);
            }
            else if (m_State == "")
                Enter("", 0f);
            m_WasActivated = true;
        }

        void Enter(string stateName, float normalizedTime)
        {
            m_State = stateName ?? "";
            m_NormalizedTime = normalizedTime;
            m_SampledAt = Time.time;
        }

        void Advance()
        {
            float now = Time.time;
            m_NormalizedTime += (now - m_SampledAt) * m_Speed;
            m_SampledAt = now;
        }
    }
}
