// Stand-in for Unity's Animator: a controller built in code by the host (layers of states with a
// length, loop flag, the state to go to at the end, StateMachineBehaviours and animation events,
// and transitions on a trigger, an int or a bool), parameters, Play/CrossFade, normalized time,
// StateMachineBehaviour messages, animation events and stored IK goals.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Runs a controller built in code: each Tick enters a layer's first state, takes the first
    /// transition whose condition holds, advances normalized time by speed over length, fires
    /// events and poses, and follows next when a non-looping state ends. Unlike Unity, every change
    /// of state is instant, with no blending.
    /// </summary>
    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public class RuntimeAnimatorController : Object { }

    public class AnimState
    {
        public string name;
        public float length = 1f;
        public bool loop = true;
        public string next;
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        public List<(float time, string function)> events = new List<(float, string)>();
        /// <summary>Where the clip holds a bone or carried object while the state plays (local positions).</summary>
        public List<(float time, Transform bone, Vector3 localPosition)> poses = new List<(float, Transform, Vector3)>();
    }

    public class AnimTransition
    {
        public int layer;
        public string from, to;
        public string trigger, intName, boolName;
        public int intValue;
        public bool boolValue;
    }

    /// <summary>The controller the host builds in code, standing in for an .controller asset.</summary>
    public class AnimatorController : RuntimeAnimatorController
    {
        public readonly List<List<AnimState>> layers = new List<List<AnimState>> { new List<AnimState>() };
        public readonly List<AnimTransition> transitions = new List<AnimTransition>();

        public AnimState AddState(string name, float length = 1f, bool loop = true, string next = null, int layer = 0)
        {
            while (layers.Count <= layer) layers.Add(new List<AnimState>());
            var s = new AnimState { name = name, length = length, loop = loop, next = next };
            layers[layer].Add(s);
            return s;
        }
        public AnimTransition AddTransition(string from, string to, int layer = 0)
        {
            var t = new AnimTransition { from = from, to = to, layer = layer };
            transitions.Add(t);
            return t;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float normalizedTime;
        public float length;
        public bool loop;
        public bool IsName(string name) => stateName == name || (stateName != null && name.EndsWith("." + stateName));
        /// <summary>
        /// Unlike Unity, which uses Animator.StringToHash, this is string.GetHashCode, so it need
        /// not match those values.
        /// </summary>
        public int shortNameHash => stateName?.GetHashCode() ?? 0;
    }

    /// <summary>
    /// Unlike Unity, where it derives from ScriptableObject, this is a plain class that the host
    /// adds to a state's behaviours list.
    /// </summary>
    public abstract class StateMachineBehaviour
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public bool applyRootMotion;
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, int> ints = new Dictionary<string, int>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        HashSet<string> triggers = new HashSet<string>();
        AnimState[] current = new AnimState[0];
        float[] times = new float[0];
        Dictionary<AvatarIKGoal, (Vector3 pos, Quaternion rot, float posW, float rotW)> ik = new Dictionary<AvatarIKGoal, (Vector3, Quaternion, float, float)>();

        internal override void OnCloned()
        {
            floats = new Dictionary<string, float>(floats); ints = new Dictionary<string, int>(ints);
            bools = new Dictionary<string, bool>(bools); triggers = new HashSet<string>();
            current = new AnimState[0]; times = new float[0]; restPose = new Dictionary<Transform, Vector3>();
            ik = new Dictionary<AvatarIKGoal, (Vector3, Quaternion, float, float)>();
        }

        Dictionary<Transform, Vector3> restPose = new Dictionary<Transform, Vector3>();
        AnimatorController Controller => runtimeAnimatorController as AnimatorController;

        public void SetFloat(string name, float v) => floats[name] = v;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetInteger(string name, int v) => ints[name] = v;
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
        public void SetBool(string name, bool v) => bools[name] = v;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);

        void EnsureLayers()
        {
            int n = Controller?.layers.Count ?? 0;
            if (current.Length == n) return;
            Array.Resize(ref current, n);
            Array.Resize(ref times, n);
        }

        public void Play(string stateName) => Play(stateName, -1);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            var c = Controller;
            if (c == null) return;
            EnsureLayers();
            for (int l = 0; l < c.layers.Count; l++)
            {
                if (layer >= 0 && l != layer) continue;
                var s = c.layers[l].FirstOrDefault(x => x.name == stateName);
                if (s != null) { Enter(l, s); times[l] = normalizedTime; return; }
            }
            Debug.LogWarning($"Animator.Play: State '{stateName}' could not be found on {name}");
        }
        /// <summary>
        /// The transition duration is ignored: unlike Unity, which blends, this jumps straight to
        /// the state.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) => Play(stateName, -1);
        public void CrossFade(string stateName, float transitionDuration, int layer) => Play(stateName, layer);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            EnsureLayers();
            if (layerIndex < current.Length && current[layerIndex] == null && Controller.layers[layerIndex].Count > 0)
                Enter(layerIndex, Controller.layers[layerIndex][0]);
            if (layerIndex >= current.Length || current[layerIndex] == null) return default;
            return Info(layerIndex);
        }
        AnimatorStateInfo Info(int l) => new AnimatorStateInfo
        { stateName = current[l].name, normalizedTime = times[l], length = current[l].length, loop = current[l].loop };

        void Enter(int layer, AnimState s)
        {
            var old = current[layer];
            if (old != null) foreach (var b in old.behaviours) b.OnStateExit(this, Info(layer), layer);
            if (old != null) foreach (var p in old.poses) if (restPose.TryGetValue(p.bone, out var rest)) p.bone.localPosition = rest;
            current[layer] = s;
            times[layer] = 0;

            foreach (var b in s.behaviours) b.OnStateEnter(this, Info(layer), layer);
        }

        bool Holds(AnimTransition t)
        {
            if (t.trigger != null) return triggers.Contains(t.trigger);
            if (t.intName != null) return GetInteger(t.intName) == t.intValue;
            if (t.boolName != null) return GetBool(t.boolName) == t.boolValue;
            return false;
        }

        internal void Tick(float dt)
        {
            var c = Controller;
            if (c == null) return;
            EnsureLayers();
            for (int l = 0; l < c.layers.Count; l++)
            {
                if (current[l] == null) { if (c.layers[l].Count == 0) continue; Enter(l, c.layers[l][0]); }
                // Each transition has one condition, and an int matches only by equality, where
                // Unity allows several conditions and comparisons; no exit time is checked.
                var tr = c.transitions.FirstOrDefault(t => t.layer == l && (t.from == null || t.from == current[l].name) && t.to != current[l].name && Holds(t));
                if (tr != null)
                {
                    if (tr.trigger != null) triggers.Remove(tr.trigger);
                    var to = c.layers[l].FirstOrDefault(s => s.name == tr.to);
                    if (to != null) Enter(l, to);
                    continue;
                }
                var st = current[l];
                float before = times[l];
                times[l] += dt * speed / Math.Max(0.0001f, st.length);
                foreach (var ev in st.events)
                    for (float cycle = (float)Math.Floor(before); cycle <= times[l]; cycle++)
                    {
                        float at = cycle + ev.time;
                        if (at > before && at <= times[l] && (st.loop || cycle == 0)) FireEvent(ev.function);
                    }
                if (current[l] != st) continue;
                foreach (var p in st.poses)
                    if (p.time > before && p.time <= times[l])
                    {
                        if (!restPose.ContainsKey(p.bone)) restPose[p.bone] = p.bone.localPosition;
                        p.bone.localPosition = p.localPosition;
                    }
                foreach (var b in st.behaviours.ToArray()) b.OnStateUpdate(this, Info(l), l);
                if (current[l] == st && !st.loop && times[l] >= 1f && st.next != null)
                {
                    var nx = c.layers[l].FirstOrDefault(s => s.name == st.next);
                    if (nx != null) Enter(l, nx);
                }
            }
            // Unlike Unity, which calls OnAnimatorIK only for layers with IK Pass on, this calls
            // it once per Tick on every enabled MonoBehaviour.
            foreach (var mb in gameObject.GetComponents<MonoBehaviour>())
                if (mb.enabled) Engine.CallMethod(mb, "OnAnimatorIK", null);
        }

        void FireEvent(string function)
        {
            bool received = false;
            foreach (var mb in gameObject.GetComponents<MonoBehaviour>()) received |= Engine.CallMethod(mb, function, null);
            if (!received) Engine.Error($"AnimationEvent '{function}' on {name} has no receiver!");
        }

        /// <summary>
        /// IK goals are only stored for reading back; unlike Unity, no bone is moved.
        /// </summary>
        public void SetIKPositionWeight(AvatarIKGoal g, float w) { var v = IK(g); v.posW = w; ik[g] = v; }
        public void SetIKRotationWeight(AvatarIKGoal g, float w) { var v = IK(g); v.rotW = w; ik[g] = v; }
        public void SetIKPosition(AvatarIKGoal g, Vector3 p) { var v = IK(g); v.pos = p; ik[g] = v; }
        public void SetIKRotation(AvatarIKGoal g, Quaternion r) { var v = IK(g); v.rot = r; ik[g] = v; }
        public Vector3 GetIKPosition(AvatarIKGoal g) => IK(g).pos;
        public float GetIKPositionWeight(AvatarIKGoal g) => IK(g).posW;
        (Vector3 pos, Quaternion rot, float posW, float rotW) IK(AvatarIKGoal g) => ik.TryGetValue(g, out var v) ? v : (Vector3.zero, Quaternion.identity, 0f, 0f);
    }
}
