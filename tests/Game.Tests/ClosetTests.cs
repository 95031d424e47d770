/*
 * UI tests of the closet screen: each test opens it through AtCloset, often with a hook that edits
 * the server player first, then drives it by clicking objects by name and checks both what is
 * shown and what the server stored. The helpers build on each other: Tap adds a fade wait to a
 * click, OpenSubCategory and TapItem build on Tap and end with Loaded, and Children and Cells read
 * back what is visible. Worn takes a numeric slot and optionally names another avatar object, such
 * as "AvatarPreview" or "Store". The tests share static singletons such as ClosetUI.Instance, so
 * they run in the Engine collection, one at a time.
 */
using System.Collections.Generic;
using System.Linq;
using Ralleno.Common.Enums;
using Ralleno.Controllers;
using Ralleno.Helpers;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.UI;
using Example;
using Xunit;
using static Game.Tests.AvatarTests;

namespace Game.Tests
{
    /// <summary>
    /// Joining the Engine collection keeps these tests from running alongside any other test that
    /// touches the same static instances.
    /// </summary>
    [Collection("Engine")]
    public class ClosetTests
    {
        /// <summary>
        /// A getter, so each use reads the ClosetUI instance the current scene holds, including
        /// after NewStart reloads it.
        /// </summary>
        static AvatarDressingController Dressing { get { return ClosetUI.Instance.AvatarDressing; } }

        /// <summary>A tap, then the panels' fade (a quarter second).</summary>
        static void Tap(GameSession game, string name)
        {
            game.Click(name);
            // 0.3 s covers the quarter-second fade with a margin, so the next lookup finds the
            // panels after they have settled.
            Player.Wait(0.3f);
        }

        internal static void OpenSubCategory(GameSession game, string category, int subCategory)
        {
            // Buttons are found by name and path: a category by "Category: " plus its label, and a
            // subcategory by its numeric id under SubCategoryButtons, such as 503 in the first
            // test.
            Tap(game, "Category: " + category);
            Tap(game, "SubCategoryButtons/" + subCategory);
            // Loaded follows every step in these tests that fills the item grid or reaches the
            // server.
            Loaded();
        }

        static string[] Children(GameSession game, string parent)
        {
            // Only direct children that are active themselves are counted, in hierarchy order, so
            // the arrays match the buttons actually shown.
            return game.Find(parent).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
        }

        static ButtonClosetItem[] Cells()
        {
            // activeInHierarchy rather than activeSelf, so cells under a hidden panel are left out
            // too; the grid assertions and TapItem's index both depend on the order of this array.
            return Object.FindObjectsOfType<ButtonClosetItem>().Where(c => c.gameObject.activeInHierarchy).ToArray();
        }

        internal static void TapItem(GameSession game, string name)
        {
            // FindIndex counts from 0 and clone names count from 1, so the third visible cell
            // becomes "ButtonClosetItem(Clone)#3"; a name that is not shown gives -1 and the path
            // "#0".
            Tap(game, "ButtonClosetItem(Clone)#" + (System.Array.FindIndex(Cells(), c => c.ItemName.text == name) + 1));
            Loaded();
        }

        /// <summary>
        /// The Save button's animator integer "State", compared against casts of ButtonState:
        /// IdleInvisible before any change, IdleVisible after one, Processing while a save runs,
        /// InactiveBack once it is stored.
        /// </summary>
        static int SaveState { get { return ClosetButtons.Instance.ButtonSave.Animator.GetInteger("State"); } }

