using BOSCommon;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using System.Runtime.Serialization;
using BOSDrawingColor = BOSCommon.Drawing.Color;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// <para xml:lang="en">DPT251:Object for exchanging data with values of type DPT6ByteColorRGBWType.</para>
    /// <para xml:lang="de">DPT251:Objekt für den Datenaustausch mit Werten vom Typ DPT6ByteColorRGBWType.</para>
    /// </summary>
    [NodeInfo(DisplayName = "251.000 6 Byte Color RGBW", Icon = "DeviceRGBMixer.svg", Info = "Object for exchanging data with values of type DPT6ByteColorRGBWType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    [Serializable]
    public sealed class DPT6ByteColorRGBW : EIBDataPoint
    {
        private int _r;
        private int _g;
        private int _b;
        private int _w;
        private DPT6ByteColorRGBWType _valueType;

        /// <summary>
        /// Holds the eight favourite colours. The FavColor1 to FavColor8 properties index into it,
        /// from 0 to 7.
        /// </summary>
        private BOSCommon.Drawing.FavouriteColors _favouriteColors = new BOSCommon.Drawing.FavouriteColors();

        /// <summary>
        /// Initializes a new instance of the <see cref="DPT6ByteColorRGBW" /> class.
        /// </summary>
        public DPT6ByteColorRGBW()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DPT6ByteColorRGBW" /> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="ctxt">The streaming context.</param>
        public DPT6ByteColorRGBW(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>Executes when a new instance of node was created.</summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            ValueType = DPT6ByteColorRGBWType.RGBValue;

            Color = new BOSDrawingColor();
        }

        /// <summary>Executes when all plugins are loaded and project starts.</summary>
        protected override void OnInit()
        {
            base.OnInit();

            // Restores each favourite from the host's saved values, falling back to the colour
            // already in the list. Only indexes 0 to 7 map to a property.
            for (int i = 0; i < _favouriteColors.Count; ++i)
            {
                string propertyName = $"FavColor{i + 1}";
                BOSDrawingColor colorValue = _favouriteColors[i];
                // Property names are numbered from 1, so index 0 loads from "FavColor1".
                BOSDrawingColor valDts = (BOSDrawingColor)Host.GetSavedValue(propertyName, colorValue);
                switch (i)
                {
                    case 0:
                        FavColor1 = valDts;
                        break;
                    case 1:
                        FavColor2 = valDts;
                        break;
                    case 2:
                        FavColor3 = valDts;
                        break;
                    case 3:
                        FavColor4 = valDts;
                        break;
                    case 4:
                        FavColor5 = valDts;
                        break;
                    case 5:
                        FavColor6 = valDts;
                        break;
                    case 6:
                        FavColor7 = valDts;
                        break;
                    case 7:
                        FavColor8 = valDts;
                        break;
                }
            }
        }

        /// <summary>
        /// <para xml:lang="en">Sub type of the data point.</para>
        /// <para xml:lang="de">Unterart des Datenpunktes.</para>
        /// </summary>
        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPT6ByteColorRGBWType ValueType
        {
            get
            {
                return _valueType;
            }

            set
            {
                _valueType = value;
                OnPropertyChanged("ValueType");
            }
        }

        /// <summary>
        /// <para xml:lang="en">Red.</para>
        /// <para xml:lang="de">Rot.</para>
        /// </summary>
        [NodeValue(DisplayName = "R", Description = "Red.")]
        public int R
        {
            get
            {
                return _r;
            }
            set
            {
                // A telegram is sent only when attached to a host and the value actually changes.
                // Otherwise the value is stored and only notifications are raised.
                if (Host != null && _r != value)
                {
                    _r = value;
                    OnPropertyChanged("Color");
                    OnPropertyChanged("R");
                    // Sends the combined colour, so all four channels go out together.
                    OnDataSend(Color);
                }
                else
                {
                    _r = value;
                    OnPropertyChanged("Color");
                    OnPropertyChanged("R");
                }    
            }
        }

        /// <summary>
        /// <para xml:lang="en">Green.</para>
        /// <para xml:lang="de">Grün.</para>
        /// </summary>
        [NodeValue(DisplayName = "G", Description = "Green.")]
        public int G
        {
            get
            {
                return _g;
            }
            set
            {
                if (Host != null && _g != value)
                {
                    _g = value;
                    OnPropertyChanged("Color");
                    OnPropertyChanged("G");
                    OnDataSend(Color);
                }
                else
                {
                    _g = value;
                    OnPropertyChanged("Color");
                    OnPropertyChanged("G");
                }
            }
        }

        /// <summary>
        /// <para xml:lang="en">Blue.</para>
        /// <para xml:lang="de">Blau.</para>
        /// </summary>
        [NodeValue(DisplayName = "B", Description = "Blue.")]
        public int B
        {
            get
            {
                return _b;
            }
            set
            {
                if (Host != null && _b != value)
                {
                    _b = value;
                    OnPropertyChanged("Color");
                    OnPropertyChanged("B");
                    OnDataSend(Color);
                }
                else
                {
                    _b = value;
                    OnPropertyChanged("Color");
                    OnPropertyChanged("B");
                }
            }
        }

        /// <summary>
        /// <para xml:lang="en">White.</para>
        /// <para xml:lang="de">Weiß.</para>
        /// </summary>
        [NodeValue(DisplayName = "W", Description = "White.")]
        public int W
        {
            get
            {
                return _w;
            }
            set
            {
                if (Host != null && _w != value)
                {
                    _w = value;
                    OnPropertyChanged("Color");
                    OnPropertyChanged("W");
                    OnDataSend(Color);
                }
                else
                {
                    _w = value;
                    OnPropertyChanged("Color");
                    OnPropertyChanged("W");
                }
            }
        }

        /// <summary>
        /// <para xml:lang="en">Colour information.</para>
        /// <para xml:lang="de">Farbinformation.</para>
        /// </summary>
        [NodeValue(DisplayName = "Color", Description = "Color value.", PersistToDatabase = false)]
        public BOSDrawingColor Color
        {
            get
            {
                // Channels are held in percent (0 to 100) and scaled to 0 to 255, with white
                // carried in the alpha slot. For example, 50 gives Math.Round(127.5), which is
                // 128.
                return BOSDrawingColor.FromArgb((int)Math.Round(_w * 2.55), (int)Math.Round(_r * 2.55), (int)Math.Round(_g * 2.55), (int)Math.Round(_b * 2.55));
            }
            set
            {
                // With no host, the channel fields stay as they are and only a notification is
                // raised.
                if (Host != null)
                {
                    // An unchanged colour neither alters the channels nor sends. The change
                    // notification is still raised below.
                    if (value != Color)
                    {
                        // Scales 0 to 255 back to percent. For example, 128 becomes 50.
                        _r = (int)Math.Round(value.R / 2.55);
                        _g = (int)Math.Round(value.G / 2.55);
                        _b = (int)Math.Round(value.B / 2.55);
                        _w = (int)Math.Round(value.A / 2.55);
                        OnDataSend(Color);
                    }
                }
                OnPropertyChanged("Color");
            }
        }

        /// <summary>
        /// <para xml:lang="en">Favourite Colour 1.</para>
        /// <para xml:lang="de">Lieblingsfarbe 1.</para>
        /// </summary>
        [NodeValue(DisplayName = "Favourite Color 1")]
        public BOSDrawingColor FavColor1
        {
            get
            {
                return _favouriteColors[0];
            }
            set
            {
                SetFavouriteColor(0, value, "FavColor1");
            }
        }

        /// <summary>
        /// <para xml:lang="en">Favourite Colour 2.</para>
        /// <para xml:lang="de">Lieblingsfarbe 2.</para>
        /// </summary>
        [NodeValue(DisplayName = "Favourite Color 2")]
        public BOSDrawingColor FavColor2
        {
            get
            {
                return _favouriteColors[1];
            }
            set
            {
                SetFavouriteColor(1, value, "FavColor2");
            }
        }

        /// <summary>
        /// <para xml:lang="en">Favourite Colour 3.</para>
        /// <para xml:lang="de">Lieblingsfarbe 3.</para>
        /// </summary>
        [NodeValue(DisplayName = "Favourite Color 3")]
        public BOSDrawingColor FavColor3
        {
            get
            {
                return _favouriteColors[2];
            }
            set
            {
                SetFavouriteColor(2, value, "FavColor3");
            }
        }

        /// <summary>
        /// <para xml:lang="en">Favourite Colour 4.</para>
        /// <para xml:lang="de">Lieblingsfarbe 4.</para>
        /// </summary>
        [NodeValue(DisplayName = "Favourite Color 4")]
        public BOSDrawingColor FavColor4
        {
            get
            {
                return _favouriteColors[3];
            }
            set
            {
                SetFavouriteColor(3, value, "FavColor4");
            }
        }

        /// <summary>
        /// <para xml:lang="en">Favourite Colour 5.</para>
        /// <para xml:lang="de">Lieblingsfarbe 5.</para>
        /// </summary>
        [NodeValue(DisplayName = "Favourite Color 5")]
        public BOSDrawingColor FavColor5
        {
            get
            {
                return _favouriteColors[4];
            }
            set
            {
                SetFavouriteColor(4, value, "FavColor5");
            }
        }

        /// <summary>
        /// <para xml:lang="en">Favourite Colour 6.</para>
        /// <para xml:lang="de">Lieblingsfarbe 6.</para>
        /// </summary>
        [NodeValue(DisplayName = "Favourite Color 6")]
        public BOSDrawingColor FavColor6
        {
            get
            {
                return _favouriteColors[5];
            }
            set
            {
                SetFavouriteColor(5, value, "FavColor6");
            }
        }

        /// <summary>
        /// <para xml:lang="en">Favourite Colour 7.</para>
        /// <para xml:lang="de">Lieblingsfarbe 7.</para>
        /// </summary>
        [NodeValue(DisplayName = "Favourite Color 7")]
        public BOSDrawingColor FavColor7
        {
            get
            {
                return _favouriteColors[6];
            }
            set
            {
                SetFavouriteColor(6, value, "FavColor7");
            }
        }

        /// <summary>
        /// <para xml:lang="en">Favourite Colour 8.</para>
        /// <para xml:lang="de">Lieblingsfarbe 8.</para>
        /// </summary>
        [NodeValue(DisplayName = "Favourite Color 8")]
        public BOSDrawingColor FavColor8
        {
            get
            {
                return _favouriteColors[7];
            }
            set
            {
                SetFavouriteColor(7, value, "FavColor8");
            }
        }

        private void SetFavouriteColor(int index, BOSDrawingColor newValue, string propertyName)
        {
            // While setter actions are disabled, the colour is stored without notifying or saving.
            if (!PropertiesSetterActionEnabled)
            {
                _favouriteColors[index] = newValue;
            }
            else
            {
                // Equal colours are skipped, so no redundant save or notification is made.
                if (newValue.Equals(_favouriteColors[index]))
                {
                    return;
                }
                _favouriteColors[index] = newValue;
                // Pushes the value to the host's value store and then forces a change notification
                // for the named property.
                Host?.GetValueData(propertyName)?.ObjectValueChanged(newValue);
                Host?.ForcePropertyChange(propertyName);           
            }
        }

        /// <summary>
        /// <para xml:lang="en">Function for GetColorFavourites.</para>
        /// <para xml:lang="de">Funktion für GetColorFavourites.</para>
        /// </summary>
        [NodeFunction(Hidden = true)] 
        public List<BOSDrawingColor> GetColorFavourites() 
        { 
            return 
            [
                FavColor1,
                FavColor2,
                FavColor3,
                FavColor4,
                FavColor5,
                FavColor6,
                FavColor7,
                FavColor8
            ];
        }

        /// <summary>
        /// <para xml:lang="en">Function for SaveColorFavourite.</para>
        /// <para xml:lang="de">Funktion für SaveColorFavourite.</para>
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void SaveColorFavourite(byte a, byte r, byte g, byte b, int index)
        {
            // Out-of-range indexes are silently ignored.
            if (index < 0 || index >= _favouriteColors.Count)
            {
                return;
            }

            BOSDrawingColor newColor = BOSDrawingColor.FromArgb(a, r, g, b);

            // Assigns through the property so the save and notification in SetFavouriteColor are
            // applied.
            switch (index)
            {
                case 0:
                    FavColor1 = newColor;
                    break;
                case 1:
                    FavColor2 = newColor;
                    break;
                case 2:
                    FavColor3 = newColor;
                    break;
                case 3:
                    FavColor4 = newColor;
                    break;
                case 4:
                    FavColor5 = newColor;
                    break;
                case 5:
                    FavColor6 = newColor;
                    break;
                case 6:
                    FavColor7 = newColor;
                    break;
                case 7:
                    FavColor8 = newColor;
                    break;
            }
        }

        /// <summary>
        /// <para xml:lang="en">Function for GetWhiteChannelSetting.</para>
        /// <para xml:lang="de">Funktion für GetWhiteChannelSetting.</para>
        /// </summary>
        [NodeFunction(Hidden = true)]
        public bool GetWhiteChannelSetting()
        {
            // A white channel is always reported as available.
            return true;
        }

        /// <summary>
        /// <para xml:lang="en">Executed when receiving a object's value and returns it.</para>
        /// <para xml:lang="de">Führt das bei Empfang des Wert des Objekts aus und gibt den Wert zurück.</para>
        /// </summary>
        /// <param name="data">Received bytes.</param>
        /// <returns>Parsed object depending on the byte array.</returns>
        /// <example>
        /// <code>
        /// return data[0];
        /// </code>
        /// </example>
        public override object GetReceivedValue(byte[] data)
        {
            // Returns the raw bytes unchanged. Decoding happens in DataChanged.
            return data;
        }

        /// <summary>
        /// <para xml:lang="en">Executed after the object's value has changed.</para>
        /// <para xml:lang="de">Wird ausgeführt, nachdem sich der Wert des Objekts geändert hat.</para>
        /// </summary>
        /// <param name="newValue">The new value</param>
        public override void DataChanged(object newValue)
        {
            byte[] incoming;
            // Accepts either a colour object or a raw telegram.
            var color = newValue as BOSDrawingColor;

            if (color != null)
            {
                // Builds a telegram from a colour with a mask byte of 255, so every channel counts
                // as present.
                incoming = [
                    color.R,
                    color.G,
                    color.B,
                    color.A,
                    0,
                    255
                ];
            }
            else
            {
                incoming = (byte[])newValue;
            }

            byte r = incoming[0];
            byte g = incoming[1];
            byte b = incoming[2];
            byte w = incoming[3];
            // The sixth byte is a mask marking which channels the telegram carries. The fifth byte
            // is not read.
            byte mask = incoming[5];

            // Mask bits: 0x01 is white, 0x02 blue, 0x04 green and 0x08 red. Channels without their
            // bit keep their current value.
            bool whp = (mask & 0x01) > 0;
            bool rp = (mask & 0x08) > 0;
            bool gp = (mask & 0x04) > 0;
            bool bp = (mask & 0x02) > 0;

            // The fields are written directly, bypassing the setters, so a received value is not
            // sent back out.
            if (whp)
            {
                // Converts 0 to 255 into percent. For example, 255 becomes 100.
                _w = (int)Math.Round((double)w / 2.55);
            }
            if (rp)
            {
                _r = (int)Math.Round((double)r / 2.55);
            }
            if (gp)
            {
                _g = (int)Math.Round((double)g / 2.55);
            }
            if (bp)
            {
                _b = (int)Math.Round((double)b / 2.55);
            }
            // Notifications are raised only after every field is updated, so listeners see a
            // consistent colour.
            if (whp)
            {
                // Host must be set here; a null Host throws.
                Host.ForcePropertyChange("W");
            }
            if (rp)
            {
                Host.ForcePropertyChange("R");
            }
            if (gp)
            {
                Host.ForcePropertyChange("G");
            }
            if (bp)
            {
                Host.ForcePropertyChange("B");
            }
            Host.ForcePropertyChange("Color");
        }

        /// <summary>
        /// <para xml:lang="en">Returns object's value as a byte array.</para>
        /// <para xml:lang="de">Liefert den Wert des Objektes als Byte-Array.</para>
        /// </summary>
        /// <param name="value">Value of the object.</param>
        public override byte[] GetSendData(object value)
        {
            // Always sends all four channels, with the mask 0x0F marking each as present. The
            // value argument is ignored.
            return new byte[]
            {
                (byte)Math.Round((double)R * 2.55),
                (byte)Math.Round((double)G * 2.55),
                (byte)Math.Round((double)B * 2.55),
                (byte)Math.Round((double)W * 2.55),
                0,
                0xf
            };
        }

        /// <summary>
        /// Set value type of data block.
        /// </summary>
        /// <param name="typeNumber">Value type number.</param>
        public override void SetValueType(int typeNumber)
        {
            if (Enum.IsDefined(typeof(DPT6ByteColorRGBWType), typeNumber))
            {
                this.ValueType = (DPT6ByteColorRGBWType)typeNumber;
            }
        }
    }
}
