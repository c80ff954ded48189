/*
 * Dialog that runs one backup download or restore upload as a background task while showing status
 * and progress. A Start method stores the task in _workerTask, and the shared _cts lets the Cancel
 * button or a user close stop it. Progress callbacks update the label and bar. Success and cancel
 * paths end in CloseConnection, which marks _workerClosing and closes the form. Error paths leave
 * the form open with the button relabeled "Close". Result records the outcome of backup downloads
 * only.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using BOSCommon;
using BOSCommon.Client;
using BOSCommon.Client.Common;
using BOSCommon.Interfaces;
using BOSCommon.Services.Params;
using static BOSConfig.Forms.BackupForm;

namespace BOSConfig.Forms
{
	public partial class BackupForm : Form
	{
		/// <summary>
		/// Only GetBackupAsync changes this, and cancellation leaves it Unknown. Restores never set
		/// it.
		/// </summary>
		public BackupResult Result { get; private set; } = BackupResult.Unknown;

		private Task _workerTask = null;
		private CancellationTokenSource _cts;

		private WebClient _webService;

		/// <summary>
		/// Set just before the worker closes the form. FormClosing then lets that close through,
		/// and the Cancel handler does not call Close a second time.
		/// </summary>
		private bool _workerClosing;

		public BackupForm()
		{
			InitializeComponent();
			_cts = new CancellationTokenSource();

			this.FormClosing += BackupForm_FormClosing;
		}

		private void BackupForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Intercepts only a user close while Cancel is enabled and the worker is still
			// running. Every other close proceeds.
			if (e.CloseReason != CloseReason.UserClosing || !buttonCancel.Enabled || _workerClosing || _workerTask is null || _workerTask.IsCompleted)
				return;

			// Turns the close into a cancel, which waits for the worker before the form closes.
			e.Cancel = true;
            buttonCancel_Click(this, EventArgs.Empty);
		}

		private async void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Cancelling makes the worker catch the cancellation and call CloseConnection.
                // That sets _workerClosing, so the check below skips a second Close. After an
                // error the task is already complete, so the check is false and Close runs.
                await _cts.CancelAsync();
                if (_workerTask != null)
                    await _workerTask;

                if (!_workerClosing)
                    Close();
            }
            catch (Exception) { }
        }

		public delegate void ShowShowStatusText(string text);
		/// <summary>
		/// Called from worker threads as well. BeginInvoke queues the update on the UI thread
		/// without waiting for it.
		/// </summary>
		public void ShowStatusText(string text)
		{
			if (InvokeRequired)
			{
				ShowShowStatusText method = ShowStatusText;
				BeginInvoke(method, new object[] { text });
			}
			else
				labelStatus.Text = text;
		}

		private void DisableCancel()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new Action(DisableCancel));
			}
			else
				buttonCancel.Enabled = false;
		}

        public void StartGetBackup(string fileName, string comment)
		{
            // Each StartGet method passes a different download method of the client into the same
            // worker.
            _workerTask = GetBackupAsync(fileName, comment, ConfigPanel.AspClient.DownloadServerBackupAsync);
        }
		public void StartGetPreRestoreBackup(string fileName, string comment)
        {
            _workerTask = GetBackupAsync(fileName, comment, ConfigPanel.AspClient.DownloadPreRestoreBackupAsync);
        }
		public void StartGetPreUpdateBackup(string fileName, string comment)
        {
            _workerTask = GetBackupAsync(fileName, comment, ConfigPanel.AspClient.DownloadPreUpdateBackupAsync);
        }
        public void StartGetPreRevertBackup(string fileName, string comment)
        {
            _workerTask = GetBackupAsync(fileName, comment, ConfigPanel.AspClient.DownloadPreRevertBackupAsync);
        }

        private async Task GetBackupAsync(string fileName, string comment, Func<string, string, CancellationToken, IProgress<int>, IProgress<int>, Task> downloadBackup)
		{
			try
			{
                ShowStatusText("Creating backup file...");

                // Progress<int> captures the synchronization context of the thread that runs the
                // Start method. When that is the UI thread, ShowBackupProgress and
                // ShowDownloadProgress update the controls directly.
                await downloadBackup(fileName, comment, _cts.Token, new Progress<int>(ShowBackupProgress), new Progress<int>(ShowDownloadProgress));

                Result = BackupResult.Ok;
                ShowStatusText("Backup completed successfully.");

                CloseConnection();
            }
			catch (Exception) when (_cts.IsCancellationRequested)
			{
                CloseConnection();
            }
			catch (OperationConnectionLostException)
			{
                Result = BackupResult.Lost;
				ShowStatusText("Lost the connection to the server. The backup may still be in progress on the server.");
				buttonCancel.Text = "Close";
			}
            catch (OperationInProgressException)
            {
                Result = BackupResult.Busy;
                ShowStatusText("The server is still busy with another backup, export or restore.");
                buttonCancel.Text = "Close";
            }
            catch (Exception ex)
			{
                Result = BackupResult.Error;
                ShowStatusText("Creating backup failed: " + ex.Message);
				buttonCancel.Text = "Close";
			}
		}

        private void ShowBackupProgress(int percent)
        {
            // A report of zero keeps the marquee style until real progress arrives.
            if (percent == 0)
                return;

            progressBar.Style = ProgressBarStyle.Continuous;
            progressBar.Value = percent;
            labelStatus.Text = $"Creating backup file... {percent}%";
        }

        private void ShowDownloadProgress(int percent)
        {
            progressBar.Style = ProgressBarStyle.Continuous;
            // Keeps the bar in range, for example 105 sets 100, while the label still shows 105%.
            progressBar.Value = Math.Clamp(percent, progressBar.Minimum, progressBar.Maximum);
            labelStatus.Text = $"Downloading backup file... {percent}%";
        }

        public void StartRestoreBackup(string fileName, bool isLegacyFormat, WebClient webService, bool rollbackOnError = false)
		{
			if (isLegacyFormat)
			{
				labelStatus.Text = "Restoring backup file. Please wait.";
				_webService = webService;
				// Legacy backups are uploaded in chunks through the supplied web client.
				_workerTask = Task.Run((Action)(() => RestoreThread(fileName)));
			}
			else
			{
				labelStatus.Text = "Uploading backup file: 0%";
				// Task.Run moves the work to a pool thread with no synchronization context.
				// Progress callbacks there run off the UI thread, so they go through
				// ShowStatusText and DisableCancel, which marshal to the UI thread.
				_workerTask = Task.Run(() => RestoreBackupAsync(fileName, rollbackOnError));
			}
		}

		private async Task RestoreBackupAsync(string fileName, bool createBackup)
		{
			try
			{
				var progress = new Progress<int>((percent) => ShowStatusText($"Uploading backup file: {percent}%"));
				// The first report means the server has started restoring. From then on Cancel is
				// disabled, and the reported value is ignored.
				var restoreProgress = new Progress<int>((_) =>
				{
					ShowStatusText("Restoring configuration...");
					DisableCancel();
				});

				await ConfigPanel.AspClient.RestoreServerFromBackupAsync(fileName, _cts.Token, progress, createBackup, restoreProgress);
				CloseConnection();
			}
			catch (OperationCanceledException)
			{
				CloseConnection();
			}
			catch (UnauthorizedAccessException)
			{
				ShowStatusText("Restore finished. Reconnect to see the result.");
			}
			catch (Exception ex)
			{
				ShowStatusText("Error restoring backup file. \n" + ex.Message);
			}
        }

        [Obsolete("This method is used to send old backups to server via legacy web client.")]
        private void RestoreThread(object fileNameObj)
        {
            try
            {
                string fileName = (string)fileNameObj;
                // Sends the file in 100 KB chunks, passing the total length and the chunk index as
                // offset. A 256000-byte file gives (256000+102399)/102400 = 3 chunks of 102400,
                // 102400 and 51200 bytes.
                using (Stream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    fileStream.Position = 0;

                    int packetCount = 100 * 1024; // 100 KB
                    long chunks = (fileStream.Length + packetCount - 1) / packetCount;

                    for (int i = 0; i < chunks; i++)
                    {
                        // Cancellation is checked only between chunks. Breaking here still reaches
                        // CloseConnection.
                        if (_cts.IsCancellationRequested)
                            break;

                        long remain = fileStream.Length - (i * packetCount);

                        if (remain > (packetCount))
                            remain = packetCount;

                        byte[] bytes = new byte[remain];
                        fileStream.Read(bytes, 0, (int)remain);

                        var param = new UploadDataParams()
                        {
                            length = fileStream.Length,
                            offset = i,
                            bytes = bytes
                        };

                        _webService.UploadBackupBytes(param);

                        // Shows decimal megabytes, so 1500000 bytes appear as 1.5.
                        this.ShowStatusText($"Uploading backup file: {fileStream.Position / 1000000.0:0.0}/{fileStream.Length / 1000000.0:0.0} MB.");
                    }
                }

                CloseConnection();
            }
            catch (Exception)
            {
                ShowStatusText("Error restoring backup file.");
            }
        }

        public delegate void CloseFromDelegate();
		private void CloseConnection()
		{
			_workerClosing = true;
			// Invoke blocks the worker until Close has run on the UI thread. The flag is set
			// first, so FormClosing does not intercept this close.
			Invoke(new CloseFromDelegate(this.Close));
		}

    }
}