        [Fact]
        public void TheMenuShowsCategoriesSubCategoriesAndTheOwnedItemsWithTheirBadges()
        {
            // The hook adds two closet items and finishes the tutorial before the closet opens;
            // the finished tutorial is what lets ButtonExpand appear, whereas the next test finds
            // it absent.
            using (var game = AtCloset(p =>
            {
                p.User.Wardrobe.Closet.AddRange(new long[] { 3004, 3021 });
                p.Stats.MobileTutorialStep = TutorialManager.LastStep;
            }))
            {
                Assert.Equal(new[] { "Category: CLOTHES", "Category: JEWELRY", "Category: CHARACTER", "Category: MAKEUP" }, Children(game, "CategoryButtons"));
                Assert.Equal(game.ServerPlayer.User.Wardrobe.Closet, UserController.Instance.User.Wardrobe.Closet);  // the menu lists the body items too, the wardrobe gains none

                OpenSubCategory(game, "CLOTHES", 503);
                // Only the active subcategory buttons are listed, in hierarchy order.
                Assert.Equal(new[] { "503", "504", "505", "506", "509", "513", "514", "515", "516", "520", "522" }, Children(game, "SubCategoryButtons"));
                // The open subcategory's button switches to its ACTIVE sprite.
                Assert.Equal("FLAT_SHOES ACTIVE", game.Find("SubCategoryButtons/503").GetComponent<Image>().sprite.name);
                // RED PUMPS is the 3004 added in the hook; the next lines check each cell's
                // preview sprite, premium badge and missing VIP badge and loader, in the same cell
                // order.
                Assert.Equal(new[] { "RED PUMPS", "BALLET FLATS" }, Cells().Select(c => c.ItemName.text));
                Assert.Equal(new[] { "300401", "300301" }, Cells().Select(c => c.ImagePreview.sprite.name));
                Assert.Equal(new[] { true, false }, Cells().Select(c => c.ImagePremiumItem.activeSelf));
                Assert.DoesNotContain(Cells(), c => c.ImageVIPItem.activeSelf || c.Loader.activeSelf);

                // The grid widens to several columns without the Save button, and narrows back.
                var grid = game.Find("ItemsList/Content").GetComponent<GridLayoutGroup>();
                // Expanding raises the column count above one and hides Save by setting its
                // CanvasGroup alpha to 0.
                Tap(game, "ButtonExpand");
                Assert.True(grid.constraintCount > 1);
                Assert.Equal(0, game.Find("ButtonSave").GetComponent<CanvasGroup>().alpha);
                Tap(game, "ButtonExpand");
                Assert.Equal(1, grid.constraintCount);
                // Collapsing goes back to one column and restores the list's width of 388.
                Assert.Equal(388, ((RectTransform)game.Find("ItemsList").transform).sizeDelta.x);

                // Back returns to the categories and removes the item grid from the screen.
                Tap(game, "BackButton");
                Assert.Contains("Category: JEWELRY", game.Screen);
                Assert.DoesNotContain("RED PUMPS", game.Screen);
                OpenSubCategory(game, "JEWELRY", 521);
                // The single jewelry item in 521 shows the VIP badge.
                Assert.True(Assert.Single(Cells()).ImageVIPItem.activeSelf);
            }
        }

        [Fact]
        public void TappingAnItemPutsItOnWithAPoseAndShowsSave()
        {
            using (var game = AtCloset())
            {
                // Save stays invisible until the outfit changes.
                Assert.Equal((int)ButtonState.IdleInvisible, SaveState);
                Assert.Null(game.Find("ButtonExpand"));  // hidden in the tutorial
                OpenSubCategory(game, "CLOTHES", 506);
                var animator = game.Find("Avatar").GetComponent<Animator>();
                // Clears any earlier NewPose trigger, so the check after the tap sees only the one
                // this tap sets.
                animator.ResetTrigger("NewPose");

                TapItem(game, "SUMMER DRESS");

                // The dress fills two slots: 201 gains 300802 among its sprites, and 311 holds
                // 300803 alone.
                Assert.Contains("300802", Worn(201));
                Assert.Equal(new[] { "300803" }, Worn(311));
                Assert.True(animator.GetBool("NewPose"));
                // The change shows Save but does not mark anything as saved.
                Assert.Equal((int)ButtonState.IdleVisible, SaveState);
                Assert.False(Dressing.DressingChangesSaved);
            }
        }

