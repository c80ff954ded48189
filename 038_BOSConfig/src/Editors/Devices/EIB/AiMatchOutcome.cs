namespace BOSConfig.Editors.Devices.EIB
{
    /// <summary>How a run of the ETS import's AI matching ended.</summary>
    public enum AiMatchOutcome
    {
        Success,
        Empty,
        Canceled,
        Error,
    }
}
