/*
 * Value sets for another data point type. As in the other enums, Unknown comes first and so is
 * value 0, the default.
 */
namespace RenriLia.EIB.DPT.Enums
{
    public static class DPT245600
    {
        public enum LastTestResult
        {
            Unknown,
            PassedInTime,
            PassedMaxDelayExceeded,
            FailedTestExecutedInTime,
            FailedMaxDelayExceeded,
            TestManuallyStopped,
        };

        public enum StartMethod
        {
            Unknown,
            StartedAutomatically,
            StartedByGateway,
        };
    }
}
