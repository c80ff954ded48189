/*
 * Base for device procedures that receive raw data through OnReceive and report status and
 * completion to the owning Zwave device. An optional one-shot watchdog calls Stop when it expires;
 * it waits 60 seconds unless ProcedureTimeout is overridden.
 */
using System.Timers;
using RenriLia.Zwave.Driver.Common;

namespace RenriLia.Zwave.Common
{
    public abstract class ProcedureBase
    {
        public abstract string ProcedureName { get; }

        public IZwaveDriver Driver;

        public Zwave Device;

        private Timer mProcedureTimer;

        public abstract void Start();
        public abstract void Stop();
        public abstract void OnReceive(byte[] data);

        public virtual int ProcedureTimeout => 60000;

        protected ProcedureBase(Zwave device)
        {
            Device = device;
            Driver = device.ZwaveDriver;
        }

        public void UpdateProcedureStatus(string status)
        {
            Device.UpdateProcedureStatus(ProcedureName, status);
        }

        public void ProcedureFinished()
        {
            Device.ProcedureFinished();
        }

        public void StartProcedureTimer()
        {
            // Each call creates a new timer; ResetProcedureTimer needs this to have run first, or
            // its field is null.
            mProcedureTimer = new Timer(ProcedureTimeout) { AutoReset = false };
            mProcedureTimer.Elapsed += ProcedureTimerElapsed;
            mProcedureTimer.Start();
        }

        public void ResetProcedureTimer(int delay)
        {
            mProcedureTimer.Stop();
            // Restarts the countdown with the given delay in milliseconds, replacing
            // ProcedureTimeout for this run.
            mProcedureTimer.Interval = delay;
            mProcedureTimer.Start();
        }

        public void StopProcedureTimer()
        {
            if (mProcedureTimer != null)
            {
                mProcedureTimer.Elapsed -= ProcedureTimerElapsed;
                mProcedureTimer.Stop();
                mProcedureTimer.Dispose();
                mProcedureTimer = null;
            }
        }

        private void ProcedureTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // The subclass's Stop runs first, then the timer is disposed; a later
            // StopProcedureTimer call finds the field null and does nothing.
            Stop();
            StopProcedureTimer();
        }
    }
}
