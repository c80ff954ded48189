/*
 * Serves the configurator's HTTP calls on the node tree from an HttpListener context.
 * TryHandleAsync filters requests by path, checks the session, and answers the reads directly.
 * Every other node call goes through Change under one lock, and the server is saved after each
 * recognised change. Nodes are sent in BosSerializer form, while change results go out as plain
 * JSON. An exception during a change becomes the result's Error with status 200. GetValues
 * provides the polling view, and WriteAsync is the shared text writer that sets the status, type
 * and length and closes the response.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Services.Params;
using BOSCommon.Services.Result;
using DorroFen;
using Newtonsoft.Json;

namespace BOSServer.Web
{
    /// <summary>
    /// The configurator's calls on the configuration tree (BOSCommon.Client.WebClient), for a
    /// session opened by ConfigService's login whose user is still an enabled administrator
    /// (else 401):
    /// GET /api/config/tree (the tree), GET /api/config/node?path= (one subtree),
    /// GET /api/config/node/values?path=&since= (current values and the hidden settings changed after the change numbered since, a ConfigValuesResult),
    /// GET /api/config/node/media?path= (the file of a media node),
    /// POST /api/config/node/{add|remove|rename|move|setting|value|valuesettings} with a ConfigNodeParams body,
    /// POST /api/config/node/function (a [NodeFunction] of the node, its result in Data) and
    /// POST /api/config/node/mediafile (the file of a media node, base64 in Data),
    /// answered by a ConfigNodeResult (Error set when the change was refused). Every change is
    /// saved at once.
    /// </summary>
    public class ConfigApiService
    {
        /// <summary>
        /// The prefix is matched case-insensitively, and the rest of the path is lowercased, so
        /// action names match in any case.
        /// </summary>
        private const string Prefix = "/api/config/";

        private readonly Server mServer;
        /// <summary>
        /// Serialises each change together with the save that follows it, so two POSTs never edit
        /// or save the tree at the same time; reads don't take this lock.
        /// </summary>
        private readonly object mChangeLock = new object();

        public ConfigApiService(Server server)
        {
            mServer = server;
        }

        /// <summary>Answers the request when it is one of this service's; false leaves it to others.</summary>
        public async Task<bool> TryHandleAsync(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            // Trailing slashes are trimmed, so /api/config/tree/ is handled as /api/config/tree.
            string path = request.Url.AbsolutePath.TrimEnd('/');
            if (!path.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            string call = path.Substring(Prefix.Length).ToLowerInvariant();
            // Other paths under the prefix are left to other handlers before the session check, so
            // they never get a 401 from here.
            if (call != "tree" && call != "node" && !call.StartsWith("node/"))
            {
                return false;
            }

            // The session is checked before the HTTP method, so even an unknown call from a
            // non-administrator gets 401.
            if (!IsAdministratorSession())
            {
                await WriteAsync(context.Response, 401, "text/plain", "Not logged in as administrator.").ConfigureAwait(false);
                return true;
            }

            // The read cases don't check the HTTP method; a POST to tree, node, node/values or
            // node/media is answered the same way as a GET.
            NodeHost root = mServer.Root;
            switch (call)
            {
                case "tree":
                    await WriteAsync(context.Response, 200, "application/json", BosSerializer.Serialize(root)).ConfigureAwait(false);
                    return true;
                case "node/media":
                    // A missing path query is looked up as the empty path. A missing node, a node
                    // with no media object, and a file that doesn't exist all give 404.
                    string file = (root.GetNode(request.QueryString["path"] ?? "")?.NodeObject as IMediaFile)?.Path;
                    if (file == null || !File.Exists(file))
                    {
                        await WriteAsync(context.Response, 404, "text/plain", "No media file.").ConfigureAwait(false);
                    }
                    else
                    {
                        byte[] bytes = File.ReadAllBytes(file);
                        // The media file is sent whole from memory with its exact length, and the
                        // response is closed here, because WriteAsync only writes text.
                        context.Response.ContentType = "application/octet-stream";
                        context.Response.ContentLength64 = bytes.Length;
                        await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length).ConfigureAwait(false);
                        context.Response.Close();
                    }

                    return true;
                case "node":
                case "node/values":
                    NodeHost host = root.GetNode(request.QueryString["path"] ?? "");
                    if (host == null)
                    {
                        await WriteAsync(context.Response, 404, "text/plain", "Node not found.").ConfigureAwait(false);
                    }
                    else
                    {
                        // since defaults to 0 when it is missing or not a number, which asks for
                        // every hidden setting changed since the server started. The node call
                        // returns the subtree; node/values returns a ConfigValuesResult.
                        await WriteAsync(context.Response, 200, "application/json", BosSerializer.Serialize(call == "node" ? host : (object)GetValues(host, long.TryParse(request.QueryString["since"], out long since) ? since : 0))).ConfigureAwait(false);
                    }

                    return true;
            }

            // Only the change calls get this far, and all of them require POST.
            if (request.HttpMethod != "POST")
            {
                await WriteAsync(context.Response, 405, "text/plain", "POST expected.").ConfigureAwait(false);
                return true;
            }

            ConfigNodeParams par;
            using (StreamReader reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
            {
                // The body is decoded with the request's encoding, or UTF-8 if none was given.
                // Malformed JSON throws here, outside the try below, so the exception leaves
                // TryHandleAsync instead of becoming a result Error.
                par = JsonConvert.DeserializeObject<ConfigNodeParams>(await reader.ReadToEndAsync().ConfigureAwait(false));
            }

            ConfigNodeResult result;
            try
            {
                lock (mChangeLock)
                {
                    // The save runs for any non-null result, including one that carries an Error,
                    // such as a refused rename. An exception inside Change skips the save.
                    result = Change(root, call.Substring("node/".Length), par);
                    if (result != null)
                    {
                        mServer.Save();
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure in either the change or the save reaches the client as status 200 with
                // the exception's message in Error.
                result = new ConfigNodeResult { Error = ex.Message };
            }

            // Change returns null only from its default branch, for an action it doesn't know.
            if (result == null)
            {
                await WriteAsync(context.Response, 404, "text/plain", "Unknown call.").ConfigureAwait(false);
                return true;
            }

            await WriteAsync(context.Response, 200, "application/json", JsonConvert.SerializeObject(result)).ConfigureAwait(false);
            return true;
        }

        /// <summary>Makes one change of the tree; null for an unknown action.</summary>
        private static ConfigNodeResult Change(NodeHost root, string action, ConfigNodeParams par)
        {
            // Every action starts from the node at par.Path; a null par or a null path is looked
            // up as the empty path.
            NodeHost host = root.GetNode(par?.Path ?? "");
            if (host == null)
            {
                return new ConfigNodeResult { Error = $"Node '{par?.Path}' not found." };
            }

            switch (action)
            {
                case "add":
                    // The deserialized node is added under host as a copy. A non-negative Index
                    // then moves the copy to that position under host, so -1 leaves it where
                    // AddSubnodeCopy placed it.
                    NodeHost added = host.AddSubnodeCopy(BosSerializer.Deserialize<NodeHost>(par.Data));
                    if (par.Index >= 0)
                    {
                        added.Move(host.Path, par.Index);
                    }

                    return new ConfigNodeResult { Path = added.Path };
                case "remove":
                    // Only the root has no parent, and it can't be removed.
                    if (host.Parent == null)
                    {
                        return new ConfigNodeResult { Error = "The root can't be deleted." };
                    }

                    // OnDeleted is called on every node the host enumerates while they are still
                    // in the tree, and only then does Remove run.
                    foreach (NodeHost deleted in host)
                    {
                        deleted.NodeObject?.OnDeleted();
                    }
                    host.Remove();
                    return new ConfigNodeResult { Path = host.Path };
                case "rename":
                    // A rename is refused for the root, for a blank name, or for a name that
                    // another node under the same parent already has. Renaming a node to its own
                    // name passes, because the node found is host itself.
                    if (host.Parent == null || string.IsNullOrWhiteSpace(par.Name) || host.Parent.GetNode(par.Name, true) is NodeHost other && other != host)
                    {
                        return new ConfigNodeResult { Error = $"The name '{par.Name}' can't be used here." };
                    }

                    host.Rename(par.Name);
                    return new ConfigNodeResult { Path = host.Path };
                case "move":
                    // The new parent's path and the index both come from the body, and this method
                    // makes no checks on them.
                    host.Move(par.ParentPath, par.Index);
                    return new ConfigNodeResult { Path = host.Path };
                case "setting":
                    // setting and value differ only in the host method they call. Data holds a
                    // serialized ConfigValue whose Value is passed on, or null when Data
                    // deserializes to null.
                    host.SetSetting(par.Name, BosSerializer.Deserialize<ConfigValue>(par.Data)?.Value);
                    return new ConfigNodeResult { Path = host.Path };
                case "value":
                    host.SetValue(par.Name, BosSerializer.Deserialize<ConfigValue>(par.Data)?.Value);
                    return new ConfigNodeResult { Path = host.Path };
                case "valuesettings":
                    // Value must be a dictionary: each entry sets one setting of the value named
                    // par.Name. Any other Value applies nothing, yet the call still reports
                    // success.
                    foreach (KeyValuePair<string, object> setting in (BosSerializer.Deserialize<ConfigValue>(par.Data)?.Value as Dictionary<string, object>) ?? new Dictionary<string, object>())
                    {
                        host.SetValueSetting(par.Name, setting.Key, setting.Value);
                    }

                    return new ConfigNodeResult { Path = host.Path };
                case "function":
                    // The arguments are the items of Value when it is a collection, otherwise
                    // null. The call is awaited synchronously because it runs inside the change
                    // lock, and await isn't allowed inside a lock.
                    object[] args = (BosSerializer.Deserialize<ConfigValue>(par.Data)?.Value as System.Collections.IEnumerable)?.Cast<object>().ToArray();
                    object value = host.CallFunctionAsync(par.Name, args).GetAwaiter().GetResult();
                    // The return value is wrapped in a ConfigValue and serialized into Data, the
                    // same form the arguments arrive in.
                    return new ConfigNodeResult { Path = host.Path, Data = BosSerializer.Serialize(new ConfigValue { Value = value }) };
                case "mediafile":
                    string file = (host.NodeObject as IMediaFile)?.Path;
                    if (file == null)
                    {
                        return new ConfigNodeResult { Error = $"Node '{host.Path}' has no media file." };
                    }

                    // The file's folder is created first. Data is base64, so a missing Data writes
                    // an empty file, and invalid base64 throws FormatException, which becomes the
                    // result's Error.
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
                    File.WriteAllBytes(file, Convert.FromBase64String(par.Data ?? ""));
                    return new ConfigNodeResult { Path = host.Path };
                default:
                    return null;
            }
        }

        /// <summary>
        /// The node's values with its hidden settings changed after the change numbered since (0: since the server started):
        /// those its panels wait for (the others are the configurator's own, edited in its grid and panels).
        /// </summary>
        private static ConfigValuesResult GetValues(NodeHost host, long since)
        {
            // The client sends LastChange back as since on its next poll. Changed holds the names
            // changed after since and decides which hidden settings are included.
            var result = new ConfigValuesResult { LastChange = NodeHost.LastChange, Changed = host.ChangedSince(since), SubtreeStamp = host.SubtreeStamp };
            if (host.NodeObject == null)
            {
                return result;
            }

            // Every value property is included, but a setting only when it appears in Changed and
            // is marked Hidden. Indexed and write-only properties are skipped, since GetValue
            // can't read them without arguments.
            foreach (PropertyInfo property in host.NodeObject.GetValueProperties().Concat(host.NodeObject.GetSettingProperties().Where(p => result.Changed.Contains(p.Name) && p.GetCustomAttribute<NodeSettingAttribute>(true).Hidden))
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                try
                {
                    // Entries are keyed by property name, so when a setting and a value share a
                    // name, the setting, which comes later in the sequence, wins.
                    result.Values[property.Name] = new ConfigValue { Value = property.GetValue(host.NodeObject, null) };
                }
                catch (Exception)
                {
                    // A value whose getter fails is left out.
                }
            }

            return result;
        }

        /// <summary>DorroFen's user check for every call: the session's user is still in the tree, enabled and an administrator.</summary>
        internal bool IsAdministratorSession()
        {
            // The session must have a User who is still placed under a parent in the tree, is
            // enabled and is an administrator, and the server must not be loading its
            // configuration. A deleted or disabled administrator therefore loses access at the
            // next call, without logging in again.
            return mServer.CurrentSession?.User is User user && user.Host?.Parent != null && user.Enabled && user.Privileges == BOSCommon.Data.UserType.Administrator && !mServer.ConfigurationLoading;
        }

        internal static async Task WriteAsync(HttpListenerResponse response, int status, string contentType, string text)
        {
            // The text is always encoded as UTF-8, matching the charset added to the content type.
            // The response is closed, so nothing more can be written after this call.
            byte[] body = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = contentType + "; charset=utf-8";
            response.ContentLength64 = body.Length;
            await response.OutputStream.WriteAsync(body, 0, body.Length).ConfigureAwait(false);
            response.Close();
        }
    }
}
