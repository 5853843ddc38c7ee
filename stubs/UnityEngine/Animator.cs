// Stand-in for UnityEngine.Animator, AnimatorStateInfo, ScriptableObject and StateMachineBehaviour
// (Unity is not here; see README): the animator keeps its parameters and the state played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object { }

    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;
        // The state last given to Play (the stand-in has no state machine of its own).
        internal string currentState;

        public void Play(string stateName) { currentState = stateName; }

        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) && v is int i ? i : 0; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool b && b; }
        public void SetTrigger(string name) { parameters[name] = true; }
    }
}
