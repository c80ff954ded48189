/*
 * Defines two graph nodes that keep bound value references in step with a value the node holds.
 * RGBMixer holds one color and mirrors it both ways. A change to the color is written out to a
 * bound color reference and to red, green, blue and white integer references, and a change on any
 * bound reference rebuilds the color. It also keeps eight favourite colors that are restored from
 * saved values on init and written back through hidden functions. Scaler links an input and an
 * output reference through output = K * input + N, recomputing whichever side did not change and
 * using a lock flag so its own writes do not echo back.
 */
using System;
using BOSCommon.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSCommon.References.Common;

namespace RenriLia.Tasks
{
    /// <summary>
    /// Color node: _color is the single held value, and the five ValueReference settings are its
    /// bound views. Handlers rebuild _color from a changed reference, and the Color setter pushes
    /// _color out to every reference.
    /// </summary>
    [BOSCommon.Node.Attributes.NodeInfoAttribute(DisplayName = "RGB Mixer", Description = "Converts red, green, blue channels to color value, which can be edited with a color picker.", Icon = "RGBMixer.svg", Parents = "DorroFen.Tasks, DorroFen", Catergory = "Tasks")]
    [System.Serializable]
    public class RGBMixer : NodeBase
    {
        /// <summary>
        /// Starts opaque black (alpha 255, all channels 0), and OnInit resets it to the same value.
        /// </summary>
        Color _color = Color.FromArgb(255, 0, 0, 0);

        bool _enableWhiteChannel;

        /// <summary>
        /// Indexed 0 to 7 by FavColor1 to FavColor8; its Count bounds the loops and the index check
        /// below.
        /// </summary>
        FavouriteColors _favouriteColors = new FavouriteColors();

        /// <summary>
        /// Only changes how red, green, blue and white are converted; ColorValue always carries the
        /// full color.
        /// </summary>
        bool _scaled;

        ValueReference _colorValue;

        ValueReference _redValue;

        ValueReference _greenValue;

        ValueReference _blueValue;

        /// <summary>
        /// Despite its name, this reference is fed from and writes back to the color's alpha
        /// component.
        /// </summary>
        ValueReference _whiteValue;

        public RGBMixer()
        {
        }

        public RGBMixer(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>
        /// Gives every reference a fresh, unbound ValueReference so later code can read
        /// ReferencedHost and Value without null checks.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            ColorValue = new ValueReference();
            RedValue = new ValueReference();
            GreenValue = new ValueReference();
            BlueValue = new ValueReference();
            WhiteValue = new ValueReference();
        }

        [NodeSettingAttribute(DisplayName = "Scaled", Description = "If scaled is set to true output values are from 0-100. Otherwise output values are from 0-255.")]
        public bool Scaled
        {
            get { return _scaled; }
            set { _scaled = value; OnPropertyChanged("Scaled"); }
        }

        [NodeSettingAttribute(DisplayName = "Color Value", Description = "Input/output value representing the color.", ObjectReferenceTypeFilter = "BOSCommon.Drawing.Color, BOSCommon")]
        public ValueReference ColorValue
        {
            get { return _colorValue; }
            set { _colorValue = value; OnPropertyChanged("ColorValue"); }
        }

        [NodeSettingAttribute(DisplayName = "Red Value", Description = "Input/output value representing the red color.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib")]
        public ValueReference RedValue
        {
            get { return _redValue; }
            set { _redValue = value; OnPropertyChanged("RedValue"); }
        }

        [NodeSettingAttribute(DisplayName = "Green Value", Description = "Input/output value representing the green color.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib")]
        public ValueReference GreenValue
        {
            get { return _greenValue; }
            set { _greenValue = value; OnPropertyChanged("GreenValue"); }
        }

        [NodeSettingAttribute(DisplayName = "Blue Value", Description = "Input/output value representing the blue color.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib")]
        public ValueReference BlueValue
        {
            get { return _blueValue; }
            set { _blueValue = value; OnPropertyChanged("BlueValue"); }
        }

