/*
 * Covers the FashionShow scene: its list of shows, the carousel of buttons, the projectors that
 * react to a drag, and the popup queue. OpenFashionShow is shared with EffectsTests. It starts a
 * session, waits for Home, then loads FashionShow and waits for it to settle. The caller owns the
 * returned session and disposes it. Tests click or drag, wait several simulated seconds for the
 * carousel to snap, then check scale, position, light alphas, analytics events and log lines.
 */
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class FashionShowTests
    {
        /// <summary>
        /// Home must finish loading before FashionShow is loaded. The session is returned
        /// undisposed, so each caller wraps it in using.
        /// </summary>
        internal static GameSession OpenFashionShow()
        {
            var game = new GameSession();
            game.RunUntilScene("Home");
            SceneManager.LoadScene("FashionShow");
            game.RunUntilScene("FashionShow");
            return game;
        }

        /// <summary>
        /// Looks a carousel button up by object name. A missing object makes GetComponent throw
        /// instead of returning null.
        /// </summary>
        static ButtonAdvaned Item(GameSession game, string name) { return game.Find(name).GetComponent<ButtonAdvaned>(); }

        [Fact]
        public void TheShowsAreListedAndTheCarouselCentresATappedSideItem()
        {
            using (var game = OpenFashionShow())
            {
                // The titles keep their two leading spaces and come in the list's child order.
                Assert.Equal(new[] { "  WINTER WELCOMING PARTY", "  I LOVE BALMAIN", "  CASUAL FASHION", "  VIBRANT LADY", "  SUMMER STYLE" },
                    game.Find("ShowsList/Content").GetComponentsInChildren<FashionShowItem>().Select(cell => cell.titleText.text));

                var match = Item(game, "ButtonFashionMatch");
                var casting = Item(game, "ButtonCasting");
                Assert.True(match.Enabled);
                // The centred item is at full scale, within three decimals, and a side item is
                // smaller.
                Assert.Equal(1f, match.transform.localScale.x, 3);
                Assert.True(casting.transform.localScale.x < 1f, "a side item is smaller");
                var light = match.GetComponent<ButtonFashionMatchLightsCenter>().Lights[0];
                var alpha = light.color.a;
                // One frame changes the first centre light's alpha, which shows the lights animate
                // while ButtonFashionMatch is centred.
                Player.RunFrame();
                Assert.NotEqual(alpha, light.color.a);

                game.Click("ButtonCasting");
                Player.Wait(8f);
                Assert.True(casting.Enabled);
                Assert.False(match.Enabled);
                // Once ButtonCasting is centred, its parent content sits at x -300, rounded to
                // whole units.
                Assert.Equal(-300f, ((RectTransform)casting.transform.parent).anchoredPosition.x, 0);
                alpha = light.color.a;
                Player.RunFrame();
                // Off centre, the match button's lights no longer change between frames.
                Assert.Equal(alpha, light.color.a);
                // The tap only centred a side item, so no Fashion Match analytics event was sent.
                Assert.DoesNotContain("Fashion Match", Analytics.Events);
            }
        }

        [Fact]
        public void ADragSwitchesTheProjectorsAndTheNearestItemSnapsToTheCentre()
        {
            using (var game = OpenFashionShow())
            {
                var projectors = game.Find("Projectors").GetComponent<ProjectorsController>();
                var left = projectors.Projectors[0].Renderer;
                Assert.Equal(projectors.ColorAzure, left.color);
                var atRelease = Color.clear;
                // The listener captures the left projector's colour at the moment the drag ends,
                // before the snap restores it.
                projectors.ScrollRect.OnDragEnd.AddListener(() => atRelease = left.color);

                // 6 frames of drag move the content 5/6 of 400 to the left: ButtonCasting (300) is nearest the centre.
                Assert.True(Host.Drag("ButtonFashionMatch", -400, 0));
                // At release the green channel lies between Azure's and Blue's: the colour is
                // partway toward blue.
                Assert.True(atRelease.g < projectors.ColorAzure.g && atRelease.g > projectors.ColorBlue.g, "the left projectors turn blue while dragged");
                Player.Wait(8f);
                Assert.Equal(projectors.ColorAzure, left.color);
                Assert.True(Item(game, "ButtonCasting").Enabled);
                Assert.Equal(-300f, projectors.ScrollRect.content.anchoredPosition.x, 0);

                // A tap on the centred item clicks it; a tap on a side item only centres it.
                game.Click("ButtonCasting");
                // ButtonFashionMatch is off centre when it is tapped, so this tap only starts
                // centring it and sends no event.
                game.Click("ButtonFashionMatch");
                Assert.DoesNotContain("Fashion Match", Analytics.Events);
                Player.Wait(8f);
                game.Click("ButtonFashionMatch");
                // After eight seconds it is centred, and the next tap logs the event with
                // FashionShow as its source.
                Assert.Contains("Analytics: Fashion Match {From=FashionShow}", Debug.Lines);
            }
        }

        [Fact]
        public void PopupsShowOneAtATimeUnderTheDimmerInTheirOrder()
        {
            using (var game = OpenFashionShow())
            {
                var canvas = PopupsManager.Instance.transform;
                canvas.position = new Vector3(960, 540, 0); // a screen-space canvas is centred on the screen
                var popups = new[] { "First", "Second" }.Select(title =>
                {
                    var popup = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Popup")).GetComponent<PopupBase>();
                    popup.SetTitle(title);
                    popup.SetBody(title + " news");
                    PopupsManager.Instance.AddPopupToQueue(popup);
                    return popup;
                }).ToList();
                // One frame lets the manager show the first queued popup.
                Player.RunFrame();

                var dimmer = canvas.GetComponentInChildren<ScreenLocker>();
                // The dimmer has alpha 0.3 and sits at the canvas centre. Only the first popup is
                // parented to the canvas, and the second waits with no parent.
                Assert.Equal(0.3f, dimmer.GetComponent<Image>().color.a);
                Assert.Equal(Vector3.zero, dimmer.transform.localPosition);
                Assert.Equal(canvas, popups[0].transform.parent);
                Assert.Equal("First news", popups[0].transform.Find("TextBody").GetComponent<Text>().text);
                Assert.Null(popups[1].transform.parent);
                Assert.True(popups[0].transform.localScale.x < 1f, "the popup is scaled to fit the screen");

                game.Click("Popup(Clone)/ButtonClose");
                // Unity's == treats a destroyed object as null. Closing destroys the first popup,
                // the second takes its place, and the dimmer stays.
                Assert.True(popups[0] == null);
                Assert.Equal(canvas, popups[1].transform.parent);
                Assert.True(dimmer != null);

                game.Click("Popup(Clone)/ButtonClose");
                // After the last close the dimmer is destroyed too and the canvas has no children
                // left.
                Assert.True(dimmer == null);
                Assert.Equal(0, canvas.childCount);
            }
        }
    }
}
