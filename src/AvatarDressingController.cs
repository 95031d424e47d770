/*
 * Keeps a record of what an avatar wears and turns that record into sprite GameObjects attached to
 * skeleton sub-bones. AVATAR_ITEMS holds one item per category, and AVATAR_MAKEUP holds a version
 * per piece id, stored as a string. DressUpAvatar rebuilds both dictionaries and sends each item
 * through ApplyItem. ApplyItem either loads sprites from Resources or downloads an asset bundle
 * with keys chosen by SelectAssetKeys. Both paths end in Render, which clears conflicting pieces,
 * reuses or creates an AvatarAsset, and adds it to Assets. The PlayerInfo* methods edit the
 * dictionaries and clear DressingChangesSaved, and PostPlayerCloset sends the record to the web
 * api.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Ralleno.Common.Enums;
using Ralleno.Entities.Catalog;
using Ralleno.Entities;
using Ralleno.Entities.User;
using Ralleno.Managers;
using Ralleno.Controllers;
using Ralleno.Common;

/// <summary>
/// Controls avatar dressing items.
/// </summary>
public class AvatarDressingController : MonoBehaviour
{
    public AvatarSkeleton AvatarParts;
    public AvatarAnimationsController AvatarAnimations;
    /// <summary>
    /// Every sprite piece currently attached to the skeleton. Render appends to it, and the Clear*
    /// methods, Undress and UndressAvatar destroy entries and remove them.
    /// </summary>
    public List<AvatarAsset> Assets;

    /// <summary>
    /// Keyed by item category, one item per category. Its values are exactly the ids
    /// PostPlayerCloset sends, so a category present here counts as worn even if nothing was
    /// rendered for it.
    /// </summary>
    public Dictionary<int, Item> AVATAR_ITEMS;
    /// <summary>
    /// Keyed by piece id written as a decimal string. A missing key reads as version 1 through
    /// PlayerInfoGetMakeUpVersion, and the asset-key selectors use that version to pick one variant
    /// of a piece.
    /// </summary>
    public Dictionary<string, long> AVATAR_MAKEUP;
    /// <summary>
    /// Only PlayerInfoAddItemMakeUp writes this, and it always leaves at most one entry.
    /// </summary>
    public Dictionary<string, long> AVATAR_ITEM_MAKEUP;
    /// <summary>
    /// Stops PostPlayerCloset from sending a second request while one is in flight. Both the
    /// success and the error callback reset it.
    /// </summary>
    public bool SendingPlayerInfo;
    public UnityEvent OnDressUpFinished = new UnityEvent();

    [SerializeField]
    private bool _dressingChangesSaved = true;

    public bool DressingChangesSaved
    {
        get { return _dressingChangesSaved; }
        // The setter does nothing unless the value changes. A change to false also shows the save
        // button as IdleVisible when ClosetButtons exists; a change to true leaves the button to
        // the caller.
        set
        {
            if (_dressingChangesSaved != value)
            {
                if (!value && ClosetButtons.Instance != null)
                {
                    ClosetButtons.Instance.ButtonSave.State = ButtonState.IdleVisible;
                }
                _dressingChangesSaved = value;
            }
        }
    }

    /// <summary>
    /// Destroy all provided dressings.
    /// </summary>
    /// <param name="assets"></param>
    public void UndressAvatar(List<AvatarAsset> assets)
    {
        // Destroys each asset's GameObject through its Transform, then empties the list in place,
        // so a caller passing Assets sees that field emptied.
        if (assets != null)
        {
            for (int i = 0; i < assets.Count; i++)
            {
                Destroy(assets[i].Transform.gameObject);
            }
            assets.Clear();
        }
        else
        {
            assets = new List<AvatarAsset>();
        }
    }

    /// <summary>
    /// Dresses up the Avatar with the dressings from Ralleno api.
    /// </summary>
    public void DressUpAvatar(Ralleno.Entities.User.Avatar avatar)
    {
        // The previous dressing is removed before anything new is attached, so nothing from an
        // earlier avatar remains in Assets.
        UndressAvatar(Assets);

        AvatarAnimations.SetAnimatorState(false);
        SetBonesState(false);

        TransitionManager.Instance.BlockInput = true;

        // Fresh instances replace the previous dictionaries, so any other holder of the old
        // dictionary references keeps the old contents.
        AVATAR_ITEMS = new Dictionary<int, Item>();
        AVATAR_MAKEUP = new Dictionary<string, long>();
        AVATAR_ITEM_MAKEUP = new Dictionary<string, long>();

        // Only makeup entries whose inner dictionary has a "version" key are copied; other entries
        // are ignored.
        foreach (var kvp in avatar.Makeup)
        {
            long version;
            if (kvp.Value.TryGetValue("version", out version))
            {
                AVATAR_MAKEUP.Add(kvp.Key, version);
            }
        }

        Dictionary<long, Item> items = CatalogController.Instance.GetItems(avatar.Items);
        // Counts items in the HAT_JEWERLY category. Any count above zero suppresses hairstyle
        // rendering in the loop below.
        int wigCount = items.Select(x => x.Value.Category).Count(category => category == (int)ItemSubCategory.HAT_JEWERLY);
        foreach (var kvp in items)
        {
            var item = kvp.Value;
            if (!AVATAR_ITEMS.ContainsKey(item.Category))
            {
                AVATAR_ITEMS.Add(item.Category, item);
            }

            //This is for Hair problem that we encountered 
            if (item.Category == (int)ItemSubCategory.HAIRSTYLE && wigCount > 0)
                continue;

            ApplyItem(item);
        }

        SetBonesState(true);

        AvatarAnimations.SetAnimatorState(true);
        AvatarAnimations.NewPose();

        TransitionManager.Instance.BlockInput = false;

        if (OnDressUpFinished != null)
        {
            OnDressUpFinished.Invoke();
        }
    }

    /// <summary>
    /// Toggles the GameObject of every bone in AvatarParts.Bones.
    /// </summary>
    private void SetBonesState(bool state)
    {
        foreach (SkeletonBone bone in AvatarParts.Bones)
        {
            bone.GameObject.SetActive(state);
        }
    }

    /// <summary>
    /// Takes out all dressings from the Avatar except fixed ones.
    /// </summary>
    public void Undress()
    {
        // The index advances only for kept pieces, because RemoveAt shifts the next piece into
        // slot i.
        int i = 0;
        while (i < Assets.Count)
        {
            // Pieces in the hairstyle, mouth, eye, skin, eyeshadow and HAT_JEWERLY categories are
            // kept; every other piece is removed.
            if (Assets[i].SubCategory == (int)ItemSubCategory.HAIRSTYLE |
                Assets[i].SubCategory == (int)ItemSubCategory.MOUTH |
                Assets[i].SubCategory == (int)ItemSubCategory.EYE |
                Assets[i].SubCategory == (int)ItemSubCategory.SKIN |
                Assets[i].SubCategory == (int)ItemSubCategory.MAKEUP_EYESHADOW |
                Assets[i].SubCategory == (int)ItemSubCategory.HAT_JEWERLY)
            {
                i++;
                continue;
            }
            DressingChangesSaved = false;
            // Removes the category and its paired category from AVATAR_ITEMS. Later pieces of the
            // same category find nothing left to remove.
            PlayerInfoRemoveItem(Assets[i].SubCategory);
            Destroy(Assets[i].GameObject);
            Assets.RemoveAt(i);
        }
        //After undressing all the items restore the default feet
        ShowCorrectFoot((int)AvatarSubBoneType.LEFT_LEG);
        MemoryManager.Instance.FreeMemory();
    }

    /// <summary>
    /// Undress the selected category item item from the Avatar.
    /// </summary>
    /// <param name="subCategory"></param>
    public void UndressSelected(ItemSubCategory subCategory)
    {
        switch (subCategory)
        {
            // Removes every piece on the MOUTH sub-bone and resets mouth makeup to version 1. It
            // then re-applies the recorded MOUTH item, so SelectAssetKeysForMouth picks the
            // version-1 assets. It needs AVATAR_ITEMS to hold a MOUTH entry, or the indexer throws
            // KeyNotFoundException.
            case ItemSubCategory.MAKEUP_MOUTH:
                ClearRenderersByPieceId((int)AvatarSubBoneType.MOUTH);
                PlayerInfoAddMakeUp(((int)AvatarSubBoneType.MOUTH).ToString(), 1);

                ApplyItem(AVATAR_ITEMS[(int)ItemSubCategory.MOUTH]);
                break;

            // Eye makeup is reset to version 1 and its pieces are cleared, but no item is
            // re-applied here.
            case ItemSubCategory.MAKEUP_EYES:
                PlayerInfoAddMakeUp(((int)AvatarSubBoneType.EYE_COLOR__EYESHADOW__MAKEUP_EYE).ToString(), 1);
                ClearRenderersByPieceId((int)AvatarSubBoneType.EYE_COLOR__EYESHADOW__MAKEUP_EYE);
                break;
            default:
                // Any other category loses all its renderers and its AVATAR_ITEMS record, plus the
                // record of its paired category.
                ClearRenderers((int)subCategory);
                PlayerInfoRemoveItem((int)subCategory);
                break;
        }
    }

    public bool IsItemDressed(Item item)
    {
        // Compares with Item's default equality across all recorded categories.
        return AVATAR_ITEMS.ContainsValue(item);
    }

    /// <summary>
    /// Apply the item to the avatar by downloading it (if needed) and attaching it to its corresponding bones.
    /// </summary>
    /// <param name="item">The item to download and apply</param>
    /// <param name="progressCallback">An action to be performed to show the download progress</param>
    public void ApplyItem(Item item, UnityAction<AssetBundleKeeper, float> progressCallback = null)
    {
        // Shoes drop the socks record and socks drop the shoes record. A hairstyle drops the
        // HAT_JEWERLY record, but HAT_JEWERLY drops nothing. Renderers for these are cleared later
        // in Render.
        RemoveItemPairedCategory(item.Category);
        if (AVATAR_ITEMS.ContainsKey(item.Category))
        {
            AVATAR_ITEMS[item.Category] = item;
        }
        else
        {
            AVATAR_ITEMS.Add(item.Category, item);
        }

        // Character items, and eyeshadow makeup items, whose small sprite exists on the client are
        // rendered at once from Resources. The path is Sprites/Items/{itemId}/Item/{assetId}, and
        // the return skips any download.
        if (item.Type == (int)ItemType.CHARACTER || (item.Type == (int)ItemType.MAKEUP && item.Category == (int)ItemSubCategory.MAKEUP_EYESHADOW))
        {
            if (SpriteManager.IsSpriteExistInClient(item.Id, (int)SpriteSize.SMALL))
            {
                foreach (var asset in item.Assets)
                {
                    var sprite = Resources.Load<Sprite>("Sprites/Items/" + item.Id + "/Item/" + asset.Id);
                    Render(item, asset.Id.ToString(), sprite);
                }
                return;
            }
        }
        // Otherwise the item is downloaded as an asset bundle. When no asset key passes the
        // selector, nothing is downloaded or rendered, yet AVATAR_ITEMS already records the item.
        var url = UrlManager.BuildAssetBundleUrl(item.Id, AssetBundleType.Item);
        var keys = SelectAssetKeys(item);
        if (keys.Count > 0)
        {
            // The item travels inside the keeper, so OnAssetBundleDowloaded knows which item the
            // downloaded sprites belong to.
            var keeper = new AssetBundleKeeper(item.Id, url, 1, keys, OnAssetBundleDowloaded, item);
            AssetBundleLoader.Instance.Download(keeper);
        }
    }

    public List<string> SelectAssetKeys(Item item)
    {
        // Each selector keeps only assets whose DisplayType equals the name of ItemDisplayType.AP.
        // Selecting keys for an EYE item also pushes its colors to the eye color picker as a side
        // effect.
        switch (item.Category)
        {
            case (int)ItemSubCategory.EYE:
                if (UIEyesColorPicker.Instance != null)
                {
                    UIEyesColorPicker.Instance.SetColors(item.Id);
                }
                return SelectAssetKeysForEyes(item.Assets);
            case (int)ItemSubCategory.MOUTH:
                return SelectAssetKeysForMouth(item.Assets);

            case (int)ItemSubCategory.HAIRSTYLE:
                return SelectAssetKeysForHairstyles(item.Assets);
            case (int)ItemSubCategory.HAT_JEWERLY:
                return SelectAssetKeysForWigs(item.Assets);
            default:
                return SelectAssetKeysForDefault(item.Assets);
        }
    }

    private List<string> SelectAssetKeysForDefault(IEnumerable<Asset> assets)
    {
        var keys = new List<string>();

        foreach (Asset asset in assets)
        {
            if (asset.DisplayType == ItemDisplayType.AP.ToString())
            {
                keys.Add(asset.Id.ToString());
            }
        }

        return keys;
    }

    private List<string> SelectAssetKeysForEyes(IEnumerable<Asset> assets)
    {
        var keys = new List<string>();

        foreach (Asset asset in assets)
        {
            if (asset.DisplayType != ItemDisplayType.AP.ToString())
            {
                continue;
            }

            // The eye-white piece is kept only when its version matches the stored
            // EYE_WHITE_COLORED version, which is 1 if none is stored. For example, with no stored
            // version, a version-2 eye-white asset is skipped.
            if (asset.PieceId == (int)AvatarSubBoneType.EYE_WHITE_COLORED)
            {
                if (asset.Version == PlayerInfoGetMakeUpVersion(((int)AvatarSubBoneType.EYE_WHITE_COLORED).ToString()))
                {
                    keys.Add(asset.Id.ToString());
                }
            }

            // The iris piece is kept whatever its version.
            if (asset.PieceId == (int)AvatarSubBoneType.IRIS)
            {
                keys.Add(asset.Id.ToString());
            }

            // Without a stored eye-makeup version, no eye-makeup piece is selected. The continue
            // only skips the check below, since the eye-white and iris checks have already run.
            if (!AVATAR_MAKEUP.ContainsKey(((int)AvatarSubBoneType.EYE_COLOR__EYESHADOW__MAKEUP_EYE).ToString()))
            {
                continue;
            }

            if (asset.PieceId == (int)AvatarSubBoneType.EYE_COLOR__EYESHADOW__MAKEUP_EYE)
            {
                if (asset.Version == AVATAR_MAKEUP[((int)AvatarSubBoneType.EYE_COLOR__EYESHADOW__MAKEUP_EYE).ToString()])
                {
                    keys.Add(asset.Id.ToString());
                }
            }
        }
        return keys;
    }

    private List<string> SelectAssetKeysForMouth(IEnumerable<Asset> assets)
    {
        var keys = new List<string>();

        foreach (Asset asset in assets)
        {
            if (asset.DisplayType != ItemDisplayType.AP.ToString())
            {
                continue;
            }

            // Any mouth piece id qualifies, and only the version must match. For example, with
            // mouth makeup stored as 3, only Version 3 assets are selected.
            if (asset.Version == PlayerInfoGetMakeUpVersion(((int)AvatarSubBoneType.MOUTH).ToString()))
            {
                keys.Add(asset.Id.ToString());
            }
        }
        return keys;
    }

    private List<string> SelectAssetKeysForHairstyles(IEnumerable<Asset> assets)
    {
        var keys = new List<string>();

        foreach (Asset asset in assets)
        {
            if (asset.DisplayType != ItemDisplayType.AP.ToString())
            {
                continue;
            }

            // Assets whose version differs from the stored HAIR version are dropped first. Of the
            // rest, only HAIR and EYEBROWS pieces are kept.
            if (asset.Version != PlayerInfoGetMakeUpVersion(((int)AvatarSubBoneType.HAIR).ToString()))
            {
                continue;
            }

            if (asset.Version == PlayerInfoGetMakeUpVersion(((int)AvatarSubBoneType.HAIR).ToString()) && asset.PieceId == (int)AvatarSubBoneType.HAIR)
            {
                keys.Add(asset.Id.ToString());
            }

            if (asset.Version == PlayerInfoGetMakeUpVersion(((int)AvatarSubBoneType.HAIR).ToString()) && asset.PieceId == (int)AvatarSubBoneType.EYEBROWS)
            {
                keys.Add(asset.Id.ToString());
            }
        }
        return keys;
    }

    private List<string> SelectAssetKeysForWigs(List<Asset> assets)
    {
        List<String> keys = new List<string>();

        foreach (var asset in assets)
        {
            if (asset.DisplayType != ItemDisplayType.AP.ToString())
            {
                continue;
            }

            // Unlike hairstyles, wig HAIR and EYEBROWS pieces are taken at every version.
            if (asset.PieceId == (int)AvatarSubBoneType.HAIR)
            {
                keys.Add(asset.Id.ToString());
            }

            if (asset.PieceId == (int)AvatarSubBoneType.EYEBROWS)
            {
                keys.Add(asset.Id.ToString());
            }
        }

        return keys;
    }

    private void OnAssetBundleDowloaded(AssetBundleKeeper keeper)
    {
        if (keeper == null)
        {
            Debug.Log("OnAssetBundleDowloaded keeper is null, possible NullReferenceException");
            return;
        }
        if (keeper.Item == null)
        {
            return;
        }
        // Render matches each key against item.Assets by Id string, so a key that is not one of
        // those ids renders nothing.
        foreach (var kvp in keeper.Assets)
        {
            Render(keeper.Item, kvp.Key, kvp.Value);
        }
    }

    /// <summary>
    /// Decide which Renderer to use depending on dressing sub category.
    /// Replace OR just create and attach the dressing to its corresponding bone.
    /// </summary>
    /// <param name="item"></param>
    /// <param name="assetId"></param>
    /// <param name="sprite"></param>
    private void Render(Item item, string assetId, Sprite sprite)
    {
        // A null item or sprite, an unknown asset id, a piece id of 0 or a missing sub-bone each
        // make Render return without any message.
        if (item == null)
            return;

        if (sprite == null)
        {
            return;
        }
        var asset = item.Assets.FirstOrDefault(x => x.Id.ToString() == assetId);

        if (asset == null)
        {
            return;
        }

        int assetPieceId = asset.PieceId;
        if (assetPieceId == 0)
        {
            return;
        }

        int subCategory = item.Category;
        AvatarAsset avatarAsset = null;
        switch (subCategory)
        {
            case (int)ItemSubCategory.EYE:
            case (int)ItemSubCategory.MOUTH:
            case (int)ItemSubCategory.MAKEUP_EYESHADOW:
                // Eye, mouth and eyeshadow pieces reuse any existing AvatarAsset on the same
                // sub-bone, so the sprite is swapped in place rather than destroyed and rebuilt.
                avatarAsset = Assets.FirstOrDefault(x => (int)x.SubBoneType == assetPieceId);
                break;
            case (int)ItemSubCategory.HAIRSTYLE:
            case (int)ItemSubCategory.HAT_JEWERLY:
                /* Clear hairstyle types (if new hairstyle and a wig are being rendered remove the other) */
                ClearRenderersByPieceId(assetPieceId, (int)ItemSubCategory.HAIRSTYLE);
                ClearRenderersByPieceId(assetPieceId, (int)ItemSubCategory.HAT_JEWERLY);
                ClearCategoryRenderers(item.Id, (int)ItemSubCategory.HAIRSTYLE);
                ClearCategoryRenderers(item.Id, (int)ItemSubCategory.HAT_JEWERLY);
                break;
            case (int)ItemSubCategory.SHOES:
            case (int)ItemSubCategory.SOCKS:
                // Shoes and socks exclude each other in the same way, while pieces of the item
                // being rendered are kept.
                ClearCategoryRenderers(item.Id, (int)ItemSubCategory.SOCKS);
                ClearCategoryRenderers(item.Id, (int)ItemSubCategory.SHOES);
                break;
            default:
                // Pieces of other items in this category are removed. Earlier pieces of the
                // current item stay.
                ClearCategoryRenderers(item.Id, subCategory);
                break;
        }

        if (avatarAsset == null)
        {
            avatarAsset = new AvatarAsset();
        }

        // This lookup runs after the clearing above, so a missing sub-bone leaves the old pieces
        // removed with nothing in their place.
        AvatarParts.SubBonesDictionary.TryGetValue(assetPieceId, out SkeletonSubBone skeletonBone);
        if (skeletonBone == null)
        {
            return;
        }

        int subBoneRenderingPriority;
        // A category absent from the priority table gets 0 from TryGetValue.
        MWCategories.CategoryPriority.TryGetValue((ItemSubCategory)subCategory, out subBoneRenderingPriority);

        {
            #region Set Everything Inherent In Dressing
            if (avatarAsset.GameObject == null)
            {
                avatarAsset.GameObject = new GameObject();
            }
            avatarAsset.GameObject.name = assetPieceId.ToString();
            avatarAsset.SubBoneType = skeletonBone.SubBone;
            avatarAsset.SubCategory = subCategory;
            avatarAsset.ItemId = item.Id;
            avatarAsset.Renderer.sprite = sprite;

            // Change foreground 
            switch (assetPieceId)
            {
                case (int)AvatarSubBoneType.HAIR:
                    avatarAsset.Renderer.sortingOrder = 2001;
                    break;
                case (int)AvatarSubBoneType.EARRINGS:
                case (int)AvatarSubBoneType.GLASSES:
                    avatarAsset.Renderer.sortingOrder = 2002;
                    break;
                case (int)AvatarSubBoneType.HAT:
                    avatarAsset.Renderer.sortingOrder = 2003;
                    break;
                case (int)AvatarSubBoneType.BACK_ACCESSORY:
                    // -1 puts back accessories behind the default-ordered pieces. The other fixed
                    // values, 2000 to 2003, stack neck, hair, earrings or glasses, and hat in that
                    // order.
                    avatarAsset.Renderer.sortingOrder = -1;
                    break;
                case (int)AvatarSubBoneType.NECK_ACCESSORY:
                    avatarAsset.Renderer.sortingOrder = 2000;
                    break;
                default:
                    {
                        // The sorting order is built by joining the three priorities as decimal
                        // digits. For example, parent 3, bone 12 and sub-category 4 give "3124",
                        // which is 3124. int.Parse throws if the joined text overflows int.
                        avatarAsset.Renderer.sortingOrder = int.Parse(
                            string.Format(
                                "{0}{1}{2}",
                                skeletonBone.ParentRenderingPriority,
                                skeletonBone.RenderingPriority,
                                subBoneRenderingPriority));
                        break;
                    }
            }
            avatarAsset.Transform.SetParent(skeletonBone.Transform);

            // 100/3, about 33.33, is divided by the bone's absolute x scale to cancel it. Dividing
            // the vector also scales z. For example, a bone x scale of -2 gives about 16.67 on x
            // and y and 0.5 on z.
            if (skeletonBone.Transform != null)
                avatarAsset.Transform.localScale = new Vector3(100f / 3f, 100f / 3f, 1f) / Mathf.Abs(skeletonBone.Transform.localScale.x);
            else
                avatarAsset.Transform.localScale = new Vector3(100f / 3f, 100f / 3f, 1f);

            avatarAsset.Transform.localEulerAngles = Vector3.zero;
            // OffsetY is negated, so a positive offset moves the piece down.
            avatarAsset.Transform.localPosition = new Vector3(asset.OffsetX, -asset.OffsetY, 0);
            // This check prevents a reused asset from being listed twice.
            if (!Assets.Contains(avatarAsset))
            {
                Assets.Add(avatarAsset);
            }
            #endregion

        }
        // Handle the Shoe Bones.
        // Part of a temporary fix until a proper fix is implemented.
        if (subCategory == (int)ItemSubCategory.SHOES || subCategory == (int)ItemSubCategory.SOCKS)
        {
            // Shoes and socks always pick the matching skin feet. Stockings do so only when
            // neither shoes nor socks are recorded, so they cannot override a shoe's foot choice.
            ShowCorrectFoot(assetPieceId);
        }
        else if (subCategory == (int)ItemSubCategory.STOCKINGS_SANDALS)
        {
            if (!AVATAR_ITEMS.ContainsKey((int)ItemSubCategory.SHOES) && !AVATAR_ITEMS.ContainsKey((int)ItemSubCategory.SOCKS))
            {
                ShowCorrectFoot(assetPieceId);
            }
        }
    }

    private void ClearRenderers(int subCategory)
    {
        // Matches are copied with ToList before removal, so Assets is never modified while being
        // enumerated.
        List<AvatarAsset> assets = Assets.Where(x => x.SubCategory == subCategory).ToList();
        for (int i = 0; i < assets.Count; i++)
        {
            Destroy(assets[i].GameObject);
            Assets.Remove(assets[i]);
        }
        assets.Clear();
    }

    private void ClearRenderersByPieceId(int pieceId)
    {
        List<AvatarAsset> assets = Assets.Where(x => (int)x.SubBoneType == pieceId).ToList();
        for (int i = 0; i < assets.Count; i++)
        {
            var asset = assets[i];
            Destroy(asset.GameObject);
            Assets.Remove(asset);
        }
        assets.Clear();
    }

    private void ClearRenderersByPieceId(int pieceId, int subCategory)
    {
        List<AvatarAsset> assets = Assets.Where(x => (int)x.SubBoneType == pieceId && x.SubCategory == subCategory).ToList();
        for (int i = 0; i < assets.Count; i++)
        {
            var asset = assets[i];
            Destroy(asset.GameObject);
            Assets.Remove(asset);
        }
        assets.Clear();
    }

    private void ClearCategoryRenderers(long itemId, int subCategory)
    {
        // Pieces of itemId are excluded, so rendering a later piece of an item does not remove its
        // earlier pieces.
        List<AvatarAsset> assets = Assets.Where(x => (x.ItemId != itemId) && x.SubCategory == subCategory).ToList();

        for (int i = 0; i < assets.Count; i++)
        {
            var asset = assets[i];
            Destroy(asset.GameObject);
            Assets.Remove(asset);
        }
        assets.Clear();
    }

    private void RemoveStockingsFootAssets()
    {
        // These eight shoe pieces are cleared only when they belong to the stockings category.
        var pieceIds = new AvatarSubBoneType[] {
            AvatarSubBoneType.RIGHT_SHOE_FWD,
            AvatarSubBoneType.RIGHT_SHOE_SIDE,
            AvatarSubBoneType.RIGHT_SHOE_HIGH_FWD,
            AvatarSubBoneType.RIGHT_SHOE_HIGH_SIDE,
            AvatarSubBoneType.LEFT_SHOE_FWD,
            AvatarSubBoneType.LEFT_SHOE_SIDE,
            AvatarSubBoneType.LEFT_SHOE_HIGH_FWD,
            AvatarSubBoneType.LEFT_SHOE_HIGH_SIDE};

        for (int i = 0; i < pieceIds.Length; i++)
        {
            ClearRenderersByPieceId((int)pieceIds[i], (int)ItemSubCategory.STOCKINGS_SANDALS);
        }
    }

    /// <summary>
    /// Show the correct foreground unaltered feet.
    /// Used when dressing other shoes as a temporary fix
    /// </summary>
    /// <param name="assetPieceId">The piece that contains the foot.</param>
    private void ShowCorrectFoot(int assetPieceId)
    {
        // only static assets are Feet from the right and left.
        if (assetPieceId == (int)AvatarSubBoneType.LEFT_LEG ||
            assetPieceId == (int)AvatarSubBoneType.FOOT_LIGHT_RIGHT ||
            assetPieceId == (int)AvatarSubBoneType.RIGHT_LEG)
        {
            // SingleOrDefault throws InvalidOperationException if two assets share one of these
            // sub-bones. Each foot sub-bone may hold at most one asset.
            var RegularRight = Assets.SingleOrDefault(x => x.SubBoneType == AvatarSubBoneType.SKIN_FOOT_RIGHT_SIDE);
            var RegularRightMed = Assets.SingleOrDefault(x => x.SubBoneType == AvatarSubBoneType.SKIN_FOOT_RIGHT_SIDE_MEDIUM);
            var RegularRightHigh = Assets.SingleOrDefault(x => x.SubBoneType == AvatarSubBoneType.SKIN_FOOT_RIGHT_SIDE_HIGH);
            var RegularLeft = Assets.SingleOrDefault(x => x.SubBoneType == AvatarSubBoneType.SKIN_FOOT_LEFT_SIDE);
            var RegularLeftMed = Assets.SingleOrDefault(x => x.SubBoneType == AvatarSubBoneType.SKIN_FOOT_LEFT_SIDE_MEDIUM);
            var RegularLeftHigh = Assets.SingleOrDefault(x => x.SubBoneType == AvatarSubBoneType.SKIN_FOOT_LEFT_SIDE_HIGH);
            // Hide all correct foot 
            if (RegularRight != null)
            {
                RegularRight.GameObject.SetActive(false);
            }
            if (RegularRightMed != null)
            {
                RegularRightMed.GameObject.SetActive(false);
            }
            if (RegularRightHigh != null)
            {
                RegularRightHigh.GameObject.SetActive(false);
            }
            if (RegularLeft != null)
            {
                RegularLeft.GameObject.SetActive(false);
            }
            if (RegularLeftMed != null)
            {
                RegularLeftMed.GameObject.SetActive(false);
            }
            if (RegularLeftHigh != null)
            {
                RegularLeftHigh.GameObject.SetActive(false);
            }
            // All six skin feet are hidden first, then one pair is shown. LEFT_LEG shows the base
            // pair, FOOT_LIGHT_RIGHT the medium pair and RIGHT_LEG the high pair. Any other piece
            // id leaves the feet untouched.
            switch (assetPieceId)
            {
                case (int)AvatarSubBoneType.LEFT_LEG:
                    if (RegularRight != null)
                    {
                        RegularRight.GameObject.SetActive(true);
                    }
                    if (RegularLeft != null)
                    {
                        RegularLeft.GameObject.SetActive(true);
                    }
                    break;
                case (int)AvatarSubBoneType.FOOT_LIGHT_RIGHT:
                    if (RegularRightMed != null)
                    {
                        RegularRightMed.GameObject.SetActive(true);
                    }
                    if (RegularLeftMed != null)
                    {
                        RegularLeftMed.GameObject.SetActive(true);
                    }
                    break;
                case (int)AvatarSubBoneType.RIGHT_LEG:
                    if (RegularRightHigh != null)
                    {
                        RegularRightHigh.GameObject.SetActive(true);
                    }
                    if (RegularLeftHigh != null)
                    {
                        RegularLeftHigh.GameObject.SetActive(true);
                    }
                    break;
            }
        }
    }

    private void PlayerInfoRemoveItem(int itemCategory)
    {
        // The paired category is dropped without touching DressingChangesSaved. Only removing the
        // category itself marks changes unsaved.
        RemoveItemPairedCategory(itemCategory);
        if (AVATAR_ITEMS.ContainsKey(itemCategory))
        {
            AVATAR_ITEMS.Remove(itemCategory);
            DressingChangesSaved = false;
        }
    }

    /// <summary>
    /// Removes the paired item category.
    /// </summary>
    /// <param name="itemCategory">The category of the item being removed.</param>
    private void RemoveItemPairedCategory(int itemCategory)
    {
        // -1 means no pair. Only socks, shoes and hairstyle have one.
        int paired = -1;
        switch (itemCategory)
        {
            case (int)ItemSubCategory.SOCKS:
                paired = (int)ItemSubCategory.SHOES;
                break;
            case (int)ItemSubCategory.SHOES:
                paired = (int)ItemSubCategory.SOCKS;
                break;
            case (int)ItemSubCategory.HAIRSTYLE:
                paired = (int)ItemSubCategory.HAT_JEWERLY;
                break;
        }
        if (paired > 0 && AVATAR_ITEMS.ContainsKey(paired))
        {
            AVATAR_ITEMS.Remove(paired);
        }
    }

    public void PlayerInfoAddMakeUp(string pieceId, int version)
    {
        // Changes are marked unsaved only for a new key or a different version. Storing version 1
        // over an existing 1 changes nothing.
        if (AVATAR_MAKEUP.ContainsKey(pieceId))
        {
            if (AVATAR_MAKEUP[pieceId] != version)
            {
                DressingChangesSaved = false;
                AVATAR_MAKEUP[pieceId] = version;
            }
        }
        else
        {
            AVATAR_MAKEUP.Add(pieceId, version);
            DressingChangesSaved = false;
        }
    }

    public void PlayerInfoAddItemMakeUp(string itemId, int version)
    {
        // Clearing first means a later call replaces the earlier entry instead of adding beside
        // it.
        AVATAR_ITEM_MAKEUP.Clear();
        AVATAR_ITEM_MAKEUP.Add(itemId, version);
    }

    public long PlayerInfoGetMakeUpVersion(string pieceId)
    {
        if (AVATAR_MAKEUP.ContainsKey(pieceId))
        {
            return AVATAR_MAKEUP[pieceId];
        }
        else
        {
            // 1 is the default version whenever a piece has no stored makeup.
            return 1;
        }
    }

    /// <summary>
    /// Saved the avatar dressing through the web api.
    /// </summary>
    public void PostPlayerCloset()
    {
        // The click sound plays even when the request is ignored by the guard below.
        SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

        if (SendingPlayerInfo)
        {
            return;
        }

        SendingPlayerInfo = true;
        TransitionManager.Instance.BlockInput = true;

        ClosetButtons.Instance.ButtonSave.State = ButtonState.Processing;

        var eyeAsset = ((int)AvatarSubBoneType.EYE_WHITE_COLORED).ToString();
        var hairAsset = ((int)AvatarSubBoneType.HAIR).ToString();

        // Ids are joined with commas in dictionary enumeration order. For example, items 10 and 25
        // give "10,25", and an empty record gives an empty string.
        var dressedItems = AVATAR_ITEMS.Values.ToArray();
        var items = string.Empty;
        for (int i = 0; i < dressedItems.Length; i++)
        {
            items += dressedItems[i].Id.ToString();
            if (i != dressedItems.Length - 1)
            {
                items += ",";
            }
        }

        var formFields = new WWWForm();
        formFields.AddField("items", items);
        // Only the eye-white and hair makeup versions are sent, each paired with its piece id and
        // each defaulting to 1.
        formFields.AddField("eyeballAsset", eyeAsset);
        formFields.AddField("eyeballVersion", PlayerInfoGetMakeUpVersion(eyeAsset).ToString());
        formFields.AddField("hairAsset", hairAsset);
        formFields.AddField("hairVersion", PlayerInfoGetMakeUpVersion(hairAsset).ToString());

        UserController.Instance.SaveAvatar(formFields, OnPostAvatarSuccess, OnPostAvatarError);
    }

    /// <summary>
    /// Event that taking place after the avatar dressing has been successfully updated.
    /// </summary>
    private void OnPostAvatarSuccess()
    {
        ClosetButtons.Instance.ButtonSave.State = ButtonState.Successfull;

        DressingChangesSaved = true;
        SendingPlayerInfo = false;
        // The tutorial step is only raised to 12, never lowered.
        if (UserController.Instance.Tutorial && TutorialManager.Step < 12)
            TutorialManager.Step = 12; // the Closet's part of the tutorial (measurements & fit) is done
        TransitionManager.Instance.BlockInput = false;
        ClosetButtons.Instance.ButtonSave.State = DressingChangesSaved ? ButtonState.InactiveBack : ButtonState.IdleVisible;
    }

    private void OnPostAvatarError(Error error)
    {
        ClosetButtons.Instance.ButtonSave.State = ButtonState.Failed;

        DressingChangesSaved = false;
        SendingPlayerInfo = false;
        TransitionManager.Instance.BlockInput = false;
        ClosetButtons.Instance.ButtonSave.State = DressingChangesSaved ? ButtonState.InactiveBack : ButtonState.IdleVisible;
    }
}
