/*
 * Declares the Win32 GetSystemPowerStatus import and managed mirrors of its SYSTEM_POWER_STATUS
 * structure and flag values, used to read AC and battery state.
 */
namespace RenriLia.UPS.Driver
{
    public static class Win32APIImports
    {
        public enum ACLineStatus
        {
            Offline,
            Online,
            Unknown = 255
        }

        [System.Flags]
        public enum PowerBatteryLevel
        {
            BatteryHigh = 1,
            BatteryLow = 2,
            BatteryCritical = 4,
            BatteryCharging = 8,
            NoSystemBattery = 128,
            /// <summary>
            /// Unknown sets every bit, so compare it by equality before testing single flags.
            /// </summary>
            Unknown = 255
        }

        /// <summary>
        /// Fields keep the native order and sizes: four bytes, then two 32-bit ints.
        /// </summary>
        public struct SystemPowerStatus
        {

            public byte ACLineStatus;

            public byte BatteryFlag;

            public byte BatteryLifePercent;

            public byte Reserved1;

            public int BatteryLifeTime;

            public int BatteryFullLifeTime;
        }

        [System.Runtime.InteropServices.DllImport("Kernel32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto, SetLastError=true)]
        public static extern int GetSystemPowerStatus(ref SystemPowerStatus systemPowerStatus);
    }
}
