/*
 * Controls a zone audio player over the bus. The setters for source, repeat mode and volume, and
 * the play, stop, next and previous functions, each send a four-byte ZAudioControlRequest made of
 * a command and three parameters. When PropertiesSetterActionEnabled is false, the setters only
 * store the value and notify, without sending. Control responses and comma-separated text status
 * responses update the cached values and force property-change notifications. ConvertValues turns
 * stored integer source and repeat values into BOSEnum objects that use the same option lists as
 * OnCreate.
 */
using BOSCommon;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.ValueTypes;
using BOSCommon.Obsolete;
using RenriLia.SBus.Common;
using System;
using System.Collections.Generic;

namespace RenriLia.SBus.Device
{
    [Serializable]
    [NodeInfo(

      DisplayName = "ZAudio",
           Parents = "RenriLia.SBus.SBus, RenriLia.SBus; RenriLia.SBus.SBusFolder, RenriLia.SBus",
           Icon = "Audio.svg",
           Info = "Smart-Bus Zone-Audio 2")]
    class ZAudio : SBusDevice, IConvertValues
    {
        /// <summary>
        /// Mode is a 0-based index into the four source names; the device uses 1-based values.
        /// </summary>
        private BOSEnum mAudioSource = new BOSEnum();
        private int mVolume;
        /// <summary>
        /// Mode indexes None, Song, Album and All, and is sent to the device as Mode + 1.
        /// </summary>
        private BOSEnum mRepeat;

        public ZAudio() : base() { }
        public ZAudio(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }
        protected override void OnCreate()
        {
            base.OnCreate();
            mAudioSource = new BOSEnum();
            mAudioSource.CreateFromList(["SD Card", "Audio IN", "FTP Server", "FM Radio"]);

            mRepeat = new BOSEnum();
            mRepeat.CreateFromList([
                "None",
                "Song",
                "Album",
                "All"
            ]);
        }

        protected override void OnInit()
        {
            base.OnInit();
            // The direct casts throw InvalidCastException if a saved value has a different type.
            mAudioSource = (BOSEnum)Host.GetSavedValue("AudioSource", AudioSource);
            mVolume = (int)Host.GetSavedValue("Volume", Volume);
            mRepeat = (BOSEnum)Host.GetSavedValue("Repeat", Repeat);
        }

