/*
 * Runs LoadingDots in a scene registered on the spot with four Image dots, and checks the
 * staggered alphas after one frame and again after one more simulated second.
 */
using System.Linq;
using Scenes.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class EngineLoopTests
    {
        [Fact]
        public void LoadingDotsFadeThroughTheLoop()
        {
            // Reset clears earlier scenes and state before this scene is registered and loaded.
            Player.Reset();
            Player.RegisterScene("Dots", () =>
            {
                var dots = new GameObject("Dots").AddComponent<LoadingDots>();
                dots.Dots = Enumerable.Range(0, 4).Select(i => new GameObject("Dot" + i).AddComponent<Image>()).ToArray();
            });
            Player.LoadSceneNow("Dots");
            var images = Object.FindObjectOfType<LoadingDots>().Dots;

            Player.RunFrame();
            // Start staggers the alphas 1, 0.75, 0.5, 0.25; Update then takes 0.5 a second.
            Assert.Equal(0.75f - Time.Step * 0.5f, images[1].color.a, 3);

            Player.Wait(1f);
            // Dot 0 has lost 0.5 per second over 31 steps of Time.Step: the frame above plus the
            // frames the one-second wait runs.
            Assert.Equal(1f - Time.Step * 0.5f * 31, images[0].color.a, 3);
            // Dot 3 started at 0.25 and must have wrapped above 0.5.
            Assert.True(images[3].color.a > 0.5f, "the last dot wraps round to the top");
        }
    }
}
