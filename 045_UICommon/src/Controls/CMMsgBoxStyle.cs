namespace UICommon.Controls
{
    /// <summary>What an AdvancedMessageBox asks: a warning to confirm (Yes/No) or a notice to acknowledge (OK).</summary>
    public enum CMMsgBoxStyle
    {
        Warning,
        UserNotified
    }
}
