/*
 * Supplies fixed tint colours for locked, unlocked and status art, parses hex colour strings and
 * wraps a whole texture in a centred sprite. Each colour property builds a new value on every
 * read.
 */
using System.Globalization;
using UnityEngine;

namespace Ralleno.Helpers
{
    public static class SpriteHelper
    {
        public static Color ColorLocked { get { return new Color(1f, 1f, 1f, 0.5f); } }
        public static Color ColorUnlocked { get { return Color.white; } }
        public static Color ColorGreen { get { return HexToColor("63AD5EFF"); } }
        public static Color ColorRed { get { return HexToColor("E2493FFF"); } }
        public static Color ColorYellow { get { return HexToColor("F2C230FF"); } }

        /// <summary>
        /// A colour from "RRGGBB" or "RRGGBBAA", with or without a leading '#' or "0x" (the catalogue's hair colours).
        /// </summary>
        public static Color HexToColor(string hex)
        {
            // A "0x" prefix is cut once, while every leading '#' is trimmed. "63AD5E" has six
            // digits, so alpha is 255; fewer than six characters makes Substring throw.
            hex = hex.StartsWith("0x") ? hex.Substring(2) : hex.TrimStart('#');
            byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
            byte a = hex.Length >= 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;
            return new Color32(r, g, b, a);
        }

        public static Sprite TextureToSprite(Texture2D texture)
        {
            // The pivot (0.5, 0.5) centres the sprite on the texture.
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
    }
}
