/*
 * Radio station entry whose streaming URL setter rewrites plain HTTP addresses into the
 * x-rincon-mp3radio scheme.
 */
using System;
using System.Linq;
using BOSCommon.Node.Attributes;

namespace RenriLia.Denon.Common;

[System.Serializable]
public class RadioStation
{
    private string mStreamingUrl;
    [NodeSetting(DisplayName = "Station Name")]
    public string StationName { get; set; }
    [NodeSetting(DisplayName = "Station Streaming Uri")]
    public string StreamingUrl 
    { 
        get => mStreamingUrl;
        set
        {
            mStreamingUrl = value.Replace("http://", "");
            if (!mStreamingUrl.Contains("x-rincon-mp3radio"))
            {
                mStreamingUrl = "x-rincon-mp3radio://" + mStreamingUrl;
            }
        }
    }
}
