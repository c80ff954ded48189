using Newtonsoft.Json.Linq;
using System;
using System.Text.Json.Serialization;

namespace RenriLia.XBMC.Common;

/// <summary>
/// A media source (a root folder the player shares for audio, video or pictures).
/// </summary>
[Serializable]
public class XbmcFileSource
{
    private string file;
    private string label;

    /// <summary>
    /// Gets the type of object e.g. XbmcFileSource
    /// </summary>
    public string ObjectType
    {
        get { return "XbmcFileSource"; }
    }

    /// <summary>
    /// Gets the path of the source; Files.GetDirectory lists it.
    /// </summary>
    public string File
    {
        get { return file; }
    }

    /// <summary>
    /// Gets the display label.
    /// </summary>
    public string Label
    {
        get { return label; }
    }

    [JsonConstructor]
    public XbmcFileSource(string file, string label)
    {
        this.file = file;
        this.label = label;
    }

    /// <summary>
    /// Parses a source of Files.GetSources.
    /// </summary>
    public static XbmcFileSource FromJson(JObject obj)
    {
        if (obj == null)
        {
            return null;
        }

        return new XbmcFileSource((string)obj["file"], (string)obj["label"]);
    }

    /// <summary>
    /// Returns the label
    /// </summary>
    public override string ToString()
    {
        return label;
    }
}
