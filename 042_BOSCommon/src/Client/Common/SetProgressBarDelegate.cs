namespace BOSCommon.Client.Common
{
    /// <summary>A connection's progress in percent.</summary>
    public delegate void SetProgressBarDelegate(int progress);
}
