namespace BOSCommon.Node.Templates
{
    /// <summary>Names of the basic value templates (their paths below General\Templates), for NodeValue's Template.</summary>
    public static class BasicTemplates
    {
        public const string Label = "Label";
        public const string Alert = "Alert";
        public const string Movement = "Movement";
    }
}
