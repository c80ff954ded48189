/*
 * Converts colours between RGB and HSV, where every channel, hue included, is an integer from 0 to
 * 255. RGBtoHSV scales the channels to 0..1, picks the hue sector from the largest channel and
 * scales the results back to 0..255. HSVtoRGB reverses this through the six hue sectors. The two
 * static methods share no state, and either may be called on its own.
 */
using System;

namespace RenriLia.HUE.Common;

/// <summary>
/// RGB and HSV colours with every part on a 0 to 255 scale (hue 255 is a full turn), as
/// ColorConverters scales them to the bridge's hue, sat and bri.
/// </summary>
static class ColorHandler
{
    public struct RGB
    {
        public int Red;
        public int Green;
        public int Blue;

        public RGB(int red, int green, int blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }
    }

    public struct HSV
    {
        public int Hue;
        public int Saturation;
        public int value;

        public HSV(int hue, int saturation, int value)
        {
            Hue = hue;
            Saturation = saturation;
            this.value = value;
        }
    }

    public static HSV RGBtoHSV(RGB rgb)
    {
        double r = rgb.Red / 255d, g = rgb.Green / 255d, b = rgb.Blue / 255d;
        double max = Math.Max(r, Math.Max(g, b));
        double delta = max - Math.Min(r, Math.Min(g, b));

        double h = 0;
        if (delta > 0)
        {
            // Hue is counted in sixths of a turn. A red maximum gives -1..1, green gives 1..3 and
            // blue gives 3..5. For example, (255, 0, 128) gives h = (0 - 0.502) / 1 = -0.502,
            // which becomes 5.498 and then hue 234.
            if (r == max)
                h = (g - b) / delta;
            else if (g == max)
                h = 2 + (b - r) / delta;
            else
                h = 4 + (r - g) / delta;
            if (h < 0)
                h += 6;
        }

        // Black (max 0) gets saturation 0 instead of a division by zero.
        double s = max == 0 ? 0 : delta / max;
        return new HSV((int)Math.Round(h / 6 * 255), (int)Math.Round(s * 255), (int)Math.Round(max * 255));
    }

    public static RGB HSVtoRGB(HSV hsv)
    {
        double s = hsv.Saturation / 255d, v = hsv.value / 255d;
        double r = v, g = v, b = v;

        // With zero saturation the colour is grey, r = g = b = v, whatever the hue.
        if (s > 0)
        {
            // Hue % 255 folds 255 back to 0, so sector stays in 0..6. Hue 128 gives sector 3.01,
            // so i = 3 and f = 0.01.
            double sector = hsv.Hue % 255 / 255d * 6;
            int i = (int)Math.Floor(sector);
            double f = sector - i;
            double p = v * (1 - s), q = v * (1 - s * f), t = v * (1 - s * (1 - f));
            switch (i)
            {
                case 0: r = v; g = t; b = p; break;
                case 1: r = q; g = v; b = p; break;
                case 2: r = p; g = v; b = t; break;
                case 3: r = p; g = q; b = v; break;
                case 4: r = t; g = p; b = v; break;
                // Sector 5 lands here.
                default: r = v; g = p; b = q; break;
            }
        }

        return new RGB((int)Math.Round(r * 255), (int)Math.Round(g * 255), (int)Math.Round(b * 255));
    }
}
