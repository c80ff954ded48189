namespace BOSCommon.Node.Common
{
    /// <summary>A setting's validator (named by NodeSetting.Validator): refuses a value with its Message.</summary>
    public interface IValidationAttribute
    {
        string Message { get; set; }

        bool Validate(NodeHost host, object value);
    }
}
