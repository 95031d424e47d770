/*
 * Runs a wheel-of-fortune screen. At start it builds one reward object per wheel cell under a
 * shared parent and dresses the wheel's avatar. Spin spends a spin, starts the spinner and asks
 * UserController for the result. The success callback stores the Reward and Stats and tells the
 * spinner where to stop. SpinningEnded reads those stored values: it syncs the user's counters,
 * plays sound, starts a fly-out animation or a preview download for the prize, and hands the
 * result to WOFPopups. The first instance is kept in Instance, which WOFPopups also uses to
 * request preview sprites.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Ralleno.Common;
using Ralleno.Common.Enums;
using Ralleno.Controllers;
using Ralleno.Entities;
using Ralleno.Entities.Catalog;
using Ralleno.Entities.User;
using Ralleno.Entities.Wheel;
using Ralleno.Managers;

public class WOFInit : MonoBehaviour
{
    /// <summary>
    /// Scene-wide access point, assigned in Awake by the first instance to wake.
    /// </summary>
    public static WOFInit Instance { get; private set; }

    /// <summary>
    /// Number of equal wedges on the wheel. Placement and stop angles both divide 360 by it, so it
    /// must be nonzero and match the artwork; with 20, each wedge spans 18 degrees.
    /// </summary>
    public int SectorsAmount = 20;
    public List<WOFRewardItem> PlacedRewards;
    /// <summary>
    /// True from a started Spin until SpinningEnded; while set, further Spin calls return before
    /// spending a spin.
    /// </summary>
    public bool IsSpinning;

    public WOFRewards RewardsInfo;
    public WOFSpinner Spinner;
    public Transform RewardsParent;
    
    /// <summary>
    /// Set by OnSpinWheelSuccess and read later by SpinningEnded, so they hold the latest server
    /// reply.
    /// </summary>
    public Reward SpinResults;
    public Stats ChangeStats;
    public AvatarDressingController AvatarDressingController;

    // Animate reward to stockroom or closet
    public GameObject RewardViewPrefab;
    public RectTransform TransformClosetButton;
    public RectTransform TransformCanvas;
    public RectTransform TargetStockroom;
    public RectTransform TargetCloset;

    private void Awake()
    {
        // A second copy destroys its GameObject and returns before touching Instance. Its
        // OnDestroy still runs, which also stops all asset bundle downloads.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;

        AssetBundleManager.CleanGlobalWaiting();
    }

    private void Start()
    {
        // Rewards are built before the avatar is dressed; both read wheel data already loaded into
        // GameController.
        PlaceRewards();
        AvatarDressingController.DressUpAvatar(GameController.Instance.Game.Wheel.Avatar);
    }

    /// <summary>
    /// Runs when the wheel screen is torn down, so preview downloads started by Request are stopped
    /// here.
    /// </summary>
    private void OnDestroy()
    {
        if (AssetBundleLoader.Instance != null)
        {
            AssetBundleLoader.Instance.StopAllDownloading();
        }
        
        AssetBundleManager.ForceClean();
    }
    
    private void PlaceRewards()
    {
        PlacedRewards = new List<WOFRewardItem>();
        // Each cell sits in the middle of its wedge. With 20 sectors angleBetween is 18, so cells
        // in data order are rotated to 9, -9, -27 degrees and so on, going clockwise.
        float angleBetween = 360f / SectorsAmount;
        float rewardOffsetAngle = angleBetween / 2f;
        float initAngle = 0f + rewardOffsetAngle;
        for (int i = 0; i < GameController.Instance.Game.Wheel.Data.Count; i++)
        {
            Cell reward = GameController.Instance.Game.Wheel.Data[i];
            // Index is 1-based, the same numbering GetAngleFromIndex expects.
            int rewardIndex = i + 1;
            // Parsed case-insensitively; a cell name that matches no WOFRewardType throws and
            // stops placement.
            WOFRewardType rewardType = (WOFRewardType)Enum.Parse(typeof(WOFRewardType), reward.Reward, true);

            GameObject rewardObject = Instantiate(RewardsInfo.GetRewardPrefab(rewardType).Object);
            Transform rewardTransform = rewardObject.transform;
            // Scale and position are reset after reparenting, so every item sits at the wheel's
            // centre and differs only by its rotation.
            rewardTransform.SetParent(RewardsParent);
            rewardTransform.localScale = Vector3.one;
            rewardTransform.localPosition = Vector3.zero;
            rewardTransform.localEulerAngles = new Vector3(0f, 0f, initAngle);
            initAngle -= angleBetween;

            WOFRewardItem placedReward = rewardObject.GetComponent<WOFRewardItem>();
            placedReward.name = $"{rewardIndex}. {reward.Reward}";
            placedReward.Index = rewardIndex;
            placedReward.SetAmountText(reward.Value);
            if (placedReward.TitleIcon != null)
            {
                placedReward.TitleIcon.sortingOrder = 4;
            }
            PlacedRewards.Add(placedReward);
        }
    }

    // INTERACTIONS

    public void Spin()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

        // The spin count is checked before the IsSpinning guard, so a user with no spins gets the
        // not-enough window even mid-spin.
        if (UserController.Instance.Spins <= 0)
        {
            ModalWindowManager.Instance.OpenNotEnough(GameResourceType.spins);
            return;
        }

        if (IsSpinning)
        {
            return;
        }
        // The spin is deducted locally right away; SpinningEnded later overwrites Spins with the
        // server's count.
        UserController.Instance.Spins--;
        IsSpinning = true;
        Spinner.StartRotation();

        Dictionary<string, string> parameters = new Dictionary<string, string>();

        parameters.Add("userId", Auth.UserId.ToString());
        parameters.Add("apiToken", Auth.AccessToken);

        string url = UrlManager.BuildApiUrl(UrlManager.UserSpinWheel, parameters);

        WWWForm form = new WWWForm();
        form.AddField(string.Empty, string.Empty);

        // Input stays blocked until one of the two callbacks runs.
        TransitionManager.Instance.BlockInput = true;
        UserController.Instance.SpinWheel(url, form, OnSpinWheelSuccess, OnSpinWheelError);
    }

    private void OnSpinWheelSuccess(Reward reward, Stats stats)
    {
        TransitionManager.Instance.BlockInput = false;

        SpinResults = reward;
        ChangeStats = stats;
        // The spinner is already rotating and is only told where to come to rest.
        Spinner.StopOnAngle(GetAngleFromIndex(reward.Choice));
    }

    private void OnSpinWheelError(Error error)
    {
        TransitionManager.Instance.BlockInput = false;
        // On error the wheel stops at angle 0 and nothing is stored, so SpinResults and
        // ChangeStats keep their previous values.
        Spinner.StopOnAngle(0);
    }

    /// <summary>
    /// Maps a 1-based sector index to a stop angle offset by 350 degrees. With 20 sectors, index 1
    /// gives 350, index 2 gives (350 + 18) % 360 = 8, and index 20 gives (350 + 342) % 360 = 332.
    /// </summary>
    private float GetAngleFromIndex(int index)
    {
        float angleBetween = 360f / SectorsAmount;
        return (350f + angleBetween * (index - 1)) % 360f;
    }

    /// <summary>
    /// Applies the stored server stats and reacts to the prize type. It then shows the popup for
    /// every type and clears IsSpinning so the next Spin is accepted.
    /// </summary>
    public void SpinningEnded()
    {
        UserController.Instance.Spins = ChangeStats.spins;
        UserController.Instance.Coins = ChangeStats.coins;
        UserController.Instance.Credits = ChangeStats.credit;
        
        WOFRewardType lastRewardType = (WOFRewardType)Enum.Parse(typeof(WOFRewardType), SpinResults.Type, true);
        Sprite spriteToShow = null;
        switch (lastRewardType)
        {
            // Mojo and Collection fly out the icon configured in WOFPopups.RewardIcons; if none is
            // configured, the view is animated with a null sprite.
            case WOFRewardType.Mojo:
                SoundManager.Instance.PlaySingle(SoundManager.Instance.WinPrizeSound);

                WOFPopups.PopUpRewardTypeIcon mojoIcon = WOFPopups.Instance.RewardIcons.FirstOrDefault(x => x.Type == lastRewardType);
                if (mojoIcon != null)
                {
                    spriteToShow = mojoIcon.Icon;
                }
                AnimateReward(spriteToShow);
                break;

            // Currency prizes only play the sound; their amount appears in the popup.
            case WOFRewardType.MallCredits:
            case WOFRewardType.MallDollars:
                SoundManager.Instance.PlaySingle(SoundManager.Instance.WinPrizeSound);

                break;

            case WOFRewardType.Collection:
                SoundManager.Instance.PlaySingle(SoundManager.Instance.WinPrizeSound);

                WOFPopups.PopUpRewardTypeIcon collectionIcon = WOFPopups.Instance.RewardIcons.FirstOrDefault(x => x.Type == lastRewardType);
                if (collectionIcon != null)
                {
                    spriteToShow = collectionIcon.Icon;
                }
                AnimateReward(spriteToShow);
                break;

            // Free spins and whammies play no sound and start no animation.
            case WOFRewardType.FreeSpin:

                break;

            // Item prizes first download a preview sprite. The animation starts from the download
            // callback, not here, and the popup separately requests the same item.
            case WOFRewardType.PremiumGift:
            case WOFRewardType.MysteryGift:
                SoundManager.Instance.PlaySingle(SoundManager.Instance.WinPrizeSound);

                Request(SpinResults.Item, OnSpriteGiftRequestComplete);
                break;

            case WOFRewardType.Stockroom:
                SoundManager.Instance.PlaySingle(SoundManager.Instance.WinPrizeSound);

                Request(SpinResults.Item, OnSpriteStockroomRequestComplete);
                break;

            case WOFRewardType.Whammy:

                break;
        }
        WOFPopups.Instance.ShowPopUp(SpinResults);
        IsSpinning = false;
    }

    /// <summary>
    /// Looks up the item's catalog assets and downloads the preview bundle for the first one whose
    /// display type is ST. If there is none, nothing is downloaded and callback is never called.
    /// The keeper carries the preview id as its only asset id and is handed back to callback.
    /// </summary>
    public void Request(long itemId, UnityAction<AssetBundleKeeper> callback)
    {
        List<Asset> assets = CatalogController.Instance.GetAssets(itemId);

        Asset preview = assets.FirstOrDefault(x => x.DisplayType == ItemDisplayType.ST.ToString());
        if (preview == null)
        {
            return;
        }

        string assetBundleUrl = UrlManager.BuildAssetBundleUrl(itemId, AssetBundleType.Preview);
        List<string> assetsIds = new List<string> { preview.Id.ToString() };
        var keeper = new AssetBundleKeeper(itemId, assetBundleUrl, 1, assetsIds, callback);

        AssetBundleLoader.Instance.Download(keeper);
    }

    private void OnSpriteStockroomRequestComplete(AssetBundleKeeper keeper)
    {
        // With no asset id, preview remains the new empty Sprite and is still animated; with an id
        // that is missing from Assets, nothing is animated.
        string previewAssetId = keeper.AssetsIds.FirstOrDefault();
        Sprite preview = new Sprite();

        if (previewAssetId != null && !keeper.Assets.TryGetValue(previewAssetId, out preview))
        {
            return;
        }

        AnimateReward(preview, Target.Stockroom);
    }

    private void OnSpriteGiftRequestComplete(AssetBundleKeeper keeper)
    {
        // Same lookup as the stockroom callback, but the sprite flies to the closet.
        string previewAssetId = keeper.AssetsIds.FirstOrDefault();
        Sprite preview = new Sprite();

        if (previewAssetId != null && !keeper.Assets.TryGetValue(previewAssetId, out preview))
        {
            return;
        }

        AnimateReward(preview, Target.Closet);
    }

    /// <summary>
    /// Where a reward view flies after its delay; None keeps it at its own position.
    /// </summary>
    public enum Target
    {
        None,
        Closet,
        Stockroom
    }

    private void AnimateReward(Sprite sprite, Target target = Target.None)
    {
        StartCoroutine(AnimateRewardCoroutine(sprite, target));
    }

    /// <summary>
    /// Spawns the view at the canvas origin and waits 1.5 s. It then hides the lights, waits 0.5 s
    /// more, and runs a move tween and a scale tween side by side over the same duration.
    /// </summary>
    private IEnumerator AnimateRewardCoroutine(Sprite sprite, Target target = Target.None)
    {
        GameObject rewardViewObject = Instantiate(RewardViewPrefab);
        RectTransform rewardViewTransform = rewardViewObject.GetComponent<RectTransform>();

        WOFRewardView rewardView = rewardViewObject.GetComponent<WOFRewardView>();
        rewardViewTransform.SetParent(TransformCanvas);
        rewardViewTransform.localScale = Vector3.one;
        rewardViewTransform.anchoredPosition = Vector2.zero;

        rewardView.ItemIcon.sprite = sprite;
        rewardView.ItemIcon.SetNativeSize();

        RectTransform targetTransform = null;

        switch (target)
        {
            case Target.None:
                // With no target the view moves to where it already is, so only the scale tween
                // changes it.
                targetTransform = rewardViewTransform;
                break;

            case Target.Closet:
                targetTransform = TargetCloset;
                break;

            case Target.Stockroom:
                targetTransform = TargetStockroom;
                break;
        }

        yield return new WaitForSeconds(1.5f);

        rewardView.HideLights();

        yield return new WaitForSeconds(0.5f);

        var hashtable = new Hashtable();

        if (targetTransform != null)
        {
            // Heads for a point 20 units right of and below the target's world position. When the
            // Closet or Stockroom field is unset, the hashtable carries no x or y.
            hashtable.Add("x", targetTransform.position.x + 20);
            hashtable.Add("y", targetTransform.position.y - 20);
        }

        hashtable.Add("time", MBConstants.TWEEN_REWARD_TO_TARGET_DURATION);
        hashtable.Add("easetype", iTween.EaseType.easeInExpo);

        iTween.MoveTo(rewardViewObject, hashtable);

        hashtable = new Hashtable();
        hashtable.Add("x", MBConstants.TWEEN_REWARD_TO_TARGET_END_SCALE / 2f);
        hashtable.Add("y", MBConstants.TWEEN_REWARD_TO_TARGET_END_SCALE / 2f);
        hashtable.Add("time", MBConstants.TWEEN_REWARD_TO_TARGET_DURATION);
        hashtable.Add("easetype", iTween.EaseType.easeInExpo);
        // When the scale tween ends, iTween sends AnimationComplete to the reward view object
        // itself.
        hashtable.Add("oncomplete", "AnimationComplete");
        hashtable.Add("oncompletetarget", rewardViewObject);
        iTween.ScaleTo(rewardViewObject, hashtable);
    }
}
