using System;

namespace BOSCommon.Drawing
{
    public partial class Color
    {
        /// <summary>A copy of the color.</summary>
        public Color(Color color) : this()
        {
            A = color.A;
            R = color.R;
            G = color.G;
            B = color.B;
            SystemColorName = color.SystemColorName;
        }

        /// <summary>No color: fully transparent white, as the theme controls' backgrounds take it.</summary>
        public static Color Transparent => FromArgb(0, 255, 255, 255);

        /// <summary>Sets red, green and blue; true when one of them changed.</summary>
        public bool Update(byte red, byte green, byte blue)
        {
            if (R == red && G == green && B == blue)
            {
                return false;
            }

            R = red;
            G = green;
            B = blue;
            return true;
        }

        /// <summary>The hue in degrees (0 to 360) of the HSB model; 0 for grey.</summary>
        public float GetHue()
        {
            int max = Math.Max(R, Math.Max(G, B));
            int min = Math.Min(R, Math.Min(G, B));
            if (max == min)
            {
                return 0;
            }

            float delta = max - min;
            float hue = max == R ? (G - B) / delta : max == G ? 2 + (B - R) / delta : 4 + (R - G) / delta;
            hue *= 60;
            return hue < 0 ? hue + 360 : hue;
        }
    }
}
