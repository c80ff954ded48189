namespace BOSCommon.Client.Actions
{
    /// <summary>What an Android device does with a RunProgram2 action.</summary>
    public enum AndroidProgStartEnable
    {
        None,
        App,
        Url
    }
}
