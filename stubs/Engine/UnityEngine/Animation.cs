// Stand-in for the Unity engine: Animator (parameters and states kept as values), StateMachineBehaviour, ParticleSystem.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public int fullPathHash { get { return Animator.StringToHash(stateName ?? ""); } }
        public int shortNameHash { get { return fullPathHash; } }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get { return 1f; } }
        public bool loop { get { return false; } }
        public bool IsName(string name) { return stateName == name; }
        public bool IsTag(string tag) { return false; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        internal readonly List<string> triggers = new List<string>();
        string _state = "Idle";

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }

        public static int StringToHash(string name) { return name.GetHashCode(); }

        public void SetTrigger(string name) { triggers.Add(name); _parameters[name] = true; }
        public void ResetTrigger(string name) { triggers.Remove(name); _parameters.Remove(name); }
        public void SetInteger(string name, int value) { _parameters[name] = value; }
        public int GetInteger(string name) { return _parameters.TryGetValue(name, out var v) ? Convert.ToInt32(v) : 0; }
        public void SetBool(string name, bool value) { _parameters[name] = value; }
        public bool GetBool(string name) { return _parameters.TryGetValue(name, out var v) && Convert.ToBoolean(v); }
        public void SetFloat(string name, float value) { _parameters[name] = value; }
        public float GetFloat(string name) { return _parameters.TryGetValue(name, out var v) ? Convert.ToSingle(v) : 0f; }
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { _state = stateName; }
        public void Rebind() { _parameters.Clear(); }
        public bool IsInTransition(int layerIndex) { return false; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { stateName = _state, normalizedTime = 1f, length = 1f }; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return Activator.CreateInstance<T>(); }
    }

    public sealed class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get { return system._emission; } set { system._emission = value; } }
            public float rateOverTimeMultiplier { get; set; }
        }

        public struct MainModule
        {
            internal ParticleSystem system;
            public bool loop { get { return system._loop; } set { system._loop = value; } }
            public float duration { get { return 1f; } }
            public Color startColor { get { return system._color; } set { system._color = value; } }
        }

        bool _emission = true, _loop = true;
        Color _color = Color.white;

        public bool isPlaying { get; private set; }
        public bool isStopped { get { return !isPlaying; } }
        public bool playOnAwake { get; set; } = true;
        public EmissionModule emission { get { return new EmissionModule { system = this }; } }
        public MainModule main { get { return new MainModule { system = this }; } }

        public void Play() { isPlaying = true; }
        public void Play(bool withChildren) { isPlaying = true; foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Stop(bool withChildren) { isPlaying = false; foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void Clear() { }
        public void Emit(int count) { }

        public struct Particle { }

        public void SetParticles(Particle[] particles, int size) { }
    }
}
