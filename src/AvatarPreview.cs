/*
 * Keeps one scene-wide preview holder and builds a fresh copy of the default avatar under it for
 * trying items on. Awake registers the first instance and destroys any later duplicate. Start
 * caches the transform that GetTemporaryAvatar parents the copy to, so that method must not run
 * before Start.
 */
using UnityEngine;

using Ralleno.Common;
using Ralleno.Controllers;

public class AvatarPreview : MonoBehaviour
{
	public GameObject AvatarDefault;
	public GameObject AvatarTemporary;

	private Transform _transform;

	public static AvatarPreview Instance{ get; private set; }

	private void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Object.Destroy(this.gameObject);
		}else
		{
			Instance = this;
		}
	}

	void Start ()
	{
		_transform = GetComponent< Transform > ();
	}

	public AvatarDressingController GetTemporaryAvatar ()
	{
		if (AvatarTemporary != null)
			Destroy (AvatarTemporary);

		AvatarTemporary = Instantiate (AvatarDefault);
		AvatarTemporary.name = "AvatarTemporary";

		Transform temporaryTransform = AvatarTemporary.GetComponent< Transform > ();
		temporaryTransform.SetParent (_transform);
		temporaryTransform.localPosition = new Vector3 (-76f, 76f, 10f);
		
		AvatarDressingController originDress = AvatarDefault.GetComponent< AvatarDressingController> ();
		AvatarDressingController newDress = AvatarTemporary.GetComponent< AvatarDressingController> ();

		// The dictionaries are copied so that adding or removing items and makeup on the temporary
		// avatar leaves the default avatar's collections unchanged.
		newDress.AVATAR_ITEMS = new System.Collections.Generic.Dictionary<int, Ralleno.Entities.Catalog.Item>(originDress.AVATAR_ITEMS);
		newDress.AVATAR_MAKEUP = new System.Collections.Generic.Dictionary<string, long>(originDress.AVATAR_MAKEUP);

		return newDress;
	}
}
