/*
 * Models the Matter Color Control cluster for one endpoint. Device reports enter through
 * SetAttributeCore, which converts each raw value, stores it in a mirrored property and, for
 * color-related ids, calls UpdateColorValue once at the end. UpdateColorValue rebuilds the
 * displayed Color from the active color mode and scales it by the sibling level control cluster's
 * current level. In the other direction, setters for Color, the two color-temperature views and
 * the hidden node functions turn user values into command objects passed to SendDeviceCommand,
 * most with the shared _transitionTime in tenths of a second. FeatureMap bits decide which values
 * and functions are offered. PropertiesSetterActionEnabled decides whether setters send commands
 * and raise notifications or only store.
 */
using BOSCommon;
using BOSCommon.Drawing;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Application.General;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models;
using RenriLia.Matter.Models.Bitmaps.ColorControl;
using RenriLia.Matter.Models.Commands.ColorControl;
using RenriLia.Matter.Models.Commands.ColorControl.Request;
using RenriLia.Matter.Models.Commands.LevelControl;
using RenriLia.Matter.Models.Enums;
using RenriLia.Matter.Models.Enums.ColorControl;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace RenriLia.Matter.Clusters.Application.Lighting
{
    /// <summary>
    /// Holds three kinds of state: attribute mirrors filled only from reports, user-facing derived
    /// values (Color, percent, kelvin) that send commands but wait for a report to change, and
    /// eight favourite colors restored from the host in OnInit.
    /// </summary>
    [Serializable]
    public class ColorControlCluster : ClusterBase
    {
        /// <summary>
        /// Takes the cluster's initial attribute list and hands it to ClusterBase along with the
        /// Color Control id and display name; the parameterless overload below leaves all of that
        /// to the base defaults.
        /// </summary>
        public ColorControlCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.ColorControl, "Color Control", attributeValueObjects)
        {
        }

        public ColorControlCluster()
            : base()
        {
        }

        /// <summary>
        /// Bit values follow the FeatureMap layout that SupportedFeatures casts from. For example,
        /// a FeatureMap of 0x19 (1 + 8 + 16) reads as HS | XY | CT, so hue/saturation, XY and
        /// temperature members appear but color loop and enhanced hue members stay filtered out.
        /// </summary>
        [Flags]
        private enum Features
        {
            [Description("Hue/Saturation")]
            HS = 1 << 0,        // Hue/Saturation
            [Description("Enhanced Hue")]
            EHUE = 1 << 1,      // Enhanced Hue
            [Description("Color loop")]
            CL = 1 << 2,        // Color loop
            [Description("XY")]
            XY = 1 << 3,        // XY
            [Description("Color temperature")]
            CT = 1 << 4,        // Color temperature
        }

        /// <summary>
        /// Recomputed on every read from the base FeatureMap. Bits the enum does not name are kept
        /// in the value but no HasFlag check below ever tests them.
        /// </summary>
        private Features SupportedFeatures => (Features)FeatureMap;

        /// <summary>
        /// Backs FavColor1 to FavColor8 by index 0 to 7. It starts with the defaults the
        /// FavouriteColors collection supplies, and OnInit overwrites those with saved values.
        /// </summary>
        private readonly FavouriteColors _favouriteColors = new();
        /// <summary>
        /// Holds the color shown to the user after level scaling. It is assigned only in
        /// SetBosColorValue, so the Color setter never writes it directly, and a requested color
        /// appears here only after the device reports the resulting attributes.
        /// </summary>
        private Color _color = new();

        /// <summary>
        /// Numeric attribute ids that SetAttributeCore casts incoming ids to.
        /// StartUpColorTemperatureKelvin also uses one to address a write. The gaps between values
        /// are intentional, so adding a member needs its exact id and a matching case in
        /// SetAttributeCore, or reports for it reach the throwing default branch.
        /// </summary>
        private enum AttributeId
        {
            CurrentHue = 0x0000,
            CurrentSaturation = 0x0001,
            RemainingTime = 0x0002,
            CurrentX = 0x0003,
            CurrentY = 0x0004,
            DriftCompensation = 0x0005,
            CompensationText = 0x0006,
            ColorTemperatureMireds = 0x0007,
            ColorMode = 0x0008,

            Options = 0x000F,

            EnhancedCurrentHue = 0x4000,
            EnhancedColorMode = 0x4001,
            ColorLoopActive = 0x4002,
            ColorLoopDirection = 0x4003,
            ColorLoopTime = 0x4004,
            ColorLoopStartEnhancedHue = 0x4005,
            ColorLoopStoredEnhancedHue = 0x4006,

            ColorCapabilities = 0x400A,
            ColorTempPhysicalMinMireds = 0x400B,
            ColorTempPhysicalMaxMireds = 0x400C,
            CoupleColorTempToLevelMinMireds = 0x400D,
            StartUpColorTemperatureMireds = 0x4010,
            /// <summary>
            /// Sits after the 0x40xx block in the listing, but enum order has no effect; dispatch
            /// uses only the value 0x0010.
            /// </summary>
            NumberOfPrimaries = 0x0010,

            Primary1X = 0x0011,
            Primary1Y = 0x0012,
            Primary1Intensity = 0x0013,
            Primary2X = 0x0015,
            Primary2Y = 0x0016,
            Primary2Intensity = 0x0017,
            Primary3X = 0x0019,
            Primary3Y = 0x001A,
            Primary3Intensity = 0x001B,
            Primary4X = 0x0020,
            Primary4Y = 0x0021,
            Primary4Intensity = 0x0022,
            Primary5X = 0x0024,
            Primary5Y = 0x0025,
            Primary5Intensity = 0x0026,
            Primary6X = 0x0028,
            Primary6Y = 0x0029,
            Primary6Intensity = 0x002A,

            WhitePointX = 0x0030,
            WhitePointY = 0x0031,
            ColorPointRX = 0x0032,
            ColorPointRY = 0x0033,
            ColorPointRIntensity = 0x0034,
            ColorPointGX = 0x0036,
            ColorPointGY = 0x0037,
            ColorPointGIntensity = 0x0038,
            ColorPointBX = 0x003A,
            ColorPointBY = 0x003B,
            ColorPointBIntensity = 0x003C
        }

        /// <summary>
        /// Runs the base creation first and then sets the default transition. Setting
        /// TransitionTime to 1 stores 10 in _transitionTime, so new instances send one-second
        /// transitions.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            TransitionTime = 1;
        }

        /// <summary>
        /// Restores each favourite slot from the host's saved values, using the slot's current
        /// color as the fallback when nothing is saved. Each value goes through the matching
        /// FavColorN setter, so the SetFavouriteColor rules apply: a silent store when setter
        /// actions are off, and a change notification to the host when they are on and the value
        /// differs.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            // Loops over the collection's own Count. Any index past 7 matches no case in the
            // switch and is skipped.
            for (int i = 0; i < _favouriteColors.Count; i++)
            {
                // Builds a 1-based key such as FavColor3 for index 2. It equals the property name,
                // which SetFavouriteColor also passes to the host.
                string propertyName = $"FavColor{i + 1}";

                Color defaultColor = _favouriteColors[i];
                // The host returns an object, and the direct cast assumes the stored entry is a
                // Color.
                Color colorValue = (Color)Host.GetSavedValue(propertyName, defaultColor);

                switch (i)
                {
                    case 0:
                        FavColor1 = colorValue;
                        break;
                    case 1:
                        FavColor2 = colorValue;
                        break;
                    case 2:
                        FavColor3 = colorValue;
                        break;
                    case 3:
                        FavColor4 = colorValue;
                        break;
                    case 4:
                        FavColor5 = colorValue;
                        break;
                    case 5:
                        FavColor6 = colorValue;
                        break;
                    case 6:
                        FavColor7 = colorValue;
                        break;
                    case 7:
                        FavColor8 = colorValue;
                        break;
                }
            }
        }

        /// <summary>
        /// Read-only revision number shown under Info; it is a constant and does not depend on what
        /// the device reports.
        /// </summary>
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", ReadOnly = true, Category = "Info")]
        public override ushort BOSSupportedClusterRevision => 8;

        /// <summary>
        /// Text form of SupportedFeatures produced by the GetFlagsDescriptionsString helper. It
        /// changes whenever FeatureMap changes, because SupportedFeatures is recomputed on each
        /// read.
        /// </summary>
        [NodeSetting(DisplayName = "Supported Features", Description = "Cluster features supported by the device", Category = "Info", ReadOnly = true)]
        public string FeaturesString => SupportedFeatures.GetFlagsDescriptionsString();

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        /// <summary>
        /// This and the following hidden flags exist as targets for FilterPropertyName on the
        /// values, settings and functions below. Each one only tests a single bit of
        /// SupportedFeatures.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsHueSaturation => SupportedFeatures.HasFlag(Features.HS);
        [NodeSetting(Hidden = true)]
        public bool SupportsEnhancedHue => SupportedFeatures.HasFlag(Features.EHUE);
        [NodeSetting(Hidden = true)]
        public bool SupportsColorLoop => SupportedFeatures.HasFlag(Features.CL);
        [NodeSetting(Hidden = true)]
        public bool SupportsXY => SupportedFeatures.HasFlag(Features.XY);
        [NodeSetting(Hidden = true)]
        public bool SupportsColorTemperature => SupportedFeatures.HasFlag(Features.CT);

        /// <summary>
        /// StopMoveStep is offered when at least one of HS, XY or CT is present. Color loop or
        /// enhanced hue alone does not enable it.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsStopMoveStep => SupportsHueSaturation || SupportsXY || SupportsColorTemperature;

        /// <summary>
        /// Gates Color and all eight favourites. A device that only has color temperature hides
        /// them, because none of those can be sent without HS or XY.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsHueSaturationOrXY => (SupportsHueSaturation || SupportsXY);

        ///<summary> LevelControl processor.</summary> 
        private LevelControlCluster? LevelControlCluster => MatterEndpoint.Clusters.OfType<LevelControlCluster>().FirstOrDefault();

        /// <summary>
        /// The getter returns the level-scaled _color. The setter sends a color command and may
        /// also move the level, but it leaves _color as it is until reports come back.
        /// </summary>
        [NodeValue(DisplayName = "Color", Description = "Current color of the device.", FilterPropertyName = nameof(SupportsHueSaturationOrXY), FilterPropertyValue = true)]
        public Color Color
        {
            get => _color;
            set
            {
                // An unchanged value, or a write while setter actions are off, sends nothing but
                // still raises the notification so bound views re-read _color.
                if (_color == value || !PropertiesSetterActionEnabled)
                {
                    OnPropertyChanged();
                    return;
                }

                // XY wins when the device supports both XY and HS. If it supports neither, no
                // color command is sent, although the level step below can still run.
                if (SupportsXY)
                    MoveToColor(value);
                else if (SupportsHueSaturation)
                    MoveToHueAndSaturation(value);

                // Update the dimming level also if it's changed
                int level = Math.Max(value.R, Math.Max(value.G, value.B)) * 100 / 255;
                // Both levels come from the brightest channel scaled to 0 to 100 with integer
                // division. For example, value (255,128,0) gives 100, and an old _color of
                // (127,64,0) gives 12700/255 = 49, so the level is set to 100. Because _color is
                // already dimmed, the old level reflects the dimmed color the user saw.
                int oldLevel = Math.Max(_color.R, Math.Max(_color.G, _color.B)) * 100 / 255;
                // Each read of LevelControlCluster searches the endpoint's cluster list again.
                // With no level control cluster on the endpoint, the level step is skipped.
                if (LevelControlCluster != null && level != oldLevel)
                    LevelControlCluster.Level = level;

                // Raised after the commands are sent. The value it reports is still the previous
                // _color until the device answers.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Slot 0. The literal property name passed to SetFavouriteColor must match the key OnInit
        /// reads, FavColor1, or restore and host notification would look under different names.
        /// </summary>
        [NodeValue(DisplayName = "Favourite Color 1", FilterPropertyName = nameof(SupportsHueSaturationOrXY), FilterPropertyValue = true)]
        public Color FavColor1
        {
            get => _favouriteColors[0];
            set => SetFavouriteColor(0, value, "FavColor1");
        }

        /// <summary>
        /// Slot 1; the same pattern repeats through FavColor8, each setter passing its own index
        /// and matching name.
        /// </summary>
        [NodeValue(DisplayName = "Favourite Color 2", FilterPropertyName = nameof(SupportsHueSaturationOrXY), FilterPropertyValue = true)]
        public Color FavColor2
        {
            get => _favouriteColors[1];
            set => SetFavouriteColor(1, value, "FavColor2");
        }

        [NodeValue(DisplayName = "Favourite Color 3", FilterPropertyName = nameof(SupportsHueSaturationOrXY), FilterPropertyValue = true)]
        public Color FavColor3
        {
            get => _favouriteColors[2];
            set => SetFavouriteColor(2, value, "FavColor3");
        }

        [NodeValue(DisplayName = "Favourite Color 4", FilterPropertyName = nameof(SupportsHueSaturationOrXY), FilterPropertyValue = true)]
        public Color FavColor4
        {
            get => _favouriteColors[3];
            set => SetFavouriteColor(3, value, "FavColor4");
        }

        [NodeValue(DisplayName = "Favourite Color 5", FilterPropertyName = nameof(SupportsHueSaturationOrXY), FilterPropertyValue = true)]
        public Color FavColor5
        {
            get => _favouriteColors[4];
            set => SetFavouriteColor(4, value, "FavColor5");
        }

        [NodeValue(DisplayName = "Favourite Color 6", FilterPropertyName = nameof(SupportsHueSaturationOrXY), FilterPropertyValue = true)]
        public Color FavColor6
        {
            get => _favouriteColors[5];
            set => SetFavouriteColor(5, value, "FavColor6");
        }

        [NodeValue(DisplayName = "Favourite Color 7", FilterPropertyName = nameof(SupportsHueSaturationOrXY), FilterPropertyValue = true)]
        public Color FavColor7
        {
            get => _favouriteColors[6];
            set => SetFavouriteColor(6, value, "FavColor7");
        }

        /// <summary>
        /// Slot 7 is the last slot with a property. SaveColorFavourite and OnInit both stop mapping
        /// at index 7.
        /// </summary>
        [NodeValue(DisplayName = "Favourite Color 8", FilterPropertyName = nameof(SupportsHueSaturationOrXY), FilterPropertyValue = true)]
        public Color FavColor8
        {
            get => _favouriteColors[7];
            set => SetFavouriteColor(7, value, "FavColor8");
        }

        /// <summary>
        /// While setter actions are off, the value is stored without any equality check or
        /// notification. While they are on, an equal value is ignored; a new value is stored and
        /// then reported to the host.
        /// </summary>
        private void SetFavouriteColor(int index, Color newValue, string propertyName)
        {
            if (!PropertiesSetterActionEnabled)
            {
                _favouriteColors[index] = newValue;
                return;
            }
            else if (newValue.Equals(_favouriteColors[index]))
            {
                return;
            }

            _favouriteColors[index] = newValue;

            // Informs the host's value entry for this property of the new object. Both
            // null-conditionals let the call do nothing when there is no host or no entry under
            // that name.
            Host?.GetValueData(propertyName)?.ObjectValueChanged(newValue);
            // Forces a change notification under the property name, even when the previous step
            // found no value entry.
            Host?.ForcePropertyChange(propertyName);
        }

        /// <summary>
        /// Returns a new list each call in slot order 1 to 8. Adding or removing items in it does
        /// not change the slots.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public List<Color> GetColorFavourites()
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
        /// Builds a color from separate ARGB bytes, so callers that cannot pass a Color can still
        /// fill a slot. The assignment goes through the FavColorN setter, so the SetFavouriteColor
        /// rules apply.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void SaveColorFavourite(byte a, byte r, byte g, byte b, int index)
        {
            // Out-of-range indexes are ignored without error. For example, with 8 entries, index 8
            // or -1 returns at once.
            if (index < 0 || index >= _favouriteColors.Count) { return; }

            Color newColor = Color.FromArgb(a, r, g, b);

            switch (index)
            {
                case 0: FavColor1 = newColor; break;
                case 1: FavColor2 = newColor; break;
                case 2: FavColor3 = newColor; break;
                case 3: FavColor4 = newColor; break;
                case 4: FavColor5 = newColor; break;
                case 5: FavColor6 = newColor; break;
                case 6: FavColor7 = newColor; break;
                case 7: FavColor8 = newColor; break;
                // Reached only when Count is larger than 8 and the index is 8 or above; nothing is
                // stored then.
                default: break;
            }
        }

        /// <summary>
        /// Stored in tenths of a second, the unit that command objects receive directly. The public
        /// property shows and takes whole seconds.
        /// </summary>
        private ushort _transitionTime;
        /// <summary>
        /// Color Transition Time in seconds.
        /// </summary> 
        [NodeSetting(DisplayName = "Color Transition Time", Description = "Color Transition Time in seconds.", Category = "User Settings")]
        public ushort TransitionTime
        {
            // Integer division drops partial seconds. For example, 25 stored tenths read back as
            // 2.
            get => (ushort)(_transitionTime / 10);
            set
            {
                // Multiplies by ten before the ushort cast. In an unchecked context, 7000 seconds
                // becomes 70000, which wraps to 4464 tenths and reads back as 446.
                _transitionTime = (ushort)(value * 10);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set only from reports. UpdateColorValue treats it as a 0 to 254 hue scale: 127 becomes
        /// 127 * 360 / 254 = 180 degrees.
        /// </summary>
        private byte _currentHue;
        /// <summary>
        /// Indicates hue of the current light.
        /// </summary>  
        [NodeSetting(DisplayName = "Current Hue", ReadOnly = true, Hidden = true, FilterPropertyName = nameof(SupportsHueSaturation), FilterPropertyValue = true)]
        public byte CurrentHue
        {
            get => _currentHue;
            set
            {
                _currentHue = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set only from reports. UpdateColorValue divides it by 254, so 254 means full saturation
        /// and 127 means 0.5.
        /// </summary>
        private byte _currentSaturation;
        /// <summary>
        /// Indicates saturation of the light.
        /// </summary>  
        [NodeSetting(DisplayName = "Current Saturation", ReadOnly = true, Hidden = true, FilterPropertyName = nameof(SupportsHueSaturation), FilterPropertyValue = true)]
        public byte CurrentSaturation
        {
            get => _currentSaturation;
            set
            {
                _currentSaturation = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Stored and shown only; nothing in this class reads it back.
        /// </summary>
        private ushort _remainingTime;
        /// <summary>
        /// Represents the remaining time in 1/10ths of a second until the attribute field reaches is target value. 
        /// </summary>  
        [NodeSetting(DisplayName = "Remaining Time", ReadOnly = true, Hidden = true)]
        public ushort RemainingTime
        {
            get => _remainingTime;
            set
            {
                _remainingTime = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// UpdateColorValue divides it by 65536 to get CIE x. For example, 20480 gives 0.3125.
        /// </summary>
        private ushort _currentX;
        /// <summary>
        /// Current x value of the color on CIE 1931 scale (0..65279).
        /// </summary> 
        [NodeSetting(DisplayName = "Current X", ReadOnly = true, Hidden = true, FilterPropertyName = nameof(SupportsXY), FilterPropertyValue = true)]
        public ushort CurrentX
        {
            get => _currentX;
            set
            {
                _currentX = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Paired with CurrentX; 21561 becomes 21561 / 65536, about 0.329, as CIE y.
        /// </summary>
        private ushort _currentY;
        /// <summary>
        /// Current y value of the color on CIE 1931 scale (0..65279).
        /// </summary> 
        [NodeSetting(DisplayName = "Current Y", ReadOnly = true, Hidden = true, FilterPropertyName = nameof(SupportsXY), FilterPropertyValue = true)]
        public ushort CurrentY
        {
            get => _currentY;
            set
            {
                _currentY = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Mirrors the drift compensation attribute as an enum cast from the reported byte. A
        /// number the enum does not name is still stored as is.
        /// </summary>
        private DriftCompensationEnum _driftCompensationEnum;
        /// <summary>
        /// Color drift compensation state and range of compensation routine.
        /// </summary>
        /// <remarks> None = No automatic compensation</remarks>
        /// <remarks> Other = Automatic compensation within a range defined by the server </remarks>
        /// <remarks> XyAll = Full XYMode mired/uv automatic compensation routine </remarks>
        /// <remarks> XyPartial = Partial XYMode mired/uv automatic compensation routine </remarks>
        [NodeSetting(DisplayName = "Drift Compensation", ReadOnly = true, Hidden = true)]
        public DriftCompensationEnum DriftCompensationEnum
        {
            get => _driftCompensationEnum;
            set
            {
                _driftCompensationEnum = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Starts empty. SetAttributeCore also turns a null report into an empty string, so this
        /// never holds null through that path.
        /// </summary>
        private string _compensationText = string.Empty;
        /// <summary>
        /// Textual port of color drift compensation routine.
        /// </summary>
        /// <remarks> The string is the same encoding as MaxLengthString.</remarks>
        [NodeSetting(DisplayName = "Compensation Text", ReadOnly = true, Hidden = true)]
        public string CompensationText
        {
            get => _compensationText;
            set
            {
                _compensationText = value;
                OnPropertyChanged();
            }
        }

        ///<summary> Color temperature percentage. </summary>
        [NodeValue(DisplayName = "Color Temperature Percent",
            Description = "Color Temperature in percentage, based on micro reciprocal degrees, not kelvin value.",
            FilterPropertyName = nameof(SupportsColorTemperature),
            FilterPropertyValue = true,
            Template = "Color Temperature Setpoint [%]")]
        public ushort ColorTemperaturePercent
        {
            // Reports 0 until the first mireds report arrives. Otherwise it maps the mireds value
            // from the physical min..max range with the output range given as 100 then 0, so the
            // scale runs opposite to mireds: a lower mireds value gives a higher percentage.
            get => _colorTemperatureMireds != null
                ? (ushort)TypeHelper.MapRange((int)_colorTemperatureMireds, ColorTempPhysicalMinMireds, ColorTempPhysicalMaxMireds, 100, 0)
                : (ushort)0;
            set
            {
                // Clamps first, so the mapping only sees 0 to 100. The mapping then reverses the
                // getter's: 0 maps to the physical max mireds and 100 to the physical min.
                value = Math.Clamp(value, (ushort)0, (ushort)100);
                ushort colorTemperatureValue = (ushort)TypeHelper.MapRange(value, 0, 100, ColorTempPhysicalMaxMireds, ColorTempPhysicalMinMireds);
                MoveToColorTemperature(colorTemperatureValue);
                // Nothing is stored here, so a read right after the notification still returns the
                // percentage for the old mireds value. It updates when the ColorTemperatureMireds
                // report arrives.
                OnPropertyChanged();
            }
        }

        ///<summary> Color temperature in kelvin. </summary>
        [NodeValue(DisplayName = "Color Temperature Kelvin",
            Description = "Color Temperature in kelvin.",
            FilterPropertyName = nameof(SupportsColorTemperature),
            FilterPropertyValue = true,
            Template = "Color Temperature Setpoint [K]")]
        public ushort ColorTemperatureKelvin
        {
            // Kelvin is the reciprocal of mireds times one million. For example, 250 mireds reads
            // as 4000 K, and 370 mireds as 2702 K after truncation.
            get => _colorTemperatureMireds != null
                ? (ushort)(1000000.0 / _colorTemperatureMireds.Value)
                : (ushort)0;
            set
            {
                // Clamps to the physical limits derived from the mireds range. For example, with
                // min 153 and max 500 mireds the limits are 2000 K and 6535 K, so 7000 K is
                // clamped to 6535 K and sent as 153 mireds.
                value = Math.Clamp(value, ColorTempPhysicalMinKelvin, ColorTempPhysicalMaxKelvin);
                ushort colorTemperatureValue = (ushort)(1000000.0 / value);
                MoveToColorTemperature(colorTemperatureValue);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Null until the first ColorTemperatureMireds report. Both temperature getters read 0
        /// then, and UpdateColorValue skips the temperature case.
        /// </summary>
        private ushort? _colorTemperatureMireds;

        /// <summary>
        /// SetAttributeCore changes Mode on this object in place, so the ColorMode setter and its
        /// notification do not run on reports. UpdateColorValue reads Mode only when the device
        /// lacks enhanced hue.
        /// </summary>
        private BOSEnum _colorMode = new(typeof(ColorModeEnum));
        /// <summary>
        /// Current color mode of the device.
        /// </summary>
        [NodeSetting(DisplayName = "Color Mode", ReadOnly = true, Hidden = true)]
        public BOSEnum ColorMode
        {
            get => _colorMode;
            set
            {
                _colorMode = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Mirrors the reported options byte. The commands in this class pass literal option
        /// values, not this stored one.
        /// </summary>
        private OptionsBitmap _options;
        /// <summary>
        /// Allowing the ExecuteIfOff option to be set on color commands.
        /// </summary>
        [NodeSetting(DisplayName = "Options", ReadOnly = true, Hidden = true)]
        public OptionsBitmap Options
        {
            get => _options;
            set
            {
                _options = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// UpdateColorValue treats it as a 0 to 65534 hue scale: 16383 is about 90 degrees.
        /// </summary>
        private ushort _enhancedCurrentHue;
        /// <summary>
        /// Contains the non equidistant steps in the standard CIE 1931 Color Space. See [CIE1931] for more details.
        /// </summary>
        [NodeSetting(DisplayName = "Enhanced Current Hue", ReadOnly = true, Hidden = true, FilterPropertyName = nameof(SupportsEnhancedHue), FilterPropertyValue = true)]
        public ushort EnhancedCurrentHue
        {
            get => _enhancedCurrentHue;
            set
            {
                _enhancedCurrentHue = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// When the device supports enhanced hue, this mode rather than ColorMode chooses the
        /// conversion in UpdateColorValue. Reports change its Mode in place, as with ColorMode.
        /// </summary>
        private BOSEnum _enhancedColorMode = new(typeof(EnhancedColorModeEnum));
        /// <summary>
        /// Specifies the current mode of the EnhancedCurrentHue and CurrentSaturation or CurrentX and
        /// CurrentY attributes.
        /// </summary>
        [NodeSetting(DisplayName = "Enhanced Color Mode", ReadOnly = true, Hidden = true)]
        public BOSEnum EnhancedColorMode
        {
            get => _enhancedColorMode;
            set
            {
                _enhancedColorMode = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// This and the color loop fields below only mirror reports for display. Nothing in this
        /// class reads them; ColorLoopSet sends its own arguments instead.
        /// </summary>
        private byte _colorLoopActive;
        /// <summary>
        /// Specifies the current active status of the color loop. 0x00 = color loop not active, 0x01 = color loop
        /// active.
        /// </summary>
        [NodeSetting(DisplayName = "Color Loop Active", ReadOnly = true, Hidden = true, FilterPropertyName = nameof(SupportsColorLoop), FilterPropertyValue = true)]
        public byte ColorLoopActive
        {
            get => _colorLoopActive;
            set
            {
                _colorLoopActive = value;
                OnPropertyChanged();
            }
        }

        private byte _colorLoopDirection;
        /// <summary>
        /// Specifies the current direction of the color loop. 0x00 = Decrement EnhancedCurrentHue when color loop is
        /// active, 0x01 = Increment EnhancedCurrentHue when color loop is active.
        /// </summary>
        [NodeSetting(DisplayName = "Color Loop Direction", ReadOnly = true, Hidden = true, FilterPropertyName = nameof(SupportsColorLoop), FilterPropertyValue = true)]
        public byte ColorLoopDirection
        {
            get => _colorLoopDirection;
            set
            {
                _colorLoopDirection = value;
                OnPropertyChanged();
            }
        }

        private ushort _colorLoopTime;
        /// <summary>
        /// Specifies the number of seconds it should take to rotate the Enhanced Current Hue the entire 360 degrees.
        /// The default value is 0x0019, giving a loop time of 25 seconds.
        /// </summary>
        [NodeSetting(DisplayName = "Color Loop Time", ReadOnly = true, Hidden = true, FilterPropertyName = nameof(SupportsColorLoop), FilterPropertyValue = true)]
        public ushort ColorLoopTime
        {
            get => _colorLoopTime;
            set
            {
                _colorLoopTime = value;
                OnPropertyChanged();
            }
        }

        private ushort _colorLoopStartEnhancedHue;
        /// <summary>
        /// Specifies the value that the Enhanced Current Hue attribute should be set to when a color loop is activated.
        /// </summary>
        [NodeSetting(DisplayName = "Color Loop Start Enhanced Hue", ReadOnly = true, Hidden = true, FilterPropertyName = nameof(SupportsColorLoop), FilterPropertyValue = true)]
        public ushort ColorLoopStartEnhancedHue
        {
            get => _colorLoopStartEnhancedHue;
            set
            {
                _colorLoopStartEnhancedHue = value;
                OnPropertyChanged();
            }
        }

        private ushort _colorLoopStoredEnhancedHue;
        /// <summary>
        /// Specifies the Enhanced Current Hue attribute value prior to the start of color loop mode. If the
        /// ColorLoopActive attribute reverts to its inactive value (0x00), the EnhancedCurrentHue attribute will be
        /// restored to this value.
        /// </summary>
        [NodeSetting(DisplayName = "Color Loop Stored Enhanced Huq", ReadOnly = true, Hidden = true, FilterPropertyName = nameof(SupportsColorLoop), FilterPropertyValue = true)]
        public ushort ColorLoopStoredEnhancedHue
        {
            get => _colorLoopStoredEnhancedHue;
            set
            {
                _colorLoopStoredEnhancedHue = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The setter also raises a change for ColorCapabilitiesText, because that text is computed
        /// from this bitmap on each read.
        /// </summary>
        private ColorCapabilitiesBitmap _colorCapabilitiesBitmap;
        /// <summary>
        /// Indicates the color capabilities of the device.
        /// </summary>
        [NodeSetting(DisplayName = "Color Capabilities", ReadOnly = true, Hidden = true)]
        public ColorCapabilitiesBitmap ColorCapabilitiesBitmap
        {
            get => _colorCapabilitiesBitmap;
            set
            {
                _colorCapabilitiesBitmap = value;
                OnPropertyChanged(nameof(ColorCapabilitiesText));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Visible counterpart of the hidden bitmap, built on every read, so it stays current with
        /// each report.
        /// </summary>
        [NodeSetting(DisplayName = "Color Capabilities", ReadOnly = true)]
        public string ColorCapabilitiesText => ColorCapabilitiesBitmap.GetFlagsDescriptionsString();

        ///<summary> Color temperature in Kelvin. </summary>
        /// <remarks> Mireds shown in ColorTemperatureKelvin is ColorTempPhysicalMaxKelvin 
        /// and ColorTempPhysicalMinKelvin is ColorTempPhysicalMaxMireds,
        /// bacause kelvin is not linear, so this is the way to convert it! </remarks>
        [NodeSetting(DisplayName = "Color Temperature Min Kelvin", ReadOnly = true, FilterPropertyName = nameof(SupportsColorTemperature), FilterPropertyValue = true)]
        public ushort ColorTempPhysicalMinKelvin => (ushort)(1000000.0 / ColorTempPhysicalMaxMireds);

        ///<summary> Color temperature in Kelvin. </summary>
        [NodeSetting(DisplayName = "Color Temperature Max Kelvin", ReadOnly = true, FilterPropertyName = nameof(SupportsColorTemperature), FilterPropertyValue = true)]
        public ushort ColorTempPhysicalMaxKelvin => (ushort)(1000000.0 / ColorTempPhysicalMinMireds);

        /// <summary>
        /// The setter notifies ColorTemperaturePercent and ColorTempPhysicalMaxKelvin as well,
        /// because both are computed from this bound. It is also the denominator of the max kelvin,
        /// so 153 gives 6535 K.
        /// </summary>
        private ushort _colorTempPhysicalMinMireds;
        /// <summary>
        /// This attribute indicates that minimum color temperature that can be physically represented by a specific hardware
        /// implementation. This is the maximum value that can ever be read from the colorTemperatureMireds attribute, and
        /// represents the color temperature of a physical LED or lamp.
        /// Note that this is different to ColorTemperatureMinimumMireds from the Color Temperature Configuration
        /// attribute set. This physical range is broader than the range supported by the Color Temperature feature and allows for
        /// quick correction if the value set in ColorTemperatureMinimumMireds is incorrect.
        /// </summary>
        [NodeSetting(DisplayName = "Color Temp Physical Min Mireds", ReadOnly = true, Hidden = true, FilterPropertyName = nameof(SupportsColorTemperature), FilterPropertyValue = true)]
        public ushort ColorTempPhysicalMinMireds
        {
            get => _colorTempPhysicalMinMireds;
            set
            {
                _colorTempPhysicalMinMireds = value;
                OnPropertyChanged(nameof(ColorTemperaturePercent));
                OnPropertyChanged(nameof(ColorTempPhysicalMaxKelvin));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Notifies the percentage and the min kelvin, which is computed as one million divided by
        /// this value. For example, 500 gives 2000 K.
        /// </summary>
        private ushort _colorTempPhysicalMaxMireds;
        /// <summary>
        /// This attribute indicates the maximum color temperature that can be physically represented by a specific hardware
        /// implementation. This is the minimum value that can ever be read from the colorTemperatureMireds attribute, and
        /// represents the color temperature of a physical LED or lamp.
        /// Note that this is different to ColorTemperatureMaximumMireds from the Color Temperature Configuration
        /// attribute set.This physical range is broader than the range supported by the Color Temperature feature and allows for
        /// quick correction if the value set in ColorTemperatureMinimumMireds is incorrect.
        /// </summary>
        [NodeSetting(DisplayName = "Color Temp Physical Max Mireds", ReadOnly = true, Hidden = true, FilterPropertyName = nameof(SupportsColorTemperature), FilterPropertyValue = true)]
        public ushort ColorTempPhysicalMaxMireds
        {
            get => _colorTempPhysicalMaxMireds;
            set
            {
                _colorTempPhysicalMaxMireds = value;
                OnPropertyChanged(nameof(ColorTemperaturePercent));
                OnPropertyChanged(nameof(ColorTempPhysicalMinKelvin));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Mirrored for display only; no level coupling is computed in this class.
        /// </summary>
        private ushort _coupleColorTempToLevelMinMireds;
        /// <summary>
        /// This attribute defines the colour temperature that will magically get coupled with the current level, 
        /// e.g. if light is dimmed, the colour temperature will be adjusted accordingly, down to the color temperature 
        /// defined here as ‘minimum’.
        /// </summary>
        [NodeSetting(DisplayName = "Couple Color Temp To Level Min Mireds", ReadOnly = true, Hidden = true, FilterPropertyName = nameof(SupportsColorTemperature), FilterPropertyValue = true)]
        public ushort CoupleColorTempToLevelMinMireds
        {
            get => _coupleColorTempToLevelMinMireds;
            set
            {
                _coupleColorTempToLevelMinMireds = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// Nullable because the device may report null. The kelvin view treats null and 0 alike and
        /// shows 0.
        /// </summary>
        private ushort? _startUpColorTemperatureMireds;
        /// <summary>
        /// This attribute defines the desired startup color temperature value the device SHALL assume upon receiving
        /// power if its StartUpCurrentLevel attribute is set to 0xff. See StartUpCurrentLevel for more details. This attribute
        /// SHALL be implemented if the ColorTemperatureMireds attribute is implemented.
        /// </summary>
        [NodeSetting(DisplayName = "Start Up Color Temperature Mireds", ReadOnly = true, Hidden = true, FilterPropertyName = nameof(SupportsColorTemperature), FilterPropertyValue = true)]
        public ushort? StartUpColorTemperatureMireds
        {
            get => _startUpColorTemperatureMireds;
            set
            {
                _startUpColorTemperatureMireds = value;
                OnPropertyChanged(nameof(StartUpColorTemperatureKelvin));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Read path: a value above 0 is inverted, for example 370 mireds shows as 2702 K; null or
        /// 0 shows 0, because the lifted comparison with null is false.
        /// </summary>
        [NodeSetting(DisplayName = "Start Up Color Temperature Kelvin", Description = "Color temperature the light returns to after it loses power, 0 keeps whatever it had before.", Category = "User Settings", FilterPropertyName = nameof(SupportsColorTemperature), FilterPropertyValue = true)]
        public ushort StartUpColorTemperatureKelvin
        {
            get => StartUpColorTemperatureMireds > 0
                ? (ushort)(1000000.0 / StartUpColorTemperatureMireds)
                : (ushort)0;
            // Write path: the value is written straight to the device attribute and the local
            // mireds field is left as it is. The field changes only when SetAttributeCore receives
            // the StartUpColorTemperatureMireds report.
            set
            {
                // Kelvin is turned back into mireds with the same reciprocal, and 0 becomes a null
                // write. For example, 2700 K becomes 370 mireds.
                WriteAttribute(
                                (uint)AttributeId.StartUpColorTemperatureMireds,
                                value > 0
                                    ? (ushort)(1000000.0 / value)
                                    : null
                            );
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Nullable because reports may carry null; SetAttributeCore keeps null rather than turning
        /// it into 0.
        /// </summary>
        private byte? _numberOfPrimaries;
        /// <summary>
        /// Indicates the number of color primaries implemented on this device.
        /// </summary>
        [NodeSetting(DisplayName = "Number of Primaries", ReadOnly = true, Hidden = true)]
        public byte? NumberOfPrimaries
        {
            get => _numberOfPrimaries;
            set
            {
                _numberOfPrimaries = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// This and the other primary, white point and color point coordinates are display-only
        /// mirrors on the same 16-bit x/y scale as CurrentX and CurrentY.
        /// </summary>
        private ushort _primary1X;
        /// <summary>
        /// The CurrentX attribute value for color primary 1 of this device.
        /// </summary>
        [NodeSetting(DisplayName = "Primary 1 X", ReadOnly = true, Hidden = true)]
        public ushort Primary1X
        {
            get => _primary1X;
            set
            {
                _primary1X = value;
                OnPropertyChanged();
            }
        }

        private ushort _primary1Y;
        /// <summary>
        /// The CurrentY attribute value for color primary 1 of this device.
        /// </summary>
        [NodeSetting(DisplayName = "Primary 1 Y", ReadOnly = true, Hidden = true)]
        public ushort Primary1Y
        {
            get => _primary1Y;
            set
            {
                _primary1Y = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Intensities are nullable like NumberOfPrimaries, so a null report is kept as null
        /// instead of 0.
        /// </summary>
        private byte? _primary1Intensity;
        /// <summary>
        /// A relative measure of the contribution of this color primary to the total light output of the device.
        /// </summary>
        [NodeSetting(DisplayName = "Primary 1 Intensity", ReadOnly = true, Hidden = true)]
        public byte? Primary1Intensity
        {
            get => _primary1Intensity;
            set
            {
                _primary1Intensity = value;
                OnPropertyChanged();
            }
        }

        private ushort _primary2X;
        /// <summary>
        /// The CurrentX attribute value for color primary 2 of this device.
        /// </summary>
        [NodeSetting(DisplayName = "Primary 2 X", ReadOnly = true, Hidden = true)]
        public ushort Primary2X
        {
            get => _primary2X;
            set
            {
                _primary2X = value;
                OnPropertyChanged();
            }
        }

        private ushort _primary2Y;
        /// <summary>
        /// The CurrentY attribute value for color primary 2 of this device.
        /// </summary>
        [NodeSetting(DisplayName = "Primary 2 Y", ReadOnly = true, Hidden = true)]
        public ushort Primary2Y
        {
            get => _primary2Y;
            set
            {
                _primary2Y = value;
                OnPropertyChanged();
            }
        }

        private byte? _primary2Intensity;
        /// <summary>
        /// A relative measure of the contribution of this color primary to the total light output of the device.
        /// </summary>
        [NodeSetting(DisplayName = "Primary 2 Intensity", ReadOnly = true, Hidden = true)]
        public byte? Primary2Intensity
        {
            get => _primary2Intensity;
            set
            {
                _primary2Intensity = value;
                OnPropertyChanged();
            }
        }

        private ushort _primary3X;
        /// <summary>
        /// The CurrentX attribute value for color primary 3 of this device.
        /// </summary>
        [NodeSetting(DisplayName = "Primary 3 X", ReadOnly = true, Hidden = true)]
        public ushort Primary3X
        {
            get => _primary3X;
            set
            {
                _primary3X = value;
                OnPropertyChanged();
            }
        }

        private ushort _primary3Y;
        /// <summary>
        /// The CurrentY attribute value for color primary 3 of this device.
        /// </summary>
        [NodeSetting(DisplayName = "Primary 3 Y", ReadOnly = true, Hidden = true)]
        public ushort Primary3Y
        {
            get => _primary3Y;
            set
            {
                _primary3Y = value;
                OnPropertyChanged();
            }
        }

        private byte? _primary3Intensity;
        /// <summary>
        /// A relative measure of the contribution of this color primary to the total light output of the device.
        /// </summary>
        [NodeSetting(DisplayName = "Primary 3 Intensity", ReadOnly = true, Hidden = true)]
        public byte? Primary3Intensity
        {
            get => _primary3Intensity;
            set
            {
                _primary3Intensity = value;
                OnPropertyChanged();
            }
        }

        private ushort _primary4X;
        /// <summary>
        /// The CurrentX attribute value for color primary 4 of this device.
        /// </summary>
        [NodeSetting(DisplayName = "Primary 4 X", ReadOnly = true, Hidden = true)]
        public ushort Primary4X
        {
            get => _primary4X;
            set
            {
                _primary4X = value;
                OnPropertyChanged();
            }
        }

        private ushort _primary4Y;
        /// <summary>
        /// The CurrentY attribute value for color primary 4 of this device.
        /// </summary>
        [NodeSetting(DisplayName = "Primary 4 Y", ReadOnly = true, Hidden = true)]
        public ushort Primary4Y
        {
            get => _primary4Y;
            set
            {
                _primary4Y = value;
                OnPropertyChanged();
            }
        }

        private byte? _primary4Intensity;
        /// <summary>
        /// A relative measure of the contribution of this color primary to the total light output of the device.
        /// </summary>
        [NodeSetting(DisplayName = "Primary 4 Intensity", ReadOnly = true, Hidden = true)]
        public byte? Primary4Intensity
        {
            get => _primary4Intensity;
            set
            {
                _primary4Intensity = value;
                OnPropertyChanged();
            }
        }

        private ushort _primary5X;
        /// <summary>
        /// The CurrentX attribute value for color primary 5 of this device.
        /// </summary>
        [NodeSetting(DisplayName = "Primary 5 X", ReadOnly = true, Hidden = true)]
        public ushort Primary5X
        {
            get => _primary5X;
            set
            {
                _primary5X = value;
                OnPropertyChanged();
            }
        }

        private ushort _primary5Y;
        /// <summary>
        /// The CurrentY attribute value for color primary 5 of this device.
        /// </summary>
        [NodeSetting(DisplayName = "Primary 5 Y", ReadOnly = true, Hidden = true)]
        public ushort Primary5Y
        {
            get => _primary5Y;
            set
            {
                _primary5Y = value;
                OnPropertyChanged();
            }
        }

        private byte? _primary5Intensity;
        /// <summary>
        /// A relative measure of the contribution of this color primary to the total light output of the device.
        /// </summary>
        [NodeSetting(DisplayName = "Primary 5 Intensity", ReadOnly = true, Hidden = true)]
        public byte? Primary5Intensity
        {
            get => _primary5Intensity;
            set
            {
                _primary5Intensity = value;
                OnPropertyChanged();
            }
        }

        private ushort _primary6X;
        /// <summary>
        /// The CurrentX attribute value for color primary 6 of this device.
        /// </summary>
        [NodeSetting(DisplayName = "Primary 6 X", ReadOnly = true, Hidden = true)]
        public ushort Primary6X
        {
            get => _primary6X;
            set
            {
                _primary6X = value;
                OnPropertyChanged();
            }
        }

        private ushort _primary6Y;
        /// <summary>
        /// The CurrentY attribute value for color primary 6 of this device.
        /// </summary>
        [NodeSetting(DisplayName = "Primary 6 Y", ReadOnly = true, Hidden = true)]
        public ushort Primary6Y
        {
            get => _primary6Y;
            set
            {
                _primary6Y = value;
                OnPropertyChanged();
            }
        }

        private byte? _primary6Intensity;
        /// <summary>
        /// A relative measure of the contribution of this color primary to the total light output of the device.
        /// </summary>
        [NodeSetting(DisplayName = "Primary 6 Intensity", ReadOnly = true, Hidden = true)]
        public byte? Primary6Intensity
        {
            get => _primary6Intensity;
            set
            {
                _primary6Intensity = value;
                OnPropertyChanged();
            }
        }

        private ushort _whitePointX;
        /// <summary>
        /// The CurrentX attribute value for the white point of this device.
        /// </summary>
        [NodeSetting(DisplayName = "White Point X", ReadOnly = true, Hidden = true)]
        public ushort WhitePointX
        {
            get => _whitePointX;
            set
            {
                _whitePointX = value;
                OnPropertyChanged();
            }
        }

        private ushort _whitePointY;
        /// <summary>
        /// The CurrentY attribute value for the white point of this device.
        /// </summary>
        [NodeSetting(DisplayName = "White Point Y", ReadOnly = true, Hidden = true)]
        public ushort WhitePointY
        {
            get => _whitePointY;
            set
            {
                _whitePointY = value;
                OnPropertyChanged();
            }
        }

        private ushort _colorPointRX;
        /// <summary>
        /// The CurrentX attribute value for the red point of this device.
        /// </summary>
        [NodeSetting(DisplayName = "Color Point R X", ReadOnly = true, Hidden = true)]
        public ushort ColorPointRX
        {
            get => _colorPointRX;
            set
            {
                _colorPointRX = value;
                OnPropertyChanged();
            }
        }

        private ushort _colorPointRY;
        /// <summary>
        /// The CurrentY attribute value for the red point of this device.
        /// </summary>
        [NodeSetting(DisplayName = "Color Point R Y", ReadOnly = true, Hidden = true)]
        public ushort ColorPointRY
        {
            get => _colorPointRY;
            set
            {
                _colorPointRY = value;
                OnPropertyChanged();
            }
        }

        private byte? _colorPointRIntensity;
        /// <summary>
        /// A relative measure of the contribution of the red point to the total light output of the device.
        /// </summary>
        [NodeSetting(DisplayName = "Color Point R Intensity", ReadOnly = true, Hidden = true)]
        public byte? ColorPointRIntensity
        {
            get => _colorPointRIntensity;
            set
            {
                _colorPointRIntensity = value;
                OnPropertyChanged();
            }
        }

        private ushort _colorPointGX;
        /// <summary>
        /// The CurrentX attribute value for the green point of this device.
        /// </summary>
        [NodeSetting(DisplayName = "Color Point G X", ReadOnly = true, Hidden = true)]
        public ushort ColorPointGX
        {
            get => _colorPointGX;
            set
            {
                _colorPointGX = value;
                OnPropertyChanged();
            }
        }

        private ushort _colorPointGY;
        /// <summary>
        /// The CurrentY attribute value for the green point of this device.
        /// </summary>
        [NodeSetting(DisplayName = "Color Point G Y", ReadOnly = true, Hidden = true)]
        public ushort ColorPointGY
        {
            get => _colorPointGY;
            set
            {
                _colorPointGY = value;
                OnPropertyChanged();
            }
        }

        private byte? _colorPointGIntensity;
        /// <summary>
        /// A relative measure of the contribution of the green point to the total light output of the device.
        /// </summary>
        [NodeSetting(DisplayName = "Color Point G Intensity", ReadOnly = true, Hidden = true)]
        public byte? ColorPointGIntensity
        {
            get => _colorPointGIntensity;
            set
            {
                _colorPointGIntensity = value;
                OnPropertyChanged();
            }
        }

        private ushort _colorPointBX;
        /// <summary>
        /// The CurrentX attribute value for the blue point of this device.
        /// </summary>
        [NodeSetting(DisplayName = "Color Point B X", ReadOnly = true, Hidden = true)]
        public ushort ColorPointBX
        {
            get => _colorPointBX;
            set
            {
                _colorPointBX = value;
                OnPropertyChanged();
            }
        }

        private ushort _colorPointBY;
        /// <summary>
        /// The CurrentY attribute value for the blue point of this device.
        /// </summary>
        [NodeSetting(DisplayName = "Color Point B Y", ReadOnly = true, Hidden = true)]
        public ushort ColorPointBY
        {
            get => _colorPointBY;
            set
            {
                _colorPointBY = value;
                OnPropertyChanged();
            }
        }

        private byte? _colorPointBIntensity;
        /// <summary>
        /// A relative measure of the contribution of the blue point to the total light output of the device.
        /// </summary>
        [NodeSetting(DisplayName = "Color Point B Intensity", ReadOnly = true, Hidden = true)]
        public byte? ColorPointBIntensity
        {
            get => _colorPointBIntensity;
            set
            {
                _colorPointBIntensity = value;
                OnPropertyChanged();
            }
        }

        /*Commands*/

        /*HueSaturation*/

        ///<summary> Move to hue function. </summary> 
        [NodeFunction(DisplayName = "MoveToHue", Hidden = true, FilterPropertyName = nameof(SupportsHueSaturation), FilterPropertyValue = true)]
        public void MoveToHue(Color color)
        {
            // Hue arrives in degrees, which the next line divides by 360.
            double hueDegrees = color.GetHue();

            // Maps 0 to 360 degrees onto 0 to 254. For example, 120 degrees becomes 84.67, which
            // the byte cast truncates to 84.
            double hue = (hueDegrees / 360.0) * 254.0;

            // Takes the shortest direction round the hue circle and uses the shared transition
            // time in tenths.
            MoveToHueCommand command = new MoveToHueCommand((byte)hue, DirectionEnum.Shortest, _transitionTime, OptionsBitmap.None, OptionsBitmap.None);
            SendDeviceCommand(nameof(MoveToHue), command);
        }

        ///<summary> Move hue function. </summary> 
        [NodeFunction(DisplayName = "MoveHue", Hidden = true, FilterPropertyName = nameof(SupportsHueSaturation), FilterPropertyValue = true)]
        public void MoveHue(MoveModeEnum moveMode, byte rate)
        {
            // Continuous move: only mode and rate go out, with no transition time.
            MoveHueCommand command = new MoveHueCommand(moveMode, rate, OptionsBitmap.None, OptionsBitmap.None);
            SendDeviceCommand(nameof(MoveHue), command: command);
        }

        ///<summary> Step hue function. </summary> 
        [NodeFunction(DisplayName = "StepHue", Hidden = true, FilterPropertyName = nameof(SupportsHueSaturation), FilterPropertyValue = true)]
        public void StepHue(StepModeEnum stepMode, byte stepSize)
        {
            // The step command's transition field is a byte, so the shared time is capped at 255
            // tenths. For example, 300 tenths is sent as 255, which is 25.5 seconds.
            byte transitionTime = (byte)(Math.Min(_transitionTime, (ushort)255));
            StepHueCommand command = new StepHueCommand(stepMode, stepSize, transitionTime, OptionsBitmap.None, OptionsBitmap.None);
            SendDeviceCommand(nameof(StepHue), command: command);
        }

        ///<summary> Move to saturation function. </summary> 
        [NodeFunction(DisplayName = "MoveToSaturation", Hidden = true, FilterPropertyName = nameof(SupportsHueSaturation), FilterPropertyValue = true)]
        public void MoveToSaturation(Color c)
        {
            double saturationPercent = c.GetSaturation();
            // GetSaturation returns 0 to 1, so this multiplier maps it to the device range of 0 to
            // 254.
            double saturationBoosted = saturationPercent * 254.0;

            // The byte cast truncates. For example, saturation 0.5 becomes 127.
            MoveToSaturationCommand command = new MoveToSaturationCommand((byte)saturationBoosted, _transitionTime, OptionsBitmap.None, OptionsBitmap.None);
            SendDeviceCommand(nameof(MoveToSaturation), command: command);
        }

        ///<summary> Move saturation function. </summary> 
        [NodeFunction(DisplayName = "MoveSaturation", Hidden = true, FilterPropertyName = nameof(SupportsHueSaturation), FilterPropertyValue = true)]
        public void MoveSaturation(MoveModeEnum moveMode, byte rate)
        {
            // Continuous saturation move with caller-chosen mode and rate; no transition time goes
            // out.
            MoveSaturationCommand command = new MoveSaturationCommand(moveMode, rate, OptionsBitmap.None, OptionsBitmap.None);
            SendDeviceCommand(nameof(MoveSaturation), command: command);
        }

        ///<summary> Step saturation function. </summary> 
        [NodeFunction(DisplayName = "StepSaturation", Hidden = true, FilterPropertyName = nameof(SupportsHueSaturation), FilterPropertyValue = true)]
        public void StepSaturation(StepModeEnum stepMode, byte stepSize)
        {
            // Passes a fixed transition value of 1 instead of the shared _transitionTime.
            StepSaturationCommand command = new StepSaturationCommand(stepMode, stepSize, 1, OptionsBitmap.None, OptionsBitmap.None);
            SendDeviceCommand(nameof(StepSaturation), command: command);
        }

        ///<summary> Move to hue and saturation function. </summary> 
        [NodeFunction(DisplayName = "MoveToHueAndSaturation", Hidden = true, FilterPropertyName = nameof(SupportsHueSaturation), FilterPropertyValue = true)]
        public void MoveToHueAndSaturation(Color c)
        {
            // Used by the Color setter when the device has HS but not XY. It combines the scaling
            // of MoveToHue and MoveToSaturation in one command.
            double hueInDegrees = c.GetHue();
            double saturationPercent = c.GetSaturation();

            // For example, pure red (255,0,0) has hue 0 and saturation 1, which gives hue 0 and
            // saturation 254.
            byte hue = (byte)((hueInDegrees / 360.0) * 254);
            byte saturation = (byte)(saturationPercent * 254.0);
            MoveToHueAndSaturationCommand command = new MoveToHueAndSaturationCommand(hue, saturation, _transitionTime, OptionsBitmap.None, OptionsBitmap.None);
            SendDeviceCommand(nameof(MoveToHueAndSaturation), command: command);
        }

        /*XY*/

        ///<summary> Move to color function. </summary> 
        [NodeFunction(DisplayName = "MoveToColor", Hidden = true, FilterPropertyName = nameof(SupportsXY), FilterPropertyValue = true)]
        public void MoveToColor(Color c)
        {
            (double x, double y) = CIE1931Converter.RGBToCIE1931XY(c.R, c.G, c.B);

            // Scales the 0 to 1 chromaticity by 65536, the same factor UpdateColorValue divides
            // by, so values round-trip apart from truncation. For example, x 0.3127 becomes 20493.
            ushort colorX = (ushort)(x * 65536.0);
            ushort colorY = (ushort)(y * 65536.0);

            // The Color setter uses this command whenever XY is supported, sending the shared
            // transition time.
            MoveToColorCommand command = new MoveToColorCommand(colorX, colorY, _transitionTime, OptionsBitmap.None, OptionsBitmap.None);
            SendDeviceCommand(nameof(MoveToColor), command: command);
        }

        ///<summary> Move color function. </summary> 
        [NodeFunction(DisplayName = "MoveColor", Hidden = true, FilterPropertyName = nameof(SupportsXY), FilterPropertyValue = true)]
        public void MoveColor(short rateX, short rateY)
        {
            // Signed rates, so negative values move x or y downward; no transition time goes out.
            MoveColorCommand command = new MoveColorCommand(rateX, rateY, OptionsBitmap.None, OptionsBitmap.None);
            SendDeviceCommand(nameof(MoveColor), command: command);
        }

        ///<summary> Step color function. </summary> 
        [NodeFunction(DisplayName = "StepColor", Hidden = true, FilterPropertyName = nameof(SupportsXY), FilterPropertyValue = true)]
        public void StepColor(short stepX, short stepY)
        {
            // Unlike StepHue, this passes the full ushort transition time without a cap.
            StepColorCommand command = new StepColorCommand(stepX, stepY, _transitionTime, OptionsBitmap.None, OptionsBitmap.None);
            SendDeviceCommand(nameof(StepColor), command: command);
        }

        /*Color Temperature*/

        ///<summary> Move to color temperature function. </summary> 
        [NodeFunction(DisplayName = "MoveToColorTemperature", Hidden = true, FilterPropertyName = nameof(SupportsColorTemperature), FilterPropertyValue = true)]
        public void MoveToColorTemperature(ushort colorTemperature)
        {
            // Takes mireds. The percent and kelvin setters convert to mireds before calling it,
            // and any direct caller must do the same.
            MoveToColorTemperatureCommand command = new MoveToColorTemperatureCommand(colorTemperature, _transitionTime, OptionsBitmap.None, OptionsBitmap.None);
            SendDeviceCommand(nameof(MoveToColorTemperature), command: command);
        }

        /*EHUE*/

        ///<summary> Enhanced move to hue function. </summary> 
        [NodeFunction(DisplayName = "EnhancedMoveToHue", Hidden = true, FilterPropertyName = nameof(SupportsEnhancedHue), FilterPropertyValue = true)]
        public void EnhancedMoveToHue(Color c)
        {
            // Scales hue degrees onto 0 to 65535 in one expression. For example, 180 degrees
            // becomes 32767.5, which is truncated to 32767.
            EnhancedMoveToHueCommand command = new EnhancedMoveToHueCommand((ushort)((c.GetHue() / 360.0) * 65535.0), DirectionEnum.Shortest, _transitionTime, OptionsBitmap.None, OptionsBitmap.None);
            SendDeviceCommand(nameof(EnhancedMoveToHue), command: command);
        }

        ///<summary> Enhanced move hue function. </summary> 
        [NodeFunction(DisplayName = "EnhancedMoveHue", Hidden = true, FilterPropertyName = nameof(SupportsEnhancedHue), FilterPropertyValue = true)]
        public void EnhancedMoveHue(MoveModeEnum moveMode, ushort rate)
        {
            // Continuous enhanced hue move with a 16-bit rate; no transition time goes out.
            EnhancedMoveHueCommand command = new EnhancedMoveHueCommand(moveMode, rate, OptionsBitmap.None, OptionsBitmap.None);
            SendDeviceCommand(nameof(EnhancedMoveHue), command: command);
        }

        ///<summary> Enhanced step hue function. </summary> 
        [NodeFunction(DisplayName = "EnhancedStepHue", Hidden = true, FilterPropertyName = nameof(SupportsEnhancedHue), FilterPropertyValue = true)]
        public void EnhancedStepHue(StepModeEnum stepMode, ushort stepSize)
        {
            // Uses the full shared transition time, like StepColor.
            EnhancedStepHueCommand command = new EnhancedStepHueCommand(stepMode, stepSize, _transitionTime, OptionsBitmap.None, OptionsBitmap.None);
            SendDeviceCommand(nameof(EnhancedStepHue), command: command);
        }

        ///<summary> Enhanced move to hue and saturation function. </summary> 
        [NodeFunction(DisplayName = "EnhancedMoveToHueAndSaturation", Hidden = true, FilterPropertyName = nameof(SupportsEnhancedHue), FilterPropertyValue = true)]
        public void EnhancedMoveToHueAndSaturation(Color c)
        {
            double hueInDegrees = c.GetHue();
            double saturationPercent = c.GetSaturation();
            // Scales by 65534, the same factor UpdateColorValue divides enhanced hue by. For
            // example, 90 degrees becomes 16383.
            ushort hue = (ushort)((hueInDegrees / 360.0) * 65534);
            byte saturation = (byte)(saturationPercent * 254.0);

            EnhancedMoveToHueAndSaturationCommand command = new EnhancedMoveToHueAndSaturationCommand(hue, saturation, _transitionTime, OptionsBitmap.None, OptionsBitmap.None);
            SendDeviceCommand(nameof(EnhancedMoveToHueAndSaturation), command: command);
        }

        /*ColorLoop*/

        ///<summary> Color loop set function. </summary> 
        [NodeFunction(DisplayName = "ColorLoopSet", Hidden = true, FilterPropertyName = nameof(SupportsColorLoop), FilterPropertyValue = true)]
        public void ColorLoopSet(UpdateFlagsBitmap updateFlags, ColorLoopActionEnum action, ColorLoopDirectionEnum directionEnum, ushort time, ushort startHue)
        {
            // Passes every argument through unchanged. The mirrored color loop properties update
            // only when the device reports them.
            ColorLoopSetCommand command = new ColorLoopSetCommand(updateFlags, action, directionEnum, time, startHue, OptionsBitmap.None, OptionsBitmap.None);
            SendDeviceCommand(nameof(ColorLoopSet), command: command);
        }

        ///<summary> Stop move/step function. </summary> 
        [NodeFunction(DisplayName = "StopMoveStep", Hidden = true, FilterPropertyName = nameof(SupportsStopMoveStep), FilterPropertyValue = true)]
        public void StopMoveStep()
        {
            // Sets ExecuteIfOff in both options arguments, while every other command in this class
            // sends None.
            StopMoveStepCommand command = new StopMoveStepCommand(OptionsBitmap.ExecuteIfOff, OptionsBitmap.ExecuteIfOff);
            SendDeviceCommand(nameof(StopMoveStep), command: command);
        }

        /*ColorTemperature*/

        ///<summary> Move color temperature function. </summary> 
        [NodeFunction(DisplayName = "MoveColorTemperature", Hidden = true, FilterPropertyName = nameof(SupportsColorTemperature), FilterPropertyValue = true)]
        public void MoveColorTemperature(MoveModeEnum moveMode, ushort rate, ushort colorTemperatureMinimumMireds, ushort colorTemperatureMaximumMireds)
        {
            // The caller supplies the mireds bounds. The physical bounds mirrored above are not
            // applied here.
            MoveColorTemperatureCommand command = new MoveColorTemperatureCommand(moveMode, rate, colorTemperatureMinimumMireds, colorTemperatureMaximumMireds, OptionsBitmap.None, OptionsBitmap.None);
            SendDeviceCommand(nameof(MoveColorTemperature), command);
        }

        ///<summary> Step color temperature function. </summary> 
        [NodeFunction(DisplayName = "StepColorTemperature", Hidden = true, FilterPropertyName = nameof(SupportsColorTemperature), FilterPropertyValue = true)]
        public void StepColorTemperature(StepModeEnum stepMode, ushort stepSize, ushort transitionTime, ushort colorTemperatureMinimumMireds, ushort colorTemperatureMaximumMireds)
        {
            // Takes its own transition time instead of _transitionTime, so the configured setting
            // has no effect on this command.
            StepColorTemperatureCommand command = new StepColorTemperatureCommand(stepMode, stepSize, transitionTime, colorTemperatureMinimumMireds, colorTemperatureMaximumMireds, OptionsBitmap.None, OptionsBitmap.None);
            SendDeviceCommand(nameof(StepColorTemperature), command: command);
        }

        /// <summary>
        /// Dims the rebuilt color by the current level over 254, or leaves it undimmed when there
        /// is no level cluster or the level is null.
        /// </summary>
        private void SetBosColorValue(Color c)
        {
            // For example, level 127 gives scale 0.5, so (255,128,0) becomes (128,64,0); 127.5
            // rounds to the even 128. Level 255 gives a scale above 1, which ToByte clamps back to
            // 255.
            double scale = LevelControlCluster?.CurrentLevel is byte lvl ? lvl / 254.0 : 1.0;

            _color = Color.FromArgb(
                c.A,
                ToByte(c.R * scale),
                ToByte(c.G * scale),
                ToByte(c.B * scale));

            // While setter actions are off, _color still changes but no notification is raised.
            if (PropertiesSetterActionEnabled)
                ForcePropertyChange(nameof(Color));
        }

        /// <summary>
        /// Rebuilds _color from whichever mode is active. SetAttributeCore calls it after
        /// color-related reports, and it is public so other code can force a refresh, for example
        /// after the level changes.
        /// </summary>
        public void UpdateColorValue()
        {
            // Enhanced hue support decides which mode attribute is read. Both are compared against
            // EnhancedColorModeEnum values, and a mode that matches no case leaves _color
            // unchanged.
            var mode = SupportsEnhancedHue ? EnhancedColorMode.Mode : ColorMode.Mode;

            switch (mode)
            {
                case (int)EnhancedColorModeEnum.CurrentHueAndCurrentSaturation:
                    // Always rebuilds at full value and leaves brightness to SetBosColorValue. For
                    // example, hue 127 with saturation 254 gives 180 degrees at 1.0, which is cyan
                    // (0,255,255).
                    SetBosColorValue(ColorFromHsv(CurrentHue * 360.0 / 254.0, CurrentSaturation / 254.0));
                    break;

                case (int)EnhancedColorModeEnum.CurrentXAndCurrentY:
                    // Divides by the same 65536 factor MoveToColor multiplies by.
                    SetBosColorValue(ColorFromCieXy(CurrentX / 65536.0, CurrentY / 65536.0));
                    break;

                case (int)EnhancedColorModeEnum.ColorTemperatureMireds:
                    // Skipped until a mireds report has arrived. Otherwise, for example, 370
                    // mireds becomes about 2703 K before the kelvin conversion.
                    if (_colorTemperatureMireds.HasValue)
                        SetBosColorValue(ColorFromKelvin(1_000_000.0 / _colorTemperatureMireds.Value));
                    break;

                case (int)EnhancedColorModeEnum.EnhancedCurrentHueAndCurrentSaturation:
                    // Same as the plain hue case but with the 16-bit hue over 65534.
                    SetBosColorValue(ColorFromHsv(EnhancedCurrentHue * 360.0 / 65534.0, CurrentSaturation / 254.0));
                    break;
            }
        }

        /// <summary>
        /// Converts hue, saturation and value to RGB using chroma and a 60-degree sector table.
        /// Inputs are normalised and clamped first, so any double is accepted.
        /// </summary>
        private static Color ColorFromHsv(double hueDeg, double sat01, double val01 = 1.0)
        {
            // Wraps any angle into 0 to 360, including negative ones. For example, -30 becomes 330
            // and 370 becomes 10.
            hueDeg = (hueDeg % 360.0 + 360.0) % 360.0;
            sat01 = Clamp01(sat01);
            val01 = Clamp01(val01);

            double c = val01 * sat01;                       // chroma
            // The second-largest component within the sector. For example, at 30 degrees with
            // chroma 1, x = 1 - |0.5 - 1| = 0.5.
            double x = c * (1 - Math.Abs((hueDeg / 60.0) % 2 - 1));
            // Lifts all channels equally so the brightest reaches val01. With full value and
            // saturation it is 0.
            double m = val01 - c;

            (double r, double g, double b) = hueDeg switch
            {
                < 60 => (c, x, 0.0),
                < 120 => (x, c, 0.0),
                < 180 => (0.0, c, x),
                < 240 => (0.0, x, c),
                < 300 => (x, 0.0, c),
                _ => (c, 0.0, x)
            };

            // Continuing the 30-degree example: (1, 0.5, 0) scales to (255, 127.5, 0) and rounds
            // to (255,128,0).
            return Color.FromArgb(ToByte((r + m) * 255), ToByte((g + m) * 255), ToByte((b + m) * 255));
        }

        /// <summary>
        /// Converts CIE xy chromaticity to an sRGB color at full brightness. Luminance is fixed at
        /// 1 by default, and the result is later normalised to its strongest channel anyway.
        /// </summary>
        private static Color ColorFromCieXy(double x, double y, double Y = 1.0)
        {
            // Coordinates outside 0..1, or a y near zero that would blow up the division, give
            // white instead of an exception.
            if (y <= 1e-6 || x < 0 || y < 0 || x > 1 || y > 1)
                return Color.White;

            // Rebuilds XYZ from xyY. For example, x 0.3127 and y 0.3290 give X about 0.950 and Z
            // about 1.089, which lands near white after the matrix.
            double X = Y / y * x;
            double Z = Y / y * (1 - x - y);

            // CIE-XYZ → linear-sRGB  (D65 white point, BT-709 primaries)
            double r = 3.2406 * X - 1.5372 * Y - 0.4986 * Z;
            double g = -0.9689 * X + 1.8758 * Y + 0.0415 * Z;
            double b = 0.0557 * X - 0.2040 * Y + 1.0570 * Z;

            // Clip negative values (out-of-gamut colors)
            r = Math.Max(0, r);
            g = Math.Max(0, g);
            b = Math.Max(0, b);

            // Normalize so the strongest channel hits full scale
            double max = Math.Max(r, Math.Max(g, b));
            // Skips normalising when every channel was clipped to zero, which avoids dividing by
            // zero and gives black.
            if (max > 1e-9)
            {
                r /= max;
                g /= max;
                b /= max;
            }

            // Apply the sRGB transfer curve
            double R = SrgbGamma(r);
            double G = SrgbGamma(g);
            double B = SrgbGamma(b);

            return Color.FromArgb(ToByte(R * 255), ToByte(G * 255), ToByte(B * 255));
        }

        /// <summary>
        /// Turns a kelvin value into an RGB approximation using piecewise curves in hundreds of
        /// kelvin. The input is clamped to 1000 to 40000 first, so the logarithms and powers below
        /// always get positive arguments.
        /// </summary>
        private static Color ColorFromKelvin(double kelvin)
        {
            kelvin = Math.Clamp(kelvin, 1000, 40000);
            double k100 = kelvin / 100.0;

            double r, g, b;

            // At or below 6600 K red stays full. For example, 2700 K gives k100 27, green about
            // 166.7 and blue about 87.4, so the color is (255,167,87).
            if (k100 <= 66)
            {
                r = 255;
                g = 99.4708025861 * Math.Log(k100) - 161.1195681661;
                // At or below 1900 K blue is 0, which avoids a logarithm of k100 - 10 on small
                // values.
                b = k100 <= 19
                        ? 0
                        : 138.5177312231 * Math.Log(k100 - 10) - 305.0447927307;
            }
            else
            {
                // Above 6600 K red and green fall off as powers while blue stays full. For
                // example, 10000 K comes out at roughly (202,218,255).
                r = 329.698727446 * Math.Pow(k100 - 60, -0.1332047592);
                g = 288.1221695283 * Math.Pow(k100 - 60, -0.0755148492);
                b = 255;
            }

            return Color.FromArgb(ToByte(r), ToByte(g), ToByte(b));
        }

        /// <summary>
        /// Applies the sRGB transfer curve to a 0..1 linear value: a straight segment below the
        /// threshold and a power curve above it.
        /// </summary>
        private static double SrgbGamma(double c) =>
            c <= 0.0031308 ? 12.92 * c
                           : 1.055 * Math.Pow(c, 1.0 / 2.4) - 0.055;

        /// <summary>
        /// Clamps a value into 0 to 1.
        /// </summary>
        private static double Clamp01(double v) =>
            v < 0 ? 0 : v > 1 ? 1 : v;

        /// <summary>
        /// Rounds, with ties going to even as Math.Round does by default, and then clamps to 0 to
        /// 255. For example, -5 becomes 0 and 300.2 becomes 255.
        /// </summary>
        private static int ToByte(double v) =>
            (int)Math.Clamp(Math.Round(v), 0, 255);

        /// <summary>
        /// Central intake for device reports. Each known id is converted and stored, and unknown
        /// ids throw. Convert returns 0 for a null object, so non-nullable mirrors read 0 on a null
        /// report, and a value too large for the target type throws OverflowException.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object? value)
        {
            // Set by color-relevant cases so the color is rebuilt only once, after the switch,
            // rather than once per step.
            bool updateColorValue = false;

            switch ((AttributeId)attributeId)
            {
                case AttributeId.CurrentHue:
                    CurrentHue = Convert.ToByte(value);
                    updateColorValue = true;
                    break;
                case AttributeId.CurrentSaturation:
                    CurrentSaturation = Convert.ToByte(value);
                    updateColorValue = true;
                    break;
                case AttributeId.RemainingTime:
                    RemainingTime = Convert.ToUInt16(value);
                    break;
                case AttributeId.CurrentX:
                    CurrentX = Convert.ToUInt16(value);
                    updateColorValue = true;
                    break;
                case AttributeId.CurrentY:
                    CurrentY = Convert.ToUInt16(value);
                    updateColorValue = true;
                    break;
                case AttributeId.DriftCompensation:
                    DriftCompensationEnum = (DriftCompensationEnum)Convert.ToByte(value);
                    break;
                case AttributeId.CompensationText:
                    // A null report becomes empty; a report that is not a string fails the cast.
                    CompensationText = (string)value ?? string.Empty;
                    break;
                case AttributeId.ColorTemperatureMireds:
                    // Stored even while setter actions are off, but that path skips the
                    // notifications and the color rebuild. A null report stores 0 here rather than
                    // null.
                    _colorTemperatureMireds = Convert.ToUInt16(value);
                    if (!PropertiesSetterActionEnabled) { break; }
                    ForcePropertyChange(nameof(ColorTemperaturePercent));
                    ForcePropertyChange(nameof(ColorTemperatureKelvin));
                    updateColorValue = true;
                    break;
                case AttributeId.ColorMode:
                    // Changes the existing BOSEnum in place, so the ColorMode setter's
                    // notification is not raised.
                    ColorMode.Mode = Convert.ToInt32(value);
                    updateColorValue = true;
                    break;
                case AttributeId.Options:
                    Options = (OptionsBitmap)Convert.ToByte(value);
                    break;
                case AttributeId.EnhancedCurrentHue:
                    EnhancedCurrentHue = Convert.ToUInt16(value);
                    updateColorValue = true;
                    break;
                case AttributeId.EnhancedColorMode:
                    // Same in-place update for the enhanced mode, which UpdateColorValue prefers
                    // when enhanced hue is supported.
                    EnhancedColorMode.Mode = Convert.ToInt32(value);
                    updateColorValue = true;
                    break;
                case AttributeId.ColorLoopActive:
                    ColorLoopActive = Convert.ToByte(value);
                    break;
                case AttributeId.ColorLoopDirection:
                    ColorLoopDirection = Convert.ToByte(value);
                    break;
                case AttributeId.ColorLoopTime:
                    ColorLoopTime = Convert.ToUInt16(value);
                    break;
                case AttributeId.ColorLoopStartEnhancedHue:
                    ColorLoopStartEnhancedHue = Convert.ToUInt16(value);
                    break;
                case AttributeId.ColorLoopStoredEnhancedHue:
                    ColorLoopStoredEnhancedHue = Convert.ToUInt16(value);
                    break;
                case AttributeId.ColorCapabilities:
                    // Cast from the reported 16-bit value; bits the bitmap does not name are kept.
                    ColorCapabilitiesBitmap = (ColorCapabilitiesBitmap)Convert.ToUInt16(value);
                    break;
                case AttributeId.ColorTempPhysicalMinMireds:
                    ColorTempPhysicalMinMireds = Convert.ToUInt16(value);
                    break;
                case AttributeId.ColorTempPhysicalMaxMireds:
                    ColorTempPhysicalMaxMireds = Convert.ToUInt16(value);
                    break;
                case AttributeId.CoupleColorTempToLevelMinMireds:
                    CoupleColorTempToLevelMinMireds = Convert.ToUInt16(value);
                    break;
                case AttributeId.StartUpColorTemperatureMireds:
                    // Keeps null as null so the kelvin view can show 0. The extra forced change
                    // makes sure the kelvin view refreshes.
                    StartUpColorTemperatureMireds = value != null ? Convert.ToUInt16(value) : (ushort?)null;
                    ForcePropertyChange(nameof(StartUpColorTemperatureKelvin));
                    break;
                case AttributeId.NumberOfPrimaries:
                    NumberOfPrimaries = value != null ? Convert.ToByte(value) : (byte?)null;
                    break;
                // UpdateColorValue reads none of the primary, white point or color point values.
                // The rebuild these cases request only matters because it re-applies the current
                // level scaling.
                case AttributeId.Primary1X:
                    Primary1X = Convert.ToUInt16(value);
                    updateColorValue = true;
                    break;
                case AttributeId.Primary1Y:
                    Primary1Y = Convert.ToUInt16(value);
                    updateColorValue = true;
                    break;
                case AttributeId.Primary1Intensity:
                    Primary1Intensity = value != null ? Convert.ToByte(value) : (byte?)null;
                    updateColorValue = true;
                    break;
                case AttributeId.Primary2X:
                    Primary2X = Convert.ToUInt16(value);
                    updateColorValue = true;
                    break;
                case AttributeId.Primary2Y:
                    Primary2Y = Convert.ToUInt16(value);
                    updateColorValue = true;
                    break;
                case AttributeId.Primary2Intensity:
                    Primary2Intensity = value != null ? Convert.ToByte(value) : (byte?)null;
                    updateColorValue = true;
                    break;
                case AttributeId.Primary3X:
                    Primary3X = Convert.ToUInt16(value);
                    updateColorValue = true;
                    break;
                case AttributeId.Primary3Y:
                    Primary3Y = Convert.ToUInt16(value);
                    updateColorValue = true;
                    break;
                case AttributeId.Primary3Intensity:
                    Primary3Intensity = value != null ? Convert.ToByte(value) : (byte?)null;
                    updateColorValue = true;
                    break;
                case AttributeId.Primary4X:
                    Primary4X = Convert.ToUInt16(value);
                    updateColorValue = true;
                    break;
                case AttributeId.Primary4Y:
                    Primary4Y = Convert.ToUInt16(value);
                    updateColorValue = true;
                    break;
                case AttributeId.Primary4Intensity:
                    Primary4Intensity = value != null ? Convert.ToByte(value) : (byte?)null;
                    updateColorValue = true;
                    break;
                case AttributeId.Primary5X:
                    Primary5X = Convert.ToUInt16(value);
                    updateColorValue = true;
                    break;
                case AttributeId.Primary5Y:
                    Primary5Y = Convert.ToUInt16(value);
                    updateColorValue = true;
                    break;
                case AttributeId.Primary5Intensity:
                    Primary5Intensity = value != null ? Convert.ToByte(value) : (byte?)null;
                    updateColorValue = true;
                    break;
                case AttributeId.Primary6X:
                    Primary6X = Convert.ToUInt16(value);
                    updateColorValue = true;
                    break;
                case AttributeId.Primary6Y:
                    Primary6Y = Convert.ToUInt16(value);
                    updateColorValue = true;
                    break;
                case AttributeId.Primary6Intensity:
                    Primary6Intensity = value != null ? Convert.ToByte(value) : (byte?)null;
                    updateColorValue = true;
                    break;
                case AttributeId.WhitePointX:
                    WhitePointX = Convert.ToUInt16(value);
                    updateColorValue = true;
                    break;
                case AttributeId.WhitePointY:
                    WhitePointY = Convert.ToUInt16(value);
                    updateColorValue = true;
                    break;
                case AttributeId.ColorPointRX:
                    ColorPointRX = Convert.ToUInt16(value);
                    updateColorValue = true;
                    break;
                case AttributeId.ColorPointRY:
                    ColorPointRY = Convert.ToUInt16(value);
                    updateColorValue = true;
                    break;
                case AttributeId.ColorPointRIntensity:
                    ColorPointRIntensity = value != null ? Convert.ToByte(value) : (byte?)null;
                    updateColorValue = true;
                    break;
                case AttributeId.ColorPointGX:
                    ColorPointGX = Convert.ToUInt16(value);
                    updateColorValue = true;
                    break;
                case AttributeId.ColorPointGY:
                    ColorPointGY = Convert.ToUInt16(value);
                    updateColorValue = true;
                    break;
                case AttributeId.ColorPointGIntensity:
                    ColorPointGIntensity = value != null ? Convert.ToByte(value) : (byte?)null;
                    updateColorValue = true;
                    break;
                case AttributeId.ColorPointBX:
                    ColorPointBX = Convert.ToUInt16(value);
                    updateColorValue = true;
                    break;
                case AttributeId.ColorPointBY:
                    ColorPointBY = Convert.ToUInt16(value);
                    updateColorValue = true;
                    break;
                case AttributeId.ColorPointBIntensity:
                    ColorPointBIntensity = value != null ? Convert.ToByte(value) : (byte?)null;
                    updateColorValue = true;
                    break;
                default:
                    // Ids missing from the enum or the switch end here, and the exception
                    // propagates to whoever delivered the report.
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }

            // One rebuild per report, after the property has been stored, so UpdateColorValue sees
            // the new value.
            if (updateColorValue)
                UpdateColorValue();
        }
    }
}
