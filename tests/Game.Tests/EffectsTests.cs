/*
 * Checks, through a session opened on the FashionShow scene, that the carousel's centred button
 * drives the scene's visual effects, and that opening the scene sets up device state and
 * scrolling. Each test clicks or drags through Host, then moves simulated time on with Player.Wait
 * or Player.RunUntil before it reads component state. The checks therefore rely on enough frames
 * having passed for the moves and fades to finish. The session is disposed by the using block,
 * which resets the player and stops the server.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Every class in the "Engine" collection runs one test at a time in xUnit, so the static
    /// Player state is never shared by two tests at once.
    /// </summary>
    [Collection("Engine")]
    public class EffectsTests
    {
        [Fact]
        public void EachCarouselEffectRunsWhileItsButtonIsCentred()
        {
            using (var game = FashionShowTests.OpenFashionShow())
            {
                var changer = game.Find("ButtonShows").GetComponent<ButtonImageChanger>();
                var halo = game.Find("Halo").transform;
                var sparkles = game.Find("Sparkles").GetComponent<ParticleSystem>();
                var flash = game.Find("Flash").GetComponent<Image>();
                // Before any click the flash is fully transparent and the sparkles emit nothing,
                // so each later check shows a change the clicks caused.
                Assert.Equal(0f, flash.color.a);
                Assert.False(sparkles.emission.enabled);

                game.Click("ButtonShows");
                Player.Wait(4f);
                // After four seconds ButtonShows is centred: its enabled graphic is nearly opaque
                // and its disabled one nearly clear.
                Assert.True(changer.GraphicEnabled.color.a > 0.9f && changer.GraphicDisabled.color.a < 0.1f);

                game.Click("ButtonRunway");
                Player.Wait(4f);
                // With ButtonRunway centred, the halo has turned away from zero and ButtonShows'
                // enabled graphic has faded out.
                Assert.NotEqual(0f, halo.localEulerAngles.z);
                Assert.True(changer.GraphicEnabled.color.a < 0.1f);

                game.Click("ButtonCasting");
                Player.Wait(8f);
                Assert.True(sparkles.emission.enabled && sparkles.isPlaying);
                // The halo angle is kept so the Backstage step can show that the rotation stopped.
                var angle = halo.localEulerAngles.z;

                game.Click("ButtonBackstage");
                // The flash must reach exactly full alpha before RunUntil gives up, then fade back
                // to zero within two seconds.
                Assert.True(Player.RunUntil(() => flash.color.a == 1f, 300), "the flash fades in");
                Player.Wait(2f);
                Assert.Equal(0f, flash.color.a);
                Assert.False(sparkles.emission.enabled);
                // Under Backstage the sparkles stop emitting and the halo stays at the angle it
                // had under Casting.
                Assert.Equal(angle, halo.localEulerAngles.z);
            }
        }

        [Fact]
        public void TheStageHelpersRunOnTheFashionShowsObjects()
        {
            using (var game = FashionShowTests.OpenFashionShow())
            {
                // Opening the scene stores the running version in PlayerPrefs, removes the editor
                // guides, turns on the gyroscope and leaves the camera holder unrotated.
                Assert.Equal(Application.version, PlayerPrefs.GetString("MALL_WORLD_LATEST_INSTALLED_VERSION"));
                Assert.Null(game.Find("EditorGuides"));
                Assert.True(Input.gyro.enabled);
                Assert.Equal(Vector3.zero, game.Find("CameraHolder").transform.localEulerAngles);

                // A drag on the stage scrolls the carousel and pulls the backdrop past its border, which springs back.
                var backdrop = game.Find("Backdrop").transform;
                Assert.True(Example.Host.Drag("StageOverlay", -400, 0));
                // Right after the drag the backdrop is past -3. Three seconds later it has sprung
                // back to -2, to two decimals, and the drag has left ButtonCasting enabled.
                Assert.True(backdrop.localPosition.x < -3f);
                Player.Wait(3f);
                Assert.Equal(-2f, backdrop.localPosition.x, 2);
                Assert.True(game.Find("ButtonCasting").GetComponent<ButtonAdvaned>().Enabled);

                // The long show title scrolls after a 10 s pause; a short one stays put.
                var titles = game.Find("ShowsList/Content").GetComponentsInChildren<FashionShowItem>();
                // The first title starts at a positive x offset. After 11 s, which is past the
                // pause, it has moved left, while the second title stays at 0.
                var start = titles[0].titleText.rectTransform.anchoredPosition.x;
                Assert.True(start > 0f);
                Player.Wait(11f);
                Assert.True(titles[0].titleText.rectTransform.anchoredPosition.x < start);
                Assert.Equal(0f, titles[1].titleText.rectTransform.anchoredPosition.x);

                game.Click("ButtonHome");
                game.RunUntilScene("Home");
                // Leaving for Home turns the gyroscope off again.
                Assert.False(Input.gyro.enabled);
            }
        }
    }
}
