using Newtonsoft.Json.Linq;
using System;
using System.Text.Json.Serialization;

namespace RenriLia.XBMC.Common.Media;

/// <summary>
/// Base of a media item with artwork: its thumbnail and fanart paths.
/// </summary>
[Serializable]
public class MediaDetailsBase : ItemDetailsBase
{
    protected string thumbnail;
    protected string fanart;

    /// <summary>
    /// Gets the path to the thumbnail.
    /// </summary>
    public string Thumbnail
    {
        get { return thumbnail; }
    }

    /// <summary>
    /// Gets the path to the fanart.
    /// </summary>
    public string Fanart
    {
        get { return fanart; }
    }

    [JsonConstructor]
    public MediaDetailsBase(string label, string thumbnail, string fanart) : base(label)
    {
        this.thumbnail = thumbnail;
        this.fanart = fanart;
    }

    /// <summary>
    /// Reads label, thumbnail and fanart of a library item.
    /// </summary>
    protected MediaDetailsBase(JObject obj)
        : this(JsonHelpers.GetField<string>(obj, "label"), JsonHelpers.GetField<string>(obj, "thumbnail"), JsonHelpers.GetField<string>(obj, "fanart"))
    {
    }
}
