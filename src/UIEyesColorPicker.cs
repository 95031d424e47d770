/*
 * Builds one colour button for each eye colour in the makeup catalog and hands the buttons to a
 * rotating picker. Start creates the buttons once, and each click passes its 1-based catalog
 * position to ClosetUI.SetEyesColor. SetColors refreshes the picker only when the item id changes,
 * while ForceSetColors always refreshes it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ralleno.Controllers;
using Ralleno.Common.Enums;
using Ralleno.Helpers;

public class UIEyesColorPicker : MonoBehaviour {

    public UIColorPickerRotation PickerRotation;
    public long ActiveItemID;

    public RectTransform ButtonsParent;
    public GameObject ButtonPrefab;
    public List<GameObject> Buttons = new List<GameObject>();

    public static UIEyesColorPicker Instance { get; private set; }

    #region Unity

    void Awake() {
        if (Instance != null && Instance != this) {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    void Start() {
        this.InstantiateAllColors();
    }

    #endregion

    #region View

    void InstantiateAllColors() {
        // Buttons are created only when the list is empty, so any buttons already assigned in the
        // inspector stop creation.
        if (this.Buttons.Count == 0) {
            // GET ALL EYE COLORS FROM THE CATALOG
            int count = GameController.Instance.GetMakeupCatalogValues(MakeupCatalogKey.HEX_COLOR_103).Count;
            for (int i = 0; i < count; i++) {
                // Copied on every pass so each listener keeps its own 1-based value, e.g. catalog
                // entry 0 sets eye colour 1. Entries with an empty hex are skipped but still use
                // up their index, so later buttons keep their catalog position.
                int index = i + 1;
                string hex = GameController.Instance.GetMakeupCatalogValue(MakeupCatalogKey.HEX_COLOR_103, i);
                if (!string.IsNullOrEmpty(hex)) {
                    // INSTANTIATE GAME OBJECT
                    GameObject buttonObject = Instantiate(this.ButtonPrefab);
                    RectTransform rectTransform = buttonObject.GetComponent<RectTransform>();
                    Button button = buttonObject.GetComponent<Button>();
                    Image image = buttonObject.GetComponent<Image>();
                    rectTransform.SetParent(this.ButtonsParent);
                    // Reset after reparenting so the button sits at the parent's origin at unit
                    // scale.
                    rectTransform.anchoredPosition = Vector3.zero;
                    rectTransform.localScale = Vector3.one;
                    image.color = SpriteHelper.HexToColor(hex);
                    button.onClick.AddListener(() => { ClosetUI.Instance.SetEyesColor(index); });
                    this.Buttons.Add(buttonObject);
                }
            }
        }
    }

    public void SetColors(long id) {
        // A repeat of the last id leaves the picker untouched.
        if (this.ActiveItemID != id) {
            this.ActiveItemID = id;
            this.PickerRotation.SetItems(this.Buttons);
            return;
        }
    }

    public void ForceSetColors() {
        this.PickerRotation.SetItems(this.Buttons);
    }

    #endregion
}
