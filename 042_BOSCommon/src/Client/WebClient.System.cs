using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BOSCloud.Data;
using BOSCommon.Client.Common;
using BOSCommon.Dtos;
using BOSCommon.Services.Params;
using Newtonsoft.Json;

namespace BOSCommon.Client
{
    /// <summary>
    /// The calls of the configurator's system screens (api/config/system/...): configuration backups
    /// downloaded as a zip (kind Backup, PreRestore, PreUpdate, PreRevert; the server keeps a copy)
    /// and restored with rollback, the version the server can be reverted to, pull-request builds
    /// and the server's blocklist. The server answers 409 while another backup or restore runs.
    /// </summary>
    public partial class WebClient
    {
        private const string SystemPath = "api/config/system/";

        public Task DownloadServerBackupAsync(string fileName, string comment, CancellationToken token, IProgress<int> backupProgress, IProgress<int> downloadProgress)
        {
            return DownloadBackupAsync("Backup", fileName, comment, token, backupProgress, downloadProgress);
        }

        public Task DownloadPreRestoreBackupAsync(string fileName, string comment, CancellationToken token, IProgress<int> backupProgress, IProgress<int> downloadProgress)
        {
            return DownloadBackupAsync("PreRestore", fileName, comment, token, backupProgress, downloadProgress);
        }

        public Task DownloadPreUpdateBackupAsync(string fileName, string comment, CancellationToken token, IProgress<int> backupProgress, IProgress<int> downloadProgress)
        {
            return DownloadBackupAsync("PreUpdate", fileName, comment, token, backupProgress, downloadProgress);
        }

        public Task DownloadPreRevertBackupAsync(string fileName, string comment, CancellationToken token, IProgress<int> backupProgress, IProgress<int> downloadProgress)
        {
            return DownloadBackupAsync("PreRevert", fileName, comment, token, backupProgress, downloadProgress);
        }

        /// <summary>Has the server make a backup of the kind and keep it, without downloading it.</summary>
        public Task CreateServerBackupAsync(string kind, string comment, CancellationToken token)
        {
            return DownloadBackupAsync(kind, null, comment, token, null, null);
        }

        /// <summary>
        /// Has the server make a backup (it keeps a copy when Building's KeepBackupsOnServer is on) and
        /// downloads it to fileName (null: nothing is downloaded). backupProgress gets 100 once the
        /// server has made it, downloadProgress the share downloaded.
        /// </summary>
        private async Task DownloadBackupAsync(string kind, string fileName, string comment, CancellationToken token, IProgress<int> backupProgress, IProgress<int> downloadProgress)
        {
            backupProgress?.Report(0);
            string address = SystemPath + "backup?kind=" + kind + "&download=" + (fileName != null) + "&comment=" + Uri.EscapeDataString(comment ?? "");
            try
            {
                using (var request = new HttpRequestMessage(HttpMethod.Post, address))
                using (HttpResponseMessage response = await mClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, token).ConfigureAwait(false))
                {
                    CheckSystemCall(response);
                    backupProgress?.Report(100);
                    if (fileName == null)
                    {
                        return;
                    }

                    long length = response.Content.Headers.ContentLength ?? 0;
                    using (Stream source = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                    using (FileStream target = File.Create(fileName))
                    {
                        byte[] buffer = new byte[81920];
                        long done = 0;
                        int read;
                        while ((read = await source.ReadAsync(buffer, 0, buffer.Length, token).ConfigureAwait(false)) > 0)
                        {
                            await target.WriteAsync(buffer, 0, read, token).ConfigureAwait(false);
                            done += read;
                            if (length > 0)
                            {
                                downloadProgress?.Report((int)(done * 100 / length));
                            }
                        }
                    }
                }
            }
            catch (Exception ex) when (!token.IsCancellationRequested && (ex is HttpRequestException || ex is IOException && !(ex is FileNotFoundException || ex is DirectoryNotFoundException) || ex is TaskCanceledException))
            {
                throw new OperationConnectionLostException("The connection to the server was lost during the backup.", ex);
            }
        }

        /// <summary>
        /// Sends a backup zip (or a configuration .json) to the server, which restores it; with rollback
        /// it puts the configuration it had back when the backup does not start. progress gets the share
        /// uploaded, restoreProgress 100 once the server restores. A 401 afterwards (the restore ends
        /// every session) throws UnauthorizedAccessException.
        /// </summary>
        public async Task RestoreServerFromBackupAsync(string fileName, CancellationToken token, IProgress<int> progress, bool rollback, IProgress<int> restoreProgress)
        {
            using (FileStream file = File.OpenRead(fileName))
            using (var request = new HttpRequestMessage(HttpMethod.Post, SystemPath + "restore?rollback=" + rollback) { Content = new UploadContent(file, progress, restoreProgress) })
            using (HttpResponseMessage response = await mClient.SendAsync(request, token).ConfigureAwait(false))
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new UnauthorizedAccessException("Not logged in.");
                }

