namespace BOSCommon.Interfaces
{
    /// <summary>
    /// Marks a theme control whose content is built from its node's own controls when it is shown.
    /// </summary>
    public interface IThemeControlAutomatic : IThemeControl
    {
    }
}
