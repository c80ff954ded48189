using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Object;
using BOSCommon.Object.Attributes;

namespace BOSCommon.Drawing
{
    /// <summary>
    /// A color setting of a node or theme control: either an ARGB value or, when SystemColorName
    /// is set, the named color of the building's system colors.
    /// </summary>
    [Serializable]
    public partial class Color : HostObject
    {
        public Color()
        {
            A = 255;
        }

        /// <summary>A color that follows the system color of this name.</summary>
        public Color(string systemColorName) : this()
        {
            SystemColorName = systemColorName;
        }

        public Color(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        [SettingInfo]
        public byte A { get; set; }

        [SettingInfo]
        public byte R { get; set; }

        [SettingInfo]
        public byte G { get; set; }

        [SettingInfo]
        public byte B { get; set; }

        /// <summary>Name of the system color this color stands for; null for a plain ARGB color.</summary>
        [SettingInfo]
        public string SystemColorName { get; set; }

        public bool IsSystemColor => !string.IsNullOrEmpty(SystemColorName);

        /// <summary>Fully transparent and no system color: no color is set.</summary>
        public bool IsEmpty => A == 0 && !IsSystemColor;

        /// <summary>Fully transparent black.</summary>
        public static Color Empty => new Color { A = 0 };

        public static Color White => FromArgb(255, 255, 255);

        public static Color FromArgb(int red, int green, int blue) => FromArgb(255, red, green, blue);

        public static Color FromArgb(int alpha, int red, int green, int blue)
        {
            return new Color { A = (byte)alpha, R = (byte)red, G = (byte)green, B = (byte)blue };
        }

        public override string ToString()
        {
            return IsSystemColor ? SystemColorName : $"#{A:X2}{R:X2}{G:X2}{B:X2}";
        }
    }
}
