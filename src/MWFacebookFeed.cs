using System;
using Facebook.Unity;
using Ralleno.Common.Enums;

/// <summary>
/// Posts a story of the player's win to the Facebook feed: the game's link with a text made from the message type,
/// the item's name and the amount.
/// </summary>
public static class MWFacebookFeed
{
    private static readonly Uri GameLink = new Uri("https://apps.facebook.com/rallenogame");

    public static void ShareFeed(FeedMessageType type, FacebookDelegate<IShareResult> callback, string itemName, string amount)
    {
        FB.ShareLink(GameLink, "Wheel of Fashion", Message(type, itemName, amount), null, callback);
    }

    private static string Message(FeedMessageType type, string itemName, string amount)
    {
        switch (type)
        {
            case FeedMessageType.WOF_WIN_DOLLARS:
                return "I just won " + amount + " Mall Dollars on the Wheel of Fashion!";
            case FeedMessageType.WOF_WIN_CREDITS:
                return "I just won " + amount + " Mall Credits on the Wheel of Fashion!";
            case FeedMessageType.WOF_WIN_PREMIUM_GIFT:
                return "I just won " + itemName + " on the Wheel of Fashion!";
            case FeedMessageType.WOF_WIN_COLLECTION:
                return "I just unlocked the " + itemName + " collection on the Wheel of Fashion!";
            case FeedMessageType.WOF_WIN_MOXIE:
                return "I just got 5 star moxie on the Wheel of Fashion!";
            default:
                return "I just won " + itemName + " for my store on the Wheel of Fashion!";
        }
    }
}
