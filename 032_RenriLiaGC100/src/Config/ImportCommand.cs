/*
 * A property-grid editor that opens the import dialog modally for the host behind the object being
 * edited, then hands back the value unchanged. GetEditStyle reports Modal, so the grid shows a
 * button that leads to EditValue.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using RenriLia.GC100.Config.Forms;

namespace RenriLia.GC100.Config
{
    public class ImportCommand : UITypeEditor
    {
        //-----------------------------------------------------------------
        #region Command Members
        //-----------------------------------------------------------------

        public string Name
        {
            get { return "Configure"; }
        }

        public bool EnabledOffline
        {
            get { return true; }
        }

        #endregion

        //---------------------------------------------------------------------
        #region UITypeEditor Members
        //---------------------------------------------------------------------

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The cast requires context.Instance to be a SettingsInfoGridAdapter; any other
            // instance type throws InvalidCastException.
            var import = new ImportForm(((BOSCommon.Config.SettingsAdapters.SettingsInfoGridAdapter)context.Instance).Host);
            import.ShowDialog();

            // The incoming value is returned as is, so the edited property never changes through
            // this editor.
            return value;
        }

        #endregion
    }
}
