/*
 * Controls one color channel of a color-capable device, with one ColorSwitch object per channel.
 * When Slave is false, configuration asks which colors are supported. This object takes the first
 * one, and a new ColorSwitch is added for each further color that is not already present on the
 * node for the same instance. When Slave is true, configuration only requests the value. Gets,
 * polls and Sets all carry the channel's ColorID, and a Report updates only the object whose
 * ColorID it names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RenriLia.Zwave.Common;
using BOSCommon.Node.Attributes;

// ReSharper disable once CheckNamespace
namespace RenriLia.Zwave.Commands.Application
{
    /// <summary>
    /// Color Switch command class.
    /// </summary>
    [Serializable]
    [NodeInfo(
        DisplayName = "Color Switch",
        Icon = "DeviceRGBMixer.svg",
        Info = "Color switch Command Class.",
        PreventDelete = true)]
    public class ColorSwitch : CommandClassValueSet
    {
        /// <summary>
        /// The values equal the bit positions in the supported-colors mask and the color id byte in
        /// Get, Set and Report frames.
        /// </summary>
        public enum ColorId
        {
            Warmwhite = 0,
            Coldwhite = 1,
            Red = 2,
            Green = 3,
            Blue = 4,
            Amber = 5,
            Cyan = 6,
            Purple = 7,
            Indexcolor = 8,
        }

        private enum ColorCmd
        {
            SupportedGet = 0x01,
            SupportedReport = 0x02,
            Get = 0x03,
            Report = 0x04,
            Set = 0x05,
        }

        private int mValue;
        private ColorId mColorId;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ColorSwitch()
        {
        }

        /// <summary>
        /// Serialization contructor.
        /// </summary>
        public ColorSwitch(SerializationInfo info, StreamingContext ctxt) :
            base(info, ctxt)
        {
        }

        /// <summary>
        /// Gets the command class id.
        /// </summary>
        public override byte CommandClassId
        {
            get { return (byte) CmdClsType.ColorSwitch; }
        }

        [NodeSetting(DisplayName = "Color", Category = "Settings", ReadOnly = true)]
        public ColorId ColorID
        {
            get { return mColorId; }
            set
            {
                mColorId = value;
                OnPropertyChanged("ColorID");
            }
        }

        /// <summary>
        /// Actual value.
        /// </summary>
        [NodeValue(DisplayName = "Value", Description = "", Template = "Setpoint")]
        public int Value
        {
            get { return mValue; }
            set
            {
                // With setter actions enabled, the new value is sent with a Set instead of being
                // stored here.
                if (PropertiesSetterActionEnabled) SetValue(value);
                else
                {
                    mValue = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// Called by the node to configure the command class.
        /// </summary>
        public override void ConfigureCommandClass()
        {
            if (!Slave)
            {
                // supported_get must be send only from endpoint 0
                GetCommand(ColorCmd.SupportedGet, ColorCmd.SupportedReport, OnSupportedReport);
            }
            else
            {
                RequestValue();
            }
        }
        
        /// <summary>
        /// Request a new value.
        /// </summary>
        public override void RequestValue()
        {
            // The color id byte selects which channel the device reports.
            GetCommand(ColorCmd.Get, ColorCmd.Report, OnReport, new[] { (byte)ColorID });
        }

        /// <summary>
        /// Poll a new value.
        /// </summary>
        public override void PollValue()
        {
            PollCommand(ColorCmd.Get, ColorCmd.Report, OnReport, new[] { (byte)ColorID });
        }

        // Receive status.
        public override void OnStatusReceived(byte[] data)
        {
            // 4 is the Report command code.
            if (4 == data[0])
            {
                OnReport(data);
            }
        }

        private bool OnSupportedReport(byte[] data)
        {
            List<int> supportedColors = new List<int>();
            // BitArray counts from the least significant bit of data[1], so bits 0 to 15 span both
            // bytes; data[1] = 0x1C with data[2] = 0x00 yields colors 2, 3 and 4, that is Red,
            // Green and Blue.
            BitArray supportedBitArray = new BitArray(new[] { data[1], data[2] });

            for (int index = 0; index < supportedBitArray.Length; index++)
            {
                if (supportedBitArray[index])
                {
                    supportedColors.Add(index);
                }
            }

            for (int index = 0; index < supportedColors.Count; index++)
            {
                ColorId colorId = (ColorId) supportedColors[index];

                // The lowest supported color is taken by this object, which is renamed to that
                // color and then asked for its value.
                if (index == 0)
                {
                    ColorID = colorId;

                    RenameCommand(ColorID.ToString());

                    RequestValue();
                }
                else
                {
                    // A color is skipped when the node already has a ColorSwitch for it on this
                    // Instance, so a repeated supported report adds no duplicates.
                    bool colorExists = Node.ValueNodes.Any(x =>
                    {
                        ColorSwitch val = x as ColorSwitch;
                        return val != null && val.ColorID == colorId && val.Instance == Instance;
                    });

                    if (!colorExists)
                    {
                        // The new object gets only its ColorID here; AddCommand receives the color
                        // as well.
                        ColorSwitch newColor = new ColorSwitch()
                        {
                            ColorID = colorId
                        };
    
                        AddCommand(newColor, newColor.ColorID);  
                    }
                }
            }

            // SetConfigured is not called here; this object is marked configured when its own
            // Report arrives in OnReport.
            return true;
        }

        // Receive Report.
        private bool OnReport(byte[] data)
        {
            // data[1] is the color id and data[2] its level; reports for other colors return false
            // and leave this object's value unchanged.
            if ((int)ColorID == data[1])
            {
                mValue = data[2];
                Host.ForcePropertyChange("Value");

                SetConfigured();
                return true;
            }

            return false;
        }

        // Set value.
        private void SetValue(int value)
        {
            // The level is cast to a byte, so only its low eight bits are sent, after 0x01 and the
            // color id.
            SetValue(ColorCmd.Set, new[] { (byte)0x01, (byte)ColorID, (byte)value }, value);
        }

        /// <summary>
        /// Update value.
        /// </summary>
        protected override void UpdateValue(object value)
        {
            // Only boxed int values are applied; any other type is ignored.
            if (value is int)
            {
                int colorValue = (int)value;
                mValue = colorValue;
                Host.ForcePropertyChange("Value");
            }
        }
    }
}
