// Stand-in for the Unity engine's animator (not the real engine): parameters, and a controller that
// the host builds in code in place of the controller asset, with named states, state machine
// behaviours, timed animation events and transitions on conditions or at a state's end.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, UnscaledTime }

    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>A condition of a transition: a bool that is true or false, or a trigger that is set
    /// (and is used up by the transition).</summary>
    public sealed class AnimatorCondition
    {
        internal string parameter;
        internal int mode;   // 0 bool true, 1 bool false, 2 trigger

        public static AnimatorCondition If(string parameter) { return new AnimatorCondition { parameter = parameter, mode = 0 }; }
        public static AnimatorCondition IfNot(string parameter) { return new AnimatorCondition { parameter = parameter, mode = 1 }; }
        public static AnimatorCondition Trigger(string parameter) { return new AnimatorCondition { parameter = parameter, mode = 2 }; }

        internal bool Met(Animator a)
        {
            switch (mode)
            {
                case 0: return a.GetBool(parameter);
                case 1: return !a.GetBool(parameter);
                default: return a.triggers.Contains(parameter);
            }
        }
    }

    /// <summary>The host's stand-in for a controller asset. The first state added is the default.</summary>
    public class RuntimeAnimatorController : Object
    {
        internal sealed class StateData
        {
            public string name;
            public float length;
            public StateMachineBehaviour[] behaviours;
            public readonly List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();
        }

        internal sealed class TransitionData
        {
            public string from, to;
            public bool at_end;
            public AnimatorCondition[] conditions;
        }

        internal readonly List<StateData> states = new List<StateData>();
        internal readonly List<TransitionData> transitions = new List<TransitionData>();

        public RuntimeAnimatorController State(string name, float length, params StateMachineBehaviour[] behaviours)
        {
            states.Add(new StateData { name = name, length = length, behaviours = behaviours });
            return this;
        }

        /// <summary>An animation event: the method is sent to the animator's object at that time.</summary>
        public RuntimeAnimatorController Event(string state, float time, string method)
        {
            states.First(s => s.name == state).events.Add(new KeyValuePair<float, string>(time, method));
            return this;
        }

        /// <summary>From a state (null: from any other state), when the conditions hold and, with
        /// atEnd, once the state has played to its end.</summary>
        public RuntimeAnimatorController Transition(string from, string to, bool atEnd, params AnimatorCondition[] conditions)
        {
            transitions.Add(new TransitionData { from = from, to = to, at_end = atEnd, conditions = conditions });
            return this;
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimatorUpdateMode updateMode;
        public float speed = 1f;

        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] internal readonly HashSet<string> triggers = new HashSet<string>();
        [NonSerialized] RuntimeAnimatorController.StateData state;
        [NonSerialized] string pending;
        [NonSerialized] float state_time;

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }

        /// <summary>Goes to the state on the animator's next update, from its start.</summary>
        public void Play(string stateName) { pending = stateName; }

        /// <summary>The name of the state playing now (host surface for the tests).</summary>
        public string CurrentState { get { return state == null ? null : state.name; } }

        /// <summary>An animator that is switched off starts over from its default state.</summary>
        internal override void Deactivated()
        {
            bools.Clear(); floats.Clear(); triggers.Clear();
            state = null; pending = null; speed = 1f;
        }

        internal void Tick()
        {
            var controller = runtimeAnimatorController;
            if (controller == null || controller.states.Count == 0) return;
            if (state == null) Enter(controller.states[0]);
            if (pending != null)
            {
                var target = controller.states.FirstOrDefault(s => s.name == pending);
                if (target == null) Host.Print("Animator.Play: no state " + pending);
                else Enter(target);
                pending = null;
            }
            else
            {
                foreach (var t in controller.transitions)
                {
                    if (t.from == null ? t.to == state.name : t.from != state.name) continue;
                    if (t.at_end && state_time < state.length) continue;
                    if (!t.conditions.All(c => c.Met(this))) continue;
                    foreach (var c in t.conditions) if (c.mode == 2) triggers.Remove(c.parameter);
                    Enter(controller.states.First(s => s.name == t.to));
                    break;
                }
            }
            if (destroyed || !isActiveAndEnabled) return;

            var playing = state;
            float before = state_time;
            state_time += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
            foreach (var e in playing.events)
                if (e.Key >= before && e.Key < state_time && ReferenceEquals(state, playing) && isActiveAndEnabled)
                    Host.SendMessage(gameObject, e.Value);
            if (ReferenceEquals(state, playing) && isActiveAndEnabled)
                foreach (var b in playing.behaviours) Host.Guard(() => b.OnStateUpdate(this, new AnimatorStateInfo(), 0));
        }

        void Enter(RuntimeAnimatorController.StateData next)
        {
            if (state != null)
                foreach (var b in state.behaviours) Host.Guard(() => b.OnStateExit(this, new AnimatorStateInfo(), 0));
            state = next;
            state_time = 0f;
            foreach (var b in next.behaviours) Host.Guard(() => b.OnStateEnter(this, new AnimatorStateInfo(), 0));
        }
    }
}
