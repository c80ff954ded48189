using Newtonsoft.Json.Linq;
using System;
using System.Text.Json.Serialization;

namespace RenriLia.XBMC.Common.Media;

/// <summary>
/// Abstraction of an base audio item
/// </summary>
[Serializable]
public class AudioDetailsBase : MediaDetailsBase
{
    /// <summary>
    /// Holds a single genre. The FromJson parsers pass only the first entry of the genre array.
    /// </summary>
    protected string genre;

    /// <summary>
    /// Gets the genre of the audio item
    /// </summary>
    public string Genre
    {
        get { return genre; }
    }

    [JsonConstructor]
    public AudioDetailsBase(string label, string thumbnail, string fanart, string genre) : base(label, thumbnail, fanart)
    {
        this.genre = genre;
    }
}
