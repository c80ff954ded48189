/*
 * Declares small enums shared by the driver: blind drive states, sensor bit positions 1 to 4,
 * sensor health and switch buttons A to D.
 */
namespace RenriLia.EnOcean.Common
{
    public enum EnOceanBlindsState
    {
        DriveUp,
        Stop,
        DriveDown
    };

    public enum SensorBit
    {
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4
    };

    public enum SensorState
    {
        OK,
        Fault
    };

    public enum SwitchButtonEnum
    {
        /// <summary>
        /// A is 0, the default EnOceanSwitch uses.
        /// </summary>
        A,
        B,
        C,
        D        
    };
}