        [Fact]
        public void UndressAllTakesOffTheClothesAndUndressSelectedOneSubCategory()
        {
            // The avatar also starts out wearing item 3016.
            using (var game = AtCloset(p => p.User.Avatar.Items.Add(3016)))
            {
                OpenSubCategory(game, "CLOTHES", 504);
                // Undress Selected empties only the open subcategory's slot 201 and leaves 3016's
                // sprite in 311.
                Tap(game, "ButtonUndressSelected");
                Assert.Empty(Worn(201));
                Assert.Equal(new[] { "301602" }, Worn(311));

                // Undress All empties the clothing slots but keeps the body: hair in 104, eyes in
                // 103, mouth in 101 and the feet in 620.
                Tap(game, "ButtonUndressAll");
                Assert.Empty(Worn(311));
                Assert.Empty(Worn(301));
                Assert.Empty(Worn(401));
                Assert.Equal(new[] { "400102" }, Worn(104));
                Assert.Equal(new[] { "410102" }, Worn(103));
                Assert.Equal(new[] { "420102" }, Worn(101));
                Assert.Equal(new[] { "430122" }, Worn(620));   // the flat feet only
                Assert.Empty(Worn(623));
                // Sorted by id, those four body items are all that AVATAR_ITEMS holds afterwards.
                Assert.Equal(new long[] { 4001, 4101, 4201, 4301 }, Dressing.AVATAR_ITEMS.Values.Select(i => i.Id).OrderBy(id => id));
                // Undressing counts as a change, so Save shows.
                Assert.Equal((int)ButtonState.IdleVisible, SaveState);
            }
        }

        [Fact]
        public void UndressingTheMouthMakeupRestoresTheDefaultThroughTheServer()
        {
            // The avatar starts with mouth makeup 101 at version 3.
            using (var game = AtCloset(p => p.User.Avatar.Makeup["101"] = new Dictionary<string, long> { { "version", 3 } }))
            {
                Assert.Equal(new[] { "420104" }, Worn(101));
                Tap(game, "Category: MAKEUP");
                // 990 is the looks subcategory, where Cherry is listed below.
                Tap(game, "SubCategoryButtons/990");

                Tap(game, "ButtonUndressSelected");
                Loaded();

                // Undressing posts version 1 to the server, the avatar shows 420102 again, and no
                // exception is logged.
                Assert.Equal(1, game.ServerPlayer.User.Avatar.Makeup["101"]["version"]);
                Assert.Equal(new[] { "420102" }, Worn(101));
                Assert.Empty(Player.Exceptions);

                // A look's popup opened and closed again: the restore still posts the default and the look stays owned.
                Tap(game, "Cherry");
                Tap(game, "PanelApplyMakeup/ButtonClose");
                Tap(game, "ButtonUndressSelected");
                Loaded();
                Assert.Equal(1, game.ServerPlayer.User.Avatar.Makeup["101"]["version"]);
                // The wardrobe still holds one of look 3 for slot 101, so opening and closing the
                // panel spends nothing.
                Assert.Equal(1, game.ServerPlayer.User.Wardrobe.Makeup.Makeup["101"]["3"]);
                Assert.Equal(new[] { "420102" }, Worn(101));
            }
        }

