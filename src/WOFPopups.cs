/*
 * Shows the result popup after each wheel spin. WOFInit.SpinningEnded calls ShowPopUp, which
 * parses the reward type and either fills the shared icon, title and amount fields or opens the
 * separate free-spin popup. For item prizes it starts a preview download through
 * WOFInit.Instance.Request, and the callback swaps in the icon later. The parsed type and the
 * stored item name or amount stay in fields until the share button reads them to pick a Facebook
 * feed message. WOFInit reads RewardIcons for its own animations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Ralleno.Common;
using Ralleno.Entities.Catalog;
using Ralleno.Entities.Wheel;
using Ralleno.Common.Enums;
using Ralleno.Controllers;
using Ralleno.Managers;

public class WOFPopups : MonoBehaviour
{
    public static WOFPopups Instance { get; private set; }

    /// <summary>
    /// Per-type icons set in the Inspector; a type without an entry leaves the popup's current
    /// sprite in place.
    /// </summary>
    public List<PopUpRewardTypeIcon> RewardIcons;

    public long PreviewItemId;
    public GameObject PopUpRewardObject;
    public Image PopUpRewardIcon;
    public Text PopUpRewardText;
    public Text PopUpRewardAmount;

    /// <summary>
    /// Kept after ShowPopUp so OnButtonTellFriendsClick can choose the feed message.
    /// </summary>
    public WOFRewardType LastRewardType;

    public GameObject PopUpFreeSpinObject;

    /// <summary>
    /// Passed to every share call. Each is set only by some prize types and otherwise keeps its
    /// value from an earlier spin.
    /// </summary>
    public string fbFeedLastItemName;
    public string fbFeedLastAmount;

    /// <summary>
    /// Serializable so the RewardIcons list can be edited in the Inspector.
    /// </summary>
    [System.Serializable]
    public class PopUpRewardTypeIcon
    {
        public WOFRewardType Type;
        public Sprite Icon;
    }

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    public void ShowPopUp(Reward spinResults)
    {
        // Case-insensitive parse; an unknown name throws before any UI changes.
        LastRewardType = (WOFRewardType)Enum.Parse(typeof(WOFRewardType), spinResults.Type, true);

        switch (LastRewardType)
        {
            case WOFRewardType.Collection:
                Item item = CatalogController.Instance.GetItem(spinResults.Item);
                // The collection's catalog name is both shown and stored for the share message.
                PopUpRewardText.text = "Just unlocked a collection:\n" + item.Name;
                PopUpRewardTypeIcon collectionIcon = RewardIcons.FirstOrDefault(x => x.Type == LastRewardType);
                if (collectionIcon != null)
                {
                    PopUpRewardIcon.sprite = collectionIcon.Icon;
                }
                PopUpRewardAmount.text = string.Empty;
                PopUpRewardObject.SetActive(true);
                fbFeedLastItemName = item.Name;
                break;

            case WOFRewardType.FreeSpin:
                // Free spins use their own popup, closed by OnButtonAcceptClick. Whammy matches no
                // case and shows nothing.
                PopUpFreeSpinObject.SetActive(true);
                break;

            case WOFRewardType.MallCredits:
            case WOFRewardType.MallDollars:
                PopUpRewardTypeIcon coinsIcon = RewardIcons.FirstOrDefault(x => x.Type == LastRewardType);
                if (coinsIcon != null)
                {
                    PopUpRewardIcon.sprite = coinsIcon.Icon;
                }
                PopUpRewardText.text = "You Won!";
                // For currency prizes, the Item value is shown as the amount and stored for
                // sharing.
                PopUpRewardAmount.text = spinResults.Item.ToString();
                PopUpRewardObject.SetActive(true);
                fbFeedLastAmount = spinResults.Item.ToString();
                break;
            case WOFRewardType.Mojo:
                PopUpRewardTypeIcon mojoIcon = RewardIcons.FirstOrDefault(x => x.Type == LastRewardType);
                if (mojoIcon != null)
                {
                    PopUpRewardIcon.sprite = mojoIcon.Icon;
                }
                PopUpRewardText.text = "You just got 5 star moxie for 3 hours!";
                PopUpRewardAmount.text = string.Empty;
                PopUpRewardObject.SetActive(true);
                break;

            case WOFRewardType.PremiumGift:
            case WOFRewardType.MysteryGift:
                // The icon is cleared first and filled in by OnRequestComplete once the preview
                // arrives; if the item has no ST preview, it stays empty.
                PopUpRewardIcon.sprite = null;
                PopUpRewardText.text = "You won!";
                PopUpRewardAmount.text = string.Empty;
                PreviewItemId = spinResults.Item;
                WOFInit.Instance.Request(PreviewItemId, OnRequestComplete);
                PopUpRewardObject.SetActive(true);

                fbFeedLastItemName = CatalogController.Instance.GetItem(PreviewItemId).Name;
                break;

            case WOFRewardType.Stockroom:
                PopUpRewardIcon.sprite = null;
                PopUpRewardText.text = "You won an inventory prize!";
                PopUpRewardAmount.text = string.Empty;
                PreviewItemId = spinResults.Item;
                WOFInit.Instance.Request(PreviewItemId, OnRequestComplete);
                PopUpRewardObject.SetActive(true);

                fbFeedLastItemName = CatalogController.Instance.GetItem(PreviewItemId).Name;
                break;
        }
    }

    /// <summary>
    /// Same lookup as WOFInit's callbacks. A missing id leaves the empty new Sprite as the icon,
    /// while an id absent from Assets leaves the icon unchanged.
    /// </summary>
    private void OnRequestComplete(AssetBundleKeeper keeper)
    {
        string previewAssetId = keeper.AssetsIds.FirstOrDefault();
        Sprite preview = new Sprite();

        if (previewAssetId != null && !keeper.Assets.TryGetValue(previewAssetId, out preview))
        {
            return;
        }
        PopUpRewardIcon.sprite = preview;
        PopUpRewardIcon.preserveAspect = true;
    }

    /// <summary>
    /// Premium and mystery gifts share one message. FreeSpin and Whammy share nothing, yet the
    /// reward popup still closes.
    /// </summary>
    public void OnButtonTellFriendsClick()
    {
        switch (LastRewardType)
        {
            case WOFRewardType.MallCredits:
                MWFacebookFeed.ShareFeed(FeedMessageType.WOF_WIN_CREDITS, OnFeedShareComplete, fbFeedLastItemName, fbFeedLastAmount);
                break;
            case WOFRewardType.MallDollars:
                MWFacebookFeed.ShareFeed(FeedMessageType.WOF_WIN_DOLLARS, OnFeedShareComplete, fbFeedLastItemName, fbFeedLastAmount);
                break;
            case WOFRewardType.Collection:
                MWFacebookFeed.ShareFeed(FeedMessageType.WOF_WIN_COLLECTION, OnFeedShareComplete, fbFeedLastItemName, fbFeedLastAmount);
                break;
            case WOFRewardType.Mojo:
                MWFacebookFeed.ShareFeed(FeedMessageType.WOF_WIN_MOXIE, OnFeedShareComplete, fbFeedLastItemName, fbFeedLastAmount);
                break;
            case WOFRewardType.PremiumGift:
            case WOFRewardType.MysteryGift:
                MWFacebookFeed.ShareFeed(FeedMessageType.WOF_WIN_PREMIUM_GIFT, OnFeedShareComplete, fbFeedLastItemName, fbFeedLastAmount);
                break;
            case WOFRewardType.Stockroom:
                MWFacebookFeed.ShareFeed(FeedMessageType.WOF_WIN_STOCKROOM, OnFeedShareComplete, fbFeedLastItemName, fbFeedLastAmount);
                break;
        }

        PopUpRewardObject.SetActive(false);
    }

    private void OnFeedShareComplete(Facebook.Unity.IShareResult result)
    {

    }

    /// <summary>
    /// Closes only the reward popup; the free-spin popup has its own accept button.
    /// </summary>
    public void OnButtonSkipClick()
    {
        PopUpRewardObject.SetActive(false);
    }

    public void OnButtonAcceptClick()
    {
        PopUpFreeSpinObject.SetActive(false);
    }
}
