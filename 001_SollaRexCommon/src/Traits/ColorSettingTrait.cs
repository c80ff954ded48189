/*
 * Exposes a colour light to Google Smart Home as the ColorSetting trait, with an RGB reference, a
 * colour-temperature reference and a configurable Kelvin range. The trait is active when either
 * reference is bound, and each bound reference adds its own attribute. IsRGBMode records which
 * reference changed most recently; the change handlers attached in OnStartAsync set it and notify
 * the device. GetStates reports the colour from the reference that mode selects. ColorAbsolute
 * commands write RGB and/or temperature values back into the references.
 */
using System.Runtime.Serialization;
using BOSCommon.Drawing;
using SollaRex.Common.Attributes;
using SollaRex.Common.Data;
using SollaRex.Common.Enums;
using SollaRex.Common.Helpers;
using SollaRex.Common.References;
using SollaRex.Common.States;
using BOSCommon.Object.Attributes;
using Newtonsoft.Json.Linq;

namespace SollaRex.Common.Traits
{
	[Serializable]
    public class ColorSettingTrait : TraitBase
    {
        public ColorSettingTrait() : base()
        {
            ColorRGBReference = new GoogleValueRGB();
            ColorTemperatureReference = new GoogleValueInteger();
            // Default range is 2000 K to 9000 K, starting in RGB mode.
            ColorTemperatureMin = 2000;
            ColorTemperatureMax = 9000;
            IsRGBMode = true;
        }
        public ColorSettingTrait(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{
		}

		private GoogleValueRGB colorReference;

		[SettingInfo(DisplayName = "RGB Color", Category = "RGB Color", Description = "This trait applies to devices that can change color.", ObjectReferenceTypeFilter = "BOSCommon.Drawing.Color, BOSCommon")]
		public GoogleValueRGB ColorRGBReference
		{
			get
			{
				return colorReference;
			}
			set
			{
				colorReference = value;
                OnPropertyChanged(nameof(ColorRGBReference));
			}
		}

		private GoogleValueInteger colorTemperatureReference;

		[SettingInfo(DisplayName = "Color Temperature", Category = "Color Temperature", Description = "This trait belongs to any devices that is able to set color temperature.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
		public GoogleValueInteger ColorTemperatureReference
		{
			get
			{
				return colorTemperatureReference;
			}
			set
			{
				colorTemperatureReference = value;
                OnPropertyChanged(nameof(ColorTemperatureReference));
			}
		}

        private int colorTemperatureMin;

        [SettingInfo(DisplayName = "Color Temperature Min (K)", Category = "Color Temperature", Description = "Minimum temperature supported by the light, in Kelvin.")]
        public int ColorTemperatureMin
        {
            get
            {
                return colorTemperatureMin;
            }
            set
            {
                colorTemperatureMin = value;
                OnPropertyChanged(nameof(ColorTemperatureMin));
            }
        }

        private int colorTemperatureMax;

        [SettingInfo(DisplayName = "Color Temperature Max (K)", Category = "Color Temperature", Description = "Maximum temperature supported by the light, in Kelvin.")]
        public int ColorTemperatureMax
        {
            get
            {
                return colorTemperatureMax;
            }
            set
            {
                colorTemperatureMax = value;
                OnPropertyChanged(nameof(ColorTemperatureMax));
            }
        }

        private bool isRGBMode;

        /// <summary>
        /// Not user-editable; flipped by the reference change handlers and corrected in GetStates.
        /// </summary>
        [SettingInfo(DisplayName = "RGBMode", Description = "true = device is in RGB mode; false = device is in color temperature mode", ReadOnly = true)]
        public bool IsRGBMode
        {
            get
            {
                return isRGBMode;
            }
            set
            {
                isRGBMode = value;
                OnPropertyChanged(nameof(IsRGBMode));
            }
        }

        protected override async Task OnStartAsync()
		{
			await base.OnStartAsync();
            ColorRGBReference.PropertyChanged += ColorReference_PropertyChanged;
            ColorTemperatureReference.PropertyChanged += ColorTemperatureReference_PropertyChanged;
        }

		protected override async Task OnStopAsync()
		{
			await base.OnStopAsync();
            ColorRGBReference.PropertyChanged -= ColorReference_PropertyChanged;
            ColorTemperatureReference.PropertyChanged -= ColorTemperatureReference_PropertyChanged;
        }

        /// <summary>
        /// A temperature change switches reporting to temperature mode and tells the device its
        /// value changed.
        /// </summary>
        private void ColorTemperatureReference_PropertyChanged(string deviceName, string propertyName, object value)
        {
            IsRGBMode = false;
            this.Device.OnValueChanged();
        }

        /// <summary>
        /// Counterpart of the temperature handler: an RGB change switches back to RGB mode.
        /// </summary>
        private void ColorReference_PropertyChanged(string deviceName, string propertyName, object value)
        {
            IsRGBMode = true;
            this.Device.OnValueChanged();
        }


        public override void GetAttributes(GoogleDevice device)
        {
            if (!IsSet()) { return; }

            device.Traits.Add("action.devices.traits.ColorSetting");

            // colorModel "rgb" is advertised only when the RGB reference is bound, and the
            // temperature range only when the temperature reference is bound; a light may
            // advertise both.
            if (ColorRGBReference.Empty == false)
            {
                device.Attributes.Add("colorModel", "rgb");
            }

            if (ColorTemperatureReference.Empty == false)
            {
                ColorTemperatureRange colorTemperatureRange = new ColorTemperatureRange(ColorTemperatureMin, ColorTemperatureMax);
                device.Attributes.Add("colorTemperatureRange", JToken.FromObject(colorTemperatureRange));
            }
        }

        public override void GetStates(JObject jStates)
        {
            if (!IsSet()) { return; }

            // Since IsSet guarantees at least one reference is bound, these two checks always
            // leave the mode pointing at a bound reference: RGB mode with no RGB reference becomes
            // temperature mode, and the second check then holds.
            if (IsRGBMode && ColorRGBReference.Empty) { IsRGBMode = false; }
            if (!IsRGBMode && ColorTemperatureReference.Empty) { IsRGBMode = true; }

            JToken color;
            if (IsRGBMode)
            {
                color = JToken.FromObject(JObjectConvert.GetJObject(ColorRGBReference.GetValue()));
            }
            else
            {
                // The temperature is unboxed to int and wrapped in a GoogleColor so both modes
                // produce the same color object shape.
                color = JToken.FromObject(JObjectConvert.GetJObject(new GoogleColor((int)ColorTemperatureReference.GetValue())));
            }

            AddState(jStates, "color", color);
        }

        public override bool IsSet()
        {
            if (ColorRGBReference.Empty && ColorTemperatureReference.Empty)
            {
                return false;
            }
            return true;
        }
        protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
        {
            if (command.Command == "action.devices.commands.ColorAbsolute")
            {
                var color = command.Params["color"].ToObject<JObject>();
                // A color may carry spectrumRGB, temperature, both or neither; each present key is
                // applied, RGB first, and a colour with neither changes nothing.
                if (color.ContainsKey("spectrumRGB"))
                {
                    var responseColor = new GoogleColor();
                    // The integer spectrum value is converted into a Color through GoogleColor
                    // before it is written.
                    responseColor.SpectrumRGB = (int)color["spectrumRGB"];

                    ColorRGBReference.SetReferenceValue(responseColor.GetColor());
                }

                if (color.ContainsKey("temperature"))
                {
                    ColorTemperatureReference.SetReferenceValue((int)color["temperature"]);
                }
            }
            // Any command yields SUCCESS; write results are not inspected.
            return ExecuteStateEnum.SUCCESS;
        }
        protected override List<string> SupportedCommands => new List<string>(1)
        {
            "action.devices.commands.ColorAbsolute"
        };
    }
}
