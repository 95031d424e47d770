/*
 * Builds and shows makeup swatch buttons for one makeup type at a time. Show restarts the fill
 * coroutine, which first shows only the already built buttons of the requested type and hides the
 * rest. One frame later it builds that type's buttons from the game controller's makeup catalog,
 * but only if none exist yet. Each button takes its name, preview link, hex colour, version and
 * prices from a catalog row, is locked or unlocked by whether the user's wardrobe has that version
 * under the type's asset id, and is cached in Items by type. Lock and Unlock move each button
 * under ParentUnavailable or ParentPurchased.
 */
using System.Collections;
using System.Collections.Generic;
using Ralleno.Common.Enums;
using Ralleno.Controllers;
using Ralleno.Entities.Catalog;
using UnityEngine;

public class ClosetMakeupUI : MonoBehaviour
{
    public static ClosetMakeupUI Instance { get; private set; }

    public Dictionary<ItemSubCategory, List<ButtonMakeupItem>> Items;
    public GameObject ButtonMakeupPrefab;
    public RectTransform ParentPurchased;
    public RectTransform ParentUnavailable;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    private void Start()
    {
	    // Items is created here, so Show must not run before this component has started.
	    Items = new Dictionary<ItemSubCategory, List<ButtonMakeupItem>>();
    }

	public void Show(ItemSubCategory type)
	{
		StopCoroutine("FillMakeUpPanel");
		StartCoroutine(FillMakeUpPanel(type));
	}

	private IEnumerator FillMakeUpPanel(ItemSubCategory type)
	{
		foreach (var item in Items)
		{
            if (item.Value != null)
			    for (var i = 0; i < item.Value.Count; i++)
				    item.Value[i].GameObject.SetActive(item.Key == type);
		}

		yield return null;

		// Buttons are built only the first time a type is shown; later calls just toggle
		// visibility.
		if (!Items.ContainsKey(type))
		{
            var buttonsList = new List<ButtonMakeupItem>();
			var itemCount = 0;

			// Types other than mouth or eyes keep STATUS_101 keys and an empty asset id.
			var nameMakeupCatalogKey = MakeupCatalogKey.STATUS_101;
			var previewMakeupCatalogKey = MakeupCatalogKey.STATUS_101;
			var colorMakeupCatalogKey = MakeupCatalogKey.STATUS_101;
            var mcMakeupCatalogKey = MakeupCatalogKey.STATUS_101;
            var mdMakeupCatalogKey = MakeupCatalogKey.STATUS_101;
			var assetId = string.Empty;

			switch (type)
			{
				case ItemSubCategory.MAKEUP_MOUTH:
					nameMakeupCatalogKey = MakeupCatalogKey.NAME_101;
					previewMakeupCatalogKey = MakeupCatalogKey.MOBILE_ASSET_URL_101;
					colorMakeupCatalogKey = MakeupCatalogKey.HEX_COLOR_101;
					mcMakeupCatalogKey = MakeupCatalogKey.MC_101;
					mdMakeupCatalogKey = MakeupCatalogKey.MD_101;
					assetId = "101";
					break;

				case ItemSubCategory.MAKEUP_EYES:
					nameMakeupCatalogKey = MakeupCatalogKey.NAME_110;
					previewMakeupCatalogKey = MakeupCatalogKey.MOBILE_ASSET_URL_110;
					colorMakeupCatalogKey = MakeupCatalogKey.HEX_COLOR_110;
					mcMakeupCatalogKey = MakeupCatalogKey.MC_110;
					mdMakeupCatalogKey = MakeupCatalogKey.MD_110;
					assetId = "110";
					break;
			}

			itemCount = GameController.Instance.GetMakeupCatalogValues(nameMakeupCatalogKey).Count;

			// Row 0 is skipped and the version is the row index plus one, so row 1 becomes version
			// 2; rows with an empty name make no button.
			for (var i = 1; i < itemCount; i++)
			{
				var colorVersion = i + 1;
				if (string.IsNullOrEmpty(GameController.Instance.GetMakeupCatalogValue(nameMakeupCatalogKey, i))) continue;

				var buttonMakeup = Instantiate(ButtonMakeupPrefab);
				var controller = buttonMakeup.GetComponent<ButtonMakeupItem>();

				controller.GameObject = buttonMakeup;
				controller.Type = type;
				controller.Name = GameController.Instance.GetMakeupCatalogValue(nameMakeupCatalogKey, i);
				controller.PreviewLink = GameController.Instance.GetMakeupCatalogValue(previewMakeupCatalogKey, i);
				// Set after PreviewLink; its setter makes the preview transparent so the hex tint
				// can apply later.
				controller.ColorHex = GameController.Instance.GetMakeupCatalogValue(colorMakeupCatalogKey, i);
				controller.Version = colorVersion;
                controller.PriceMc = GameController.Instance.GetMakeupCatalogValue(mcMakeupCatalogKey, i);
                controller.PriceMd = GameController.Instance.GetMakeupCatalogValue(mdMakeupCatalogKey, i);
				var isUnlocked = false;

                // An entry for this version under the asset id counts as owned, whatever its
                // stored count.
                if (UserController.Instance.User.Wardrobe.Makeup.Makeup.ContainsKey(assetId))
                {
                    var ownedVersions = UserController.Instance.User.Wardrobe.Makeup.Makeup[assetId];
                    if (ownedVersions.ContainsKey(colorVersion.ToString()))
                    {
                        isUnlocked = true;
                    }
                }

				// Unlock runs UpdateAmount, which locks again if the stored count is 0 or less.
				if (isUnlocked) controller.Unlock();
				else controller.Lock();

				// Reset after reparenting, since SetParent keeps world scale by default and can
				// leave the button scaled by the parent.
				buttonMakeup.transform.localScale = Vector3.one;
				controller.Initialize();
				buttonsList.Add(controller);
			}

			// Cached even when empty, so a type with no named rows is not rebuilt.
			Items.Add(type, buttonsList);
		}
	}
}
