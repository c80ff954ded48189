using System;
using BOSCommon.Object.Attributes;

namespace BOSCommon.Client.Actions
{
    /// <summary>
    /// Client action: play a sound file of the media library.
    /// </summary>
    [Serializable]
    [Editor("General.TypeEditors.SoundPathTypeEditor")]
    public class PlaySound
    {
        /// <summary>Path of the sound file; empty for none.</summary>
        public string Sound { get; set; } = "";

        public override string ToString()
        {
            return Sound;
        }
    }
}
