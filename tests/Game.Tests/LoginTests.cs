/*
 * Follows the Login scene's start-up paths against a local test server: a first start that
 * registers a guest, a restart with a stored token, the guest button after a logout, a refused or
 * failed login, and an expired token. Each test checks which of the Transition, Loading and Login
 * panels is shown, and then the values held by Auth, the controllers and the server's list of
 * players. Auth.LogOut followed by NewStart is how the tests reach a stored email and password
 * without a token.
 */
using System.IO;
using System.Linq;
using Ralleno.Common;
using Ralleno.Controllers;
using Ralleno.Managers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class LoginTests
    {
        [Fact]
        public void FirstStartRegistersAGuestAndLoadsHome()
        {
            using (var game = new GameSession())
            {
                // Awake found no credentials: the transition panel replaced the login panel.
                Assert.True(game.Find("TransitionModePanel") != null);
                Assert.Null(game.Find("LoginModePanel"));

                // The loading panel only has to appear at some point before Home loads.
                Assert.True(Player.RunUntil(() => game.Find("LoadingModePanel") != null), "the loading panel shows while the data loads");
                game.RunUntilScene("Home");

                var player = game.ServerPlayer;
                Assert.True(player.IsGuest);
                Assert.Equal(player.Id, Auth.UserId);
                Assert.Equal(player.Token, Auth.AccessToken);
                // The client's coins must equal the server player's stats, so the user data was
                // loaded from this player.
                Assert.Equal(player.Stats.coins, UserController.Instance.Coins);
                Assert.NotEmpty(MallController.Instance.Malls);
                Assert.NotEmpty(CollectionController.Instance.Collections);
                Assert.Equal(2, CatalogController.Instance.GetDatabaseVersion());
                // The catalogue database is cached as a file under the session's DataPath, which
                // the later restarts reuse.
                Assert.True(File.Exists(Path.Combine(game.DataPath, "Cache/Dadabases/catalogue.db")));
            }
        }

        [Fact]
        public void ReturningPlayerPreloadsWithTheStoredToken()
        {
            using (var game = new GameSession())
            {
                game.RunUntilScene("Home");
                var id = Auth.UserId;

                // With a token stored, the restart skips the login panel and goes straight to
                // loading.
                game.NewStart();
                Assert.True(game.Find("LoadingModePanel") != null, "a stored token goes straight to loading");
                game.RunUntilScene("Home");

                // No second player is registered, so the stored token was reused.
                Assert.Single(game.Server.Players.All);
                Assert.Equal(id, UserController.Instance.User.Info.user_id);
            }
        }

        [Fact]
        public void PlayAsGuestLogsTheStoredGuestInAgain()
        {
            using (var game = new GameSession())
            {
                game.RunUntilScene("Home");
                var id = Auth.UserId;
                Auth.LogOut();

                game.NewStart();
                // Settle lets the start-up finish before the panel is checked.
                Player.Settle();
                Assert.True(game.Find("LoginModePanel") != null, "stored email and password without a token wait on the login panel");

                game.Click("ButtonPlayAsGuest");
                game.RunUntilScene("Home");
                Assert.Equal(id, Auth.UserId);
                Assert.Single(game.Server.Players.All);
            }
        }

        [Fact]
        public void RefusedGuestLoginStaysOnTheLoginPanel()
        {
            using (var game = new GameSession())
            {
                game.RunUntilScene("Home");
                Auth.LogOut();
                // Setting a wrong stored password makes the server refuse the guest login.
                Auth.Password = "wrong";
                game.NewStart();
                Player.Settle();

                game.Click("ButtonPlayAsGuest");

                Assert.Equal("Login", Player.ActiveScene);
                Assert.True(game.Find("LoginModePanel") != null);
                // The refusal is reported in a Debug line that mentions the password, and no user
                // id is set.
                Assert.Contains(Debug.Lines, line => line.Contains("password"));
                Assert.Equal(0, Auth.UserId);
            }
        }

        [Fact]
        public void AFailedAutomaticRegistrationOrLoginShowsTheLoginPanelAgain()
        {
            // The server is started and at once stopped, so the session gets an address where
            // nothing answers.
            var stopped = GameServer.Server.Start();
            stopped.Stop();
            using (var game = new GameSession(stopped))
            {
                Player.Settle();
                Assert.True(game.Find("LoginModePanel") != null, "no connection: the guest and Facebook buttons come back");
                Assert.Null(game.Find("TransitionModePanel"));
            }

            var server = GameServer.Server.Start();
            // This route makes every guest login fail with a 503 error, while registration still
            // works.
            server.Route("POST", "guest/login", false, r => throw new GameServer.GameError(503, 503, "Down for maintenance"));
            using (var game = new GameSession(server))
            {
                Player.Settle();
                // The guest was registered on the server even though the login failed, so no user
                // id is set.
                Assert.Single(server.Players.All);
                Assert.True(game.Find("LoginModePanel") != null, "the guest registered but could not log in");
                Assert.Null(game.Find("TransitionModePanel"));
                Assert.Equal(0, Auth.UserId);
            }
        }

        [Fact]
        public void ExpiredTokenLogsOutAndReloadsLogin()
        {
            using (var game = new GameSession())
            {
                game.RunUntilScene("Home");
                // Changing the token on the server makes the client's stored token stale for the
                // next start.
                game.ServerPlayer.Token = "expired";

                game.NewStart();
                // The wait ends only when the Login scene, its panel and an idle player all hold
                // together.
                Assert.True(Player.RunUntil(() => Player.ActiveScene == "Login" && game.Find("LoginModePanel") != null && !Player.Busy));

                Assert.Equal(0, Auth.UserId);
                // The expired token logs the player out but keeps the stored email for the guest
                // button.
                Assert.True(PlayerPrefs.HasKey("mw_user_email"), "the guest's credentials stay for the guest button");
            }
        }
    }
}
