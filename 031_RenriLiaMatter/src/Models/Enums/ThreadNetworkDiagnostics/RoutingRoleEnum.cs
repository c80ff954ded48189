namespace RenriLia.Matter.Models.Enums.ThreadNetworkDiagnostics
{
    /// <summary>
    /// Matter RoutingRoleEnum (values as the Matter specification numbers them).
    /// </summary>
    public enum RoutingRoleEnum : byte
    {
        Unspecified = 0,
        Unassigned = 1,
        SleepyEndDevice = 2,
        EndDevice = 3,
        REED = 4,
        Router = 5,
        Leader = 6,
    }
}
