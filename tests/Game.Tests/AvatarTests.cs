/*
 * Tests drive the game client through a GameSession, with the server-side player reachable as
 * ServerPlayer, and check what the Closet puts on the avatar. They also check how pose animation
 * events rearrange the legs and how AssetBundleLoader shares and ends downloads. AtCloset and
 * OpenCloset bring a session to the loaded Closet, optionally changing the server player and
 * restarting first. ChangeCatalogue edits the cached catalogue database and must run after Home is
 * reached but before the Closet opens, so the Closet reads the edited rows. Loaded and Worn are
 * the common check: wait until no art is pending, then read the sprite names shown on one piece
 * id.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Ralleno.Common.Enums;
using Ralleno.Controllers;
using Ralleno.Managers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, never in parallel. These tests
    /// read and change static singletons such as ClosetUI.Instance, TransitionManager.Instance and
    /// AssetBundleManager's counters and lists, which concurrent tests would disturb.
    /// </summary>
    [Collection("Engine")]
    public class AvatarTests
    {
        /// <summary>A new player at Home, changed on the server (then the program starts again), who opens the Closet.</summary>
        public static GameSession AtCloset(System.Action<GameServer.Player> change = null)
        {
            var game = new GameSession();
            game.RunUntilScene("Home");
            // With no change, the first session goes straight to the Closet. A change is only seen
            // by the client once NewStart reloads the player, so Home has to be reached again
            // before the Closet button exists.
            if (change != null)
            {
                change(game.ServerPlayer);
                game.NewStart();
                game.RunUntilScene("Home");
            }
            OpenCloset(game);
            return game;
        }

        /// <summary>Taps Home's Closet button.</summary>
        public static void OpenCloset(GameSession game)
        {
            game.Click("ButtonCloset");
            game.RunUntilScene("Closet");
            // Without this wait, the Worn checks could run while the outfit's bundles are still
            // downloading and see missing sprites.
            Loaded();
        }

        /// <summary>Changes the player's copy of the catalogue as a newer one would read.</summary>
        public static void ChangeCatalogue(GameSession game, string sql)
        {
            // With Pooling=False, disposing the connection really closes the database file,
            // instead of keeping it open in Microsoft.Data.Sqlite's pool while the client opens
            // the same file.
            using (var db = new SqliteConnection("Data Source=" + Path.Combine(game.DataPath, "Cache/Dadabases/catalogue.db") + ";Pooling=False"))
            {
                db.Open();
                var command = db.CreateCommand();
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>Runs frames until no art is pending: the scene's blocker has lifted.</summary>
        public static void Loaded()
        {
            Player.Settle();
            // The condition needs both the global waiting count at or below zero and the
            // transition blocker hidden. If RunUntil gives up before that, the assertion fails
            // with the quoted message.
            Assert.True(Player.RunUntil(() => AssetBundleManager.GlobalWaiting <= 0 && !TransitionManager.Instance.Blocker.activeSelf), "the art loads and the blocker lifts");
        }

        /// <summary>The sprites on the avatar's pieces of that id (the dressing controller names each piece by its id).</summary>
        public static string[] Worn(int piece, string avatar = "Avatar")
        {
            // Only active objects that carry exactly the piece id as their name and sit under a
            // root with the given name are matched. Each must have a SpriteRenderer with a sprite.
            // An empty result means nothing shows on that piece, and one entry per matching object
            // is returned, so several objects named by the id give several names.
            return Player.SceneObjects().Where(go => go.activeInHierarchy && go.name == piece.ToString() && go.transform.root.name == avatar)
                .Select(go => go.GetComponent<SpriteRenderer>().sprite.name).ToArray();
        }

        /// <summary>
        /// Reads ClosetUI.Instance on every use, so it is only meaningful while the Closet scene is
        /// loaded.
        /// </summary>
        static AvatarDressingController Dressing { get { return ClosetUI.Instance.AvatarDressing; } }

        [Fact]
        public void TheClosetDressesTheAvatarInThePlayersOutfit()
        {
            using (var game = AtCloset(p =>
            {
                p.User.Avatar.Items = new List<long> { 4001, 4101, 4201, 4301, 3006, 3016, 3005 };
                // Uses the same shape the server's SetVersion writes: a piece key mapping to a
                // dictionary holding only "version".
                foreach (var hair in new[] { "104", "105", "109" }) p.User.Avatar.Makeup[hair] = new Dictionary<string, long> { { "version", 2 } };
                p.User.Avatar.Makeup["110"] = new Dictionary<string, long> { { "version", 3 } };
            }))
            {
                Assert.Equal(new[] { "400104" }, Worn(104));      // hairstyle, colour 2
                Assert.Equal(new[] { "400105" }, Worn(109));      // its eyebrows
                Assert.Equal(new[] { "410111" }, Worn(110));      // eye makeup 3
                Assert.Equal(new[] { "300602" }, Worn(201));      // top
                Assert.Equal(new[] { "301602" }, Worn(311));      // skirt
                Assert.Equal(new[] { "300502" }, Worn(409));      // kitten heels
                Assert.Equal(new[] { "420102" }, Worn(101));      // mouth 1
                // 4001 is the first item in the outfit list set above, so the hair item the Closet
                // remembers comes from the player's saved outfit.
                Assert.Equal(4001, ClosetUI.Instance.LastSelectedHairItem.Id);  // OnDressUpFinished
                // Any exception raised while the outfit was dressed would be listed here and fail
                // the test.
                Assert.Empty(Player.Exceptions);
                Assert.Contains("      104 [400104]", game.Screen);
            }
        }

        [Fact]
        public void APieceTheSkeletonLacksIsLeftOutAndTheRestOfTheItemIsWorn()
        {
            using (var game = new GameSession())
            {
                game.RunUntilScene("Home");
                // A newer catalogue puts the tee's body on a piece this avatar has no bone for.
                ChangeCatalogue(game, "UPDATE mobiledb_item_asset SET pieceId = 999 WHERE assetId = 300602");
                OpenCloset(game);

                Assert.Empty(Worn(201));
                Assert.Equal(new[] { "300603" }, Worn(202));
                Assert.Equal(new[] { "300606" }, Worn(205));
                Assert.Empty(Player.Exceptions);
            }
        }

        [Fact]
        public void TappingTheIdleAvatarPlaysARandomPoseWhoseEventsSwitchTheLegs()
        {
            using (var game = AtCloset())
            {
                var avatar = game.Find("Avatar");
                var animator = avatar.GetComponent<Animator>();
                // Clearing the trigger and setting Pose to 0 makes sure the asserts below see
                // values written by the tap, not ones left from entering the scene.
                animator.ResetTrigger("NewPose");
                animator.SetInteger("Pose", 0);

                game.Click("Avatar");
                Player.Wait(0.3f);
                Assert.True(animator.GetBool("NewPose"));
                Assert.InRange(animator.GetInteger("Pose"), 1, 3);

                // A pose's animation events: the left leg forward and the right to the side, then the right leg in front.
                avatar.SendMessage("SwitchLegs", (int)(AvatarSkeletonLegs.LEFT_FWD | AvatarSkeletonLegs.RIGHT_SIDE));
                Assert.True(game.Find("SHIN_LEFT_FWD") != null && game.Find("SHIN_RIGHT_SIDE") != null);
                Assert.Null(game.Find("SHIN_LEFT_SIDE"));
                Assert.Null(game.Find("SHIN_RIGHT_FWD"));
                var layers = avatar.GetComponent<AvatarLayersOrderController>();
                avatar.SendMessage("MoveRightLegFront");
                // Zip pairs the right and left renderers by position, and a longer group's extra
                // renderers are not compared. After MoveRightLegFront every right renderer must
                // sort above its left partner, and MoveLeftLegFront must reverse that.
                Assert.True(layers.RightLetGroup.Zip(layers.LeftLegGroup).All(pair => pair.First.sortingOrder > pair.Second.sortingOrder));
                avatar.SendMessage("MoveLeftLegFront");
                Assert.True(layers.RightLetGroup.Zip(layers.LeftLegGroup).All(pair => pair.First.sortingOrder < pair.Second.sortingOrder));
            }
        }

        [Fact]
        public void KeepersOfOneBundleShareItsDownloadAndAMissingBundleEndsTheWaiting()
        {
            using (var game = new GameSession())
            {
                game.RunUntilScene("Home");
                var done = new List<AssetBundleKeeper>();
                var url = UrlManager.BuildAssetBundleUrl(2001, AssetBundleType.Store);
                var first = new AssetBundleKeeper(2001, url, 1, new List<string> { "200107" }, done.Add);
                var second = new AssetBundleKeeper(2001, url, 1, new List<string> { "200107" }, done.Add);
                // Raising the blocker by hand makes Loaded wait until the loader has finished and
                // lifted it again, not only until the counters drop.
                TransitionManager.Instance.SetBlockerState(true);
                AssetBundleLoader.Instance.Download(first);
                AssetBundleLoader.Instance.Download(second);
                // Two keepers for the same bundle id and url start one download, and both keepers
                // queue in Waiting in the order they asked.
                Assert.Single(AssetBundleManager.Processing);
                Assert.Equal(new[] { first, second }, AssetBundleManager.Waiting);

                Loaded();
                Assert.Equal(new[] { first, second }, done);
                Assert.Equal("200107", first.Assets["200107"].name);
                // Both keepers receive the very same loaded asset object, not two copies.
                Assert.Same(first.Assets["200107"], second.Assets["200107"]);

                // A clothing item has no store bundle: the server answers 404, and nothing waits for it any more.
                var missing = new AssetBundleKeeper(3006, UrlManager.BuildAssetBundleUrl(3006, AssetBundleType.Store), 1, new List<string> { "300601" }, done.Add);
                TransitionManager.Instance.SetBlockerState(true);
                AssetBundleLoader.Instance.Download(missing);
                Loaded();
                // The done count stays at 2, so the keeper of the missing bundle never gets its
                // callback. Processing is empty, so the failed download is not left pending.
                Assert.Equal(2, done.Count);
                Assert.Empty(AssetBundleManager.Processing);

                // Two keepers wait for the missing bundle: the blocker lifts and neither is left waiting.
                var more = new List<AssetBundleKeeper> { new AssetBundleKeeper(3006, missing.Url, 1, missing.AssetsIds, done.Add), new AssetBundleKeeper(3006, missing.Url, 1, missing.AssetsIds, done.Add) };
                TransitionManager.Instance.SetBlockerState(true);
                more.ForEach(AssetBundleLoader.Instance.Download);
                Loaded();
                Assert.Empty(AssetBundleManager.Waiting);
            }
        }

        [Fact]
        public void AWigHidesTheHairstyleAndShoesAndSocksReplaceEachOther()
        {
            using (var game = AtCloset(p => p.User.Avatar.Items.Add(3022)))
            {
                var catalog = CatalogController.Instance;
                // With item 3022 in the outfit, piece 104 shows the item's sprite 302202 in place
                // of a hairstyle.
                Assert.Equal(new[] { "302202" }, Worn(104));
                Assert.True(Dressing.AVATAR_ITEMS.ContainsKey(601));

                // Each ApplyItem is followed by Loaded, because the newly applied item's art may
                // need a download before Worn can see it. The ContainsKey checks show which
                // earlier entry of AVATAR_ITEMS the applied item pushed out.
                Dressing.ApplyItem(catalog.GetItemWithAssets(4001));
                Loaded();
                Assert.Equal(new[] { "400102" }, Worn(104));
                Assert.False(Dressing.AVATAR_ITEMS.ContainsKey(522));

                Dressing.ApplyItem(catalog.GetItemWithAssets(3009));
                Loaded();
                // Items 3009 and 3003 both draw on piece 401, and the one applied last is the only
                // one shown there.
                Assert.Equal(new[] { "300902" }, Worn(401));
                Assert.False(Dressing.AVATAR_ITEMS.ContainsKey(503));
                Dressing.ApplyItem(catalog.GetItemWithAssets(3003));
                Loaded();
                Assert.Equal(new[] { "300302" }, Worn(401));
                Assert.False(Dressing.AVATAR_ITEMS.ContainsKey(507));
            }
        }

        [Fact]
        public void MakeupWhoseSpritesShipWithTheGameIsWornWithoutADownload()
        {
            using (var game = AtCloset())
            {
                // No Loaded call follows here. The sprite must be on the avatar at once, and the
                // waiting count must still be 0, which shows no bundle download was queued for
                // this item.
                Dressing.ApplyItem(CatalogController.Instance.GetItemWithAssets(4401));
                Assert.Equal(new[] { "440102" }, Worn(110));
                Assert.Equal(0, AssetBundleManager.GlobalWaiting);
            }
        }
    }
}
