/*
 * Holds one switch identity, an ID and a button, that telegrams are matched against, with custom
 * serialization under the keys "SwitchID" and "SwitchButton". The parameterless constructor gives
 * an empty ID and button A. The deserialization constructor swallows any read error, so a missing
 * or bad entry leaves the ID null or the button at A.
 */
using System;
using System.Runtime.Serialization;

namespace RenriLia.EnOcean.Common
{
    [Serializable()]
    public class EnOceanSwitch : ISerializable
    {
        public EnOceanSwitch()
        {
            SwitchID = "";
            SwitchButton = SwitchButtonEnum.A;
        }

        public EnOceanSwitch(string switchID, SwitchButtonEnum switchButton)
        {
            SwitchID = switchID;
            SwitchButton = switchButton;
        }

        public EnOceanSwitch(SerializationInfo info, StreamingContext ctxt)
        {
            // Errors are ignored, so a failure on the first key also skips the button, which stays
            // at its default A.
            try
            {
                SwitchID = (string)info.GetValue("SwitchID", typeof(string));
                SwitchButton = (SwitchButtonEnum)info.GetValue("SwitchButton", typeof(SwitchButtonEnum));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// These key names must match the ones read back in the deserialization constructor.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            info.AddValue("SwitchID", this.SwitchID);
            info.AddValue("SwitchButton", this.SwitchButton);
        }

        /// <summary>
        /// EnOcean switch ID refernced in telegrams
        /// </summary>
        public string SwitchID { get; set; }

        /// <summary>
        /// EnOcean switch button refernced in telegrams
        /// </summary>
        public SwitchButtonEnum SwitchButton { get; set; }
    }
}
