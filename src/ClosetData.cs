/*
 * Builds the closet's item list and category map once at start, then asks ClosetUI to draw the
 * main categories. The list starts as a copy of the user's wardrobe closet ids and gains catalog
 * items from four categories. SelectedCategories comes from MWCategories, and its makeup entry
 * always ends up holding exactly two sub-categories. The UI call comes one frame after the data is
 * ready.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ralleno.Common;
using Ralleno.Common.Enums;
using Ralleno.Controllers;
using UnityEngine;

public class ClosetData : MonoBehaviour
{
    /// <summary>
    /// Set in Awake without a duplicate check, so the last instance to wake wins.
    /// </summary>
    public static ClosetData Instance;
    public List<long> Items;
    public Dictionary<ItemMainCategory, List<int>> SelectedCategories = new Dictionary<ItemMainCategory, List<int>>();

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        FillCloset();
    }

    private void FillCloset()
    {
        StartCoroutine(FillClosetCoroutine());
    }

    private IEnumerator FillClosetCoroutine()
    {
        //Fill the avatar cloths and items
        Items = new List<long>(UserController.Instance.User.Wardrobe.Closet);

        List<int> categories = new List<int>
        {
            601,
            602,
            604,
            605
        };

        var avatarItems = CatalogController.Instance.GetItemsByCategories(categories, true);
        foreach (var item in avatarItems)
        {
            var currentItem = item.Value;
            // Skips avatar parts with status 0 and items with category 0; hair is added only if
            // some version costs 0 or its id is in the wardrobe item-makeup store, and every other
            // item is added.
            if (currentItem.Type == (int)ItemType.AvatarPart && currentItem.Status == 0) continue;
            if (currentItem.Category == 0) continue;

            if (currentItem.Category == (int)ItemSubCategory.HAIR)
            {
                if (currentItem.HairVersionInfo.Any(x => x.Value.Cost == 0) | UserController.Instance.User.Wardrobe.Makeup.ItemMakeup.ContainsKey(currentItem.Id.ToString()))
                {
                    Items.Add(currentItem.Id);
                }
            }
            else Items.Add(currentItem.Id);
        }
        

        //Set the specific categories for the closet
        List<int> uniqueSubCategories = new List<int>
        {
            501,
            502,
            503,
            504,
            505,
            506,
            509,
            510,
            512, 513, 514, 515, 516, 517, 518, 519, 520, 521, 522, 523, 524,
            601,
            602,
            604,
            605
        };
        // Replaces the whole map; the makeup entry is then overwritten or added so it holds 990
        // and 991 either way.
        SelectedCategories = MWCategories.GetCategories(uniqueSubCategories);

        if (SelectedCategories.ContainsKey(ItemMainCategory.MAKEUP))
        {
            SelectedCategories[ItemMainCategory.MAKEUP] = new List<int>
            {
                990,
                991
            };
        }
        else
        {
            SelectedCategories.Add(ItemMainCategory.MAKEUP, new List<int>
            {
                990,
                991
            });
        }

        // Yields one frame before the UI renders from SelectedCategories.
        yield return null;

        ClosetUI.Instance.RenderCreateMainCategory();
    }
}
