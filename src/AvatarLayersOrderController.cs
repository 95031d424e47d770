/*
 * Swaps the sorting orders of two parallel sprite-renderer lists so that one leg's sprites draw in
 * front of the other's. Each public method compares only the first renderer of each list and swaps
 * only when that leg is behind, so both lists must be non-empty and equally long, with matching
 * parts at the same index.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarLayersOrderController : MonoBehaviour
{
	public AvatarSkeletonConstructor SkeletonConstructor;
	public AvatarDressingController DressingController;

	public List< SpriteRenderer > LeftLegGroup;
	public List< SpriteRenderer > RightLetGroup;

	public void MoveLeftLegFront ()
	{
		// A higher sortingOrder draws on top, so a lower left value means the left leg is behind.
		if (LeftLegGroup [0].sortingOrder < RightLetGroup [0].sortingOrder)
			SwitchLegsSortingOrder ();
	}

	public void MoveRightLegFront ()
	{
		if (LeftLegGroup [0].sortingOrder > RightLetGroup [0].sortingOrder)
			SwitchLegsSortingOrder ();
	}

	private void SwitchLegsSortingOrder ()
	{
		for (int i = 0; i < LeftLegGroup.Count; i++)
		{
			int leftOrder = LeftLegGroup [i].sortingOrder;
			LeftLegGroup [i].sortingOrder = RightLetGroup [i].sortingOrder;
			RightLetGroup [i].sortingOrder = leftOrder;
		}
	}
}

[System.Serializable] public class BodyPartRenderOrder
{
	public Ralleno.Common.Enums.AvatarSubBoneType BodyPart;
	public int OrderInLayer;
	public Ralleno.Common.Enums.AvatarSkeletonPart Group;
}

[System.Serializable] public class GroupRenderOrder
{
	public Ralleno.Common.Enums.AvatarSkeletonPart SkeletonPart;
	public int OrderInLayer;
}
