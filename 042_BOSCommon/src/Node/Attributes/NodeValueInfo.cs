namespace BOSCommon.Node.Attributes
{
    /// <summary>
    /// A node value as the theme controls see it: its name and the control type that shows it
    /// ("Namespace.Type, Assembly"). NodeValueData is one.
    /// </summary>
    public interface NodeValueInfo
    {
        string Name { get; }

        string Controls { get; }
    }
}
