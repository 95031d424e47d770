/*
 * Describes an avatar skeleton as bones holding sub-bones, and toggles which leg variant is
 * visible. Awake flattens every sub-bone into a dictionary keyed by the integer value of its
 * sub-bone type, stamping each with its parent bone's rendering priority. SwitchLegs reads a flag
 * value and, for each leg, shows either the forward or the side foot, shin and thigh while hiding
 * the other set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ralleno.Common.Enums;
using System.Linq;

public class AvatarSkeleton : MonoBehaviour
{
	public int AvatarRenderingPriority;
	public AvatarSkeletonLegs ActiveLegs;

	[SerializeField] public List< SkeletonBone > Bones;
	[SerializeField] public Dictionary< int, SkeletonSubBone > SubBonesDictionary;

	void Awake ()
	{
		FillSubBonesDictionary ();
	}

	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so each sub-bone type may appear only once across
	/// all bones.
	/// </summary>
	private void FillSubBonesDictionary ()
	{
		this.SubBonesDictionary = new Dictionary< int, SkeletonSubBone >();
		
		for (int i = 0; i < this.Bones.Count; i++)
		{
			var bone = this.Bones[i];
			
			for (int j = 0; j < bone.SubBones.Count; j++)
			{
				var subbone = bone.SubBones[j];
				subbone.ParentRenderingPriority = bone.RenderingPriority;

				this.SubBonesDictionary.Add((int)subbone.SubBone, subbone);
			}
		}
	}

	public void SwitchLegs(int legs)
	{
		ActiveLegs = (AvatarSkeletonLegs)legs;
		// Example: a value with only LEFT_FWD set shows the left forward set and the right side
		// set.
		bool leftForward = (ActiveLegs & AvatarSkeletonLegs.LEFT_FWD) != 0;
		bool rightForward = (ActiveLegs & AvatarSkeletonLegs.RIGHT_FWD) != 0;

		this.GetSkeletonPart(AvatarBoneType.FOOT_LEFT_FWD).Transform.gameObject.SetActive(leftForward);
		this.GetSkeletonPart(AvatarBoneType.SHIN_LEFT_FWD).Transform.gameObject.SetActive(leftForward);
		this.GetSkeletonPart(AvatarBoneType.THIGH_LEFT_FWD).Transform.gameObject.SetActive(leftForward);
		
		this.GetSkeletonPart(AvatarBoneType.FOOT_LEFT_SIDE).Transform.gameObject.SetActive(!leftForward);
		this.GetSkeletonPart(AvatarBoneType.SHIN_LEFT_SIDE).Transform.gameObject.SetActive(!leftForward);
		this.GetSkeletonPart(AvatarBoneType.THIGH_LEFT_SIDE).Transform.gameObject.SetActive(!leftForward);

		this.GetSkeletonPart(AvatarBoneType.FOOT_RIGHT_FWD).Transform.gameObject.SetActive(rightForward);
		this.GetSkeletonPart(AvatarBoneType.SHIN_RIGHT_FWD).Transform.gameObject.SetActive(rightForward);
		this.GetSkeletonPart(AvatarBoneType.THIGH_RIGHT_FWD).Transform.gameObject.SetActive(rightForward);
		
		this.GetSkeletonPart(AvatarBoneType.FOOT_RIGHT_SIDE).Transform.gameObject.SetActive(!rightForward);
		this.GetSkeletonPart(AvatarBoneType.SHIN_RIGHT_SIDE).Transform.gameObject.SetActive(!rightForward);
		this.GetSkeletonPart(AvatarBoneType.THIGH_RIGHT_SIDE).Transform.gameObject.SetActive(!rightForward);
	}
	
	/// <summary>
	/// First throws InvalidOperationException when no bone has that type, so every leg bone that
	/// SwitchLegs asks for must be present in Bones.
	/// </summary>
	private SkeletonBone GetSkeletonPart(AvatarBoneType bone)
	{
		return this.Bones.First(x => x.Bone == bone);
	}
}

[Serializable] public class SkeletonBone
{
	[SerializeField] public AvatarBoneType Bone;
	[SerializeField] public int RenderingPriority;
	[SerializeField] public Transform Transform;
	[SerializeField] public GameObject GameObject;
	[SerializeField] public List< SkeletonSubBone > SubBones;
}

[Serializable] public class SkeletonSubBone
{
	[SerializeField] public AvatarSubBoneType SubBone;
	[SerializeField] public int RenderingPriority;
	/// <summary>
	/// Overwritten from the owning bone in Awake, so a value set in the Inspector does not survive.
	/// </summary>
	[SerializeField] public int ParentRenderingPriority;
	[SerializeField] public Transform Transform;
	[SerializeField] public GameObject GameObject;
}
