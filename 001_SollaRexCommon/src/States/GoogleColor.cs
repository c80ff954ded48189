/*
 * Carries a color either as a temperature in kelvin or as an RGB value packed into one integer,
 * and turns the packed value back into a Color.
 */
using System;
using System.Text;
using BOSCommon;
using BOSCommon.Drawing;
using Newtonsoft.Json;

namespace SollaRex.Common.States
{
    public class GoogleColor
    {
        public GoogleColor()
        {

        }

        public GoogleColor(int colorTemperature)
        {
            this.TemperatureK = colorTemperature;
        }

        public GoogleColor(Color color)
        {
            // Formats each channel as two hex digits and parses the result, giving 0xRRGGBB with
            // alpha dropped. For example, R=255, G=128, B=0 gives "FF8000", which is 16744448.
            int colorInt = Int32.Parse($@"{color.R:X2}{color.G:X2}{color.B:X2}", System.Globalization.NumberStyles.HexNumber);
            this.SpectrumRGB = colorInt;
        }

        [JsonProperty("temperatureK")]
        public int? TemperatureK { get; set; }

        [JsonProperty("spectrumRgb")]
        public int? SpectrumRGB { get; set; }

        public Color GetColor()
        {
            if (!this.SpectrumRGB.HasValue)
                return new Color();
            // The branch picks the bytes so that red comes from bits 16 to 23 of the int on either
            // byte order. Without a value, a default Color is returned.
            byte[] v = BitConverter.GetBytes(this.SpectrumRGB.Value);
            if (BitConverter.IsLittleEndian)
            {
                return Color.FromArgb((int)v[2], (int)v[1], (int)v[0]);
            }
            else
            {
                return Color.FromArgb((int)v[1], (int)v[2], (int)v[3]);
            }
        }
    }
}
