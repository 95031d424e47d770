/*
 * Drives the order panel for one collection. Assigning Collection rebuilds the item list through
 * OnCollectionChange, which is subscribed in Start, and preselects the first eligible item.
 * Recalculate then derives the coin price, earnings, delivery time, slot usage and
 * instant-delivery credit cost from ActiveItems, ActiveMultiplier and the DeliveryTimes table, so
 * both DeliveryTimes and ActiveItems must be filled before it runs. Buttons are wired in OnEnable
 * and unwired in OnDisable, which also resets the instant toggle and the multiplier. Ordering asks
 * for confirmation in a modal, checks balances (and, for normal delivery, free slots), posts the
 * selection, and closes the panel after the user data is reloaded or the tutorial moves on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralleno.Common;
using Ralleno.Common.Enums;
using Ralleno.Controllers;
using Ralleno.Entities;
using Ralleno.Helpers;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Ralleno.Scenes.Collections
{
    public class Order : MonoBehaviour
    {
        /// <summary>
        /// Signature of the handler raised when a different collection is assigned.
        /// </summary>
        public delegate void OnCollectionChangeDelegate(Collection collection);
        public event OnCollectionChangeDelegate OnCollectionChange;

        /// <summary>
        /// Backing field for Collection; it is compared by reference in the setter.
        /// </summary>
        private Collection _collection;

        /// <summary>
        /// Assigning a different collection raises OnCollectionChange, which rebuilds the item list
        /// and resets the selection. Assigning the same collection again only recomputes the totals
        /// and keeps the current selection.
        /// </summary>
        public Collection Collection
        {
            get { return _collection; }
            set
            {
                if (_collection == value)
                {
                    this.Recalculate();

                    return;
                }

                _collection = value;

                if (OnCollectionChange != null)
                    OnCollectionChange(_collection);
            }
        }

        /// <summary>
        /// Filled from game data in Start. Each entry's Quantity is one multiplier option, and its
        /// Discount and Time are looked up by that quantity.
        /// </summary>
        public List<DeliveryTime> DeliveryTimes { get; set; }
        /// <summary>
        /// Ids of the selected catalog items. The list is replaced with a new one on a collection
        /// change or on select-all.
        /// </summary>
        public List<long> ActiveItems { get; set; }

        public int ActiveMultiplier { get; set; }
        /// <summary>
        /// Credits charged for instant delivery: one per selected item for non-VIP users, zero
        /// otherwise.
        /// </summary>
        public int DeliveryPrice { get; set; }

        /// <summary>
        /// Coin cost and projected earnings, rounded to whole numbers by Recalculate.
        /// </summary>
        public int TotalPrice { get; set; }
        public int TotalEarn { get; set; }

        /// <summary>
        /// Chooses which confirmation and order flag are used. Recalculate forces it to true for
        /// VIP users.
        /// </summary>
        public bool IsDeliveryInstant;

        public Text Title;
        public Text YouPayText;
        public Text YouEarnText;
        public Text DeliveryInText;
        public Text DeliverySlotsText;

        public Button CloseButton;
        public Button SelectAllButton;
        public Button DeliveryInstantToggleButton;
        public Text DeliveryInstantPrice;
        public GameObject DeliveryInstantIconObject;

        public Button OrderButton;

        public GameObject Content;
        public GameObject Multipliers;

        /// <summary>
        /// ActiveMultiplier first takes the first entry's quantity, but InitializeMultipliers then
        /// sets it to 1 when an entry with quantity 1 exists. The change handler is only subscribed
        /// here, so a Collection assigned before Start does not rebuild the list.
        /// </summary>
        private void Start()
        {
            this.DeliveryTimes = GameController.Instance.Game.DeliveryTimes;
            var firstDeliveryTime = this.DeliveryTimes.FirstOrDefault();

            if (firstDeliveryTime != null)
            {
                this.ActiveMultiplier = firstDeliveryTime.Quantity;
            }

            this.OnCollectionChange += CollectionChangeHandler;

            InitializeMultipliers();

            // During the tutorial instant delivery starts switched on, and ResetToggle leaves it
            // on.
            if (UserController.Instance.Tutorial)
            {
                this.ActiveToggle();
            }
        }

        /// <summary>
        /// Listeners are added on every enable and removed on every disable, so reopening the panel
        /// does not stack duplicate handlers.
        /// </summary>
        private void OnEnable()
        {
            this.CloseButton.onClick.AddListener(OnClose);
            this.SelectAllButton.onClick.AddListener(OnSelectAll);
            this.DeliveryInstantToggleButton.onClick.AddListener(OnDeliveryInstantToggleClick);
            this.OrderButton.onClick.AddListener(OnOrderClick);
        }

        private void OnDisable()
        {
            // Hiding the panel resets the quantity to 1 and, for non-VIP users outside the
            // tutorial, switches instant delivery off, so the next opening starts from defaults.
            ResetToggle();
            ResetMultipliers();

            this.CloseButton.onClick.RemoveListener(OnClose);
            this.SelectAllButton.onClick.RemoveListener(OnSelectAll);
            this.DeliveryInstantToggleButton.onClick.RemoveListener(OnDeliveryInstantToggleClick);
            this.OrderButton.onClick.RemoveListener(OnOrderClick);
        }

        private static void OnClose()
        {
            Controller.Instance.OnOrderClose();
        }

        /// <summary>
        /// Rebuilds ActiveItems from every child of Content that carries an Item component, in
        /// child order, and marks each one selected. Children without an Item component are
        /// skipped.
        /// </summary>
        private void OnSelectAll()
        {
            this.ActiveItems = new List<long>();

            foreach (Transform child in this.Content.transform)
            {
                var item = child.gameObject.GetComponent(typeof(Item)) as Item;

                if (item == null)
                {
                    continue;
                }

                this.ActiveItems.Add(item.Id);

                item.Active = true;

                item.SelectedBackground.SetActive(true);
                item.UnselectedBackground.SetActive(false);
            }

            this.Recalculate();
        }

        /// <summary>
        /// Flips the flag, swaps the toggle sprite and recomputes. For VIP users Recalculate sets
        /// the flag straight back to true.
        /// </summary>
        private void OnDeliveryInstantToggleClick()
        {
            var image = this.DeliveryInstantToggleButton.GetComponent<Image>();

            if (this.IsDeliveryInstant)
            {
                this.IsDeliveryInstant = false;

                if (image != null)
                {
                    image.sprite = Resources.Load<Sprite>("Sprites/Common/ToggleIconOff");
                }
            }
            else
            {
                this.IsDeliveryInstant = true;

                if (image != null)
                {
                    image.sprite = Resources.Load<Sprite>("Sprites/Common/ToggleIconOn");
                }
            }

            this.Recalculate();
        }

        /// <summary>
        /// Only chooses which confirmation callback runs. No balance or slot check happens until
        /// the user confirms.
        /// </summary>
        private void OnOrderClick()
        {
            if (this.IsDeliveryInstant)
            {
                ModalWindowManager.Instance.Open("Order Items?",
                    "Are you sure you want to order items and instant delivery?",
                    "Yes",
                    OnDeliveryInstantlyConfirmed);
            }
            else
            {
                ModalWindowManager.Instance.Open("Order Items?",
                    "Are you sure you want to order items and delivery?",
                    "Yes",
                    OnDeliveryInConfirmed);
            }
        }

        /// <summary>
        /// Checks coins first, then free slots (slots owned minus deliveries in progress). For
        /// example, 5 slots with 3 deliveries in progress leave 2 free, so 3 selected items abort
        /// without any message; Recalculate has already disabled the order button in that case.
        /// </summary>
        private void OnDeliveryInConfirmed()
        {
            if (this.TotalPrice > UserController.Instance.Coins)
            {
                ModalWindowManager.Instance.OpenNotEnough(GameResourceType.coins);

                return;
            }

            int deliverySlots = UserController.Instance.User.Stats.deliverySlots;
            int deliveries = UserController.Instance.User.Stockroom.Deliveries.Count;

            int freeDeliverySlots = deliverySlots - deliveries;

            if (freeDeliverySlots < this.ActiveItems.Count)
            {
                return;
            }

            MakeOrder(false);
        }

        /// <summary>
        /// Checks coins, then credits unless the user is VIP. Delivery slots are not checked on
        /// this path.
        /// </summary>
        private void OnDeliveryInstantlyConfirmed()
        {
            if (this.TotalPrice > UserController.Instance.Coins)
            {
                ModalWindowManager.Instance.OpenNotEnough(GameResourceType.coins);

                return;
            }

            if (!UserController.Instance.User.IsVip && this.DeliveryPrice > UserController.Instance.Credits)
            {
                ModalWindowManager.Instance.OpenNotEnough(GameResourceType.credit);

                return;
            }

            MakeOrder(true);
        }

        /// <summary>
        /// Public because the tutorial also calls it directly with instantly set to true. The user
        /// id and token go into the URL, while the selection, quantity and instant flag go into the
        /// form body.
        /// </summary>
        public void MakeOrder(bool instantly = false)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("userId", Auth.UserId.ToString());
            parameters.Add("apiToken", Auth.AccessToken);

            var url = UrlManager.BuildApiUrl(UrlManager.UserStockroom, parameters);

            // Joins the ids with commas, for example [12, 40, 7] gives "12,40,7". An empty
            // selection sends an empty string.
            var items = string.Empty;

            for (var i = 0; i < this.ActiveItems.Count; i++)
            {
                items += this.ActiveItems[i].ToString();

                if (i != this.ActiveItems.Count - 1)
                {
                    items += ",";
                }
            }

            var form = new WWWForm();
            form.AddField("collectionId", this.Collection.Id.ToString());
            form.AddField("items", items);
            form.AddField("quantity", this.ActiveMultiplier);
            form.AddField("instantly", instantly ? 1 : 0);

            // The loading animation stays on until one of the post callbacks turns it off.
            TransitionManager.Instance.LoadingAnimation = true;

            CollectionController.Instance.PostItems(url, form, Collection, OnPostItemsSuccess, OnPostItemsError);
        }

        /// <summary>
        /// At tutorial step 20 the panel closes and Step21 is shown without reloading the user.
        /// Otherwise the user and stockroom are fetched first, and the panel closes only once that
        /// succeeds.
        /// </summary>
        private void OnPostItemsSuccess(Collection collection)
        {
            if (UserController.Instance.Tutorial && TutorialManager.Step == 20)
            {
                TransitionManager.Instance.LoadingAnimation = false;

                Controller.Instance.OnOrderClose();

                Tutorial.Instance.Step21.SetActive(true);
            }
            else
            {
                UserController.Instance.GetUserWithStockroom(OnGetUserWithStockroomSuccess);
            }
        }

        private void OnGetUserWithStockroomSuccess()
        {
            TransitionManager.Instance.LoadingAnimation = false;

            Controller.Instance.OnOrderClose();
        }

        /// <summary>
        /// Clears the loading state and logs the message. The panel stays open with its selection
        /// unchanged.
        /// </summary>
        private static void OnPostItemsError(Error error)
        {
            TransitionManager.Instance.LoadingAnimation = false;

            Debug.Log(error.Message);
        }

        /// <summary>
        /// VIP users and the tutorial keep instant delivery switched on.
        /// </summary>
        private void ResetToggle()
        {
            if (UserController.Instance.User.IsVip)
            {
                return;
            }

            if (UserController.Instance.Tutorial)
            {
                return;
            }

            this.IsDeliveryInstant = false;

            var image = this.DeliveryInstantToggleButton.GetComponent<Image>();

            if (image != null)
            {
                image.sprite = Resources.Load<Sprite>("Sprites/Common/ToggleIconOff");
            }
        }

        /// <summary>
        /// Only sets the flag and sprite. The displayed totals update on the next Recalculate.
        /// </summary>
        private void ActiveToggle()
        {
            this.IsDeliveryInstant = true;
            var image = this.DeliveryInstantToggleButton.GetComponent<Image>();

            if (image != null)
            {
                image.sprite = Resources.Load<Sprite>("Sprites/Common/ToggleIconOn");
            }
        }

        /// <summary>
        /// Highlights only the button whose amount is 1. If no such button exists, none is
        /// highlighted, even though ActiveMultiplier is still 1.
        /// </summary>
        private void ResetMultipliers()
        {
            this.ActiveMultiplier = 1;
            
            foreach (Transform child in this.Multipliers.transform)
            {
                var multiplier = child.GetComponent<Multiplier>();
                var button = child.GetComponent<Button>();

                if (multiplier != null)
                {
                    multiplier.Active = (multiplier.Amount == 1);

                    if (button != null)
                    {
                        var color = multiplier.Amount == 1 ? Controller.Instance.GetActiveMultiplierColor() : Controller.Instance.GetInactiveMultiplierColor();
                        button.targetGraphic.GetComponent<Image>().color = color;
                    }
                    
                }
            }
        }

        /// <summary>
        /// Replaces the multiplier buttons with one per DeliveryTimes entry, in list order. Unity
        /// destroys the old children at the end of the frame, not immediately.
        /// </summary>
        private void InitializeMultipliers()
        {
            foreach (Transform child in this.Multipliers.transform)
            {
                Destroy(child.gameObject);
            }

            foreach (var time in this.DeliveryTimes)
            {
                var multiplierObject = Instantiate(Resources.Load("Prefabs/Collection/Multiplier")) as GameObject;

                if (multiplierObject == null)
                {
                    continue;
                }

                var multiplier = multiplierObject.GetComponent(typeof(Multiplier)) as Multiplier;

                if (multiplier == null)
                {
                    continue;
                }

                // A quantity of 5, for example, gives the label "x5".
                multiplier.Title.text = "x" + time.Quantity;
                multiplier.Amount = time.Quantity;

                if (time.Quantity == 1)
                {
                    multiplier.Active = true;
                    multiplierObject.GetComponent<Button>().targetGraphic.GetComponent<Image>().color = Controller.Instance.GetActiveMultiplierColor();
                    this.ActiveMultiplier = time.Quantity;
                }
                else
                {
                    multiplier.Active = false;
                    multiplierObject.GetComponent<Button>().targetGraphic.GetComponent<Image>().color = Controller.Instance.GetInactiveMultiplierColor();
                }

                ShowOffer(multiplier, time);

                multiplier.transform.SetParent(this.Multipliers.transform);
                multiplier.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }

        /// <summary>
        /// Discount is the factor applied to the price, so a value below 1 shows a badge with the
        /// percentage off. For example, 0.85 gives (1 - 0.85) × 100 = 15, shown as "15%". A factor
        /// of 1 or more hides the badge.
        /// </summary>
        private static void ShowOffer(Multiplier multiplier, DeliveryTime deliveryTime)
        {
            if (deliveryTime.Discount < 1)
            {
                multiplier.Offer.SetActive(true);
                multiplier.Discount.text = Math.Round((1 - deliveryTime.Discount) * 100) + "%";
            }
            else
            {
                multiplier.Offer.SetActive(false);
            }
        }

        /// <summary>
        /// Price is the sum of the selected items' coin costs times the discount factor times the
        /// multiplier. For example, costs of 100 and 50 at multiplier 3 with discount 0.9 give 150
        /// × 0.9 × 3 = 405.
        /// </summary>
        public void Recalculate()
        {

            int deliverySlots = UserController.Instance.User.Stats.deliverySlots;
            int deliveries = UserController.Instance.User.Stockroom.Deliveries.Count;

            int freeDeliverySlots = deliverySlots - deliveries;

            // Looks up each selected id in the catalog and sums its coin cost as a float, starting
            // from 0.
            var total = this.ActiveItems.Select(id => CatalogController.Instance.GetItem(id).CostInCoins).Aggregate<int, float>(0, (current, cost) => current + cost);

            this.TotalPrice = (int) Math.Round(total * GetDiscountByMultiplier(this.ActiveMultiplier) * this.ActiveMultiplier);

            YouPayText.text = MWFormatting.PriceFormat(this.TotalPrice);

            float totalEarnToCost = 0;

            foreach (var id in this.ActiveItems)
            {
                var item = CatalogController.Instance.GetItem(id);

                // An item's own markup is used unless its whole-number part is 0. That sends both
                // 0 and fractions such as 0.5 to the game-wide markup.
                float markup = (int)item.Markup != 0 ? item.Markup : GameController.Instance.Game.Markup;

                totalEarnToCost += item.CostInCoins * markup;
            }
            
            // Earnings apply the multiplier but not the discount. For example, a markup of 1.5 on
            // costs totalling 150 at multiplier 3 gives 675.
            this.TotalEarn = (int) Math.Round(totalEarnToCost * this.ActiveMultiplier);

            YouEarnText.text = MWFormatting.PriceFormat(this.TotalEarn);

            if (UserController.Instance.User.IsVip)
            {
                this.IsDeliveryInstant = true;
                this.DeliveryInstantToggleButton.interactable = false;
                DeliveryInText.text = "Instant";
                DeliverySlotsText.text = "~";

                this.DeliveryPrice = 0;
                DeliveryInstantPrice.text = "FREE";
                DeliveryInstantIconObject.SetActive(false);

                var image = this.DeliveryInstantToggleButton.GetComponent<Image>();

                if (image != null)
                {
                    image.sprite = Resources.Load<Sprite>("Sprites/Common/ToggleIconOn");
                }
            }
            else
            {
                var unit = "m";
                var seconds = GetTimeByMultiplier(this.ActiveMultiplier);
                // The division truncates because both values are whole numbers. 5400 s stays
                // "90m", 7200 s becomes "2h", and 9000 s (150 minutes) also shows "2h".
                var minutes = seconds/60;

                if (minutes > 90)
                {
                    minutes = minutes/60;
                    unit = "h";
                }

                DeliveryInText.text = this.IsDeliveryInstant ? "Instant" : minutes + unit;
                // Shown as selected count over free slots, for example "3/2".
                DeliverySlotsText.text = this.IsDeliveryInstant ? "~" : ActiveItems.Count + "/" + freeDeliverySlots;

                this.DeliveryPrice = this.IsDeliveryInstant ? ActiveItems.Count : 0;
                DeliveryInstantPrice.text = this.DeliveryPrice.ToString();
                DeliveryInstantIconObject.SetActive(true);
            }

            // The coin total turns green or red depending on whether the user can afford it, and
            // the credit price turns yellow or red in the same way. For VIP users the credit price
            // is 0, so only a negative credit balance would turn it red.
            if (this.TotalPrice <= UserController.Instance.Coins && this.DeliveryPrice <= UserController.Instance.Credits)
            {
                YouPayText.color = SpriteHelper.ColorGreen;
                DeliveryInstantPrice.color = SpriteHelper.ColorYellow;
            }
            else if (this.TotalPrice <= UserController.Instance.Coins && this.DeliveryPrice > UserController.Instance.Credits)
            {
                YouPayText.color = SpriteHelper.ColorGreen;
                DeliveryInstantPrice.color = SpriteHelper.ColorRed;
            }
            else if (this.TotalPrice > UserController.Instance.Coins && this.DeliveryPrice <= UserController.Instance.Credits)
            {
                YouPayText.color = SpriteHelper.ColorRed;
                DeliveryInstantPrice.color = SpriteHelper.ColorYellow;
            }
            else if (this.TotalPrice > UserController.Instance.Coins && this.DeliveryPrice > UserController.Instance.Credits)
            {
                YouPayText.color = SpriteHelper.ColorRed;
                DeliveryInstantPrice.color = SpriteHelper.ColorRed;
            }

            // The order button is disabled only when a normal delivery needs more slots than are
            // free. Coin and credit shortfalls leave it enabled and are caught in the confirm
            // handlers.
            if (!this.IsDeliveryInstant && this.ActiveItems.Count > freeDeliverySlots)
            {
                DeliverySlotsText.color = SpriteHelper.ColorRed;

                this.OrderButton.interactable = false;
            }
            else
            {
                DeliverySlotsText.color = Color.white;

                this.OrderButton.interactable = true;
            }
        }

        /// <summary>
        /// A multiplier not found in DeliveryTimes applies no discount (factor 1).
        /// </summary>
        public float GetDiscountByMultiplier(int multiplier)
        {
            var deliveryTime = this.DeliveryTimes.FirstOrDefault(x=>x.Quantity == multiplier);

            return deliveryTime != null ? deliveryTime.Discount : 1f;
        }

        /// <summary>
        /// A multiplier not found in DeliveryTimes falls back to 60 seconds.
        /// </summary>
        public int GetTimeByMultiplier(int multiplier)
        {
            var deliveryTime = this.DeliveryTimes.FirstOrDefault(x => x.Quantity == multiplier);

            return deliveryTime != null ? deliveryTime.Time : 60;
        }

        /// <summary>
        /// Sets the title, clears the old item objects and builds new ones from the avatar's item
        /// ids in order. Ids missing from the catalog result, null items, avatar parts and items
        /// with zero coin cost are skipped.
        /// </summary>
        private void CollectionChangeHandler(Collection collection)
        {
            this.Title.text = collection.Name;

            foreach (Transform child in this.Content.transform)
            {
                Destroy(child.gameObject);
            }

            var itemIds = collection.Avatar.Items;

            var items = CatalogController.Instance.GetItems(itemIds);

            this.ActiveItems = new List<long>();

            var i = 0;

            foreach (var id in itemIds)
            {
                if (!items.ContainsKey(id))
                {
                    continue;
                }

                var item = items[id];

                if (item == null)
                {
                    continue;
                }

                if (item.Type == (int)ItemType.AvatarPart || item.CostInCoins == 0)
                {
                    continue;
                }

                // The counter rises before instantiation, so if the first eligible item's prefab
                // or component fails to load, no item is preselected.
                i++;

                var itemObject = Instantiate(Resources.Load("Prefabs/Collection/item")) as GameObject;

                if (itemObject == null)
                {
                    continue;
                }

                var uiItem = itemObject.GetComponent(typeof (Item)) as Item;

                if (uiItem == null)
                {
                    continue;
                }

                uiItem.Id = item.Id;

                uiItem.transform.SetParent(this.Content.transform);
                uiItem.transform.localScale = new Vector3(1f, 1f, 1f);

                // Only the first eligible item starts selected, so the initial totals cover one
                // item.
                if (i == 1)
                {
                    this.ActiveItems.Add(uiItem.Id);
                    uiItem.Active = true;
                    uiItem.SelectedBackground.SetActive(true);
                    uiItem.UnselectedBackground.SetActive(false);
                }
                else
                {
                    uiItem.Active = false;
                    uiItem.SelectedBackground.SetActive(false);
                    uiItem.UnselectedBackground.SetActive(true);
                }

                uiItem.LoadItem(this.Content, item);
            }

            this.Recalculate();
        }
    }
}
