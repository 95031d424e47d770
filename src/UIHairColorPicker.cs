/*
 * Keeps a pool of hair-colour buttons, one per catalog asset entry, and shows a per-item subset of
 * them in a rotating picker. Start creates every button hidden. SetColors matches the given
 * ColorPickerItem list to pooled buttons by name, copies each version and lock state, and passes
 * the matches to the picker in list order. Deactivate hides the whole pool and empties the active
 * subset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

using Ralleno.Common.Enums;
using Ralleno.Controllers;
using Ralleno.Entities.Catalog;
using Ralleno.Helpers;


public class UIHairColorPicker : MonoBehaviour {

    [System.Serializable]
    public class ColorPickerItem {
        public int Version;
        public string Name;
        public bool IsLocked;

        /// <summary>
        /// Color Picker Item
        /// </summary>
        /// <param name="_version">Version</param>
        /// <param name="_name">Name</param>
        /// <param name="_isLocked">If is locked?</param>
        public ColorPickerItem(int _version, string _name, bool _isLocked) {
            this.Version = _version;
            this.Name = _name;
            this.IsLocked = _isLocked;
        }
    }

    public UIColorPickerRotation PickerRotation;
    public long ActiveItemID;

    public RectTransform ButtonsParent;
    public GameObject ButtonPrefab;
    public List<UIHairColorPickerButton> Buttons;
    public List<UIHairColorPickerButton> ActiveButtons;

    public static UIHairColorPicker Instance { get; private set; }

    #region Unity

    void Awake() {
        if (Instance != null && Instance != this) {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    void Start() {
        // Both lists are created in Start, so calling SetColors or Deactivate before Start finds
        // them null.
        this.Buttons = new List<UIHairColorPickerButton>();
        this.ActiveButtons = new List<UIHairColorPickerButton>();
        this.InstantiateAllColors();
    }

    #endregion

    #region View

    void InstantiateAllColors() {
        // The count comes from the asset-url list, but each name is read from NAME_104 at the same
        // index.
        int count = GameController.Instance.GetMakeupCatalogValues(MakeupCatalogKey.MOBILE_ASSET_URL_104).Count;
        for (int i = 0; i < count; i++) {
            GameObject buttonObject = Instantiate(this.ButtonPrefab);
            UIHairColorPickerButton uiHairColorPickerButton = buttonObject.GetComponent<UIHairColorPickerButton>();
            uiHairColorPickerButton.Initialize(GameController.Instance.GetMakeupCatalogValue(MakeupCatalogKey.NAME_104, i), this.ButtonsParent);
            uiHairColorPickerButton.GameObject.SetActive(false);
            this.Buttons.Add(uiHairColorPickerButton);
        }
    }

    public void SetColors(List<ColorPickerItem> colors, long id) {
        // refresh
        if (this.ActiveItemID == id) {
            return;
        }
        // The id is stored before the colours are processed, so a second call with the same id but
        // a different list is ignored until the id changes.
        this.ActiveItemID = id;

        // deactivate all buttons
        this.Deactivate();

        // add locked & unlocked version
        if (colors != null) {
            foreach (ColorPickerItem pickerItem in colors) {
                // The first button with a matching name is used; colours with no matching button
                // are dropped. A null list leaves the picker with an empty item list.
                UIHairColorPickerButton uiHairColorPickerButton = this.Buttons.FirstOrDefault(x => x.Name == pickerItem.Name);
                if (uiHairColorPickerButton != null) {
                    uiHairColorPickerButton.Version = pickerItem.Version;
                    // The button stays hidden here; showing it is left to PickerRotation.SetItems.
                    uiHairColorPickerButton.GameObject.SetActive(false);
                    this.ActiveButtons.Add(uiHairColorPickerButton);
                    if (pickerItem.IsLocked) {
                        uiHairColorPickerButton.Lock();
                    } else {
                        uiHairColorPickerButton.Unlock();
                    }
                }
            }
        }
        this.PickerRotation.SetItems(this.ActiveButtons.Select(x => x.GameObject).ToList());
    }

    public void Deactivate() {
        // deactivate all buttons
        this.Buttons.ForEach(x => x.GameObject.SetActive(false));
        this.ActiveButtons.Clear();
    }

    #endregion
}
