/*
 * Drives an RGBW color device and its brightness. When PropertiesSetterActionEnabled is off,
 * assigning a property only stores it. When it is on and the device is real, a non-negative value
 * is sent to the hub and the field stays unchanged. The field then changes only when UpdateValue
 * reads the hub's report. In demo mode there is no hub, so the value is stored and announced at
 * once. UpdateValue writes the fields directly, so reports never turn into commands.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Fibaro.Common;
using RenriLia.Fibaro.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Fibaro.Values
{
    [NodeInfo(
        DisplayName = "Color Switch",
        Icon = "ColorWheel.svg",
        Info = "Color Switch",
        PreventDelete = true
    )]
    [Serializable]
    public class ColorSwitch : ValueClass
    {
        public ColorSwitch()
        {
        }

        public ColorSwitch(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>
        /// Channel fields start at 0. SetColor always sends all four channels, so these fields must
        /// match the device, or changing one channel resets the others.
        /// </summary>
        private int mRed = 0;
        /// <summary>
        /// Value.
        /// </summary>
        [NodeValue(DisplayName = "Red", Description = "")]
        public int Red
        {
            get => mRed;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mRed = value;
                    OnPropertyChanged(nameof(Red));
                }
                else
                {
                    // With hardware, mRed is not written here; the new red is only sent, and it
                    // returns through UpdateValue.
                    if (!HardwareInterface.DemoMode)
                    {
                        // In hardware mode a negative value is dropped without any notice, while
                        // demo mode stores it.
                        if (value >= 0)
                        {
                            SetColor(value, Green, Blue, White);
                        }
                    }
                    else
                    {
                        mRed = value;
                        OnPropertyChanged(nameof(Red));
                        // With no hub report to follow in demo mode, the change is announced here.
                        Host.ForcePropertyChange(nameof(Red));
                    }
                }
            }
        }

        private int mGreen = 0;
        /// <summary>
        /// Value.
        /// </summary>
        [NodeValue(DisplayName = "Green", Description = "")]
        public int Green
        {
            get => mGreen;
            set
            {
                // Like the other channels, with hardware an assignment sends a command only
                // when PropertiesSetterActionEnabled is set.
                if (!PropertiesSetterActionEnabled)
                {
                    mGreen = value;
                    OnPropertyChanged(nameof(Green));
                }
                else
                {
                    if (!HardwareInterface.DemoMode)
                    {
                        if (value >= 0)
                        {
                            SetColor(Red, value, Blue, White);
                        }
                    }
                    else
                    {
                        mGreen = value;
                        OnPropertyChanged(nameof(Green));
                        Host.ForcePropertyChange(nameof(Green));
                    }
                }
            }
        }

        private int mBlue = 0;
        /// <summary>
        /// Value.
        /// </summary>
        [NodeValue(DisplayName = "Blue", Description = "")]
        public int Blue
        {
            get => mBlue;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mBlue = value;
                    OnPropertyChanged(nameof(Blue));
                }
                else
                {
                    if (!HardwareInterface.DemoMode)
                    {
                        if (value >= 0)
                        {
                            SetColor(Red, Green, value, White);
                        }
                    }
                    else
                    {
                        mBlue = value;
                        OnPropertyChanged(nameof(Blue));
                        Host.ForcePropertyChange(nameof(Blue));
                    }
                }
            }
        }

        private int mWhite = 0;
        /// <summary>
        /// Value.
        /// </summary>
        [NodeValue(DisplayName = "White", Description = "")]
        public int White
        {
            get => mWhite;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mWhite = value;
                    OnPropertyChanged(nameof(White));
                }
                else
                {
                    if (!HardwareInterface.DemoMode)
                    {
                        if (value >= 0)
                        {
                            SetColor(Red, Green, Blue, value);
                        }
                    }
                    else
                    {
                        mWhite = value;
                        OnPropertyChanged(nameof(White));
                        Host.ForcePropertyChange(nameof(White));
                    }
                }
            }
        }

        private int mBrightness = 0;
        /// <summary>
        /// Value.
        /// </summary>
        [NodeValue(DisplayName = "Brightness", Description = "")]
        public int Brightness
        {
            get => mBrightness;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mBrightness = value;
                    OnPropertyChanged(nameof(Brightness));
                }
                else
                {
                    if (!HardwareInterface.DemoMode)
                    {
                        if (value >= 0)
                        {
                            // Brightness has its own setBrightness action, separate from setColor.
                            JObject bodyJson = JObjectParser.ParseJObject(
                    new object[] {
                        value
                    });

                            // Blocks until the write completes, and any exception reaches the code
                            // that assigned the property.
                            HardwareInterface.WriteAsync($"/devices/{Id}/action/setBrightness", bodyJson).GetAwaiter().GetResult();
                        }
                    }
                    else
                    {
                        mBrightness = value;
                        OnPropertyChanged(nameof(Brightness));
                        Host.ForcePropertyChange(nameof(Brightness));
                    }
                }
            }
        }

        /// <summary>
        /// Sends the channels in red, green, blue, white order and blocks on the write. Setting
        /// Green to 128 while red is 255, blue is 0 and white is 10 sends 255, 128, 0, 10.
        /// </summary>
        private void SetColor(int red, int green, int blue, int white)
        {
            JObject bodyJson = JObjectParser.ParseJObject(
                new object[] {
                    red, green, blue, white
                });

            HardwareInterface.WriteAsync($"/devices/{Id}/action/setColor", bodyJson).GetAwaiter().GetResult();
        }
        public override void UpdateValue(JToken value)
        {
            // Splits the token's text on commas. One part is a brightness level; four or more
            // parts are red, green, blue and white, and any extra parts are ignored. Two or three
            // parts, or a null token, change nothing. "40" sets Brightness to 40, and
            // "255,128,0,10" sets the four channels.
            var values = value?.ToObject<string>()?.Split(',');
            if (values?.Length == 1)
            {
                // Non-numeric text throws in int.Parse, and empty text counts as one empty part
                // and throws too. Fields are written directly, bypassing the setters.
                mBrightness = int.Parse(values[0]);
                Host.ForcePropertyChange(nameof(Brightness));
            }
            else if (values?.Length > 3)
            {
                mRed = int.Parse(values[0]);
                Host.ForcePropertyChange(nameof(Red));

                mGreen = int.Parse(values[1]);
                Host.ForcePropertyChange(nameof(Green));

                mBlue = int.Parse(values[2]);
                Host.ForcePropertyChange(nameof(Blue));

                // If a later part fails to parse, the channels before it have already been set.
                mWhite = int.Parse(values[3]);
                Host.ForcePropertyChange(nameof(White));
            }
        }
    }
}
