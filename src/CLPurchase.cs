/*
 * Holds one pending purchase at a time in its fields. BuyMakeUp or BuyHairColor stores the request
 * form, the endpoint and the source button, then Show fills the texts and opens the panel, so one
 * of them must run before OnButtonBuyClick. That method checks the balance, builds the URL with
 * the user's id and token and sends the form through UserController. On success the balances are
 * updated and the wardrobe is reloaded before the popup closes and the source button changes; on
 * error the popup only closes.
 */
using System.Collections.Generic;
using Ralleno.Common;
using Ralleno.Common.Enums;
using Ralleno.Controllers;
using Ralleno.Entities.User;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The closet's purchase popup for a locked makeup look or hair colour: its name, preview and price in credits or
/// coins. Buy pays through the server, reloads the wardrobe and unlocks the look or colour on the button it came from.
/// </summary>
public class CLPurchase : MonoBehaviour
{
    public static CLPurchase Instance { get; private set; }

    public GameObject Background;
    public GameObject PanelPurchase;
    public Text TextName;
    public Text TextPrice;
    public Image ImagePreview;
    public Image ImageCurrency;

    private int _price;
    private Currency _currency;
    private WWWForm _form;
    private string _endpoint;
    private ButtonMakeupItem _makeupSource;
    private UIHairColorPickerButton _hairSource;

    void Awake()
    {
        // A second instance destroys its own game object, so Instance keeps the first one.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    public void BuyMakeUp(string name, int price, Currency currency, Sprite preview, string assetId, int version, ButtonMakeupItem source)
    {
        _form = new WWWForm();
        _form.AddField("makeupAsset", assetId);
        _form.AddField("makeupVersion", version);
        _endpoint = UrlManager.UserBuyMakeup;
        _makeupSource = source;
        // Only one source stays set, because the buy and the success step both take the makeup
        // path whenever _makeupSource is non-null.
        _hairSource = null;
        Show(name, price, currency, preview);
    }

    public void BuyHairColor(string itemName, string colorName, int price, Currency currency, Sprite preview, string itemId, int version, UIHairColorPickerButton source)
    {
        _form = new WWWForm();
        _form.AddField("itemId", itemId);
        _form.AddField("version", version);
        _endpoint = UrlManager.UserBuyHair;
        _makeupSource = null;
        _hairSource = source;
        Show(itemName + " " + colorName, price, currency, preview);
    }

    private void Show(string name, int price, Currency currency, Sprite preview)
    {
        _price = price;
        _currency = currency;
        TextName.text = name;
        TextPrice.text = MWFormatting.ApplyDecimalFormatting(price);
        ImagePreview.sprite = preview;
        // Any currency other than MallCredits shows the coins icon.
        ImageCurrency.sprite = Resources.Load<Sprite>(currency == Currency.MallCredits ? "Sprites/UI/Common/Icons/Credits" : "Sprites/UI/Common/Icons/Coins");
        Background.SetActive(true);
        PanelPurchase.SetActive(true);
    }

    public void OnButtonBuyClick()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);
        // Example: a price of 50 in MallCredits with 30 credits closes the popup, opens the
        // not-enough window and sends nothing. A currency other than these two passes both checks.
        if (_currency == Currency.MallCredits && UserController.Instance.Credits < _price)
        {
            OnButtonCloseClick();
            ModalWindowManager.Instance.OpenNotEnough(GameResourceType.credit);
            return;
        }
        if (_currency == Currency.MallDollars && UserController.Instance.Coins < _price)
        {
            OnButtonCloseClick();
            ModalWindowManager.Instance.OpenNotEnough(GameResourceType.coins);
            return;
        }

        var parameters = new Dictionary<string, string>();
        parameters.Add("userId", Auth.UserId.ToString());
        parameters.Add("apiToken", Auth.AccessToken);
        string url = UrlManager.BuildApiUrl(_endpoint, parameters);

        // The loading animation stays on until OnGetWardrobeSuccess or OnBuyError turns it off.
        TransitionManager.Instance.LoadingAnimation = true;
        if (_makeupSource != null)
            UserController.Instance.BuyMakeup(url, _form, OnBuySuccess, OnBuyError);
        else
            UserController.Instance.BuyHair(url, _form, OnBuySuccess, OnBuyError);
    }

    public void OnButtonCloseClick()
    {
        Background.SetActive(false);
        PanelPurchase.SetActive(false);
    }

    private void OnBuySuccess(Stats stats)
    {
        // A null stats keeps the old balances, and the wardrobe is still reloaded.
        if (stats != null)
        {
            UserController.Instance.Credits = stats.credit;
            UserController.Instance.Coins = stats.coins;
        }
        UserController.Instance.GetUserWithWardrobe(OnGetWardrobeSuccess);
    }

    private void OnGetWardrobeSuccess()
    {
        TransitionManager.Instance.LoadingAnimation = false;
        OnButtonCloseClick();
        // The button the popup was opened from is unlocked, or has its colour applied, only after
        // the wardrobe reload.
        if (_makeupSource != null)
            _makeupSource.Unlock();
        else if (_hairSource != null)
            _hairSource.Apply();
    }

    private void OnBuyError(Ralleno.Entities.Error error)
    {
        // The error is only logged, and the source button stays as it was.
        Debug.Log(error.Message);
        TransitionManager.Instance.LoadingAnimation = false;
        OnButtonCloseClick();
    }
}
