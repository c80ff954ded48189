using BOSCommon.Client.Actions;
using BOSCommon.References;
using BOSCommon.References.Common;
using BOSCommon.ValueTypes;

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

        /// <summary>
        /// Plays the sound on the clients showing the panel's theme.
        /// </summary>
        void PlaySound(PlaySound sound);

        /// <summary>
        /// Speaks the text on the clients showing the panel's theme.
        /// </summary>
        void SpeakText(CMString text);
    }
}
