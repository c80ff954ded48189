/*
 * Runs a BOSServerMain as a Windows service: OnStart creates and loads the server, and both a
 * service stop and a system shutdown close it through StopServer.
 */
using System;
using System.Security.Permissions;
using System.ServiceProcess;
using BOSServer;

namespace BOSService
{
    public partial class BOSService : ServiceBase
    {
        private volatile bool serviceStarted;

        [SecurityPermission(SecurityAction.Demand,
            Flags = SecurityPermissionFlag.ControlAppDomain)]
        public BOSService()
        {
            ServiceName = "RenriLia bOS Service";
            CanPauseAndContinue = false;
            CanHandleSessionChangeEvent = false;
            // Without CanShutdown, OnShutdown is not called, so the server would stay open when
            // the machine shuts down.
            CanShutdown = true;
            CanStop = true;
            CanHandlePowerEvent = false;
        }

        [STAThread]
        public static void Main() 
        {
            Run(new BOSService());
        }

        protected override void OnStart(string[] args)
        {
            mCMServer = new BOSServerMain();
            mCMServer.Load();
        }

        protected override void OnStop()
        {
            StopServer();
        }
        
        protected override void OnShutdown()
        {
            StopServer();
        }

        private void StopServer()
        {
            // Clearing the field after Close makes any later call do nothing, so stop and shutdown
            // cannot close the same server twice.
            if (mCMServer != null)
            {
                mCMServer.Close();
                mCMServer = null;
            }
        }
    }
}
