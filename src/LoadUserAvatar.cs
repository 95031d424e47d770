/*
 * On Start, dresses the avatar with the signed-in user's saved catalog items. It also builds a
 * makeup map from each makeup entry's "version" value and skips entries that lack one.
 */
using Ralleno.Entities.Catalog;
using Ralleno.Controllers;
using System.Collections.Generic;
using UnityEngine;

public class LoadUserAvatar : MonoBehaviour
{
	public AvatarDressingController DressingController;
	public Dictionary< string, long > UserMakeUp;

	void Start()
	{
		var avatarItems = CatalogController.Instance.GetItems (UserController.Instance.User.Avatar.Items);

		UserMakeUp = new Dictionary< string, long > ();
		foreach (var makeup in UserController.Instance.User.Avatar.Makeup) {
			long version;
			if (makeup.Value.TryGetValue ("version", out version))
				this.UserMakeUp.Add (makeup.Key, version);
		}

		foreach (var item in avatarItems)
			DressingController.ApplyItem(item.Value, null);
	}
}
