/*
 * Attaches to an Animator state and carries a serialized list of special actions, each naming a
 * skeleton part and whether to reset its scale.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ralleno.Common.Enums;

public class AvatarStateBehaviour : StateMachineBehaviour
{
	/// <summary>
	/// Because it is static, one list is shared by every instance of this behaviour.
	/// </summary>
	private static List< AnimationSpecialAction > ActiveSpecialActions;
	public List< AnimationSpecialAction > SpecialActions;
	private AvatarSkeletonConstructor skeletonConstructor;

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}
}

[Serializable] public class AnimationSpecialAction
{
	public string                       Name;
	public Ralleno.Common.Enums.AvatarSkeletonPart SkeletonPart;
	public bool                     ResetScale;
}
