// The shop popup (persistent) and its Resources prefabs: a package row and a bonus item.
using Ralleno.Common.InAppPurchase;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        static void Shop()
        {
            // Controller resolves through this file's using directive to the in-app purchase
            // controller, which sits on the Shop canvas's GameObject.
            var shop = Build.Add<Canvas>("Shop").gameObject.AddComponent<Controller>();
            shop.BlockRaycast = Build.Image("BlockRaycast", shop.transform).gameObject;
            shop.PopUp = Build.Image("PopUp", shop.transform).gameObject;
            var tabs = Build.Object("Tabs", shop.PopUp.transform).transform;
            shop.TabCreditsButton = Build.Button("TabCredits", tabs, "Credits");
            shop.TabCoinsButton = Build.Button("TabCoins", tabs, "Coins");
            shop.TabSpinsButton = Build.Button("TabSpins", tabs, "Spins");
            shop.TabTokensButton = Build.Button("TabTokens", tabs, "Tokens");
            // Each tab gets a child named Shadow; the names repeat without conflict because every
            // Shadow has a different parent.
            shop.TabCreditsShadow = Build.Object("Shadow", shop.TabCreditsButton.transform);
            shop.TabCoinsShadow = Build.Object("Shadow", shop.TabCoinsButton.transform);
            shop.TabSpinsShadow = Build.Object("Shadow", shop.TabSpinsButton.transform);
            shop.TabTokensShadow = Build.Object("Shadow", shop.TabTokensButton.transform);
            shop.TabBody = Build.Object("TabBody", shop.PopUp.transform);
            shop.Content = Build.Add<VerticalLayoutGroup>("Content", shop.TabBody.transform).gameObject;
            shop.CloseButton = Build.Button("ShopCloseButton", shop.PopUp.transform, "Close");
            // The blocker and the popup are hidden only after every child reference has been
            // stored.
            shop.BlockRaycast.SetActive(false);
            shop.PopUp.SetActive(false);
        }

        [Prefab("Prefabs/Common/InAppPurchase/Product")]
        static GameObject ShopProduct()
        {
            // The product row's root is an Image, with the Product component added to the same
            // object.
            var product = Build.Add<Image>("Product").gameObject.AddComponent<Product>();
            product.BestSign = Build.Image("BestSign", product.transform).gameObject;
            product.Type = Build.Image("Type", product.transform);
            product.Amount = Build.Text("Amount", product.transform);
            product.BonusCash = Build.Text("BonusCash", product.transform);
            product.BonusItemsContainer = Build.Object("BonusItemsContainer", product.transform);
            product.BonusItems = Build.Object("BonusItems", product.BonusItemsContainer.transform);
            // Both buy buttons get empty captions here.
            product.BuyButtonUsd = Build.Button("BuyButtonUsd", product.transform, "");
            product.BuyButtonCredits = Build.Button("BuyButtonCredits", product.transform, "");
            return product.gameObject;
        }

        [Prefab("Prefabs/Common/InAppPurchase/BonusItem")]
        static GameObject ShopBonusItem()
        {
            var item = Build.Add<BonusItem>("BonusItem");
            item.Preview = Build.Image("Preview", item.transform);
            return item.gameObject;
        }
    }
}
