/*
 * Converts colours between RGB and an HSV form by delegating the conversion to ColorHandler. Only
 * the hue is rescaled, by a factor of 65535 / 255; saturation and value pass through unchanged.
 */
using BOSCommon.Drawing;
using System;

namespace RenriLia.HUE.Common;

static class ColorConverters
{
    /// <summary>
    /// Convert from RGB to HSV color space
    /// </summary>
    /// <param name="color">rgb color</param>
    /// <returns>hue, saturation, value</returns>
    public static double[] RGBtoHSV(Color color)
    {
        double[] hueSatBri = new double[3];

        var hsv = ColorHandler.RGBtoHSV(new ColorHandler.RGB(color.R, color.G, color.B));

        // 65535 / 255 is exactly 257, so a hue of 128 becomes 32896 and a hue of 255 becomes
        // 65535.
        hueSatBri[0] = hsv.Hue * 65535 / 255d;
        hueSatBri[1] = hsv.Saturation;
        hueSatBri[2] = hsv.value;

        return hueSatBri;
    }

    /// <summary>
    /// Convert from HSV to RGB colorspace
    /// </summary>
    /// <param name="hue">Hue</param>
    /// <param name="sat">Saturation</param>
    /// <param name="bri">Brightness</param>
    /// <returns>rgb color</returns>
    public static byte[] HSVtoRGB(double hue, double sat, double bri)
    {
        byte[] rgb = new byte[3];

        ColorHandler.HSV hsv = new ColorHandler.HSV((int)hue, (int)sat, (int)bri);

        // This reverses RGBtoHSV's scaling on a hue already truncated to int: 32896 gives 128.0,
        // while 32895 gives 127.996, which truncates to 127.
        hsv.Hue = (int)(hsv.Hue / 65535d * 255d);
        hsv.Saturation = (byte)hsv.Saturation;
        
        var color = ColorHandler.HSVtoRGB(hsv);

        rgb[0] = (byte)color.Red;
        rgb[1] = (byte)color.Green;
        rgb[2] = (byte)color.Blue;

        return rgb;
    }

}
