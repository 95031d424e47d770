/*
 * Drives a confirmation dialog for putting a makeup item on the avatar and posts the change to the
 * server. ApplyMakeup fills the dialog from a ButtonMakeupItem and stores that item. The apply
 * button then sends a form through UserController.SaveAvatar, and the success or error callback
 * closes the dialog and turns off the loading animation. RestoreDefaultMakeup skips the dialog and
 * posts with no item, so only its type argument and the default version 1 decide what is sent.
 */
using UnityEngine;
using UnityEngine.UI;

using Ralleno.Controllers;
using Ralleno.Common.Enums;
using Ralleno.Entities;
using Ralleno.Helpers;
using Ralleno.Managers;

public class CLApplyMakeup : MonoBehaviour {

    public GameObject Background;
    public GameObject PanelApplyMakeup;
    public GameObject PanelError;

    public Text TextError;

    public Image ImageIcon;
    public Text TextMakeupName;

    public ButtonMakeupItem MakeupItem;

    public string AssetId;
    public int Version;

    public static CLApplyMakeup Instance { get; private set; }

    #region Unity

    /// <summary>
    /// Keeps a single instance: a later copy destroys its own GameObject, so Instance stays on the
    /// first one that woke.
    /// </summary>
    void Awake() {
        if (Instance != null && Instance != this) {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    #endregion

    #region View

    public void ApplyMakeup(ButtonMakeupItem makeupItem) {
        this.MakeupItem = makeupItem;
        this.Background.SetActive(true);

        this.AssetId = makeupItem.AssetId;
        this.Version = makeupItem.Version;

        this.TextMakeupName.text = makeupItem.FixedName;
        // A preview sprite wins and the icon is tinted white so the sprite shows uncoloured;
        // otherwise a hex colour only tints the current icon. If neither is set, the icon keeps
        // the sprite and colour left by the previous item.
        if (makeupItem.ImagePreview.sprite != null) {
            ImageIcon.sprite = makeupItem.ImagePreview.sprite;
            ImageIcon.color = Color.white;
        } else if (!string.IsNullOrEmpty(makeupItem.ColorHex)) {
            ImageIcon.color = SpriteHelper.HexToColor(makeupItem.ColorHex);
        }
        
        this.PanelApplyMakeup.SetActive(true);
    }

    public void OnButtonCloseClick() {
        this.Background.SetActive(false);
        this.PanelApplyMakeup.SetActive(false);
    }

    public void OnButtonApplyClick() {
        this.ApplyMakeupRequest(this.MakeupItem);
    }

    public void RestoreDefaultMakeup(ItemSubCategory type) {
        // With MakeupItem cleared, the success callback neither applies nor decrements any item.
        this.MakeupItem = null;
        this.ApplyMakeupRequest(this.MakeupItem, type);
    }

    #endregion

    #region Model

    private void ApplyMakeupRequest(ButtonMakeupItem makeupButton, ItemSubCategory type = ItemSubCategory.MAKEUP_MOUTH, int version = 1) {
        TransitionManager.Instance.LoadingAnimation = true;
        // Get values from makeup button if present
        type = makeupButton ? makeupButton.Type : type;
        version = makeupButton ? makeupButton.Version : version;
        // Build http form depending on the type
        WWWForm form = new WWWForm();
        // Any type other than these two cases adds no fields, so an empty form is posted.
        switch (type) {
            case ItemSubCategory.MAKEUP_MOUTH:
                form.AddField("makeupAsset", ((int)AvatarSubBoneType.MOUTH).ToString());
                form.AddField("makeupVersion", version.ToString());
                break;
            case ItemSubCategory.MAKEUP_EYES:
                form.AddField("makeupAsset", ((int)AvatarSubBoneType.EYE_COLOR__EYESHADOW__MAKEUP_EYE).ToString());
                form.AddField("makeupVersion", version.ToString());
                break;
        }
        // Post method
        UserController.Instance.SaveAvatar(form, this.OnPostAvatarSuccess, this.OnPostAvatarError);
    }

    void OnPostAvatarSuccess() {
        // The amount drops only after the server accepts, and the reference is cleared so a later
        // success cannot consume it again.
        if (this.MakeupItem != null) {
            this.MakeupItem.ApplyMakeup();
            this.MakeupItem.Amount--;
            this.MakeupItem = null;
        }
        this.Background.SetActive(false);
        this.PanelApplyMakeup.SetActive(false);
        TransitionManager.Instance.LoadingAnimation = false;
    }

    /// <summary>
    /// Background stays active so the error panel shows over it, and MakeupItem is kept.
    /// </summary>
    void OnPostAvatarError(global::Ralleno.Entities.Error error) {
        this.TextError.text = error.Message;
        this.PanelError.SetActive(true);
        this.PanelApplyMakeup.SetActive(false);
        TransitionManager.Instance.LoadingAnimation = false;
    }

    #endregion
}
