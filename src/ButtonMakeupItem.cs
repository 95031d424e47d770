/*
 * Drives one makeup swatch button in the closet: it holds a catalog entry's name, version, prices
 * and preview data, shows the owned count or a lock, and fetches its preview only once it has
 * stayed on screen. ClosetMakeupUI fills the public fields, then calls Unlock or Lock and finally
 * Initialize. Visibility comes from the target graphic's cull-state event, which starts
 * RequestPreview; that either downloads the preview sprite or tints the image with the hex colour.
 * Owned counts live in the user's wardrobe makeup dictionary, keyed first by AssetId and then by
 * the version as a string, and Amount reads and writes that shared store directly. A click
 * previews the makeup on the temporary avatar, then either applies it or opens a purchase request.
 */
using System.Collections;
using Ralleno.Common.Enums;
using Ralleno.Controllers;
using Ralleno.Helpers;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button for a makeup catalog item.
/// </summary>
public class ButtonMakeupItem : MonoBehaviour
{
    /// <summary>
    /// Graphic whose cull state decides IsVisible; OnEnable attaches the listener and OnDisable
    /// removes all listeners.
    /// </summary>
    public Image TargetGraphic;
    public bool IsVisible;
    /// <summary>
    /// Set once a preview request gets past its delay and cleared on disable; while true, cull
    /// changes are ignored, so a button requests at most once per enable.
    /// </summary>
    public bool IsRequestingPreview;

    #region Item definition

    /// <summary>
    /// Used as a string key in the wardrobe makeup dictionary; the panel sets it to the catalog row
    /// index plus one.
    /// </summary>
    public int Version;
    public ItemSubCategory Type;
    public string Name;
    public GameObject GameObject;
    public Text TextName;
    public Image ImagePreview;
    /// <summary>
    /// Set by Unlock and cleared by Lock; decides whether a click applies the makeup or starts a
    /// purchase.
    /// </summary>
    public bool IsAvailable;
    /// <summary>
    /// Prices stay as catalog strings and are parsed only on click; an empty MC price falls back to
    /// the MD price.
    /// </summary>
    public string PriceMc;
    public string PriceMd;
    public GameObject LockObject;
    public Image Preview;
    public GameObject ObjectAmount;
    public Text TextAmount;

    #endregion

    /// <summary>
    /// Serialized copy of the last count read or written through Amount.
    /// </summary>
    [SerializeField]
    private int _amount;

    private string _colorHex;
    private string _previewLink;
    private readonly Vector2 _defaultPivot = new Vector2(0.5f, 0.5f);
    /// <summary>
    /// Fully transparent; ApplyHexColor tints only while the preview still has this exact colour,
    /// so a loaded sprite, drawn white, is never overwritten.
    /// </summary>
    private readonly Color _defaultColor = new Color(0, 0, 0, 0);

    #region Overrided properties

    public string FixedName { get { return FixName(Name); } }

    public string ColorHex
    {
        get { return _colorHex; }
        set {
            // A leading "Ox" is rewritten as "0x", e.g. "OxFF8800" becomes "0xFF8800"; the preview
            // is then made transparent so ApplyHexColor will tint it again.
            if (value.StartsWith("Ox")) _colorHex = value.Replace("Ox", "0x");
            else _colorHex = value;

            ImagePreview.color = _defaultColor;
        }
    }

    public string PreviewLink
    {
        get { return _previewLink; }
        set
        {
            // A new link clears the sprite, which makes RequestPreview download again; assigning
            // the same link keeps the current sprite.
            if (value != _previewLink) ImagePreview.sprite = null;
            _previewLink = value;
        }
    }

    public string AssetId
    {
        get
        {
            // Maps the button type to the sub-bone number as a string; types other than mouth or
            // eyes give "0".
            switch (Type)
            {
                case ItemSubCategory.MAKEUP_MOUTH:
                    return ((int)AvatarSubBoneType.MOUTH).ToString();

                case ItemSubCategory.MAKEUP_EYES:
                    return ((int)AvatarSubBoneType.EYE_COLOR__EYESHADOW__MAKEUP_EYE).ToString();

                default:
                    return 0.ToString();
            }
        }
    }

