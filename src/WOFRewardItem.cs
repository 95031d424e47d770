/*
 * Shows one prize-wheel reward. SetAmountText stores the amount and then acts on Type: for
 * currency rewards it writes the amount into BodyText, and for a premium gift it asks
 * WOFInit.Instance for an asset bundle keyed by the parsed amount. When the bundle arrives,
 * OnSpriteGiftRequestComplete puts its first sprite into TitleIcon and scales it to a fixed size.
 */
using System;
using System.Linq;
using Ralleno.Common.Enums;
using Ralleno.Managers;
using UnityEngine;

public class WOFRewardItem : MonoBehaviour
{
    public WOFRewardType Type;

    public string Amount;

    public int Index;

    public GameObject Object;

    public TextMesh TitleText;

    public SpriteRenderer TitleIcon;

    public TextMesh BodyText;

    public SpriteRenderer BodyIcon;

    public void SetAmountText(string amount)
    {
        if (!String.IsNullOrEmpty(amount))
        {
            Amount = amount;

            switch(Type)
            {
                case WOFRewardType.MallCredits:
                case WOFRewardType.MallDollars:
                    string finalString = string.Empty;

                    char[] charsArray = amount.ToCharArray();
                    foreach (var c in charsArray)
                    {
                        // A newline follows each character, so "250" becomes "2\n5\n0\n" and the
                        // amount reads top to bottom.
                        finalString += c + "\n";
                    }

                    BodyText.text = finalString;
                    break;
                case WOFRewardType.PremiumGift:
                    // For gifts, Amount holds a numeric id, and Int64.Parse throws if it is not
                    // plain digits.
                    WOFInit.Instance.Request(Int64.Parse(Amount), OnSpriteGiftRequestComplete);
                    break;
            }
        }
    }

    private void OnSpriteGiftRequestComplete(AssetBundleKeeper keeper)
    {
        string assetKey = keeper.AssetsIds.FirstOrDefault();

        Sprite keeperSprite = new Sprite();

        // A keeper with no ids keeps the blank sprite created above, while a key that is missing
        // from Assets leaves the icon unchanged.
        if (assetKey != null && !keeper.Assets.TryGetValue(assetKey, out keeperSprite))
        {
            return;
        }

        TitleIcon.sprite = keeperSprite;

        float width = TitleIcon.bounds.size.x;
        float height = TitleIcon.bounds.size.y;

        float longerSide = width > height ? width : height;

        // The longer bounds side is scaled to 28, so bounds 4 wide and 2 tall give a scale of 7.
        float scale = 28 / longerSide;

        TitleIcon.GetComponentInParent<Transform>().localScale = new Vector3(scale, scale, scale);

        //Shift sprite on y axis into place. Because of user might bring sprites with diff. pivot
        TitleIcon.GetComponentInParent<Transform>().localPosition = new Vector3(0, -0.4f, 0);
    }
}
