/*
 * Drives Home's edit lists through a session and checks both the scene objects and the server's
 * stored player. It covers previewing, buying and applying floor decorations, a move during a
 * preview load, restocking from the inventory, and deliveries ordered in the Collection scene.
 * Order and BackHome move the session between Collection and Home. Order winds the server clock
 * back before placing an order and forward again after, so the order is stamped that long ago. One
 * test restarts with a new server that reads a state file, to show a due delivery is granted only
 * once.
 */
using System;
using System.IO;
using Example;
using Ralleno.Scenes.Home.EditMode;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Home's edit lists: decorations, restocking goods on shelves, deliveries from Collections' orders.</summary>
    [Collection("Engine")]
    public class HomeDecorationTests
    {
        /// <summary>
        /// Reads a Text by object path. A missing object throws instead of returning null.
        /// </summary>
        static string Text(GameSession game, string name) { return game.Find(name).GetComponent<Text>().text; }

        /// <summary>
        /// Floor 1 of the server's copy of the player, read after each action to confirm it was
        /// saved.
        /// </summary>
        static Ralleno.Entities.Store Floor(GameSession game) { return game.ServerPlayer.Floors[1]; }

        /// <summary>In Collections: the first collection's order of the items given (the first is picked at first), at a
        /// multiplier (1 = x1), placed the time given ago; instantly or for delivery.</summary>
        static void Order(GameSession game, int[] items, int multiplier, TimeSpan ago, bool instantly = false)
        {
            // The scene is switched only when needed, so a second order can follow the first
            // without leaving Collection.
            if (Player.ActiveScene != "Collection")
            {
                game.Click("ButtonCollection");
                game.RunUntilScene("Collection");
            }
            game.Click("Card1");
            // Items and multipliers are picked by the number after "#" in their clone names.
            foreach (var item in items) game.Click("item(Clone)#" + item);
            game.Click("Multiplier(Clone)#" + multiplier);
            if (instantly) game.Click("InstantToggle");
            // Winding the server clock back by the given time before ordering, and forward after,
            // stamps the order that long in the past. ActionButton confirms the order dialog.
            game.Server.Advance(-ago);
            game.Click("OrderButton");
            game.Click("ActionButton");
            game.Server.Advance(ago);
        }

        static void BackHome(GameSession game)
        {
            game.Click("HomeButton");
            game.RunUntilScene("Home");
        }

        [Fact]
        public void ADecorationIsPreviewedThenBoughtOrApplied()
        {
            using (var game = HomeTests.AtHome())
            {
                HomeTests.OpenList(game, "ButtonFurniture", "SHELVES");
                game.Click("1001"); // a piece of furniture: nothing to preview
                HomeTests.Tap(game, "ButtonBack");
                HomeTests.Tap(game, "ButtonDecorations");
                HomeTests.Tap(game, "[FLOOR]");
                game.Click("1132");
                // Tapping 1132 previews that floor in the scene. ButtonDone without buying brings
                // back 1131.
                Assert.True(game.Find("201 1132_0") != null);
                HomeTests.Tap(game, "ButtonDone");
                Assert.True(game.Find("201 1131_0") != null);

                HomeTests.Tap(game, "ButtonEdit");
                game.Click("1132/ButtonBuy");
                game.Click("ActionButton");
                // The floor is then saved on the server as 1132, and its button reads APPLY.
                Assert.Equal(14, game.ServerPlayer.Stats.credit); // 6 credits below its level
                Assert.Equal(1132, Floor(game).Customization.Floor);
                Assert.Equal("APPLY", Text(game, "1132/ButtonBuy/Price"));
                HomeTests.Tap(game, "ButtonDone");
                Assert.True(game.Find("201 1132_0") != null);

                HomeTests.Tap(game, "ButtonEdit");
                // Applying the floor already owned switches to it at once, with no confirmation
                // and no charge: credits stay at 14.
                game.Click("1131/ButtonBuy");
                Assert.Equal(1131, Floor(game).Customization.Floor);
                Assert.True(game.Find("201 1131_0") != null);
                Assert.Equal(14, game.ServerPlayer.Stats.credit);
            }
        }

        [Fact]
        public void AGoodMovesWhileAPreviewedRegisterIsStillLoading()
        {
            using (var game = HomeTests.AtHome())
            {
                HomeTests.Tap(game, "ButtonEdit");
                game.Click("Chain Clutch");
                HomeTests.Tap(game, "ButtonDecorations");
                HomeTests.Tap(game, "[REGISTER]");
                // Host.Click is called directly, not game.Click, so no frames are settled and the
                // picture is still loading when the drag starts.
                Assert.True(Host.Click("1102")); // the Neon Register's picture is on its way
                HomeTests.Drag(game, "Chain Clutch", "[4, 3] : Wall");
                // No exception was raised while the load was pending, and the clutch was saved in
                // slot 2 of shelf 1.
                Assert.Empty(Player.Exceptions);
                Assert.Equal(2011, Floor(game).Goods["1"]["2"]);
            }
        }

        [Fact]
        public void AGoodOnAShelfIsRestockedFromTheInventoryAndAReturnedOneIsNot()
        {
            using (var game = HomeTests.AtHome())
            {
                Order(game, new[] { 4, 1 }, 1, TimeSpan.Zero, true); // the Chain Clutch, which stands on the shelf
                BackHome(game);
                HomeTests.Tap(game, "ButtonEdit");
                game.Click("Silk Camisole");
                game.Click("ButtonReturnStoreItem");
                HomeTests.Tap(game, "ButtonStockroom");
                HomeTests.Tap(game, "[INVENTORY]");
                // The returned Silk Camisole shows as x3 in the inventory but has no restock
                // button.
                Assert.Equal("x3", Text(game, "2008/Tag/TextTag"));
                Assert.Null(game.Find("2008/ButtonRestock"));

                // The Chain Clutch offers "Restock x1" and its row is not interactable. Restocking
                // raises the shelf's merchandise to 5, removes the item from the server inventory
                // and drops its row.
                Assert.Equal("Restock x1", Text(game, "2011/ButtonRestock/Text"));
                Assert.False(game.Find("2011").GetComponent<MWHomeEditScrollItemUI>().Button.interactable);
                game.Click("2011/ButtonRestock");
                Assert.Equal(5, Floor(game).Merchandise["2011"]);
                Assert.False(game.ServerPlayer.Stockroom.Inventory.ContainsKey(2011));
                Assert.Null(game.Find("2011"));
            }
        }

        [Fact]
        public void ADeliveryCountsDownThenMovesToTheInventory()
        {
            using (var game = HomeTests.AtHome())
            {
                Order(game, new int[0], 2, TimeSpan.FromMinutes(30)); // 5 Striped Tees, due now
                Order(game, new[] { 2, 1 }, 1, TimeSpan.Zero);        // a Cargo Pants in 5 minutes
                BackHome(game);
                HomeTests.OpenList(game, "ButtonStockroom", "DELIVERY");
                // The Cargo Pants show under five minutes left. The Striped Tees that were due
                // moved to the inventory as 5, and only one delivery remains.
                Assert.StartsWith("4m ", Text(game, "2003/DeliveryBar/BarText"));
                Assert.Null(game.Find("2002"));
                Assert.Equal(5, game.ServerPlayer.Stockroom.Inventory[2002]);
                Assert.Single(game.ServerPlayer.Stockroom.Deliveries);

                HomeTests.Tap(game, "[INVENTORY]");
                Assert.Equal("x5", Text(game, "2002/Tag/TextTag"));
            }
        }

        [Fact]
        public void ADeliveryOrderedBeforeRestartsArrivesOnce()
        {
            // The server keeps its state in a file in a new temp directory, so a second server
            // started later reads it. The setting is cleared in finally so later tests don't use
            // it.
            var state = Path.Combine(Directory.CreateTempSubdirectory("server-").FullName, "server-players.json");
            Environment.SetEnvironmentVariable(GameServer.Server.StateSetting, state);
            try
            {
                string dataPath;
                using (var game = HomeTests.AtHome())
                {
                    Order(game, new int[0], 2, TimeSpan.FromMinutes(30)); // 5 Striped Tees, due now
                    // The player's data path is kept so the second session starts as the same
                    // device.
                    dataPath = game.DataPath;
                }
                // A new server on the same state file, with the old data path, acts as a restart.
                // The due delivery is counted once, as 5 in the inventory, and the delivery list
                // is empty.
                using (var game = new GameSession(GameServer.Server.Start(), dataPath))
                {
                    game.RunUntilScene("Home");
                    HomeTests.OpenList(game, "ButtonStockroom", "DELIVERY");
                    Assert.Equal(5, game.ServerPlayer.Stockroom.Inventory[2002]);
                    Assert.Empty(game.ServerPlayer.Stockroom.Deliveries);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable(GameServer.Server.StateSetting, null);
            }
        }

        [Fact]
        public void TheDeliveryBarFillsByTheShareOfItsTimeGone()
        {
            using (var game = HomeTests.AtHome())
            {
                Order(game, new int[0], 4, TimeSpan.FromHours(3)); // 4 hours' delivery, ordered 3 hours ago
                BackHome(game);
                HomeTests.OpenList(game, "ButtonStockroom", "DELIVERY");
                var bar = game.Find("2002/DeliveryBar").GetComponent<DeliveryBar>();
                // With one of four hours left, the text starts with "59m" and the bar is filled to
                // 0.75, to two decimals. The right end cap stays hidden at this fill, and the
                // delivery is still pending.
                Assert.StartsWith("59m ", bar.BarText.text);
                Assert.Equal(0.75f, bar.BarFiller.fillAmount, 2);
                Assert.False(bar.BarFillerRightEndCap.gameObject.activeSelf);
                Assert.Single(game.ServerPlayer.Stockroom.Deliveries);
            }
        }
    }
}
