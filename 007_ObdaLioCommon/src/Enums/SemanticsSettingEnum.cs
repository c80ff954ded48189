namespace ObdaLio.Common.Enums
{
    /// <summary>Which utterances a Range controller maps to values: none, open/close or raise/lower.</summary>
    public enum SemanticsSettingEnum
    {
        None,
        OpenClose,
        RaiseLower
    }
}
