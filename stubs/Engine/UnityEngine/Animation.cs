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
        public bool IsName(string name) { return stateName == name; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        internal readonly List<string> triggers = new List<string>();
        string _state = "Idle";

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        public void SetTrigger(string name) { triggers.Add(name); _parameters[name] = true; }
        public void ResetTrigger(string name) { triggers.Remove(name); _parameters.Remove(name); }
        public void SetInteger(string name, int value) { _parameters[name] = value; }
        public int GetInteger(string name) { return _parameters.TryGetValue(name, out var v) ? Convert.ToInt32(v) : 0; }
        public void SetBool(string name, bool value) { _parameters[name] = value; }
        public bool GetBool(string name) { return _parameters.TryGetValue(name, out var v) && Convert.ToBoolean(v); }
        /// <summary>
        /// This stub is always false, because states change at once. Unity's Animator returns true
        /// while a transition blends.
        /// </summary>
        public bool IsInTransition(int layerIndex) { return false; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { stateName = _state }; }

        [NotCopied] UnityEditor.Animations.AnimatorState _current;
        [NotCopied] float _stateTime;
        [NotCopied] int _eventsSent;

        /// <summary>Each frame with a controller: the first transition whose conditions hold moves the state, and the
        /// state's clip sends each event whose time has come to the components of this object.</summary>
        internal override void Message(string name)
        {
            var controller = runtimeAnimatorController as UnityEditor.Animations.AnimatorController;
            if (name != "Update" || controller == null) return;
            // A transition is taken as soon as its conditions hold, and one with no conditions is
            // taken at once. Unity also weighs exit time and transition duration.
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
            // Only If and IfNot on bools are checked, and a set trigger stays true here. Unity
            // also compares numbers against a threshold and resets a trigger that a transition
            // uses.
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
        /// <summary>
        /// The stub's Animator never calls this method. Unity calls it when a state is entered.
        /// </summary>
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class ScriptableObject : Object
    {
    }

    public sealed class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get { return system._emission; } set { system._emission = value; } }
        }

        bool _emission = true;

        public bool isPlaying { get; private set; }
        public EmissionModule emission { get { return new EmissionModule { system = this }; } }

        public void Play() { isPlaying = true; }

        public struct Particle { }

        /// <summary>
        /// This stub ignores the particles it is given. Unity's SetParticles replaces the live
        /// particles.
        /// </summary>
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
    }

    public class AnimatorStateTransition : Object
    {
        public AnimatorState destinationState { get; set; }
        public AnimatorCondition[] conditions { get; set; } = new AnimatorCondition[0];

        public void AddCondition(AnimatorConditionMode mode, float threshold, string parameter)
        {
            conditions = conditions.Append(new AnimatorCondition { mode = mode, parameter = parameter }).ToArray();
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
