/*
 * Keeps a single live gift panel. It picks a one-row or multi-row layout from the screen aspect,
 * blanks every slot, then starts a preview download for each current game gift in slot order.
 * Leaving the scene stops downloads and cleans asset bundles.
 */
using System.Collections.Generic;
using Ralleno.Common;
using Ralleno.Controllers;
using Ralleno.Managers;
using UnityEngine;

public class MWGiftsController : MonoBehaviour
{

    public List<MWGiftItem> GiftItems;

    public bool MultipleRows;

    public GameObject GiftsContainerSingleRow;
    public GameObject GiftsContainerMultipleRows;

    public List<MWGiftItem> GiftsSingleRow;
    public List<MWGiftItem> GiftsMultipleRows;

    public static MWGiftsController Instance { get; private set; }

    private void Awake()
    {
        // A second copy destroys its own GameObject and skips the cleanup below.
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
        var aspect = Camera.main.aspect;
        // A 4:3 screen (1.33) uses multiple rows; a 16:9 screen (1.78) uses a single row.
        MultipleRows = aspect < 1.5f;

        GiftsContainerSingleRow.SetActive(!MultipleRows);
        GiftsContainerMultipleRows.SetActive(MultipleRows);

        if (MultipleRows)
        {
            GiftItems = GiftsMultipleRows;
        }
        else
        {
            GiftItems = GiftsSingleRow;
        }

        if (GameController.Instance != null)
        {
            var gifts = GameController.Instance.Game.CurrentGifts;
            foreach (var item in GiftItems)
            {
                item.ItemImage.gameObject.SetActive(false);
                item.LoaderImage.fillAmount = 0f;
            }

            var index = 0;
            foreach (var gift in gifts)
            {
                // Gifts fill slots by position, so the chosen list needs a slot for every current
                // gift.
                GiftItems[index++].InstantiatePreview(gift);
            }
        }
    }

    private void OnDestroy()
    {
        if (Instance != this)
            return;

        if (AssetBundleLoader.Instance != null)
        {
            AssetBundleLoader.Instance.StopAllDownloading();
        }
        AssetBundleManager.ForceClean();
    }
}
