/*
 * Runs the Tool scene's start button against a server whose catalogue has been patched. Afterwards
 * it checks the log for the one missing sprite and checks that AssetBundleManager holds no loaded
 * bundles or assets.
 */
using System.Collections.Generic;
using System.Linq;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class ToolTests
    {
        [Fact]
        public void StartDownloadsEveryItemsBundlesUnloadsThemAndLogsMissingSprites()
        {
            using (var game = new GameSession())
            {
                // The client's catalogue learns of a preview the server's bundle of item 34 does not hold.
                game.Server.Data.CatalogPatches.Add(new GameServer.CatalogPatch { Version = 3, Sql = new List<string> {
                    "INSERT INTO mobiledb_item_asset (itemId, assetId, displayType) VALUES (34, 3499, 'ST');", "UPDATE mobiledb_version SET id = 3;" } });
                game.RunUntilScene("Home");
                SceneManager.LoadScene("Tool");
                game.RunUntilScene("Tool");

                // Only lines logged after the click are counted, so earlier log output cannot
                // match.
                var from = Debug.Lines.Count;
                game.Click("ButtonStart");
                Assert.True(Player.RunUntil(() => Debug.Lines.Skip(from).Contains("Start Process: 91")));
                // The wait and the Settle after the end marker give the unloading time to finish
                // before the reference tables are checked.
                Player.Wait(1f);
                Player.Settle();

                var missing = Assert.Single(Debug.Lines.Skip(from), line => line.StartsWith("Doesn't exist"));
                Assert.Equal("Doesn't exist asset_3499 for item_34", missing);
                Assert.Empty(AssetBundleManager.AssetBundleReferences);
                Assert.Empty(AssetBundleManager.AssetReferences);
                Assert.Equal(0, AssetBundleManager.GlobalWaiting);
                Assert.Empty(Player.Exceptions);
            }
        }
    }
}
