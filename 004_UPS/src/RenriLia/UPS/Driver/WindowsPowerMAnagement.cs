/*
 * Polls the system power status on a one-shot System.Timers.Timer and exposes events for AC loss,
 * low battery, battery life, missing battery and errors. StartPolling arms the timer, and each
 * Elapsed stops it, runs PollPowerStatus, then re-arms it. Because of this, polls never overlap
 * and each interval counts from the end of the previous poll. PollIntervalSeconds converts seconds
 * to the timer's milliseconds, and StopPolling detaches, disposes and drops the timer.
 */
namespace RenriLia.UPS.Driver
{
    public partial class WindowsPowerManagement
    {
        private System.Timers.Timer mPowerStatusPollTimer;

        private bool mFistCheck;

        private int mPollIntervalSeconds = 1;

        public int PollIntervalSeconds
        {
            get
            {
                return mPollIntervalSeconds;
            }
            set
            {
                // Zero or negative becomes 1 second, while 15 becomes an interval of 15000 ms.
                if (value <= 0)
                {
                    mPollIntervalSeconds = 1;
                }
                else
                {
                    mPollIntervalSeconds = value;
                }
                mPowerStatusPollTimer.Interval = (double)(mPollIntervalSeconds * 1000);
            }
        }

        public event ACPowerLossDelegate ACPowerLoss;

        public event BatteryCriticalDelegate BatteryLow;

        public event BatteryLifeDelegate BatteryLife;

        public event ErrorDelegate Error;

        public event NoBatteryDelegate NoBattery;

        public WindowsPowerManagement()
        {
            // Interval here is 1 ms, taken straight from the seconds property; the setter call
            // below then turns it into 1000 ms.
            mPowerStatusPollTimer = new System.Timers.Timer()
            {
                AutoReset = false,
                Interval = (double)PollIntervalSeconds
            };
            mPowerStatusPollTimer.Elapsed += new System.Timers.ElapsedEventHandler(mPowerStatusPollTimer_Elapsed);
            PollIntervalSeconds = 1;
        }

        public void StartPolling()
        {
            // Stopping first restarts the countdown if the timer was already running.
            mPowerStatusPollTimer.Stop();
            mPowerStatusPollTimer.Start();
            mFistCheck = true;
        }

        public void StopPolling()
        {
            // The null check makes repeated calls do nothing.
            if (mPowerStatusPollTimer != null)
            {
                mPowerStatusPollTimer.Elapsed -= new System.Timers.ElapsedEventHandler(mPowerStatusPollTimer_Elapsed);
                mPowerStatusPollTimer.Stop();
                mPowerStatusPollTimer.Dispose();
                mPowerStatusPollTimer = null;
            }
        }

        private void mPowerStatusPollTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                mPowerStatusPollTimer.Stop();
                PollPowerStatus();
                mPowerStatusPollTimer.Start();
            }
            catch (System.Exception)
            {
            }
        }

        public delegate void ACPowerLossDelegate(bool acPowerLoss);

        public delegate void BatteryCriticalDelegate(bool batteryCritical);

        public delegate void BatteryLifeDelegate(int percent, uint secondsRemaining);

        public delegate void ErrorDelegate(System.Exception ex);

        public delegate void NoBatteryDelegate(bool noBattery);
    }
}
