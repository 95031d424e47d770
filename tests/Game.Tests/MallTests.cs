using System.Linq;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class MallTests
    {
        static string[] Shown(string name)
        {
            return Player.SceneObjects().Where(go => go.activeInHierarchy && go.name == name).Select(go =>
                go.GetComponent<Text>() != null ? go.GetComponent<Text>().text : go.GetComponent<Image>().sprite.name).ToArray();
        }

        static GameSession AtTheMalls()
        {
            var game = new GameSession();
            game.RunUntilScene("Home");
            TransitionManager.Scene.Mall.LoadScene(true);
            game.RunUntilScene("Mall");
            return game;
        }

        [Fact]
        public void TheMallListShowsTheOpenMallsOfEachTab()
        {
            using (var game = AtTheMalls())
            {
                // The closed Old Outlet is on neither tab; the VIP Lounge only on the VIP one.
                Assert.Equal(new[] { "Hair Salon", "Fashion Boulevard" }, Shown("Name"));
                Assert.Equal(new[] { "58", "900000000000505" }, Shown("Preview"));
                Assert.Equal(new[] { "new_label", "sale_label" }, Shown("Label"));
                Assert.Equal(4, game.Find("ContentRegular/Content").GetComponent<GridLayoutGroup>().constraintCount);
                Assert.Equal(new[] { "Reg_icon_down" }, Shown("ButtonRegular"));

                game.Click("ButtonVip");
                Assert.Null(game.Find("ContentRegular"));
                Assert.Equal(new[] { "VIP Lounge" }, Shown("Name"));
                Assert.Equal(new[] { "vip_default_preview" }, Shown("Preview"));
                Assert.Equal(new[] { "recommended_label" }, Shown("Label"));
                Assert.Equal(3, game.Find("ContentVip/Content").GetComponent<GridLayoutGroup>().constraintCount);
                Assert.Equal(Color.gray, game.Find("ButtonRegular").GetComponent<Button>().colors.normalColor);
                Assert.Empty(Player.Exceptions);
            }
        }
    }
}
