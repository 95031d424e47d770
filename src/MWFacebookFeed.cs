// SKELETON: signatures from the callers; the Wheel issue writes its behaviour.
using Facebook.Unity;
using Ralleno.Common.Enums;

public static class MWFacebookFeed
{
    public static void ShareFeed(FeedMessageType type, FacebookDelegate<IShareResult> callback, string itemName, string amount) { throw new System.NotImplementedException(); }
}