    public int Amount
    {
        get
        {
            // Two-level lookup, first by AssetId, then by Version as a string; each branch stores
            // the result in _amount before returning it.
            if (UserController.Instance.User.Wardrobe.Makeup.Makeup.TryGetValue(AssetId, out var versions))
            {
                if (versions.TryGetValue(Version.ToString(), out _amount)) return _amount;
                _amount = 0; // if version WASN'T found, the player doesn't own it.
            }
            else _amount = 0; // if asset ID WASN'T found, the player doesn't own it.
            return _amount;
        }
        set
        {
            // Writes only when an entry for AssetId already exists; a new version key is added, an
            // existing one overwritten, and the label refresh then locks the button if the count
            // is 0 or less.
            if (UserController.Instance.User.Wardrobe.Makeup.Makeup.TryGetValue(AssetId, out var versions))
            {
                if (versions.ContainsKey(Version.ToString())) versions[Version.ToString()] = value;
                else versions.Add(Version.ToString(), value);
                UserController.Instance.User.Wardrobe.Makeup.Makeup[AssetId] = versions;
                UpdateAmount();
            }
        }
    }

    #endregion

    private void Start()
    {
        TargetGraphic.Cull(ClosetUI.Instance.ClosetCanvas.pixelRect, false);
    }

    public void Initialize()
    {
        // Must run after Name is set; the GameObject keeps the raw name while the label shows the
        // cleaned-up one.
        GameObject.name = Name;
        TextName.text = FixName(Name);
    }

    /// <summary>
    /// Download callback: a sprite is shown untinted in white; a null result falls back to the hex
    /// colour.
    /// </summary>
    private void OnTextureRequestComplete(Sprite sprite)
    {
        if (sprite != null)
        {
            ImagePreview.sprite = sprite;
            ImagePreview.color = Color.white;
        }
        else
        {
            ApplyHexColor();
        }
    }

    private void ApplyHexColor()
    {
        // Tints only when a hex string exists and the preview is still transparent; locked items
        // keep the hue but take the locked colour's alpha.
        if (string.IsNullOrEmpty(ColorHex)) return;
        if (!ImagePreview.color.Equals(_defaultColor)) return;

        var color = SpriteHelper.HexToColor(ColorHex);
        if (!IsAvailable) color.a = SpriteHelper.ColorLocked.a;
        ImagePreview.color = color;
    }

    /// <summary>
    /// Apply makeup changes
    /// </summary>
    public void ApplyMakeup()
    {
        // Records the version under the sub-bone key on the closet avatar, then reapplies the
        // matching avatar part so the change shows; other types do nothing.
        switch (Type)
        {
            case ItemSubCategory.MAKEUP_MOUTH:

                ClosetUI.Instance.AvatarDressing.PlayerInfoAddMakeUp(((int)AvatarSubBoneType.MOUTH).ToString(), Version);
                ClosetUI.Instance.AvatarDressing.ApplyItem(ClosetUI.Instance.AvatarDressing.AVATAR_ITEMS[(int)ItemSubCategory.MOUTH], null);

                break;

            case ItemSubCategory.MAKEUP_EYES:

                ClosetUI.Instance.AvatarDressing.PlayerInfoAddMakeUp(((int)AvatarSubBoneType.EYE_COLOR__EYESHADOW__MAKEUP_EYE).ToString(), Version);
                ClosetUI.Instance.AvatarDressing.ApplyItem(ClosetUI.Instance.AvatarDressing.AVATAR_ITEMS[(int)ItemSubCategory.EYES], null);

                break;
        }
    }

    /// <summary>
    /// Load makeup preview in Avatar preview
    /// </summary>
    public void LoadMakeupPreview()
    {
        // Same steps as ApplyMakeup but on the temporary preview avatar, while still taking the
        // avatar part from the closet avatar's item list.
        var avatarDressing = global::AvatarPreview.Instance.GetTemporaryAvatar();

        switch (Type)
        {
            case ItemSubCategory.MAKEUP_MOUTH:

                avatarDressing.PlayerInfoAddMakeUp(((int)AvatarSubBoneType.MOUTH).ToString(), Version);
                avatarDressing.ApplyItem(ClosetUI.Instance.AvatarDressing.AVATAR_ITEMS[(int)ItemSubCategory.MOUTH], null);

                break;

            case ItemSubCategory.MAKEUP_EYES:

                avatarDressing.PlayerInfoAddMakeUp(((int)AvatarSubBoneType.EYE_COLOR__EYESHADOW__MAKEUP_EYE).ToString(), Version);
                avatarDressing.ApplyItem(ClosetUI.Instance.AvatarDressing.AVATAR_ITEMS[(int)ItemSubCategory.EYES], null);

                break;
        }
    }

