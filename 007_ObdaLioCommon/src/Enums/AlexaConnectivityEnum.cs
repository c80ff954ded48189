namespace ObdaLio.Common.Enums
{
    /// <summary>Connectivity an endpoint reports.</summary>
    public enum AlexaConnectivityEnum
    {
        OK,
        UNREACHABLE
    }
}
