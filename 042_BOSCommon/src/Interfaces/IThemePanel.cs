using BOSCommon.References;
using BOSCommon.References.Common;

namespace BOSCommon.Interfaces
{
    /// <summary>
    /// The root of a tree of theme controls: a theme, panel or sub-panel node. Clients show it with
    /// its image and text; the controls on it register the references whose values it sends.
    /// </summary>
    public interface IThemePanel : IThemeContainer, IThemeControl
    {
        ImageReference Image { get; set; }

        string Text { get; set; }

        void RegisterReference(ReferenceBase value);
    }
}
