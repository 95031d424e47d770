/*
 * Drives the Mystery Box scene frame by frame through a GameSession and checks what it shows
 * against the game server's own state. Each test reaches the scene through AtMysteryBox, which can
 * plant a server round built with Prize. It then waits with RunUntilReady until the boxes
 * controller is no longer busy, and only then taps a box. Credits are read on both sides:
 * UserController for what the client shows, ServerPlayer.Stats for what the server charged. This
 * lets a test tell a posted purchase from one that never left the client.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Ralleno.Controllers;
using Ralleno.Entities;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The Engine collection makes xUnit run these tests one at a time rather than in parallel.
    /// They need this because they share static state such as UserController.Instance and Screen.
    /// </summary>
    [Collection("Engine")]
    public class MysteryBoxTests
    {
        /// <summary>Home, then the Mystery Box scene (with the server's round set when given).</summary>
        static GameSession AtMysteryBox(List<MysteryBox> round = null)
        {
            var game = new GameSession();
            game.RunUntilScene("Home");
            // The round is written into the server's player after Home has loaded and before the
            // scene is requested, so the scene is fetched with it; with null, the server's own
            // round is left in place.
            if (round != null) game.ServerPlayer.MysteryBoxes = round;
            TransitionManager.Scene.MysteryBox.LoadScene(true);
            game.RunUntilScene("MysteryBox");
            return game;
        }

        /// <summary>Runs until the round is shuffled and the boxes wait for a tap.</summary>
        static void RunUntilReady(System.Action eachFrame = null)
        {
            var boxes = Object.FindObjectOfType<MBBoxesController>();
            // eachFrame is called inside the predicate, so it runs each time RunUntil polls, just
            // before IsBusy is read. A false result from RunUntil fails the test with the given
            // message.
            Assert.True(Player.RunUntil(() => { eachFrame?.Invoke(); return !boxes.IsBusy; }), "the round never became ready");
        }

        static MBBox Box(GameSession game, string name = "MBBox(Clone)") { return game.Find(name).GetComponent<MBBox>(); }

        static float Alpha(GameSession game, string name) { return game.Find(name).GetComponent<Image>().color.a; }

        static MysteryBox Prize(string type, params long[] value)
        {
            // Mall prizes keep only their first value, as plain text; other types keep every value
            // as a JSON array. For example, Prize("MallDollars", 100) gives "100" and
            // Prize("CollectionItem", 5001, 5002) gives "[5001,5002]". A Mall prize needs at least
            // one value, since value[0] is read.
            return new MysteryBox { Type = type, Value = type.StartsWith("Mall") ? value[0].ToString() : JsonConvert.SerializeObject(value) };
        }

        [Fact]
        public void ARoundShowsItsPrizesAndTheCollectionThenShufflesEveryBoxIntoItsOwnSlot()
        {
            using (var game = AtMysteryBox())
            {
                // Holds the highest local y the first box's lid reaches while the round is
                // prepared. Only a running maximum can show the opening, because the lid is back
                // down by the time the round is ready.
                float lidHighest = 0;
                Assert.True(Player.RunUntil(() => game.Find("MBBox(Clone)") != null));
                var first = Box(game);
                RunUntilReady(() => lidHighest = Mathf.Max(lidHighest, first.Top.transform.localPosition.y));

                // Six boxes, each showing its prize of the server's round: the boxes opened, then closed again.
                var round = game.ServerPlayer.MysteryBoxes;
                var boxes = Object.FindObjectsOfType<MBBox>().ToList();
                // Both name lists are sorted, so the check ignores which box holds which prize.
                Assert.Equal(round.Select(b => b.RewardSprite.name).OrderBy(n => n), boxes.Select(b => b.Reward.GetComponent<Image>().sprite.name).OrderBy(n => n));
                Assert.True(lidHighest >= 39, "the lids opened");
                Assert.True(boxes.All(b => b.IsUnclosed && Mathf.Abs(b.Top.transform.localPosition.y) < 0.01f), "the lids closed");

                // The shuffle ends with every box in a slot of its own.
                var slots = Object.FindObjectOfType<MBSlotsContainer>();
                // For each box, Single finds the one slot within 0.01 of its position and throws
                // if there is none or more than one. Six distinct indices then mean no two boxes
                // share a slot.
                var taken = boxes.Select(b => Enumerable.Range(0, 6).Single(i => (slots.PositionForSlot(i) - b.transform.position).magnitude < 0.01f));
                Assert.Equal(6, taken.Distinct().Count());

                // The avatar wears the player's clothes; the strip shows the collection, none of it owned yet.
                Assert.Contains(game.Find("Avatar").GetComponentsInChildren<SpriteRenderer>(), r => r.sprite != null && r.sprite.name.StartsWith("3007"));
                Assert.Equal("Starlight", game.Find("CollectionName").GetComponent<Text>().text);
                Assert.Equal(new[] { "500101", "500201", "500301", "500401", "500501", "500601" },
                    Enumerable.Range(0, 6).Select(i => game.Find("image_" + i).GetComponent<Image>().sprite.name));
                // An alpha of 0.3 marks a collection item not yet owned; the next test sees
                // image_0 go to 1 once item 5001 is won.
                Assert.All(Enumerable.Range(0, 6), i => Assert.Equal(0.3f, Alpha(game, "image_" + i)));
                Assert.Empty(Player.Exceptions);
            }
        }

        [Fact]
        public void PickingABoxPaysFourCreditsAndOpensOnItsPrize()
        {
            var round = new List<MysteryBox> { Prize("StockroomItem", 2001), Prize("CollectionItem", 5001, 5002, 5003, 5004, 5005, 5006),
                Prize("MallDollars", 100), Prize("MallCredits", 2), Prize("MallDollars", 250), Prize("MallCredits", 5) };
            using (var game = AtMysteryBox(round))
            {
                RunUntilReady();
                // The stockroom count is read before any tap, so the +1 below is measured against
                // it.
                var goods = game.ServerPlayer.Stockroom.Inventory[2001];

                // A stockroom good: its preview shows in the opened box, then flies to the Closet button.
                var box = Box(game);
                game.Click("MBBox(Clone)");
                // Picking a box charges four credits: 20 − 4 = 16.
                Assert.Equal(16, UserController.Instance.Credits);
                Assert.Equal(game.ServerPlayer.Stats.coins, UserController.Instance.Coins);
                game.Click("MBBox(Clone)#3"); // a tap on another box while the prize opens buys nothing
                // The server still holding 16 shows the second tap posted no purchase.
                Assert.Equal(16, game.ServerPlayer.Stats.credit);
                Assert.True(Player.RunUntil(() => box.Reward.GetComponent<Image>().sprite.name == "200101"), "the good's preview");
                Assert.False(box.IsUnclosed);
                Assert.True(Player.RunUntil(() => game.Find("Reward(Clone)") != null));
                var flying = game.Find("Reward(Clone)").transform;
                var closet = game.Find("ButtonCloset").transform.position;
                // The distance is taken now and again after 0.3 s; a smaller second distance shows
                // the prize moving toward the button.
                var distance = (flying.position - closet).magnitude;
                Player.Wait(0.3f);
                Assert.True((flying.position - closet).magnitude < distance, "the prize flies to the Closet button");
                // A destroyed Unity object compares equal to null, so this waits until the flying
                // prize is removed.
                Assert.True(Player.RunUntil(() => flying == null));
                Assert.Equal(goods + 1, game.ServerPlayer.Stockroom.Inventory[2001]);

                // A collection item: the closet has it, its cell lights up and a new round starts.
                Player.Wait(0.3f);
                game.Click("MBBox(Clone)#2");
                // The second pick costs four more: 16 − 4 = 12.
                Assert.Equal(12, UserController.Instance.Credits);
                Assert.True(Player.RunUntil(() => Alpha(game, "image_0") == 1f));
                Assert.Contains(5001L, UserController.Instance.User.Wardrobe.Closet);
                Assert.Contains(5001L, game.ServerPlayer.User.Wardrobe.Closet);
                // Polls until the server holds a full round of six boxes again.
                Assert.True(Player.RunUntil(() => game.ServerPlayer.MysteryBoxes.Count == 6), "a new round");
                RunUntilReady();
                Assert.True(Object.FindObjectsOfType<MBBox>().All(b => b.IsUnclosed));
                Assert.Empty(Player.Exceptions);
            }
        }

        [Fact]
        public void FewerThanFourCreditsAskForMoreAndPostNothing()
        {
            using (var game = AtMysteryBox())
            {
                RunUntilReady();
                // Only the client's count drops to 3; the server keeps 20.
                UserController.Instance.Credits = 3;
                game.Click("MBBox(Clone)");

                Assert.Equal("Not enough credits", game.Find("Dialogue/Label").GetComponent<Text>().text);
                Assert.True(Box(game).IsUnclosed);
                // The server's 20 credits and its untouched round show that the shortage was
                // caught on the client and nothing was posted.
                Assert.Equal(20, game.ServerPlayer.Stats.credit);
                Assert.Equal(6, game.ServerPlayer.MysteryBoxes.Count);
            }
        }

        [Fact]
        public void TheSlotGridFitsTheScreenEachFrameInThreeColumns()
        {
            using (var game = AtMysteryBox())
            {
                var slots = (RectTransform)game.Find("Slots").transform;
                var grid = slots.GetComponent<GridLayoutGroup>();
                // The slot strip's width follows the screen's aspect: 1920 / 1080 × 600 + 214 ≈
                // 1280.67.
                Assert.Equal(1920f / 1080 * 600 + 214, slots.sizeDelta.x, 2);
                try
                {
                    // On a square screen the width is 1 × 600 + 214 = 814. Each of three columns
                    // is then 814 / 3 ≈ 271.33 wide and 271.33 × 1.167 ≈ 316.65 tall.
                    Screen.width = Screen.height = 1000;
                    Player.RunFrame();
                    Assert.Equal(814f, slots.sizeDelta.x, 2);
                    Assert.Equal(814f / 3, grid.cellSize.x, 2);
                    Assert.Equal(814f / 3 * 1.167f, grid.cellSize.y, 2);
                }
                finally
                {
                    // The size is restored even on failure, because Screen is shared by every test
                    // in the collection.
                    Screen.width = 1920;
                    Screen.height = 1080;
                }
            }
        }
    }
}
