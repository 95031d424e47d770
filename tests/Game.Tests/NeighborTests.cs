/*
 * Runs the Neighbors scene after a Facebook sign-in and checks its list against the server's
 * friend records. AtHomeOnFacebook logs out, restarts the session and signs in through the
 * Facebook button, ending on Home; AtTheNeighbors then opens the list. Cells flattens the visible
 * cells into strings, "invite" for the invite tile and "name: action" for the rest, so a test can
 * compare the whole list in one assertion. Changes are checked on the server through
 * game.Server.Players[100001].Friends and on the client through FriendController.Instance.Friends.
 */
using System.Linq;
using Facebook.Unity;
using Ralleno.Common;
using Ralleno.Common.Enums;
using Ralleno.Controllers;
using Ralleno.Entities.User;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class NeighborTests
    {
        /// <summary>The program's start, then the Facebook login: Home as the stand-in's player (100001).</summary>
        public static GameSession AtHomeOnFacebook()
        {
            var game = new GameSession();
            game.RunUntilScene("Home");
            // The logout and NewStart return the program to its start before the login button is
            // clicked; Settle lets that start finish first.
            Auth.LogOut();
            game.NewStart();
            Player.Settle();
            game.Click("ButtonFacebookLogin");
            game.RunUntilScene("Home");
            return game;
        }

        static GameSession AtTheNeighbors()
        {
            var game = AtHomeOnFacebook();
            game.Click("ButtonNeighbors");
            game.RunUntilScene("Neighbors");
            return game;
        }

        /// <summary>Each cell of the list: its name (or "invite") and its action.</summary>
        static string[] Cells()
        {
            // Inactive cells are skipped. A cell whose UserInvite child is active counts as the
            // invite tile; any other cell must have a UserData/Name text and a
            // UserData/ActionButton/Text text.
            return Player.SceneObjects().Where(go => go.activeInHierarchy && go.name == "Cell(Clone)").Select(go =>
                go.transform.Find("UserInvite").gameObject.activeSelf ? "invite"
                    : go.transform.Find("UserData/Name").GetComponent<Text>().text + ": " + go.transform.Find("UserData/ActionButton/Text").GetComponent<Text>().text).ToArray();
        }

        [Fact]
        public void TheListShowsTheInviteThenRequestsThenNeighboursAndFriendsOnTheirTab()
        {
            using (var game = AtTheNeighbors())
            {
                // The expected order is the invite tile, then the one pending request offering
                // Accept, then a neighbour offering Visit.
                Assert.Equal(new[] { "invite", "Lena Novak: Accept", "Mia Rossi: Visit" }, Cells());
                Assert.Equal("Lena Novak", game.Find("DeclineButton").transform.parent.Find("Name").GetComponent<Text>().text);
                // Only request cells carry a DeclineButton, and no second one is found.
                Assert.Null(game.Find("DeclineButton#2"));
                Assert.Equal("gold_rank", game.Find("Background#3").GetComponent<Image>().sprite.name);
                // The profile picture comes from the sign-in stand-in, and the spinner goes.
                Assert.Equal("picture", game.Find("Photo#2").GetComponent<Image>().sprite.name);
                // Once the picture is in place, the Loading spinner object no longer exists.
                Assert.Null(game.Find("Loading"));

                game.Click("FriendsTab");
                // The friends tab lists only the friend who is not yet a neighbour, offering Add.
                Assert.Equal(new[] { "Zoe Park: Add" }, Cells());
                Assert.Equal("friends_tab_active_icon", game.Find("FriendsTab").GetComponent<Image>().sprite.name);
            }
        }

        [Fact]
        public void AcceptingARequestMakesANeighbourAndDecliningRemovesIt()
        {
            using (var game = AtTheNeighbors())
            {
                // The first ActionButton is the request's Accept.
                game.Click("ActionButton");
                Assert.Equal(new[] { "invite", "Lena Novak: Visit", "Mia Rossi: Visit" }, Cells());
                // After the accept, the server records friend 100004 with the Neighbor type.
                Assert.Equal(NeighborsSceneActionButtonType.Neighbor, game.Server.Players[100001].Friends.Single(f => f.Id == 100004).Type);

                // The new request is added to both the server's list and the client's.
                // RefillNeighbors then rebuilds the cells, so its DeclineButton is the only one on
                // screen.
                game.Server.Players[100001].Friends.Add(new Friend { Id = 100005, Name = "Ada Stone", Type = NeighborsSceneActionButtonType.Request });
                FriendController.Instance.Friends.Add(new Friend { Id = 100005, Name = "Ada Stone", Type = NeighborsSceneActionButtonType.Request });
                Controller().RefillNeighbors();
                game.Click("DeclineButton");
                Assert.Equal(new[] { "invite", "Lena Novak: Visit", "Mia Rossi: Visit" }, Cells());
                // Declining removes the request from the server's records as well as from the
                // list.
                Assert.DoesNotContain(game.Server.Players[100001].Friends, f => f.Id == 100005);
            }
        }

        static Ralleno.Scenes.Neighbors.Controller Controller() { return Ralleno.Scenes.Neighbors.Controller.Instance; }

        [Fact]
        public void ARefusedAcceptLeavesTheRequestToTryAgain()
        {
            using (var game = AtTheNeighbors())
            {
                // With 100004 removed from the server's friends, the server has no request to
                // accept, so the accept fails.
                game.Server.Players[100001].Friends.RemoveAll(f => f.Id == 100004);
                game.Click("ActionButton");

                // After the refusal the cell still offers Accept, its button is usable again and
                // the loading animation has stopped.
                Assert.Equal(new[] { "invite", "Lena Novak: Accept", "Mia Rossi: Visit" }, Cells());
                Assert.True(game.Find("ActionButton").GetComponent<Button>().interactable);
                Assert.False(TransitionManager.Instance.LoadingAnimation);
            }
        }

        [Fact]
        public void RequestsAndNeighboursAreEachInNameOrder()
        {
            using (var game = AtHomeOnFacebook())
            {
                // These friends go into the client's list only, before the scene opens, so the
                // scene builds its cells from them.
                FriendController.Instance.Friends.Add(new Friend { Id = 7, Name = "Ada Stone", Type = NeighborsSceneActionButtonType.Neighbor });
                FriendController.Instance.Friends.Add(new Friend { Id = 8, Name = "Zara Bell", Type = NeighborsSceneActionButtonType.Request });
                FriendController.Instance.Friends.Add(new Friend { Id = 9, Name = "Bea Cole", Type = NeighborsSceneActionButtonType.Request });
                game.Click("ButtonNeighbors");
                game.RunUntilScene("Neighbors");

                // Requests come first and neighbours after, each group in alphabetical order of
                // name.
                Assert.Equal(new[] { "invite", "Bea Cole: Accept", "Lena Novak: Accept", "Zara Bell: Accept", "Ada Stone: Visit", "Mia Rossi: Visit" }, Cells());
            }
        }

        [Fact]
        public void VisitingANeighbourShowsTheirStoreAndItsFloors()
        {
            using (var game = AtTheNeighbors())
            {
                // Adds a merchandise entry with an empty item key on floor 1 of neighbour 100002;
                // the store must still load and list only its two named items.
                GameServer.SocialApi.Neighbour(game.Server, game.Server.Players[100001], 100002).Floor(1).Merchandise[""] = 0; // an entry of no item
                game.Click("ActionButton#2");
                game.RunUntilScene("NeighborStore");
                // TransitionManager.UserId holds the id of the neighbour being visited.
                Assert.Equal(100002, TransitionManager.UserId);
                Assert.True(game.Find("[4, 6] : Wall/Silk Camisole") != null);
                Assert.Equal(new[] { "Chain Clutch", "Silk Camisole" },
                    game.Find("ItemsForSale").transform.Cast<Transform>().Select(cell => cell.GetComponentInChildren<Text>().text));

                // The second floor: the floor button switches to it.
                game.Click("ButtonFloor/Button");
                Player.Wait(0.6f);
                game.Click("ButtonFloor2");
                game.RunUntilScene("NeighborStore");
                // The store is now on floor 2: the floor 1 wall item is gone and a floor 2 item is
                // shown.
                Assert.Equal(2, Ralleno.Scenes.Neighbors.NeighborStore.Floor);
                Assert.Null(game.Find("[4, 6] : Wall/Silk Camisole"));
                Assert.True(game.Find("[5, 1] : Wall/Potted Fern") != null);
            }
        }

        [Fact]
        public void InvitingAFriendSendsAnAppRequestAndTheInviteTileAnAppInvite()
        {
            using (var game = AtTheNeighbors())
            {
                game.Click("Add");
                // FB.Requests records each request sent as a string that starts with its kind.
                Assert.Equal("AppInvite: https://apps.facebook.com/rallenogame", FB.Requests.Last());

                game.Click("FriendsTab");
                game.Click("ActionButton");
                // The friend's ActionButton sends an app request addressed to 100003, carrying a
                // referral category and referrer in its data.
                Assert.Equal("AppRequest: Play Mall World and we both get bonus Mall Credit to go shopping! to 100003 data {\"mwrefcat\":\"friend_invite_i\",\"referrer\":\"100003\"}", FB.Requests.Last());
                Assert.Equal(new[] { "Zoe Park: Added" }, Cells());
                // After sending, the cell reads Added and its button is disabled.
                Assert.False(game.Find("ActionButton").GetComponent<Button>().interactable);
            }
        }
    }
}