    /// <summary>
    /// When a makeup item is clicked, and it's available, change avatar makeup, otherwise request purchase popup.
    /// </summary>
    public void OnClick()
    {
        // Apply preview
        LoadMakeupPreview();
        // Owned items go to the apply controller; otherwise a price and currency are picked for
        // the purchase request.
        if (IsAvailable) CLApplyMakeup.Instance.ApplyMakeup(this);
        else
        {
	        var price = 0;
	        var currency = Currency.None;

            // The MC price wins when both are set, and with neither the request carries price 0
            // and Currency.None; e.g. PriceMc "" and PriceMd "25" give 25 in MallDollars.
            if (!string.IsNullOrEmpty(PriceMc))
            {
	            price = int.Parse(PriceMc);
	            currency = Currency.MallCredits;
            }
	        else if (!string.IsNullOrEmpty(PriceMd))
            {
	            price = int.Parse(PriceMd);
	            currency = Currency.MallDollars;
            }

            CLPurchase.Instance.BuyMakeUp(FixName(Name), price, currency, ImagePreview.sprite, AssetId, Version, this);
        }
    }

    private string FixName(string makeupName)
    {
        // "MAKEUP_RED_ROSE" becomes "RED ROSE"; a name with no underscore such as "Color Coral"
        // loses "Color " and becomes "CORAL".
        if (makeupName.Contains("_")) return makeupName.Replace("MAKEUP_", string.Empty).Replace("_", " ");
        else return makeupName.Replace("Color ", string.Empty).ToUpper();
    }


    /// <summary>
    /// Marks the item unowned, dims the preview, shows the lock, moves the button under the
    /// unavailable parent and hides the count.
    /// </summary>
    public void Lock()
    {
        IsAvailable = false;
        Preview.color = SpriteHelper.ColorLocked;
        LockObject.SetActive(true);
        GetComponent<RectTransform>().SetParent(ClosetMakeupUI.Instance.ParentUnavailable);
        ObjectAmount.SetActive(false);
    }

    /// <summary>
    /// Reverse of Lock, moving the button under the purchased parent; UpdateAmount runs before the
    /// count is shown and calls Lock if the wardrobe holds 0 or less.
    /// </summary>
    public void Unlock()
    {
        IsAvailable = true;
        Preview.color = SpriteHelper.ColorUnlocked;
        LockObject.SetActive(false);
        transform.SetParent(ClosetMakeupUI.Instance.ParentPurchased);
        UpdateAmount();
        ObjectAmount.SetActive(true);
    }

    private void UpdateAmount()
    {
        // Shows e.g. "x3"; Amount is read from the wardrobe again for the lock check.
        TextAmount.text = $"x{Amount}";
        if (Amount <= 0) Lock();
    }

    private void OnEnable()
    {
        // Paired with OnDisable, which also clears IsRequestingPreview so the next enable can
        // request again.
        TargetGraphic.onCullStateChanged.AddListener(OnCullStateChanged);
    }

    private void OnDisable()
    {
        IsRequestingPreview = false;
        TargetGraphic.onCullStateChanged.RemoveAllListeners();
    }

    private void OnCullStateChanged(bool state)
    {
        if (IsRequestingPreview) return;

        // state is true when culled, so IsVisible is its inverse; the coroutine starts only on an
        // object active in the hierarchy, because Unity cannot start coroutines on inactive
        // objects.
        IsVisible = !state;
        if (IsVisible && GameObject.activeInHierarchy) StartCoroutine(RequestPreview());
    }

    public IEnumerator RequestPreview()
    {
        // Proceeds only if still visible after half a second, so items scrolled past quickly make
        // no request.
        yield return new WaitForSeconds(0.5f);

        if (IsVisible)
        {
            IsRequestingPreview = true;

            yield return null;

            // Downloads only when a link exists and no sprite is loaded yet; otherwise it falls
            // back to the hex tint.
            if (!string.IsNullOrEmpty(_previewLink) && ImagePreview.sprite == null)
            {
                TextureLoader.Instance.Download(UrlManager.BuildCdnUrl(PreviewLink), OnTextureRequestComplete, _defaultPivot);
            }
            else if (!string.IsNullOrEmpty(ColorHex)) ApplyHexColor();
        }
    }
}
