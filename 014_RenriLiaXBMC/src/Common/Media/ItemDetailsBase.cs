using Newtonsoft.Json.Linq;
using System;
using System.Text.Json.Serialization;

namespace RenriLia.XBMC.Common.Media;

/// <summary>
/// Base of every library and playlist item: the label the player shows for it.
/// </summary>
[Serializable]
public class ItemDetailsBase
{
    /// <summary>
    /// Names of the fields requested for an item; each derived type sets it in its static constructor.
    /// </summary>
    protected static string[] fields;

    protected string label;

    /// <summary>
    /// Gets the display label.
    /// </summary>
    public string Label
    {
        get { return label; }
    }

    [JsonConstructor]
    public ItemDetailsBase(string label)
    {
        this.label = label;
    }

    /// <summary>
    /// The first entry of a JSON array field (artist, genre, director), or "" when it is missing or empty.
    /// </summary>
    protected static string FirstOf(JObject obj, string field)
    {
        return obj[field] is JArray array && array.Count > 0 ? (string)array[0] : "";
    }

    /// <summary>
    /// Parses an item with <paramref name="read"/>: null for no object or one that can't be read.
    /// </summary>
    protected static T Read<T>(JObject obj, Func<JObject, T> read) where T : class
    {
        try
        {
            return obj == null ? null : read(obj);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Returns the label
    /// </summary>
    public override string ToString()
    {
        return label;
    }
}
