using UnityEngine;

namespace Ralleno.Managers
{
    public enum SpriteSize
    {
        SMALL = 0
    }

    /// <summary>
    /// Tells the items whose sprites ship with the game (under Resources/Sprites/Items/&lt;id&gt;/) from those that
    /// come in asset bundles.
    /// </summary>
    public static class SpriteManager
    {
        public static bool IsSpriteExistInClient(long itemId, int size = 0)
        {
            return Resources.LoadAll<Sprite>("Sprites/Items/" + itemId).Length > 0;
        }
    }
}
