/*
 * Publishes a speaker as an accessory with one service that holds a required mute reference and an
 * optional volume reference. OnCreate creates both references and numbers them 9 and 10.
 * OnStartAsync appends them to the inherited ReferenceList after the base start. GetAccessoryData
 * builds the service from that list, but only once mute is set.
 */
using System;
using System.Threading.Tasks;
using BOSCommon.Node.Attributes;
using ZalraNor.Devices.Base;
using ZalraNor.HAP.Service;
using ZalraNor.References;

namespace ZalraNor.Devices
{

    [Serializable]
    [NodeInfo(DisplayName = "Speaker", Icon = "Speaker.svg", Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
    public class Speaker : HAPDevice
    {
        /// <summary>
        /// Both fields are null until OnCreate assigns them.
        /// </summary>
        private Mute _MuteReference;
        private Volume _VolumeReference;

        #region public methods
        public Speaker() { }
        public Speaker(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }
        #endregion

        #region public properties
        /// <summary>
        /// Mute is the only value GetAccessoryData checks; volume may stay unset and is still
        /// listed.
        /// </summary>
        [NodeSetting(Category = "	Required", DisplayName = "[Required] Mute", Description =
            "A Mute characteristic allows the control of audio output accessory. Meaning of values:\r\n" +
            "false - Audio is On\r\n" +
            "true - There is no Audio")]
        public Mute MuteReference
        {
            get => _MuteReference;
            set
            {
                _MuteReference = value;
                OnPropertyChanged(nameof(MuteReference));
            }
        }

        [NodeSetting(Category = "Optional", DisplayName = "Volume", Description =
            "A Volume characteristic allows the control of input or output volume of an " +
            "audio input or output accessory respectively. The value of this " +
            "characteristic indicates the percentage of the maximum volume supported by " +
            "the service. Minimum value is 0, maximum value is 100.")]
        public Volume VolumeReference
        {
            get => _VolumeReference;
            set
            {
                _VolumeReference = value;
                OnPropertyChanged(nameof(VolumeReference));
            }
        }
        #endregion

        #region public methods
        protected override void OnCreate()
        {
            base.OnCreate();

            MuteReference = new();
            VolumeReference = new();

            // 9 and 10 follow the 8 given to the service, in the same order as the references are
            // added to ReferenceList.
            MuteReference.Iid = 9;
            VolumeReference.Iid = 10;
        }
        
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            
            // These are added after the base start completes, so the list holds them only once
            // OnStartAsync has run.
            ReferenceList.Add(MuteReference);
            ReferenceList.Add(VolumeReference);
        }

        #region HAP Methods
        public override HAP.Accessory GetAccessoryData()
        {
            // An unset mute returns null before the base accessory is requested; an unset volume
            // does not.
            if (!MuteReference.IsSet())
                return null;

            var accessory = base.GetAccessoryData();

            if (accessory == null)
                return null;

            // The service receives every entry in ReferenceList under the fixed type string,
            // including volume.
            var service = new HAPService("113", 8, ReferenceList);

            accessory.Services.Add(service);

            return accessory;
        }
        #endregion
        #endregion
    }
}
