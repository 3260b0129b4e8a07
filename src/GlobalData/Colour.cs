/*
 * Holds the game's fixed palette as read-only Color values built from 0–255 byte channels, which
 * Unity's implicit conversion turns into 0–1 floats. For example, Red (255, 51, 31) becomes about
 * (1, 0.2, 0.12). Every entry is fully opaque. The last five entries run from pure green through
 * yellow, orange and orange-red to dark red.
 */
using UnityEngine;

namespace GlobalData
{
    public static class Colour
    {
        public static readonly Color White = new Color32(234, 246, 255, 255);
        public static readonly Color Red = new Color32(255, 51, 31, 255);
        public static readonly Color RedAccent = new Color32(202, 49, 52, 255);
        public static readonly Color Blue = new Color32(42, 42, 114, 255);
        public static readonly Color BlueAccent = new Color32(69, 44, 104, 255);
        public static readonly Color BlackBack = new Color32(49, 54, 40, 255);
        public static readonly Color BlackAccent = new Color32(133, 127, 116, 255);
        public static readonly Color SoftPink = new Color32(255, 182, 193, 255);
        public static readonly Color SoftYellow = new Color32(255, 255, 224, 255);
        public static readonly Color SoftGreen = new Color32(144, 238, 144, 255);
        public static readonly Color Easy = new Color32(0, 255, 0, 255);
        public static readonly Color Moderate = new Color32(255, 255, 0, 255);
        public static readonly Color Challenging = new Color32(255, 165, 0, 255);
        public static readonly Color Hard = new Color32(255, 69, 0, 255);
        public static readonly Color Extreme = new Color32(139, 0, 0, 255);
    }
}
