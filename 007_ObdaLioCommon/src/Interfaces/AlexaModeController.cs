/*
 * Presents an enumeration setting to Alexa as a named, instance-specific mode controller.
 * GetCapability builds the mode list from the enum's entries, labels the controller with
 * FriendlyName and tags it with the host's name as the instance; GetProperties tags the mode
 * property with the same instance. SetMode picks an enum item by its text, and AdjustMode steps
 * the numeric Mode by a delta. Both change the mode only when the target item exists. A handler
 * attached in OnStartAsync and removed in OnStopAsync pushes mode changes to the endpoint. IsSet
 * requires both a non-blank FriendlyName and a non-empty enum.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using ObdaLio.Common.Common;
using ObdaLio.Common.Properties;
using ObdaLio.Helpers;
using ObdaLio.Common.Enums;
using BOSCommon.Object.Attributes;
using BOSCommon;
using BOSCommon.ValueTypes;
using System.ComponentModel;

namespace ObdaLio.Common.Interfaces
{
    [Serializable()]    
    public class AlexaModeController : AlexaCapabilityInterface
    {
        /// <summary>
        /// Starts with a blank name, so a new object reports IsSet as false until FriendlyName is
        /// filled in.
        /// </summary>
        public AlexaModeController()
            : base()
        {
            FriendlyName = "";
            ModesEnum = new AlexaBOSEnumProperty();
            Ordered = false;
        }

        public AlexaModeController(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex)
        {

        }

        #region BOSSetting Implementation

        private string mFriendlyName;
        private AlexaBOSEnumProperty mModesEnum;
        /// <summary>
        /// Copied unchanged into capability.Configuration.Ordered.
        /// </summary>
        private bool mOrdered;
        

        [SettingInfo(DisplayName = "Friendly Name")]
        public string FriendlyName
        {
            get
            {
                return mFriendlyName;
            }

            set
            {
                mFriendlyName = value;
                this.OnPropertyChanged("FriendlyName");
            }
        }

        [SettingInfo(DisplayName = "Modes Enum", ObjectReferenceTypeFilter = "BOSCommon.ValueTypes.BOSEnum, BOSCommon")]
        public AlexaBOSEnumProperty ModesEnum
        {
            get
            {
                return mModesEnum;
            }

            set
            {
                mModesEnum = value;

                this.OnPropertyChanged("ModesEnum");
            }
        }

        [SettingInfo(DisplayName = "Ordered")]
        public bool Ordered
        {
            get
            {
                return mOrdered;
            }

            set
            {
                mOrdered = value;
                this.OnPropertyChanged("Ordered");
            }
        }

        #endregion

        // ModeController interface
        public override string InterfaceName
        {
            get { return "Alexa.ModeController"; }
        }

        /// <summary>
        /// The host's name serves as the Alexa instance. It is null when there is no host, and that
        /// null then flows into both the capability and the reported property.
        /// </summary>
        private string Instance
        {
            get { return this.Host?.Name; }
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            ModesEnum.PropertyChanged += ModesEnum_PropertyChanged;
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            ModesEnum.PropertyChanged -= ModesEnum_PropertyChanged;
        }
        #region AlexaCapabilityInterface

        public override AlexaCapability GetCapability()
        {
            //validate for empty name
            if (!IsSet())
            {
                return null;
            }
            AlexaCapability capability = new AlexaCapability(this.InterfaceName);

            //enable supported directives
            capability.Properties.Supported.Add(new AlexaSupportedProperty()
            {
                Name = "mode"
            });
            capability.Properties.ProactivelyReported = this.ProactivelyReported;
            capability.Properties.Retrievable = true;

            // Friendly names are published with locale en-US, both for the controller and for each
            // mode.
            capability.CapabilityResources = new AlexaCapabilityResources();
            AlexaFriendlyName friendlyName = new AlexaFriendlyName()
            {
                Type = "text",
                Value = { Locale = "en-US", Text = FriendlyName }
            };
            capability.CapabilityResources.FriendlyNames.Add(friendlyName);

            capability.Configuration = new AlexaConfiguration();
            capability.Configuration.SupportedModes = new List<AlexaSupportedMode>();
            // Each enum entry becomes a supported mode whose value and spoken label are the same
            // string.
            foreach (string mode in this.ModesEnum.GetEnumList())
            {
                AlexaFriendlyName FN = new AlexaFriendlyName()
                {
                    Type = "text",
                    Value = { Locale = "en-US", Text = mode }
                };
                AlexaSupportedMode asMode = new AlexaSupportedMode()
                {
                    Value = mode
                };
                asMode.ModeResources.FriendlyNames.Add(FN);
                capability.Configuration.SupportedModes.Add(asMode);
            }
            capability.Configuration.Ordered = this.Ordered;
            // Must match the Instance that GetProperties sets, so reported states tie back to this
            // capability.
            capability.Instance = this.Instance;

            return capability;
        }

        public override AlexaResponse HandleDirective(AlexaDirective directive)
        {
            if (!IsSet())
            {
                return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.NO_SUCH_ENDPOINT, "Endpoint does not exist.");
            }

            switch (directive.Header.Name)
            {
                case "SetMode":
                {
                    if (directive.Payload.Mode != null)
                    {
                        BOSEnum mode = (BOSEnum)ModesEnum.Value;

                        // The text match ignores case; the first matching item wins and the loop
                        // stops. If nothing matches, Mode stays as it was and the response still
                        // reports the current mode.
                        foreach (EnumItem enumVal in mode.StatusValues)
                        {
                            if (enumVal.Text.Equals(directive.Payload.Mode, StringComparison.InvariantCultureIgnoreCase))
                            {
                                mode.Mode = enumVal.Value;
                                break;
                            }
                        }
                    }
                }
                break;

                case "AdjustMode":
                {
                    if (directive.Payload.ModeDelta != null)
                    {
                        // The delta is added to the numeric Mode value, not to a position in the
                        // list. For example, Mode 2 with delta -1 gives 1, which is applied only
                        // if some item has Value 1. A result that matches no item value leaves
                        // Mode untouched.
                        BOSEnum mode = (BOSEnum)ModesEnum.Value;

                        // calculate new mode
                        int newValue = mode.Mode + (int)directive.Payload.ModeDelta;

                        // guard mode within enum list
                        if (mode.StatusValues.Exists(x => x.Value == newValue))
                        {
                            mode.Mode = newValue;
                        }
                    }
                }
                break;
            }

            // Both handled directives end here, whether or not the mode changed, and the response
            // carries the current mode.
            AlexaResponse response = AlexaResponseHelper.CreateAlexaResponse(directive, "Response", "Alexa");
            response.Context.Properties = GetProperties();

            return response;
        }

        /// <summary>
        /// Always returns exactly one instance-tagged property, without an emptiness check.
        /// ModesEnum_PropertyChanged relies on this when it takes element zero.
        /// </summary>
        public override List<AlexaProperty> GetProperties()
        {
            List<AlexaProperty> properties = new List<AlexaProperty>();
            AlexaProperty x = ModesEnum.GetProperty(this.InterfaceName, "mode");
            x.Instance = Instance;
            properties.Add(x);
            return properties;

        }

        
        #endregion

        protected override bool IsSet()
        {
            // A name that is only whitespace counts as missing.
            if (string.IsNullOrWhiteSpace(FriendlyName) || ModesEnum.IsEmpty())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The parameters are ignored; the instance-tagged property is rebuilt through
        /// GetProperties.
        /// </summary>
        private void ModesEnum_PropertyChanged(string deviceName, string propertyName, object value)
        {
            var properties = GetProperties();

            // Report change
            Endpoint.OnValueChanged(properties[0], this);
        }
    }
}
