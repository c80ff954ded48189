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
        double[] fxy = new double[3];

        var hsv = ColorHandler.RGBtoHSV(new ColorHandler.RGB(color.R, color.G, color.B));

        fxy[0] = hsv.Hue * 65535 / 255d;
        fxy[1] = hsv.Saturation;
        fxy[2] = hsv.value;

        return fxy;
    }

    /// <summary>
    /// Convert from HSV to RGB colorspace
    /// </summary>
    /// <param name="x1">Hue</param>
    /// <param name="y1">Saturation</param>
    /// <param name="bri">Brightness</param>
    /// <returns>rgb color</returns>
    public static byte[] HSVtoRGB(double x1, double y1, double bri)
    {
        byte[] rgb = new byte[3];

        ColorHandler.HSV hsv = new ColorHandler.HSV((int)x1, (int)y1, (int)bri);

        hsv.Hue = (int)(hsv.Hue / 65535d * 255d);
        hsv.Saturation = (byte)hsv.Saturation;
        
        var color = ColorHandler.HSVtoRGB(hsv);

        rgb[0] = (byte)color.Red;
        rgb[1] = (byte)color.Green;
        rgb[2] = (byte)color.Blue;

        return rgb;
    }

}
