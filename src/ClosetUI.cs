/*
 * Drives a dress-up closet screen. The single live instance builds main-category buttons, then
 * subcategory buttons, then fills a recycling vertical scroll list with the item ids the player
 * owns in the chosen subcategory. When a recycled cell's index changes, it is bound to a catalog
 * item, gets a click handler and starts an asset bundle download; the download's callback sets the
 * preview sprite only if the cell still shows that item. Clicking an item applies it to the avatar
 * through the dressing controller, with extra bookkeeping for hair and eye versions and colors.
 * Panels are shown and hidden by coroutines that fade canvas groups and slide the save button.
 */
using Ralleno.Entities.Catalog;
using Ralleno.Managers;
using Ralleno.Common.Enums;
using Ralleno.Controllers;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ClosetUI : MonoBehaviour
{
    // Scene value
    public static ClosetUI Instance { get; private set; }
    public Canvas ClosetCanvas;
    public RectTransform Content;

    // Category buttons
    public CanvasGroup CanvasGroupCategories;
    public CanvasGroup CanvasGroupSubCategories;
	public CanvasGroup CanvasGroupItems;
	public CanvasGroup CanvasGroupItemsMakeUp;
    public RectTransform RTCategoriesParent;
    public RectTransform RTSubcategoriesParent;
    public GameObject ButtonCategoryPrefab;
    public GameObject ButtonSubCategoryPrefab;
    public AvatarAnimationsController AvatarAnimations;
	public AvatarDressingController AvatarDressing;
    public CanvasGroup CanvasGroupButtonUndressAll;
    public CanvasGroup CanvasGroupButtonUndressSelected;
    public UIColorPickerRotation ColorPicker;
    public CanvasGroup CanvasGroupColorPicker;
    public LoopVerticalScrollRect LoopScrollRect;
    public GameObject EyesColorPicker;
    /// <summary>
    /// Kept up to date by OnAvatarDressUpFinished and OnItemButtonClick; SetEyesColor reapplies
    /// this item after changing the eye color value.
    /// </summary>
    public Item LastSelectedEyesItem;
    public GameObject HairColorPicker;
    public Item LastSelectedHairItem;
    /// <summary>
    /// The button's GameObject name is its subcategory id as a string; OnButtonSubCategoryClick
    /// parses that name back to restore the inactive icon.
    /// </summary>
    public Button ActiveSubCategoryButton;
    public UIScrollRectContentAligner SubCategoryScrollRectAligner;
    public RectTransform ButtonSave;
    /// <summary>
    /// The off and on positions are the two targets MoveSaveButton slides ButtonSave toward.
    /// </summary>
    public Vector2 ButtonSaveItemsOffPosition;
    public Vector2 ButtonSaveItemsOnPosition;
    public CanvasGroup CanvasGroupPopUpCreateDog;

    public GameObject SnapshotCameraObject;
    public GameObject SnapshotCanvasObject;
    public ClosetItemsExpander ItemsExpander;

    public enum ClosetButton
    {
        Category,
        SubCategory,
        Item
    }

    [SerializeField]
    private int _selectedSubCategoryId;

    /// <summary>
    /// Set by the color setters so that OnItemButtonClick reapplies an item that is already
    /// dressed; it is cleared right after that check.
    /// </summary>
    private bool _applyAlredyActiveItem = false;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;

		AssetBundleManager.CleanGlobalWaiting ();
    }

    private void OnEnable()
    {
        // Subscribes here and unsubscribes in OnDisable, so a disabled closet stops reacting to
        // dress-up completion.
        AvatarDressing.OnDressUpFinished.AddListener(OnAvatarDressUpFinished);
    }

    private void OnDisable()
    {
        AvatarDressing.OnDressUpFinished.RemoveListener(OnAvatarDressUpFinished);
    }

    // Use this for initialization
    void Start ()
    {
        // In tutorial mode the parent of the expand button is hidden, which removes the whole
        // expand control.
        if (UserController.Instance.Tutorial)
            ItemsExpander.ButtonExpand.parent.gameObject.SetActive(false);

        AvatarDressing.DressUpAvatar(UserController.Instance.User.Avatar);

        ButtonUndressSelectedSetState(false);
        LoopVerticalScrollRect scrollRect = LoopScrollRect.GetComponent<LoopVerticalScrollRect>();
        // Cells created after this point get OnItemIndexChangedAction wired in through
        // OnItemCellCreated.
        scrollRect.OnCellCreatedAction = OnItemCellCreated;
        // The items panel starts transparent, so the first ItemsSetState(true) fades it in from 0.
        CanvasGroupItems.alpha = 0;
    }

    void OnDestroy()
    {
        // The loader is checked for null because it may already be gone during teardown.
        if (AssetBundleLoader.Instance != null)
            AssetBundleLoader.Instance.StopAllDownloading();
        AssetBundleManager.ForceClean();
    }

    /// <summary>
    /// Callback for the preview downloads started in OnItemIndexChangedAction. Each null guard logs
    /// a message and returns without touching the cell.
    /// </summary>
    private void OnAssetBundleDowloaded(AssetBundleKeeper keeper)
    {
        if (keeper == null)
        {
            Debug.Log("ClosetUI.OnAssetBundleDowloaded keeper is null, possible NullReferenceException");
            return;
        }

        if (keeper.GameObject == null)
        {
            Debug.Log("ClosetUI.OnAssetBundleDowloaded keeper.GameObject is null, possible NullReferenceException");
            return;
        }

        if (keeper.AssetsIds == null)
        {
            Debug.Log("ClosetUI.OnAssetBundleDowloaded keeper.AssetsIds is null, possible NullReferenceException");
            return;
        }

        if (keeper.Assets == null)
        {
            Debug.Log("ClosetUI.OnAssetBundleDowloaded keeper.Assets is null, possible NullReferenceException");
            return;
        }

        if (!keeper.GameObject.activeSelf)
            return;

        ButtonClosetItem buttonClosetItem = keeper.GameObject.GetComponent<ButtonClosetItem>();

        // Cells are recycled. keeper.Id is the item id captured when the download started. For
        // example, if a cell showed item 10 and was rebound to item 42 before bundle 10 arrived,
        // the ids differ and the late sprite is dropped.
        if (buttonClosetItem.Item.Id != keeper.Id)
            return;

        buttonClosetItem.IsLoading = true;
        // Only the first asset id is used, which matches the one-element id list built in
        // OnItemIndexChangedAction.
        string assetId = keeper.AssetsIds.FirstOrDefault();
        Sprite sprite = new Sprite();

        buttonClosetItem.IsLoading = false;
        // When there is no asset id, the lookup is skipped and the newly constructed sprite is
        // passed on. When the id is missing from Assets, the cell's sprite is left unchanged.
        if (assetId != null && !keeper.Assets.TryGetValue(assetId, out sprite))
        {
            return;
        }

        buttonClosetItem.SetSprite(sprite);
    }


    private void OnItemCellCreated(GameObject cell)
    {
        ButtonClosetItem buttonClosetItem = cell.GetComponent<ButtonClosetItem>();
        buttonClosetItem.OnIndexChangedAction = OnItemIndexChangedAction;
    }

    public List<long> Items;

    /// <summary>
    /// Runs whenever a recycled cell gets a new index. bci.ItemIndex indexes into Items, so Items
    /// must already match the scroll rect's totalCount.
    /// </summary>
    private void OnItemIndexChangedAction(GameObject cell)
	{


        if (Items == null || Items.Count == 0)
            return;

        ButtonClosetItem bci = cell.GetComponent<ButtonClosetItem>();
        long itemId = Items[bci.ItemIndex];
        Item item = CatalogController.Instance.GetItemWithAssets(itemId);
        // Takes the second Image found under the cell, by hierarchy order, and makes sure it is
        // visible before the item lookup.
        Image buttonImage = cell.GetComponentsInChildren<Image>()[1];
        buttonImage.gameObject.SetActive(true);


        // If the catalog has no such item, the cell keeps its previous item, handler and badges.
        if (item == null)
            return;

		// Only an asset whose DisplayType equals the ST enum name triggers a preview download.
		Asset asset = item.Assets.FirstOrDefault(x => x.DisplayType == ItemDisplayType.ST.ToString());

		bci.Item = item;
        bci.IsLoading = true;
        
        if (asset != null)
        {
            string url = UrlManager.BuildAssetBundleUrl(item.Id, AssetBundleType.Preview);
            List<string> assetsIds = new List<string> { asset.Id.ToString() };
            AssetBundleKeeper keeper = new AssetBundleKeeper(item.Id, url, 1, assetsIds, OnAssetBundleDowloaded, cell);

            AssetBundleLoader.Instance.Download(keeper);
		}
		
        bci.ItemName.text = item.Name.ToUpper();
        Button cellBtn = cell.GetComponent<Button>();
        // Cells are reused, so old listeners must be removed. Otherwise one click would apply
        // every item the cell had ever shown.
        cellBtn.onClick.RemoveAllListeners();
        UnityEngine.Events.UnityAction action = new UnityEngine.Events.UnityAction(() => OnItemButtonClick(bci));
        cellBtn.onClick.AddListener(action);
		bci.ImageVIPItem.SetActive(false);
		bci.ImagePremiumItem.SetActive(false);
        // VIP flags are checked first. The premium badge shows only for non-VIP items with a
        // nonzero credit cost.
        if (item.IsVip || item.IsVipCollection || item.IsVipGift || item.IsVipStore)
        {
            bci.ImageVIPItem.SetActive(true);
        }
        else if (item.CostInCredits != 0)
        {
            bci.ImagePremiumItem.SetActive(true);
        }
	}

    /// <summary>
    /// After any dress-up completes, reads the dressed hair and eye items from AVATAR_ITEMS, which
    /// is keyed by the subcategory's int value, so later color changes target them.
    /// </summary>
    private void OnAvatarDressUpFinished()
    {
        if (AvatarDressing.AVATAR_ITEMS.ContainsKey((int)ItemSubCategory.HAIR))
            LastSelectedHairItem = AvatarDressing.AVATAR_ITEMS[(int)ItemSubCategory.HAIR];
        if (AvatarDressing.AVATAR_ITEMS.ContainsKey((int)ItemSubCategory.EYES))
            LastSelectedEyesItem = AvatarDressing.AVATAR_ITEMS[(int)ItemSubCategory.EYES];
    }

    public void RenderCreateMainCategory()
    {
        CreateMainCategoryButton(ItemMainCategory.CLOTHES);
        CreateMainCategoryButton(ItemMainCategory.JEWELRY);
        CreateMainCategoryButton(ItemMainCategory.CHARACTER);
        CreateMainCategoryButton(ItemMainCategory.MAKEUP);
    }

    private void CreateMainCategoryButton(ItemMainCategory category)
    {
        // The enum's int value is passed as a string and parsed back to the enum in
        // OnButtonCategoryClick.
        string categoryId = ((int)category).ToString();
        CreateButton(
            ClosetButton.Category,
            RTCategoriesParent,
            "Category: " + category,
            category.ToString(),
            () => OnButtonCategoryClick(categoryId)
            );
    }

    public void OnSnapShotClick()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);
		ItemsExpander.CollapseItems();
    }

    public void OnButtonUndressClick()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.RemoveClothesSound);
        AvatarDressing.Undress();
        ItemsExpander.CollapseItems();
    }

    public void OnButtonUndressSelectedClick()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.RemoveClothesSound);
        ItemsExpander.CollapseItems();
        ItemSubCategory itemSubcategory = (ItemSubCategory)_selectedSubCategoryId;
        // A selection of 0 and the base body subcategories listed here are never removed by this
        // button.
        if (_selectedSubCategoryId == 0 ||
            itemSubcategory == ItemSubCategory.SKIN ||
            itemSubcategory == ItemSubCategory.MOUTH ||
            itemSubcategory == ItemSubCategory.HAIR ||
            itemSubcategory == ItemSubCategory.EYES ||
			itemSubcategory == ItemSubCategory.WIG)
            return;

        // Makeup subcategories also get the default makeup restored before the undress call.
        if (itemSubcategory == ItemSubCategory.MAKEUP_EYES || itemSubcategory == ItemSubCategory.MAKEUP_MOUTH)
        {
            CLApplyMakeup.Instance.RestoreDefaultMakeup(itemSubcategory);
        }

        AvatarDressing.UndressSelected(itemSubcategory);
    }

    public void SetEyesColor(int color)
    {
        // Acts only when the color differs from the stored EYE_WHITE_COLORED value and an eyes
        // item is known. It then writes the new value and reapplies that item, with the flag set
        // so the already-dressed check is bypassed.
        if (color != AvatarDressing.PlayerInfoGetMakeUpVersion(((int)AvatarSubBoneType.EYE_WHITE_COLORED).ToString()) && LastSelectedEyesItem != null)
        {
            _applyAlredyActiveItem = true;
            AvatarDressing.AVATAR_MAKEUP[((int)AvatarSubBoneType.EYE_WHITE_COLORED).ToString()] = color;
            OnItemButtonClick(LastSelectedEyesItem);
        }
    }

    public void SetHairColor(int color)
    {
        // Unlike eyes, there is no same-color check. The color is stored under the item id and
        // under both HAIR and HAIR_BACK, so the front and back parts share it.
        if (LastSelectedHairItem != null)
        {
            _applyAlredyActiveItem = true;
            AvatarDressing.PlayerInfoAddMakeUp(LastSelectedHairItem.Id.ToString(), color);
            AvatarDressing.AVATAR_MAKEUP[((int)AvatarSubBoneType.HAIR).ToString()] = color;
            AvatarDressing.AVATAR_MAKEUP[((int)AvatarSubBoneType.HAIR_BACK).ToString()] = color;
            OnItemButtonClick(LastSelectedHairItem);
        }
    }

    public void OnButtonCategoryClick(string categoryId)
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

        // Clears the previous subcategory buttons. Destroy is deferred to the end of the frame, so
        // iterating by index over childCount stays valid.
        for (int i = 0; i < RTSubcategoriesParent.childCount; i++)
            Destroy(RTSubcategoriesParent.GetChild(i).gameObject);

        List<int> subCategories = ClosetData.Instance.SelectedCategories[(ItemMainCategory)int.Parse(categoryId)];

        foreach (int id in subCategories)
        {
            // Each lambda captures its own copy of the id for its button.
            int idCopy = id;

            CreateButton(
                ClosetButton.SubCategory,
                RTSubcategoriesParent,
                id.ToString(),
                MWCategories.StringIdToSubCategoryName(id),
                () => OnButtonSubCategoryClick(idCopy));
        }

        CategoriesSetState(false);
        SubCategoriesSetState(true);

        SubCategoryScrollRectAligner.Realign();
    }

    public void OnButtonSubCategoryClick(int subCategoryId)
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

        _selectedSubCategoryId = subCategoryId;

        // Puts the previously active button back to its normal icon, using the subcategory id
        // parsed from its name.
        if (ActiveSubCategoryButton != null)
        {
            Image imgComp = (Image)ActiveSubCategoryButton.targetGraphic;
            ApplySubCategoryIcon(imgComp, ((ItemSubCategory)int.Parse(ActiveSubCategoryButton.name)).ToString(), false);
        }

        // Finds the new button by name and switches it to the " ACTIVE" icon variant.
        for (int i = 0; i < RTSubcategoriesParent.childCount; i++)
        {
            RectTransform rt = (RectTransform)RTSubcategoriesParent.GetChild(i);
            if (rt.name == subCategoryId.ToString())
            {
                ActiveSubCategoryButton = rt.GetComponent<Button>();
                Image imgComp = (Image)ActiveSubCategoryButton.targetGraphic;
                ApplySubCategoryIcon(imgComp, ((ItemSubCategory)subCategoryId).ToString(), true);
                break;
            }
        }

        MemoryManager.Instance.FreeMemory();

        ItemSubCategory itemSubCategory = MWCategories.StringIdToSubCategory(subCategoryId);

        // Eyes and hair show their own color picker and hide undress-all; every other subcategory
        // hides the picker.
        if (itemSubCategory == ItemSubCategory.EYES)
        {
            EyesColorPicker.SetActive(true);
            HairColorPicker.SetActive(false);
            ColorPickerSetState(true);
            ButtonUndressAllSetState(false);
            // Resetting ActiveItemID to 0 means a later InitializeHairVersions call on the same
            // item is not short-circuited.
            UIEyesColorPicker.Instance.ActiveItemID = 0;

            AvatarDressing.ApplyItem(LastSelectedEyesItem);
        }
        else if (itemSubCategory == ItemSubCategory.HAIR)
        {
            EyesColorPicker.SetActive(false);
            HairColorPicker.SetActive(true);

            ColorPickerSetState(true);
            ButtonUndressAllSetState(false);

            UIHairColorPicker.Instance.ActiveItemID = 0;

            // ActiveItemID was just set to 0, so InitializeHairVersions rebuilds the hair picker
            // even for the item it showed before.
            InitializeHairVersions(LastSelectedHairItem.Id);
        }
        else
        {
            ColorPickerSetState(false);
            ButtonUndressAllSetState(true);
        }

        // The undress-selected button is hidden for these four subcategories; WIG is instead
        // blocked inside the click handler.
        switch (itemSubCategory)
        {
            case ItemSubCategory.HAIR:
            case ItemSubCategory.EYES:
            case ItemSubCategory.MOUTH:
            case ItemSubCategory.SKIN:
                ButtonUndressSelectedSetState(false);
                break;

            default:
                ButtonUndressSelectedSetState(true);
                break;
        }

        // The makeup subcategories use the separate makeup panel instead of the scroll list.
        if (_selectedSubCategoryId == (int)ItemSubCategory.MAKEUP_MOUTH || _selectedSubCategoryId == (int)ItemSubCategory.MAKEUP_EYES)
        {
            ClosetMakeupUI.Instance.Show((ItemSubCategory)_selectedSubCategoryId);
            ItemsMakeUpSetState(true);
        }
        else
        {
            List<long> itemsBySubCat = CatalogController.Instance.GetIdsByCategory(subCategoryId);

			if (_selectedSubCategoryId == (int)ItemSubCategory.SKIN)
			{
                // Intersect keeps the catalog order and drops duplicates, and non-skin lists are
                // reversed. For example, catalog [3,5,8] with owned {5,8,9} gives [5,8] for skin
                // and [8,5] otherwise.
                Items = itemsBySubCat.Intersect(ClosetData.Instance.Items).ToList();
			}
			else
			{
                Items = itemsBySubCat.Intersect(ClosetData.Instance.Items).Reverse().ToList();
			}

			LoopVerticalScrollRect scrollRect = LoopScrollRect.GetComponent<LoopVerticalScrollRect>();
			// totalCount must be set before RefillCells, which rebinds the cells and triggers
			// OnItemIndexChangedAction for each one.
			scrollRect.totalCount = Items.Count;
            scrollRect.RefillCells();
            ItemsSetState(true);
            StopCoroutine("CreateSubCategoryButtons");
        }
    }

    /// <summary>
    /// Waits one frame so the layout sizes are up to date, then moves the content to minus half its
    /// height. For example, a height of 400 gives y = -200.
    /// </summary>
    private System.Collections.IEnumerator FixItemsContentPosition(RectTransform rt)
    {
        yield return null;
        Vector2 anchoredItemsPosition = rt.anchoredPosition;
        anchoredItemsPosition.y = -rt.sizeDelta.y / 2;
        rt.anchoredPosition = anchoredItemsPosition;
    }

    public void OnItemButtonClick(ButtonClosetItem closetItem)
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.PutOnClothesSound);
        OnItemButtonClick(closetItem.Item, closetItem);
    }

    /// <summary>
    /// The shared apply path for item cells and for the color setters.
    /// </summary>
    public void OnItemButtonClick(Item item, ButtonClosetItem closetItem = null)
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.PutOnClothesSound);
        ItemsExpander.CollapseItems();

        // Re-clicking a dressed item does nothing unless a color setter asked for a reapply.
        if (!_applyAlredyActiveItem && AvatarDressing.IsItemDressed(item))
        {
            Debug.Log("This item is already dressed");
            return;
        }
        _applyAlredyActiveItem = false;

        switch (item.Category)
        {
            case (int)ItemSubCategory.EYES:
                LastSelectedEyesItem = item;
                break;
            case (int)ItemSubCategory.HAIR:
                // When the hair item changes, the first owned version from InitializeHairVersions
                // becomes its stored version for the item and for both hair bones.
                if (LastSelectedHairItem.Id != item.Id)
                {
                    int version = InitializeHairVersions(item.Id);
                    AvatarDressing.PlayerInfoAddMakeUp(item.Id.ToString(), version);
                    AvatarDressing.AVATAR_MAKEUP[((int)AvatarSubBoneType.HAIR).ToString()] = version;
                    AvatarDressing.AVATAR_MAKEUP[((int)AvatarSubBoneType.HAIR_BACK).ToString()] = version;
                }
                LastSelectedHairItem = item;
                break;
        }

        // Marks the avatar as changed since the last save.
        AvatarDressing.DressingChangesSaved = false;

        if (closetItem != null)
            AvatarDressing.ApplyItem(closetItem.Item);
        else
            AvatarDressing.ApplyItem(item);

        AvatarAnimations.NewPose();
    }

    /// <summary>
    /// Builds one picker entry per version in item.HairVersionInfo. A version counts as owned if it
    /// costs 0 or is listed in the user's wardrobe makeup for this item id. Returns the first owned
    /// version in enumeration order. For example, versions 2 (cost 0) and 3 (cost 5, not owned)
    /// return 2. Returns 0 if none are owned, if there is no picker, or if the picker already shows
    /// this item.
    /// </summary>
    private int InitializeHairVersions(long itemId)
    {
        List<UIHairColorPicker.ColorPickerItem> colors = new List<UIHairColorPicker.ColorPickerItem>();

        int version = 0;

        if (UIHairColorPicker.Instance == null || UIHairColorPicker.Instance.ActiveItemID == itemId)
            return version;

        Item item = CatalogController.Instance.GetItem(itemId);

        foreach (KeyValuePair<string, HairVersionInfo> dict in item.HairVersionInfo)
        {
            HairVersionInfo hairVersionInfo = dict.Value;

            bool hasHairVersionInInventory = hairVersionInfo.Cost == 0;

            if (UserController.Instance.User.Wardrobe.Makeup.ItemMakeup.ContainsKey(itemId.ToString()))
            {
                List<int> itemHairs = UserController.Instance.User.Wardrobe.Makeup.ItemMakeup[itemId.ToString()].ToList();

                if (itemHairs.Contains(hairVersionInfo.Version))
                    hasHairVersionInInventory = true;
            }

            if (version == 0 && hasHairVersionInInventory)
                version = hairVersionInfo.Version;

            // The third argument is true when the version is not owned.
            colors.Add(new UIHairColorPicker.ColorPickerItem(hairVersionInfo.Version, hairVersionInfo.Name, !hasHairVersionInInventory));
        }
        if (UIHairColorPicker.Instance != null)
            UIHairColorPicker.Instance.SetColors(colors, itemId);

        return version;
    }

    /// <summary>
    /// Only the Category and SubCategory types instantiate a prefab; Item returns null.
    /// </summary>
    private GameObject CreateButton(
        ClosetButton buttonType,
        RectTransform parent,
        string name,
        string text,
        UnityEngine.Events.UnityAction onClickCallback,
        string itemId = ""
        )
    {
        GameObject buttonObject = null;

        switch (buttonType)
        {
            case ClosetButton.Category:
                buttonObject = Instantiate(ButtonCategoryPrefab);
                break;
            case ClosetButton.SubCategory:
                buttonObject = Instantiate(ButtonSubCategoryPrefab);
                break;
            case ClosetButton.Item:
                break;
        }

        if (buttonObject == null)
            return null;

        RectTransform rtBtn = buttonObject.GetComponent<RectTransform>();
        buttonObject.name = name;
        Button buttonComp = buttonObject.GetComponent<Button>();

        // Passing false keeps the prefab's local layout values under the new parent, instead of
        // preserving its world position.
        rtBtn.SetParent(parent, false);

        switch (buttonType)
        {
            case ClosetButton.Category:
                buttonComp.onClick.AddListener(onClickCallback);
                Image imgComp = buttonObject.GetComponentInChildren<Image>();
                // Loads the icon by the category's enum name; if no sprite is found, the prefab's
                // sprite stays.
                Sprite newSprite = Resources.Load<Sprite>("Sprites/CategoryImages/" + text);

                if (newSprite != null)
                {
                    imgComp.sprite = newSprite;
                }
                break;
            case ClosetButton.SubCategory:
                buttonComp.onClick.AddListener(onClickCallback);
                Image subCategoryImage = buttonObject.GetComponentInChildren<Image>();
                ApplySubCategoryIcon(subCategoryImage, text);
                break;
            case ClosetButton.Item:
                break;
        }

        return buttonObject;
    }

    private void ApplySubCategoryIcon(Image image, string subCategory, bool isActive = false)
    {
        // The active variant uses the same path with " ACTIVE" appended. The result is assigned
        // even when Resources.Load finds nothing.
        Sprite newSprite = Resources.Load<Sprite>("Sprites/SubCategoryImages/" + subCategory + ((isActive) ? " ACTIVE" : string.Empty));
        if (image != null)
        {
            image.sprite = newSprite;
        }
    }

    /// <summary>
    /// Restores the top-level state: categories and undress-all visible, everything else hidden.
    /// </summary>
    public void BackToCategories()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);
        SubCategoriesSetState(false);
        ItemsSetState(false);
        ItemsMakeUpSetState(false);
        CategoriesSetState(true);
        ButtonUndressAllSetState(true);
        ColorPickerSetState(false);
        ButtonUndressSelectedSetState(false);
    }

    public void ShowCreateDogPanel()
    {
        PopUpCreateDogSetState(true);
    }

    public void HideCreateDogPanel()
    {
        PopUpCreateDogSetState(false);
    }

    public void ShowSnapshotAligner()
    {
        SnapshotCameraObject.SetActive(true);
        SnapshotCanvasObject.SetActive(true);
    }
    public void HideSnapshotAligner()
    {
        SnapshotCameraObject.SetActive(false);
        SnapshotCanvasObject.SetActive(false);
    }

    public void ButtonUndressAllSetState(bool state)
    {
        StartCoroutine(CanvasGroupSetState(CanvasGroupButtonUndressAll, state));
    }

    public void ButtonUndressSelectedSetState(bool state)
    {
        StartCoroutine(CanvasGroupSetState(CanvasGroupButtonUndressSelected, state));
    }

    public void ColorPickerSetState(bool state)
    {
        StartCoroutine(CanvasGroupSetState(CanvasGroupColorPicker, state));
    }

    public void CategoriesSetState(bool state)
    {
        StartCoroutine(CanvasGroupSetState(CanvasGroupCategories, state));
    }

    public void SubCategoriesSetState(bool state)
    {
        StartCoroutine(CanvasGroupSetState(CanvasGroupSubCategories, state));
    }

    public void PopUpCreateDogSetState(bool state)
    {
        StartCoroutine(CanvasGroupSetState(CanvasGroupPopUpCreateDog, state));
    }

    public void ItemsSetState(bool state)
    {
        StartCoroutine(CanvasGroupSetState(CanvasGroupItems, state));
		StartCoroutine(MoveSaveButton(state));
    }

	public void ItemsMakeUpSetState(bool state)
	{
        StartCoroutine(CanvasGroupSetState(CanvasGroupItemsMakeUp, state));
		StartCoroutine(MoveSaveButton(state));
	}

    /// <summary>
    /// lerp grows by deltaTime * 4, so the loop ends after about 0.25 s. Each frame lerps from the
    /// current position, not the start, so the motion eases in.
    /// </summary>
    System.Collections.IEnumerator MoveSaveButton(bool state)
    {
        Vector2 targetPosition = (state) ? ButtonSaveItemsOnPosition : ButtonSaveItemsOffPosition;
        float lerp = 0;
        float speed = 4;

        while (lerp < 1)
        {
            lerp += Time.deltaTime * speed;
            ButtonSave.anchoredPosition = Vector2.Lerp(ButtonSave.anchoredPosition, targetPosition, Mathf.Clamp(lerp, 0, 1));
            yield return null;
        }
    }

    /// <summary>
    /// Interaction is turned off for the whole transition. The fade is skipped when alpha is
    /// already at the target; at speed 4 and 60 fps it takes about 15 frames. Interactable and
    /// raycast blocking follow the target state only at the end.
    /// </summary>
    System.Collections.IEnumerator CanvasGroupSetState(CanvasGroup canvasGroup, bool state)
    {
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
        float lerp = 0;
        float speed = 4;
        if (canvasGroup.alpha != ((state) ? 1 : 0))
        {
            while (lerp < 1)
            {
                lerp += Time.deltaTime * speed;
                canvasGroup.alpha = Mathf.Clamp(((state) ? lerp : 1 - lerp), 0, 1);
                yield return null;
            }
        }
        canvasGroup.interactable = (state) ? true : false;
        canvasGroup.blocksRaycasts = (state) ? true : false;
    }
}
