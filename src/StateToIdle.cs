using UnityEngine;

	public class StateToIdle : StateMachineBehaviour {
		public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			// Resets ActionID to 0 on leaving this state so the animator does not replay the same
			// action.
			animator.SetInteger("ActionID",0);
		}
    }
