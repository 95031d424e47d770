/*
 * Checks the Gifts scene reached from a Home session logged in through the social platform. It
 * verifies which friends a gift's app request is addressed to, and that both the server's and the
 * client's user record today's free-gift recipients. AtTheGifts builds on
 * NeighborTests.AtHomeOnFacebook and hands the session to the caller to dispose.
 */
using System.Linq;
using Facebook.Unity;
using Ralleno.Controllers;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class GiftTests
    {
        static GameSession AtTheGifts()
        {
            var game = NeighborTests.AtHomeOnFacebook();
            game.Click("ButtonGifts");
            game.RunUntilScene("Gifts");
            return game;
        }

        [Fact]
        public void SendingTodaysGiftGoesToPlayingFriendsOnce()
        {
            using (var game = AtTheGifts())
            {
                // A single row of gifts is shown: three active titles, and a first gift whose
                // sprite is found by name.
                Assert.Null(game.Find("GiftsMultipleRows"));
                Assert.Equal(new[] { "Silver Ring", "Charm Bracelet", "Leather Belt" },
                    Player.SceneObjects().Where(go => go.activeInHierarchy && go.name == "Title").Select(go => go.GetComponent<Text>().text));
                Assert.Equal("301701", game.Find("Gift1/ItemImage").GetComponent<Image>().sprite.name);

                // Zoe (100003) does not play: the picker offers Mia and Lena.
                game.Click("Gift1/ButtonGive");
                // The request text lists the recipients comma-separated. The server's user and the
                // client's user then hold the same two ids.
                Assert.Equal("AppRequest: I sent you a gift in Mall World: Silver Ring to 100002,100004 data {\"mwrefcat\":\"gifts_page\",\"giftId\":3017}", FB.Requests.Last());
                var user = game.Server.Players[100001].User;
                Assert.Equal(new[] { "100002", "100004" }, user.UsersReceivedFreeGiftsToday);
                Assert.Equal(new[] { "100002", "100004" }, UserController.Instance.User.UsersReceivedFreeGiftsToday);

                // Both had their gift: the picker has no one left and nothing is posted.
                game.Click("Gift2/ButtonGive");
                // With no one left, the recipient list is empty, so "to" is followed by two
                // spaces. The server still records two recipients and no loading animation is left
                // running.
                Assert.Equal("AppRequest: I sent you a gift in Mall World: Charm Bracelet to  data {\"mwrefcat\":\"gifts_page\",\"giftId\":3018}", FB.Requests.Last());
                Assert.Equal(2, user.UsersReceivedFreeGiftsToday.Count);
                Assert.False(TransitionManager.Instance.LoadingAnimation);
            }
        }

        [Fact]
        public void AFriendGiftedTodayIsLeftOutOfThePost()
        {
            using (var game = AtTheGifts())
            {
                // The client's list is edited directly before sending. The server then records
                // only the other friend, so the marked one was left out of what was sent.
                UserController.Instance.User.UsersReceivedFreeGiftsToday.Add("100004");
                game.Click("Gift3/ButtonGive");

                Assert.Equal(new[] { "100002" }, game.Server.Players[100001].User.UsersReceivedFreeGiftsToday);
            }
        }
    }
}
