/*
 * Supplies the baud-rate choices for a combo-box settings editor as a fixed list of value and
 * label pairs, ignoring the setting and node it is given.
 */
using System.Collections.Generic;
using BOSDesignerControls.NodeSettings.Editors;
using BOSCommon.Node;
using BOSCommon.Node.Common;
using BOSCommon.Node.Base;
using BOSCommon.Device;

namespace RenriLia.Paradox.Editors
{
    public class BaudRateSelector : ValueEditorCombo
    {
        #region Methods

        /// <summary>
        /// Each key is the int rate boxed as object, and each label is its decimal text, e.g. 9600
        /// and "9600"; entries appear in list order.
        /// </summary>
        protected override List<KeyValuePair<object, string>> CreateSelection(INodeSetting nodeSetting, INode node)
        {
            List<KeyValuePair<object, string>> result = new();
            result.Add(new KeyValuePair<object, string>(1200, "1200"));
            result.Add(new KeyValuePair<object, string>(2400, "2400"));
            result.Add(new KeyValuePair<object, string>(4800, "4800"));
            result.Add(new KeyValuePair<object, string>(9600, "9600"));
            result.Add(new KeyValuePair<object, string>(19200, "19200"));
            result.Add(new KeyValuePair<object, string>(57600, "57600"));
            // PRT3 max baud rate is 57600
            return result;
        }

        #endregion Methods
    }
}