        [NodeValue(DisplayName = "Audio Source",
               Description = "Input surce of audio.",
               Template = "Setter")]
        public BOSEnum AudioSource
        {
            get => mAudioSource;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mAudioSource = value;
                    OnPropertyChanged();
                    return;
                }
                // Modes outside 0–3 are dropped without sending. Only Mode is copied into the
                // existing enum, so its option list is kept. Example: Mode 2 is sent as parameter1
                // = 3.
                if (value.Mode >= 0 && value.Mode <= 3)
                {
                    mAudioSource.Mode = value.Mode;
                    OnDataSend((int)ZAudioControlType.AudioSource, mAudioSource.Mode + 1, 0, 0);
                }
            }
        }

        [NodeValue(DisplayName = "Repeat",
               Description = "Repeat Options: Not Repeated=1 Repeat One Song=2, Repeat One Album= 3, Repeat All Album=4",
               Template = "Setter")]

        public BOSEnum Repeat
        {
            get => mRepeat;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mRepeat = value;
                    OnPropertyChanged();
                    return;
                }

                if (value.Mode >= 0 && value.Mode <= 3)
                {
                    mRepeat.Mode = value.Mode;
                    // Uses the same range check and the same 1-based mapping as AudioSource.
                    OnDataSend((int)ZAudioControlType.Repeat, value.Mode + 1, 0, 0);
                }
            }
        }

        [NodeValue(DisplayName = "Volume",
               Description = "Volume of audio. ",
               Template = "Dimmer")]

        public int Volume
        {
            get => mVolume;
            set
            {
                if (PropertiesSetterActionEnabled == false)
                {
                    mVolume = value;
                    OnPropertyChanged();
                    return;
                }

                // The device scale is reversed: volume 100 maps to 0 and volume 0 maps to 79.
                // Example: 40 gives 0.79 * 60 = 47.4, truncated to 47. The stored Volume changes
                // only when GetReceivedValue decodes the device's reply.
                if (value >= 0 && value <= 100)
                {
                    int parameter3 = (int)(0.79f * (100 - value));
                    OnDataSend((int)ZAudioControlType.Volume, 1, 3, parameter3);

                }
            }
        }

        [NodeFunction(DisplayName = "Play Source",
                      Description = "Play current source.")]
        public void PlaySource()
        {

            OnDataSend((int)ZAudioControlType.PlayControl, 3, 0, 0);
        }

        [NodeFunction(DisplayName = "Stop Source",
                      Description = "Stop current source.")]
        public void StopSource()
        {
            OnDataSend((int)ZAudioControlType.PlayControl, 4, 0, 0);
        }

        [NodeFunction(DisplayName = "Next",
                      Description = "Next Track/radio station.")]
        public void Next()
        {
            // Mode 3 is the fourth source name. For that source, Next sends AlbumControl with 5
            // instead of PlayControl with 2.
            if (AudioSource.Mode == 3)
                OnDataSend((int)ZAudioControlType.AlbumControl, 5, 0, 0);
            else
                OnDataSend((int)ZAudioControlType.PlayControl, 2, 0, 0);
        }

        [NodeFunction(DisplayName = "Previous",
                      Description = "Previous track/radio station.")]
        public void Previous()
        {
            // Mirrors Next: AlbumControl with 4 for the fourth source, otherwise PlayControl with
            // 1.
            if (AudioSource.Mode == 3)
                OnDataSend((int)ZAudioControlType.AlbumControl, 4, 0, 0);
            else
                OnDataSend((int)ZAudioControlType.PlayControl, 1, 0, 0);
        }

        /// <summary>
        /// The byte casts keep only the low byte of each argument, so values above 255 wrap.
        /// </summary>
        public void OnDataSend(int command, int parameter1, int parameter2, int parameter3)
        {
            byte[] dataContent = [
                (byte)command,
                (byte)parameter1,
                (byte)parameter2,
                (byte)parameter3
            ];
            OnDataSend(dataContent, SBusOperationCode.ZAudioControlRequest);
        }

        public override void GetReceivedValue(SBusMessage retData)
        {
            byte[] dataContent = retData.additionalContent;
            var opcode = BitConverter.ToString(retData.operationCode);


            if (opcode == BitConverter.ToString(SBusOperationCode.ZAudioControlResponse))
            {
                // Byte 0 echoes the command type, and any command type not listed is ignored.
                switch ((int)dataContent[0])
                {

                    case ((int)ZAudioControlType.AudioSource):
                        mAudioSource.Mode = (int)dataContent[1] - 1;
                        Host.ForcePropertyChange("AudioSource");
                        break;

                    case ((int)ZAudioControlType.Volume):
                        // Only a reply whose byte 1 is 1 carries a level, which is in byte 3; this
                        // matches what the Volume setter sends.
                        if (dataContent[1] == 1)
                        {
                            int val = (int)dataContent[3];
                            // Inverts the setter's scale and rounds to the nearest ten. Example:
                            // 47 gives 4700 / 79 = 59.49, then / 10 = 5.95, which rounds to 6; 6 ×
                            // 10 = 60, so mVolume = 100 - 60 = 40.
                            mVolume = 100 - (int)(Math.Round(100 * val / 79f / 10f) * 10);
                            Host.ForcePropertyChange("Volume");
                        }
                        break;

                    case ((int)ZAudioControlType.Repeat):
                        mRepeat.Mode = (int)dataContent[1] - 1;
                        Host.ForcePropertyChange("Repeat");
                        break;
                }
            }

            if (opcode == BitConverter.ToString(SBusOperationCode.ZAudioStatusResponse))
                //SMARTBUS,010DD6AE3DFE0D0B0000,04-07-03EE0D19,05-0201145000,[0000]
            {
                // Decodes the payload as text with the platform default encoding and splits it on
                // commas. More than four fields are required before fields 2 and 3 are read.
                string[] respData = System.Text.Encoding.Default.GetString(dataContent).Split(',');
                if (respData.Length > 4)
                {

                    // The two characters starting at index 3 are parsed as a decimal number, and
                    // Int32.Parse throws on non-digits. The result is then made 0-based.
                    int source = Int32.Parse(respData[2].Substring(3, 2));
                    mAudioSource.Mode = source - 1;
                    Host.ForcePropertyChange("AudioSource");

                    int vol = Int32.Parse(respData[3].Substring(3, 2));
                    // Applies the same inverted scale and rounding as the control reply.
                    mVolume = 100 - (int)(Math.Round(100 * vol / 79f / 10f) * 10);
                    Host.ForcePropertyChange("Volume");
                }
            }
        }

        /// <summary>
        /// Changes each matching entry in place and returns the same list. Entries whose Value is
        /// not an int pass through unchanged.
        /// </summary>
        public List<NodeValueData> ConvertValues(List<NodeValueData> input)
        {
            foreach (var conf in input)
            {
                if (conf.Name == "AudioSource" && conf.Value is int)
                {
                    var valueObj = new BOSEnum
                    {
                        Mode = (int)conf.Value
                    };
                    valueObj.CreateFromList(["SD Card", "Audio IN", "FTP Server", "FM Radio"]);
                    conf.Value = valueObj;
                }
                if (conf.Name == "Repeat" && conf.Value is int)
                {
                    var valueObj = new BOSEnum
                    {
                        Mode = (int)conf.Value
                    };
                    valueObj.CreateFromList([
                     "None",
                "Song",
                "Album",
                "All"
                ]);
                    conf.Value = valueObj;
                }
            }
            return input;
        }

        /// <summary>
        /// Each value is the command byte sent first in every control payload and echoed in byte 0
        /// of the responses.
        /// </summary>
        public enum ZAudioControlType
        {
            AudioSource = 1,
            Repeat = 2,
            AlbumControl = 3,
            PlayControl = 4,
            Volume = 5
        }
    }
}
