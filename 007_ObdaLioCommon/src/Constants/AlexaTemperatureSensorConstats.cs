/*
 * Name of the temperature property reported by the temperature sensor capability.
 */
namespace ObdaLio.Common.Constants
{
    public class AlexaTemperatureSensorConstats
    {
        public const string Temperature = "temperature";
    }
}
