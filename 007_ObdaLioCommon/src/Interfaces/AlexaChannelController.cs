/*
 * Maps a channel-number reference and a channel-name enum reference onto the
 * Alexa.ChannelController capability. The controller counts as set when either reference is bound.
 * GetProperties reports each bound reference, the enum as callSign and the integer as number.
 * HandleDirective handles ChangeChannel and SkipChannels and then returns the current properties.
 * The handlers attached in OnStartAsync forward later changes of either reference to the endpoint.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObdaLio.Common.Common;
using ObdaLio.Common.Enums;
using ObdaLio.Common.Properties;
using ObdaLio.Helpers;
using BOSCommon.Object.Attributes;
using BOSCommon.References.Common;
using BOSCommon.ValueTypes;

namespace ObdaLio.Common.Interfaces
{
    [Serializable]
    public class AlexaChannelController : AlexaCapabilityInterface
    {
        public AlexaChannelController()
        {
            ChannelNamesReference = new AlexaBOSEnumProperty();
            ChannelNumberReference = new AlexaIntegerProperty();
        }

        /// <summary>
        /// Deserialization constructor; it creates neither property object here.
        /// </summary>
        public AlexaChannelController(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex)
        {

        }

        public override string InterfaceName { get => "Alexa.ChannelController"; }

        AlexaBOSEnumProperty _channelNamesReference;
        [SettingInfo(DisplayName = "Channel Names Enum", Description = "Channel names.", ObjectReferenceTypeFilter = "BOSCommon.ValueTypes.BOSEnum, BOSCommon")]
        public AlexaBOSEnumProperty ChannelNamesReference { get => _channelNamesReference; set { _channelNamesReference = value; OnPropertyChanged("ChannelNamesReference"); } }

        AlexaIntegerProperty _channelNumberReference;
        [SettingInfo(DisplayName = "Channel Number Reference", Description = "Channel number.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
        public AlexaIntegerProperty ChannelNumberReference { get => _channelNumberReference; set { _channelNumberReference = value; OnPropertyChanged("ChannelNumberReference"); } }

        #region Start/Stop Methods
        /// <summary>
        /// Both handlers are attached after the base start. OnStopAsync removes both after the base
        /// stop.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            ChannelNamesReference.PropertyChanged += PropertyChanged_ChannelName;
            ChannelNumberReference.PropertyChanged += PropertyChanged_ChannelNumber;
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            ChannelNamesReference.PropertyChanged -= PropertyChanged_ChannelName; ;
            ChannelNumberReference.PropertyChanged -= PropertyChanged_ChannelNumber; ;
        }
        #endregion Start/Stop Methods

        /// <summary>
        /// Returns null when neither reference is bound. Otherwise it describes one retrievable
        /// property named channel.
        /// </summary>
        public override AlexaCapability GetCapability()
        {
            if (!IsSet())
            {
                return null;
            }

            AlexaCapability capability = new AlexaCapability(this.InterfaceName)
            {
                Properties =
                {
                    Supported = new List<ObdaLio.Common.Properties.AlexaSupportedProperty>()
                    {
                        new AlexaSupportedProperty()
                        {
                            Name = "channel"
                        }
                    },
                    ProactivelyReported = this.ProactivelyReported,
                    Retrievable = true
                }
            };

            return capability;
        }

        /// <summary>
        /// An unknown directive name or a missing payload field produces no error response here.
        /// Nothing is written, and a normal response with the current properties is returned.
        /// </summary>
        public override AlexaResponse HandleDirective(AlexaDirective directive)
        {
            if (!IsSet())
            {
                return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.NO_SUCH_ENDPOINT, "Endpoint does not exist.");
            }

            string directiveName = directive.Header.Name;

            if (directiveName == "ChangeChannel")
            {
                if (directive.Payload.Channel != null)
                {
                    // A channel number takes precedence; the call sign is consulted only when no
                    // number is given and the name enum is bound.
                    if (!string.IsNullOrEmpty(directive.Payload.Channel.Number))
                    {
                        string number = directive.Payload.Channel.Number;
                        ChannelNumberReference.SetValue(int.Parse(number));
                    }
                    else if (!string.IsNullOrEmpty(directive.Payload.Channel.CallSign) && !ChannelNamesReference.Empty)
                    {
                        // The call sign is matched against each enum item's Text, ignoring case
                        // under the invariant culture. The first match sets the enum's Mode to
                        // that item's Value and ends the search; no match leaves Mode unchanged.
                        BOSEnum channelNamesEnum = (BOSEnum)ChannelNamesReference.Value;

                        foreach (EnumItem item in channelNamesEnum.StatusValues)
                        {
                            if (item.Text.Equals(directive.Payload.Channel.CallSign, StringComparison.InvariantCultureIgnoreCase))
                            {
                                channelNamesEnum.Mode = item.Value;
                                break;
                            }
                        }
                    }
                }
            }
            else if (directiveName == "SkipChannels")
            {
                // A missing ChannelCount changes nothing.
                if (directive.Payload.ChannelCount.HasValue)
                {
                    int channelCount = directive.Payload.ChannelCount.Value;
                    // The count is added to the current number, with a lower bound of 0 and no
                    // upper bound. For example, 5 with -8 gives -3, stored as 0; 5 with +3 gives
                    // 8.
                    int newChannelCount = (int)ChannelNumberReference.GetValue() + channelCount;

                    if (newChannelCount < 0)
                    {
                        newChannelCount = 0;
                    }

                    ChannelNumberReference.SetValue(newChannelCount);
                }
            }

            var response = AlexaResponseHelper.CreateAlexaResponse(directive, "Response", "Alexa");
            response.Context.Properties = GetProperties();

            return response;
        }

        /// <summary>
        /// Each bound reference contributes one property, so the list holds zero, one or two
        /// entries.
        /// </summary>
        public override List<AlexaProperty> GetProperties()
        {
            List<AlexaProperty> properties = new List<AlexaProperty>();

            if (!ChannelNamesReference.Empty)
            {
                properties.Add(ChannelNamesReference.GetProperty(this.InterfaceName, "callSign"));
            }

            if (!ChannelNumberReference.Empty)
            {
                properties.Add(ChannelNumberReference.GetProperty(this.InterfaceName, "number"));
            }

            return properties;
        }

        /// <summary>
        /// Each handler ignores its arguments and reports a freshly read property for its own
        /// reference, under the matching name.
        /// </summary>
        void PropertyChanged_ChannelName(string deviceName, string propertyName, object value)
        {
            this.Endpoint.OnValueChanged(ChannelNamesReference.GetProperty(this.InterfaceName, "callSign"), this);
        }

        void PropertyChanged_ChannelNumber(string deviceName, string propertyName, object value)
        {
            this.Endpoint.OnValueChanged(ChannelNumberReference.GetProperty(this.InterfaceName, "number"), this);
        }

        /// <summary>
        /// The controller is set when at least one of the two references is bound.
        /// </summary>
        protected override bool IsSet()
        {
            if (ChannelNamesReference.Empty && ChannelNumberReference.Empty)
            {
                return false;
            }

            return true;
        }
    }
}
