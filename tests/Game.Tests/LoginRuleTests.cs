/*
 * Checks the rules under the login flow: how UrlManager builds addresses from a server set through
 * the environment, how Auth switches between the stored guest and a Facebook session, and that the
 * catalogue patch is applied only once to the cached database.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Ralleno.Common;
using Ralleno.Common.Enums;
using Ralleno.Controllers;
using Ralleno.Managers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class LoginRuleTests
    {
        [Fact]
        public void UrlManagerBuildsEveryAddressOnTheConfiguredServer()
        {
            // The environment setting overrides the server address. The finally block clears it,
            // so later tests fall back to the shipped settings file.
            Environment.SetEnvironmentVariable(UrlManager.ServerSetting, "http://127.0.0.1:1234/");
            try
            {
                var vars = new Dictionary<string, string> { { "userId", "7" }, { "apiToken", "a b&c" } };
                // Query values are percent-encoded: the space in "a b&c" becomes %20 and the
                // ampersand %26, so the token cannot split into a second parameter.
                Assert.Equal("http://127.0.0.1:1234/api/user?userId=7&apiToken=a%20b%26c", UrlManager.BuildApiUrl(UrlManager.User, vars));
                Assert.Equal("http://127.0.0.1:1234/api/guest/login", UrlManager.BuildApiUrl(UrlManager.GuestLogin));
                // The bundle path is built from the platform, the lowercased bundle type and the
                // id 58.
                Assert.Equal("http://127.0.0.1:1234/bundles/android/mallpreview/58", UrlManager.BuildAssetBundleUrl(58, AssetBundleType.MallPreview));
                Assert.Equal("http://127.0.0.1:1234/cdn/hair/1.png", UrlManager.BuildCdnUrl("/hair/1.png"));
            }
            finally
            {
                Environment.SetEnvironmentVariable(UrlManager.ServerSetting, null);
            }
            // Without the setting, the shipped settings file points at this machine.
            Assert.StartsWith("http://127.0.0.1:5080/api/", UrlManager.BuildApiUrl(UrlManager.Game));
        }

        [Fact]
        public void AuthPrefersTheFacebookSessionAndLogOutKeepsTheGuest()
        {
            using (var game = new GameSession())
            {
                game.RunUntilScene("Home");
                var guestId = Auth.UserId;
                Assert.True(Auth.IsGuest);

                // A Facebook login takes precedence over the guest that is still stored: Auth
                // reports the Facebook user 100001 and no longer counts as a guest.
                FB.LogInWithReadPermissions();
                Assert.Equal(100001, Auth.UserId);
                Assert.False(Auth.IsGuest);

                // LogOut also ends the Facebook session and clears the id and the token, but the
                // guest's email built from its id stays, which the guest button relies on later.
                Auth.LogOut();
                Assert.False(FB.IsLoggedIn);
                Assert.Equal(0, Auth.UserId);
                Assert.Equal("", Auth.AccessToken);
                Assert.NotEqual("", Auth.Email);
                Assert.Equal("guest" + guestId + "@mobileguest.invalid", Auth.Email);
            }
        }

        [Fact]
        public void TheCataloguePatchIsAppliedOnceToTheCachedCopy()
        {
            using (var game = new GameSession())
            {
                game.RunUntilScene("Home");
                // The first start applies the catalogue patch, which renames item 1012 and sets
                // its price to 900.
                Assert.Equal("Chrome Rack (Sale)", CatalogController.Instance.GetItem(1012).Name);
                Assert.Equal(900, CatalogController.Instance.GetItem(1012).CostInCoins);

                // On the second start the cache is already at database version 2, so the update
                // step only logs that there is nothing to do.
                game.NewStart();
                game.RunUntilScene("Home");
                Assert.Equal(2, CatalogController.Instance.GetDatabaseVersion());
                Assert.Contains(Debug.Lines, line => line == "Nothing to update in the local catalogue database");
            }
        }
    }
}
