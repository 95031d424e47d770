/*
 * Groups numeric item subcategory ids under main categories and converts between those ids and the
 * ItemSubCategory enum. The id lists are static fields that the static constructor gathers into
 * SubCategories. GetCategories looks up each id through GetMainCategoriesFromSubCategory and
 * returns the matches per main category, sorted. One id can belong to several main categories,
 * since PetCategories repeats the puppy and kitty ids.
 */
using System.Collections.Generic;
using System.Linq;
using Ralleno.Common.Enums;

public static class MWCategories
{
    /// <summary>
    /// Gives each listed subcategory an integer rank, and FLAT_SHOES and BOOT share 4. A
    /// subcategory that is not listed has no entry, so indexing with it throws
    /// KeyNotFoundException.
    /// </summary>
    public static Dictionary<ItemSubCategory, int> CategoryPriority = new Dictionary<ItemSubCategory, int>()
    {
        { ItemSubCategory.SHIRTS, 7},
        { ItemSubCategory.SKIRTS, 6},
        { ItemSubCategory.DRESSES, 5},
        { ItemSubCategory.OUTERWEAR, 8},
        { ItemSubCategory.INTIMATES, 0},
        { ItemSubCategory.SWIMSUITS, 1},
        { ItemSubCategory.STOCKINGS, 2},
        { ItemSubCategory.PANTS, 3},
        { ItemSubCategory.FLAT_SHOES, 4},
        { ItemSubCategory.BOOT, 4},
    };

    public static Dictionary<ItemMainCategory, List<int>> SubCategories;
    public static List<int> JewelryCategories = new List<int>() { 501, 502, 510, 512, 517, 518, 519, 521, 523, 524 };
    public static List<int> ClothesCategories = new List<int>() { 503, 504, 505, 506, 507, 508, 509, 513, 514, 515, 516, 520, 522 };
    public static List<int> PuppyCategories = new List<int>() { 701, 702, 703, 704, 705, 706, 707 };
    public static List<int> KittyCategories = new List<int>() { 1101, 1102, 1103, 1104, 1105 };
    /// <summary>
    /// Built from the two lists above during static field initialization, which runs in textual
    /// order. This line must stay below them, or Concat would receive null.
    /// </summary>
    public static List<int> PetCategories = PuppyCategories.Concat(KittyCategories).ToList();
    public static List<int> ShoeCategories = new List<int>() {503, 507, 508};
    public static List<int> ShoeBootCategories = new List<int>() {503, 507, 508, 509};
    public static List<int> MakeupCategories = new List<int>() {990, 991};
    public static List<int> CharacterCategories = new List<int>() {601, 602, 604 ,605};

    static MWCategories()
    {
        // Runs after every field initializer, so all lists here are already set. ShoeCategories,
        // ShoeBootCategories and CategoryPriority take no part in the lookups below.
        SubCategories = new Dictionary<ItemMainCategory, List<int>>()
        {
            { ItemMainCategory.JEWELRY, JewelryCategories },
            { ItemMainCategory.CLOTHES, ClothesCategories },
            { ItemMainCategory.PUPPY, PuppyCategories },
            { ItemMainCategory.KITTY, KittyCategories },
            { ItemMainCategory.PET, PetCategories},
            { ItemMainCategory.MAKEUP, MakeupCategories},
            { ItemMainCategory.CHARACTER, CharacterCategories}
        };
    }

    public static List<ItemMainCategory> GetMainCategoriesFromSubCategory(int subCategory)
    {
        var result = new List<ItemMainCategory>();
        // Scans every list, so 701 yields PUPPY and PET, 503 yields only CLOTHES, and an unknown
        // id yields an empty list.
        foreach (var subCategories in SubCategories)
        {
            if (subCategories.Value.Contains(subCategory))
            {
                result.Add(subCategories.Key);
            }
        }
        return result;
    }

    public static Dictionary<ItemMainCategory, List<int>> GetCategories(List<int> subCategories)
    {
        var mainCategories = new Dictionary<ItemMainCategory, List<int>>();
        // A duplicate id in the input is added once per occurrence. For example, [702, 501, 701]
        // gives JEWELRY [501], PUPPY [701, 702] and PET [701, 702] after sorting.
        foreach (var subCategoryId in subCategories)
        {
            var mainCategoriesList = GetMainCategoriesFromSubCategory(subCategoryId);
            foreach (var mainCategory in mainCategoriesList)
            {
                if (!mainCategories.ContainsKey(mainCategory))
                {
                    mainCategories.Add(mainCategory, new List<int>());
                }
                mainCategories[mainCategory].Add(subCategoryId);
            }
        }
        SortSubCategories(mainCategories);
        return mainCategories;
    }

    private static void SortSubCategories(Dictionary<ItemMainCategory, List<int>> mainCategories)
    {
        foreach (var categoryItem in mainCategories)
        {
            categoryItem.Value.Sort();
        }
    }

    public static ItemSubCategory StringIdToSubCategory(int subCategoryId)
    {
        // Plain cast with no check, so an id with no named enum member still returns a value, and
        // ToString then gives its digits.
        return (ItemSubCategory)subCategoryId;
    }

    public static string StringIdToSubCategoryName(int subCategoryId)
    {
        return StringIdToSubCategory(subCategoryId).ToString();
    }

    public static string SubCategoryToStringId(ItemSubCategory subCategory)
    {
        return ((int)subCategory).ToString();
    }
}
