namespace BOSCommon.Node.Common
{
    /// <summary>A setting's validator that first brings a typed value into shape (e.g. "1/2/3" spacing).</summary>
    public interface IAutoCorrectAttribute
    {
        object GetCorrectedValue(object value);
    }
}