        [Fact]
        public void SavePostsTheOutfitWithItsEyeAndHairColoursAndTheNextStartWearsIt()
        {
            using (var game = AtCloset())
            {
                OpenSubCategory(game, "CLOTHES", 506);
                TapItem(game, "SUMMER DRESS");
                Tap(game, "BackButton");
                OpenSubCategory(game, "CHARACTER", 602);
                Tap(game, "EyeColorButton(Clone)#3");
                Tap(game, "SubCategoryButtons/601");
                Tap(game, "Chocolate");
                Loaded();

                // Host.Click returns true here; right after it the save is Processing, and it only
                // reaches InactiveBack once Player.Settle has run.
                Assert.True(Host.Click("ButtonSave"));
                Assert.Equal((int)ButtonState.Processing, SaveState);
                Player.Settle();
                Assert.Equal((int)ButtonState.InactiveBack, SaveState);
                Assert.True(Dressing.DressingChangesSaved);
                var avatar = game.ServerPlayer.User.Avatar;
                // The server stores the four clothing items worn, together with the body items
                // 4001, 4101, 4201 and 4301.
                Assert.Equal(new long[] { 3003, 3006, 3007, 3008, 4001, 4101, 4201, 4301 }, avatar.Items.OrderBy(id => id));
                // The third eye swatch is stored as version 3 of 103, and Chocolate as version 2
                // of 104.
                Assert.Equal(3, avatar.Makeup["103"]["version"]);
                Assert.Equal(2, avatar.Makeup["104"]["version"]);

                Tap(game, "HomeButton");
                game.RunUntilScene("Home");
                Assert.Equal(new[] { "300803" }, Worn(311, "Store")); // Home wears the saved outfit
                // NewStart restarts from the server's data, so the outfit checked after it must
                // have been kept by the save.
                game.NewStart();
                game.RunUntilScene("Home");
                OpenCloset(game);
                Assert.Equal(new[] { "300803" }, Worn(311));
                Assert.Equal(new[] { "410104" }, Worn(103));
                Assert.Equal(new[] { "400104" }, Worn(104));
            }
        }

        [Fact]
        public void AnEyeColourFromTheWheelColoursTheEyes()
        {
            using (var game = AtCloset())
            {
                OpenSubCategory(game, "CHARACTER", 602);
                var second = game.Find("EyeColorButton(Clone)#2");
                // Swatch #2 takes its colour from catalogue index 1, because clone names count
                // from 1 and catalogue values count from 0.
                Assert.Equal(SpriteHelper.HexToColor(GameController.Instance.GetMakeupCatalogValue(MakeupCatalogKey.HEX_COLOR_103, 1)), second.GetComponent<Image>().color);

                Tap(game, "EyeColorButton(Clone)#2");
                Loaded();

                Assert.Equal(new[] { "410103" }, Worn(103));
                // The same tap stores version 2 for 103, one above the catalogue index.
                Assert.Equal(2, Dressing.AVATAR_MAKEUP["103"]);
            }
        }

        [Fact]
        public void AnOwnedHairColourAppliesAndALockedOneIsPreviewedThenBought()
        {
            using (var game = AtCloset())
            {
                OpenSubCategory(game, "CHARACTER", 601);
                // Chocolate is owned, so it goes straight onto the avatar.
                Tap(game, "Chocolate");
                Loaded();
                Assert.Equal(new[] { "400104" }, Worn(104));

                // Honey Blonde is locked, so it appears only on the AvatarPreview copy while the
                // player's avatar keeps 400104, and the purchase panel shows its name and its
                // price of 500.
                Tap(game, "Honey Blonde");
                Loaded();
                Assert.Equal(new[] { "400106" }, Worn(104, "AvatarPreview"));
                Assert.Equal(new[] { "400104" }, Worn(104));
                Assert.Equal("Long Waves Honey Blonde", game.Find("PanelPurchase/TextName").GetComponent<Text>().text);
                Assert.Equal("500", game.Find("PanelPurchase/TextPrice").GetComponent<Text>().text);

                // Buying takes 500 coins on both the server and the client, adds version 3 to the
                // owned versions of hair 4001, closes the panel and puts the colour on the avatar.
                Tap(game, "ButtonBuy");
                Loaded();
                Assert.Equal(4500, game.ServerPlayer.Stats.coins);
                Assert.Equal(4500, UserController.Instance.Coins);
                Assert.Contains(3, game.ServerPlayer.User.Wardrobe.Makeup.ItemMakeup["4001"]);
                Assert.Null(game.Find("PanelPurchase"));
                Assert.Equal(new[] { "400106" }, Worn(104));
                // The swatch loses its lock.
                Assert.Null(game.Find("Honey Blonde/Lock"));
            }
        }

