using UnityEngine;

	public class StateToIdle : StateMachineBehaviour {
		public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			// Resets ActionID to Idle on leaving this state so the animator does not replay the same
			// action.
			animator.SetInteger("ActionID",(int)DefineEnum.AnimatorStateType.Idle);
		}
    }
