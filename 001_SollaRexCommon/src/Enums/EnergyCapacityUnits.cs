/*
 * Units for energy capacity: time, distance, percentage or kilowatt-hours.
 */
namespace SollaRex.Common.Enums
{
    public enum EnergyCapacityUnits
    {
        SECONDS,
        MILES,
        KILOMETERS,
        PERCENTAGE,
        KILOWATT_HOURS
    }
}