        [Fact]
        public void ALockedHairColourWithoutTheCreditsOpensNotEnoughAndTheOutfitStillSaves()
        {
            // Only 2 credits, too few to buy Platinum.
            using (var game = AtCloset(p => p.Stats.credit = 2))
            {
                OpenSubCategory(game, "CHARACTER", 601);
                // The wheel shows four swatches at a time.
                Assert.Equal(new[] { "Jet Black", "Chocolate", "Honey Blonde", "Pink/Lilac" }, Children(game, "HairColorPicker/Wheel"));
                // Turning the wheel brings the next colour in and takes one out.
                Assert.True(Host.Drag("HairColorPicker/Wheel", 200, -200));
                Player.Settle();
                Assert.Equal(new[] { "Jet Black", "Chocolate", "Platinum", "Pink/Lilac" }, Children(game, "HairColorPicker/Wheel"));
                Tap(game, "Platinum");
                Tap(game, "ButtonBuy");

                // The failed buy leaves the credits and Platinum's lock unchanged.
                Assert.Equal("Not enough credits", game.Find("Dialogue/Label").GetComponent<Text>().text);
                Assert.Equal(2, game.ServerPlayer.Stats.credit);
                Assert.True(game.Find("Platinum/Lock") != null);
                Tap(game, "Dialogue/CloseButton");

                // The preview was a copy's: the player's avatar keeps the colour it wears and saves as it is.
                Tap(game, "ButtonSave");
                // Save finishes within Tap's wait, with no Player.Settle needed, and stores hair
                // 104 at version 1.
                Assert.Equal((int)ButtonState.InactiveBack, SaveState);
                Assert.Equal(1, game.ServerPlayer.User.Avatar.Makeup["104"]["version"]);
            }
        }

        [Fact]
        public void AHairstyleInAColourTheWheelLacksLeavesTheWheelEmptyAndTheHairstylesListed()
        {
            using (var game = new GameSession())
            {
                game.RunUntilScene("Home");
                // A newer catalogue has the worn hairstyle in one colour only, one the wheel has no swatch of.
                ChangeCatalogue(game, "UPDATE mobiledb_hair_item SET info = '{\"1\":{\"Version\":1,\"Name\":\"Auburn\",\"Type\":\"Dollar\",\"Cost\":0,\"Hex\":\"0x8B3A1A\",\"Url\":\"\"}}' WHERE id = 4001");
                // The closet is opened only after the catalogue change, so it reads the new
                // catalogue.
                OpenCloset(game);

                OpenSubCategory(game, "CHARACTER", 601);
                // With no swatch for the worn colour the wheel stays empty, yet the hairstyle list
                // still fills.
                Assert.Empty(Children(game, "HairColorPicker/Wheel"));
                Assert.Equal(new[] { "PIXIE CUT", "LONG WAVES" }, Cells().Select(c => c.ItemName.text));
                TapItem(game, "PIXIE CUT");
                // Picking another hairstyle refills the wheel with that hairstyle's colours, and
                // nothing throws.
                Assert.Equal(new[] { "Jet Black", "Chocolate", "Honey Blonde", "Copper" }, Children(game, "HairColorPicker/Wheel"));
                Assert.Empty(Player.Exceptions);
            }
        }

