/*
 * Logs in to the configuration server on a background thread, then decides whether the session may
 * go on. It resolves the server address, compares the local and server versions, and calls
 * LoginConfig. It then either reports an error status, offers a server update through
 * ConfigUpdateForm, or raises Connected. Connect and Disconnect manage the thread the same way as
 * the install connection. Config must be assigned before Connect, because the update branch hands
 * it to the dialog and calls UpdateServer on it.
 */
using System;
using BOSCommon.Services.Params;
using BOSCommon.Services.Result;
using System.Threading;
using System.Windows.Forms;
using BOSCommon.Client;
using BOSCommon.Client.Common;
using BOSCommon.Client.Data;
using BOSCommon.Client.Panels;
using BOSCommon.Helpers;
using BOSConfig.Forms;

namespace BOSConfig.Connections
{
    public class LoginConnection : IConnection
    {
        private ConnectionProfile mProfile;
        private Thread mConnectionThread;
        private volatile bool mAborting;
        public LoginResult LoginData { get; set; }
        public event ConnectionStatusDelegate SetConnectionStatus;
        public event SetProgressBarDelegate SetProgressBar;
        public event ConnectedDelegate Connected;
        /// <summary>
        /// Not read or written by the code in this class.
        /// </summary>
        public bool UpdateRequired{get; set;}
        public WebClient WebService { get; set;}
        /// <summary>
        /// Copied from the login result only after a successful login.
        /// </summary>
        public string UserPath { get; set; }

        public ConfigPanel Config;

        public override string ToString()
        {
            return "Login";
        }

        public void Connect(ConnectionProfile profile)
        {
            mProfile = profile;
            mConnectionThread = new Thread(ConnectThread) { CurrentUICulture = Thread.CurrentThread.CurrentCulture };
            mConnectionThread.Start();
            mAborting = false;
        }

        public void Disconnect()
        {
            if (mConnectionThread != null)
            {
                mAborting = true;
                mConnectionThread.Abort();
            }
        }

        public void WriteConnectionStatus(ConnectionStatusFormState state, string message)
        {
            // Lets other code report status through the same event, and does nothing when there is
            // no subscriber.
            SetConnectionStatus?.Invoke(state, message);
        }

        public void ConnectThread()
        {
            try
            {
                SetProgressBar?.Invoke(5);
                SetConnectionStatus(ConnectionStatusFormState.Normal, "Connecting");

                mProfile.GetServerAddress();

                SetConnectionStatus(ConnectionStatusFormState.Normal, mProfile.CurrentUrl);

                WebService = new WebClient(mProfile);
                
                string localVersion = Instance.AssemblyInfo.GetInstalledVersion();
                string installedVersion = WebService.GetServerVersion();

                // When VersionNewer(server, local) holds, the client must be updated first.
                // Returning here skips the closing progress call, so the bar stays at 5.
                if (Instance.VersionComparer.VersionNewer(installedVersion, localVersion))
                {
                    SetConnectionStatus(ConnectionStatusFormState.ErrorVersion, "Server requires update of " + Instance.AssemblyInfo.GetAssemblyTitle() + ".");
                    return;
                }


                LoginData = WebService.LoginConfig(new LoginParams() { DeviceName = "", Password = mProfile.Password, UserName = mProfile.UserName });
                // A null result is turned into an exception so that the general catch reports it
                // as a connection error.
                if (LoginData == null) throw new Exception();

                if (LoginData.Status == "ConfigurationLoading")
                {
                    // Set to 100 here because the return skips the closing progress call at the
                    // end of the method.
                    SetProgressBar?.Invoke(100);
                    SetConnectionStatus(ConnectionStatusFormState.ErrorLoginBusyServerSetup, "Configuration is loading. Please wait.");
                    return;
                }

                
                if (LoginData.Status == "LoginError")
                {
                    SetProgressBar?.Invoke(100);
                    SetConnectionStatus(ConnectionStatusFormState.ErrorLogin, "Wrong username or password.");
                    return;
                }

                UserPath = LoginData.UserPath;

                // The server is offered an update when it reports no version or when the local
                // version is newer than the server's. The dialog is shown modally from the
                // connection thread, and Connected is not raised on this path.
                if (installedVersion == null || Instance.VersionComparer.VersionNewer(localVersion, installedVersion))
                {
                    ConfigUpdateForm form = new ConfigUpdateForm();
                    form.LoadPanel(Config, localVersion, installedVersion);
                    form.ShowDialog();
                    if (form.DialogResult == DialogResult.OK)
                    {
                        // Receives the open WebService and the server's version.
                        Config.UpdateServer(WebService, installedVersion);
                    }
                    else
                    {
                        // Declining the update clears the status with Nontravel, so the session
                        // does not continue.
                        SetConnectionStatus(ConnectionStatusFormState.Nontravel, "");
                    }
                }
                else
                {
                    SetConnectionStatus(ConnectionStatusFormState.Connected, "Connected");
                    // The only path that raises Connected, passing this connection and the
                    // profile.
                    Connected?.Invoke(this, mProfile);
                }
            }
            catch (System.ServiceModel.Security.SecurityNegotiationException ) { SetConnectionStatus(ConnectionStatusFormState.Nontravel, ""); }
            catch (ThreadAbortException ) { }
            catch (Exception )
            {
                if (mAborting == false)
                {
                    // This message names the profile, not the URL.
                    SetConnectionStatus?.Invoke(ConnectionStatusFormState.ErrorLoginBusyServerSetup, "Error connecting to server " + mProfile.Name + ".");
                }
            }

            // Reached after the update branch, the Connected branch, or any exception handled
            // above.
            SetProgressBar?.Invoke(100);
        }

    }
}
