namespace RenriLia.UPS.Driver
{
    /// <summary>
    /// The polling half of WindowsPowerManagement: reads the system power status through
    /// GetSystemPowerStatus and raises the events for what changed since the last poll (all of them
    /// on the first poll after StartPolling).
    /// </summary>
    public partial class WindowsPowerManagement
    {
        private bool? mLastACPowerLoss;

        private bool? mLastBatteryLow;

        private bool? mLastNoBattery;

        private int mLastBatteryPercent = -1;

        private uint mLastSecondsRemaining;

        public void PollPowerStatus()
        {
            RenriLia.UPS.Driver.Win32APIImports.SystemPowerStatus status = new RenriLia.UPS.Driver.Win32APIImports.SystemPowerStatus();
            if (RenriLia.UPS.Driver.Win32APIImports.GetSystemPowerStatus(ref status) == 0)
            {
                Error?.Invoke(new System.ComponentModel.Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error()));
                return;
            }

            bool all = mFistCheck;
            mFistCheck = false;

            // Unknown (255) tells nothing about the mains, so no event is raised for it.
            if (status.ACLineStatus != (byte)RenriLia.UPS.Driver.Win32APIImports.ACLineStatus.Unknown)
            {
                bool acPowerLoss = status.ACLineStatus == (byte)RenriLia.UPS.Driver.Win32APIImports.ACLineStatus.Offline;
                if (all || mLastACPowerLoss != acPowerLoss)
                {
                    mLastACPowerLoss = acPowerLoss;
                    ACPowerLoss?.Invoke(acPowerLoss);
                }
            }

            RenriLia.UPS.Driver.Win32APIImports.PowerBatteryLevel batteryFlag = (RenriLia.UPS.Driver.Win32APIImports.PowerBatteryLevel)status.BatteryFlag;
            if (batteryFlag == RenriLia.UPS.Driver.Win32APIImports.PowerBatteryLevel.Unknown)
            {
                return;
            }

            bool noBattery = (batteryFlag & RenriLia.UPS.Driver.Win32APIImports.PowerBatteryLevel.NoSystemBattery) != 0;
            if (all || mLastNoBattery != noBattery)
            {
                mLastNoBattery = noBattery;
                NoBattery?.Invoke(noBattery);
            }

            if (noBattery)
            {
                return;
            }

            bool batteryLow = (batteryFlag & (RenriLia.UPS.Driver.Win32APIImports.PowerBatteryLevel.BatteryLow | RenriLia.UPS.Driver.Win32APIImports.PowerBatteryLevel.BatteryCritical)) != 0;
            if (all || mLastBatteryLow != batteryLow)
            {
                mLastBatteryLow = batteryLow;
                BatteryLow?.Invoke(batteryLow);
            }

            // 255 percent means unknown; a lifetime of -1 (unknown, or on AC power) is reported as 0 seconds.
            if (status.BatteryLifePercent != 255)
            {
                int percent = status.BatteryLifePercent;
                uint secondsRemaining = status.BatteryLifeTime < 0 ? 0u : (uint)status.BatteryLifeTime;
                if (all || mLastBatteryPercent != percent || mLastSecondsRemaining != secondsRemaining)
                {
                    mLastBatteryPercent = percent;
                    mLastSecondsRemaining = secondsRemaining;
                    BatteryLife?.Invoke(percent, secondsRemaining);
                }
            }
        }
    }
}
