/*
 * Edits a property grid value through a modal dialog: EditValue takes the node host from the grid
 * context, shows a NetworkManagerForm for that host, and returns the incoming value unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.SettingsAdapters;

namespace BOSConfig.Editors.General.Settings {
    public class NetworkManagerEditor : UITypeEditor {
        public NodeHost Host;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
            // Without a context no host can be looked up, so the value is returned without showing
            // the form.
            if (context == null)
                return value;
            this.Host = SettingsInfoGridAdapterHelpers.GetHostFromContext(context: context);
            this.LoadForm(obj: value);
            return value;
        }

        public void LoadForm(object obj) {
            NetworkManagerForm networkManagerForm = new NetworkManagerForm(host: this.Host);
            networkManagerForm.ShowDialog();
        }
    }
}