                CheckSystemCall(response);
            }
        }

        /// <summary>Sends one chunk of a legacy (.bin) backup; this server refuses them.</summary>
        public void UploadBackupBytes(UploadDataParams par)
        {
            Send(HttpMethod.Post, SystemPath + "restore/legacy", JsonConvert.SerializeObject(par));
        }

        /// <summary>The version the server can go back to (its installer and the configuration saved with it are kept); null when none.</summary>
        public async Task<string> GetRevertVersionAsync(CancellationToken token)
        {
            return JsonConvert.DeserializeObject<string>(await SendSystemAsync(HttpMethod.Get, "revert", null, token).ConfigureAwait(false));
        }

        /// <summary>Has the server put back the configuration saved with the version and install that version again.</summary>
        public Task RevertToPreviousVersionAsync(string version, CancellationToken token)
        {
            return SendSystemAsync(HttpMethod.Post, "revert", JsonConvert.SerializeObject(version), token);
        }

        /// <summary>The pull-request builds the vendor cloud offers; null when they can't be read.</summary>
        public async Task<List<UpdateData>> GetPullRequestBuildsAsync(CancellationToken token)
        {
            try
            {
                return JsonConvert.DeserializeObject<List<UpdateData>>(await SendSystemAsync(HttpMethod.Get, "pullrequests", null, token).ConfigureAwait(false));
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is HttpRequestException || ex is JsonException)
            {
                return null;
            }
        }

        public async Task<List<BlocklistDto>> GetDatabaseBlocklistAsync()
        {
            return JsonConvert.DeserializeObject<List<BlocklistDto>>(await SendSystemAsync(HttpMethod.Get, "blocklist", null, CancellationToken.None).ConfigureAwait(false));
        }

        /// <summary>The entries up to the id have been shown (Building.LastSeenBlocklistId).</summary>
        public Task MarkBlocklistSeenAsync(long id)
        {
            return SendSystemAsync(HttpMethod.Post, "blocklist/seen", JsonConvert.SerializeObject(id), CancellationToken.None);
        }

        public Task DeleteDatabaseBlocklistAsync(List<long> ids)
        {
            return SendSystemAsync(HttpMethod.Post, "blocklist/delete", JsonConvert.SerializeObject(ids), CancellationToken.None);
        }

        public Task PostToDatabaseBlocklistAsync(IPAddress address)
        {
            return SendSystemAsync(HttpMethod.Post, "blocklist", JsonConvert.SerializeObject(address.ToString()), CancellationToken.None);
        }

        private async Task<string> SendSystemAsync(HttpMethod method, string call, string json, CancellationToken token)
        {
            using (var request = new HttpRequestMessage(method, SystemPath + call))
            {
                if (json != null)
                {
                    request.Content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
                }

                using (HttpResponseMessage response = await mClient.SendAsync(request, token).ConfigureAwait(false))
                {
                    CheckSystemCall(response);
                    return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                }
            }
        }

        private static void CheckSystemCall(HttpResponseMessage response)
        {
            if (response.StatusCode == HttpStatusCode.Conflict)
            {
                throw new OperationInProgressException(response.Content.ReadAsStringAsync().ConfigureAwait(false).GetAwaiter().GetResult());
            }

            Check(response);
        }

        /// <summary>A file sent as the request's body, telling the share sent and when all of it is.</summary>
        private sealed class UploadContent : HttpContent
        {
            private readonly Stream mSource;
            private readonly IProgress<int> mProgress;
            private readonly IProgress<int> mSent;

            public UploadContent(Stream source, IProgress<int> progress, IProgress<int> sent)
            {
                mSource = source;
                mProgress = progress;
                mSent = sent;
            }

            protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
            {
                byte[] buffer = new byte[81920];
                long done = 0;
                int read;
                while ((read = await mSource.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
                {
                    await stream.WriteAsync(buffer, 0, read).ConfigureAwait(false);
                    done += read;
                    mProgress?.Report((int)(done * 100 / Math.Max(1, mSource.Length)));
                }

                mSent?.Report(100);
            }

            protected override bool TryComputeLength(out long length)
            {
                length = mSource.Length;
                return true;
            }
        }
    }
}
