/*
 * Exposes a set of bound references to Alexa as an equalizer: three integer band references (bass,
 * midrange, treble), five mode function references (movie, music, night, sport, TV) and an
 * optional enum reference that mirrors the current mode. GetCapability advertises only the bands
 * and modes whose references are set. HandleDirective applies SetBands, AdjustBands, ResetBands
 * and SetMode to those references, then answers with the state that GetProperties builds from
 * GetBandProperty and GetModeProperty. Between OnStartAsync and OnStopAsync, changes on the band
 * references or the mode reference are pushed through Endpoint.OnValueChanged. LastMode is shared
 * state: SetMode writes it, and GetModeProperty falls back to it when the mode reference gives no
 * usable answer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using ObdaLio.Common.Common;
using ObdaLio.Common.Enums;
using ObdaLio.Common.Properties;
using ObdaLio.Helpers;
using BOSCommon.ValueTypes;

namespace ObdaLio.Common.Interfaces
{
    [Serializable()]
    public class AlexaEqualizerController : AlexaCapabilityInterface
    {
        /// <summary>
        /// Band references; a non-empty one means that band is advertised, reported and accepted in
        /// band directives.
        /// </summary>
        private AlexaIntegerProperty _bassReference;
        private AlexaIntegerProperty _midrangeReference;
        private AlexaIntegerProperty _trebleReference;
        /// <summary>
        /// Range handed to AlexaEqualizerBands in GetCapability; the handlers below do not check
        /// values against it.
        /// </summary>
        private int _bandsMinimumValue;
        private int _bandsMaximumValue;
        /// <summary>
        /// Mode actions; SetMode calls ExecuteFunctionNewThread on the one whose mode name matches,
        /// and a non-empty one makes that mode advertised.
        /// </summary>
        private BOSCommon.References.FunctionReference _movieFunctionReference;
        private BOSCommon.References.FunctionReference _musicFunctionReference;
        private BOSCommon.References.FunctionReference _nightFunctionReference;
        private BOSCommon.References.FunctionReference _sportFunctionReference;
        private BOSCommon.References.FunctionReference _tvFunctionReference;
        /// <summary>
        /// Name of the last mode requested through SetMode, stored even when it matched no action;
        /// it starts as NIGHT.
        /// </summary>
        private string _lastMode;

        /// <summary>
        /// Optional enum reference whose status item texts are matched against mode names, both
        /// when setting and when reporting the mode.
        /// </summary>
        private AlexaBOSEnumProperty _currentModeReference;

        #region Constructors

        /// <summary>
        /// Every reference gets an instance here because the methods below call IsEmpty and other
        /// members on all of them without checking for null.
        /// </summary>
        public AlexaEqualizerController() 
            : base()
        {
            this.BassReference = new AlexaIntegerProperty();
            this.MidRangeReference = new AlexaIntegerProperty();
            this.TrebleReference = new AlexaIntegerProperty();
            BandsMinimumValue = -10;
            BandsMaximumValue = 10;
            this.MovieFunctionReference = new BOSCommon.References.FunctionReference();
            this.MusicFunctionReference = new BOSCommon.References.FunctionReference();
            this.NightFunctionReference = new BOSCommon.References.FunctionReference();
            this.SportFunctionReference = new BOSCommon.References.FunctionReference();
            this.TVFunctionReference = new BOSCommon.References.FunctionReference();
            this.CurrentModeReference = new AlexaBOSEnumProperty();
            // Gives GetModeProperty a mode to report before any SetMode directive has arrived.
            this.LastMode = AlexaSupportedEqualizerModes.NIGHT.ToString();
        }
        /// <summary>
        /// Serialization constructor; it defers entirely to the base and sets no fields itself.
        /// </summary>
        public AlexaEqualizerController(SerializationInfo info, StreamingContext contex) : base(info, contex) { }

        #endregion Constructors

        public override string InterfaceName
        {
            get
            {
                // Also used as the Namespace of every property built by GetBandProperty and
                // GetModeProperty.
                return "Alexa.EqualizerController";
            }
        }
        
        #region Properties

        /// <summary>
        /// The filter admits Int32 and Double references; values read from them are cast to int in
        /// AdjustBands and GetBandProperty.
        /// </summary>
        [BOSCommon.Object.Attributes.SettingInfoAttribute(
            DisplayName = "Bass Reference",
            ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib", 
            Category = "Bands")]
        public AlexaIntegerProperty BassReference
        {
            get
            { return _bassReference; }
            set
            {
                _bassReference = value;
                OnPropertyChanged("BassReference");
            }
        }

        [BOSCommon.Object.Attributes.SettingInfoAttribute(
            DisplayName = "Midrange Reference",
            ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib", 
            Category = "Bands")]
        public AlexaIntegerProperty MidRangeReference
        {
            get
            { return _midrangeReference; }
            set
            {
                _midrangeReference = value;
                OnPropertyChanged("MidRangeReference");
            }
        }

        [BOSCommon.Object.Attributes.SettingInfoAttribute(
            DisplayName = "Treble Reference",
            ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib", 
            Category = "Bands")]
        public AlexaIntegerProperty TrebleReference
        {
            get
            { return _trebleReference; }
            set
            {
                _trebleReference = value;
                OnPropertyChanged("TrebleReference");
            }
        }

        /// <summary>
        /// Together with BandsMaximumValue this is passed as the band range in GetCapability.
        /// </summary>
        [BOSCommon.Object.Attributes.SettingInfoAttribute(DisplayName = "Minimum Value", Category = "Bands")]
        public int BandsMinimumValue
        {
            get { return _bandsMinimumValue; }
            set
            {
                _bandsMinimumValue = value;
                OnPropertyChanged("BandsMinimumValue");
            }
        }

        /// <summary>
        /// GetCapability rewrites a value of zero or below to 10 before use, so a saved maximum can
        /// change when the capability is built.
        /// </summary>
        [BOSCommon.Object.Attributes.SettingInfoAttribute(DisplayName = "Maximum Value", Category = "Bands")]
        public int BandsMaximumValue
        {
            get { return _bandsMaximumValue; }
            set
            {
                _bandsMaximumValue = value;
                OnPropertyChanged("BandsMaximumValue");
            }
        }

        /// <summary>
        /// The five mode references differ only in the mode name they are tied to in GetCapability,
        /// HandleDirective and GetModeProperty.
        /// </summary>
        [BOSCommon.Object.Attributes.SettingInfoAttribute(DisplayName = "Movie", Category = "Modes")]
        public BOSCommon.References.FunctionReference MovieFunctionReference
        {
            get { return _movieFunctionReference; }
            set
            {
                _movieFunctionReference = value;
                OnPropertyChanged("MovieFunctionReference");
            }
        }

        [BOSCommon.Object.Attributes.SettingInfoAttribute(DisplayName = "Music", Category = "Modes")]
        public BOSCommon.References.FunctionReference MusicFunctionReference
        {
            get { return _musicFunctionReference; }
            set
            {
                _musicFunctionReference = value;
                OnPropertyChanged("MusicFunctionReference");
            }
        }

        [BOSCommon.Object.Attributes.SettingInfoAttribute(DisplayName = "Night", Category = "Modes")]
        public BOSCommon.References.FunctionReference NightFunctionReference
        {
            get { return _nightFunctionReference; }
            set
            {
                _nightFunctionReference = value;
                OnPropertyChanged("NightFunctionReference");
            }
        }

        [BOSCommon.Object.Attributes.SettingInfoAttribute(DisplayName = "Sport", Category = "Modes")]
        public BOSCommon.References.FunctionReference SportFunctionReference
        {
            get { return _sportFunctionReference; }
            set
            {
                _sportFunctionReference = value;
                OnPropertyChanged("SportFunctionReference");
            }
        }

        [BOSCommon.Object.Attributes.SettingInfoAttribute(DisplayName = "TV", Category = "Modes")]
        public BOSCommon.References.FunctionReference TVFunctionReference
        {
            get { return _tvFunctionReference; }
            set
            {
                _tvFunctionReference = value;
                OnPropertyChanged("TVFunctionReference");
            }
        }

        /// <summary>
        /// Marked display only: SetMode writes the matching enum item into it, and GetModeProperty
        /// reads it back in preference to LastMode.
        /// </summary>
        [BOSCommon.Object.Attributes.SettingInfoAttribute(
            DisplayName = "Current Mode Reference (display only)", 
            Category = "Modes", 
            ObjectReferenceTypeFilter = "BOSCommon.ValueTypes.BOSEnum, BOSCommon")]
        public AlexaBOSEnumProperty CurrentModeReference
        {
            get { return _currentModeReference; }
            set
            {
                _currentModeReference = value;
                OnPropertyChanged("CurrentModeReference");
            }
        }
        
        /// <summary>
        /// Hidden, read-only setting, so the last requested mode is kept with the other settings
        /// rather than only in memory.
        /// </summary>
        [BOSCommon.Object.Attributes.SettingInfoAttribute(
            DisplayName = "Last Mode", 
            ReadOnly = true, 
            Hidden = true, 
            Category = "Modes")]
        public string LastMode
        {
            get { return _lastMode; }
            set
            {
                _lastMode = value;
                OnPropertyChanged("LastMode");
            }
        }
        #endregion Properties

        /// <summary>
        /// The base start runs first, then the change handlers are attached to the reference
        /// objects held at this moment; a reference replaced through its setter afterwards is only
        /// watched after the next start.
        /// </summary>
        protected async override Task OnStartAsync()
        {
            await base.OnStartAsync();
            this.BassReference.PropertyChanged += BandsChanged;
            this.MidRangeReference.PropertyChanged += BandsChanged;
            this.TrebleReference.PropertyChanged += BandsChanged;
            this.CurrentModeReference.PropertyChanged += ModeChanged;
        }
        /// <summary>
        /// Detaches the same handlers from the same properties that OnStartAsync attached them to,
        /// so the start/stop pairs stay balanced.
        /// </summary>
        protected async override Task OnStopAsync()
        {
            await base.OnStopAsync();
            this.BassReference.PropertyChanged -= BandsChanged;
            this.MidRangeReference.PropertyChanged -= BandsChanged;
            this.TrebleReference.PropertyChanged -= BandsChanged;
            this.CurrentModeReference.PropertyChanged -= ModeChanged;
        }

        /// <summary>
        /// Builds the capability description from which references are set: a bands block and a
        /// "bands" supported property if any band is set, and a modes block and a "modes" supported
        /// property if any mode is set.
        /// </summary>
        public override AlexaCapability GetCapability()
        {
            // With no band and no mode reference set the interface is not advertised at all.
            if (this.IsSet() == false)
            {
                return null;
            }

            AlexaCapability capability = new AlexaCapability(this.InterfaceName);
            capability.Configurations = new AlexaConfigurations();

            if (this.BassReference.IsEmpty() == false || this.MidRangeReference.IsEmpty() == false || this.TrebleReference.IsEmpty() == false)
            {
                // A maximum of 0 or -5 becomes 10, so a range of -10 to 0 is sent as -10 to 10;
                // the minimum is passed on unchanged.
                if (this.BandsMaximumValue <= 0){ BandsMaximumValue = 10; }

                capability.Configurations.Bands = new AlexaEqualizerBands(BandsMinimumValue, BandsMaximumValue);
                // Bands are added in the fixed order bass, midrange, treble, each only if its
                // reference is set.
                if (this.BassReference.IsEmpty() == false)
                {
                    capability.Configurations.Bands.AddBand(AlexaSupportedEqualizerBands.BASS);
                }
                if (this.MidRangeReference.IsEmpty() == false)
                {
                    capability.Configurations.Bands.AddBand(AlexaSupportedEqualizerBands.MIDRANGE);
                }
                if (this.TrebleReference.IsEmpty() == false)
                {
                    capability.Configurations.Bands.AddBand(AlexaSupportedEqualizerBands.TREBLE);
                }

                capability.Properties.Supported.Add(new AlexaSupportedProperty() { Name = "bands" });
            }

            // Same pattern as the bands block: the modes container exists only if at least one
            // mode action is set.
            if (this.MovieFunctionReference.IsEmpty() == false || this.MusicFunctionReference.IsEmpty() == false || this.NightFunctionReference.IsEmpty() == false || this.SportFunctionReference.IsEmpty() == false || this.TVFunctionReference.IsEmpty() == false)
            {
                capability.Configurations.Modes = new AlexaEqualizerModes();
                
                if (this.MovieFunctionReference.IsEmpty() == false)
                {
                    capability.Configurations.Modes.AddMode(AlexaSupportedEqualizerModes.MOVIE);
                }
                if (this.MusicFunctionReference.IsEmpty() == false)
                {
                    capability.Configurations.Modes.AddMode(AlexaSupportedEqualizerModes.MUSIC);
                }
                if (this.NightFunctionReference.IsEmpty() == false)
                {
                    capability.Configurations.Modes.AddMode(AlexaSupportedEqualizerModes.NIGHT);
                }
                if (this.SportFunctionReference.IsEmpty() == false)
                {
                    capability.Configurations.Modes.AddMode(AlexaSupportedEqualizerModes.SPORT);
                }
                if (this.TVFunctionReference.IsEmpty() == false)
                {
                    capability.Configurations.Modes.AddMode(AlexaSupportedEqualizerModes.TV);
                }

                capability.Properties.Supported.Add(new AlexaSupportedProperty() { Name = "modes" });
            }


            // ProactivelyReported comes from the base setting while Retrievable is always true,
            // because GetProperties can always answer with current values.
            capability.Properties.ProactivelyReported = this.ProactivelyReported;
            capability.Properties.Retrievable = true;

            return capability;
        }

        /// <summary>
        /// Applies one directive by its header name and always answers with a "Response" in the
        /// "Alexa" namespace carrying the current properties; an unknown header name changes
        /// nothing but still gets that response.
        /// </summary>
        public override AlexaResponse HandleDirective(AlexaDirective directive)
        {
            switch (directive.Header.Name)
            {
                // Sets each listed band to its absolute Level through SetReferenceValue; a null
                // band list does nothing.
                case "SetBands":
                    if (directive.Payload.Bands != null)
                    {
                        foreach (AlexaEqualizerBand band in directive.Payload.Bands)
                        {
                            // Band names are compared by exact, case-sensitive string equality
                            // with the enum names; any other name is skipped silently.
                            if (band.Name == AlexaSupportedEqualizerBands.BASS.ToString())
                            {
                                this.BassReference.SetReferenceValue(band.Level);
                            }
                            else if (band.Name == AlexaSupportedEqualizerBands.TREBLE.ToString())
                            {
                                this.TrebleReference.SetReferenceValue(band.Level);
                            }
                            else if (band.Name == AlexaSupportedEqualizerBands.MIDRANGE.ToString())
                            {
                                this.MidRangeReference.SetReferenceValue(band.Level);
                            }
                        }
                    }
                    break;
                // Moves each listed band by a relative step, reading the current value and writing
                // back the sum through SetValue.
                case "AdjustBands":
                    if (directive.Payload.Bands != null)
                    {
                        foreach (AlexaEqualizerBand band in directive.Payload.Bands)
                        {
                            // Without a LevelDelta the step is 1; for example a DOWN entry with no
                            // delta gives -1, and an UP entry with LevelDelta 4 gives +4.
                            int level = 1;
                            if (band.LevelDelta != null)
                            {
                                level = band.LevelDelta.Value;
                            }
                            // Only the exact text DOWN flips the sign, so any other direction,
                            // including none, counts as up.
                            if (band.LevelDirection == AlexaBandLevelDirection.DOWN.ToString())
                            {
                                level *= -1;
                            }

                            if (band.Name == AlexaSupportedEqualizerBands.BASS.ToString())
                            {
                                // Read-add-write: with bass at 3 and a DOWN step of 2, 3 + (-2) =
                                // 1 is written; the result is not limited to
                                // BandsMinimumValue..BandsMaximumValue.
                                int newValue = (int)this.BassReference.GetValue();
                                newValue += level;

                                this.BassReference.SetValue(newValue);
                            }
                            else if (band.Name == AlexaSupportedEqualizerBands.TREBLE.ToString())
                            {
                                int newValue = (int)this.TrebleReference.GetValue();
                                newValue += level;

                                this.TrebleReference.SetValue(newValue);
                            }
                            else if (band.Name == AlexaSupportedEqualizerBands.MIDRANGE.ToString())
                            {
                                int newValue = (int)this.MidRangeReference.GetValue();
                                newValue += level;

                                this.MidRangeReference.SetValue(newValue);
                            }
                        }
                    }
                    break;
                // Resets each listed band to 0 through SetReferenceValue, using the same name
                // matching as SetBands.
                case "ResetBands":
                    if (directive.Payload.Bands != null)
                    {
                        foreach (AlexaEqualizerBand band in directive.Payload.Bands)
                        {
                            if (band.Name == AlexaSupportedEqualizerBands.BASS.ToString())
                            {
                                this.BassReference.SetReferenceValue(0);
                            }
                            else if (band.Name == AlexaSupportedEqualizerBands.TREBLE.ToString())
                            {
                                this.TrebleReference.SetReferenceValue(0);
                            }
                            else if (band.Name == AlexaSupportedEqualizerBands.MIDRANGE.ToString())
                            {
                                this.MidRangeReference.SetReferenceValue(0);
                            }
                        }
                    }
                    break;
                // Runs the action for the named mode, records the name in LastMode and, if a mode
                // reference is set, moves that enum to the matching item.
                case "SetMode":
                    if (directive.Payload.Mode != null)
                    {
                        // Mode names are compared case-sensitively with the enum names; an unknown
                        // mode runs no action but is still recorded below.
                        if (directive.Payload.Mode == AlexaSupportedEqualizerModes.MOVIE.ToString())
                        {
                            this.MovieFunctionReference.ExecuteFunctionNewThread();
                        }
                        else if (directive.Payload.Mode == AlexaSupportedEqualizerModes.MUSIC.ToString())
                        {
                            this.MusicFunctionReference.ExecuteFunctionNewThread();
                        }
                        else if (directive.Payload.Mode == AlexaSupportedEqualizerModes.NIGHT.ToString())
                        {
                            this.NightFunctionReference.ExecuteFunctionNewThread();
                        }
                        else if (directive.Payload.Mode == AlexaSupportedEqualizerModes.SPORT.ToString())
                        {
                            this.SportFunctionReference.ExecuteFunctionNewThread();
                        }
                        else if (directive.Payload.Mode == AlexaSupportedEqualizerModes.TV.ToString())
                        {
                            this.TVFunctionReference.ExecuteFunctionNewThread();
                        }

                        // Stored before the enum update so GetModeProperty has this name as its
                        // fallback even if the enum has no matching item.
                        this.LastMode = directive.Payload.Mode;

                        if (this.CurrentModeReference.IsEmpty() == false)
                        {
                            // The reference value is cast to BOSEnum, in line with the BOSEnum
                            // type filter on CurrentModeReference.
                            BOSEnum boseEnum = (BOSEnum)this.CurrentModeReference.Value;
                            foreach (EnumItem item in boseEnum.StatusValues)
                            {
                                // Unlike the checks above this match ignores case, and only the
                                // first matching item is applied; with no match the enum keeps its
                                // previous mode.
                                if (item.Text.Equals(directive.Payload.Mode, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    boseEnum.Mode = item.Value;
                                    break;
                                }
                            }
                        }
                    }
                    break;
            }

            AlexaResponse response = AlexaResponseHelper.CreateAlexaResponse(directive, "Response", "Alexa");
            // Properties are read after the changes above, so the response reports the values as
            // they stand once the directive has been applied.
            response.Context.Properties = this.GetProperties();

            return response;
        }

        /// <summary>
        /// Collects the band and mode properties, leaving out each one that is not configured, so
        /// the list can hold zero, one or two entries.
        /// </summary>
        public override List<AlexaProperty> GetProperties()
        {
            List<AlexaProperty> properties = new List<AlexaProperty>();

            AlexaProperty property = this.GetBandProperty();
            if (property != null)
            {
                properties.Add(property);
            }

            property = this.GetModeProperty();
            if (property != null)
            {
                properties.Add(property);
            }

            return properties;
        }

        /// <summary>
        /// Returns a "bands" property with one entry per set band in the order bass, midrange,
        /// treble, or null when no band is set.
        /// </summary>
        private AlexaProperty GetBandProperty()
        {
            if (this.BassReference.IsEmpty() == false || this.MidRangeReference.IsEmpty() == false || this.TrebleReference.IsEmpty() == false)
            {
                AlexaProperty property = new AlexaProperty()
                {
                    Name = "bands",
                    Namespace = this.InterfaceName
                };

                List<AlexaEqualizerBand> bands = new List<AlexaEqualizerBand>();
                if (this.BassReference.IsEmpty() == false)
                {
                    // The value from the reference is cast to int here, the same way AdjustBands
                    // reads it.
                    bands.Add(new AlexaEqualizerBand() { Name = AlexaSupportedEqualizerBands.BASS.ToString(), Value = ((int)this.BassReference.GetValue()) });
                }
                if (this.MidRangeReference.IsEmpty() == false)
                {
                    bands.Add(new AlexaEqualizerBand() { Name = AlexaSupportedEqualizerBands.MIDRANGE.ToString(), Value = ((int)this.MidRangeReference.GetValue()) });
                }
                if (this.TrebleReference.IsEmpty() == false)
                {
                    bands.Add(new AlexaEqualizerBand() { Name = AlexaSupportedEqualizerBands.TREBLE.ToString(), Value = ((int)this.TrebleReference.GetValue()) });
                }

                property.Value = bands;

                return property;
            }

            return null;
        }

        /// <summary>
        /// Returns the "mode" property when any mode action is set, or null otherwise; the value
        /// comes from CurrentModeReference if that is set, and from LastMode if not.
        /// </summary>
        private AlexaProperty GetModeProperty()
        {
            if (this.MovieFunctionReference.IsEmpty() == false || this.MusicFunctionReference.IsEmpty() == false || this.NightFunctionReference.IsEmpty() == false || this.SportFunctionReference.IsEmpty() == false || this.TVFunctionReference.IsEmpty() == false)
            {
                string currentMode = this.LastMode;
                if (this.CurrentModeReference.IsEmpty() == false)
                {
                    // The enum value is turned into text and searched for each mode name in turn;
                    // for example text containing "MUSIC" is reported as MUSIC.
                    currentMode = this.CurrentModeReference.GetValue().ToString();
                    // Contains is case-sensitive and the first hit wins in the order MOVIE, MUSIC,
                    // NIGHT, SPORT, TV, so text holding two names reports the earlier one.
                    if (currentMode.Contains(AlexaSupportedEqualizerModes.MOVIE.ToString()))
                    {
                        currentMode = AlexaSupportedEqualizerModes.MOVIE.ToString();
                    }
                    else if (currentMode.Contains(AlexaSupportedEqualizerModes.MUSIC.ToString()))
                    {
                        currentMode = AlexaSupportedEqualizerModes.MUSIC.ToString();
                    }
                    else if (currentMode.Contains(AlexaSupportedEqualizerModes.NIGHT.ToString()))
                    {
                        currentMode = AlexaSupportedEqualizerModes.NIGHT.ToString();
                    }
                    else if (currentMode.Contains(AlexaSupportedEqualizerModes.SPORT.ToString()))
                    {
                        currentMode = AlexaSupportedEqualizerModes.SPORT.ToString();
                    }
                    else if (currentMode.Contains(AlexaSupportedEqualizerModes.TV.ToString()))
                    {
                        currentMode = AlexaSupportedEqualizerModes.TV.ToString();
                    }
                    else
                    {
                        // When no mode name is found in the enum text, the last requested mode is
                        // reported instead.
                        currentMode = this.LastMode;
                    }
                }
                return new AlexaProperty()
                {
                    Namespace = this.InterfaceName,
                    Name = "mode",
                    Value = currentMode
                };
            }
            return null;
        }

        /// <summary>
        /// True when at least one of the three band and five mode references is set;
        /// CurrentModeReference alone does not count.
        /// </summary>
        protected override bool IsSet()
        {
            if (this.BassReference.IsEmpty() == true && this.MidRangeReference.IsEmpty() == true && this.TrebleReference.IsEmpty() == true &&
                this.MovieFunctionReference.IsEmpty() == true && this.MusicFunctionReference.IsEmpty() == true && this.NightFunctionReference.IsEmpty() == true && this.SportFunctionReference.IsEmpty() == true && this.TVFunctionReference.IsEmpty() == true)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Ignores its arguments and reports the whole bands property, so a change on one band
        /// sends the current values of every set band.
        /// </summary>
        private void BandsChanged(string deviceName, string propertyName, object value)
        {
            Endpoint.OnValueChanged(this.GetBandProperty(), this);
        }

        /// <summary>
        /// Ignores its arguments and reports the mode resolved by GetModeProperty, which may fall
        /// back to LastMode.
        /// </summary>
        private void ModeChanged(string deviceName, string propertyName, object value)
        {
            Endpoint.OnValueChanged(this.GetModeProperty(), this);
        }
    }
}
