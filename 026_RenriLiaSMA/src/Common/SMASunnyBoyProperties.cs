/*
 * Plain data holder for Sunny Boy readings: power, total energy and status text.
 */
namespace RenriLia.SMA.Common
{
    public class SMASunnyBoyProperties
    {
        public double Power { get; set; }

        public double EnergyTotal { get; set; }

        public string Status { get; set; }
    }
}
