// Stand-in for the Unity engine: Animator (parameters and states kept as values; a controller the host builds moves its
// states and sends its clips' events), StateMachineBehaviour, ParticleSystem.
using System;
using System.Collections.Generic;
using System.Linq;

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

        [NotCopied] UnityEditor.Animations.AnimatorState _current;
        [NotCopied] float _stateTime;
        [NotCopied] int _eventsSent;

        /// <summary>Each frame with a controller: the first transition whose conditions hold moves the state, and the
        /// state's clip sends each event whose time has come to the components of this object.</summary>
        internal override void Message(string name)
        {
            var controller = runtimeAnimatorController as UnityEditor.Animations.AnimatorController;
            if (name != "Update" || controller == null) return;
            var next = _current == null ? controller.layers[0].stateMachine.defaultState
                : _current.transitions.Where(t => t.conditions.All(Holds)).Select(t => t.destinationState).FirstOrDefault();
            if (next != null)
            {
                _current = next;
                _state = next.name;
                _stateTime = 0f;
                _eventsSent = 0;
            }
            var events = (_current?.motion as AnimationClip)?.events.OrderBy(e => e.time).ToList() ?? new List<AnimationEvent>();
            for (; _eventsSent < events.Count && events[_eventsSent].time <= _stateTime; _eventsSent++)
                gameObject.SendMessage(events[_eventsSent].functionName, SendMessageOptions.DontRequireReceiver);
            _stateTime += Time.deltaTime * speed;
        }

        bool Holds(UnityEditor.Animations.AnimatorCondition condition)
        {
            return GetBool(condition.parameter) == (condition.mode == UnityEditor.Animations.AnimatorConditionMode.If);
        }
    }

    public class Motion : Object { }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
    }

    public sealed class AnimationClip : Motion
    {
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
        public void AddEvent(AnimationEvent evt) { events = events.Append(evt).ToArray(); }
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

namespace UnityEditor.Animations
{
    using System.Linq;
    using UnityEngine;

    // The editor's controller asset, as the host builds it: states, their clips and their bool conditions.
    public enum AnimatorConditionMode { If = 1, IfNot = 2 }

    public struct AnimatorCondition
    {
        public AnimatorConditionMode mode { get; set; }
        public string parameter { get; set; }
        public float threshold { get; set; }
    }

    public class AnimatorStateTransition : Object
    {
        public AnimatorState destinationState { get; set; }
        public AnimatorCondition[] conditions { get; set; } = new AnimatorCondition[0];

        public void AddCondition(AnimatorConditionMode mode, float threshold, string parameter)
        {
            conditions = conditions.Append(new AnimatorCondition { mode = mode, threshold = threshold, parameter = parameter }).ToArray();
        }
    }

    public class AnimatorState : Object
    {
        public Motion motion { get; set; }
        public AnimatorStateTransition[] transitions { get; set; } = new AnimatorStateTransition[0];

        public AnimatorStateTransition AddTransition(AnimatorState destinationState)
        {
            var transition = new AnimatorStateTransition { destinationState = destinationState };
            transitions = transitions.Append(transition).ToArray();
            return transition;
        }
    }

    public class AnimatorStateMachine : Object
    {
        public AnimatorState defaultState { get; set; }

        public AnimatorState AddState(string name)
        {
            var state = new AnimatorState { name = name };
            if (defaultState == null) defaultState = state;
            return state;
        }
    }

    public class AnimatorControllerLayer
    {
        public AnimatorStateMachine stateMachine { get; set; } = new AnimatorStateMachine();
    }

    public class AnimatorController : RuntimeAnimatorController
    {
        public AnimatorControllerLayer[] layers { get; set; } = { new AnimatorControllerLayer() };
    }
}
