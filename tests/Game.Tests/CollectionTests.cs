/*
 * UI tests of the Collection scene. Each test starts a new game session through Open, which can
 * edit the server's catalogue before the first run and the player after it, restart so the client
 * loads the edited player, set the tutorial step and then load the scene. Tests click objects by
 * name or path and drag with Host.Drag followed by Player.Settle. They compare the on-screen text,
 * read through Text and Cards, with the server's stored player and the client's UserController.
 * The money figures in the assertions are derived from the starting 5000 coins and 20 credits.
 */
using System.Linq;
using Example;
using Ralleno.Controllers;
using Ralleno.Helpers;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The Collection scene, opened from Home. The new guest owns Weekend Casual (1); Regular by level: Weekend Casual 1
    /// (owned), Autumn Walk 1 (700 coins), Starlight 2 (3000 coins / 12 credits), Night Out 5 (10 credits); Premium:
    /// Evening Glam 3 (one free premium unlock); VIP: Riviera Resort (30 credits). 5000 coins, 20 credits, level 1.
    /// </summary>
    [Collection("Engine")]
    public class CollectionTests
    {
        /// <summary>A new guest reaches Home, where the tutorial stands at the step given (0: finished); then Home opens the scene.</summary>
        static GameSession Open(int step = 0, System.Action<GameServer.Player> setUp = null, System.Action<GameServer.Data> data = null)
        {
            var game = new GameSession();
            // Catalogue edits go in before the first run, so the very first load already sees
            // them.
            data?.Invoke(game.Server.Data);
            game.RunUntilScene("Home");
            // A player edit is made on the server after the first start, so NewStart and a second
            // run to Home are needed before the client loads it.
            if (setUp != null)
            {
                setUp(game.ServerPlayer);
                game.NewStart();
                game.RunUntilScene("Home");
            }
            // The step is set directly before the scene loads; 0 means the tutorial is finished.
            TutorialManager.Step = step;
            TransitionManager.Scene.Collection.LoadScene(true);
            game.RunUntilScene("Collection");
            return game;
        }

        static string Text(GameSession game, string name)
        {
            var go = game.Find(name);
            // A missing object gives null instead of throwing, so tests can check for absence
            // through the text.
            return go == null ? null : go.GetComponent<Text>().text;
        }

        static string[] Cards(GameSession game)
        {
            // Titles of whichever of the three cards exist, in card order; a last page holding one
            // collection yields one title.
            return new[] { "Card1", "Card2", "Card3" }.Select(card => Text(game, card + "/TitleBanner/Title")).Where(t => t != null).ToArray();
        }

        /// <summary>
        /// "N0" adds the current culture's thousands separators and no decimals, so N(3000) matches
        /// the way the scene prints 3000.
        /// </summary>
        static string N(long value) { return value.ToString("N0"); }

        [Fact]
        public void BrowseShowsTheTabsAndDressedCardsWithTheirLocks()
        {
            using (var game = Open())
            {
                // The Regular tab starts selected, which its _down sprite shows.
                Assert.Equal(new[] { "Reg_icon_down", "premium_icon", "Vip_icon" }, game.Find("Tabs").GetComponentsInChildren<Image>().Select(i => i.sprite.name));
                Assert.Equal(new[] { "Weekend Casual", "Autumn Walk", "Starlight" }, Cards(game));
                // Weekend Casual is owned, so it has no lock; Autumn Walk shows its 700-coin
                // price, and Starlight, being above level 1, shows its level and its credit price.
                Assert.Null(game.Find("Card1/LockBlock"));
                Assert.Equal("700", Text(game, "Card2/LockBlock/PriceInCoins/Text"));
                Assert.Equal("Level 2", Text(game, "Card3/LockBlock/RequiredLevel"));
                Assert.Equal("12", Text(game, "Card3/LockBlock/PriceInCredits/Text"));
                // At least one sprite is set on the owned card's avatar.
                Assert.Contains(game.Find("Card1/Avatar").GetComponentsInChildren<SpriteRenderer>(), r => r.sprite != null);

                game.Click("type(Clone)#2");
                // The premium tab's only collection shows the free unlocks remaining in place of a
                // credit price.
                Assert.Equal(new[] { "Evening Glam" }, Cards(game));
                Assert.Equal("1 Remaining", Text(game, "Card1/LockBlock/FreeUnlockBody"));
                Assert.Null(game.Find("Card1/LockBlock/PriceInCredits"));

                game.Click("type(Clone)#3");
                Assert.Equal(new[] { "Riviera Resort" }, Cards(game));
                Assert.Equal("30", Text(game, "Card1/LockBlock/PriceInCredits/Text"));
                // Selecting VIP switches its tab to the _down sprite.
                Assert.Equal("Vip_icon_down", game.Find("type(Clone)#3").GetComponent<Image>().sprite.name);
            }
        }

        [Fact]
        public void ACardShowsNoCreditPriceForALevelLockSoldForCoinsOnly()
        {
            // Autumn Walk: level 3, coins only. Lowest: Starlight (12 credits) on Card2; Highest: Autumn Walk there.
            using (var game = Open(0, null, d => { var autumn = d.Collections.Single(c => c.Name == "Autumn Walk"); autumn.RequiredLevel = 3; autumn.CostInCredits = ""; }))
            {
                // Under Lowest, Starlight (level 2) now comes before Autumn Walk (level 3) and
                // sits on Card2.
                Assert.Equal("12", Text(game, "Card2/LockBlock/PriceInCredits/Text"));
                game.Click("FilterButton");
                // After one filter click Autumn Walk is on Card2; it shows its level lock, but
                // with CostInCredits emptied it shows no credit price.
                Assert.Equal("Autumn Walk", Text(game, "Card2/TitleBanner/Title"));
                Assert.Equal("Level 3", Text(game, "Card2/LockBlock/RequiredLevel"));
                Assert.Null(game.Find("Card2/LockBlock/PriceInCredits"));
            }
        }

        [Fact]
        public void FilterCyclesLowestHighestLockedUnlocked()
        {
            using (var game = Open())
            {
                // Each click moves the filter on, from Lowest to Highest to Locked to Unlocked and
                // back to Lowest.
                game.Click("FilterButton");
                Assert.Equal("Highest", Text(game, "FilterButton/Text"));
                Assert.Equal(new[] { "Night Out", "Starlight", "Autumn Walk" }, Cards(game));

                game.Click("FilterButton");
                Assert.Equal("Locked", Text(game, "FilterButton/Text"));
                Assert.Equal(new[] { "Autumn Walk", "Starlight", "Night Out" }, Cards(game));

                game.Click("FilterButton");
                Assert.Equal("Unlocked", Text(game, "FilterButton/Text"));
                // Unlocked holds only the owned collection.
                Assert.Equal(new[] { "Weekend Casual" }, Cards(game));

                game.Click("FilterButton");
                Assert.Equal("Lowest", Text(game, "FilterButton/Text"));
                Assert.Equal(new[] { "Weekend Casual", "Autumn Walk", "Starlight" }, Cards(game));
            }
        }

        [Fact]
        public void ArrowsAndSwipesPageThroughTheCollections()
        {
            using (var game = Open())
            {
                // Four regular collections at three per page make two pages: the first has no
                // Previous button and the second has no Next button.
                Assert.Null(game.Find("PreviousButton"));
                game.Click("NextButton");
                Assert.Equal(new[] { "Night Out" }, Cards(game));
                Assert.Null(game.Find("NextButton"));

                // Dragging right goes back a page, and dragging left goes forward.
                Assert.True(Host.Drag("Collections", 300, 0));
                Player.Settle();
                Assert.Equal(new[] { "Weekend Casual", "Autumn Walk", "Starlight" }, Cards(game));

                Assert.True(Host.Drag("Collections", -300, 0));
                Player.Settle();
                Assert.Equal(new[] { "Night Out" }, Cards(game));

                game.Click("PreviousButton");
                Assert.Equal("Weekend Casual", Cards(game)[0]);
            }
        }

        [Fact]
        public void BuyingACollectionPaysUnlocksItAndOpensItsOrder()
        {
            using (var game = Open())
            {
                // Clicking a locked card asks for confirmation, which ActionButton gives.
                game.Click("Card2");
                Assert.Equal("Are you sure you want to buy 'Autumn Walk' collection?", Text(game, "Dialogue/Question"));
                game.Click("ActionButton");

                // 5000 − 700 = 4300 on both server and client, and the collection is stored under
                // key "5".
                Assert.Equal(4300, game.ServerPlayer.Stats.coins);
                Assert.Equal(4300, UserController.Instance.Coins);
                Assert.True(game.ServerPlayer.User.Collections.ContainsKey("5"));
                // The card unlocks, and the collection's order replaces the collection list.
                Assert.Null(game.Find("Card2/LockBlock"));
                Assert.Equal("Autumn Walk", Text(game, "Order/Title"));
                Assert.Null(game.Find("Collections"));
            }
        }

        [Fact]
        public void BuyingChecksVipMoneyAndUsesFreeUnlocks()
        {
            // 600 coins, below Autumn Walk's price of 700.
            using (var game = Open(0, p => p.Stats.coins = 600))
            {
                game.Click("Card2");
                game.Click("ActionButton");
                // The failed buy leaves the 600 coins untouched.
                Assert.Equal("Not enough coins", Text(game, "Dialogue/Label"));
                Assert.Equal(600, game.ServerPlayer.Stats.coins);
                game.Click("CloseButton");

                // A free premium unlock opens Evening Glam without its 15 credits.
                game.Click("type(Clone)#2");
                game.Click("Card1");
                game.Click("ActionButton");
                Assert.True(game.ServerPlayer.User.Collections.ContainsKey("2"));
                // The free unlock keeps all 20 credits and brings the unlock count down to 0.
                Assert.Equal(20, UserController.Instance.Credits);
                Assert.Equal(0, UserController.Instance.User.Stats.premiumUnlocks);
                game.Click("CloseButton");

                // Above the player's level a regular collection costs credits.
                game.Click("type(Clone)#1");
                // Night Out (level 5) is on the second page; at level 1 it costs 10 credits,
                // leaving 10.
                game.Click("NextButton");
                game.Click("Card1");
                game.Click("ActionButton");
                Assert.Equal(10, game.ServerPlayer.Stats.credit);
                Assert.Equal(10, UserController.Instance.Credits);
                game.Click("CloseButton");

                game.Click("type(Clone)#3");
                game.Click("Card1");
                game.Click("ActionButton");
                // Riviera Resort only shows the VIP membership question, and no collection is
                // added.
                Assert.Equal("This is for VIP Club Members only. Join our VIP Club for access to special events and items!", Text(game, "Dialogue/Question"));
                Assert.False(game.ServerPlayer.User.Collections.ContainsKey("3"));
            }
        }

        [Fact]
        public void LockShowsThePriceOnceTheLevelIsReached()
        {
            // 1000 experience lifts the player to at least Starlight's level 2, and no free
            // premium unlocks remain.
            using (var game = Open(0, p => { p.Stats.experience = 1000; p.Stats.premiumUnlocks = 0; }))
            {
                // Once its level is reached, Starlight shows only its coin price, N(3000).
                Assert.Equal(N(3000), Text(game, "Card3/LockBlock/PriceInCoins/Text"));
                Assert.Null(game.Find("Card3/LockBlock/RequiredLevel"));
                Assert.Null(game.Find("Card3/LockBlock/PriceInCredits"));

                game.Click("type(Clone)#2");
                // With no free unlock left, Evening Glam shows its 15-credit price.
                Assert.Equal("15", Text(game, "Card1/LockBlock/PriceInCredits/Text"));
                Assert.Null(game.Find("Card1/LockBlock/PriceInCoins"));
                Assert.Null(game.Find("Card1/LockBlock/FreeUnlockBody"));
            }
        }

        [Fact]
        public void OrderingItemsCreatesTheirDeliveries()
        {
            using (var game = Open())
            {
                game.Click("Card1");
                // Weekend Casual's order lists its four items by title.
                Assert.Equal(new[] { "Striped Tee", "Cargo Pants", "White Sneakers", "Chain Clutch" },
                    game.Find("Items").GetComponentsInChildren<Text>().Where(t => t.name == "Title").Select(t => t.text));
                Assert.NotNull(game.Find("item(Clone)#4").transform.Find("Preview").GetComponent<Image>().sprite);

                // All four items at multiplier #2 give 5 of each: 2755 to pay, 3480 to earn, a
                // 30-minute delivery, and 4 of the 5 slots used.
                game.Click("SelectAllButton");
                game.Click("Multiplier(Clone)#2");
                Assert.Equal(N(2755), Text(game, "YouPay"));
                Assert.Equal(N(3480), Text(game, "YouEarn"));
                Assert.Equal("30m", Text(game, "DeliveryIn"));
                Assert.Equal("4/5", Text(game, "DeliverySlots"));

                game.Click("OrderButton");
                game.Click("ActionButton");

                var deliveries = game.ServerPlayer.Stockroom.Deliveries;
                // Each item gets one delivery of 5 on both the server and the client, and 2755
                // coins are paid.
                Assert.Equal(new long[] { 2002, 2003, 2009, 2011 }, deliveries.Select(d => d.ItemId));
                Assert.All(deliveries, d => Assert.Equal(5, d.Quantity));
                Assert.Equal(4, UserController.Instance.User.Stockroom.Deliveries.Count);
                Assert.Equal(5000 - 2755, UserController.Instance.Coins);
                Assert.Null(game.Find("Order"));
            }
        }

        [Fact]
        public void OrderTotalsFollowItemsMultiplierAndInstantDelivery()
        {
            // Only one delivery slot is available.
            using (var game = Open(0, p => p.Stats.deliverySlots = 1))
            {
                game.Click("Card1");
                // The order opens with one item selected at the base multiplier: 90 to pay, 108 to
                // earn, 5 minutes, and nothing extra for instant delivery.
                Assert.Equal("90", Text(game, "YouPay"));
                Assert.Equal("108", Text(game, "YouEarn"));
                Assert.Equal("5m", Text(game, "DeliveryIn"));
                Assert.Equal("0", Text(game, "InstantPrice"));

                // The last selected item stays selected.
                game.Click("item(Clone)#1");
                Assert.Equal("90", Text(game, "YouPay"));

                game.Click("item(Clone)#2");
                // Two items need two slots where one exists, so ordering is disabled.
                Assert.Equal("2/1", Text(game, "DeliverySlots"));
                Assert.False(game.Find("OrderButton").GetComponent<Button>().interactable);

                // Multiplier #4 raises the cost to 4800 and the delivery time to 4 hours.
                game.Click("Multiplier(Clone)#4");
                Assert.Equal(N(4800), Text(game, "YouPay"));
                Assert.Equal("4h", Text(game, "DeliveryIn"));

                // Instant delivery needs no slot, shown as ~, costs 2, and enables ordering again.
                game.Click("InstantToggle");
                Assert.Equal("Instant", Text(game, "DeliveryIn"));
                Assert.Equal("~", Text(game, "DeliverySlots"));
                Assert.Equal("2", Text(game, "InstantPrice"));
                Assert.True(game.Find("OrderButton").GetComponent<Button>().interactable);

                game.Click("item(Clone)#3");
                // A third item pushes the cost above the coins and turns it red; the order then
                // fails with Not enough coins and creates no delivery.
                Assert.Equal(SpriteHelper.ColorRed, game.Find("YouPay").GetComponent<Text>().color);
                game.Click("OrderButton");
                game.Click("ActionButton");
                Assert.Equal("Not enough coins", Text(game, "Dialogue/Label"));
                Assert.Empty(game.ServerPlayer.Stockroom.Deliveries);
            }
        }

        [Fact]
        public void TutorialLeadsThroughAnInstantOrderBackToHome()
        {
            // Starting at step 16 brings up Step17.
            using (var game = Open(16))
            {
                Assert.NotNull(game.Find("Step17"));
                // Swipes wait until the order is open.
                Assert.True(Host.Drag("Collections", -300, 0));
                Player.Settle();
                Assert.Equal("Weekend Casual", Cards(game)[0]);

                game.Click("Step17/Button");
                Assert.Equal("Weekend Casual", Text(game, "Order/Title"));
                game.Click("Step18/Button");
                game.Click("Step19/Button");
                // By Step19 the multiplier is set to 10.
                Assert.Equal(10, game.Find("Order").GetComponent<Ralleno.Scenes.Collections.Order>().ActiveMultiplier);
                game.Click("Step20/Button");

                // Step20 orders instantly: 10 of item 2002 go straight into the inventory, and 810
                // coins and one credit are paid.
                Assert.Equal(10, game.ServerPlayer.Stockroom.Inventory[2002]);
                Assert.Equal(5000 - 810, game.ServerPlayer.Stats.coins);
                Assert.Equal(19, game.ServerPlayer.Stats.credit);
                Assert.NotNull(game.Find("Step21"));

                game.Click("Step21/Button");
                game.RunUntilScene("Home");
                // Step21 returns Home with the tutorial at step 21.
                Assert.Equal(21, TutorialManager.Step);
            }
        }

        [Fact]
        public void ALostConnectionEndsTheWaitOfABuyOrAnOrder()
        {
            using (var game = Open())
            {
                // With the server stopped the buy fails: the loading animation ends and the card
                // stays locked.
                game.Server.Stop();
                game.Click("Card2");
                game.Click("ActionButton");
                Assert.False(TransitionManager.Instance.LoadingAnimation);
                Assert.True(game.Find("Card2/LockBlock") != null);

                // The order fails the same way, and the order stays open.
                game.Click("Card1");
                game.Click("OrderButton");
                game.Click("ActionButton");
                Assert.False(TransitionManager.Instance.LoadingAnimation);
                Assert.True(game.Find("Order") != null);
            }
        }
    }
}
