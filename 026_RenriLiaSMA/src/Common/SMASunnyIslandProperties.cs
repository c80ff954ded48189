/*
 * Plain data holder for Sunny Island readings: battery charge mode, charge level, battery voltage
 * and power.
 */
namespace RenriLia.SMA.Common
{
    public class SMASunnyIslandProperties
    {
        public string BatteryChargeMode { get; set; }

        public double BatteryChargeLevel { get; set; }

        public double BatteryVoltage { get; set; }

        public double Power { get; set; }
    }
}