        [Fact]
        public void AnOwnedLookIsAppliedThroughTheServerAndALockedOneIsBought()
        {
            using (var game = AtCloset())
            {
                Tap(game, "Category: MAKEUP");
                Tap(game, "SubCategoryButtons/990");
                Player.Wait(1f);
                Loaded();
                // Owned looks appear under Purchased with a count, and locked ones under
                // Unavailable with a Lock child.
                Assert.Equal(new[] { "Cherry" }, Children(game, "Purchased"));
                Assert.Equal(new[] { "Rose", "Coral", "Plum" }, Children(game, "Unavailable"));
                Assert.Equal("x1", game.Find("Cherry/Amount/TextAmount").GetComponent<Text>().text);
                Assert.True(game.Find("Rose/Lock") != null);
                var preview = game.Find("Cherry/ImagePreview").GetComponent<Image>();
                // The preview sprite is named after the look's version, 3, and its alpha shows it
                // as visible.
                Assert.Equal("3", preview.sprite.name);
                Assert.True(preview.color.a > 0);

                Tap(game, "Cherry");
                Loaded();
                Assert.Equal("CHERRY", game.Find("PanelApplyMakeup/TextMakeupName").GetComponent<Text>().text);
                // The panel first previews the look on AvatarPreview.
                Assert.Equal(new[] { "420104" }, Worn(101, "AvatarPreview"));
                // Applying sets version 3 on the server, removes the one owned copy from the
                // wardrobe, and moves Cherry to the end of Unavailable.
                Tap(game, "ButtonApply");
                Loaded();
                Assert.Equal(3, game.ServerPlayer.User.Avatar.Makeup["101"]["version"]);
                Assert.False(game.ServerPlayer.User.Wardrobe.Makeup.Makeup["101"].ContainsKey("3"));
                Assert.Equal(new[] { "420104" }, Worn(101));
                Assert.Equal(new[] { "Rose", "Coral", "Plum", "Cherry" }, Children(game, "Unavailable"));

                // Rose is paid for in coins, leaving 4800, and then appears under Purchased with
                // x1.
                Tap(game, "Rose");
                Assert.Equal("ROSE", game.Find("PanelPurchase/TextName").GetComponent<Text>().text);
                Assert.Equal("Coins", game.Find("PanelPurchase/ImageCurrency").GetComponent<Image>().sprite.name);
                Tap(game, "ButtonBuy");
                Loaded();
                Assert.Equal(4800, game.ServerPlayer.Stats.coins);
                Assert.Equal(new[] { "Rose" }, Children(game, "Purchased"));
                Assert.Equal("x1", game.Find("Rose/Amount/TextAmount").GetComponent<Text>().text);
            }
        }

        [Fact]
        public void HairsAndLooksAreLockedUnlessFreeOrOwned()
        {
            // The player owns version 3 of hairstyle 4003 and no other version of it.
            using (var game = AtCloset(p => p.User.Wardrobe.Makeup.ItemMakeup["4003"] = new[] { 3 }))
            {
                // Every version of the ponytail costs: it is in the closet because one is owned; the bun is withdrawn.
                OpenSubCategory(game, "CHARACTER", 601);
                Assert.Equal(new[] { "HIGH PONYTAIL", "PIXIE CUT", "LONG WAVES" }, Cells().Select(c => c.ItemName.text));
                // Locks follow the worn hairstyle: for it Jet Black is open and Honey Blonde is
                // locked.
                Assert.True(game.Find("Jet Black/Lock") == null && game.Find("Honey Blonde/Lock") != null);
                Assert.Equal("6", game.Find("Pink/Lilac").GetComponent<Image>().sprite.name);  // the swatch of NAME_104's index

                // Wearing the ponytail reverses those two locks.
                TapItem(game, "HIGH PONYTAIL");
                Assert.Equal(new[] { "400306" }, Worn(104));
                Assert.Equal(new[] { "400307" }, Worn(109));  // its eyebrows, in the hair's colour
                Assert.True(game.Find("Jet Black/Lock") != null && game.Find("Honey Blonde/Lock") == null);

                Tap(game, "BackButton");
                Tap(game, "Category: MAKEUP");
                Tap(game, "SubCategoryButtons/991");
                // In looks subcategory 991, Smoky is owned twice, shown as x2.
                Assert.Equal(new[] { "Smoky" }, Children(game, "Purchased"));
                Assert.Equal("x2", game.Find("Smoky/Amount/TextAmount").GetComponent<Text>().text);
                Assert.Equal(new[] { "Golden", "Ocean", "Violet" }, Children(game, "Unavailable"));
            }
        }
    }
}
