/*
 * Represents one hair-colour swatch whose click action depends on its lock state. Lock shows the
 * lock icon and sends clicks to PreviewAndBuy, which dresses a temporary preview avatar in the
 * last selected hair item at this version. If the item lists a price for that version, it then
 * starts a purchase through CLPurchase. Unlock sends clicks to Apply, and each state change
 * removes all earlier listeners so only one action stays attached.
 */
using UnityEngine;
using UnityEngine.UI;
using Ralleno.Helpers;
using Ralleno.Controllers;
using Ralleno.Common.Enums;

public class UIHairColorPickerButton : MonoBehaviour {

    public string Name;

    [SerializeField]
    private int _version;
    public int Version {
        get {
            return this._version;
        } set {
            this._version = value;
        }
    }

    public GameObject GameObject;
    public Transform Transform;
    public Image Image;
    public Button Button;

    public GameObject LockObject;
    public Transform LockTransform;

    public bool IsLocked;

    #region View

    public void Initialize(string name, RectTransform parent) {
        this.Name = name;
        this.GameObject.name = this.Name;
        this.Transform.SetParent(parent);
        this.Transform.localPosition = Vector3.zero;
        this.Transform.localScale = Vector3.one;
        // The sprite arrives later through the callback; a null result keeps the prefab's image.
        HairColors.Instance.RequestColorSprite(new HairColorRequest(this.Name, OnHairColorSpriteRequestComplete));
    }

    void OnHairColorSpriteRequestComplete(HairColorRequest request) {
        if (request.Sprite != null) {
            this.Image.sprite = request.Sprite;
        }
    }

    /// <summary>
    /// Resets the lock icon's world rotation every frame while locked, so it stays upright as the
    /// rotating picker turns the button.
    /// </summary>
    void Update() {
        if (this.IsLocked) {
            this.LockTransform.eulerAngles = Vector3.zero;
        }
    }
    
    #endregion

    #region Lock Events

    public void Lock() {
        this.IsLocked = true;
        this.Image.color = SpriteHelper.ColorLocked;
        this.LockObject.SetActive(true);
        this.Button.onClick.RemoveAllListeners();
        this.Button.onClick.AddListener(PreviewAndBuy);
    }

    public void Unlock() {
        this.IsLocked = false;
        this.Image.color = SpriteHelper.ColorUnlocked;
        this.LockObject.SetActive(false);
        this.Button.onClick.RemoveAllListeners();
        this.Button.onClick.AddListener(Apply);
    }

    private void PreviewAndBuy() {
        // PREVIEW
        Ralleno.Entities.Catalog.Item item = ClosetUI.Instance.LastSelectedHairItem;
        AvatarDressingController previewDressing = AvatarPreview.Instance.GetTemporaryAvatar();
        previewDressing.PlayerInfoAddMakeUp(item.Id.ToString(), this.Version);
        // Both HAIR and HAIR_BACK get the version so front and back hair show the same colour.
        previewDressing.AVATAR_MAKEUP[((int)AvatarSubBoneType.HAIR).ToString()] = this.Version;
        previewDressing.AVATAR_MAKEUP[((int)AvatarSubBoneType.HAIR_BACK).ToString()] = this.Version;
        previewDressing.ApplyItem(item, null);

        // BUY AND APPLY
        if (!item.HairVersionInfo.ContainsKey(this.Version.ToString())) {
            return;
        }
        Ralleno.Entities.Catalog.HairVersionInfo info = item.HairVersionInfo[this.Version.ToString()];
        if (info == null) {
            return;
        }
        // "Credit" pays in silver; any other type string pays in gold.
        Currency currency = info.Type == "Credit" ? Currency.SILVER : Currency.GOLD;
        CLPurchase.Instance.BuyHairColor(item.Name, this.Name, info.Cost, currency, this.Image.sprite, item.Id.ToString() , this.Version, this);
    }

    public void Apply() {
        // Apply unlocks first, so calling it directly on a locked button also unlocks it.
        this.Unlock();
        ClosetUI.Instance.SetHairColor(this.Version);
    }

    #endregion
}
