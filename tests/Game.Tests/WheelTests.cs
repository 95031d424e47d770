/*
 * Runs the Wheel of Fashion scene with the game server's draw fixed by Sector, so each spin lands
 * on a chosen sector and its prize can be asserted. AtWheel sets the draw before the session
 * starts, then opens the scene from Home. The first visit of a day brings the free-spin popup,
 * which raises the count from 3 to 4 on both sides. Tests read spins, coins and stockroom counts
 * from UserController and from ServerPlayer to follow each spin to the server and back.
 */
using System;
using System.Linq;
using Ralleno.Controllers;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class WheelTests
    {
        /// <summary>The server's draw: always the given sector (1-based).</summary>
        class Sector : System.Random
        {
            readonly int _choice;
            public Sector(int choice) { _choice = choice; }
            /// <summary>
            /// maxValue is ignored and the 1-based choice is turned into a 0-based index: Sector(9)
            /// returns 8. Only this overload is replaced; other Random members keep their usual
            /// behavior.
            /// </summary>
            public override int Next(int maxValue) { return _choice - 1; }
        }

        /// <summary>Home, then the Wheel of Fashion scene; with a sector, the server's spins stop there.</summary>
        static GameSession AtWheel(int sector = 1)
        {
            var game = new GameSession();
            // Set before the session runs, so every draw the server makes goes through Sector.
            game.Server.Random = new Sector(sector);
            game.RunUntilScene("Home");
            TransitionManager.Scene.WheelOfFashion.LoadScene(true);
            game.RunUntilScene("WheelOfFashion");
            return game;
        }

        static void Spin(GameSession game)
        {
            game.Click("ButtonSpin");
            // A false result means the wheel was still spinning when RunUntil gave up.
            Assert.True(Player.RunUntil(() => !WOFInit.Instance.IsSpinning), "the wheel never stopped");
        }

        static string Text(GameSession game, string name) { return game.Find(name).GetComponent<Text>().text; }

        [Fact]
        public void TheWheelPlacesTheGamesSectorsAndDressesItsAvatar()
        {
            using (var game = AtWheel())
            {
                var sectors = WOFInit.Instance.RewardsParent.Cast<Transform>().ToList();
                var cells = GameController.Instance.Game.Wheel.Data;
                Assert.Equal(20, sectors.Count);
                // Each sector object is named after its 1-based position and the reward of the
                // matching wheel cell, for example "1. MallDollars".
                Assert.Equal(cells.Select((c, i) => (i + 1) + ". " + c.Reward), sectors.Select(s => s.name));
                // Sectors sit 18° apart, which makes 360° for 20 of them. Worked through: i = 0
                // gives 9, i = 1 gives 351 and i = 19 gives 369 − 342 = 27.
                Assert.All(Enumerable.Range(0, 20), i => Assert.Equal((369 - 18 * i) % 360, sectors[i].localEulerAngles.z, 2));
                // The amount 100 is written one digit per line.
                Assert.Equal("1\n0\n0\n", game.Find("1. MallDollars/Amount").GetComponent<TextMesh>().text);
                var gift = game.Find("5. PremiumGift/Icon").GetComponent<SpriteRenderer>();
                Assert.Equal("301701", gift.sprite.name);
                Assert.Equal(4, gift.sortingOrder);

                Assert.Contains(game.Find("Avatar").GetComponentsInChildren<SpriteRenderer>(), r => r.sprite != null && r.sprite.name.StartsWith("3022"));

                // The ring's lights fade as the frames run.
                var circle = game.Find("RunningLights/0").GetComponent<SpriteRenderer>();
                Assert.Equal(45, game.Find("RunningLights").transform.childCount);
                var alpha = circle.color.a;
                Player.RunFrame();
                // Each frame lowers the light's alpha by exactly that frame's deltaTime.
                Assert.Equal(alpha - Time.deltaTime, circle.color.a, 4);
                Assert.Empty(Player.Exceptions);
            }
        }

        [Fact]
        public void ASpinStopsOnTheServersSectorAndFliesThePrize()
        {
            using (var game = AtWheel(9))
            {
                var goods = game.ServerPlayer.Stockroom.Inventory[2001];
                // Dismisses the free-spin popup; the spin then takes the count from 4 to 3.
                game.Click("ButtonAccept");
                game.Click("ButtonSpin");
                Assert.Equal(3, UserController.Instance.Spins);
                Assert.True(Player.RunUntil(() => !WOFInit.Instance.IsSpinning));

                Assert.Equal(134f, WOFInit.Instance.Spinner.Wheel.localEulerAngles.z, 2);
                Assert.Equal(3, game.ServerPlayer.Stats.spins);
                Assert.Equal(3, UserController.Instance.Spins);
                // The sector 9 prize is one stockroom good, item 2001, added on the server.
                Assert.Equal(goods + 1, game.ServerPlayer.Stockroom.Inventory[2001]);
                Assert.Equal(SoundManager.Instance.WinPrizeSound, SoundManager.Instance.EffectsSource.Played.Last());

                // The good's preview pops up on the canvas, then flies to the Stockroom button and goes.
                Assert.True(Player.RunUntil(() => game.Find("RewardView(Clone)") != null));
                var view = game.Find("RewardView(Clone)").transform;
                // The prize view is parented to the wheel's canvas.
                Assert.Equal(WOFInit.Instance.TransformCanvas, view.parent);
                Assert.True(Player.RunUntil(() => view.GetComponent<WOFRewardView>().ItemIcon.sprite?.name == "200101"));
                var target = WOFInit.Instance.TargetStockroom.position;
                var distance = (view.position - target).magnitude;
                // After 2.2 s the view must be closer to the Stockroom target than when it was
                // measured.
                Player.Wait(2.2f);
                Assert.True((view.position - target).magnitude < distance);
                Assert.True(Player.RunUntil(() => view == null));

                Assert.Equal("You won an inventory prize!", Text(game, "PopUpReward/RewardText"));
                game.Click("ButtonSkip");
                Assert.Null(game.Find("PopUpReward"));
                Assert.Empty(Player.Exceptions);
            }
        }

        [Fact]
        public void TheDailySpinIsGivenOnceADay()
        {
            using (var game = AtWheel())
            {
                Assert.NotNull(game.Find("PopUpFreeSpin"));
                Assert.Equal(4, UserController.Instance.Spins);
                // The daily spin raises 3 to 4 on both client and server.
                Assert.Equal(4, game.ServerPlayer.Stats.spins);
                game.Click("ButtonAccept");
                Assert.Null(game.Find("PopUpFreeSpin"));

                game.Click("ButtonHome");
                game.RunUntilScene("Home");
                TransitionManager.Scene.WheelOfFashion.LoadScene(true);
                game.RunUntilScene("WheelOfFashion");
                // A second visit on the same day shows no popup and adds no spin.
                Assert.Null(game.Find("PopUpFreeSpin"));
                Assert.Equal(4, UserController.Instance.Spins);

                // Moving the server's clock forward one day makes the next visit grant the spin
                // again, so the server's count rises to 5.
                game.Server.Advance(TimeSpan.FromDays(1));
                TransitionManager.Scene.WheelOfFashion.LoadScene(true);
                game.RunUntilScene("WheelOfFashion");
                Assert.NotNull(game.Find("PopUpFreeSpin"));
                Assert.Equal(5, game.ServerPlayer.Stats.spins);
            }
        }

        [Fact]
        public void ThePrizeDialogShowsTheRewardAndSharesIt()
        {
            using (var game = AtWheel(1))
            {
                Spin(game);

                // Sector 1 pays 100 coins, and the client's coins match the server's afterwards.
                Assert.Equal("You Won!", Text(game, "PopUpReward/RewardText"));
                Assert.Equal("100", Text(game, "PopUpReward/RewardAmount"));
                Assert.Equal("Coins", game.Find("PopUpReward/RewardIcon").GetComponent<Image>().sprite.name);
                Assert.Equal(game.ServerPlayer.Stats.coins, UserController.Instance.Coins);

                game.Click("ButtonTellFriends");
                Assert.Null(game.Find("PopUpReward"));
            }
        }

        [Fact]
        public void WithoutSpinsTheWheelAsksForMore()
        {
            using (var game = AtWheel())
            {
                // Only the client's count is zeroed; the server's unchanged 4 shows the refusal
                // was made on the client and no spin was posted.
                UserController.Instance.Spins = 0;
                game.Click("ButtonSpin");

                Assert.Equal("Not enough spins", Text(game, "Dialogue/Label"));
                Assert.False(WOFInit.Instance.IsSpinning);
                Assert.Equal(4, game.ServerPlayer.Stats.spins);
            }
        }
    }
}
