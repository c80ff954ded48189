using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using System.Runtime.Serialization;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// <para xml:lang="en">DPT242:Object for exchanging data with values of type DPT6ByteColorXyYType.</para>
    /// <para xml:lang="de">DPT242:Objekt für den Datenaustausch mit Werten vom Typ DPT6ByteColorXyYType.</para>
    /// </summary>
    [NodeInfo(DisplayName = "242.000 6 Byte Color xyY", Icon = "DeviceRGBMixer.svg", Info = "Object for exchanging data with values of type DPT6ByteColorXyYType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    [Serializable]
    public sealed class DPT6ByteColorXyY : EIBDataPoint
    {
        private double _xAxis;
        private double _yAxis;
        private int _brightness;
        private bool _c;
        private bool _b;

        /// <summary>
        /// Initializes a new instance of the <see cref="DPT6ByteColorXyY" /> class.
        /// </summary>
        public DPT6ByteColorXyY()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DPT6ByteColorXyY" /> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="ctxt">The streaming context.</param>
        public DPT6ByteColorXyY(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>Executes when a new instance of node was created.</summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            // ValueObject starts as six zero bytes until a telegram arrives.
            ValueObject = new byte[6];
        }

        /// <summary>
        /// <para xml:lang="en">x-coordinate of the colour information.</para>
        /// <para xml:lang="de">x-Koordinate der Farbinformation.</para>
        /// </summary>
        [NodeValue(DisplayName = "x-axis", Description = "x-coordinate of the colour information.", Template = "Setpoint", MinValue = 0, MaxValue = 1)]
        public double XAxis
        {
            get
            {
                return _xAxis;
            }
            set
            {
                SetFieldAndSend(ref _xAxis, value);
            }
        }

        /// <summary>
        /// <para xml:lang="en">y-coordinate of the colour information.</para>
        /// <para xml:lang="de">y-Koordinate der Farbinformation.</para>
        /// </summary>
        [NodeValue(DisplayName = "y-axis", Description = "y-coordinate of the colour information.", Template = "Setpoint", MinValue = 0, MaxValue = 1)]
        public double YAxis
        {
            get
            {
                return _yAxis;
            }
            set
            {
                SetFieldAndSend(ref _yAxis, value);
            }
        }

        /// <summary>
        /// <para xml:lang="en">Brightness of the colour in percent.</para>
        /// <para xml:lang="de">Helligkeit der Farbe in Prozent.</para>
        /// </summary>
        [NodeValue(DisplayName = "Brightness", Description = "Brightness of the colour in percent.", Template = "Percent Setpoint [%]", Unit = "%", MinValue = 0, MaxValue = 100)]
        public int Brightness
        {
            get
            {
                return _brightness;
            }
            set
            {
                SetFieldAndSend(ref _brightness, value);
            }
        }

        /// <summary>
        /// <para xml:lang="en">This field shall indicate whether the colour information in the fields x-axis and y-axis is valid or not.</para>
        /// <para xml:lang="de">Dieses Feld gibt an ob die Farbinformationen in den Feldern x-Achse und y-Achse gültig ist oder nicht.</para>
        /// </summary>
        [NodeValue(DisplayName = "Validity xy", Description = "This field shall indicate whether the colour information in the fields x-axis and y-axis is valid or not.")]
        public bool C
        {
            get
            {
                return _c;
            }
            set
            {
                SetFieldAndSend(ref _c, value);
            }
        }

        /// <summary>
        /// <para xml:lang="en">This field shall indicate whether the Brightness information in the field Brightness is valid or not.</para>
        /// <para xml:lang="de">Dieses Feld gibt an ob die Helligkeitsinformation im Feld Helligkeit gültig ist oder nicht.</para>
        /// </summary>
        [NodeValue(DisplayName = "Validity brightness", Description = "This field shall indicate whether the Brightness information in the field Brightness is valid or not.")]
        public bool B
        {
            get
            {
                return _b;
            }
            set
            {
                SetFieldAndSend(ref _b, value);
            }
        }

        /// <summary>
        /// <para xml:lang="en">Executed when receiving a object's value and returns it.</para>
        /// <para xml:lang="de">Führt das bei Empfang des Wert des Objekts aus und gibt den Wert zurück.</para>
        /// </summary>
        /// <param name="data">Received bytes.</param>
        /// <returns>Parsed object depending on the byte array.</returns>
        public override object GetReceivedValue(byte[] data)
        {
            return data;
        }

        public override void DataChanged(object newValue)
        {
            // Non-byte input and telegrams shorter than six bytes are ignored, leaving all fields
            // unchanged.
            if (newValue is not byte[] valueBytes || valueBytes.Length < 6)
            {
                return;
            }

            // Each 16-bit big-endian coordinate maps from 0 to 65535 onto 0 to 1. For example,
            // 0x8000 gives about 0.50001.
            var xAxisRaw = (valueBytes[0] << 8) | valueBytes[1];
            _xAxis = xAxisRaw / 65535d;

            var yAxisRaw = (valueBytes[2] << 8) | valueBytes[3];
            _yAxis = yAxisRaw / 65535d;

            // Converts brightness from 0 to 255 into percent.
            _brightness = (int)Math.Round((double)valueBytes[4] / 2.55);

            // In the flag byte, 0x02 marks the coordinates as valid and 0x01 marks brightness as
            // valid.
            _c = (valueBytes[5] & 0x02) > 0;
            _b = (valueBytes[5] & 0x01) > 0;

            // The fields are written directly so the received values are not sent back out. The
            // raw telegram is kept as ValueObject.
            ValueObject = valueBytes;

            // Host must be set here; a null Host throws.
            Host.ForcePropertyChange("XAxis");
            Host.ForcePropertyChange("YAxis");
            Host.ForcePropertyChange("Brightness");
            Host.ForcePropertyChange("C");
            Host.ForcePropertyChange("B");
        }

        /// <summary>
        /// <para xml:lang="en">Returns object's value as a byte array.</para>
        /// <para xml:lang="de">Liefert den Wert des Objektes als Byte-Array.</para>
        /// </summary>
        /// <param name="value">Value of the object.</param>
        public override byte[] GetSendData(object value)
        {
            // The value argument is ignored; the telegram is built from the current fields.
            var bytes = new byte[6];

            // Out-of-range coordinates are clamped before scaling. For example, 0.5 becomes 32768,
            // which is sent as 80 00.
            var xAxisRaw = (int)Math.Round(Math.Clamp(_xAxis, 0, 1) * 65535);
            bytes[0] = (byte)(xAxisRaw >> 8);
            bytes[1] = (byte)(xAxisRaw & 0xFF);

            var yAxisRaw = (int)Math.Round(Math.Clamp(_yAxis, 0, 1) * 65535);
            bytes[2] = (byte)(yAxisRaw >> 8);
            bytes[3] = (byte)(yAxisRaw & 0xFF);

            // Brightness is clamped to between 0 and 100 percent, then scaled. For example, 100
            // becomes 255.
            bytes[4] = (byte)Math.Round(Math.Clamp(_brightness, 0, 100) * 2.55);

            if (_c)
            {
                bytes[5] |= 0x02;
            }
            if (_b)
            {
                bytes[5] |= 0x01;
            }

            return bytes;
        }

        /// <summary>
        /// Assigns the field, and sends the whole telegram only when setter actions are enabled.
        /// Every change therefore sends all five fields.
        /// </summary>
        private void SetFieldAndSend<T>(ref T field, T value)
        {
            if (!PropertiesSetterActionEnabled)
            {
                field = value;
                return;
            }

            field = value;
            // The telegram is built from the fields just updated; the ValueObject passed in is not
            // used.
            OnDataSend(GetSendData(ValueObject), false);
        }

        /// <summary>
        /// Set value type of data block.
        /// </summary>
        /// <param name="typeNumber">Value type number.</param>
        public override void SetValueType(int typeNumber)
        {
        }
    }
}
