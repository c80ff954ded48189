using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using RenriLia.XBMC.Common;
using RenriLia.XBMC.Common.Media;
using RenriLia.XBMC.Driver;
using RenriLia.XBMC.JsonRpc;

namespace RenriLia.XBMC.XBMC;

/// <summary>
/// Wraps the Files.* calls: the media sources and the listing of a directory.
/// </summary>
public class XbmcFiles : XbmcJsonRpcNamespace
{
    internal XbmcFiles(XbmcDriver client)
        : base(client) { }

    /// <summary>
    /// The "media" parameter JSON-RPC names for a media type.
    /// </summary>
    private static string MediaName(XbmcMediaType type)
    {
        return type switch
        {
            XbmcMediaType.Video => "video",
            XbmcMediaType.Picture => "pictures",
            _ => "music"
        };
    }

    /// <summary>
    /// The sources shared for <paramref name="type"/>; an empty list when the reply has none.
    /// </summary>
    public List<XbmcFileSource> GetSources(XbmcMediaType type)
    {
        var parameters = new JObject { new JProperty("media", MediaName(type)) };
        var sources = new List<XbmcFileSource>();
        var result = client.CallAndReturnObjectAsync("Files.GetSources", parameters, false).GetAwaiter().GetResult() as JObject;
        if (result?["sources"] is JArray array)
            sources.AddRange(array.Cast<JObject>().Select(XbmcFileSource.FromJson));
        return sources;
    }

    /// <summary>
    /// Asks for the listing of <paramref name="path"/>; the HTTP client hands the reply to
    /// <see cref="ReadDirectory"/> and sets the device's GetDirectoryResult.
    /// </summary>
    public async Task GetDirectoryAsync(string path, XbmcMediaType type)
    {
        var parameters = new JObject
        {
            new JProperty("directory", path),
            new JProperty("media", MediaName(type))
        };
        await client.CallAsync("Files.GetDirectory", parameters, 5000);
    }

    /// <summary>
    /// The files of a Files.GetDirectory result; an empty list for anything else.
    /// </summary>
    public List<XbmcFile> ReadDirectory(object result)
    {
        var files = new List<XbmcFile>();
        if ((result as JObject)?["files"] is JArray array)
            files.AddRange(array.Cast<JObject>().Select(XbmcFile.FromJson));
        return files;
    }
}
