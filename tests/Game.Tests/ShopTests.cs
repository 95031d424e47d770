/*
 * Opens the shop popup from Home and checks its package lists, prices and purchases against the
 * server's player stats. Texts collects the text of every active object with a given name, so one
 * assertion can cover a whole column of buttons. Purchases paid with credits, with ads and with
 * real money are followed on both sides, starting from 20 credits and 3 spins. PaidStore replaces
 * the purchasing store for one test so that a real-money purchase completes, and that test puts
 * the default store back.
 */
using System;
using System.Linq;
using Ralleno.Common.InAppPurchase;
using Ralleno.Controllers;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class ShopTests
    {
        static string[] Texts(string name)
        {
            return Player.SceneObjects().Where(go => go.activeInHierarchy && go.name == name)
                .Select(go => go.GetComponent<Text>() ?? go.GetComponentInChildren<Text>()).Select(t => t.text).ToArray();
        }

        static GameSession AtHome()
        {
            var game = new GameSession();
            game.RunUntilScene("Home");
            return game;
        }

        [Fact]
        public void TheShopListsATabsPackagesLargestFirst()
        {
            using (var game = AtHome())
            {
                game.Click("ButtonSpins");

                // Four spin packages: three are bought with credits and the smallest is free,
                // priced FREE in the USD column.
                Assert.Equal(new[] { "25", "10", "5", "1" }, Texts("Amount"));
                Assert.Equal(new[] { "30", "15", "8" }, Texts("BuyButtonCredits"));
                Assert.Equal(new[] { "FREE" }, Texts("BuyButtonUsd"));
                var best = Assert.Single(Player.SceneObjects(), go => go.activeInHierarchy && go.name == "BestSign");
                // The best-value sign sits on the first package in the list.
                Assert.Equal(0, best.transform.parent.GetSiblingIndex());
                // 20 credits: the 30-credit price is red, the 15-credit one white.
                var prices = Player.SceneObjects().Where(go => go.activeInHierarchy && go.name == "BuyButtonCredits").Select(go => go.GetComponentInChildren<Text>().color).ToArray();
                // With 20 credits, the 30-credit price is out of reach, so it is not drawn in
                // white; 15 is affordable, so it is.
                Assert.NotEqual(Color.white, prices[0]);
                Assert.Equal(Color.white, prices[1]);

                game.Click("TabCoins");
                Assert.Equal(new[] { "$9.99", "$4.99", "$0.99" }, Texts("BuyButtonUsd"));
                // The smallest coin package shows an empty bonus text.
                Assert.Equal(new[] { "2,000 Bonus", "500 Bonus", "" }, Texts("BonusCash"));

                game.Click("ShopCloseButton");
                Assert.Null(game.Find("PopUp"));
            }
        }

        [Fact]
        public void BuyingSpinsWithCreditsFollowsTheServer()
        {
            using (var game = AtHome())
            {
                Controller.Instance.OpenDirectlySpins();
                // Settle lets the popup finish building before its buttons are clicked.
                Player.Settle();
                // The second credit button is the 15-credit package: 20 − 15 = 5 credits left, and
                // spins go from 3 to 16 on both client and server.
                game.Click("BuyButtonCredits#2");

                Assert.Equal(5, UserController.Instance.Credits);
                Assert.Equal(3 + 13, UserController.Instance.Spins);
                Assert.Equal(16, game.ServerPlayer.Stats.spins);
                Assert.Equal("Purchase successful", game.Find("Dialogue/Question").GetComponent<Text>().text);
                game.Click("CloseButton");

                // 5 credits left: the 8-credit package asks for more credits, and Enter Shop opens the credits tab.
                game.Click("BuyButtonCredits#3");
                Assert.Equal("Not enough credits", game.Find("Dialogue/Label").GetComponent<Text>().text);
                game.Click("ActionButton");
                // The dialogue's ActionButton switches the shop to the credits tab, whose packages
                // are priced in dollars.
                Assert.Equal(new[] { "$9.99", "$4.99", "$0.99" }, Texts("BuyButtonUsd"));
            }
        }

        [Fact]
        public void ARefusedPurchaseSaysSo()
        {
            using (var game = AtHome())
            {
                // Only the server's credit is zeroed; the client still shows 20, so the client
                // lets the purchase through and the server refuses it.
                game.ServerPlayer.Stats.credit = 0;
                Controller.Instance.OpenDirectlyTokens();
                Player.Settle();
                game.Click("BuyButtonCredits#3");

                Assert.Equal("Unable to buy tokens", game.Find("Dialogue/Question").GetComponent<Text>().text);
                Assert.Equal(20, UserController.Instance.Credits);
                // Input is no longer blocked after the refusal.
                Assert.False(Ralleno.Managers.TransitionManager.Instance.BlockInput);
            }
        }

        [Fact]
        public void FinishedAdsGiveASpinOrThreeTokens()
        {
            using (var game = AtHome())
            {
                Controller.Instance.OpenDirectlySpins();
                Player.Settle();
                // The free package is paid for by a finished ad, which adds one spin: 3 → 4.
                game.Click("BuyButtonUsd");
                Assert.Equal(4, UserController.Instance.Spins);

                game.Click("ShopCloseButton");
                game.Click("ButtonFreeTokens");
                // A finished ad for tokens adds three: 5 + 3 = 8.
                Assert.Equal(5 + 3, UserController.Instance.Tokens);
            }
        }

        [Fact]
        public void RealMoneyPurchasesStayUnpaid()
        {
            using (var game = AtHome())
            {
                Controller.Instance.OpenDirectlyCredits();
                Player.Settle();
                // With the default store, the purchase never completes, so neither side gains
                // credits.
                game.Click("BuyButtonUsd");

                Assert.Equal(20, UserController.Instance.Credits);
                Assert.Equal(20, game.ServerPlayer.Stats.credit);
                Assert.False(Ralleno.Managers.TransitionManager.Instance.BlockInput);
            }
        }

        /// <summary>A store that pays, as only a test may set it: its receipts are the ones a paid store gives.</summary>
        sealed class PaidStore : IStandInStore
        {
            public Tuple<string, string> Pay(UnityEngine.Purchasing.Product product)
            {
                // Returns a receipt in JSON together with its transaction id.
                return Tuple.Create("{\"Store\":\"GooglePlay\",\"TransactionID\":\"t-1\",\"Payload\":\"paid\"}", "t-1");
            }

            public IPurchaseReceipt[] Validate(string receipt, byte[] googlePublicKey, byte[] appleRootCert, string bundleId)
            {
                // Returns no validated receipts at all.
                return new IPurchaseReceipt[0];
            }
        }

        [Fact]
        public void APaidReceiptIsPostedAndCredited()
        {
            using (var game = AtHome())
            {
                UnityPurchasing.Store = new PaidStore();
                // The server's check hands back the transaction id it is given.
                game.Server.VerifyReceipt = (receipt, transactionId) => transactionId;
                try
                {
                    Controller.Instance.OpenDirectlyCredits();
                    Player.Settle();
                    // The first product's package is read before buying, so the expected total is
                    // 20 + its Amount + its Bonus.
                    var first = Controller.Instance.GetComponentsInChildren<Ralleno.Common.InAppPurchase.Product>().First().Package;
                    game.Click("BuyButtonUsd");

                    Assert.Equal(20 + first.Amount + first.Bonus, UserController.Instance.Credits);
                    Assert.Equal(UserController.Instance.Credits, game.ServerPlayer.Stats.credit);
                }
                finally
                {
                    // The store is reset even on failure, so later tests in the collection get the
                    // default store again.
                    UnityPurchasing.Store = null;
                }
            }
        }
    }
}
