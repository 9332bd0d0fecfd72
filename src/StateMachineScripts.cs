/*
 * Animator state behaviours: one drives playback speed from the Speed parameter while a state runs
 * and resets it to 1 on exit; the other sends Method1 when the attack state starts and clears the
 * DamageTaken trigger on exit.
 */
using UnityEngine;

public class MotionSpeedSMB : StateMachineBehaviour
{
	public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.speed = animator.GetFloat ("Speed");
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.speed = 1;
	}
}

public class NPCAttackSMB : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SendMessage("Method1");
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.ResetTrigger ("DamageTaken");
	}
}
