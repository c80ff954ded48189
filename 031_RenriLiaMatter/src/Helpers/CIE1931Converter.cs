namespace RenriLia.Matter.Helpers
{
    /// <summary>
    /// sRGB colours to CIE 1931 xy chromaticity, the coordinates Color Control's MoveToColor takes.
    /// </summary>
    public static class CIE1931Converter
    {
        /// <summary>The xy of an sRGB colour (D65); black, which has none, gives the white point.</summary>
        public static (double x, double y) RGBToCIE1931XY(byte r, byte g, byte b)
        {
            double red = ToLinear(r), green = ToLinear(g), blue = ToLinear(b);
            double x = 0.4124 * red + 0.3576 * green + 0.1805 * blue;
            double y = 0.2126 * red + 0.7152 * green + 0.0722 * blue;
            double z = 0.0193 * red + 0.1192 * green + 0.9505 * blue;
            double sum = x + y + z;
            return sum == 0 ? (0.3127, 0.3290) : (x / sum, y / sum);
        }

        private static double ToLinear(byte channel)
        {
            double c = channel / 255.0;
            return c <= 0.04045 ? c / 12.92 : System.Math.Pow((c + 0.055) / 1.055, 2.4);
        }
    }
}
