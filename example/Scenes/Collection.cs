// The Collection scene (opened from Home): the tabs, the filter and page buttons, three avatar cards with their lock
// overlays, the order panel, the tutorial overlays of steps 17-21, and the prefabs the scene instantiates.
using Ralleno.Managers;
using Ralleno.Scenes.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the Collection scene's hierarchy. Nothing here hands the tab wrapper, the filter,
        /// previous and next buttons or the card wrapper to the controller. Those objects carry
        /// only their tags, so a tag is the only link to them that this builder sets up, and
        /// renaming a tag cuts that link.
        /// </summary>
        [Scene("Collection")]
        static void Collection()
        {
            Camera();
            var canvas = Build.Add<Canvas>("Canvas").transform;
            canvas.gameObject.AddComponent<SwipeManager>();
            // The TransitionButton on this button is given Home as its target scene.
            Build.Button("HomeButton", canvas, "Home").gameObject.AddComponent<TransitionButton>().TargetScene = TransitionManager.Scene.Home;

            Build.Object("Tabs", canvas).tag = "CollectionTabWrapper";
            Build.Button("FilterButton", canvas, "Lowest").tag = "CollectionFilterButton";
            Build.Button("PreviousButton", canvas, "<").tag = "CollectionPreviousButton";
            Build.Button("NextButton", canvas, ">").tag = "CollectionNextButton";

            var cards = Build.Object("Collections", canvas);
            cards.tag = "CollectionContentWrapper";
            // The loop runs for i = 1, 2 and 3, which builds Card1, Card2 and Card3 under the
            // tagged "Collections" wrapper.
            for (int i = 1; i <= 3; i++) CollectionCard(cards.transform, "Card" + i);

            // The order panel starts before the controller, which hides it: its Start has hooked the collection change by then.
            var blockRaycast = Build.Image("BlockRaycast", canvas).gameObject;
            CollectionOrder(canvas);
            // The controller gets the raycast blocker built above as a field. The tabs, buttons
            // and cards reach it only through their tags.
            Build.Add<Controller>("Controller", canvas).BlockRaycast = blockRaycast;

            var tutorial = Build.Add<Tutorial>("Tutorial", canvas);
            // Each step GameObject goes into the Tutorial field that matches its number. The last
            // argument becomes the label of the step's button.
            tutorial.Step17 = CollectionTutorialStep(tutorial.transform, 17, "This collection is yours: tap it to order its clothes for your store.", "Open");
            tutorial.Step18 = CollectionTutorialStep(tutorial.transform, 18, "These are the clothes of the collection. Pick the ones you want to sell.", "Next");
            tutorial.Step19 = CollectionTutorialStep(tutorial.transform, 19, "Order more of each at once and pay less for each.", "x10");
            tutorial.Step20 = CollectionTutorialStep(tutorial.transform, 20, "Instant delivery brings them to your stockroom right away.", "Order");
            tutorial.Step21 = CollectionTutorialStep(tutorial.transform, 21, "Your clothes are in your stockroom. Let's go back to your store!", "Home");
        }

        /// <summary>
        /// Builds a card: a button holding an Element whose Avatar, Title and LockBlock fields
        /// point at children built here. The title text sits inside the TitleBanner image. The
        /// LockBlock holds a lock image and five objects it keeps in fields: the free-unlock title
        /// and body, the required level, and the two price icons.
        /// </summary>
        static void CollectionCard(Transform parent, string name)
        {
            var card = Build.Button(name, parent);
            var element = card.gameObject.AddComponent<Element>();
            element.Avatar = Avatar(card.transform).gameObject;
            element.Title = Build.Text("Title", Build.Image("TitleBanner", card.transform).transform);

            var block = Build.Add<LockBlock>("LockBlock", card.transform);
            element.LockBlock = block.gameObject;
            Build.Image("Lock", block.transform);
            block.FreeUnlockTitle = Build.Text("FreeUnlockTitle", block.transform, "Free unlock").gameObject;
            block.FreeUnlockBody = Build.Text("FreeUnlockBody", block.transform).gameObject;
            block.RequiredLevel = Build.Text("RequiredLevel", block.transform).gameObject;
            // Each price is an icon loaded by its sprite path, with a child named "Text". No field
            // holds that text, so it can only be reached under its icon's object.
            block.PriceInCredits = Build.Image("PriceInCredits", block.transform, "Sprites/UI/Common/Icons/Credits").gameObject;
            Build.Text("Text", block.PriceInCredits.transform);
            block.PriceInCoins = Build.Image("PriceInCoins", block.transform, "Sprites/UI/Common/Icons/Coins").gameObject;
            Build.Text("Text", block.PriceInCoins.transform);
        }

        /// <summary>
        /// Builds the order panel as one Order component tagged CollectionOrderWrapper. Every child
        /// is a direct child of the panel. The fixed labels ("You pay", "Delivery in" and so on)
        /// are not kept anywhere. Only the value texts, buttons and containers beside them are
        /// stored on Order.
        /// </summary>
        static void CollectionOrder(Transform parent)
        {
            var order = Build.Add<Order>("Order", parent);
            order.tag = "CollectionOrderWrapper";
            var panel = order.transform;
            order.Title = Build.Text("Title", panel);
            order.CloseButton = Build.Button("CloseButton", panel, "Close");
            // Items and Multipliers are created empty. This builder adds no children to either.
            order.Content = Build.Object("Items", panel);
            order.SelectAllButton = Build.Button("SelectAllButton", panel, "Select All");
            order.Multipliers = Build.Object("Multipliers", panel);
            Build.Text("YouPayLabel", panel, "You pay");
            order.YouPayText = Build.Text("YouPay", panel);
            Build.Text("YouEarnLabel", panel, "You earn");
            order.YouEarnText = Build.Text("YouEarn", panel);
            Build.Text("DeliveryInLabel", panel, "Delivery in");
            order.DeliveryInText = Build.Text("DeliveryIn", panel);
            Build.Text("DeliverySlotsLabel", panel, "Delivery slots");
            order.DeliverySlotsText = Build.Text("DeliverySlots", panel);
            Build.Text("InstantLabel", panel, "Instant delivery");
            order.DeliveryInstantToggleButton = Build.Button("InstantToggle", panel);
            // The instant toggle starts with the off sprite from Resources. If that path has no
            // sprite, Resources.Load returns null and the button has no sprite.
            order.DeliveryInstantToggleButton.image.sprite = Resources.Load<Sprite>("Sprites/Common/ToggleIconOff");
            order.DeliveryInstantPrice = Build.Text("InstantPrice", panel);
            order.DeliveryInstantIconObject = Build.Image("InstantPriceIcon", panel, "Sprites/UI/Common/Icons/Credits").gameObject;
            order.OrderButton = Build.Button("OrderButton", panel, "Order");
        }

        /// <summary>
        /// Builds one collection tutorial step and returns its GameObject so the caller can store
        /// it. The name is "Step" plus the number, so 17 gives "Step17", and Number holds the same
        /// value. The button's object is kept in Iteractable.
        /// </summary>
        static GameObject CollectionTutorialStep(Transform parent, int number, string text, string action)
        {
            var step = Build.Add<TutorialStep>("Step" + number, parent, false);
            step.Number = number;
            Build.Text("Text", step.transform, text);
            step.Iteractable = Build.Button("Button", step.transform, action).gameObject;
            return step.gameObject;
        }

        /// <summary>
        /// A bare button named "type", built with no parent.
        /// </summary>
        [Prefab("Prefabs/Collection/type")]
        static GameObject CollectionTab()
        {
            return Build.Button("type", null).gameObject;
        }

        /// <summary>
        /// The item prefab puts an Item component on a button. It gets two alternative backgrounds
        /// (unselected and selected), a progress image, a preview image, a title and a price.
        /// </summary>
        [Prefab("Prefabs/Collection/item")]
        static GameObject CollectionItem()
        {
            var item = Build.Button("item", null).gameObject.AddComponent<Item>();
            item.UnselectedBackground = Build.Image("Unselected", item.transform).gameObject;
            item.SelectedBackground = Build.Image("Selected", item.transform).gameObject;
            item.ProgressImage = Build.Image("Progress", item.transform);
            item.Image = Build.Image("Preview", item.transform);
            // The AspectRatioFitter is added with its default settings.
            item.Image.gameObject.AddComponent<AspectRatioFitter>();
            item.Title = Build.Text("Title", item.transform);
            item.Price = Build.Text("Price", item.transform);
            return item.gameObject;
        }

        /// <summary>
        /// Discount is a child of the Offer object, so deactivating Offer hides the discount with
        /// it.
        /// </summary>
        [Prefab("Prefabs/Collection/Multiplier")]
        static GameObject CollectionMultiplier()
        {
            var multiplier = Build.Button("Multiplier", null).gameObject.AddComponent<Multiplier>();
            multiplier.Title = Build.Text("Title", multiplier.transform);
            multiplier.Offer = Build.Image("Offer", multiplier.transform).gameObject;
            multiplier.Discount = Build.Text("Discount", multiplier.Offer.transform);
            return multiplier.gameObject;
        }
    }
}
