namespace BOSCommon.Services.Params
{
    /// <summary>A setting's or value's value on the wire, so BosSerializer keeps its type.</summary>
    public class ConfigValue
    {
        public object Value { get; set; }
    }
}
