/*
 * Maps Google's Volume trait onto an integer value reference for the level, an optional boolean
 * reference for mute, and a configured maximum level. IsSet needs only the volume reference. When
 * the mute reference is also filled, attributes add volumeCanMuteAndUnmute and states add isMuted.
 * FulfillCommand handles absolute, relative and mute commands by writing through the references.
 * OnStartAsync and OnStopAsync attach and detach change handlers on both references in pairs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using BOSCommon.Object.Attributes;
using SollaRex.Common.Enums;
using SollaRex.Common.Data;
using SollaRex.Common.References;

namespace SollaRex.Common.Traits
{
    [Serializable]
    public class VolumeTrait : TraitBase
    {
        /// <summary>
        /// The setting's filter admits Int32 and Double sources. GetValue converts either one to
        /// int, so a double of 42.7 becomes 43.
        /// </summary>
        private GoogleValueInteger _VolumeReference;
        private int _VolumeMaxLevel;
        private GoogleValueBoolean _MuteReference;

        public VolumeTrait() : base()
        {
            this.VolumeReference = new GoogleValueInteger();
            this.MuteReference = new GoogleValueBoolean();
            // Default maximum of 100, sent as volumeMaxLevel and used as the upper bound for
            // relative steps.
            this.VolumeMaxLevel = 100;
        }

        public VolumeTrait(SerializationInfo info, StreamingContext contex)
            : base(info, contex)
        {
        }

        [SettingInfo(DisplayName = "Volume", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
        public GoogleValueInteger VolumeReference { get => this._VolumeReference; set { this._VolumeReference = value; OnPropertyChanged("VolumeReference"); } }

        [SettingInfo(DisplayName = "Volume Max Level", Description = "The maximum volume level, assuming a baseline of 0 (mute).")]
        public int VolumeMaxLevel { get => this._VolumeMaxLevel; set { this._VolumeMaxLevel = value; OnPropertyChanged("VolumeMaxLevel"); } }

        [SettingInfo(DisplayName = "Mute", Description = "[Optional]", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public GoogleValueBoolean MuteReference { get => this._MuteReference; set { this._MuteReference = value; OnPropertyChanged("MuteReference"); } }

        protected async override Task OnStartAsync()
        {
            await base.OnStartAsync();
            this.VolumeReference.PropertyChanged += PropertyChanged;
            // Subscribes to the mute reference even when it is empty, and OnStopAsync removes both
            // handlers.
            this.MuteReference.PropertyChanged += PropertyChanged;
        }

        protected async override Task OnStopAsync()
        {
            await base.OnStopAsync();
            this.VolumeReference.PropertyChanged -= PropertyChanged;
            this.MuteReference.PropertyChanged -= PropertyChanged;
        }

        public override void GetAttributes(GoogleDevice device)
        {
            if (!this.IsSet())
                return;

            device.Traits.Add("action.devices.traits.Volume");
            device.AddAttribute("volumeMaxLevel", JToken.FromObject(this.VolumeMaxLevel));
            // volumeCanMuteAndUnmute is sent only when a mute reference is filled, and then always
            // as true.
            if (!this.MuteReference.Empty)
                device.AddAttribute("volumeCanMuteAndUnmute", JToken.FromObject(true));
        }

        public override void GetStates(JObject jStates)
        {
            if (!this.IsSet())
                return;

            // currentVolume always appears once the trait is set, and isMuted appears only with a
            // filled mute reference.
            this.AddState(jStates, "currentVolume", (int)this.VolumeReference.GetValue());
            if (!this.MuteReference.Empty)
                this.AddState(jStates, "isMuted", (bool)MuteReference.GetValue());
        }

        public override bool IsSet()
        {
            if (this.VolumeReference.Empty)
                return false;

            return true;
        }

        protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
        {
            if (command.Command == "action.devices.commands.mute")
            {
                var mute = command.Params["mute"].ToObject<bool>();
                this.MuteReference.SetReferenceValue(mute);
            }
            else if (command.Command == "action.devices.commands.setVolume")
            {
                // An absolute level is written as received, without the 0 to VolumeMaxLevel bounds
                // that volumeRelative applies.
                var level = command.Params["volumeLevel"].ToObject<int>();
                this.VolumeReference.SetReferenceValue(level);
            }
            else if (command.Command == "action.devices.commands.volumeRelative")
            {
                int step = command.Params["relativeSteps"].ToObject<int>();
                // Relative steps are added to the current level and kept between 0 and
                // VolumeMaxLevel: 95 plus 10 gives 100 when VolumeMaxLevel is 100.
                int level = (int)this.VolumeReference.GetValue();
                // A negative step that would go below zero stops at 0, so level 5 with -10 gives
                // 0.
                level = Math.Max(0, Math.Min(level + step, this.VolumeMaxLevel));
                this.VolumeReference.SetReferenceValue(level);
            }

            // Unmatched commands return SUCCESS with no change.
            return ExecuteStateEnum.SUCCESS;
        }

        /// <summary>
        /// Built anew on each get, with the three commands handled above.
        /// </summary>
        protected override List<string> SupportedCommands => new()
        {
            "action.devices.commands.mute",
            "action.devices.commands.setVolume",
            "action.devices.commands.volumeRelative"
        };

    }
}
