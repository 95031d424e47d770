/*
 * Drives the collections screen, which splits the catalog into Regular, Premium and Vip groups,
 * each shown under its own tab, and pages through the active group three cards at a time. Awake
 * builds the groups and finds the tagged UI objects. Start reads the user and catalog and shows
 * the Regular group. ShowGroup sorts or filters the group and fills the Content cards. The
 * previous, current and next pools track the pages around the visible one, and asset bundles used
 * only by the page left behind are unloaded. The Start order matters because GetByType reads both
 * User and Catalog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralleno.Common.Enums;
using Ralleno.Controllers;
using Ralleno.Entities;
using Ralleno.Entities.User;
using Ralleno.Helpers;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace Ralleno.Scenes.Collections
{
    public class Controller : MonoBehaviour
    {
        /// <summary>
        /// Single instance per scene, set in Awake; a second copy destroys itself.
        /// </summary>
        public static Controller Instance { get; private set; }

        /// <summary>
        /// These UI objects are found by tag in InitializeGroups, not assigned in the inspector.
        /// </summary>
        public GameObject Content { get; set; }
        public GameObject Order { get; set; }

        public GameObject FilterButton { get; set; }
        public GameObject PreviousButton { get; set; }
        public GameObject NextButton { get; set; }
        /// <summary>
        /// A plain public field, unlike the properties above, so it is expected to be assigned in
        /// the inspector; ShowOrder and HideOrder toggle it.
        /// </summary>
        public GameObject BlockRaycast; 

        public Group ActiveGroup { get; set; }
        public CollectionFilter ActiveFilter { get; set; }
        public List<Group> Groups { get; set; }

        public User User { get; set; }
        public List<Collection> Catalog { get; set; }

        /// <summary>
        /// Pages of the active group: CurrentPool is on screen, and the other two are the pages
        /// just before and after it. Each page holds at most AmountOfElements entries.
        /// </summary>
        public List<Collection> PreviousPool { get; set; }
        public List<Collection> CurrentPool { get; set; }
        public List<Collection> NextPool { get; set; }

        /// <summary>
        /// Each read builds a new list from the catalog and, through GetByType, also sets
        /// ForceUnlock on owned entries.
        /// </summary>
        public List<Collection> Vip
        {
            get { return GetByType(CollectionSceneCategory.Vip); }
        }
        public List<Collection> Premium
        {
            get { return GetByType(CollectionSceneCategory.Premium); }
        }
        public List<Collection> Regular
        {
            get { return GetByType(CollectionSceneCategory.Regular); }
        }

        /// <summary>
        /// A duplicate controller is destroyed and returns before it can overwrite Instance or
        /// rebuild groups.
        /// </summary>
        private void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;

            AssetBundleManager.CleanGlobalWaiting();

            // Groups must exist before OnEnable, which runs after Awake, iterates them to attach
            // tab listeners.
            InitializeGroups();
        }

        private void Start()
        {
            User = UserController.Instance.User;
            Catalog = CollectionController.Instance.Collections;

            // Opens on the Regular tab with the Lowest ordering and the first page.
            ShowGroup(CollectionSceneCategory.Regular);
            // Starts with the order panel hidden and the content cards visible.
            HideOrder();

            // Subscribed here and removed in OnDestroy, so the static event does not keep calling
            // a destroyed controller.
            SwipeManager.OnSwipeDetected += OnSwipeDetected;
        }

        private void OnEnable()
        {
            // Enable and disable mirror each other, so re-enabling does not stack duplicate click
            // handlers.
            InitializeListeners(true);
        }

        private void OnDisable()
        {
            InitializeListeners(false);
        }

        private void OnDestroy()
        {
            SwipeManager.OnSwipeDetected -= OnSwipeDetected;

            // The loader may already be gone during scene teardown, so it is checked before use.
            if (AssetBundleLoader.Instance != null)
            {
                AssetBundleLoader.Instance.StopAllDownloading();
            }

            AssetBundleManager.ForceClean();
        }

        /// <summary>
        /// FindGameObjectsWithTag(...)[0] throws if no object carries the tag, so every tag below
        /// must exist in the scene.
        /// </summary>
        private void InitializeGroups()
        {
            ActiveFilter = CollectionFilter.Lowest;
            Groups = new List<Group>();
            // The tabs are added in Regular, Premium, Vip order, which is also the order they are
            // reparented in ShowGroup.
            Groups.Add(GatherGroup(CollectionSceneCategory.Regular));
            Groups.Add(GatherGroup(CollectionSceneCategory.Premium));
            Groups.Add(GatherGroup(CollectionSceneCategory.Vip));

            FilterButton = GameObject.FindGameObjectsWithTag("CollectionFilterButton")[0];
            PreviousButton = GameObject.FindGameObjectsWithTag("CollectionPreviousButton")[0];
            NextButton = GameObject.FindGameObjectsWithTag("CollectionNextButton")[0];

            Content = GameObject.FindGameObjectsWithTag("CollectionContentWrapper")[0];
			Order = GameObject.FindGameObjectsWithTag ("CollectionOrderWrapper") [0];

        }

        /// <summary>
        /// Builds one group with a fresh tab instance. The "_down" sprite is used as the active
        /// (selected) icon, and the plain sprite as the inactive one.
        /// </summary>
        private static Group GatherGroup(CollectionSceneCategory type)
        {
            Sprite activeIcon, inactiveIcon;
            switch (type)
            {
                case CollectionSceneCategory.Vip:
                    inactiveIcon = Resources.Load<Sprite>("Sprites/Malls/Vip_icon");
                    activeIcon = Resources.Load<Sprite>("Sprites/Malls/Vip_icon_down");
                    break;
                case CollectionSceneCategory.Premium:
                    inactiveIcon = Resources.Load<Sprite>("Sprites/Malls/premium_icon");
                    activeIcon = Resources.Load<Sprite>("Sprites/Malls/premium_icon_down");
                    break;
                case CollectionSceneCategory.Regular:
                    inactiveIcon = Resources.Load<Sprite>("Sprites/Malls/Reg_icon");
                    activeIcon = Resources.Load<Sprite>("Sprites/Malls/Reg_icon_down");
                    break;
                default:
                    // Any other category gets empty sprites, so the tab still has icons to assign.
                    inactiveIcon = new Sprite();
                    activeIcon = new Sprite();
                    break;
            }

            Tab tab = new Tab();
            tab.InactiveIcon = inactiveIcon;
            tab.ActiveIcon = activeIcon;

            // Component references are cached only when the prefab instantiated. ShowGroup and
            // InitializeListeners use them without further checks.
            tab.Obj = Instantiate(Resources.Load("Prefabs/Collection/type")) as GameObject;

            if (tab.Obj != null)
            {
                tab.Transform = tab.Obj.GetComponent<Transform>();
                tab.Image = tab.Obj.GetComponent<Image>();
                tab.Button = tab.Obj.GetComponent<Button>();
            }

            return new Group
            {
				Type = type, 
                AmountOfElements = 3, 
                Tab = tab
            };
        }

        /// <summary>
        /// Resets the view to the first page of the chosen group. Collections are rebuilt from the
        /// catalog before filtering, so successive filters do not narrow each other. For example, 7
        /// entries give CurrentPool indices 0–2, NextPool 3–5 and an empty PreviousPool.
        /// </summary>
        public void ShowGroup(CollectionSceneCategory type, CollectionFilter filter = CollectionFilter.Lowest)
        {
            // Both arrows start hidden; SetGroupContent re-shows Next when more than three entries
            // exist, and Previous stays hidden on the first page.
            this.PreviousButton.SetActive(false);
            this.NextButton.SetActive(false);

            var group = Groups.FirstOrDefault(x => x.Type == type);

            // Unknown categories leave the current view untouched.
            if (group == null)
            {
                return;
            }
            ActiveGroup = group;
            ActiveGroup.Collections = GetByType(type);
            FilterActiveGroupContent(filter);

            foreach (var current in Groups)
            {
                var tabWrapper = GameObject.FindGameObjectsWithTag("CollectionTabWrapper")[0];

                // Only the selected group's tab gets its active icon; every other tab shows the
                // inactive one.
                current.Tab.Image.sprite = @group == current ? current.Tab.ActiveIcon : current.Tab.InactiveIcon;
                // Reparenting every tab into the wrapper and resetting scale keeps them laid out
                // together after each switch.
                current.Tab.Transform.SetParent(tabWrapper.transform);
                current.Tab.Transform.localScale = Vector3.one;
            }

            PreviousPool = new List<Collection>();
            CurrentPool = ActiveGroup.Collections.Take(ActiveGroup.AmountOfElements).ToList();
            NextPool = ActiveGroup.Collections.Skip(ActiveGroup.AmountOfElements).Take(ActiveGroup.AmountOfElements).ToList();
            // The full count is passed only here, so the Next arrow decision happens only when a
            // group is first shown; paging calls use the default of 0.
            SetGroupContent(CurrentPool, ActiveGroup.Collections.Count);
        }

        /// <summary>
        /// Hides the cards and shows the order panel; BlockRaycast is turned on alongside it.
        /// </summary>
        public void ShowOrder()
        {
            BlockRaycast.SetActive (true);
            Content.SetActive(false);
			this.Order.SetActive(true);
        }

        private void HideOrder()
        {
            BlockRaycast.SetActive (false);
            Content.SetActive(true);
            this.Order.SetActive(false);
        }

        /// <summary>
        /// Lowest sorts by RequiredLevel, then Id. Highest reverses both keys. Locked and Unlocked
        /// keep only entries whose ForceUnlock is false or true, sorted the Lowest way. Any other
        /// value yields an empty group.
        /// </summary>
        private void FilterActiveGroupContent(CollectionFilter filter)
        {
            List<Collection> filtered;
            switch (filter)
            {
                case CollectionFilter.Lowest:
                    filtered = ActiveGroup.Collections.OrderBy(q => q.RequiredLevel).ThenBy(x => x.Id).ToList();
                    break;
                case CollectionFilter.Highest:
                    filtered = ActiveGroup.Collections.OrderByDescending(q => q.RequiredLevel).ThenByDescending(x => x.Id).ToList();
                    break;
                case CollectionFilter.Locked:
                    filtered = ActiveGroup.Collections.Where(x => x.ForceUnlock == false).OrderBy(q => q.RequiredLevel).ThenBy(x => x.Id).ToList();
                    break;
                case CollectionFilter.Unlocked:
                    filtered = ActiveGroup.Collections.Where(x => x.ForceUnlock == true).OrderBy(q => q.RequiredLevel).ThenBy(x => x.Id).ToList();
                    break;
                default:
                    filtered = new List<Collection>();
                    break;
            }

            // The button label shows the enum name of the active filter.
            FilterButton.transform.GetComponentInChildren<Text>().text = filter.ToString();
            ActiveFilter = filter;
            ActiveGroup.Collections = filtered;
        }

        /// <summary>
        /// Reuses the fixed card children under Content. All of them are hidden first, then the
        /// first collections.Count are shown and filled, so Content needs at least as many children
        /// as a page holds.
        /// </summary>
        private void SetGroupContent(List<Collection> collections, int total = 0)
        {
            var parent = Content.transform;

			// Fires only on the first fill from ShowGroup; for example, 4 entries show the Next
			// arrow and 3 do not.
			if (total > 3)
            {
                NextButton.SetActive(true);
            }

			foreach (Transform child in parent)
            {
                child.gameObject.SetActive(false);
            }

            for (var i = 0; i < collections.Count; i++)
            {
                var card = parent.GetChild(i).gameObject;
                card.SetActive(true);

                var current = collections[i];
                var element = card.GetComponent(typeof(Element)) as Element;

                if (element != null && current != null)
                {
                    LoadCollection(element, collections[i]);
                }

                // Runs once per shown card, each time releasing bundles used only by the previous
                // page.
                UnloadCollection(element);
            }
        }

        private void LoadCollection(Element element, Collection collection)
        {
            element.Collection = collection;
            element.Title.text = collection.Name;
            LockCollection(element, collection);

            // Every avatar is forced to the same scale and position before dressing, so cards look
            // the same whatever state the prefab was left in.
            element.Avatar.transform.localScale = new Vector3(3f, 3f, 3f);
            element.Avatar.transform.localPosition = new Vector3(-215f, 380f, 0f);

            var controller = element.Avatar.GetComponent<AvatarDressingController>();
            controller.DressUpAvatar(collection.Avatar);
        }

        /// <summary>
        /// Chooses what the lock overlay shows for a card that is not unlocked. Free unlocks for
        /// the group come first, then a level lock, then a price. Locked cards get a
        /// half-transparent title background; unlocked cards hide the overlay and restore full
        /// opacity.
        /// </summary>
        private void LockCollection(Element element, Collection collection)
        {
            var block = element.LockBlock.GetComponent<LockBlock>();
            var freeUnlockTitle = block.FreeUnlockTitle;
            var freeUnlockBody = block.FreeUnlockBody;
            var levelLock = block.RequiredLevel;
            var priceInCredits = block.PriceInCredits;
            var priceInCoins = block.PriceInCoins;

            if (collection.ForceUnlock == false)
            {
                var freeUnlocks = GetFreeUnlocks(ActiveGroup.Type);
                element.LockBlock.SetActive(true);
                // With free unlocks left, only the free-unlock texts are shown, for example "2
                // Remaining", and the level and price are hidden.
                if (freeUnlocks > 0)
                {
                    freeUnlockTitle.SetActive(true);
                    freeUnlockBody.SetActive(true);
                    levelLock.SetActive(false);
                    priceInCredits.SetActive(false);
                    priceInCoins.SetActive(false);
                    freeUnlockBody.GetComponent<Text>().text = freeUnlocks + " Remaining";
                }
                else
                {
                    freeUnlockTitle.SetActive(false);
                    freeUnlockBody.SetActive(false);
                    // The user's level is below the requirement: the overlay shows "Level N", plus
                    // the credit price when one is set.
                    if (collection.RequiredLevel > UserController.Instance.Level)
                    {
                        levelLock.SetActive(true);
                        priceInCoins.SetActive(false);
                        priceInCredits.SetActive(false);
                        if (string.IsNullOrEmpty(collection.CostInCredits) == false)
                        { 
                            priceInCredits.SetActive(true);
                            priceInCredits.GetComponentInChildren<Text>().text = collection.CostInCredits;
                        }
                        levelLock.GetComponent<Text>().text = "Level " + collection.RequiredLevel;
                    }
                    else
                    {
                        levelLock.SetActive(false);
                        // Regular collections are priced in coins, and others in credits. The coin
                        // string is parsed with int.Parse, so it must be a whole number when not
                        // empty.
                        if (ActiveGroup.Type == CollectionSceneCategory.Regular)
                        {
                            priceInCredits.SetActive(false);
                            priceInCoins.SetActive(false);
                            if (string.IsNullOrEmpty(collection.CostInCoins) == false)
                            {
                                priceInCoins.SetActive(true);
                                priceInCoins.GetComponentInChildren<Text>().text = MWFormatting.PriceFormat(int.Parse(collection.CostInCoins));
                            }
                        }
                        else
                        {
                            priceInCredits.SetActive(false);
                            if (string.IsNullOrEmpty(collection.CostInCredits) == false)
                            {
                                priceInCredits.SetActive(true);
                                priceInCredits.GetComponentInChildren<Text>().text = collection.CostInCredits;
                            }
                            priceInCoins.SetActive(false);
                        }
                    }
                }

                element.Title.GetComponentInParent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
            }
            else
            {
                element.LockBlock.SetActive(false);
                element.Title.GetComponentInParent<Image>().color = new Color(1f, 1f, 1f, 1f);
            }
        }

        /// <summary>
        /// Maps Vip to specialUnlocks, Premium to premiumUnlocks and Regular to regularUnlocks; any
        /// other category has none.
        /// </summary>
        private int GetFreeUnlocks(CollectionSceneCategory type)
        {
            int amount;
            switch (type)
            {
                case CollectionSceneCategory.Vip:
                    amount = User.Stats.specialUnlocks;
                    break;
                case CollectionSceneCategory.Premium:
                    amount = User.Stats.premiumUnlocks;
                    break;
                case CollectionSceneCategory.Regular:
                    amount = User.Stats.regularUnlocks;
                    break;
                default:
                    amount = 0;
                    break;
            }

            return amount;
        }

        /// <summary>
        /// Unloads the item and preview bundles for items worn only in the previous page. For
        /// example, if previous uses A and B, current uses B and C, and next uses D, only A is
        /// unloaded. Items missing from the catalog lookup, or in the skin category, are kept.
        /// </summary>
        private void UnloadCollection(Element element)
        {
            var controller = element.Avatar.GetComponent<AvatarDressingController>();

            // Distinct and Union remove duplicates, so an item shared by several collections is
            // considered once.
            var pAssets = PreviousPool.SelectMany(collection => collection.Avatar.Items).Distinct().ToList();
            var cAssets = CurrentPool.SelectMany(collection => collection.Avatar.Items).Distinct().ToList();
            var nAssets = NextPool.SelectMany(collection => collection.Avatar.Items).Distinct().ToList();
            var keptItems = cAssets.Union(nAssets).ToList();
            var unusedItems = pAssets.Except(keptItems).ToList();
            var items = CatalogController.Instance.GetItems(unusedItems);

            foreach (var item in unusedItems)
            {
                if (items.ContainsKey(item) == false) continue;
                var catalogItem = items[item];
                if (catalogItem == null) continue;
                if (catalogItem.Category == (int)ItemSubCategory.SKIN) continue;

                string url = UrlManager.BuildAssetBundleUrl(catalogItem.Id, AssetBundleType.Item);
                AssetBundleKeeper itemKeeper = new AssetBundleKeeper(catalogItem.Id, url, 1u, controller.SelectAssetKeys(catalogItem));
                AssetBundleManager.Unload(itemKeeper, true);

                string urlPreview = UrlManager.BuildAssetBundleUrl(catalogItem.Id, AssetBundleType.Preview);
                AssetBundleKeeper previewKeeper = new AssetBundleKeeper(catalogItem.Id, urlPreview, 1u, controller.SelectAssetKeys(catalogItem));
                AssetBundleManager.Unload(previewKeeper, true);
            }

        }

        /// <summary>
        /// Works out the page before the given one from the index of its first entry. If the page
        /// starts at index 3, diff is 0 and Previous becomes indices 0–2. If it starts at 0, diff
        /// is −3, so the Previous arrow is hidden and the pool is emptied.
        /// </summary>
        private void SetPreviousPool(List<Collection> pool)
        {
            var firstInPool = pool.FirstOrDefault();
            if (firstInPool != null)
            {
                var diff = ActiveGroup.Collections.IndexOf(firstInPool) - ActiveGroup.AmountOfElements;

                if (diff < 0)
                {
                    PreviousButton.SetActive(false);
                    PreviousPool = new List<Collection>();
                    return;
                }

                PreviousPool =
                    ActiveGroup.Collections.Skip(diff).Take(ActiveGroup.AmountOfElements).ToList();
            }
            else
            {
                Debug.Log("firstInPool null");
            }
        }

        /// <summary>
        /// Works out the page after the given one from the index of its last entry. With 7 entries
        /// and the page at 3–5, diff is 6, so Next becomes [6]. Moving there gives a last index of
        /// 6 and diff 7, which equals the count, so the Next arrow hides and the pool empties.
        /// </summary>
        private void SetNextPool(List<Collection> pool)
        {
            var lastInPool = pool.LastOrDefault();

            if (lastInPool != null)
            {
                var diff = ActiveGroup.Collections.IndexOf(lastInPool) + 1;

                if (diff == ActiveGroup.Collections.Count)
                {
                    NextButton.SetActive(false);
                    NextPool = new List<Collection>();
                    return;
                }

                NextPool =
                    ActiveGroup.Collections.Skip(diff).Take(ActiveGroup.AmountOfElements).ToList();
            }
            else
            {
                Debug.Log("lastInPool null");
            }
        }

        /// <summary>
        /// Besides filtering by category, this marks every catalog entry the user owns as
        /// ForceUnlock, across all categories. That flag drives the Locked and Unlocked filters and
        /// the lock overlay. The category is compared against the lowercased enum name, so Vip
        /// matches "vip".
        /// </summary>
        private List<Collection> GetByType(CollectionSceneCategory type)
        {
            var collections = new List<Collection>();

            foreach (var entry in Catalog)
            {
                if (User.Collections.ContainsKey(entry.Id.ToString()))
                {
                    entry.ForceUnlock = true;
                }

                if (entry.Type == type.ToString().ToLower())
                {
                    collections.Add(entry);
                }
            }

            return collections;
        }

        /// <summary>
        /// Tab, Previous and Next lose every listener on disable. The filter button removes only
        /// OnFilterClick, because a method group can be removed by reference while lambdas cannot.
        /// </summary>
        private void InitializeListeners(bool state)
        {
            foreach (var group in Groups)
            {
                if (state)
                {
                    // Each lambda captures its own group, so each tab reports its own category.
                    group.Tab.Button.onClick.AddListener(() => { OnTabClick(group.Type); });
                }
                else
                {
                    group.Tab.Button.onClick.RemoveAllListeners();
                }
            }

            if (state)
            {
                FilterButton.transform.GetComponent<Button>().onClick.AddListener(OnFilterClick);
                PreviousButton.transform.GetComponent<Button>().onClick.AddListener(() => { OnCursorClick(CollectionNavigation.Previous); });
                NextButton.transform.GetComponent<Button>().onClick.AddListener(() => { OnCursorClick(CollectionNavigation.Next); });
            }
            else
            {
                FilterButton.transform.GetComponent<Button>().onClick.RemoveListener(OnFilterClick);
                PreviousButton.transform.GetComponent<Button>().onClick.RemoveAllListeners();
                NextButton.transform.GetComponent<Button>().onClick.RemoveAllListeners();
            }
        }

        /// <summary>
        /// Returns the filter after the active one, in the order Enum.GetValues yields them, and
        /// wraps from the last back to the first. It works through the value names and parses the
        /// chosen name back into an enum.
        /// </summary>
        private CollectionFilter GetNextFilter(CollectionFilter active)
        {
            var enums = Enum.GetValues(typeof(CollectionFilter))
                .Cast<CollectionFilter>()
                .Select(filter => filter.ToString())
                .ToList();

            var next = enums[enums.IndexOf(active.ToString()) + 1 == enums.Count ? 0 : enums.IndexOf(active.ToString()) + 1];

            return (CollectionFilter)Enum.Parse(typeof(CollectionFilter), next, true);
        }

        private void OnFilterClick()
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);
            CollectionFilter next = GetNextFilter(ActiveFilter);
            // Re-showing the group applies the new filter and also returns to the first page.
            ShowGroup(ActiveGroup.Type, next);
        }

        private void OnTabClick(CollectionSceneCategory type)
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);
            // Clicking the tab that is already open does nothing beyond the sound, so the current
            // filter and page are kept.
            if (ActiveGroup.Type != type)
            {
                ShowGroup(type);
            }
        }

        public void OnOrderClose()
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);
            HideOrder();
        }

        /// <summary>
        /// Takes the RGB from the fixed hex color and replaces its alpha with the transparency
        /// argument.
        /// </summary>
        public Color GetActiveMultiplierColor(float transparency = 1f)
        {
            Color color = SpriteHelper.HexToColor("63AD5EFF");
            return new Color(color.r, color.g, color.b, transparency);
        }

        public Color GetInactiveMultiplierColor(float transparency = 1f)
        {
            Color color = SpriteHelper.HexToColor("3C393EFF");
            return new Color(color.r, color.g, color.b, transparency);
        }

        /// <summary>
        /// The arrow buttons and swipes share the same OnPrevious and OnNext paging logic.
        /// </summary>
        private void OnCursorClick(CollectionNavigation type)
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ScrollMenuSound);

            switch (type)
            {
                case CollectionNavigation.Previous:
                    OnPrevious();
                    break;
                case CollectionNavigation.Next:
                    OnNext();
                    break;
                default:
                    Debug.Log("Unknown type.");
                    break;
            }
        }

        private void OnSwipeDetected(Swipe direction)
        {
            // Swipes are ignored during tutorial steps 16 through 18, inclusive.
            if (TutorialManager.Step >= 16 && TutorialManager.Step <= 18)
            {
                return;
            }

            SoundManager.Instance.PlaySingle(SoundManager.Instance.ScrollMenuSound);

            switch (direction)
            {
                // A right swipe moves back a page and a left swipe moves forward.
                case Swipe.Right:
                    OnPrevious();
                    break;
                case Swipe.Left:
                    OnNext();
                    break;
                default:
                    Debug.Log("Unknown type.");
                    break;
            }
        }

        private void OnPrevious()
        {
            if (NextButton == null)
            {
                return;
            }
            // Going back always leaves a later page, so the Next arrow is shown again.
            if (!NextButton.activeSelf)
            {
                NextButton.SetActive(true);
            }
            if (PreviousPool.Count != 0)
            {
                // The pools shift forward by one. The visible page becomes Next, Previous becomes
                // visible, and a new Previous is computed from the new first entry.
                NextPool = CurrentPool;
                CurrentPool = PreviousPool;
                SetPreviousPool(CurrentPool);

                SetGroupContent(CurrentPool);
            }
            else
            {
                Debug.Log("This is first pool.");
            }
        }

        private void OnNext()
        {
            if (PreviousButton == null)
            {
                return;
            }
            // Going forward always leaves an earlier page, so the Previous arrow is shown again.
            if (!PreviousButton.activeSelf)
            {
                PreviousButton.SetActive(true);
            }
            if (NextPool.Count != 0)
            {
                // The pools shift the other way. The visible page becomes Previous, Next becomes
                // visible, and a new Next is computed from the new last entry.
                PreviousPool = CurrentPool;
                CurrentPool = NextPool;
                SetNextPool(CurrentPool);

                SetGroupContent(CurrentPool);
            }
            else
            {
                Debug.Log("This is last pool");
            }
        }
    }
}
