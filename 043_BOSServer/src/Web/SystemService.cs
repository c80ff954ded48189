/*
 * Routes an administrator's requests under /api/config/system/ to the server's backup, restore,
 * revert, pull-request and blocklist operations, reading JSON bodies and answering in JSON.
 * TryHandleAsync tests the prefix first, then the administrator session, then matches the HTTP
 * method and the lower-cased rest of the path against fixed call names. Every path under the
 * prefix gets an answer, with 404 when no call matches. Backup and restore share the server's
 * single backup slot, taken with TryBeginBackup and released in a finally block. Exceptions of the
 * expected kinds become 400 with their message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using DorroFen;
using Newtonsoft.Json;

namespace BOSServer.Web
{
    /// <summary>
    /// The configurator's system screens (BOSCommon.Client.WebClient's system calls), for an
    /// administrator's session:
    /// POST /api/config/system/backup?kind=&amp;comment=&amp;download= (the backup zip, or 204),
    /// POST /api/config/system/restore?rollback= (a backup zip or configuration .json as body),
    /// POST /api/config/system/restore/legacy (refused: .bin backups can't be read here),
    /// GET|POST /api/config/system/revert (the version to go back to / go back to it),
    /// GET /api/config/system/pullrequests, and GET|POST /api/config/system/blocklist,
    /// POST .../blocklist/delete (ids), POST .../blocklist/seen (the id shown last).
    /// A backup or restore asked for while another runs answers 409.
    /// </summary>
    public class SystemService
    {
        /// <summary>
        /// The request path loses its trailing slashes before the prefix test. So a bare
        /// /api/config/system/ no longer starts with this prefix and is left to other handlers.
        /// </summary>
        private const string Prefix = "/api/config/system/";

        private readonly Server mServer;
        /// <summary>
        /// Used for its administrator-session check; its static WriteAsync writes every plain-text
        /// answer here.
        /// </summary>
        private readonly ConfigApiService mConfigApi;

        public SystemService(Server server, ConfigApiService configApi)
        {
            mServer = server;
            mConfigApi = configApi;
        }

        public async Task<bool> TryHandleAsync(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath.TrimEnd('/');
            if (!path.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            HttpListenerResponse response = context.Response;
            // Checked before the call is looked up, so a non-administrator gets 401 even for an
            // unknown call.
            if (!mConfigApi.IsAdministratorSession())
            {
                await ConfigApiService.WriteAsync(response, 401, "text/plain", "Not logged in as administrator.").ConfigureAwait(false);
                return true;
            }

            // Builds the switch key from the method as sent and the rest of the path in lower
            // case. For example, POST /api/config/system/BlockList/Delete/ gives "POST
            // blocklist/delete". The method is not lower-cased, so only upper-case methods match.
            string call = request.HttpMethod + " " + path.Substring(Prefix.Length).ToLowerInvariant();
            try
            {
                switch (call)
                {
                    case "POST backup":
                    case "POST restore":
                        // BackupOrRestoreAsync writes and closes its own response, including the
                        // 409 when the slot is taken.
                        await BackupOrRestoreAsync(context, call == "POST backup").ConfigureAwait(false);
                        return true;
                    case "POST restore/legacy":
                        await ConfigApiService.WriteAsync(response, 400, "text/plain", "Backups of the old .bin format can't be restored on this server.").ConfigureAwait(false);
                        return true;
                    case "GET revert":
                        await WriteJsonAsync(response, mServer.GetRevertVersion()).ConfigureAwait(false);
                        return true;
                    case "POST revert":
                        // The body is read as a JSON string, so the version is sent in quotes.
                        await mServer.RevertAsync(JsonConvert.DeserializeObject<string>(await ReadAsync(request).ConfigureAwait(false))).ConfigureAwait(false);
                        await WriteJsonAsync(response, true).ConfigureAwait(false);
                        return true;
                    case "GET pullrequests":
                        await WriteJsonAsync(response, await mServer.GetPullRequestBuildsAsync().ConfigureAwait(false)).ConfigureAwait(false);
                        return true;
                    case "GET blocklist":
                        await WriteJsonAsync(response, mServer.Blocklist.Get()).ConfigureAwait(false);
                        return true;
                    case "POST blocklist":
                        // The body is a JSON string holding the address. IPAddress.Parse throws
                        // FormatException on a malformed one, which the filter below turns into
                        // 400.
                        mServer.Blocklist.Add(IPAddress.Parse(JsonConvert.DeserializeObject<string>(await ReadAsync(request).ConfigureAwait(false))));
                        await WriteJsonAsync(response, true).ConfigureAwait(false);
                        return true;
                    case "POST blocklist/delete":
                        // The body is a JSON array of ids, e.g. [3,7].
                        mServer.Blocklist.Delete(JsonConvert.DeserializeObject<List<long>>(await ReadAsync(request).ConfigureAwait(false)));
                        await WriteJsonAsync(response, true).ConfigureAwait(false);
                        return true;
                    case "POST blocklist/seen":
                        // Stores the bare JSON number as a root setting under the name
                        // LastSeenBlocklistId and saves it right away.
                        mServer.Root.SetSetting(nameof(Building.LastSeenBlocklistId), JsonConvert.DeserializeObject<long>(await ReadAsync(request).ConfigureAwait(false)));
                        mServer.Save();
                        await WriteJsonAsync(response, true).ConfigureAwait(false);
                        return true;
                }
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is InvalidDataException || ex is FormatException || ex is JsonException || ex is System.Net.Http.HttpRequestException)
            {
                await ConfigApiService.WriteAsync(response, 400, "text/plain", ex.Message).ConfigureAwait(false);
                return true;
            }

            // Reached for a path under the prefix whose method and name match no call, e.g. GET
            // backup.
            await ConfigApiService.WriteAsync(response, 404, "text/plain", "Unknown call.").ConfigureAwait(false);
            return true;
        }

        /// <summary>Makes and sends a backup, or restores the one sent; one at a time.</summary>
        private async Task BackupOrRestoreAsync(HttpListenerContext context, bool backup)
        {
            HttpListenerRequest request = context.Request;
            // The slot is taken before the try block. So the early 409 return leaves it untouched,
            // and the finally block releases only a slot taken here.
            if (!mServer.TryBeginBackup())
            {
                await ConfigApiService.WriteAsync(context.Response, 409, "text/plain", "The server is still busy with another backup, export or restore.").ConfigureAwait(false);
                return;
            }

            // Holds either the new backup or the uploaded temp file, so the finally block can
            // delete an upload.
            string file = null;
            try
            {
                if (backup)
                {
                    // The kind defaults to Backup. KeepsBackup later uses it to decide whether the
                    // file stays.
                    string kind = request.QueryString["kind"] ?? "Backup";
                    file = mServer.CreateBackup(kind, request.QueryString["comment"]);
                    // Only the exact text False skips the download. The file then stays on disk,
                    // because this return comes before the KeepsBackup check.
                    if (request.QueryString["download"] == "False")
                    {
                        context.Response.StatusCode = 204;
                        context.Response.Close();
                        return;
                    }

                    // The file's length is sent as Content-Length, and the stream is closed before
                    // the file may be deleted.
                    using (FileStream zip = File.OpenRead(file))
                    {
                        context.Response.ContentType = "application/zip";
                        context.Response.ContentLength64 = zip.Length;
                        await zip.CopyToAsync(context.Response.OutputStream).ConfigureAwait(false);
                    }

                    // The response is closed first, so the client has the whole zip before a
                    // backup of a kind the server does not keep is removed.
                    context.Response.Close();
                    if (!mServer.KeepsBackup(kind))
                    {
                        File.Delete(file);
                    }
                }
                else
                {
                    // RestoreAsync takes a file path, so the whole body is first written to a temp
                    // file. The finally block deletes it whether or not the restore succeeds.
                    file = Path.GetTempFileName();
                    using (FileStream upload = File.Create(file))
                    {
                        await request.InputStream.CopyToAsync(upload).ConfigureAwait(false);
                    }

                    // Rollback is on only for the exact query text True.
                    await mServer.RestoreAsync(file, request.QueryString["rollback"] == "True").ConfigureAwait(false);
                    await WriteJsonAsync(context.Response, true).ConfigureAwait(false);
                }
            }
            finally
            {
                // Runs on every path, including exceptions from CreateBackup or RestoreAsync,
                // which then reach the filter in TryHandleAsync.
                mServer.EndBackup();
                if (!backup && file != null)
                {
                    File.Delete(file);
                }
            }
        }

        private static async Task<string> ReadAsync(HttpListenerRequest request)
        {
            // Falls back to UTF-8 when ContentEncoding is null. Disposing the reader also disposes
            // the request's input stream.
            using (var reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
            {
                return await reader.ReadToEndAsync().ConfigureAwait(false);
            }
        }

        private static Task WriteJsonAsync(HttpListenerResponse response, object value)
        {
            // Every JSON answer is 200. For example, true is sent as the body true.
            return ConfigApiService.WriteAsync(response, 200, "application/json", JsonConvert.SerializeObject(value));
        }
    }
}
