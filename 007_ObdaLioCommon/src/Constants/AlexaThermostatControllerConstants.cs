/*
 * Setpoint and mode property names, the target delta field name, and the three directive names the
 * thermostat controller compares header names against.
 */
namespace ObdaLio.Common.Constants
{
    public class AlexaThermostatControllerConstants
    {
        public const string LowerSetpoint = "lowerSetpoint";
        public const string TargetSetpoint = "targetSetpoint";
        public const string UpperSetpoint = "upperSetpoint";
        public const string ThermostatMode = "thermostatMode";
        public const string SetTargetTemperature = "SetTargetTemperature";
        public const string AdjustTargetTemperature = "AdjustTargetTemperature";
        public const string TargetSetpointDelta = "targetSetpointDelta";
        public const string SetThermostatMode = "SetThermostatMode";
    }
}
