using BOSCommon.References;

namespace BOSCommon.Node.Interfaces
{
    /// <summary>
    /// A control showing an image (a button's icon); the control builder sets it from the function's icon.
    /// </summary>
    public interface IValueDataImage
    {
        ImageReference Image { get; set; }
    }
}
