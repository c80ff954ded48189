namespace BOSCommon.Interfaces
{
    /// <summary>
    /// The new value of a control node, handed to the controls below it.
    /// </summary>
    public delegate void ControlValueChangedDelegate(string value);
}
