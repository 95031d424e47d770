/*
 * One gift slot: InstantiatePreview downloads the item's preview asset bundle and, once it
 * arrives, shows the sprite and item name in place of the loader. Clicking the slot opens a
 * Facebook request to friends who use the app, leaving out those who already received free gifts.
 * The chosen recipients not yet gifted today are posted to the server as a free gift, and the
 * loading animation shows until the server answers.
 */
using System.Collections.Generic;
using System.Linq;
using Ralleno.Common;
using Ralleno.Controllers;
using Ralleno.Entities;
using Ralleno.Entities.Catalog;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using IAppRequestResult = Facebook.Unity.IAppRequestResult;
using Enums = Ralleno.Common.Enums;

public class MWGiftItem : MonoBehaviour
{

    public long ItemId;
    public Text TitleText;
    public Image ItemImage;
    public Image LoaderImage;

    public void InstantiatePreview(long itemId)
    {
        ItemId = itemId;

        var assets = CatalogController.Instance.GetAssets(itemId);
        // Only an asset whose display type matches ST is previewed. Without one the method returns
        // and the loader stays.
        var asset = assets.FirstOrDefault(x => x.DisplayType == Enums.ItemDisplayType.ST.ToString());

        if (asset == null)
            return;

        var url = UrlManager.BuildAssetBundleUrl(itemId, Enums.AssetBundleType.Preview);
        var ids = new List<string> { asset.Id.ToString() };

        // The callback receives the keeper, with the downloaded assets keyed by the ids listed
        // here.
        var keeper = new AssetBundleKeeper(itemId, url, 1, ids, OnAssetBundleDowloaded);

        AssetBundleLoader.Instance.Download(keeper);
    }

    public void OnGiveGiftClick()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

        var item = CatalogController.Instance.GetItem(ItemId);
        // For item 42 the data string is {"mwrefcat":"gifts_page","giftId":42}.
        var data = JsonUtility.ToJson(new MWFbAppRequestData
        {
            mwrefcat = "gifts_page",
            giftId = ItemId
        });

        var excludeIds = new List<string>();
        if (UserController.Instance.User.UsersReceivedFreeGifts != null)
        {
            for (var i = 0; i < UserController.Instance.User.UsersReceivedFreeGifts.Count; i++)
            {
                excludeIds.Add(UserController.Instance.User.UsersReceivedFreeGifts[i].ToString());
            }
        }

        var systemMsg = "I sent you a gift in Mall World: " + item.Name;
        // The "app_users" filter limits the picker to friends who play, excludeIds hides earlier
        // recipients, and SendFreeGift receives the result.
        Facebook.Unity.FB.AppRequest(systemMsg, null, new List<object>() { "app_users" },
            excludeIds, null, data, null, SendFreeGift);
    }

    private void SendFreeGift(IAppRequestResult result)
    {
        // A null result or a null recipient list sends nothing.
        if (result == null)
            return;

        if (result.To == null)
            return;

        var sendingList = new List<string>();
        foreach (var id in result.To)
        {
            // Recipients already gifted today are dropped. If all of them are dropped, the
            // invitees field is sent empty.
            if (!UserController.Instance.User.UsersReceivedFreeGiftsToday.Contains(id))
            {
                sendingList.Add(id);
            }
        }
        
        var invitees = sendingList.ToArray();

        var parameters = new Dictionary<string, string>
        {
            {"userId", Auth.UserId.ToString()},
            {"giftId", ItemId.ToString()},
            {"apiToken", Auth.AccessToken}
        };

        var url = UrlManager.BuildApiUrl(UrlManager.UserFreeGift, parameters);
        var formData = new WWWForm();
        formData.AddField("giftType", "FR");
        // The ids are joined with commas, for example "111,222".
        formData.AddField("invitees", string.Join(",", invitees));

        TransitionManager.Instance.LoadingAnimation = true;
        
        UserController.Instance.SendFreeGift(url, formData, OnSendFreeGiftSuccess, OnSendFreeGiftError);
    }

    private static void OnSendFreeGiftSuccess()
    {
        TransitionManager.Instance.LoadingAnimation = false;
    }

    private static void OnSendFreeGiftError(Error error)
    {
        TransitionManager.Instance.LoadingAnimation = false;
    }

    private void OnAssetBundleDowloaded(AssetBundleKeeper keeper)
    {
        var id = keeper.AssetsIds.FirstOrDefault();
        var sprite = new Sprite();

        // If the first listed asset is missing from the downloaded set, the slot keeps showing its
        // loader.
        if (id != null && !keeper.Assets.TryGetValue(id, out sprite))
            return;
        
        var item = CatalogController.Instance.GetItem(keeper.Id);

        LoaderImage.gameObject.SetActive(false);
        ItemImage.preserveAspect = true;
        ItemImage.gameObject.SetActive(true);
        ItemImage.sprite = sprite;
        ItemImage.gameObject.SetActive(true);
        TitleText.text = item.Name;
    }
}
