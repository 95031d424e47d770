/*
 * Drives the game through a GameSession to check the Home scene's first-run tutorial, the settings
 * panel and the delayed rate box. Each test clicks named objects, runs until a scene loads, and
 * then reads back the overlays on screen, the fake server player's stats, PlayerPrefs and the
 * captured Debug lines. NewStart restarts the game inside the same session, so the tests can check
 * which tutorial step and which settings survive a restart. The Engine collection keeps these
 * tests from running in parallel with the others that share the static Player, SoundManager and
 * Debug state.
 */
using System.Linq;
using Example;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Home's first-run tutorial, the settings panel and the rate box.</summary>
    [Collection("Engine")]
    public class HomeTutorialTests
    {
        /// <summary>
        /// Reads the label of the named object's own Text component, unlike the MallTests helper of
        /// the same name, which searches the children.
        /// </summary>
        static string Text(GameSession game, string name) { return game.Find(name).GetComponent<Text>().text; }

        /// <summary>
        /// Names of the TutorialStep overlays under Tutorial, joined by commas in hierarchy order.
        /// When none is shown it returns the empty string, which is what the "" cases of the step
        /// table expect.
        /// </summary>
        static string Overlays(GameSession game)
        {
            // By the Unity default, GetComponentsInChildren leaves inactive steps out, so only
            // shown overlays are counted.
            return string.Join(",", game.Find("Tutorial").GetComponentsInChildren<Ralleno.Scenes.Home.TutorialStep>().Select(s => s.name));
        }

        [Fact]
        public void TheTutorialLeadsANewPlayerThroughHomeAndLogsOut()
        {
            using (var game = new GameSession())
            {
                game.RunUntilScene("Home");
                // The first overlay sends the player into the Closet, where steps up to 12 happen
                // before the return to Home.
                game.Click("Step1/Button");
                Assert.Equal("Closet", Player.ActiveScene);
                AvatarTests.Loaded();
                ClosetTests.OpenSubCategory(game, "CLOTHES", 506);
                ClosetTests.TapItem(game, "SUMMER DRESS");
                game.Click("ButtonSave"); // the Closet's part done: step 12
                game.Click("HomeButton");
                game.RunUntilScene("Home");
                // Back on Home the tutorial resumes at step 13.
                Assert.Equal("Step13", Overlays(game));
                // A restart right here keeps step 13, so the saved step was written before the
                // Home scene showed it.
                game.NewStart();
                game.RunUntilScene("Home");
                game.Click("Step13/Button");
                Assert.Equal("Step14", Overlays(game));
                // After Step13 has moved on to Step14, a restart shows Step13 again: a saved step
                // 14 maps back to the Step13 overlay, as the step table in the next test also
                // checks.
                game.NewStart();
                game.RunUntilScene("Home");
                Assert.Equal("Step13", Overlays(game));
                game.Click("Step13/Button");
                // Step15 is shown only after a delay, so three seconds are waited before reading
                // the overlays.
                Player.Wait(3f);
                Assert.Equal("Step15", Overlays(game));
                game.Click("Step15/Button");
                // Step15's button is checked against the server's balance, not the client's.
                Assert.Equal(6500, game.ServerPlayer.Stats.coins);
                Assert.Equal("Step16", Overlays(game));
                game.Click("Step16/Button");
                game.RunUntilScene("Collection");
                // Steps 17 to 21 run in the Collection scene and must be clicked in this order;
                // the last one returns to Home.
                foreach (var step in new[] { 17, 18, 19, 20, 21 }) game.Click("Step" + step + "/Button");
                game.RunUntilScene("Home");

                game.Click("Step22/Button");
                Assert.Equal(0, game.ServerPlayer.Stats.MobileTutorialStep); // finished on the server
                game.Click("Step23/Button");
                game.Click("Step24/Button");
                // The drag's result is checked on the server: item 2001 is stored in the first
                // floor's goods under the keys "2" and "3".
                HomeTests.Drag(game, "2001", "[5, 8] : Wall");
                Assert.Equal(2001, game.ServerPlayer.Floors[1].Goods["2"]["3"]);
                // These steps are tapped through HomeTests.Tap rather than clicked.
                foreach (var step in new[] { 26, 27, 28 }) HomeTests.Tap(game, "Step" + step + "/Button");
                // Placing item 34 is what moves the tutorial on to Step30.
                HomeTests.Drag(game, "34", "[2, 16] : Wall");
                Assert.Equal("Step30", Overlays(game));
                game.Click("Step30/Button");
                Assert.True(game.Find("Wooden Desk") != null);
                // Step30 places the Wooden Desk and lowers the server balance from 6500 to 5540, a
                // cost of 960 coins.
                Assert.Equal(5540, game.ServerPlayer.Stats.coins);
                Player.Wait(3f);
                // After another three-second wait, two overlays are shown at once.
                Assert.Equal("Step31,Step32", Overlays(game));
                game.Click("Step32/Button");
                // The last step logs the player out to the Login scene.
                game.RunUntilScene("Login");
                Player.Wait(4f);
                // The access token is removed, while the finished step, 32, stays stored under a
                // key that includes the player's id.
                Assert.False(PlayerPrefs.HasKey("mw_access_token"));
                Assert.Equal(32, PlayerPrefs.GetInt("mw_tutorial_step_" + game.ServerPlayer.Id));
            }
        }

        [Fact]
        public void TheSavedStepPicksTheOverlay()
        {
            using (var game = new GameSession())
            {
                game.RunUntilScene("Home");
                // Each pair is a saved step and the overlay it should produce. Saved steps that
                // fall inside a scene's part of the tutorial, such as 14 or 19, show the overlay
                // where that part begins, and 20, 25 and 32 show none.
                foreach (var (step, overlay) in new[] { (11, "Step1"), (14, "Step13"), (19, "Step16"), (20, ""), (24, "Step22"), (25, ""), (32, "") })
                {
                    // The step is set before NewStart because the overlay is chosen when Home
                    // loads.
                    TutorialManager.Step = step;
                    game.NewStart();
                    game.RunUntilScene("Home");
                    Assert.Equal(overlay, Overlays(game));
                }
            }
        }

        [Fact]
        public void SettingsShowTheVersionsSwitchSoundAndMusicOpenThePagesAndLogOut()
        {
            using (var game = HomeTests.AtHome())
            {
                // Closed and opened again, the panel closes with one click sound.
                game.Click("ButtonSettings");
                game.Click("CloseButton");
                game.Click("ButtonSettings");
                // The effects count is read just before the close, so only the sound of this one
                // click is measured.
                var played = SoundManager.Instance.EffectsSource.Played.Count;
                game.Click("CloseButton");
                Assert.Equal(played + 1, SoundManager.Instance.EffectsSource.Played.Count);
                game.Click("ButtonSettings");
                // BlockRaycast is present while the panel is open and is checked again after the
                // close.
                Assert.True(game.Find("BlockRaycast") != null);
                Assert.Equal("Player ID: " + game.ServerPlayer.Id, Text(game, "UserId"));
                Assert.Equal("Build Version: 1.0.0", Text(game, "BuildVersion"));
                Assert.Equal("Database: 2", Text(game, "DatabaseVersion")); // patched at the start
                Assert.Equal("Sound On", Text(game, "SoundButton/Text"));
                // Sound and music are switched off in turn: the sound label changes, and the music
                // button shows its Red sprite.
                game.Click("SoundButton");
                game.Click("MusicButton");
                Assert.Equal("Sound Off", Text(game, "SoundButton/Text"));
                Assert.Equal("Red", game.Find("MusicButton").GetComponent<Image>().sprite.name);
                // Only Debug lines added after this count are searched, so earlier OpenURL lines
                // cannot match.
                var lines = Debug.Lines.Count;
                foreach (var page in new[] { "HelpButton", "PrivacyButton", "TermsButton" }) game.Click(page);
                // Each page button logs one OpenURL line; Substring(9) cuts the nine-character
                // "OpenURL: " prefix, and the three addresses must appear in click order.
                Assert.Equal(new[] { "https://helpdesk.example/servicedesk/customer/portal/1", "https://www.gamestudio.example/privacy.html#privacy",
                    "https://www.gamestudio.example/tos.html#terms" }, Debug.Lines.Skip(lines).Where(l => l.StartsWith("OpenURL: ")).Select(l => l.Substring(9)));
                game.Click("CloseButton");
                Assert.Null(game.Find("SettingsPanel"));
                Assert.Null(game.Find("BlockRaycast"));

                // After a restart the music setting is still off, so it is stored beyond the
                // session.
                game.NewStart();
                game.RunUntilScene("Home");
                game.Click("ButtonSettings");
                Assert.Equal("Music Off", Text(game, "MusicButton/Text"));
                game.Click("MusicButton");
                Assert.Equal("Green", game.Find("MusicButton").GetComponent<Image>().sprite.name);
                // Switching music back on sets both the Green sprite and SoundManager.MusicOn.
                Assert.True(SoundManager.MusicOn);
                game.Click("LogOutButton");
                game.RunUntilScene("Login");
                Assert.False(PlayerPrefs.HasKey("mw_access_token"));
            }
        }

        /// <summary>
        /// Only the timing of the request is checked, through the Debug line it writes.
        /// </summary>
        [Fact]
        public void TheRateBoxIsAskedForFourSecondsAfterHomeOpens()
        {
            using (var game = HomeTests.AtHome())
            {
                var lines = Debug.Lines.Count;
                Player.Wait(4f);
                // Exactly one "RateBox: show" line appears in the four seconds after Home opens.
                Assert.Single(Debug.Lines.Skip(lines), l => l == "RateBox: show");
            }
        }
    }
}
