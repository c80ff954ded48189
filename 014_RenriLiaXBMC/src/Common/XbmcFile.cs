using Newtonsoft.Json.Linq;
using System;
using System.Text.Json.Serialization;

namespace RenriLia.XBMC.Common;

/// <summary>
/// Represents an xbmc file.
/// </summary>
[Serializable]
public class XbmcFile
{
    private string label;
    private string file;
    private string filetype;

    /// <summary>
    /// Gets the type of object e.g. XbmcFile
    /// </summary>
    public string ObjectType
    {
        get { return "XbmcFile"; }
    }

    /// <summary>
    /// Gets the physical path to the file.
    /// </summary>
    public string File
    {
        get { return file; }
    }

    /// <summary>
    /// Gets the type of file.
    /// </summary>
    public string Filetype
    {
        get { return filetype; }
    }

    /// <summary>
    /// Gets the display label.
    /// </summary>
    public string Label
    {
        get { return label; }
    }

    /// <summary>
    /// System.Text.Json binds each parameter to a property by name, ignoring case. Renaming file,
    /// filetype or label breaks deserialization.
    /// </summary>
    [JsonConstructor]
    public XbmcFile(string file, string filetype, string label)
    {
        this.file = file;
        this.filetype = filetype;
        this.label = label;
    }

    /// <summary>
    /// Parses details JObject into a file object.
    /// </summary>
    /// <param name="obj">JSON Object to be parsed.</param>
    /// <returns>file object with items.</returns>
    public static XbmcFile FromJson(JObject obj)
    {
        if (obj == null)
        {
            return null;
        }

        // A missing key gives null. There is no try here, so an object or array value throws to
        // the caller.
        return new XbmcFile((string)obj["file"], (string)obj["filetype"], (string)obj["label"]);
    }

    /// <summary>
    /// Returns the label
    /// </summary>
    public override string ToString()
    {
        return label;
    }
}
