/*
 * Exposes a channel-switching device to Google Smart Home as the Channel trait, using one BOSEnum
 * reference both as the channel list and as the current channel. GetAttributes turns the enum's
 * status values into the advertised channel list. FulfillCommand selects a channel by code or
 * number, or steps relative to the current one within the list bounds. No state is reported.
 */
using System.Runtime.Serialization;
using BOSCommon.ValueTypes;
using SollaRex.Common.Attributes;
using SollaRex.Common.Data;
using SollaRex.Common.Enums;
using SollaRex.Common.References;
using BOSCommon.Object.Attributes;
using Newtonsoft.Json.Linq;

namespace SollaRex.Common.Traits
{
	[Serializable]
    public class ChannelTrait : TraitBase
    {
        public ChannelTrait() : base()
        {
            ChannelsReference = new GoogleValueBOSEnum();
        }

        public ChannelTrait(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{
		}

		private GoogleValueBOSEnum channelsReference;

		[SettingInfo(DisplayName = "Channels", Description = "List of channels.", ObjectReferenceTypeFilter = "BOSCommon.ValueTypes.BOSEnum, BOSCommon")]
		public GoogleValueBOSEnum ChannelsReference
		{
			get
			{
				return channelsReference;
			}
			set
			{
				channelsReference = value;
                OnPropertyChanged(nameof(ChannelsReference));
			}
		}

		protected override async Task OnStartAsync()
		{
			await base.OnStartAsync();
            ChannelsReference.PropertyChanged += PropertyChanged;
		}

		protected override async Task OnStopAsync()
		{
			await base.OnStopAsync();
            ChannelsReference.PropertyChanged -= PropertyChanged;
        }


        public override void GetAttributes(GoogleDevice device)
        {
            if (!IsSet()) { return; }

            device.Traits.Add("action.devices.traits.Channel");

            // For each status value, its Text serves as both key and sole name and its Value as
            // the channel number; for example, Text "News" with Value 5 becomes key "News", names
            // ["News"], number "5".
            if (ChannelsReference.Value is BOSEnum channels)
            {
                List<Channel> result = new List<Channel>();
                foreach (var item in channels.StatusValues)
                {
                    var channel = new Channel()
                    {
                        Key = item.Text,
                        Names = new List<string> { item.Text },
                        Number = item.Value.ToString()
                    };
                    result.Add(channel);
                }
                device.Attributes.Add("availableChannels", JToken.FromObject(result));
            }
        }

        /// <summary>
        /// The state payload is left unchanged for this trait.
        /// </summary>
        public override void GetStates(JObject jStates)
        {
            // no properties defined
        }

        public override bool IsSet()
        {
            if (ChannelsReference.Empty)
            {
                return false;
            }
            return true;
        }
        protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
        {
            if (command.Command == "action.devices.commands.selectChannel")
            {
                // A channelCode takes precedence over channelNumber; when neither is present,
                // nothing is written and SUCCESS is still returned.
                if (command.Params.ContainsKey("channelCode"))
                {
                    var key = command.Params["channelCode"].ToObject<string>();
                    ChannelsReference.SetReferenceValue(key);
                }
                else if (command.Params.ContainsKey("channelNumber"))
                {
                    var number = command.Params["channelNumber"].ToObject<string>();
                    // The number is passed to the reference as a string, the same way as a code.
                    ChannelsReference.SetReferenceValue(number);
                }
            }
            else if (command.Command == "action.devices.commands.relativeChannel")
            {
                var relativeChange = command.Params["relativeChannelChange"].ToObject<int>();
                BOSEnum currentChannel = (BOSEnum)this.ChannelsReference.GetValue();
                BOSEnum channels = (BOSEnum)this.ChannelsReference.Value;

                // Position is found by matching each status value's Value against the current
                // Mode; with no match FindIndex gives -1, so a change of +1 lands on the first
                // channel.
                var currentIndex = channels.StatusValues.FindIndex(x => x.Value == currentChannel.Mode);
                currentIndex += relativeChange;
                // The index is clamped to the list: with 5 channels, current index 3 and a change
                // of +4, 7 becomes 4, the last channel.
                if (currentIndex < 0) { currentIndex = 0; }
                if (currentIndex > channels.StatusValues.Count - 1) { currentIndex = channels.StatusValues.Count - 1; }

                // The target is written by its Text, which is the key advertised in GetAttributes.
                ChannelsReference.SetReferenceValue(channels.StatusValues[currentIndex].Text);
            }
            else if (command.Command == "action.devices.commands.returnChannel")
            {
                // returnChannel is listed as supported but always reports ERROR.
                return ExecuteStateEnum.ERROR;
            }
            return ExecuteStateEnum.SUCCESS;
        }

        protected override List<string> SupportedCommands => new List<string>(3)
        {
            "action.devices.commands.selectChannel",
            "action.devices.commands.relativeChannel",
            "action.devices.commands.returnChannel"
        };
    }
}
