/*
 * Downloads the setup package for AppName from the server on a background thread, saves it in the
 * application data folder, starts it and then kills the running process. Connect stores the
 * profile and starts ConnectThread, and Disconnect aborts that thread. All progress and status
 * reach the UI only through the SetProgressBar and SetConnectionStatus events, so a subscriber
 * should be attached before Connect is called. On success the method never returns, because the
 * process ends, and Connected is never raised.
 */
using BOSCommon;
using System;
using BOSCommon.Services.Params;
using System.Threading;
using System.Windows.Forms;
using BOSCommon.Client;
using BOSCommon.Client.Common;
using BOSCommon.Client.Data;
using BOSCommon.Client.Panels;
using BOSCommon.Helpers;
using System.Diagnostics;
using System.IO;
using BOSCommon.Interfaces;


namespace BOSConfig.Connections
{
    public class Install : IConnection
    {
        private ConnectionProfile mProfile;
        private Thread mConnectionThread;
        /// <summary>
        /// Read by the worker's catch block so that an error caused by Disconnect is not reported
        /// as a connection failure.
        /// </summary>
        private volatile bool mAborting;
        public event ConnectionStatusDelegate SetConnectionStatus;
        public event SetProgressBarDelegate SetProgressBar;
        public event ConnectedDelegate Connected;
        protected WebClient WebService { get; set; }
        /// <summary>
        /// Forms the package name, so the default gives "BOSConfigSetup.msi".
        /// </summary>
        public string AppName { get; set; } = "BOSConfig";

        public override string ToString()
        {
            return "Install";
        }

        public void Connect(ConnectionProfile profile)
        {
            mProfile = profile;
            // The worker's UI culture is taken from the caller's CurrentCulture.
            mConnectionThread = new Thread(ConnectThread) { CurrentUICulture = Thread.CurrentThread.CurrentCulture };
            mConnectionThread.Start();
            mAborting = false;
        }

        public void Disconnect()
        {
            if (mConnectionThread != null)
            {
                mAborting = true;
                // The abort surfaces in ConnectThread as a ThreadAbortException, which it swallows
                // without any status message.
                mConnectionThread.Abort();
            }
        }

        /// <summary>
        /// Left empty; ConnectThread raises SetConnectionStatus itself.
        /// </summary>
        public void WriteConnectionStatus(ConnectionStatusFormState state, string message)
        {
        }

        public void ConnectThread()
        {
            try
            {
                SetConnectionStatus(ConnectionStatusFormState.Normal, "Connecting");

                // Fills CurrentUrl, which the next status line and the error message both use.
                mProfile.GetServerAddress();

                SetConnectionStatus(ConnectionStatusFormState.Normal, mProfile.CurrentUrl);

                WebService = new WebClient(mProfile);

                string appdatapath = Instance.AssemblyInfo.GetApplicationDataPath();

                SetConnectionStatus(ConnectionStatusFormState.Normal, "Downloading new version of " + Instance.AssemblyInfo.GetAssemblyTitle() + ".");

                string service = $"{AppName}Setup.msi";
                
                Stream Stream = WebService.Install(service);

                // File.Create overwrites any earlier download with the same name.
                using (Stream file = File.Create(appdatapath + @"\" + service))
                {
                    byte[] buffer = new byte[4096];
                    int readed;

                    while ((readed = Stream.Read(buffer, 0, 4096)) > 0)
                    {
                        file.Write(buffer, 0, readed);
                        // Progress is the bytes written against a fixed divisor and is capped at
                        // 100, e.g. 6,000,000 bytes gives 50 and 15,000,000 bytes gives 100.
                        int progress = (int)((file.Position / 12000000f) * 100);
                        if (progress >= 100) progress = 100;
                        SetProgressBar?.Invoke(progress);
                    }
                }
                Stream.Close();

                Process.Start(appdatapath + @"\" + service, "/qb UPDATING_AUTOMATICALLY=1");

                // Ends this process right after launching the package, so nothing after this line
                // runs.
                Process.GetCurrentProcess().Kill();
            }
            catch (System.ServiceModel.Security.SecurityNegotiationException ) { SetConnectionStatus(ConnectionStatusFormState.Nontravel, ""); }
            catch (ThreadAbortException ) { }
            catch (Exception )
            {
                // Suppresses the error status when the failure came from Disconnect.
                if (mAborting == false)
                {
                    SetConnectionStatus(ConnectionStatusFormState.ErrorLoginBusyServerSetup, "Error connecting to server " + mProfile.CurrentUrl + ".");
                }
            }
        }
    }
}
