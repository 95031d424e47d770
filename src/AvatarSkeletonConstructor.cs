/*
 * Holds a list of skeleton parts with per-frame positions and rotations, plus a rig text asset and
 * a scale, and switches between forward and side leg variants. SwitchLegs casts its int argument
 * to the leg flags and, for each leg, activates the forward foot, shin and thigh objects while
 * deactivating the side ones, or the reverse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ralleno.Common.Enums;
using System.Linq;


public class AvatarSkeletonConstructor : MonoBehaviour
{
	public TextAsset RigJSON;
	public AvatarAnimationSctructure.RootObject RigNET;
	/// <summary>
	/// Searched linearly by Part on every GetSkeletonPart call.
	/// </summary>
	public List< AvatarSkeletonPart > Skeleton;

	public float Scale;
	public AvatarSkeletonLegs ActiveLegs;

	public void SwitchLegs(int legs)
	{
		ActiveLegs = (AvatarSkeletonLegs)legs;
		// With both flags set, both forward legs show. With neither set, both side legs show.
		bool leftForward = (ActiveLegs & AvatarSkeletonLegs.LEFT_FWD) != 0;
		bool rightForward = (ActiveLegs & AvatarSkeletonLegs.RIGHT_FWD) != 0;

		this.GetSkeletonPart(Ralleno.Common.Enums.AvatarSkeletonPart.FOOT_LEFT_FWD).Transform.gameObject.SetActive(leftForward);
		this.GetSkeletonPart(Ralleno.Common.Enums.AvatarSkeletonPart.SHIN_LEFT_FWD).Transform.gameObject.SetActive(leftForward);
		this.GetSkeletonPart(Ralleno.Common.Enums.AvatarSkeletonPart.THIGH_LEFT_FWD).Transform.gameObject.SetActive(leftForward);
		
		this.GetSkeletonPart(Ralleno.Common.Enums.AvatarSkeletonPart.FOOT_LEFT_SIDE).Transform.gameObject.SetActive(!leftForward);
		this.GetSkeletonPart(Ralleno.Common.Enums.AvatarSkeletonPart.SHIN_LEFT_SIDE).Transform.gameObject.SetActive(!leftForward);
		this.GetSkeletonPart(Ralleno.Common.Enums.AvatarSkeletonPart.THIGH_LEFT_SIDE).Transform.gameObject.SetActive(!leftForward);

		this.GetSkeletonPart(Ralleno.Common.Enums.AvatarSkeletonPart.FOOT_RIGHT_FWD).Transform.gameObject.SetActive(rightForward);
		this.GetSkeletonPart(Ralleno.Common.Enums.AvatarSkeletonPart.SHIN_RIGHT_FWD).Transform.gameObject.SetActive(rightForward);
		this.GetSkeletonPart(Ralleno.Common.Enums.AvatarSkeletonPart.THIGH_RIGHT_FWD).Transform.gameObject.SetActive(rightForward);
		
		this.GetSkeletonPart(Ralleno.Common.Enums.AvatarSkeletonPart.FOOT_RIGHT_SIDE).Transform.gameObject.SetActive(!rightForward);
		this.GetSkeletonPart(Ralleno.Common.Enums.AvatarSkeletonPart.SHIN_RIGHT_SIDE).Transform.gameObject.SetActive(!rightForward);
		this.GetSkeletonPart(Ralleno.Common.Enums.AvatarSkeletonPart.THIGH_RIGHT_SIDE).Transform.gameObject.SetActive(!rightForward);
	}

	/// <summary>
	/// The enum has the same name as the class below, so it is written with its full namespace.
	/// First throws if no entry in Skeleton matches.
	/// </summary>
	private AvatarSkeletonPart GetSkeletonPart(Ralleno.Common.Enums.AvatarSkeletonPart part)
	{
		return this.Skeleton.First(x => x.Part == part);
	}
}

[Serializable] public class AvatarSkeletonPart
{
	public Ralleno.Common.Enums.AvatarSkeletonPart Part;
	public Transform Transform;

	public Vector2                 FlashPosition;
	public List< Vector2 > FramesPositions;

	public float        FlashRotation;
	public List< float > FramesRotations;
}
