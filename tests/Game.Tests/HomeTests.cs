/*
 * Runs the Home scene against the game server through GameSession. After each tap, drag or click
 * it compares scene objects, found by name path, with the server's copy of the player. Paths such
 * as "[4, 2] : Wall/Chain Clutch" name a grid cell and what stands on it. AtHome, OpenList, Tap
 * and Drag are shared with HomeDecorationTests. Several tests change the server player and call
 * NewStart so the next load of Home shows that state. Failure tests stop the server or spoil the
 * token to check that nothing is saved and that Login follows.
 */
using System.Linq;
using Example;
using Ralleno.Common;
using Ralleno.Controllers;
using Ralleno.Managers;
using Ralleno.Scenes.Home;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The Home jobs: the player's store, edit mode, furniture, goods, register sales, floors, camera.</summary>
    [Collection("Engine")]
    public class HomeTests
    {
        /// <summary>A new guest past the tutorial (step 0 saved on the device), at Home after a restart.</summary>
        internal static GameSession AtHome()
        {
            // The first run reaches Home early in the tutorial. Step is set between the two loads,
            // so the second load of Home, with the same data path and server, comes after the
            // tutorial.
            var game = new GameSession();
            game.RunUntilScene("Home");
            TutorialManager.Step = 0;
            game.NewStart();
            game.RunUntilScene("Home");
            return game;
        }

        /// <summary>Edit mode, one list open: category button, then the sub-category's picture.</summary>
        internal static void OpenList(GameSession game, string category, string subCategory)
        {
            // Edit mode must be open before a category can be tapped, and the category before its
            // sub-category.
            Tap(game, "ButtonEdit");
            Tap(game, category);
            Tap(game, "[" + subCategory + "]");
        }

        /// <summary>A tap, then the time its fade takes.</summary>
        internal static void Tap(GameSession game, string name)
        {
            game.Click(name);
            Player.Wait(0.6f);
        }

        internal static void Drag(GameSession game, string from, string to)
        {
            // Host.DragTo returns false when either object is missing. Settle follows the drop, as
            // in GameSession.Click, so the caller reads the state the drop left.
            Assert.True(Host.DragTo(from, to), "no " + from + " or " + to);
            Player.Settle();
        }

        /// <summary>
        /// Floor 1 of the server's copy of the player.
        /// </summary>
        static Ralleno.Entities.Store Floor(GameSession game) { return game.ServerPlayer.Floors[1]; }

        [Fact]
        public void HomeShowsTheStoreFromTheServer()
        {
            // A plain session is used instead of AtHome, so Home is seen early in the tutorial,
            // when the register badge, gifts and neighbours are hidden.
            using (var game = new GameSession())
            {
                game.RunUntilScene("Home");
                var screen = game.Screen;
                Assert.Contains("202 1121_0 [112102]", screen); // wallpaper
                Assert.Contains("201 1131_0 [113102]", screen); // floor
                Assert.True(game.Find("[4, 2] : Wall/Pine Wall Shelf") != null);
                Assert.True(game.Find("[4, 6] : Wall/Basic Clothes Rack/Hanger 4") != null);
                // The quantities come from the server's stored store: 4 clutches on the shelf and
                // 3 camisoles on the rack.
                Assert.Equal(4, game.Find("[4, 2] : Wall/Chain Clutch").GetComponent<MWStoreItem>().Quantity);
                Assert.Equal(3, game.Find("[4, 6] : Wall/Silk Camisole").GetComponent<MWStoreItem>().Quantity);
                Assert.True(game.Find("[7, 8] : Floor/Classic Counter") != null);
                Assert.True(game.Find("[7, 8] : Floor/Classic Register") != null);
                Assert.Contains("[300602]", screen); // the avatar wears the white tee
                Assert.True(game.Find("ButtonCloset") != null);
                Assert.Null(game.Find("ButtonGifts"));
                Assert.Null(game.Find("ButtonNeighbors"));
                // The elevator's floor label reads 1.
                Assert.Equal("1", game.Find("ButtonFloor/CGIcon/TextCurrectFloor").GetComponent<UnityEngine.UI.Text>().text);
                Assert.Null(game.Find("RegisterSales(Clone)")); // hidden early in the tutorial
            }
        }

        [Fact]
        public void EditModeFillsTheListsAndLeaves()
        {
            using (var game = AtHome())
            {
                OpenList(game, "ButtonFurniture", "SHELVES");
                // An open list hides DefaultUI and shows the other sub-category tabs.
                Assert.Null(game.Find("DefaultUI"));
                Assert.True(game.Find("[RACKS]") != null);
                Assert.Equal("Pine Wall Shelf", game.Find("1001/Name").GetComponent<UnityEngine.UI.Text>().text);
                // 1001 is priced in coins, shown with "$", and its preview sprite is looked up by
                // name.
                Assert.Equal("$200", game.Find("1001/Tag/TextTag").GetComponent<UnityEngine.UI.Text>().text);
                Assert.Equal("25", game.Find("1003/Tag/TextTag").GetComponent<UnityEngine.UI.Text>().text); // credits only
                Assert.Equal("100101", game.Find("1001").GetComponent<MWHomeEditScrollItemUI>().ImagePreview.sprite.name);

                Tap(game, "ButtonBack");
                Tap(game, "ButtonStockroom");
                Tap(game, "[INVENTORY]");
                // Inventory tags show the stock count after an "x".
                Assert.Equal("x5", game.Find("2001/Tag/TextTag").GetComponent<UnityEngine.UI.Text>().text);
                Tap(game, "ButtonBack");
                Tap(game, "ButtonDecorations");
                Tap(game, "[FLOOR]");
                // Floor 1131 is the one in use, so it reads APPLY. 1132 shows its price, 6.
                Assert.Equal("APPLY", game.Find("1131/ButtonBuy/Price").GetComponent<UnityEngine.UI.Text>().text);
                Assert.Equal("6", game.Find("1132/ButtonBuy/Price").GetComponent<UnityEngine.UI.Text>().text);

                Tap(game, "ButtonDone");
                // ButtonDone removes EditUI and brings back ButtonEdit.
                Assert.Null(game.Find("EditUI"));
                Assert.True(game.Find("ButtonEdit") != null);
            }
        }

        [Fact]
        public void FurnitureFromTheStockroomStandsWhereItIsDropped()
        {
            using (var game = AtHome())
            {
                OpenList(game, "ButtonStockroom", "STORAGE");
                // The rack dropped on [2, 12] is found under [1, 10], so its anchor cell is not
                // the drop cell.
                Drag(game, "1011", "[2, 12] : Wall");

                var placed = game.Find("[1, 10] : Wall/Basic Clothes Rack");
                Assert.True(placed != null);
                // StoreIdentifier is the key of this piece in the floor's Identifiers and
                // Positions maps on the server.
                var identifier = placed.GetComponent<MWShelf>().StoreIdentifier;
                Assert.Equal(1011, Floor(game).Identifiers[identifier]);
                Assert.Equal(0, Floor(game).Positions[identifier].GridY); // the row above
                // The rack left storage on the server. Both its list row and its drag copy are
                // gone, and no loading animation remains.
                Assert.False(game.ServerPlayer.Stockroom.Storage.ContainsKey(1011));
                Assert.Null(game.Find("1011")); // the list's last one is out
                Assert.Null(game.Find("Draggable: 1011"));
                Assert.False(TransitionManager.Instance.LoadingAnimation);
            }
        }

        [Fact]
        public void BuyingFurniturePaysTheCataloguePriceThenPlacesIt()
        {
            using (var game = AtHome())
            {
                OpenList(game, "ButtonFurniture", "SHELVES");
                Drag(game, "1001", "[2, 16] : Wall");
                // Buying asks for confirmation first, and ActionButton accepts.
                Assert.Equal("Buy Item?", game.Find("Dialogue/Label").GetComponent<UnityEngine.UI.Text>().text);
                game.Click("ActionButton");

                // 5000 coins less the $200 price leaves 4800 on both client and server. The shelf
                // stands at [2, 15] and the floor now has three pieces.
                Assert.Equal(4800, UserController.Instance.Coins);
                Assert.Equal(4800, game.ServerPlayer.Stats.coins);
                Assert.True(game.Find("[2, 15] : Wall/Pine Wall Shelf") != null);
                Assert.Equal(3, Floor(game).Identifiers.Count);
            }
        }

        [Fact]
        public void BuyingWithTooLittleMoneyOffersTheShop()
        {
            using (var game = AtHome())
            {
                // Only the client's coins are lowered. The server keeps 5000, and the floor keeps
                // its two pieces.
                UserController.Instance.Coins = 100;
                OpenList(game, "ButtonFurniture", "SHELVES");
                Drag(game, "1001", "[2, 16] : Wall");
                game.Click("ActionButton");
                Assert.Contains("Not enough", game.Find("Dialogue/Label").GetComponent<UnityEngine.UI.Text>().text);
                Assert.Equal(5000, game.ServerPlayer.Stats.coins);
                Assert.Equal(2, Floor(game).Identifiers.Count);

                // Above the player's level the price is in credits: 12 of the 20.
                game.Click("CloseButton");
                Drag(game, "1002", "[2, 16] : Wall");
                game.Click("ActionButton");
                Assert.Equal(8, game.ServerPlayer.Stats.credit);
                Assert.Equal(8, UserController.Instance.Credits);
                Assert.True(game.Find("[1, 15] : Wall/Glass Display Shelf") != null);
            }
        }

        [Fact]
        public void FurnitureMovesReturnsAndSells()
        {
            using (var game = AtHome())
            {
                Tap(game, "ButtonEdit");
                game.Click("Pine Wall Shelf");
                // Selecting the shelf shows no sell button.
                Assert.Null(game.Find("ButtonSellItem")); // it holds goods
                Drag(game, "Pine Wall Shelf", "[2, 16] : Wall");
                Assert.True(game.Find("[2, 15] : Wall/Pine Wall Shelf") != null);
                Assert.True(game.Find("[2, 15] : Wall/Chain Clutch") != null); // its goods came along
                // Dropped on [2, 16], the shelf lands at [2, 15], and identifier "1" is saved as
                // GridX 15, GridY 1.
                Assert.Equal(1, Floor(game).Positions["1"].GridY);
                Assert.Equal(15, Floor(game).Positions["1"].GridX);

                game.Click("Classic Counter");
                Drag(game, "Classic Counter", "[7, 16] : Floor");
                // The counter dropped at column 16 is saved with CounterX 14, and the register
                // moved with it.
                Assert.Equal(14, Floor(game).Customization.CounterX);
                Assert.True(game.Find("[7, 14] : Floor/Classic Register") != null);

                Tap(game, "ButtonStockroom");
                Tap(game, "[STORAGE]");
                // The rack is placed from storage, then returned: storage holds 1 again and its
                // row reads x1.
                Drag(game, "1011", "[2, 3] : Wall");
                game.Click("[1, 1] : Wall/Basic Clothes Rack");
                game.Click("ButtonReturnItem");
                Assert.Null(game.Find("[1, 1] : Wall/Basic Clothes Rack"));
                Assert.Equal(1, game.ServerPlayer.Stockroom.Storage[1011]);
                Assert.Equal("x1", game.Find("1011/Tag/TextTag").GetComponent<UnityEngine.UI.Text>().text);

                // The rack is placed again and sold: coins go from 5000 to 5150, a 150 return for
                // it, and the floor is back to two pieces.
                Drag(game, "1011", "[2, 3] : Wall");
                game.Click("[1, 1] : Wall/Basic Clothes Rack");
                game.Click("ButtonSellItem");
                Assert.Null(game.Find("[1, 1] : Wall/Basic Clothes Rack"));
                Assert.Equal(5150, UserController.Instance.Coins);
                Assert.Equal(2, Floor(game).Identifiers.Count);
            }
        }

        [Fact]
        public void GoodsGoOnShelvesMoveAndComeBack()
        {
            using (var game = AtHome())
            {
                game.ServerPlayer.Stockroom.Inventory[2011] = 1; // one more Chain Clutch waits to restock the shelf's 4
                // The server was edited directly, so NewStart reloads Home to read it.
                game.NewStart();
                game.RunUntilScene("Home");
                OpenList(game, "ButtonStockroom", "INVENTORY");
                Drag(game, "2001", "[5, 8] : Wall"); // the rack's third slot
                var blouse = game.Find("[4, 6] : Wall/Floral Blouse").GetComponent<MWStoreItem>();
                // The blouse is at rack index 2 with its 5 units and is saved under slot key "3":
                // IndexInShelf counts from 0, and the server's slot keys from 1.
                Assert.Equal(2, blouse.IndexInShelf);
                Assert.Equal(5, blouse.Quantity);
                Assert.Equal(2001, Floor(game).Goods["2"]["3"]);
                Assert.False(game.ServerPlayer.Stockroom.Inventory.ContainsKey(2001));
                Assert.Null(game.Find("2001"));

                game.Click("Chain Clutch");
                // Moving the clutch to the next cell of the same shelf changes its key from "1" to
                // "2", which is index 1.
                Drag(game, "Chain Clutch", "[4, 3] : Wall");
                Assert.Equal(1, game.Find("[4, 2] : Wall/Chain Clutch").GetComponent<MWStoreItem>().IndexInShelf);
                Assert.Equal(2011, Floor(game).Goods["1"]["2"]);
                Assert.False(Floor(game).Goods["1"].ContainsKey("1"));

                game.Click("Chain Clutch");
                game.Click("ButtonReturnStoreItem");
                Assert.Null(game.Find("Chain Clutch"));
                // Returning the clutch adds the shelf's 4 to the 1 already waiting: the inventory
                // holds 5 and the row reads x5.
                Assert.Equal(5, game.ServerPlayer.Stockroom.Inventory[2011]);
                Assert.Equal("Chain Clutch", game.Find("2011/Name").GetComponent<UnityEngine.UI.Text>().text);
                Assert.Equal("x5", game.Find("2011/Tag/TextTag").GetComponent<UnityEngine.UI.Text>().text);
            }
        }

        [Fact]
        public void AGoodInTwoSlotsComesBackOnceTheLastIsEmptied()
        {
            using (var game = AtHome())
            {
                Floor(game).Goods["1"]["2"] = 2002; // a Striped Tee on the shelf and on the rack, their stock of 2 shared
                Floor(game).Goods["2"]["2"] = 2002;
                Floor(game).Merchandise["2002"] = 2;
                game.ServerPlayer.Stockroom.Deliveries.Add(new Ralleno.Entities.Delivery { ItemId = 2001, Quantity = 1, Time = "2020-01-01T00:00:00Z", Eta = 300 });
                game.NewStart();
                game.RunUntilScene("Home");
                OpenList(game, "ButtonStockroom", "INVENTORY");
                // The tee is returned from the rack, but its shared stock stays out of the
                // inventory while the shelf slot still holds the item.
                game.Click("[4, 6] : Wall/Striped Tee");
                game.Click("ButtonReturnStoreItem");
                Assert.False(game.ServerPlayer.Stockroom.Inventory.ContainsKey(2002));
                Assert.Null(game.Find("2002"));

                game.Click("Striped Tee");
                game.Click("ButtonReturnStoreItem");
                // Returning the last slot brings back the shared 2.
                Assert.Equal(2, game.ServerPlayer.Stockroom.Inventory[2002]);
                Assert.Equal("x2", game.Find("2002/Tag/TextTag").GetComponent<UnityEngine.UI.Text>().text);

                // Put in two slots in this run: the 5 Floral Blouses, then the one delivered
                Drag(game, "2001", "[5, 8] : Wall");
                Tap(game, "[DELIVERY]");
                // The DELIVERY tab is visited and left before the second drag of 2001 to the next
                // rack slot.
                Tap(game, "[INVENTORY]");
                Drag(game, "2001", "[5, 9] : Wall");
                game.Click("Floral Blouse");
                game.Click("ButtonReturnStoreItem");
                // After the first of the two blouse slots is emptied, there is still no inventory
                // row.
                Assert.Null(game.Find("2001"));
                game.Click("Floral Blouse");
                game.Click("ButtonReturnStoreItem");
                // Emptying the second slot brings back the 5 blouses and the 1 delivered: 6.
                Assert.Equal(6, game.ServerPlayer.Stockroom.Inventory[2001]);
                Assert.Equal("x6", game.Find("2001/Tag/TextTag").GetComponent<UnityEngine.UI.Text>().text);
            }
        }

        [Fact]
        public void AMovedShelfKeepsTheGoodsPutOnItAndTheStockOfAnItemStillOnIt()
        {
            using (var game = AtHome())
            {
                Floor(game).Goods["2"]["2"] = 2008; // a second camisole on the rack
                game.NewStart();
                game.RunUntilScene("Home");
                OpenList(game, "ButtonStockroom", "INVENTORY");
                Drag(game, "2001", "[5, 8] : Wall");
                game.Click("Silk Camisole");
                game.Click("ButtonReturnStoreItem");
                game.Click("Basic Clothes Rack");
                // The rack moves from [4, 6] to [2, 11]. The blouse put on it in this run moves
                // with it, and the remaining camisole keeps its 3 even though the other camisole
                // was returned.
                Drag(game, "Basic Clothes Rack", "[3, 13] : Wall");
                Assert.True(game.Find("[2, 11] : Wall/Floral Blouse") != null);
                Assert.Equal(3, game.Find("[2, 11] : Wall/Silk Camisole").GetComponent<MWStoreItem>().Quantity);
            }
        }

        [Fact]
        public void AMerchandiseEntryWithNoItemIsPassedOver()
        {
            using (var game = AtHome())
            {
                Floor(game).Merchandise[""] = 0; // an entry of no item
                game.NewStart();
                game.RunUntilScene("Home");
                // Home still loads and places the goods despite the entry with the empty key.
                Assert.True(game.Find("[4, 2] : Wall/Chain Clutch") != null);
            }
        }

        [Fact]
        public void TheRegisterBadgeCollectsTheSales()
        {
            using (var game = AtHome())
            {
                // The badge shows the pending sales in short form. Collecting them adds 1500 to
                // the 5000 coins, clears the server's balance and hides the badge's container.
                Assert.Equal("$1.5K", game.Find("Container/TextSales").GetComponent<UnityEngine.UI.Text>().text);
                game.Click("RegisterSales(Clone)");
                Assert.Equal(6500, UserController.Instance.Coins);
                Assert.Equal(0, game.ServerPlayer.Stats.coinBalance);
                Assert.Null(game.Find("RegisterSales(Clone)/Container"));
            }
        }

        [Fact]
        public void TheElevatorSwitchesFloor()
        {
            using (var game = AtHome())
            {
                // HomeStore.Floor is set back to 1 in finally, so a failed assert leaves no other
                // floor set for later code in this process.
                Tap(game, "ButtonFloor/Button");
                try
                {
                    game.Click("ButtonFloor2");
                    game.RunUntilScene("Home");
                    Assert.Equal(2, HomeStore.Floor);
                    Assert.Equal("2", game.Find("CGIcon/TextCurrectFloor").GetComponent<UnityEngine.UI.Text>().text);
                    Assert.True(game.Find("[5, 1] : Wall/Potted Fern") != null);
                    Assert.True(game.Find("[7, 3] : Floor/Classic Counter") != null);
                    // Floor 2 has its own pieces and counter position, and none of floor 1's.
                    Assert.Null(game.Find("Pine Wall Shelf"));
                }
                finally
                {
                    HomeStore.Floor = 1;
                }
            }
        }

        [Fact]
        public void TheCameraPansAndZoomsWithinBoundsAndATapDeselects()
        {
            using (var game = AtHome())
            {
                var camera = Camera.main;
                Assert.True(Host.Drag("Background", -200f, 0f));
                // A -200 drag moves the camera past x 1.5. A far larger drag is clamped so the
                // view's right edge stops at 12, that is x = 12 - orthographicSize × aspect.
                Assert.True(camera.transform.position.x > 1.5f);
                Assert.True(Host.Drag("Background", -5000f, 0f));
                Assert.Equal(12f - camera.orthographicSize * camera.aspect, camera.transform.position.x, 2);

                var size = camera.orthographicSize;
                Assert.True(Host.Pinch("Background", 2f));
                Assert.InRange(camera.orthographicSize, size - 2f, size - 1f); // two pixels apart: a little closer, no jump
                Assert.True(Host.Pinch("Background", 400f));
                // A large pinch is clamped at the minimum size 3, and a negative pinch zooms back
                // out.
                Assert.Equal(3f, camera.orthographicSize); // the closest
                Assert.True(Host.Pinch("Background", -150f));
                Assert.True(camera.orthographicSize > 3f);

                Tap(game, "ButtonEdit");
                game.Click("Chain Clutch");
                Assert.True(game.Find("ButtonReturnStoreItem") != null);
                // Tapping the background clears the static selection and removes the item's action
                // buttons.
                game.Click("Background");
                Assert.Null(MWStoreItem.SelectedStoreItem);
                Assert.Null(game.Find("ButtonReturnStoreItem"));
            }
        }

        [Fact]
        public void FurnitureNeedsItsWholeFootprintFreeAboveTheCounterRow()
        {
            using (var game = AtHome())
            {
                OpenList(game, "ButtonStockroom", "STORAGE");
                Drag(game, "1011", "[5, 7] : Wall");   // over the rack that stands there
                Drag(game, "1011", "[2, 0] : Wall");   // half outside the grid
                Drag(game, "1011", "[6, 12] : Wall");  // down into the counter's row
                // All three drops were refused: the floor keeps two pieces, storage keeps the
                // rack, and no drag copy remains.
                Assert.Equal(2, Floor(game).Identifiers.Count);
                Assert.Equal(1, game.ServerPlayer.Stockroom.Storage[1011]);
                Assert.Null(game.Find("Draggable: 1011"));
                game.Click("Pine Wall Shelf");
                Drag(game, "Pine Wall Shelf", "[4, 4] : Wall"); // onto its own cells
                // The shelf dropped on [4, 4] overlaps its own cells but may still move there. It
                // saves GridX 3, one less than the drop column, as [2, 16] gave 15.
                Assert.Equal(3, Floor(game).Positions["1"].GridX);

                Tap(game, "ButtonDone");
                Tap(game, "ButtonEdit");
                game.Click("Classic Counter");
                // Reopening edit mode, the counter dropped on a wall cell keeps CounterX 8.
                Drag(game, "Classic Counter", "[5, 16] : Wall"); // the counter stays on its row
                Assert.Equal(8, Floor(game).Customization.CounterX);
            }
        }

        [Fact]
        public void AGoodTakesTheNearestFreeSlotOfAShelfOfItsKind()
        {
            using (var game = AtHome())
            {
                OpenList(game, "ButtonStockroom", "INVENTORY");
                Drag(game, "2005", "[4, 6] : Wall"); // slot 1 holds the camisole: the skirt hangs on slot 2
                // The skirt was saved as rack slot 2.
                Assert.Equal(2005, Floor(game).Goods["2"]["2"]);

                Drag(game, "2015", "[4, 7] : Wall"); // boots don't hang on a rack
                Drag(game, "2015", "[4, 2] : Wall"); // but stand on the shelf's free slot 2
                Assert.Equal(2015, Floor(game).Goods["1"]["2"]);

                Drag(game, "2006", "[4, 3] : Wall"); // a coat doesn't go on the shelf
                Assert.True(game.ServerPlayer.Stockroom.Inventory.ContainsKey(2006));
                // After the refused coat the shelf still holds just two goods, the clutch and the
                // boots, and the coat stays in the inventory.
                Assert.Equal(2, Floor(game).Goods["1"].Count);
            }
        }

        [Fact]
        public void ARefusalLeavesTheStoreAsItWasAndABadTokenLogsOut()
        {
            using (var game = AtHome())
            {
                game.ServerPlayer.Stockroom.Storage.Clear(); // the rack went elsewhere meanwhile
                OpenList(game, "ButtonStockroom", "STORAGE");
                Drag(game, "1011", "[2, 12] : Wall");
                // The server refuses, so the rack is not placed, no drag copy or loading animation
                // is left, and the scene stays Home.
                Assert.Null(game.Find("[1, 10] : Wall/Basic Clothes Rack"));
                Assert.Null(game.Find("Draggable: 1011"));
                Assert.False(TransitionManager.Instance.LoadingAnimation);
                Assert.Equal("Home", Player.ActiveScene);

                // With a token the server no longer accepts, the next drop sends the game to Login
                // and removes the saved access token.
                game.ServerPlayer.Token = "expired";
                Tap(game, "ButtonBack");
                Tap(game, "ButtonStockroom");
                Tap(game, "[INVENTORY]");
                Drag(game, "2001", "[5, 8] : Wall");
                Assert.True(Player.RunUntil(() => Player.ActiveScene == "Login"));
                Assert.False(PlayerPrefs.HasKey("mw_access_token"));
            }
        }

        [Fact]
        public void ALostConnectionLeavesTheStoreAsItWasAndTheNextStoreLoadGoesToLogin()
        {
            using (var game = AtHome())
            {
                OpenList(game, "ButtonStockroom", "INVENTORY");
                game.Server.Stop();
                Drag(game, "2001", "[5, 8] : Wall");
                // With the server stopped the drop fails: the blouse is not placed and nothing is
                // left loading.
                Assert.Null(game.Find("[4, 6] : Wall/Floral Blouse"));
                Assert.Null(game.Find("Draggable: 2001"));
                Assert.False(TransitionManager.Instance.LoadingAnimation);

                Tap(game, "ButtonDone");
                Tap(game, "ButtonFloor/Button");
                game.Click("ButtonFloor2");
                // The floor switch needs a store load. With no server it ends on Login with its
                // LoginModePanel shown and nothing pending.
                Assert.True(Player.RunUntil(() => Player.ActiveScene == "Login" && game.Find("LoginModePanel") != null && !Player.Busy));
            }
        }
    }
}
