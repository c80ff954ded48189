namespace RenriLia.Matter
{
    /// <summary>Commands of the Boolean State Configuration cluster (Matter command ids).</summary>
    public enum BooleanStateConfigurationCommandId : byte
    {
        SuppressAlarm = 0x00,
        EnableDisableAlarm = 0x01,
    }
}
