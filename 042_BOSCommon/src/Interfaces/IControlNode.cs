namespace BOSCommon.Interfaces
{
    /// <summary>
    /// A node that hands its value to the control nodes below it (for example an image URL).
    /// </summary>
    public interface IControlNode
    {
        event ControlValueChangedDelegate ControlValueChanged;
    }
}
