/*
 * Opens a modal license dialog bound to the editor's host and returns the incoming value unchanged
 * once it closes.
 */
using System.Windows.Forms;

using BOSConfig.Editors.Common.Config.Editors;

namespace DorroFen.Config {
    public class LicenseEditor : EditorBaseForm {
        public override object LoadForm(object value) {
            LicenseForm form = new LicenseForm();
            form.LoadPanel(this.Host);
            form.ShowDialog();

            return value;
        }
    }
}
