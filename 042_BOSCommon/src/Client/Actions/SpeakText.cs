using System;

namespace BOSCommon.Client.Actions
{
    /// <summary>
    /// Client action: speak a text with the device's text to speech.
    /// </summary>
    [Serializable]
    public class SpeakText
    {
        public string Text { get; set; }
    }
}
