/*
 * Exposes an enumeration-valued setting to Alexa as an input-selection capability. Both
 * constructors fill a fixed list of input names, which GetCapability passes to
 * InputReference.GetEnumValues when it advertises the supported inputs. HandleDirective accepts
 * only SelectInput. It finds the enum item whose text matches the requested input, writes that
 * item's value into the enum's Mode, and replies with the properties from GetProperties. IsSet
 * gates both calls: while no reference is bound, no capability is advertised and every directive
 * gets a no-such-endpoint error.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObdaLio.Common.Interfaces;
using ObdaLio.Common.Properties;
using ObdaLio.Helpers;
using ObdaLio.Common.Enums;
using ObdaLio.Common.Common;
using BOSCommon.ValueTypes;
using BOSCommon;
using BOSCommon.Object.Attributes;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ObdaLio.Common.Interfaces
{
    [Serializable()]    
    public class AlexaInputController : AlexaCapabilityInterface
    {
        /// <summary>
        /// Creates a fresh AlexaBOSEnumProperty for InputReference so the Empty checks in IsSet and
        /// GetProperties have an object to read.
        /// </summary>
        public AlexaInputController()
            : base()
        {
             // The names are upper case, with a space before any number. Only the capability
             // report uses this list; HandleDirective matches against the enum's own item texts
             // instead.
             mValidInputs = new List<string>() {   "AUX 1",
                    "AUX 2",
                    "AUX 3",
                    "AUX 4",
                    "AUX 5",
                    "AUX 6",
                    "AUX 7",
                    "BLURAY",
                    "CABLE",
                    "CD",
                    "COAX 1",
                    "COAX 2",
                    "COMPOSITE 1",
                    "DVD",
                    "GAME",
                    "HD RADIO",
                    "HDMI 1",
                    "HDMI 2",
                    "HDMI 3",
                    "HDMI 4",
                    "HDMI 5",
                    "HDMI 6",
                    "HDMI 7",
                    "HDMI 8",
                    "HDMI 9",
                    "HDMI 10",
                    "HDMI ARC",
                    "INPUT 1",
                    "INPUT 2",
                    "INPUT 3",
                    "INPUT 4",
                    "INPUT 5",
                    "INPUT 6",
                    "INPUT 7",
                    "INPUT 8",
                    "INPUT 9",
                    "INPUT 10",
                    "IPOD",
                    "LINE 1",
                    "LINE 2",
                    "LINE 3",
                    "LINE 4",
                    "LINE 5",
                    "LINE 6",
                    "LINE 7",
                    "MEDIA PLAYER",
                    "OPTICAL 1",
                    "OPTICAL 2",
                    "PHONO",
                    "PLAYSTATION",
                    "PLAYSTATION 3",
                    "PLAYSTATION 4",
                    "SATELLITE",
                    "SMARTCAST",
                    "TUNER",
                    "TV",
                    "USB DAC",
                    "VIDEO 1",
                    "VIDEO 2",
                    "VIDEO 3" };
            InputReference = new AlexaBOSEnumProperty();
        }

        /// <summary>
        /// Deserialization constructor. It rebuilds the same input list here rather than reading it
        /// from info, and it does not create InputReference. Keep both copies of the list
        /// identical, or objects built one way would advertise different inputs from objects built
        /// the other way.
        /// </summary>
        public AlexaInputController(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {
            mValidInputs = new List<string>() {   "AUX 1",
                    "AUX 2",
                    "AUX 3",
                    "AUX 4",
                    "AUX 5",
                    "AUX 6",
                    "AUX 7",
                    "BLURAY",
                    "CABLE",
                    "CD",
                    "COAX 1",
                    "COAX 2",
                    "COMPOSITE 1",
                    "DVD",
                    "GAME",
                    "HD RADIO",
                    "HDMI 1",
                    "HDMI 2",
                    "HDMI 3",
                    "HDMI 4",
                    "HDMI 5",
                    "HDMI 6",
                    "HDMI 7",
                    "HDMI 8",
                    "HDMI 9",
                    "HDMI 10",
                    "HDMI ARC",
                    "INPUT 1",
                    "INPUT 2",
                    "INPUT 3",
                    "INPUT 4",
                    "INPUT 5",
                    "INPUT 6",
                    "INPUT 7",
                    "INPUT 8",
                    "INPUT 9",
                    "INPUT 10",
                    "IPOD",
                    "LINE 1",
                    "LINE 2",
                    "LINE 3",
                    "LINE 4",
                    "LINE 5",
                    "LINE 6",
                    "LINE 7",
                    "MEDIA PLAYER",
                    "OPTICAL 1",
                    "OPTICAL 2",
                    "PHONO",
                    "PLAYSTATION",
                    "PLAYSTATION 3",
                    "PLAYSTATION 4",
                    "SATELLITE",
                    "SMARTCAST",
                    "TUNER",
                    "TV",
                    "USB DAC",
                    "VIDEO 1",
                    "VIDEO 2",
                    "VIDEO 3" };
        }

        /// <summary>
        /// Interface name placed on the advertised capability and on every property that
        /// GetProperties returns.
        /// </summary>
        public override string InterfaceName
        {
            get { return "Alexa.InputController"; }
        }

        /// <summary>
        /// Always true, so the proactive-reporting setting is turned off for this interface.
        /// GetCapability also declares no supported properties here, only Inputs.
        /// </summary>
        public override bool DisableProactivelyReportedSetting
        {
            get { return true; }
        }

        #region BOSSetting Implementation

        private AlexaBOSEnumProperty mInputReference;
        /// <summary>
        /// Input names handed to GetEnumValues. Both constructors assign this field, so it is not
        /// null after construction.
        /// </summary>
        private List<string> mValidInputs;
        /// <summary>
        /// The setting only offers references to BOSEnum values, and HandleDirective relies on that
        /// when it casts InputReference.Value to BOSEnum.
        /// </summary>
        [SettingInfo(DisplayName = "Input Reference", Description = "It is used for changing the input of an entertainment device. Alexa, change the *input* to *input name*. See Alexa.InputController for more info. Valid values are: AUX 1, AUX 2, AUX 3, AUX 4, AUX 5, AUX 6, AUX 7, BLURAY, CABLE, CD, COAX 1, COAX 2, COMPOSITE 1, DVD, GAME, HD RADIO, HDMI 1, HDMI 2, HDMI 3, HDMI 4, HDMI 5, HDMI 6, HDMI 7, HDMI 8, HDMI 9, HDMI 10, HDMI ARC, INPUT 1, INPUT 2, INPUT 3, INPUT 4, INPUT 5, INPUT 6, INPUT 7, INPUT 8, INPUT 9, INPUT 10, IPOD, LINE 1, LINE 2, LINE 3, LINE 4, LINE 5, LINE 6, LINE 7, MEDIA PLAYER, OPTICAL 1, OPTICAL 2, PHONO, PLAYSTATION, PLAYSTATION 3, PLAYSTATION 4, SATELLITE, SMARTCAST, TUNER, TV, USB DAC, VIDEO 1, VIDEO 2, VIDEO 3, XBOX.", ObjectReferenceTypeFilter = "BOSCommon.ValueTypes.BOSEnum, BOSCommon")]
        public AlexaBOSEnumProperty InputReference
        {
            get
            {
                return mInputReference;
            }

            set
            {
                mInputReference = value;
                this.OnPropertyChanged("InputReference");
            }
        }
        #endregion

        #region AlexaCapabilityInterface

        /// <summary>
        /// Returns null while no reference is bound. Otherwise it builds a capability whose Inputs
        /// come from the enum property combined with mValidInputs.
        /// </summary>
        public override AlexaCapability GetCapability()
        {
            if (!IsSet())
            {
                return null;
            }
            AlexaCapability capability = new AlexaCapability(this.InterfaceName);
            
            capability.Inputs = InputReference.GetEnumValues(mValidInputs);

            return capability;
        }

        public override AlexaResponse HandleDirective(AlexaDirective directive)
        {
            if (!IsSet())
            {
                return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.NO_SUCH_ENDPOINT, "Endpoint does not exist.");
            }

            // Only SelectInput is handled here; any other directive name goes to the
            // INVALID_DIRECTIVE branch below.
            if (directive.Header.Name == "SelectInput")
            {
                BOSEnum mode = (BOSEnum)InputReference.Value;

                // The search runs over the enum's own items. Because case is ignored, a payload
                // input of "hdmi 1" matches an item whose text is "HDMI 1", and that item's Value
                // becomes the new Mode. The first match wins, since the method returns right away.
                foreach(EnumItem enumVal in mode.StatusValues)
                {
                    if (enumVal.Text.Equals(directive.Payload.Input, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Mode is written before the response is built, so GetProperties reads the
                        // enum after the change.
                        mode.Mode = enumVal.Value;

                        AlexaResponse response = AlexaResponseHelper.CreateAlexaResponse(directive, "Response", "Alexa");
                        response.Context.Properties = GetProperties();

                        return response;
                    }
                }
            }
            else
            {
                return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.INVALID_DIRECTIVE, "Directive is not valid.");

            }
            // Reached only for SelectInput when no item text matched the requested input.
            return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.INVALID_VALUE, "Value is not valid.");
        }

        /// <summary>
        /// Returns an empty list while no reference is bound, and otherwise a single entry named
        /// "input".
        /// </summary>
        public override List<AlexaProperty> GetProperties()
        {
            List<AlexaProperty> properties = new List<AlexaProperty>();
            if (!InputReference.Empty)
            {
                properties.Add(InputReference.GetProperty(this.InterfaceName, "input"));
            }
            return properties;
        }

        
        #endregion

        protected override bool IsSet()
        {
            if (InputReference.Empty)
            {
                return false;
            }
            return true;
        }
    }
}
