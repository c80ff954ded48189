using System.Collections.Generic;

namespace BOSCommon.Interfaces
{
    /// <summary>
    /// A theme control that holds other controls (a panel or a frame). Child IDs are the holder's ID
    /// plus the child's index ("0.1.2").
    /// </summary>
    public interface IThemeContainer : IThemeControl
    {
        List<IThemeControl> Controls { get; set; }

        /// <summary>
        /// The controls searched by GetControlByID; Controls unless the holder shows more.
        /// </summary>
        List<IThemeControl> AllControls { get; }

        /// <summary>
        /// The control with this ID in the whole subtree, or null.
        /// </summary>
        IThemeControl GetControlByID(string controlId);

        void UpdateIds();

        void UpdateTemplates();
    }
}
