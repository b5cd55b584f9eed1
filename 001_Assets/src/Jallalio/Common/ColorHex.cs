/*
 * Shared color constants, plus extension methods that wrap a value in a Unity rich-text color tag
 * so text components draw it in that color.
 */
using UnityEngine;

namespace Jallalio
{
    public static class ColorExtensions
    {
        public static readonly Color CharcoalGrey = new Color(50f / 255, 60f / 255, 70f / 255);
        public static readonly Color Emerald = new Color(0f / 255, 150f / 255, 100f / 255);
        public static readonly Color WaterMelon = new Color(255f / 255, 60f / 255, 100f / 255);
        public static readonly Color Red = new Color(255f / 255, 0f / 255, 0f / 255);
        public static readonly Color Translucent = new Color(1f, 1f, 1f, 0.5f);
        public static readonly Color Black80 = new Color(0.2f, 0.2f, 0.2f, 0.8f);
        /// <summary>
        /// Each channel is written as a hex byte divided by 255f, the same scale the constants
        /// above use with decimals.
        /// </summary>
        public static readonly Color TextGray = new Color(0x56 / 255f, 0x4D / 255f, 0x5B / 255f);

        /// <summary>
        /// Takes any object, since string.Format calls its ToString, so numbers can be colored
        /// directly; the tag's 0x00, 0x96, 0x64 are Emerald's 0, 150, 100.
        /// </summary>
        public static string ToEmerald(this object sentence)
        {
            return string.Format("<color=#009664>{0}</color>", sentence);
        }

        /// <summary>
        /// Accepts only strings, unlike ToEmerald and ToRed; #FF3C64 is WaterMelon's 255, 60, 100.
        /// </summary>
        public static string ToWaterMelon(this string sentence)
        {
            return string.Format("<color=#FF3C64>{0}</color>", sentence);
        }

        public static string ToYellow(this string sentence)
        {
            return string.Format("<color=#FFFF00>{0}</color>", sentence);
        }

        public static string ToRed(this object sentence)
        {
            // Uses Unity's named rich-text color rather than a hex code.
            return string.Format("<color=red>{0}</color>", sentence);
        }

        public static string ToDarkPink(this object sentence)
        {
            return string.Format("<color=#f00578>{0}</color>", sentence);
        }
    }
}
