namespace BOSCommon.Interfaces
{
    /// <summary>
    /// Marks a theme control that shows no node of the tree (a label, clock, spacer, web page...);
    /// the theme editor adds these under "Other".
    /// </summary>
    public interface IThemeControlOther : IThemeControl
    {
    }
}
