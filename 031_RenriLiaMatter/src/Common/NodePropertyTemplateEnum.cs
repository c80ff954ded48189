namespace RenriLia.Matter.Common
{
    /// <summary>Names of the value templates (General\Templates) the cluster values use.</summary>
    public enum NodePropertyTemplateEnum
    {
        Label,
        Millisecond,
    }
}
