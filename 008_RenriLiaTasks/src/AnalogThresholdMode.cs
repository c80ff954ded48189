/*
 * Lists whether an analog comparison uses one threshold or a high/low pair.
 */
namespace RenriLia.Tasks
{
    public enum AnalogThresholdMode
    {
        SingleThreshold,
        HighLowThresholds
    }
}
