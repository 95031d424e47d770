/*
 * Checks the mall list, a store scene and the hair salon's order panel by reading what is on
 * screen after clicks, together with the balances held by the client and the server. AtTheMalls
 * walks from Home into the Mall scene, and AtTheHairOrder goes on from there into MallStore and
 * opens an item's order panel; both accept an existing session, so a test can change the server
 * player, restart and walk the same path again. Shown and ForSale turn the displayed objects into
 * plain strings, so each assertion compares names, labels or sprite names in the order they are
 * shown.
 */
using System.Linq;
using Example;
using Ralleno.Controllers;
using Ralleno.Managers;
using Ralleno.Scenes.Malls;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class MallTests
    {
        /// <summary>
        /// Takes every active object of the given name across the scene, in SceneObjects order. It
        /// returns the object's text when it has a Text component, and otherwise its Image sprite
        /// name.
        /// </summary>
        static string[] Shown(string name)
        {
            return Player.SceneObjects().Where(go => go.activeInHierarchy && go.name == name).Select(go =>
                go.GetComponent<Text>() != null ? go.GetComponent<Text>().text : go.GetComponent<Image>().sprite.name).ToArray();
        }

        /// <summary>The names in the store's list of items for sale.</summary>
        static string[] ForSale(GameSession game)
        {
            // Each direct child of ItemsForSale is one cell; the first Text found in it is taken
            // as the item's name.
            return game.Find("ItemsForSale").transform.Cast<Transform>().Select(cell => cell.GetComponentInChildren<Text>().text).ToArray();
        }

        /// <summary>
        /// Unlike HomeTutorialTests.Text, this searches the children, so a parent such as
        /// "HairOrder/Title" can be named.
        /// </summary>
        static string Text(GameSession game, string name) { return game.Find(name).GetComponentInChildren<Text>().text; }

        static GameSession AtTheMalls(GameSession game = null)
        {
            // A session passed in is reused, for instance after NewStart; otherwise a new one is
            // started.
            game = game ?? new GameSession();
            game.RunUntilScene("Home");
            game.Click("ButtonMall");
            game.RunUntilScene("Mall");
            return game;
        }

        /// <summary>The hair salon's order panel for an item of its list.</summary>
        static GameSession AtTheHairOrder(string itemId, GameSession game = null)
        {
            game = AtTheMalls(game);
            // The first mall cell on the regular tab is the Hair Salon, whose store has the order
            // panel.
            game.Click("MallsStoreItem(Clone)");
            game.RunUntilScene("MallStore");
            game.Click(itemId);
            return game;
        }

        [Fact]
        public void TheMallListShowsTheOpenMallsOfEachTab()
        {
            using (var game = AtTheMalls())
            {
                // The closed Old Outlet is on neither tab; the VIP Lounge only on the VIP one.
                Assert.Equal(new[] { "Hair Salon", "Fashion Boulevard" }, Shown("Name"));
                // Previews are read as sprite names; the VIP tab below shows a default preview
                // instead.
                Assert.Equal(new[] { "58", "900000000000505" }, Shown("Preview"));
                Assert.Equal(new[] { "new_label", "sale_label" }, Shown("Label"));
                // The regular grid has four columns; the VIP grid checked below has three.
                Assert.Equal(4, game.Find("ContentRegular/Content").GetComponent<GridLayoutGroup>().constraintCount);
                // While the regular tab is selected, its button shows only the down icon.
                Assert.Equal(new[] { "Reg_icon_down" }, Shown("ButtonRegular"));

                game.Click("ButtonVip");
                // Switching tabs removes the regular content instead of hiding it.
                Assert.Null(game.Find("ContentRegular"));
                Assert.Equal(new[] { "VIP Lounge" }, Shown("Name"));
                Assert.Equal(new[] { "vip_default_preview" }, Shown("Preview"));
                Assert.Equal(new[] { "recommended_label" }, Shown("Label"));
                Assert.Equal(3, game.Find("ContentVip/Content").GetComponent<GridLayoutGroup>().constraintCount);
                // The unselected regular button turns grey.
                Assert.Equal(Color.gray, game.Find("ButtonRegular").GetComponent<Button>().colors.normalColor);
                // The tab switch must not have raised any exception in the player.
                Assert.Empty(Player.Exceptions);
            }
        }

        [Fact]
        public void EnteringAMallDrawsItsStoreAndItsItemsForSale()
        {
            using (var game = AtTheMalls())
            {
                game.Click("MallsStoreItem(Clone)#2");
                game.RunUntilScene("MallStore");

                // Objects are named by grid cell and wall, so a placed item can be found under its
                // cell.
                Assert.True(game.Find("[4, 2] : Wall/Basic Clothes Rack") != null);
                Assert.True(game.Find("[4, 6] : Wall/Denim Jacket") != null);
                Assert.Equal(new[] { "Riding Boots", "Pearl Necklace", "Denim Jacket" }, ForSale(game));
                Assert.Null(game.Find("NonVipBlocker"));

                var camera = Camera.main;
                // The camera's orthographic size is 7 when the mall opens.
                Assert.Equal(7f, camera.orthographicSize); // a mall opens at its widest
                // A pinch of 400 brings the size down to 3.
                Assert.True(Host.Pinch("Background", 400f));
                Assert.Equal(3f, camera.orthographicSize);
                var x = camera.transform.position.x;
                // Dragging the background 200 to the left moves the camera to the right.
                Assert.True(Host.Drag("Background", -200f, 0f));
                Assert.True(camera.transform.position.x > x);
            }
        }

        [Fact]
        public void AVipMallIsBlockedToPlayersOutsideTheVipClub()
        {
            using (var game = AtTheMalls())
            {
                game.Click("ButtonVip");
                game.Click("MallsStoreItem(Clone)");
                game.RunUntilScene("MallStore");
                Assert.True(game.Find("NonVipBlocker") != null);
                // The blocker also turns off camera zoom, while the store still loads behind it.
                Assert.False(MWHomeCameraDrag.Instance.AllowZoom);
                Assert.True(game.Find("Red Pumps") != null, "the store loads behind the blocker");

                // Making the server player a VIP and restarting lifts the blocker and brings zoom
                // back.
                game.ServerPlayer.User.IsVip = true;
                game.NewStart();
                AtTheMalls(game);
                game.Click("ButtonVip");
                game.Click("MallsStoreItem(Clone)");
                game.RunUntilScene("MallStore");
                Assert.Null(game.Find("NonVipBlocker"));
                Assert.True(MWHomeCameraDrag.Instance.AllowZoom);
            }
        }

        [Fact]
        public void BuyingAHairColourPaysForItAndAddsItToTheWardrobe()
        {
            using (var game = AtTheHairOrder("4001"))
            {
                Assert.Equal(new[] { "High Ponytail", "Pixie Cut", "Long Waves" }, ForSale(game));
                Assert.Equal("Long Waves", Text(game, "HairOrder/Title"));
                // Item 4001 offers six colour versions.
                Assert.Equal(6, game.Find("Versions").transform.childCount);

                // Version 3 costs 500 coins, and the coin icon shows which currency is asked for.
                game.Click("HairVersion(Clone)#3");
                Assert.Equal("Honey Blonde", Text(game, "HairName"));
                Assert.Equal("500", Text(game, "HairOrder/Price"));
                Assert.Equal("CoinPlane", game.Find("PriceIcon").GetComponent<Image>().sprite.name);
                // The preview avatar switches its front hair sprite to the chosen version.
                Assert.True(game.Find("AvatarTemporary/HAIR/HAIR_FRONT/104").GetComponent<SpriteRenderer>().sprite.name == "400106", "version 3's hair on the preview");

                game.Click("ButtonBuy");
                // The client and the server both hold 4500 after the 500-coin purchase.
                Assert.Equal(4500, UserController.Instance.Coins);
                Assert.Equal(4500, game.ServerPlayer.Stats.coins);
                // The wardrobe lists the versions owned for item 4001: the free 1 and 2, plus the
                // 3 just bought.
                Assert.Equal(new[] { 1, 2, 3 }, UserController.Instance.User.Wardrobe.Makeup.ItemMakeup["4001"]);
                // A purchase closes the order panel, removes the preview avatar and ends the
                // loading animation.
                Assert.Null(game.Find("HairOrder"));
                Assert.Null(game.Find("AvatarTemporary"));
                Assert.False(TransitionManager.Instance.LoadingAnimation);
            }
        }

        [Fact]
        public void OwnedVersionsCannotBeBoughtAndAShortBalanceAsksForMore()
        {
            using (var game = new GameSession())
            {
                game.RunUntilScene("Home");
                // Credit is set on the server and the game restarted, so the client loads a
                // balance of 3.
                game.ServerPlayer.Stats.credit = 3;
                game.NewStart();
                AtTheHairOrder("4001", game);

                // Versions 1 and 2 are free, so owned: the first is chosen and cannot be bought.
                Assert.Equal(new[] { "HairVersion(Clone)", "HairVersion(Clone)" }, Player.SceneObjects()
                    .Where(go => go.activeInHierarchy && go.name == "Own").Select(go => go.transform.parent.name));
                Assert.Equal("Jet Black", Text(game, "HairName"));
                // The Buy button is not interactable for an owned version.
                Assert.False(game.Find("ButtonBuy").GetComponent<Button>().interactable);

                game.Click("HairVersion(Clone)#5");
                // Version 5 is priced in credits, as the icon shows.
                Assert.Equal("CreditPlane", game.Find("PriceIcon").GetComponent<Image>().sprite.name);
                // The Buy label is tinted, not white, for a price the balance cannot cover.
                Assert.NotEqual(Color.white, game.Find("ButtonBuy/Text").GetComponent<Text>().color);
                // Buying anyway opens a dialogue and leaves the server credit at 3.
                game.Click("ButtonBuy");
                Assert.Equal("Not enough credits", Text(game, "Dialogue/Label"));
                Assert.Equal(3, game.ServerPlayer.Stats.credit);
                game.Click("CloseButton");

                // Closing the order without buying also removes the panel and the preview avatar.
                game.Click("ButtonClose");
                Assert.Null(game.Find("HairOrder"));
                Assert.Null(game.Find("AvatarTemporary"));
            }
        }
    }
}
