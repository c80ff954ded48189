/*
 * Represents one light group of a HUE bridge as a node whose power, brightness, colour temperature
 * and colour values move in both directions. With setter actions enabled, a property setter does
 * not store the value. It converts the value to the bridge's scale, serializes it to JSON and
 * hands it to the parent HUE node's SetGroupState. The backing field changes later, when HUE calls
 * UpdateStatus with the reported state. With setter actions disabled, setters just store the value
 * and raise the change. Favourite colours are kept in a separate list, restored in OnInit and
 * saved through hidden node functions.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using BOSCommon.Drawing;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

using RenriLia.HUE.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.HUE
{
    [Serializable]
    [NodeInfo(DisplayName = "Group", Icon = "Group.svg", Parents = "RenriLia.HUE.Groups, RenriLia.HUE")]
    public class Group : NodeBase
    {
        /// <summary>
        /// Resolved through the host on every access rather than cached. SendState dereferences it,
        /// so a group outside any HUE ancestor cannot send commands.
        /// </summary>
        public HUE HUEDevice
        {
            get
            {
                return (HUE)Host.GetParentObject(typeof(HUE));
            }
        }

        public Group() : base() { }
        public Group(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        int _colorTemperature ;
        int _brightness ;
        bool _power ;
        /// <summary>
        /// HUE.OnGroupStatusReceived delivers reported status only to groups whose number equals
        /// this value.
        /// </summary>
        int _hueGroupNumber;
        Color _color = new Color();

        /// <summary>
        /// Backing store for FavColor1 to FavColor8, indexed 0 to 7. The FavColor getters read it
        /// directly, and SaveColorFavourite checks its Count.
        /// </summary>
        FavouriteColors _favouriteColors = new FavouriteColors();

        [NodeSetting(DisplayName = "Hue Group Number", Description = "Number of a group of lights. NOTE: At the moments only Group 0 is available (all lights)")]
        public int HueGroupNumber
        {
            set
            {
                _hueGroupNumber = value;
                OnPropertyChanged("HueGroupNumber");
            }
            get
            {
                return _hueGroupNumber;
            }
        }

        [NodeValue(DisplayName = "Power", Template = "Lamp", Description = "Power value.")]
        public bool Power
        {
            set
            {
                // With setter actions disabled, the value is taken as-is. Otherwise _power is left
                // unchanged here and only updated when the bridge's status comes back through
                // UpdateStatus.
                if (!PropertiesSetterActionEnabled)
                {
                    _power = value;
                    OnPropertyChanged("Power");
                    return;
                }


                SetPower(value);
            }
            get
            {
                return _power;
            }
        }

        [NodeValueAttribute(DisplayName = "Brightness", Description = "Brightness value.", Template = "Dimmer", ReadOnly = false)]
        public int Brightness
        {
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    _brightness = value;
                    OnPropertyChanged("Brightness");
                    return;
                }

                // Brightness is a percentage clamped to 0..100, so 130 becomes 100 and -5 becomes
                // 0, before SetBrightness scales it.
                var brightness = value;
                if (brightness > 100)
                    brightness = 100;
                if (brightness < 0)
                    brightness = 0;

                SetBrightness(brightness);
            }
            get
            {
                return _brightness;
            }
        }

        [NodeValueAttribute(DisplayName = "Color temperature", Description = "From 153 to 500.", Template = "Dimmer", ReadOnly = false)]
        public int ColorTemperature
        {
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    _colorTemperature = value;
                    OnPropertyChanged("ColorTemperature");
                    return;
                }

                // The value is treated as a percentage clamped to 0..100. SetColorTemperature then
                // maps it onto 153..500, so 0 is sent as 153.
                var ct = value;
                if (ct > 100)
                    ct = 100;
                if (ct < 0)
                    ct = 0;

                SetColorTemperature(ct);
            }
            get
            {
                return _colorTemperature;
            }
        }

        [NodeValue(DisplayName = "Color", Description = "Color value.", ReadOnly = false)]
        public Color Color
        {
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    _color = value;
                    OnPropertyChanged("Color");
                    return;
                }


                // The colour is sent as hue, sat and bri, so once the status is echoed back, the
                // bri in it also updates Brightness.
                SetColor(value);
            }
            get
            {
                return _color;
            }
        }

        [NodeValue(DisplayName = "Favourite Color 1")]
        public Color FavColor1
        {
            set
            {
                // SetFavouriteColor stores the colour, and this setter then raises the change
                // under its own property name. The other seven favourites follow the same pattern
                // with indexes 1 to 7.
                SetFavouriteColor(0, value, "FavColor1");
                OnPropertyChanged("FavColor1");
            }
            get { return _favouriteColors[0]; }
        }

        [NodeValue(DisplayName = "Favourite Color 2")]
        public Color FavColor2
        {
            set
            {
                SetFavouriteColor(1, value, "FavColor2");
                OnPropertyChanged("FavColor2");
            }
            get { return _favouriteColors[1]; }
        }
        [NodeValue(DisplayName = "Favourite Color 3")]
        public Color FavColor3
        {
            set
            {
                SetFavouriteColor(2, value, "FavColor3");
                OnPropertyChanged("FavColor3");
            }
            get { return _favouriteColors[2]; }
        }
        [NodeValue(DisplayName = "Favourite Color 4")]
        public Color FavColor4
        {
            set
            {
                SetFavouriteColor(3, value, "FavColor4");
                OnPropertyChanged("FavColor4");
            }
            get { return _favouriteColors[3]; }
        }
        [NodeValue(DisplayName = "Favourite Color 5")]
        public Color FavColor5
        {
            set
            {
                SetFavouriteColor(4, value, "FavColor5");
                OnPropertyChanged("FavColor5");
            }
            get { return _favouriteColors[4]; }
        }
        [NodeValue(DisplayName = "Favourite Color 6")]
        public Color FavColor6
        {
            set
            {
                SetFavouriteColor(5, value, "FavColor6");
                OnPropertyChanged("FavColor6");
            }
            get { return _favouriteColors[5]; }
        }
        [NodeValue(DisplayName = "Favourite Color 7")]
        public Color FavColor7
        {
            set
            {
                SetFavouriteColor(6, value, "FavColor7");
                OnPropertyChanged("FavColor7");
            }
            get { return _favouriteColors[6]; }
        }
        [NodeValue(DisplayName = "Favourite Color 8")]
        public Color FavColor8
        {
            set
            {
                SetFavouriteColor(7, value, "FavColor8");
                OnPropertyChanged("FavColor8");
            }
            get { return _favouriteColors[7]; }
        }

        /// <summary>
        /// The slot is overwritten in both modes. With setter actions enabled, an equal colour
        /// returns early, and a new one is also pushed to the host's value data for propertyName
        /// and forced as a property change.
        /// </summary>
        private void SetFavouriteColor(int index, Color newValue, string propertyName)
        {
            if (!PropertiesSetterActionEnabled)
            {
                _favouriteColors[index] = newValue;    
                return;
            }

            if (newValue.Equals(_favouriteColors[index]))
                return;

            _favouriteColors[index] = newValue;
            // Host may be null here, hence the null-conditional calls. The list slot is already
            // updated either way.
            var valueData = Host?.GetValueData(propertyName);
            valueData?.ObjectValueChanged(newValue);
            Host?.ForcePropertyChange(propertyName);
        }

        [NodeFunction(Hidden = true)]
        public List<Color> GetColorFavourites()
        {
            // Builds a fresh list in slot order, FavColor1 first, by reading each FavColor
            // property.
            return new List<Color>
            {
                FavColor1,
                FavColor2,
                FavColor3,
                FavColor4,
                FavColor5,
                FavColor6,
                FavColor7,
                FavColor8
            };
        }

        [NodeFunction(Hidden = true)]
        public void SaveColorFavourite(byte a, byte r, byte g, byte b, int index)
        {
            // Indexes outside the favourites list are ignored. Within it, the switch routes each
            // index to its FavColor setter, so index 2 sets FavColor3, and that setter's
            // notifications run.
            if (index < 0 || index >= _favouriteColors.Count)
                return;


            var val = Color.FromArgb(a, r, g, b);
            switch (index)
            {
                case 0:
                    FavColor1 = val;
                    break;
                case 1:
                    FavColor2 = val;
                    break;
                case 2:
                    FavColor3 = val;
                    break;
                case 3:
                    FavColor4 = val;
                    break;
                case 4:
                    FavColor5 = val;
                    break;
                case 5:
                    FavColor6 = val;
                    break;
                case 6:
                    FavColor7 = val;
                    break;
                case 7:
                    FavColor8 = val;
                    break;
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // These four values are written straight into the fields, bypassing the setters, so
            // restoring them sends nothing to the bridge. Each is looked up by its property name,
            // with the current field passed as the second argument.
            _power = (bool)Host.GetSavedValue("Power", _power);
            _brightness = (int)Host.GetSavedValue("Brightness", _brightness);
            _colorTemperature = (int)Host.GetSavedValue("ColorTemperature", _colorTemperature);
            _color = (Color)Host.GetSavedValue("Color", _color);

            // Favourites go through the FavColor setters instead, keyed FavColor1, FavColor2 and
            // so on by index + 1, so they raise property changes as they are restored.
            for (int i = 0; i < _favouriteColors.Count; i++)
            {
                var propName = $"FavColor{i + 1}";
                var currentValue = _favouriteColors[i];
                var val = (Color)Host.GetSavedValue(propName, currentValue);
                switch (i)
                {
                    case 0:
                        FavColor1 = val;
                        break;
                    case 1:
                        FavColor2 = val;
                        break;
                    case 2:
                        FavColor3 = val;
                        break;
                    case 3:
                        FavColor4 = val;
                        break;
                    case 4:
                        FavColor5 = val;
                        break;
                    case 5:
                        FavColor6 = val;
                        break;
                    case 6:
                        FavColor7 = val;
                        break;
                    case 7:
                        FavColor8 = val;
                        break;
                }
            }
        }

        public override void OnConvert()
        {
            base.OnConvert();

            // A group already inside a Groups folder stays where it is. Any other group is moved
            // under the Groups subnode of its HUE ancestor, the folder HUE.OnInit keeps under that
            // name.
            if (Host.Parent.NodeObject is Groups)
                return;

            var hueNode = Host.GetParentNode(typeof(HUE));

            Host.Move(hueNode.Path + @"\Groups");
        }

        public virtual void SetPower(bool state)
        {
            // Sends a body such as {"on":true}. _power itself changes only when the status comes
            // back.
            object register = new
            {
                on = state,
            };

            SendState(register);
        }

        private void SetBrightness(double value)
        {
            var percentage = value;
            // Maps a 0..100 percentage onto 0..254 by multiplying by 2.54 and truncating. For
            // example, 50 gives 127 and 100 gives 254, sent as {"bri":127}.
            var bri = (int)(percentage * 2.54);
            object register = new
            {
                bri,
            };

            SendState(register);
        }

        private void SetColor(Color value)
        {
            var color = value;
            // ColorConverters.RGBtoHSV converts the colour, and the three results are truncated to
            // int and sent together as hue, sat and bri in one message.
            var colorValues = ColorConverters.RGBtoHSV(color);
            var hue = (int)colorValues[0];
            var sat = (int)colorValues[1];
            var bri = (int)colorValues[2];

            object registers = new
            {
                hue,
                sat,
                bri

            };

            SendState(registers);
        }

        private void SetColorTemperature(int value)
        {
            var percentage = value;
            // The percentage is mapped as percentage * 3.47 + 153, truncated. For example, 0 gives
            // 153 and 50 gives 173 + 153 = 326.
            var ct = (int)(percentage * 3.47) + 153;
            object registers = new
            {
                ct
            };

            SendState(registers);
        }

        private void SendState(object reg)
        {
            // Every command passes through here. Json.NET turns the anonymous object's property
            // names into the JSON keys. The result goes with this group to the parent HUE node,
            // which throws when it is not connected outside demo mode.
            var json = JsonConvert.SerializeObject(reg);
            HUEDevice.SetGroupState(this, json);
        }

        public void UpdateStatus(JToken on, JToken hue, JToken sat, JToken bri, JToken ct)
        {
            // Each token is applied only when it is present, and it raises a change only when the
            // converted value differs. Colour needs hue, sat and bri together. Any conversion
            // failure is reported through Host.Exception instead of propagating.
            try
            {
                if (on != null)
                {
                    var state = on.ToObject<bool>();
                    if (state != _power)
                    {
                        _power = state;
                        Host.ForcePropertyChange("Power");
                    }
                }

                if (bri != null)
                {
                    // This is the rounded inverse of SetBrightness: bri 127 gives 50, and bri 254
                    // gives 100.
                    var brightness = (int)Math.Round(bri.ToObject<double>() / 2.54);
                    if (brightness != _brightness)
                    {
                        _brightness = brightness;
                        Host.ForcePropertyChange("Brightness");
                    }
                }

                if (ct != null)
                {
                    var colotTemp = ct.ToObject<double>();

                    // Values at or below 153 read as 0. Above 153, the offset is divided by 3.47
                    // and truncated, so ct 400 gives 247 / 3.47 = 71.18, which becomes 71.
                    var val = 0;
                    colotTemp = colotTemp - 153;
                    if (colotTemp > 0)
                        val = (int)(colotTemp / 3.47);

                    if (val != _colorTemperature)
                    {
                        _colorTemperature = val;
                        Host.ForcePropertyChange("ColorTemperature");
                    }

                }

                if (hue != null && bri != null && sat != null)
                {
                    var h = hue.ToObject<double>();
                    var s = sat.ToObject<double>();
                    var v = bri.ToObject<double>();

                    // bri is reused as the HSV value. Color.Update reports whether the stored
                    // colour actually changed, so an identical colour raises no change.
                    var rgb = ColorConverters.HSVtoRGB(h, s, v);
                    if (_color.Update(rgb[0], rgb[1], rgb[2]))
                        Host.ForcePropertyChange("Color");

                }
            }
            catch (Exception e)
            {
                Host.Exception("Exception in HueGroup", e);
            }
        }
    }
}
