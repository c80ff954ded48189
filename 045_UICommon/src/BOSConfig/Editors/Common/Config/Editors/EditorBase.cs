using BOSCommon.Node.Common;
using System.ComponentModel;
using System.Drawing.Design;

namespace BOSConfig.Editors.Common.Config.Editors
{
    /// <summary>
    /// Base <see cref="UITypeEditor"/> class exposing enhanced functionalities thru BOS's API.
    /// </summary>
    public abstract class EditorBase : UITypeEditor
    {
        /// <summary>
        /// Holds the BOS's node hosting the registered editor.
        /// </summary>
        public NodeHost? Host;

        /// <summary>
        /// Holds the descriptor of the edited property.
        /// </summary>
        public PropertyDescriptor? Property;
    }
}
