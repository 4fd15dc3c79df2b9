// Stand-in for Unity's animation types (UnityEngine): Animator keeps its state, parameters and the
// state's running time (no clips are played); AnimationCurve evaluates its keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        private readonly List<Keyframe> keyList = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return keyList.ToArray(); }
            set
            {
                keyList.Clear();
                if (value != null) keyList.AddRange(value);
                keyList.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        // Cubic Hermite between the two keys around the time, held at the end keys outside them;
        // an infinite tangent makes the segment a step.
        public float Evaluate(float time)
        {
            if (keyList.Count == 0) return 0f;
            if (time <= keyList[0].time) return keyList[0].value;
            Keyframe last = keyList[keyList.Count - 1];
            if (time >= last.time) return last.value;
            int i = 1;
            while (keyList[i].time < time) i++;
            Keyframe a = keyList[i - 1], b = keyList[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * a.outTangent * dt
                + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * b.inTangent * dt;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return new AnimationCurve(new Keyframe(timeStart, value), new Keyframe(timeEnd, value));
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string stateName;

        internal AnimatorStateInfo(string stateName, float normalizedTime, float length, float speed)
        {
            this.stateName = stateName;
            this.normalizedTime = normalizedTime;
            this.length = length;
            this.speed = speed;
        }

        public float normalizedTime { get; }
        public float length { get; }
        public float speed { get; }
        // "State" and "Layer.State" both name the state.
        public bool IsName(string name)
        {
            if (stateName == null || name == null) return false;
            return name == stateName || name.EndsWith("." + stateName, StringComparison.Ordinal);
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> lengths = new Dictionary<string, float>();
        private string state;
        private float stateSeconds;
        private float lastSample;
        private float speedValue = 1f;

        /// <summary>The host's part: how long a state lasts in seconds (1 unless set).</summary>
        public void SetStateLength(string stateName, float seconds) { Advance(); lengths[stateName] = seconds; }
        /// <summary>The host's part: the state last played, or null.</summary>
        public string CurrentStateName { get { return state; } }

        private float LengthOf(string s) { return s != null && lengths.TryGetValue(s, out float l) && l > 0f ? l : 1f; }

        // The state's time follows scaled time while the animator is active and enabled.
        private void Advance()
        {
            float now = Time.time;
            if (now > lastSample && isActiveAndEnabled) stateSeconds += (now - lastSample) * speedValue;
            lastSample = now;
        }

        public float speed
        {
            get { return speedValue; }
            set { Advance(); speedValue = value; }
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        // Without a time, playing the current state again leaves it running.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            Advance();
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (stateName == state) return;
                normalizedTime = 0f;
            }
            state = stateName;
            stateSeconds = normalizedTime * LengthOf(stateName);
        }
        /// <summary>
        /// Switches at once and ignores the duration, unlike Unity, which blends from the current
        /// state over that time.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName); }

        /// <summary>
        /// The layer index is ignored here, so any index reports the one state the animator holds.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance();
            float length = LengthOf(state);
            return new AnimatorStateInfo(state, stateSeconds / length, length, speedValue);
        }

        /// <summary>
        /// A trigger is stored as a bool that stays true, unlike Unity, where a transition that
        /// uses the trigger resets it.
        /// </summary>
        public void SetTrigger(string name) { bools[name] = true; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
    }
}

namespace UnityEngine.Animations
{
    // Only imported by the game; one type so that the namespace exists.
    public enum Axis { None = 0, X = 1, Y = 2, Z = 4 }
}