        /// <summary>
        /// The filter arguments tie this setting to EnableWhiteChannel being true.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "White Value", Description = "Input/output value representing the white color.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib", 
            FilterPropertyName = "EnableWhiteChannel", FilterPropertyValue = true)]
        public ValueReference WhiteValue
        {
            get { return _whiteValue; }
            set { _whiteValue = value; OnPropertyChanged("WhiteValue"); }
        }

        [NodeSettingAttribute(Category = "White Channel",DisplayName = "Enable White Channel", Description = "Enable controlling white channel setting.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib")]
        public bool EnableWhiteChannel
        {
            get { return _enableWhiteChannel; }
            set
            {
                // With setter actions off, both branches only store the flag and notify; only the
                // active path can unbind the white reference.
                if (PropertiesSetterActionEnabled)
                {
                    _enableWhiteChannel = value;
                    OnPropertyChanged("EnableWhiteChannel");

                    // Turning the channel off swaps in an empty reference, which drops any binding
                    // the user had set.
                    if (value == false)
                    {
                        WhiteValue = new ValueReference();
                    }
                    return;
                }
                _enableWhiteChannel = value;
                OnPropertyChanged("EnableWhiteChannel");
            }
        }

        [NodeValueAttribute(DisplayName = "Color", Description = "Color value.")]
        [Browsable (false)]
        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                // Equal colors are ignored only when setter actions are on; with them off, the
                // else-if branch stores the value unconditionally.
                if (PropertiesSetterActionEnabled && !value.Equals(_color))
                {
                    _color = value;

                    OnPropertyChanged("Color");

                    // Handlers are detached first because the writes below would otherwise fire
                    // RedPropertyChanged and the others, rebuilding _color from a half-updated set
                    // of channels.
                    if (ColorValue.ReferencedHost != null)
                        ColorValue.PropertyChanged -= ColorPropertyChanged;

                    if (RedValue.ReferencedHost != null)
                        RedValue.PropertyChanged -= RedPropertyChanged;
                    if (GreenValue.ReferencedHost != null)
                        GreenValue.PropertyChanged -= GreenPropertyChanged;
                    if(BlueValue.ReferencedHost != null)
                        BlueValue.PropertyChanged -= BluePropertyChanged;
                    if (WhiteValue.ReferencedHost != null)
                        WhiteValue.PropertyChanged -= WhitePropertyChanged;

                    // Scaling maps 0-255 to 0-100 with truncation: R = 200 gives 200 / 255 * 100 =
                    // 78.43, stored as 78. The handlers map 78 back to 198, not 200.
                    if (Scaled)
                    {
                        RedValue.Value = (int)(_color.R / (double)255 * 100);
                        GreenValue.Value = (int)(_color.G / (double)255 * 100);
                        BlueValue.Value = (int)(_color.B / (double)255 * 100);
                        WhiteValue.Value = (int)(_color.A / (double)255 * 100);
                        // ColorValue is a color, read back unscaled, so it receives _color itself.
                        ColorValue.Value = _color;
                    }
                    else
                    {
                        // Unscaled, the byte components are written as they are, 0 to 255.
                        RedValue.Value = _color.R;
                        GreenValue.Value = _color.G;
                        BlueValue.Value = _color.B;
                        WhiteValue.Value = _color.A;
                        ColorValue.Value = _color;
                    }


                    // Reattached only after every reference holds the new color, so later outside
                    // changes are tracked again.
                    if (ColorValue.ReferencedHost != null)
                        ColorValue.PropertyChanged += ColorPropertyChanged;

                    if (RedValue.ReferencedHost != null)
                        RedValue.PropertyChanged += RedPropertyChanged;

                    if (GreenValue.ReferencedHost != null)
                        GreenValue.PropertyChanged += GreenPropertyChanged;

                    if (BlueValue.ReferencedHost != null)
                        BlueValue.PropertyChanged += BluePropertyChanged;

                    if (WhiteValue.ReferencedHost != null)
                        WhiteValue.PropertyChanged += WhitePropertyChanged;

                    // Forces the host to publish Color even though OnPropertyChanged already ran
                    // above.
                    Host.ForcePropertyChange("Color");
                }
                else if (!PropertiesSetterActionEnabled)
                {
                    _color = value;

                    OnPropertyChanged("Color");
                }

            }
        }
        #region Color

        /// <summary>
        /// Each of the eight favourites reads its slot directly, and its setter delegates to
        /// SetFavouriteColor with the matching index and property name.
        /// </summary>
        [NodeValueAttribute(DisplayName = "Favourite Color 1")]
        public Color FavColor1
        {
            get { return _favouriteColors[0]; }
            set
            {
                SetFavouriteColor(0, value, nameof(FavColor1));
                // This notification runs even when SetFavouriteColor returned early on an
                // unchanged color.
                OnPropertyChanged(nameof(FavColor1));
            }
        }

        [NodeValueAttribute(DisplayName = "Favourite Color 2")]
        public Color FavColor2
        {
            get { return _favouriteColors[1]; }
            set
            {
                SetFavouriteColor(1, value, nameof(FavColor2));
                OnPropertyChanged(nameof(FavColor2));
            }
        }

        [NodeValueAttribute(DisplayName = "Favourite Color 3")]
        public Color FavColor3
        {
            get { return _favouriteColors[2]; }
            set
            {
                SetFavouriteColor(2, value, nameof(FavColor3));
                OnPropertyChanged(nameof(FavColor3));
            }
        }

        [NodeValueAttribute(DisplayName = "Favourite Color 4")]
        public Color FavColor4
        {
            get { return _favouriteColors[3]; }
            set
            {
                SetFavouriteColor(3, value, nameof(FavColor4));
                OnPropertyChanged(nameof(FavColor4));
            }
        }

        [NodeValueAttribute(DisplayName = "Favourite Color 5")]
        public Color FavColor5
        {
            get { return _favouriteColors[4]; }
            set
            {
                SetFavouriteColor(4, value, nameof(FavColor5));
                OnPropertyChanged(nameof(FavColor5));
            }
        }

        [NodeValueAttribute(DisplayName = "Favourite Color 6")]
        public Color FavColor6
        {
            get { return _favouriteColors[5]; }
            set
            {
                SetFavouriteColor(5, value, nameof(FavColor6));
                OnPropertyChanged(nameof(FavColor6));
            }
        }

        [NodeValueAttribute(DisplayName = "Favourite Color 7")]
        public Color FavColor7
        {
            get { return _favouriteColors[6]; }
            set
            {
                SetFavouriteColor(6, value, nameof(FavColor7));
                OnPropertyChanged(nameof(FavColor7));
            }
        }

        [NodeValueAttribute(DisplayName = "Favourite Color 8")]
        public Color FavColor8
        {
            get { return _favouriteColors[7]; }
            set
            {
                SetFavouriteColor(7, value, nameof(FavColor8));
                OnPropertyChanged(nameof(FavColor8));
            }
        }

        /// <summary>
        /// Updates one favourite slot. With setter actions off it only stores the color. With them
        /// on it stores only a changed color, pushes it to the host's value data for propertyName
        /// and forces a property change.
        /// </summary>
        private void SetFavouriteColor(int index, Color newValue, string propertyName)
        {
            if (!PropertiesSetterActionEnabled)
            {
                _favouriteColors[index] = newValue;
                return;
            }

            // Before making any changes check for any changes from newly set value
            if (newValue.Equals(_favouriteColors[index]))
                return;

            _favouriteColors[index] = newValue;
            // The null-conditional calls make this a no-op when there is no host or no value data
            // for that name.
            Host?.GetValueData(propertyName)?.ObjectValueChanged(newValue);
            Host?.ForcePropertyChange(propertyName);
        }

        #endregion

        /// <summary>
        /// Hidden function that reports whether the white channel is enabled.
        /// </summary>
        [NodeFunctionAttribute(Hidden = true)]
        public bool GetWhiteChannelSetting()
        {
            return EnableWhiteChannel;
        }

        /// <summary>
        /// Returns the eight favourites in slot order as a new list, so callers cannot change the
        /// stored slots through it.
        /// </summary>
        [NodeFunctionAttribute(Hidden = true)]
        public List<Color> GetColorFavourites()
        {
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

        /// <summary>
        /// Note the argument order: alpha comes first, as FromArgb expects, while the slot index
        /// comes last.
        /// </summary>
        [NodeFunctionAttribute(Hidden = true)]
        public void SaveColorFavourite(byte a, byte r, byte g, byte b, int index)
        {
            // An index outside 0 to Count - 1 changes nothing and reports nothing.
            if (index < 0 || index >= _favouriteColors.Count) return; //check for errors;

            Color newColor = Color.FromArgb(a, r, g, b);
            // Goes through the FavColorN setters so that SetFavouriteColor's change check and host
            // notifications apply.
            switch(index)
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
        /// Restores saved state: resets the color, reloads each favourite by its property name,
        /// then turns the white channel on if a white reference is bound.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();
            _color = Color.FromArgb(255, 0, 0, 0);

            for (int i = 0; i < _favouriteColors.Count; ++i)
            {
                string propertyName = $"FavColor{i + 1}";
                Color defaultColor = _favouriteColors[i];
                // The current slot color is passed as the fallback, so a favourite with no saved
                // value keeps its default.
                Color favColor = (Color)Host.GetSavedValue(propertyName, defaultColor);

                // For i = 2 the name is "FavColor3" and the value goes through FavColor3, so the
                // setter name always matches the key the value was loaded by.
                switch(i)
                {
                    case 0: FavColor1 = favColor; break;
                    case 1: FavColor2 = favColor; break;
                    case 2: FavColor3 = favColor; break;
                    case 3: FavColor4 = favColor; break;
                    case 4: FavColor5 = favColor; break;
                    case 5: FavColor6 = favColor; break;
                    case 6: FavColor7 = favColor; break;
                    case 7: FavColor8 = favColor; break;
                }
            }
            // An empty white reference leaves the flag as it was.
            if (WhiteValue.Empty == true)
                return;

            // Sets the field directly, because the setter with setter actions on could replace
            // WhiteValue with an empty reference.
            _enableWhiteChannel = true;
            ForcePropertyChange("EnableWhiteChannel");
        }

        /// <summary>
        /// Ignores its arguments and rereads the bound value; the cast expects a Color, the type
        /// named in the setting's filter.
        /// </summary>
        private void ColorPropertyChanged (string deviceName, string propertyName, object value)
        {

            _color = (Color)ColorValue.Value;
            Host.ForcePropertyChange("Color");
        }
        /// <summary>
        /// Each channel handler replaces one component and keeps the other three from _color. It
        /// writes the field rather than the Color property, so nothing is echoed back to the
        /// references.
        /// </summary>
        private void RedPropertyChanged (string deviceName, string propertyName, object value)
        {
            if (Scaled)
            {
                // Scaled input maps 0-100 back to 0-255 with truncation: 50 gives 50 / 100 * 255 =
                // 127.5, so R becomes 127.
                _color = Color.FromArgb(_color.A, (int)((int)RedValue.Value / (double)100 *255), _color.G, _color.B);
            }
            else
            {
                _color = Color.FromArgb(_color.A, (int)RedValue.Value, _color.G, _color.B);
            }
            Host.ForcePropertyChange("Color");
        }
        private void GreenPropertyChanged (string deviceName, string propertyName, object value)
        {
            if (Scaled)
            {
                _color = Color.FromArgb(_color.A, _color.R, (int)((int)GreenValue.Value / (double)100 * 255), _color.B);
            }
            else
            {
                _color = Color.FromArgb(_color.A, _color.R, (int)GreenValue.Value, _color.B);
            }
            Host.ForcePropertyChange("Color");
        }
        private void BluePropertyChanged (string deviceName, string propertyName, object value)
        {
            if (Scaled)
            {
                _color = Color.FromArgb(_color.A, _color.R, _color.G, (int)((int)BlueValue.Value / (double)100 * 255));
            }
            else
            {
                _color = Color.FromArgb(_color.A, _color.R, _color.G, (int)BlueValue.Value);
            }
            Host.ForcePropertyChange("Color");
        }
        /// <summary>
        /// Rebuilds the alpha component from the white reference.
        /// </summary>
        private void WhitePropertyChanged(string deviceName, string propertyName, object value)
        {
            if (Scaled)
            {
                _color = Color.FromArgb((int)((int)WhiteValue.Value / (double)100 *255), _color.R, _color.G, _color.B);
            }
            else
            {
                _color = Color.FromArgb((int)WhiteValue.Value, _color.R, _color.G, _color.B);
            }
            Host.ForcePropertyChange("Color");
        }


        protected async override Task OnStartAsync()
        {
            await base.OnStartAsync();
            // Bound channels overwrite the color in order, so a bound red, green or blue value
            // replaces the matching component read from ColorValue. These initial reads apply the
            // same 0-100 scaling as the channel handlers, and the white channel is neither read nor
            // subscribed here.
            if (ColorValue.ReferencedHost != null)
            {
                ColorValue.PropertyChanged += ColorPropertyChanged;
                // The cast expects the bound value to be a Color, the type named in the setting's
                // filter.
                _color = (Color)ColorValue.Value;
            }
            if (RedValue.ReferencedHost != null)
            {
                RedValue.PropertyChanged +=  RedPropertyChanged;
                _color = Color.FromArgb(_color.A, Scaled ? (int)((int)RedValue.Value / (double)100 * 255) : (int)RedValue.Value, _color.G, _color.B);
            }
            if (GreenValue.ReferencedHost != null)
            {
                GreenValue.PropertyChanged +=  GreenPropertyChanged;
                _color = Color.FromArgb(_color.A, _color.R, Scaled ? (int)((int)GreenValue.Value / (double)100 * 255) : (int)GreenValue.Value, _color.B);
            }
            if (BlueValue.ReferencedHost != null)
            {
                BlueValue.PropertyChanged +=  BluePropertyChanged;
                _color = Color.FromArgb(_color.A, _color.R, _color.G, Scaled ? (int)((int)BlueValue.Value / (double)100 * 255) : (int)BlueValue.Value);
            }
        }

        /// <summary>
        /// Detaches the four handlers that OnStartAsync attaches, using the same ReferencedHost
        /// checks.
        /// </summary>
        protected async override Task OnStopAsync()
        {
            await base.OnStopAsync();

            if (ColorValue.ReferencedHost != null)
                ColorValue.PropertyChanged -= ColorPropertyChanged;
            if (RedValue.ReferencedHost != null)
                RedValue.PropertyChanged -= RedPropertyChanged;
            if (GreenValue.ReferencedHost != null)
                GreenValue.PropertyChanged -= GreenPropertyChanged;
            if (BlueValue.ReferencedHost != null)
                BlueValue.PropertyChanged -= BluePropertyChanged;


        }

    }


    /// <summary>
    /// Linear mapping node. With K = 2 and N = 10, an input of 5 gives 2 * 5 + 10 = 20, and setting
    /// Value to 30 writes (30 - 10) / 2 = 10 back to the input.
    /// </summary>
    [BOSCommon.Node.Attributes.NodeInfoAttribute(DisplayName = "Scaler", Icon = "Scaler.svg", Info = "Preforms scaling operations.", Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen", Catergory = "Tasks")]
    [System.Serializable]
    public class Scaler : NodeBase
    {
        /// <summary>
        /// Current output of K * input + N, always held as a double; IntValue derives from it.
        /// </summary>
        double mValue;

        /// <summary>
        /// Set while the node writes to its own references, so the change handlers skip the events
        /// those writes raise.
        /// </summary>
        bool mLock;

        ValueReference mInputValue;

        ValueReference mOutputValue;

        double mK;

        double mN;

        public Scaler()
        {
        }

        public Scaler(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>
        /// Defaults give an identity mapping (K = 1, N = 0) between two unbound references.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            InputValue = new ValueReference();
            OutputValue = new ValueReference();
            K = 1;
            N = 0;
        }

        [NodeSettingAttribute(DisplayName = "Input Value", Description = "Unscaled input value.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib; System.UInt32, System.Private.CoreLib; System.Int64, System.Private.CoreLib;  System.UInt64, System.Private.CoreLib; System.Single, System.Private.CoreLib; System.Byte, System.Private.CoreLib; System.SByte, System.Private.CoreLib; System.Int16, System.Private.CoreLib; System.UInt16, System.Private.CoreLib;")]
        public ValueReference InputValue
        {
            get { return mInputValue; }
            set
            {
                mInputValue = value;
                OnPropertyChanged("InputValue");
            }
        }

        [NodeSettingAttribute(DisplayName = "Output Value", Description = "Scaled output value.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib; System.UInt32, System.Private.CoreLib; System.Int64, System.Private.CoreLib;  System.UInt64, System.Private.CoreLib; System.Single, System.Private.CoreLib; System.Byte, System.Private.CoreLib; System.SByte, System.Private.CoreLib; System.Int16, System.Private.CoreLib; System.UInt16, System.Private.CoreLib;")]
        public ValueReference OutputValue
        {
            get { return mOutputValue; }
            set
            {
                mOutputValue = value;
                OnPropertyChanged("OutputValue");
            }
        }

        [NodeSettingAttribute(DisplayName = "K", Description = "K scaling factor (Input Value * K = Output Value)")]
        public double K
        {
            get { return mK; }
            set
            {
                mK = value;
                OnPropertyChanged("K");
            }
        }

        [NodeSettingAttribute(DisplayName = "N", Description = "N scaling factor (Input Value + N = Output Value)")]
        public double N
        {
            get { return mN; }
            set
            {
                mN = value;
                OnPropertyChanged("N");
            }
        }

        /// <summary>
        /// Setting Value runs the mapping backwards to the input reference and forwards to the
        /// output reference.
        /// </summary>
        [NodeValueAttribute(DisplayName = "Value", Description = "Output value, scaled according to parameters.", Template = "Label")]
        public double Value
        {
            get { return mValue; }

            set
            {
                // Set regardless so binding logic works
                mValue = value;

                // IntValue is derived from mValue, so both names are notified.
                OnPropertyChanged("IntValue");
                OnPropertyChanged("Value");

                // With setter actions off, only the held value changes; neither reference is
                // written.
                if (!PropertiesSetterActionEnabled)
                    return;

                // The lock keeps InputPropertyChanged and OutputPropertyChanged from reacting to
                // the two writes below.
                mLock = true;

                // The input keeps its current type: an int stays an int, while a null or any other
                // type gets a double. If K is 0 the division gives infinity or NaN, which
                // ConvertToInt turns into 0.
                if (InputValue.Value?.GetType() == typeof(int))
                {
                    InputValue.Value = ConvertToInt((mValue - N) / K);
                }
                else
                {
                    InputValue.Value = (mValue - N) / K;
                }

                Host.ForcePropertyChange("Value");

                // Same type rule for the output: an int target gets the rounded value, anything
                // else gets the double.
                if (OutputValue.Value?.GetType() == typeof(int))
                {
                    OutputValue.Value = ConvertToInt(mValue);
                }
                else
                {
                    OutputValue.Value = mValue;
                }

                mLock = false;
            }
        }

        /// <summary>
        /// Int view of Value; Convert.ToInt32 rounds half to even, so 2.5 shows as 2 and 3.5 as 4.
        /// </summary>
        [NodeValueAttribute(DisplayName = "Int Value", Description = "Output value converted to integer type.", Template = "Label")]
        public int IntValue
        {
            get { return ConvertToInt(mValue); }
            set
            {
                // The int widens to double and runs the full Value setter, including the reference
                // writes.
                Value = value;

                OnPropertyChanged("IntValue");
            }
        }

        /// <summary>
        /// A bound input wins: the output is recomputed from it. Otherwise the saved Value is
        /// restored, with the current value as the fallback.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            if (!InputValue.IsEmpty())
            {
                Scale();
            }
            else
            {
                // The cast expects the saved value to be a boxed double.
                mValue = (double)Host.GetSavedValue(nameof(Value), mValue);
            }
        }

        /// <summary>
        /// Both handlers are attached unconditionally, unlike RGBMixer, which checks ReferencedHost
        /// first.
        /// </summary>
        protected async override Task OnStartAsync()
        {
            await base.OnStartAsync();
            InputValue.PropertyChanged += InputPropertyChanged;
            OutputValue.PropertyChanged += OutputPropertyChanged;
        }

        protected async override Task OnStopAsync()
        {
            await base.OnStopAsync();
            InputValue.PropertyChanged -= InputPropertyChanged;
            OutputValue.PropertyChanged -= OutputPropertyChanged;
        }

        /// <summary>
        /// Forward path: recompute from the input, copy the result to the output, then publish
        /// Value and IntValue.
        /// </summary>
        private void InputPropertyChanged(string devicename, string propertyname, object value)
        {
            // A null change is ignored and leaves the output as it was.
            if (value == null) return;

            // If the lock is already set, the event came from this node's own write and is
            // dropped.
            if (!mLock)
            {
                mLock = true;

                Scale();

                if (OutputValue.Value?.GetType() == typeof(int))
                {
                    OutputValue.Value = ConvertToInt(mValue);
                }
                else
                {
                    OutputValue.Value = mValue;
                }

                Host.ForcePropertyChange(nameof(Value));
                Host.ForcePropertyChange(nameof(IntValue));

                mLock = false;
            }
        }

        /// <summary>
        /// Reverse path: take the new output as Value and solve input = (Value - N) / K, keeping
        /// the input's int type where it has one.
        /// </summary>
        private void OutputPropertyChanged(string devicename, string propertyname, object value)
        {
            if (value == null) return;

            if (!mLock)
            {
                mLock = true;

                mValue = Convert.ToDouble(value);

                if (InputValue.Value?.GetType() == typeof(int))
                {
                    InputValue.Value = ConvertToInt((mValue - N) / K);
                }
                else
                {
                    InputValue.Value = (mValue - N) / K;
                }

                Host.ForcePropertyChange(nameof(Value));
                Host.ForcePropertyChange(nameof(IntValue));

                mLock = false;
            }
        }

        private void Scale()
        {
            mValue = K * Convert.ToDouble(InputValue.Value) + N;
        }

        /// <summary>
        /// Values outside the int range become 0: 3e9 gives 0 rather than int.MaxValue.
        /// </summary>
        private int ConvertToInt(double input)
        {
            try
            {
                return Convert.ToInt32(input);
            }
            catch (OverflowException)
            {
                return 0;
            }
        }
    }
}
