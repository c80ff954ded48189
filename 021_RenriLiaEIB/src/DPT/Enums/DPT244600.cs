/*
 * Value sets for one data point type. Each enum lists Unknown first, so Unknown has value 0 and is
 * the default.
 */
namespace RenriLia.EIB.DPT.Enums
{
    public static class DPT244600
    {
        public enum ConverterFailure
        {
            Unknown,
            NoFailureDetected,
            FailureDetected,
        };

        public enum ConverterMode
        {
            Unknown,
            Normal,
            Inhibit,
            HardwiredInhibit,
            Rest,
            Emergency,
            ExtendedEmergency,
            /// <summary>
            /// FT, DT and PDT are used as they stand, with values 7, 8 and 9.
            /// </summary>
            FT,
            DT,
            PDT,
        };

        public enum TestPending
        {
            Unknown,
            NoTestPending,
            TestPending,
        }
    }
}
