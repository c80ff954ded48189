namespace BOSCommon.Helpers.Serialization
{
    /// <summary>What a BosSerializer call serializes: ordinary objects, or a visualization control for the theme editor.</summary>
    public enum BOSSerializerContextEnum
    {
        Default,
        Control
    }
}
